/*
 * ScriptableObject asset holding one array of TutorialGame entries, empty by default.
 */
using UnityEngine;

public class TutorialDataGame : ScriptableObject
{
	public TutorialGame[] _tutorials = new TutorialGame[0];
}
