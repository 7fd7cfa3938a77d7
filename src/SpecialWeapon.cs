/*
 * Holds six collision-box GameObject slots, created empty with each instance.
 */
using UnityEngine;

public class SpecialWeapon
{
	public GameObject[] _collisionBox =new GameObject[6];
}
