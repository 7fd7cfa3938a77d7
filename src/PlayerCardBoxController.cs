using System;
using UnityEngine;

/// <summary>
/// A player's card on the room screen.
/// </summary>
public class PlayerCardBoxController : MonoBehaviour
{
	/// <summary>
	/// Shows the player on the card; null shows an empty place.
	/// </summary>
	public void SetupPlayerCard(PhotonPlayer player)
	{
		throw new NotImplementedException();
	}
}
