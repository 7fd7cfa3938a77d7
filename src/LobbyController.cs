using UnityEngine;

/// <summary>
/// The lobby: the rooms open on the server in the room card list, or a message when there is none,
/// and a room of one's own, made on a floor chosen in multiplayer mode.
/// </summary>
public class LobbyController : MonoBehaviour
{
	public SpriteText _message;
	public RoomCardListController _roomCardList;

	public static LobbyController Instance
	{
		get { return FindObjectOfType(typeof(LobbyController)) as LobbyController; }
	}

	/// <summary>
	/// The room list stops with the lobby's panel.
	/// </summary>
	void Start()
	{
		EZTransition dismiss = gameObject.GetComponent<UIPanelBase>().GetTransition(UIPanelManager.SHOW_MODE.DismissForward);
		dismiss.AddTransitionEndDelegate(new EZTransition.OnTransitionEndDelegate(RunAfterDismiss));
	}

	void RunAfterDismiss(EZTransition trans)
	{
		_roomCardList.StopUpdateRoomList();
	}

	/// <summary>
	/// The room list refreshes while the lobby is shown.
	/// </summary>
	public void Show()
	{
		_message.Text = string.Empty;
		_roomCardList.StartUpdateRoomList();
	}

	/// <summary>
	/// The tower select, in multiplayer mode: the floor entered next is hosted as a room.
	/// </summary>
	public void CreateRoom()
	{
		GameManager.Instance.SelectedGameMode = GameManager.GameMode.Multiplay;
		HomeUIController.Instance.GoToStageSelect();
	}
}
