/*
 * Scene singleton holding blood bar prefabs, looked up by index through the same
 * cached-or-searched Instance pattern.
 */
using UnityEngine;

public class BloodBarManager : MonoBehaviour
{
    public GameObject[] bars;

    private static BloodBarManager _instance;
    public static BloodBarManager Instance
    {
        get 
        {
            if (_instance == null || !_instance)
            {
                _instance = FindObjectOfType(typeof(BloodBarManager)) as BloodBarManager;
            }

            return _instance;
        }
    }

    private void Awake()
    {
        _instance = this;
    }

    private void OnDestroy()
    {
        _instance = null;
    }

    public GameObject GetBloodBar(int index)
    {
        if (bars == null) 
        {
            return null;
        }

        // An out-of-range index gives null rather than an exception: with three bars, only 0 to 2
        // return one.
        if (index < 0 || index > bars.Length - 1)
        {
            return null;
        }

        return bars[index];
    }
}
