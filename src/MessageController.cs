using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Messages on screen, one a line, each shown for its time in seconds (0: until removed).
/// </summary>
public class MessageController : MonoBehaviour
{
	public SpriteText _text;

	List<string> _messages = new List<string>();
	List<float> _ends = new List<float>();

	static MessageController _instance;
	public static MessageController Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType(typeof(MessageController)) as MessageController;
			}
			return _instance;
		}
	}

	public void AddMessage(string message, float time)
	{
		_messages.Add(message);
		_ends.Add(time > 0f ? Time.time + time : float.MaxValue);
		Refresh();
	}

	public void RemoveMessage(string message)
	{
		int index = _messages.IndexOf(message);
		if (index >= 0)
		{
			_messages.RemoveAt(index);
			_ends.RemoveAt(index);
			Refresh();
		}
	}

	void Update()
	{
		for (int i = _messages.Count - 1; i >= 0; i--)
		{
			if (_ends[i] <= Time.time)
			{
				RemoveMessage(_messages[i]);
			}
		}
	}

	void Refresh()
	{
		_text.Text = string.Join("\n", _messages.ToArray());
	}

	public float SHOW_INTERVAL = 3f;

	/// <summary>
	/// The colour tag of each equipment rarity, white first.
	/// </summary>
	public string[] _equipmentRareColorTags = { "[#FFFFFF]", "[#3399FF]", "[#FFCC00]" };

	/// <summary>
	/// A message shown once: a unique one is not added again while it is on screen.
	/// </summary>
	public void AddMessage(string message, float time, bool unique)
	{
		if (!unique || !_messages.Contains(message))
		{
			AddMessage(message, time);
		}
	}

	/// <summary>
	/// The text textId, filled with the name's text between its colour tags.
	/// </summary>
	public void ShowMessage(string textId, string colorTag, string name, string endTag)
	{
		AddMessage(string.Format(LanguageTextManager.GetString(textId), colorTag, LanguageTextManager.GetString(name), endTag), SHOW_INTERVAL);
	}
}
