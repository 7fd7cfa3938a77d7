using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Changes scenes behind a loading screen: the screen for the indication comes up (the full one
/// with a loading tip), the scene loads on the next frame in place of the current one, then each
/// additive scene in turn, and the screen goes once the last has loaded.
/// </summary>
public class SceneManager : MonoBehaviour
{
	public enum LoadingIndication
	{
		FULL_LOAD,
		QUICK_LOAD,
		MENU_LOAD,
	}

	public enum LoadingMode
	{
		UNLOAD_CURRENT,
	}

	public GameObject[] _loadingScreens = new GameObject[3];
	public LoadingTip _loadingTip;
	public TipManager _tipManager;

	Queue<string> _additiveScenes = new Queue<string>();
	GameObject _screen;

	/// <summary>
	/// True while scenes of the last GotoScene are still to load.
	/// </summary>
	public bool IsLoadingScene()
	{
		return _additiveScenes.Count > 0 || Application.isLoadingLevel;
	}

	public void GotoScene(LoadingIndication indication, LoadingMode mode, string scene, string[] additiveScenes)
	{
		_additiveScenes = new Queue<string>(additiveScenes);
		_screen = _loadingScreens[(int)indication];
		_screen.SetActive(true);
		if (indication == LoadingIndication.FULL_LOAD)
		{
			_loadingTip.SetTip(LanguageTextManager.GetString("IDS_LOADING_TIP"), LanguageTextManager.GetString(_tipManager.GenerateLoadingTip()));
		}
		StartCoroutine(LoadScene(scene));
	}

	IEnumerator LoadScene(string scene)
	{
		yield return null;
		Application.LoadLevel(scene);
	}

	void OnLevelWasLoaded(int level)
	{
		if (_additiveScenes.Count > 0)
		{
			Application.LoadLevelAdditive(_additiveScenes.Dequeue());
		}
		else if (_screen != null)
		{
			_screen.SetActive(false);
		}
	}
}
