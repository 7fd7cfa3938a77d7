/*
 * ScriptableObject type that declares no fields, so its assets store nothing.
 */
using UnityEngine;

public class PlayerLevelConfigDataBase : ScriptableObject
{
}
