/// <summary>
/// The value range of a forged attribute for one item star, and its worth in the item score.
/// </summary>
[System.Serializable]
public class ForgeAttributeContent
{
	public float _min;
	public float _max;
	public float _worth;
}

/// <summary>
/// An attribute that forging can roll, with its roll weight and one content row per item star.
/// </summary>
[System.Serializable]
public class ForgeAttributeData
{
	public string _attributeId;
	public string _displayNameId;
	public int _weight;
	public ForgeAttributeContent[] _contentList = new ForgeAttributeContent[0];
}
