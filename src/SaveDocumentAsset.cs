using UnityEngine;
using LitJson;

/// <summary>
/// A save document kept as a data asset (the initial save); each read of Document gives a fresh
/// copy, so loading from it never changes the asset.
/// </summary>
public class SaveDocumentAsset : ScriptableObject
{
	public JsonData _document;

	public SaveDocument Document
	{
		get { return SaveDocument.Read(_document); }
	}
}
