/*
 * Declares save value kinds, with Invalid as zero, and sound IDs ending in a count.
 */
using UnityEngine;
using System;
using LitJson;

public enum SaveValueType
{
	Invalid = 0,
	Object ,
	Array ,
	String,
	Number,
	Bool,
}

public enum SoundNameID
{
	damage_strong_1 = 0,
	SoundNameID_MAX,
}
