using System.Collections.Generic;

/// <summary>
/// The levels by id; an unknown id gives null.
/// </summary>
public class LevelManager
{
	LevelDataBase _dataBase;
	Dictionary<string, LevelData> _levels = new Dictionary<string, LevelData>();

	public LevelManager(LevelDataBase dataBase)
	{
		_dataBase = dataBase;
		foreach (LevelData data in dataBase._dataTable)
		{
			_levels[data._levelId] = data;
		}
	}

	public LevelData this[string levelId]
	{
		get
		{
			LevelData data;
			return levelId != null && _levels.TryGetValue(levelId, out data) ? data : null;
		}
	}

	/// <summary>
	/// The id of the first level whose difficulty is "Tutorial", or null.
	/// </summary>
	public string GetTutorialLevel()
	{
		foreach (LevelData data in _dataBase._dataTable)
		{
			if (data._difficulty == "Tutorial")
			{
				return data._levelId;
			}
		}
		return null;
	}

	/// <summary>
	/// The tower's levels ordered by floor.
	/// </summary>
	public List<LevelData> GetSortedLevelList(string towerId)
	{
		List<LevelData> list = new List<LevelData>();
		foreach (LevelData data in _dataBase._dataTable)
		{
			if (data._towerId == towerId)
			{
				list.Add(data);
			}
		}
		list.Sort((a, b) => a._floor_Id.CompareTo(b._floor_Id));
		return list;
	}
}
