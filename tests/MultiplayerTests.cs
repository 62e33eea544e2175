/*
 * Drives the game through HostTest's scripted commands ("click", "type", "pick", "wait") to check
 * the multiplayer flows: creating a room, a name clash, joining another room, master-owned pickups
 * and effects, and the state synced between riders. Rooms made by other processes are faked by
 * appending lines to roomsFile before Start, and refreshed lists are pushed with World.SendToAll.
 * The assertions read back both the scene that loaded and the PhotonNetwork room state.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class MultiplayerTests : HostTest {
	/// <summary>
	/// Level index 2 and character index 1 are picked here, and the first test shows that level 2
	/// loads LevelThunderdome; the trailing 0.1 s wait lets the level load before callers assert.
	/// </summary>
	void CreateGame (string room) {
		Start();
		Do("click CreateGameButtonClicked", "type gameNameInput " + room, "type displayNameInput Ann", "pick LevelSelected 2", "pick CharacterSelected 1", "click PlayButtonClicked", "wait 0.1");
	}

	// Another process's room, added to the rooms file.
	void OtherRoom (string room, int players, int maxPlayers) {
		// Player ids run from 1 to players, so players 2 gives "1,2"; with maxPlayers 2 that room
		// has no free slot.
		string ids = string.Join(",", System.Linq.Enumerable.Range(1, players));
		// Tab-separated fields give the room name, the capacity and the ids, then a custom
		// property key and value; the join test expects this LevelNewBelgium value as the scene it
		// loads.
		File.AppendAllText(roomsFile, "0.2\t" + room + "\t" + maxPlayers + "\t" + ids + "\tLevelName\tLevelNewBelgium\n");
	}

	[Fact]
	public void CreatingAGameMakesTheRoomWithItsLevelName () {
		CreateGame("Arena");
		Assert.Equal("LevelThunderdome", Scene);
		Assert.Equal("Arena", PhotonNetwork.room.name);
		// The room just made is the only entry in the list, so it sits at index 0 and carries the
		// level name as its LevelName property.
		RoomInfo room = PhotonNetwork.GetRoomList()[0];
		Assert.Equal("LevelThunderdome", room.customProperties["LevelName"]);
		PhotonView view = Find<NetworkCharacter>().photonView;
		// The local character's view must be owned here and have a real id above zero.
		Assert.True(view.isMine && view.viewID > 0);
		// The display name typed earlier is drawn as a white, size-18 label.
		Assert.Contains(GUI.drawn, d => d.Value == "<color=#ffffff><size=18>Ann</size></color>");
	}

	[Fact]
	public void PlayWithNoLevelOrRiderPickedStartsTheFirstOfEach () {
		Start();
		// Nothing is picked, so index 0 applies to both: LevelOldBelgium and the rider prefab
		// named below.
		Do("click CreateGameButtonClicked", "wait 0.1", "type gameNameInput Arena", "click PlayButtonClicked", "wait 0.1");
		Assert.Equal("LevelOldBelgium", Scene);
		Assert.Equal("Player Relative Controls BC", GameManager.Instance.getRider());
		Assert.NotNull(Rider());
	}

	[Fact]
	public void ATakenNameLoadsDuplicateNameMenuWhereANewNameStartsTheLevel () {
		// An existing room named Arena makes the create step fail into DuplicateNameMenu, where a
		// fresh name is typed.
		OtherRoom("Arena", 1, 10);
		CreateGame("Arena");
		Assert.Equal("DuplicateNameMenu", Scene);
		Do("type gameNameInput Arena2", "click PlayButtonClicked", "wait 0.1");
		Assert.Equal("LevelThunderdome", Scene);
		Assert.Equal("Arena2", PhotonNetwork.room.name);
	}

	[Fact]
	public void JoiningListsRoomsWithAFreeSlotAndLoadsTheRoomsLevel () {
		OtherRoom("Full", 2, 2);
		OtherRoom("Arena", 1, 10);
		Start();
		Do("click JoinGameButtonClicked", "wait 0.1");
		// Only rooms with a free slot get buttons, so the full 2/2 room is skipped and Arena takes
		// button 0.
		tk2dUIToggleButton[] buttons = ((UIControllerSetupMenuJoinGame)Scenes.controller).toggleButtonsArray;
		Assert.Equal("Arena", ((tk2dUIToggleControl)buttons[0]).descriptionTextMesh.text);
		Assert.Equal(0, buttons[0].transform.position.x);
		// PUN reports the room list again once another room is made.
		OtherRoom("Second", 1, 10);
		World.SendToAll("OnReceivedRoomListUpdate");
		Assert.Equal("Second", ((tk2dUIToggleControl)buttons[1]).descriptionTextMesh.text);
		Assert.Equal(0, buttons[1].transform.position.x);
		// Visible buttons sit at x 0; a button with no room is parked at x -100.
		Assert.Equal(-100, buttons[2].transform.position.x);
		Do("pick RoomSelected 0", "type displayNameInput Bob", "click PlayButtonClicked", "wait 0.1");
		Assert.Equal("LevelNewBelgium", Scene);
		Assert.Equal("Player Relative Controls BC", GameManager.Instance.getRider());
		Assert.Equal("Arena", PhotonNetwork.room.name);
		// Joining a room that holds one player makes two, and the joiner is not the master client.
		Assert.Equal(2, PhotonNetwork.playerList.Length);
		Assert.False(PhotonNetwork.isMasterClient);
		Assert.NotNull(Find<NetworkCharacter>());
	}

	[Fact]
	public void WithNoFreeRoomTheNoGamesTextShowsAndPlayGoesBack () {
		OtherRoom("Full", 2, 2);
		Start();
		Do("click JoinGameButtonClicked", "wait 0.1");
		UIControllerSetupMenuJoinGame menu = (UIControllerSetupMenuJoinGame)Scenes.controller;
		Assert.Equal(0, menu.noGamesTextMesh.transform.position.x);
		// With no free room the first button keeps its placeholder text "description".
		Assert.Equal("description", ((tk2dUIToggleControl)menu.toggleButtonsArray[0]).descriptionTextMesh.text);
		Do("click PlayButtonClicked");
		Assert.Equal("MainMenu", Scene);
	}

	[Fact]
	public void TheMasterSpawnsAndRemovesRoomPickupsAndEffectsAndKillsGoThroughRPCs () {
		CreateGame("Arena");
		// Waiting 10 s lets the master spawn pickups; a null owner with a nonzero instantiationId
		// marks a network-instantiated room object.
		Do("wait 10");
		PickupObject pickup = Find<PickupObject>();
		Assert.Null(pickup.GetComponent<PhotonView>().owner);
		Assert.NotEqual(0, pickup.GetComponent<PhotonView>().instantiationId);
		pickup.PickupType = "Rocket";
		pickup.CollectMe();
		Program.Frames(1);
		// A destroyed Unity object only compares equal to null through Unity's overloaded ==, so
		// Assert.Null would not see it.
		Assert.True(pickup == null);
		Assert.Equal(1, Count("RocketSound(Clone)"));
		Rider().myStick.GetComponent<StickKillIncrementor>().IncrementKillerKills();
		Assert.Equal(1, GameManager.Instance.getKills());
		Find<NetworkCharacter>().debikePlayer(Rider().myStick.gameObject);
		Program.Frames(1);
		Assert.Equal(1, Count("ExplodingBikeFX(Clone)"));
		// About 4.5 s after the debike, a tap at (20, 20) leaves the room, and the rooms file is
		// emptied.
		Do("wait 4.5", "tap 20 20");
		Assert.Equal("MainMenu", Scene);
		Assert.Null(PhotonNetwork.room);
		Assert.Equal("", File.ReadAllText(roomsFile));
	}

	[Fact]
	public void OtherRidersFollowTheSyncedStateWrittenOnTheOwnersSide () {
		CreateGame("Arena");
		NetworkCharacter mine = Find<NetworkCharacter>();
		PhotonStream written = new PhotonStream(true);
		// OnPhotonSerializeView is non-public, so it is called through reflection with a writing
		// stream whose first value is the position.
		MethodInfo serialize = typeof(NetworkCharacter).GetMethod("OnPhotonSerializeView", BindingFlags.Instance | BindingFlags.NonPublic);
		serialize.Invoke(mine, new object[] { written, new PhotonMessageInfo() });
		Assert.Equal(mine.player.transform.position, (Vector3)written.ReceiveNext());
		GameObject other = PhotonNetwork.Instantiate("Player Relative Controls BC", Vector3.zero, Quaternion.identity, 0);
		// Owner ID 1 makes this second character belong to another player, so its controls end up
		// disabled.
		other.GetPhotonView().owner = new PhotonPlayer { ID = 1 };
		Program.Frames(1);
		PhotonStream received = new PhotonStream(false);
		// Position, rotation and speed are pushed in the same order the writing side emits them.
		received.SendNext(new Vector3(10, 0, 0));
		received.SendNext(Quaternion.Euler(0, 90, 0));
		received.SendNext(1f);
		serialize.Invoke(other.GetComponent<NetworkCharacter>(), new object[] { received, new PhotonMessageInfo() });
		// Two seconds let the remote rider move to the received state; the checks round to one
		// decimal place.
		Do("wait 2");
		Transform player = other.transform.Find("Player");
		Assert.Equal(10, player.position.x, 1);
		Assert.Equal(90, player.eulerAngles.y, 1);
		Assert.Equal(1, player.GetComponent<Animator>().GetFloat("Speed"));
		Assert.False(player.GetComponent<PlayerRelativeControllerCSharp>().enabled);
	}
}
