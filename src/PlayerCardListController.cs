/*
 * Shows the players of the current Photon room on a fixed set of card boxes and refreshes them
 * once a second while shown. Awake caches each box's PlayerCardBoxController. Show clears the
 * cards and starts the refresh coroutine, and Hide stops it by name. Each refresh copies the
 * network player list, sorts it by player ID, fills the cards in that order and stores the local
 * player's position in NetworkManager.Instance.NID.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerCardListController : MonoBehaviour 
{
    public GameObject _playerCardBoxPrefab;
    public bool IsLocked
    {
        get { return _isLocked; }
        set { _isLocked = value; }
    }
    private bool _isLocked = false;

    /// <summary>
    /// Card box objects in display order: the controller cached at index i shows the player at
    /// index i of the sorted list.
    /// </summary>
    public List<GameObject> _playerlist;

    public List<PhotonPlayer> _playerList = new List<PhotonPlayer>();
    /// <summary>
    /// Filled in Awake, so _playerlist must be assigned before then.
    /// </summary>
    private PlayerCardBoxController[] playerCardControllers;

    void Awake()
    {
        playerCardControllers = new PlayerCardBoxController[_playerlist.Count];
        for (int i = 0; i < _playerlist.Count; i++)
        {
            playerCardControllers[i] = _playerlist[i].GetComponent<PlayerCardBoxController>();
        }
    }

    void OnDestory()
    {
        StopUpdatePlayerList();
    }

    #region Show&Hide
    public void Show()
    {
        ResetData();
        StartUpdatePlayerList();
    }

    public void Hide()
    {
        StopUpdatePlayerList();
    }

    private void StartUpdatePlayerList()
    {
        StartCoroutine("UpdatePlayerCardList");
    }

    private void StopUpdatePlayerList()
    {
        StopCoroutine("UpdatePlayerCardList");
    }
    #endregion

    public void ResetData()
    {
        _playerList.Clear();
        for (int i = 0; i < playerCardControllers.Length; i++)
        {
            // The first two cards are set up with no player and every later card is hidden, so
            // each refresh starts from two empty slots.
            if (i < 2)
            {
                playerCardControllers[i].SetupPlayerCard(null);
            }
            else
            {
                playerCardControllers[i].gameObject.SetActiveRecursively(false);
            }
        }
    }

    public int CompareIndices(PhotonPlayer p1, PhotonPlayer p2)
    {
        // Sorts by ascending ID: IDs 3 and 1 give 2, so the player with ID 1 comes first.
        return p1.ID - p2.ID;
    }

    public IEnumerator UpdatePlayerCardList()
    {
        PhotonPlayer[] players = PhotonNetwork.playerList;
         
        ResetData();

        for (int i = 0; i < players.Length; i++)
        {
            _playerList.Add(players[i]);
        }

        if (_playerList.Count > 0)
            _playerList.Sort(CompareIndices);

        for (int i = 0; i < _playerList.Count; i++)
        {
            PhotonPlayer player = _playerList[i];
            if (player.isLocal)
            {
                // Stores the position in ID order, not the ID itself: a local player with the
                // second lowest ID gets 1.
                NetworkManager.Instance.NID = i;
            }
            playerCardControllers[i].SetupPlayerCard(player);

        }

        yield return new WaitForSeconds(1f);
        // Repeats every second by starting a new run of itself by name, then ending, so no runs
        // nest and StopCoroutine by name in Hide ends the chain.
        StartCoroutine("UpdatePlayerCardList");
    }
}
