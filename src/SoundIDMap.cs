/*
 * Asset mapping sound and background enum IDs, cast to int, to indices in two AudioClip arrays.
 */
using UnityEngine;
using LitJson;

public class SoundIDMap : ScriptableObject
{
	public AudioClip[] SfxList;
	
	public AudioClip[] BackgroundList;
	
	void OnEnable()
	{
	}	

	public AudioClip GetAudioClip(SoundNameID id)
	{
		if((int)id >= 0 && (int)id < SfxList.Length)
		{
			return SfxList[(int)id];
		}
		
		return null;
	}
	
}
