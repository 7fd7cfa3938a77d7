using UnityEngine;

/// <summary>
/// Marks an actor that drops loot when it is destroyed.
/// </summary>
public class LootTrigger : MonoBehaviour
{
}
