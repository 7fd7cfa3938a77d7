/// <summary>
/// The enemy kinds of the combat scene by id; an unknown id gives null.
/// </summary>
[System.Serializable]
public class EnemyManager
{
	public Enemy[] _enemies = new Enemy[0];

	public Enemy GetEnemyWithId(string id)
	{
		foreach (Enemy enemy in _enemies)
		{
			if (enemy._id == id)
			{
				return enemy;
			}
		}
		return null;
	}
}
