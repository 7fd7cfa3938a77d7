using System.Collections.Generic;

/// <summary>
/// The enemies of one table by id; an unknown id gives null.
/// </summary>
public class EnemyDataManager
{
	Dictionary<string, EnemyData> _enemies = new Dictionary<string, EnemyData>();

	public EnemyDataManager(EnemyDataBase dataBase)
	{
		foreach (EnemyData data in dataBase._dataTable)
		{
			_enemies[data._id] = data;
		}
	}

	public EnemyData this[string id]
	{
		get
		{
			EnemyData data;
			return id != null && _enemies.TryGetValue(id, out data) ? data : null;
		}
	}
}
