using UnityEngine;

/// <summary>
/// The game's side of the ad plugins. No ad network is reached here: the Tapjoy view never
/// opens, a banner is only wanted or not, and PlayHaven has no content to show.
/// </summary>
public class PluginManager : MonoBehaviour
{
	bool _showAd;

	static PluginManager _instance;
	public static PluginManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(PluginManager)) as PluginManager;
			}
			return _instance;
		}
	}

	public bool IsTapJoyOpen()
	{
		return false;
	}

	public void ShowAd(bool show)
	{
		_showAd = show;
		if (!show)
		{
			GWalletHelper.HideAd();
		}
	}

	public void ShowPlayHaven_LaunchGame()
	{
		Debug.Log("PlayHaven launch_game: no content");
	}
}
