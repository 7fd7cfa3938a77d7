using UnityEngine;

/// <summary>
/// The flip-book model a mechanism shows in place of its animated one when it has a lighting
/// model.
/// </summary>
public class FrameAnimation : MonoBehaviour
{
}
