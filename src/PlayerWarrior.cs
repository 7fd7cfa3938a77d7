/// <summary>
/// The warrior the player fights with: a Player whose effects play on its model.
/// </summary>
public class PlayerWarrior : Player
{
	public void PlayEffect(string effectName)
	{
		if (AniViewer != null && AniViewer._particleListArray != null)
		{
			AniViewer._particleListArray.PlayParticle(effectName);
		}
	}
}
