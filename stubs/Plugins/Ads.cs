// Stand-in for the ads plugins: AAds with its Tapjoy offer wall, and GWalletHelper's banner. No ad
// network is reached: Tapjoy points are 0 unless a test gives some, the featured app is never
// shown, and no banner is ever up.
using UnityEngine;

public static class AAds
{
    static bool _debug;

    public static void SetDebug(bool debug) { _debug = debug; }

    public static class Tapjoy
    {
        /// <summary>Points earned on the offer wall; no offer is ever completed here, so only a test sets them.</summary>
        public static int Points;

        /// <summary>Reports earned points to the game's onTapjoyPointsReceived, as the plugin does, when there are any.</summary>
        public static void GetPoints()
        {
            if (Points > 0) Engine.SendToAll("onTapjoyPointsReceived", Points.ToString(), true);
        }

        public static void ClearPoints() { Points = 0; }

        /// <summary>The featured app is never shown.</summary>
        public static void ShowFeaturedApp() { }
    }
}

public static class GWalletHelper
{
    /// <summary>No banner is ever shown, so there is nothing to hide.</summary>
    public static void HideAd() { }
}
