using UnityEngine;

public class FilterItemController : MonoBehaviour
{
	public SpriteText _filterText;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	/// <summary>
	/// Takes a language key, not display text.
	/// </summary>
	public void SetText(string text)
	{
		_filterText.Text = LanguageTextManager.GetString(text);
	}
}
