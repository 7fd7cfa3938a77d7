/*
 * Switches background music to _clipName with a two-second fade the first time a collider tagged
 * Player enters this trigger; later entries are ignored, even if no SoundManager existed at the
 * first one.
 */
using UnityEngine;

[AddComponentMenu("Trigger/SoundTrigger")]
public class SoundTrigger : MonoBehaviour 
{
    public string _clipName = "battle";

    private bool enable;
    void Awake()
    {
        enable = true;
    }

    public void OnTriggerEnter(Collider other)
    {
        if (!enable)
        {
            return;
        }

        if (other.gameObject.tag.Equals("Player"))
        {
            enable = false;
            if (SoundManager.Instance != null)
            {
                SoundManager.Instance.PlayBGM(_clipName, 2.0f);
            }
        }
    }
}
