using UnityEngine;

/// <summary>
/// The build's version, as the analytics report it.
/// </summary>
[System.Serializable]
public class BuildInfo
{
	public string AppVersion;
}

/// <summary>
/// The application shell. This build ships its assets with it: no asset bundles are downloaded,
/// so no restart is ever needed to take new ones.
/// </summary>
public class AppManager : MonoBehaviour
{
	public static bool _isStageBuild = false;

	public BuildInfo BuildInfo;

	static AppManager _instance;
	public static AppManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(AppManager)) as AppManager;
			}
			return _instance;
		}
	}

	public bool BundlesEnabled;
	public bool RestartNeeded;

	/// <summary>
	/// No new asset bundles are taken in here, so there is never a restart to make.
	/// </summary>
	public void RestartIfNeeded()
	{
	}
}
