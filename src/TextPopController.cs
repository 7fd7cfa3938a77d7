using System.Collections;
using UnityEngine;

/// <summary>
/// A text that pops up for a moment.
/// </summary>
public class TextPopController : MonoBehaviour
{
	public SpriteText _text;
	public float _showTime = 1f;

	public void BringIn()
	{
		StopAllCoroutines();
		StartCoroutine(Pop());
	}

	IEnumerator Pop()
	{
		_text.Hide(false);
		yield return new WaitForSeconds(_showTime);
		_text.Hide(true);
	}
}
