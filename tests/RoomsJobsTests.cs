/*
 * Exercises the multiplayer lobby and room screens over PhotonNetwork. Rooms hosted elsewhere are
 * written as lines into photon_rooms.txt in DataDir, and the lobby reads them on its refresh. The
 * local game hosts a room through CreateRoom's menu taps. Every test calls BootHome first, so that
 * floor 2 is unlocked before the reboot. Dispose leaves any joined room before the base cleanup
 * runs.
 */
using System.IO;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class RoomsJobsTests : HostTest
    {
        const string Lobby = "WorldMap/Lobby/", Room = "WorldMap/Room/", Card = Lobby + "_roomList/RoomCard(Clone)";
        static PlayerProfile Profile { get { return GameManager.Instance.PlayerProfile; } }

        /// <summary>Saves a continued game with the first two floors of the first tower unlocked; boots it and goes home.</summary>
        void BootHome()
        {
            Profile.UnlockLevel("tower_01_level_01_normal", 3);
            // Floor 2 has to be unlocked both for CreateRoom's second level button and for rooms
            // on it to pass the lobby's level check.
            Profile.UnlockLevel("tower_01_level_02_normal", 0);
            SaveAndBoot();
            Run("frames 8");
        }

        /// <summary>Another game on this machine keeps its rooms in the stand-in's file, one a line.</summary>
        void OtherGamesRooms(params string[] rooms)
        {
            // The file is rewritten whole, so each call replaces the full room list.
            File.WriteAllLines(Path.Combine(DataDir, "photon_rooms.txt"), rooms);
        }

        /// <summary>
        /// Tab-separated; the LevelID and PHOTON_FLG pairs match the custom properties the first
        /// test reads from a hosted room, and the lobby shows this line as Player 7001, Floor 2,
        /// 1/2.
        /// </summary>
        const string OpenRoom = "7001\t1\t2\tTrue\tTrue\tLevelID\ttower_01_level_02_normal\tPHOTON_FLG\tTrue";

        void CreateRoom()
        {
            // The second level button hosts the room for floor 2.
            Run("tap WorldMap/Home/Multiplayer", "tap " + Lobby + "Create", "tap WorldMap/StageSelect/tower_01",
                "tap WorldMap/LevelSelect/panel/_levelSelectButtons1", "frames 2");
        }

        public override void Dispose()
        {
            // Leaves the room before the base cleanup, so PhotonNetwork.room is empty when the
            // test ends.
            PhotonNetwork.LeaveRoom();
            base.Dispose();
        }

        [Fact]
        public void EnteringAFloorInMultiplayerHostsARoomForIt()
        {
            BootHome();
            CreateRoom();
            RoomInfo room = PhotonNetwork.room;
            Assert.Equal("tower_01_level_02_normal", room.customProperties["LevelID"]);
            Assert.Equal("True", room.customProperties["PHOTON_FLG"]);
            Assert.True(NetworkManager.Instance._isServer);
            string screen = Run("show");
            Assert.Contains(Room + "_roomNameText: Player " + room.name + "'s Room", screen);
            Assert.Contains(Room + "_levelNameText: The First Tower", screen);
            Assert.Contains(Room + "_stageNameText: Floor 2", screen);
            // A host sees no waiting text.
            Assert.DoesNotContain(Room + "_waitingText", screen);

            // After leaving the room and the lobby, Play starts an ordinary single-player fight.
            Run("tap " + Room + "Back", "tap WorldMap/Lobby/Back", "tap WorldMap/Home/Play", "tap WorldMap/StageSelect/tower_01",
                "tap WorldMap/LevelSelect/panel/_levelSelectButtons0", "frames 30");
            Assert.Equal(GameManager.GameMode.SinglePlay, GameManager.Instance.SelectedGameMode);
            Assert.NotNull(GameObject.Find("combatScene"));
        }

        [Fact]
        public void LobbyListsTheRoomsOnTheSdksNoticeAndEveryFiveSeconds()
        {
            BootHome();
            Assert.Contains(Lobby + "_message: No rooms open.", Run("tap WorldMap/Home/Multiplayer", "frames 2", "show"));

            OtherGamesRooms(OpenRoom);
            // Broadcasting OnReceivedRoomListUpdate makes the lobby rebuild its list at once.
            Engine.SendToAll("OnReceivedRoomListUpdate", null, false);
            string screen = Run("show");
            Assert.DoesNotContain(Lobby + "_message", screen);
            Assert.Contains(Card + "/_roomName: Player 7001", screen);
            Assert.Contains(Card + "/_stageName: Floor 2", screen);
            Assert.Contains(Card + "/_membersInfo: 1/2", screen);

            // Without a notice, the second room is still missing after 100 frames and listed after
            // 160, so the list also refreshes on its own timer.
            OtherGamesRooms(OpenRoom, OpenRoom.Replace("7001\t1", "7002\t2"));
            Assert.DoesNotContain("Player 7002", Run("frames 100", "show"));
            Assert.Contains(Card + "/_membersInfo: 2/2", Run("frames 60", "show"));
        }

        [Fact]
        public void LobbyListsOnlyRoomsOfTheSameTransportOnAKnownUnlockedLevel()
        {
            BootHome();
            // Of six rooms only 7001 is listed; the others differ in PHOTON_FLG or level, and 7006
            // has no LevelID.
            OtherGamesRooms(OpenRoom,
                "7002\t1\t2\tTrue\tTrue\tLevelID\ttower_01_level_02_normal\tPHOTON_FLG\tFalse",
                "7003\t1\t2\tTrue\tTrue\tLevelID\ttower_09_level_01_normal\tPHOTON_FLG\tTrue",
                "7004\t1\t2\tTrue\tTrue\tLevelID\ttower_01_level_03_normal\tPHOTON_FLG\tTrue",
                "7005\t1\t2\tTrue\tTrue\tLevelID\ttower_02_level_01_normal\tPHOTON_FLG\tTrue",
                "7006\t1\t2\tTrue\tTrue\tPHOTON_FLG\tTrue");
            Profile.UnlockLevel("tower_02_level_01_normal", 0);
            Run("tap WorldMap/Home/Multiplayer", "frames 2");
            Assert.Single(GameObject.Find(Lobby + "_roomList").GetComponentsInChildren<RoomCardBoxController>());
            Assert.Contains(Card + "/_roomName: Player 7001", Run("show"));
        }

        [Fact]
        public void JoiningARoomOpensItAndBackLeavesItForTheLobby()
        {
            BootHome();
            OtherGamesRooms(OpenRoom.Replace("7001", "7000"), OpenRoom);
            Run("tap WorldMap/Home/Multiplayer", "frames 2");
            // "#2" picks the second card, which is room 7001 by file order.
            string screen = Run("tap " + Card + "#2/_joinButton", "show");
            Assert.Contains(Room + "_roomNameText: Player 7001's Room", screen);
            Assert.Contains(Room + "_waitingText: Waiting for the host...", screen);
            Assert.Equal("7001", PhotonNetwork.room.name);
            Assert.False(NetworkManager.Instance._isServer);

            // Back leaves the room, and the lobby lists 7001 again with one member.
            screen = Run("tap " + Room + "Back", "frames 2", "show");
            Assert.Null(PhotonNetwork.room);
            Assert.Contains(Card + "/_membersInfo: 1/2", screen);
        }

        [Fact]
        public void RoomCardsShowItsPlayersAndTheLocalPlayersIndex()
        {
            BootHome();
            // Creating the room resets NID to 0, yet the first player card still reads Player 1.
            NetworkManager.Instance.NID = 1;
            CreateRoom();
            string screen = Run("show");
            Assert.Contains(Room + "_playerList/card0/_playerName: Player 1", screen);
            Assert.DoesNotContain(Room + "_playerList/card1/_playerName", screen);
            Assert.Equal(0, NetworkManager.Instance.NID);

            // Once the room is hidden, NID is no longer reset, so the value of 1 set here survives
            // 60 frames.
            Run("frames 45");
            RoomController.Instance.Hide();
            NetworkManager.Instance.NID = 1;
            Run("frames 60");
            Assert.Equal(1, NetworkManager.Instance.NID);
        }

        [Fact]
        public void TheOwnerStartsTheLevelForTheRoomWithItsObjectsBound()
        {
            BootHome();
            CreateRoom();
            float startedAt = Time.realtimeSinceStartup;
            Run("tap " + Room + "_startButton", "frames 40");
            // The bullet seed must equal the clock reading taken just before the start tap.
            Assert.Equal(startedAt, CombatController.BULLET_RANDOM_SEED);
            // Once the level starts, the room list is empty and multiplayer is enabled for floor
            // 2.
            Assert.Empty(PhotonNetwork.GetRoomList());
            Assert.True(NetworkManager.Instance.IsMultiplayerEnabled);
            Assert.Equal("tower_01_level_02_normal", GameManager.Instance.SelectedStageId);

            NetworkComponentController network = GameObject.Find("combatScene/Player").GetComponentInChildren<NetworkComponentController>();
            // The player's network controller and its observer must point at each other; strViewID
            // comes from the RPC view, not the reliable one, and only the Photon sync component is
            // active.
            Assert.Equal(CombatController.Instance.Player.GetComponent<IObjectEW>(), network.Observer);
            Assert.Same(network, network.Observer.Networkcontroller);
            Assert.Equal(network._thisPhotonViewRPC.viewID.ToString(), network.strViewID);
            Assert.NotEqual(network._thisPhotonViewReliable.viewID.ToString(), network.strViewID);
            Assert.True(network._photonSyncCom.active);
            Assert.False(network._networkSyncCom.active);

            // Walking into the level makes a goblin that reports its position and runs with
            // network sync enabled.
            string screen = Run("axis Vertical 1", "frames 30", "axis Vertical 0", "frames 5", "show");
            Assert.Contains("actor goblin(Clone): position", screen);
            ActionController goblin = GameObject.Find("goblin(Clone)").GetComponent<ActionController>();
            Assert.True(goblin.IsNetworkSyncEnabled);
            Assert.True(goblin.IsAlive);
        }
    }
}
