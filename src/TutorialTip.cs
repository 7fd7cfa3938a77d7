/*
 * Asset holding one TipInfo of four string-id lists, referenced by TutorialManager's _tutorialTip.
 */
using System;
using UnityEngine;

[Serializable]
public class TipInfo
{
    public string[] _unlockTowers = new string[] { };
    public string[] _UnlockLevels = new string[] { };
    public string[] _unlockSkills = new string[] { };
    public string[] _shopLevels = new string[] { };
}

public class TutorialTip: ScriptableObject
{
    public TipInfo _tipInfo;
}
