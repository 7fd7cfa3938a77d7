/*
 * Picks a random loading tip string from a configured list.
 */
using UnityEngine;

public class TipManager : MonoBehaviour {

	public string[] _loadingTips;

	public string GenerateLoadingTip(){
		// The upper bound is exclusive, so every index is valid; an empty array throws.
		int index = Random.Range(0, _loadingTips.Length);
		return _loadingTips[index];
	}
}
