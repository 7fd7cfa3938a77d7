using UnityEngine;
using System.Collections.Generic;

public class ObjectManager : MonoBehaviour
{
	/// <summary>
	/// Static, shared object list.
	/// </summary>
	static public List<IObjectEW> ObjectPool = new List<IObjectEW>();

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
