/*
 * Lists three tutorial kinds numbered from zero: hp, revive, unlock_skill.
 */
using UnityEngine;

public enum TutorialGameType
{
	hp = 0,
	revive,
	unlock_skill,
}
