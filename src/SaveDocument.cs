/*
 * Converts between an in-memory tree of SaveObject and SaveArray values and LitJson text. Save
 * walks the tree recursively through Write into a pretty-printed object with Version and Root
 * keys. Load parses the file, checks that both keys exist, and rebuilds the tree through Read and
 * ToValue. TypeOf is the single test, shared by both directions, of which values a save may hold.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using LitJson;

/// <summary>
/// A save file: a version and a root SaveObject, written as JSON. Whole numbers are written as
/// JSON integers and floats always with a decimal point, so each value loads back as the type
/// it was saved as.
/// </summary>
public class SaveDocument
{
	int _version;
	SaveObject _root = new SaveObject();

	public int Version
	{
		get { return _version; }
		set { _version = value; }
	}

	public SaveObject Root
	{
		get { return _root; }
	}

	/// <summary>
	/// Returns false only on an IOException. An unsupported value inside a SaveArray throws
	/// ArgumentException out of Write, and errors that are not IOExceptions, such as
	/// UnauthorizedAccessException, also propagate.
	/// </summary>
	public bool Save(string path)
	{
		try
		{
			StringBuilder text = new StringBuilder();
			JsonWriter writer = new JsonWriter(text);
			writer.PrettyPrint = true;
			writer.WriteObjectStart();
			writer.WritePropertyName("Version");
			writer.Write(_version);
			writer.WritePropertyName("Root");
			Write(writer, _root);
			writer.WriteObjectEnd();
			File.WriteAllText(path, text.ToString());
			return true;
		}
		catch (IOException)
		{
			return false;
		}
	}

	/// <summary>
	/// Returns null when there is no file at the path, or when the file cannot be read as a save document.
	/// </summary>
	public static SaveDocument Load(string path)
	{
		if (!File.Exists(path))
		{
			return null;
		}
		try
		{
			JsonData data = JsonMapper.ToObject(File.ReadAllText(path));
			// A file that parses but whose top level is not an object, or that lacks Version or
			// Root, loads as null instead of throwing.
			return data != null && data.IsObject && data.Keys.Contains("Version") && data.Keys.Contains("Root") ? Read(data) : null;
		}
		catch (JsonException)
		{
			return null;
		}
		catch (InvalidCastException)
		{
			return null;
		}
	}

	public static SaveDocument Read(JsonData data)
	{
		SaveDocument document = new SaveDocument();
		// The int cast throws InvalidCastException when Version is not a JSON integer, and Load
		// turns that into null; a Root that is not an object fails the same way on the next line.
		document._version = (int)data["Version"];
		document._root = (SaveObject)ToValue(data["Root"]);
		return document;
	}

	public static SaveValueType TypeOf(object value)
	{
		if (value is SaveObject) return SaveValueType.Object;
		if (value is SaveArray) return SaveValueType.Array;
		if (value is string) return SaveValueType.String;
		// Only int and float count as numbers, so long and double values are Invalid: they are
		// dropped from objects and rejected in arrays.
		if (value is int || value is float) return SaveValueType.Number;
		if (value is bool) return SaveValueType.Bool;
		return SaveValueType.Invalid;
	}

	static void Write(JsonWriter writer, object value)
	{
		switch (TypeOf(value))
		{
		case SaveValueType.Object:
			SaveObject saveObject = (SaveObject)value;
			writer.WriteObjectStart();
			foreach (string key in saveObject.Keys)
			{
				// Entries of an unsupported type, null included, are skipped rather than written,
				// so they are missing after the next load.
				if (TypeOf(saveObject[key]) == SaveValueType.Invalid)
					continue;
				writer.WritePropertyName(key);
				Write(writer, saveObject[key]);
			}
			writer.WriteObjectEnd();
			break;
		case SaveValueType.Array:
			writer.WriteArrayStart();
			// Array elements are not filtered, so an unsupported element, including null, reaches
			// the default case and throws.
			foreach (object element in (SaveArray)value)
			{
				Write(writer, element);
			}
			writer.WriteArrayEnd();
			break;
		case SaveValueType.String:
			writer.Write((string)value);
			break;
		case SaveValueType.Number:
			if (value is int) writer.Write((int)value);
			else writer.Write(double.Parse(((float)value).ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture));
			break;
		case SaveValueType.Bool:
			writer.Write((bool)value);
			break;
		default:
			throw new ArgumentException("A save holds ints, floats, bools, strings, SaveObjects and SaveArrays, not " + value);
		}
	}

	static object ToValue(JsonData data)
	{
		if (data == null) return null;
		switch (data.GetJsonType())
		{
		case JsonType.Object:
			SaveObject saveObject = new SaveObject();
			foreach (string key in data.Keys)
			{
				saveObject[key] = ToValue(data[key]);
			}
			return saveObject;
		case JsonType.Array:
			SaveArray array = new SaveArray();
			foreach (JsonData element in data)
			{
				array.Add(ToValue(element));
			}
			return array;
		case JsonType.String: return (string)data;
		case JsonType.Int: return (int)data;
		// Integers beyond int range arrive as Long and are cast without a check, so 4294967297
		// wraps to 1.
		case JsonType.Long: return (int)(long)data;
		// Every fractional JSON number is narrowed to float, the only fractional type TypeOf
		// accepts.
		case JsonType.Double: return (float)(double)data;
		case JsonType.Boolean: return (bool)data;
		// Any other JSON type, such as a JSON null, loads as null.
		default: return null;
		}
	}
}
