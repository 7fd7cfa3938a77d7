/// <summary>
/// One map of a level and the scene that holds it.
/// </summary>
[System.Serializable]
public class MapData
{
	public string _mapId;
	public string _sceneId;
}
