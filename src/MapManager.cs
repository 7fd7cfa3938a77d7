using System.Collections.Generic;

/// <summary>
/// The maps of every map table by id; an unknown id gives null.
/// </summary>
public class MapManager
{
	Dictionary<string, MapData> _maps = new Dictionary<string, MapData>();

	public MapManager(MapDataBase[] dataBases)
	{
		foreach (MapDataBase dataBase in dataBases)
		{
			foreach (MapData data in dataBase._dataTable)
			{
				_maps[data._mapId] = data;
			}
		}
	}

	public MapData this[string mapId]
	{
		get
		{
			MapData data;
			return mapId != null && _maps.TryGetValue(mapId, out data) ? data : null;
		}
	}
}
