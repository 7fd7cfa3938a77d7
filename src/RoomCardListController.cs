/*
 * Keeps the lobby's room list filled from PhotonNetwork.GetRoomList. StartUpdateRoomList creates a
 * scratch room card box and starts a coroutine that rebuilds the list every five seconds; Photon's
 * room-list callbacks also rebuild it at once. Each rebuild keeps only the rooms the scratch card
 * accepts, sizes the paged list to them and fills visible cards by index through FillCardData.
 * StopUpdateRoomList ends the loop, clears the list and releases the scratch box.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RoomCardListController : MonoBehaviour
{
	public GameObject _roomCardBoxPrefab;

	private bool _isLocked = false;

	private UIPageScrollList _roomlist;

	private List<RoomInfo> _roomsInfo;

	/// <summary>
	/// Card instance used only to test which rooms should be listed.
	/// </summary>
	private GameObject _roomCardBox;

	public int _roomCountPerPage = 9;

	public bool IsLocked{
		get{return _isLocked;}
		set{_isLocked = value;}
	}

	void Awake(){
		_roomlist = gameObject.GetComponent<UIPageScrollList>();
		_roomsInfo = new List<RoomInfo>();
	}

	void OnDestory(){
		if(_roomCardBox){
			GameManager.Instance.DestoryObject(_roomCardBox);
			_roomCardBox = null;
		}
		_roomsInfo.Clear();
		_roomlist.EventFillData = null;
		_roomlist.EventFreeData = null;
		_roomlist.ClearList(true);
		_roomsInfo = null;
		StopUpdateRoomList();
	}
	
	public void StartUpdateRoomList(){
		if(_roomCardBox != null){
			Destroy(_roomCardBox);
		}
		_roomCardBox = Instantiate(_roomCardBoxPrefab) as GameObject;
		// Stopping first leaves a single refresh loop, even when this is called repeatedly.
		StopCoroutine("UpdateRoomCardList");
		StartCoroutine("UpdateRoomCardList");
	}
	
	public void StopUpdateRoomList(){
		StopCoroutine("UpdateRoomCardList");
		_roomlist.ClearList(true);
		if(_roomCardBox){
			GameManager.Instance.DestoryObject(_roomCardBox);
			_roomCardBox = null;
		}
	}
	
	IEnumerator UpdateRoomCardList(){
		while(true){
			// The first rebuild waits one frame; after that, rebuilds repeat every 5 seconds.
			yield return null;
			UpdateRoomCard();
			yield return new WaitForSeconds(5);
		}
	}
	
	public void UpdateRoomCard(){
		_roomlist.ClearList(true);
		_roomsInfo.Clear();
		if(_roomCardBox != null){
			RoomCardBoxController roomCardBox = _roomCardBox.GetComponent<RoomCardBoxController>();
			RoomInfo[] roomInfoList = PhotonNetwork.GetRoomList();
			for(int i = 0; i < roomInfoList.Length; i++){
				// SetupRoomCard's result decides whether a room is kept. Rejected rooms are left
				// out of _roomsInfo, so list indices count only kept rooms.
				bool visible = roomCardBox.SetupRoomCard(roomInfoList[i]);
				if(visible == true){
					_roomsInfo.Add(roomInfoList[i]);
				}
			}
		}

		// With no kept rooms the list stays cleared, and the lobby shows the no-room message
		// instead.
		if(_roomsInfo.Count > 0){
			CreateRoomList();
			_roomlist.RefreshListItems();
		}
 
	    if(_roomsInfo.Count <= 0)
	    {
	       LobbyController.Instance._message.Text = LanguageTextManager.GetString("IDS_MASSAGE_NO_ROOM_LIST");
	    }else LobbyController.Instance._message.Text = string.Empty;
	}
	
	private void OnReceivedRoomListUpdate() //callback from photon
	{
	    UpdateRoomCard();
	}
	
	private void OnReceivedRoomList()//callback from photon
	{
	    UpdateRoomCard();
	}
	
	private void CreateRoomList(){
		_roomlist.Init(_roomsInfo.Count, _roomCardBoxPrefab);
	
		_roomlist.EventFillData = FillCardData;
		_roomlist.EventFreeData = FreeCardData;
	
	}
	
	private void FillCardData(IUIListObject itemObject, int itemIndex){
		RoomCardBoxController roomCard = itemObject.gameObject.GetComponent<RoomCardBoxController>();
		// Indices past the kept rooms are ignored, and such a card is left as it was.
		if(roomCard != null && _roomsInfo.Count > 0 && itemIndex < _roomsInfo.Count){
			roomCard.SetupRoomCard(_roomsInfo[itemIndex]);
		}
	}
	
	private void FreeCardData(IUIListObject itemObject, int itemIndex){
		
	}
}
