using System;
using UnityEngine;

/// <summary>
/// The attributes of one weapon or armour: entry 0 is its base value, later entries are the
/// attributes it was made with (IsNature) or forged with.
/// </summary>
public class EquipAttList : ScriptableObject
{
	public EquipAttributes[] _equipAttributes = new EquipAttributes[0];

	public void AddParam(EW_HIT_PARAMS param, float value, bool isNature)
	{
		EquipAttributes attribute = new EquipAttributes();
		attribute.HitParames = param;
		attribute.HitValues = value;
		attribute.IsNature = isNature;
		Array.Resize(ref _equipAttributes, _equipAttributes.Length + 1);
		_equipAttributes[_equipAttributes.Length - 1] = attribute;
	}

	/// <summary>
	/// param is the name of an EW_HIT_PARAMS value, e.g. "FIRE_DAMAGE".
	/// </summary>
	public void AddParam(string param, float value, bool isNature)
	{
		AddParam((EW_HIT_PARAMS)Enum.Parse(typeof(EW_HIT_PARAMS), param), value, isNature);
	}

	/// <summary>
	/// The number of attributes after the base value.
	/// </summary>
	public int GetAttCount()
	{
		return Math.Max(_equipAttributes.Length - 1, 0);
	}

	public void Save(SaveObject saveObject, SaveDocument document)
	{
		SaveArray array = new SaveArray();
		foreach (EquipAttributes attribute in _equipAttributes)
		{
			SaveObject attributeObject = new SaveObject();
			attributeObject["Param"] = attribute.HitParames.ToString();
			attributeObject["Value"] = attribute.HitValues;
			attributeObject["IsNature"] = attribute.IsNature;
			array.Add(attributeObject);
		}
		saveObject["Attributes"] = array;
	}

	public void Load(SaveObject saveObject, SaveDocument document)
	{
		_equipAttributes = new EquipAttributes[0];
		foreach (SaveObject attributeObject in (SaveArray)saveObject["Attributes"])
		{
			AddParam((string)attributeObject["Param"], (float)attributeObject["Value"], (bool)attributeObject["IsNature"]);
		}
	}
}
