/*
 * Scene singleton holding the arrow, door and player indicator prefabs for other code to read.
 * Instance searches the scene when the cached reference is null or destroyed; Awake registers the
 * instance and OnDestroy clears it.
 */
using UnityEngine;

public class ArrowManager : MonoBehaviour
{

    public GameObject _arrowUp;
    public GameObject _door;
    /// <summary>
    /// Two slots by default; the inspector may resize it.
    /// </summary>
    public GameObject[] _playerIndicators = new GameObject[2];
    
    public GameObject ArrowUp
    {
        get { return _arrowUp; }
    }

    public GameObject Door
    {
        get { return _door; }
    }

    public GameObject[] PlayerIndicators 
    {
        get 
        {
            return _playerIndicators;
        }
    }

    private static ArrowManager _instance;
    public static ArrowManager Instance
    {
        get
        {
            if (_instance == null || !_instance)
            {
                _instance = FindObjectOfType(typeof(ArrowManager)) as ArrowManager;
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
}
