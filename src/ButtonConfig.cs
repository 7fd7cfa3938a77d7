using UnityEngine;

/// <summary>
/// A popup button: its label and the method called by name on script when it is tapped.
/// </summary>
public class ButtonConfig
{
	public string _text;
	public MonoBehaviour script;
	public string _method;
}
