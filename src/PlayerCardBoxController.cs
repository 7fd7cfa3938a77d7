using UnityEngine;

/// <summary>
/// A player's card on the room screen.
/// </summary>
public class PlayerCardBoxController : MonoBehaviour
{
	public SpriteText _playerName;

	/// <summary>
	/// Shows the player on the card; null shows an empty place.
	/// </summary>
	public void SetupPlayerCard(PhotonPlayer player)
	{
		_playerName.Text = player == null ? string.Empty : NetworkManager.Instance.GetPlayerNameFull(player.ID.ToString());
	}
}
