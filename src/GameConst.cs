using UnityEngine;

/// <summary>
/// Game-wide tuning values, one asset assigned on GameManager.
/// </summary>
public class GameConst : ScriptableObject
{
	// Device and display
	public float FovFactorForHightRes = 1f;
	public float FovFactorForLowRes = 1f;
	public int BladeSlideEnableLevel;
	public int LowerDeviceLodLevel;
	public int LowerDeviceMaxSoundClip;
	public int ConsoleMaxShowLine;

	// Final score
	public float GSFullTimeScore;
	public int GSPerSecond;
	public int GSPerComboIncrease;
	public int GSPerHitReduce;
	public int GSMaxComboCount;
	public float GS_SSS_STANDARD;
	public float GS_SS_STANDARD;
	public float GS_S_STANDARD;
	public float GS_A_STANDARD;
	public float GS_B_STANDARD;
	public string GS_RANK_1;
	public string GS_RANK_2;
	public string GS_RANK_3;
	public string GS_RANK_4;
	public string GS_RANK_5;
	public string GS_RANK_6;

	// Combat and store
	public float DefenseCost;
	public bool StartDefenseFromRelease;
	public int MAX_HP_POTION_COUNT;
	public bool EnableIAPVerifyReceipt;

	// Multiplayer servers: an address and the text id of its name, pairwise
	public string[] PHOTON_SERVER_ADDRESS = new string[0];
	public string[] PHOTON_SERVER_NAME_IDS = new string[0];
}
