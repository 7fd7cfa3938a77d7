/*
 * Asset pairing overlay ids with a text prefab, localized string id and UI prefab for
 * TutorialManager.
 */
using System;
using UnityEngine;

[Serializable]
public class TutorialUI
{
	public string _id;
	public GameObject _textPrefab;
	public string _strId;
	public GameObject _uiPrefab;
}

public class TutorialDataUI : ScriptableObject
{
	public TutorialUI[] _tutorials;
	
	public TutorialUI[] Tutorials
	{
		get { return _tutorials; }
	}
}
