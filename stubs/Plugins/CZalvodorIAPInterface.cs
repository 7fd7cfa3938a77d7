// Stand-in for the store's billing plugin. No store is reached: billing answers unpaid, so no
// purchase completes, and only a test's own MarkPaid lets one through.
using System.Collections.Generic;
using UnityEngine;

public static class CZalvodorIAPInterface
{
    static readonly List<string> _paid = new List<string>();

    /// <summary>There is no store page to open here.</summary>
    public static void ShowTVDetail() { }

    /// <summary>For a test only: the next purchase of productId is paid.</summary>
    public static void MarkPaid(string productId) { _paid.Add(productId); }

    /// <summary>
    /// Bills productId. Unpaid answers false; a paid one is reported to the game's BuyComplete, as
    /// the plugin does, and answers true.
    /// </summary>
    public static bool BuyProduct(string productId)
    {
        if (!_paid.Remove(productId)) return false;
        ((GameManager)Object.FindObjectOfType(typeof(GameManager))).BuyComplete(productId);
        return true;
    }
}
