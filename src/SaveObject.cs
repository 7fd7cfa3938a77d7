using System.Collections.Generic;

/// <summary>
/// A named group of saved values. A value reads back as the type it was stored as (int, float,
/// bool, string, SaveObject or SaveArray); an absent key reads null.
/// </summary>
public class SaveObject
{
	Dictionary<string, object> _values = new Dictionary<string, object>();

	public object this[string key]
	{
		get
		{
			object value;
			return _values.TryGetValue(key, out value) ? value : null;
		}
		set { _values[key] = value; }
	}

	public ICollection<string> Keys
	{
		get { return _values.Keys; }
	}
}
