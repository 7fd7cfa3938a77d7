using System.Collections;
using System.Collections.Generic;

/// <summary>
/// An ordered list of saved values, enumerated in the order they were added.
/// </summary>
public class SaveArray : IEnumerable
{
	List<object> _values = new List<object>();

	public void Add(object value)
	{
		_values.Add(value);
	}

	public IEnumerator GetEnumerator()
	{
		return _values.GetEnumerator();
	}
}
