using UnityEngine;

/// <summary>
/// Members after KillEnemy number upward from 0 in order, so inserting or reordering entries
/// changes the integer of every later mission kind.
/// </summary>
public enum MissionType
{
    KillEnemy = 0,      // 敵との戦闘
	FinishTower,        // 塔クリア
	CollectCoins,       // コイン数を集める
	Levelup,            // レベルアップ回数
	UpgradeWeapon,      // 強化回数
	MultiPlay,
	SkillUpgrade,		// スキルアップ
	FloorClear,			// フロアクリア
	Combo,				// コンボ
};
