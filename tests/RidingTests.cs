/*
 * Single-player riding tests check that keyboard axes and the touch move stick drive the rider,
 * that space makes it jump, and that the turbo unlock raises its speed.
 */
using UnityEngine;
using Xunit;

public class RidingTests : HostTest {
	[Fact]
	public void OnAWebPlayerTheVerticalAxisDrivesForwardAndSpaceJumps () {
		// SinglePlayerRound takes a bot count, as SinglePlayerRound(2) elsewhere gives two BOT
		// objects; 0 leaves the rider alone.
		SinglePlayerRound(0);
		Transform rider = Rider().transform;
		Vector3 start = rider.position;
		Do("axis Vertical 1", "wait 1", "axis Vertical 0");
		Vector3 forward = rider.rotation * Vector3.forward;
		// One second at full Vertical axis covers about 12 units along the facing, rounded to
		// whole units.
		Assert.Equal(12, Vector3.Dot(rider.position - start, forward), 0);
		Do("key space", "wait 0.2");
		Assert.True(rider.position.y > 1);
		Do("wait 2");
		// Two seconds after the jump the rider is back at height 0.
		Assert.Equal(0, rider.position.y, 3);
	}

	[Fact]
	public void OnATouchDeviceTheMoveStickDrives () {
		// In this start mode the Vertical axis set below moves nothing, and only the "stick move"
		// command drives the rider.
		StartOn(false);
		Do("click SinglePlayerButtonClicked", "pick LevelSelected 0", "pick CharacterSelected 0", "click PlayButtonClicked", "wait 0.1", "axis Vertical 1");
		Transform rider = Rider().transform;
		Vector3 start = rider.position;
		Do("wait 1");
		Assert.True(Vector3.Distance(start, rider.position) < 0.01f);
		Do("stick move 0 1");
		Do("wait 1");
		Assert.True(Vector3.Distance(start, rider.position) > 10);
	}

	[Fact]
	public void TurboUnlockedScalesTheSpeeds () {
		SinglePlayerRound(0, "int Turbo Speed Unlocked=1");
		Transform rider = Rider().transform;
		Vector3 start = rider.position;
		Do("axis Vertical 1", "wait 1");
		// 36 units in one second against 12 without the unlock is a threefold speed.
		Assert.Equal(36, Vector3.Distance(start, rider.position), 0);
	}
}

public class NameLabelTests : HostTest {
	[Fact]
	public void TheNameLabelFollowsTheRidersScreenPointAndGoesWhenItDies () {
		Start();
		Do("click CreateGameButtonClicked", "type gameNameInput Arena", "type displayNameInput Ann", "pick LevelSelected 0", "pick CharacterSelected 0", "click PlayButtonClicked", "wait 0.1");
		string label = "<color=#ffffff><size=18>Ann</size></color>";
		Vector3 screen = Camera.main.WorldToScreenPoint(Rider().transform.position);
		Rect drawn = GUI.drawn.Find(d => d.Value == label).Key;
		// The label starts 50 pixels left of the rider's screen point, and its y is flipped
		// because GUI rows count down from the top.
		Assert.Equal(screen.x - 50, drawn.x, 2);
		Assert.Equal(Screen.height - screen.y, drawn.y, 2);
		Assert.True(drawn.y > Screen.height / 2);
		Find<NetworkCharacter>().debikePlayer(Rider().myStick.gameObject);
		Program.Frames(1);
		// Once the rider is debiked its label is no longer drawn.
		Assert.DoesNotContain(GUI.drawn, d => d.Value == label);
	}
}
