/*
 * Serializable daily bonus reward: type, item id, amount and thumbnail prefab.
 */
using UnityEngine;
using System;
using LitJson;

[System.Serializable]
public class DailyBonusData{
	public DailyBonusRewardType _type;
	public string _itemId;
	public int _amount;
	public GameObject _thumPrefab;
}
