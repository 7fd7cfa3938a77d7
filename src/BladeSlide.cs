using UnityEngine;

/// <summary>
/// The weapon trail; isEffectOn turns the effect on for devices that can afford it.
/// </summary>
public class BladeSlide : MonoBehaviour
{
	public static bool isEffectOn = true;

	/// <summary>
	/// Whether the trail is drawn behind the blade now.
	/// </summary>
	public bool Emit;
}
