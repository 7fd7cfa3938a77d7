/*
 * Unity component holding one equip type, MODEL_LIST entries and a GameObject.
 */
using UnityEngine;
using EW;

public class EquipList : MonoBehaviour 
{

	public EW_EQUIP_TYPE _equipType;
	public MODEL_LIST[] _modelList; 
	public GameObject _equipData;
}
