using UnityEngine;

/// <summary>
/// Plays a clip by name on the Animation beside it, as a bullet's model does.
/// </summary>
public class AnimationViewerSimple : MonoBehaviour
{
	public void PlayAni(string clipName)
	{
		Animation animation = GetComponent<Animation>();
		if (animation != null)
		{
			animation.Play(clipName);
		}
	}
}
