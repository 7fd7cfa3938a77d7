using UnityEngine;

/// <summary>
/// Serializable lets Unity save and edit these public fields.
/// </summary>
[System.Serializable]
public class EquipAttributes
{
    public EW_HIT_PARAMS HitParames;
    public float HitValues;
    /// <summary>
    /// Starts as true unless set otherwise.
    /// </summary>
    public bool IsNature = true;
}
