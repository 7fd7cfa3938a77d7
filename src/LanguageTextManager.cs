using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The string table: each text id maps to the text shown. An id the table lacks is shown as it is.
/// </summary>
public class LanguageTextManager : MonoBehaviour
{
	public Dictionary<string, string> _texts = new Dictionary<string, string>();

	static Dictionary<string, string> _table = new Dictionary<string, string>();

	void Awake()
	{
		_table = _texts;
	}

	public static string GetString(string id)
	{
		string text;
		if (id != null && _table.TryGetValue(id, out text))
		{
			return text;
		}
		return id;
	}
}
