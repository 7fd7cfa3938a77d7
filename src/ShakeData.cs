/*
 * Unity asset holding an array of SHAKE entries, stored as a ScriptableObject.
 */
using UnityEngine;

public class ShakeData : ScriptableObject 
{
	public SHAKE[] _shakeData;
	
}
