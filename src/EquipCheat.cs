/*
 * Wires three on-screen buttons to the PlayerSimple instance, so it can be rotated by 45 in either
 * direction or have its equipment refreshed. The buttons are shown only in stage builds, where
 * PlayerSimple.equipmentFormPrefab decides visibility, and only while a PlayerSimple instance
 * exists.
 */
using UnityEngine;

public class EquipCheat : MonoBehaviour
{
    public UIButton _left;
    public UIButton _right;
    public UIButton _equip;

    // ------------------------------------------------------------
    public EquipCheat()
    {        
    }

    // ------------------------------------------------------------
    static EquipCheat _instance = null;
    public static EquipCheat Instance
    {
        get
        {
            // Lazy lookup that also finds the object again after the cached one is destroyed.
            if (_instance == null || !_instance)
            {
                _instance = FindObjectOfType(typeof(EquipCheat)) as EquipCheat;
            }
            return _instance;
        }
    }

    // ------------------------------------------------------------
    void Awake()
    {
        // The buttons call their handlers by method name, so these strings must match the private
        // method names below.
        _left.scriptWithMethodToInvoke = this;
        _left.methodToInvoke = "LeftButtonTapped";

        _right.scriptWithMethodToInvoke = this;
        _right.methodToInvoke = "RightButtonTapped";

        _equip.scriptWithMethodToInvoke = this;
        _equip.methodToInvoke = "EquipButtonTapped";
    }

    // ------------------------------------------------------------
    void Start()
    {
        if (AppManager._isStageBuild)
        {
            ActiveCheatUI(PlayerSimple.equipmentFormPrefab);
        }
        else
        {
            ActiveCheatUI(false);
        }
    }

    // ------------------------------------------------------------
    public void ActiveCheatUI(bool state)
    {
        // Showing is refused when no PlayerSimple instance exists, while hiding always goes ahead.
        if (state && PlayerSimple.Instance == null)
        {
            return;
        }

        _left.gameObject.SetActiveRecursively(state);
        _right.gameObject.SetActiveRecursively(state);
        _equip.gameObject.SetActiveRecursively(state);
    }

    // ------------------------------------------------------------
    void LeftButtonTapped()
    {
        if (PlayerSimple.Instance != null)
        {
            // Left passes +45 to Rotate and right passes -45.
            PlayerSimple.Instance.Rotate(45);
        }
    }

    // ------------------------------------------------------------
    void RightButtonTapped()
    {
        if (PlayerSimple.Instance != null)
        {
            PlayerSimple.Instance.Rotate(-45);
        }
    }

    // ------------------------------------------------------------
    void EquipButtonTapped()
    {
        if (PlayerSimple.Instance != null)
        {
            PlayerSimple.Instance.UpdateEquips();
        }
    }
}
