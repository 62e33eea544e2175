/*
 * Covers a single-player round: spawning the rider and bots, timed pickup spawns, the exit button
 * saving kills, guest names, and a blocked pickup spawner. Pickup tests check each power-up's
 * effect, saved flag, sound and 15-second lifetime. Jousting and bot tests turn off BotController
 * and BotAI, place the bodies by hand, and count explosions, kills and deaths to check how sticks
 * debike riders and bots, respawning, and how bots chase, take pickups and get unstuck.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SinglePlayerRoundTests : HostTest {
	[Fact]
	public void TheRiderBotsPickupsAndLabelAppearAndTheExitButtonLeaves () {
		SinglePlayerRound(2);
		NetworkLevel level = Find<NetworkLevel>();
		Vector3 rider = Rider().transform.position;
		// The rider stands on some spawn point's x and z; only height may differ.
		Assert.Contains(level.spawnPoints, p => p.transform.position.x == rider.x && p.transform.position.z == rider.z);
		Assert.Equal(2, Count("BOT"));
		Assert.False(level.standbyCamera.activeSelf);
		// The score label starts as red, size-50 "0/0".
		Assert.Contains(GUI.drawn, d => d.Value == "<color=#cc3423ff><size=50>0/0</size></color>");
		Assert.Equal(0, Count("PickupBottle(Clone)") + Count("PickupRocket(Clone)") + Count("PickupSpring(Clone)"));
		Do("wait 10");
		// No pickups exist at the start, and three of them appear within ten seconds.
		Assert.Equal(3, Count("PickupBottle(Clone)") + Count("PickupRocket(Clone)") + Count("PickupSpring(Clone)"));
		GameManager.Instance.setKills(7);
		Do("tap 20 20");
		Assert.Equal("MainMenu", Scene);
		// Leaving through the exit button saves the kill count set above into PlayerPrefs.
		Assert.Equal(7, PlayerPrefs.GetInt("Kills"));
	}

	[Fact]
	public void AfterHalfAnHourAGuestsRiderAndBotsStillGetTheirName () {
		Start();
		// Waiting 2200 s, over half an hour, before starting checks that a guest ID starting with
		// "-" still names both the rider and its bot.
		Do("wait 2200", "click SinglePlayerButtonClicked", "pick LevelSelected 0", "pick CharacterSelected 0", "pick BotsSelected 0", "click PlayButtonClicked", "wait 0.1");
		Assert.StartsWith("-", PlayerPrefs.GetString("ID"));
		Assert.Equal(PlayerPrefs.GetString("ID"), Find<NetworkCharacter>().playerName);
		Assert.Equal(PlayerPrefs.GetString("ID"), Find<BotCharacter>().playerName);
	}

	[Fact]
	public void APickupSpawnerIsBlockedWhereSomethingLies () {
		SinglePlayerRound(0);
		PickupSpawner spawner = Find<NetworkLevel>().spawnPickups[0].GetComponent<PickupSpawner>();
		// Type 1 spawns a rocket; the spring requested next at the same spawner is refused because
		// the rocket still lies there.
		spawner.SpawnPickup(1);
		Program.Frames(1);
		spawner.SpawnPickup(2);
		Program.Frames(1);
		Assert.Equal(1, Count("PickupRocket(Clone)"));
		Assert.Equal(0, Count("PickupSpring(Clone)"));
	}
}

public class PickupTests : HostTest {
	[Fact]
	public void EachPickupGivesItsPowerForFifteenSecondsAndIsSavedAndRemoved () {
		SinglePlayerRound(0);
		// Each row holds the pickup prefab, the PlayerPrefs flag it sets and the sound clone it
		// leaves.
		string[,] pickups = { { "PickupRocket", "Picked Up Speed", "RocketSound(Clone)" }, { "PickupBottle", "Picked Up Invincibility", "BottleSound(Clone)" }, { "PickupSpring", "Picked Up Spring", "SpringSound(Clone)" } };
		for (int i = 0; i < 3; i++) {
			PlayerRelativeControllerCSharp rider = Rider();
			// Dropping the pickup one unit above the rider lets it touch the rider within two
			// frames.
			Object pickup = Object.Instantiate(Resources.Load(pickups[i, 0]), rider.transform.position + new Vector3(0, 1, 0), Quaternion.identity);
			Program.Frames(2);
			Assert.Equal(1, PlayerPrefs.GetInt(pickups[i, 1]));
			Assert.Equal(1, Count(pickups[i, 2]));
			Assert.True(pickup == null);
			bool[] powers = { rider.isTurboSpeed, rider.isInvincible, rider.isBigJump };
			// Only the power matching row i is on, so row 0 turns on turbo alone.
			Assert.Equal(new[] { i == 0, i == 1, i == 2 }, powers);
			Do("wait 15");
			// After 15 s every power is off and the sound clone is gone.
			Assert.False(rider.isTurboSpeed || rider.isInvincible || rider.isBigJump);
			Assert.Equal(0, Count(pickups[i, 2]));
		}
	}
}

public class JoustingTests : HostTest {
	/// <summary>
	/// Both scripts are disabled so the bot stays exactly where a test puts it.
	/// </summary>
	static BotController Bot () {
		BotController bot = Find<BotController>();
		bot.enabled = false;
		bot.GetComponent<BotAI>().enabled = false;
		return bot;
	}

	[Fact]
	public void TheRidersStickLeavingABotDebikesItAndCountsTheKill () {
		SinglePlayerRound(1);
		BotController bot = Bot();
		Transform stick = Rider().myStick.transform;
		bot.transform.position = stick.position + new Vector3(0, -1, 0);
		Program.Frames(1);
		// The bot is hit only when the stick leaves it, so it is moved under the stick for a frame
		// and then 10 units away.
		bot.transform.position = stick.position + new Vector3(10, 0, 0);
		Program.Frames(1);
		Assert.Equal(1, PlayerPrefs.GetInt("Kills"));
		Assert.Equal(1, Count("ExplodingBikeFX(Clone)") + Count("ExplodingBikeFXTN(Clone)"));
		Assert.Equal(1, Count("BOT"));
		// One BOT remains, but it is a new replacement object.
		Assert.NotSame(bot.transform.root.gameObject, Find<BotCharacter>().gameObject);
	}

	void HitTheRiderWithTheBotsStick (BotController bot) {
		Transform rider = Rider().transform;
		bot.transform.rotation = Quaternion.identity;
		// With identity rotation, the bot 1.5 units behind and 1 below puts its stick on the
		// rider; moving it 20 units back makes the stick leave.
		bot.transform.position = rider.position + new Vector3(0, -1, -1.5f);
		Program.Frames(1);
		bot.transform.position = rider.position + new Vector3(0, -1, -20);
		Program.Frames(1);
	}

	[Fact]
	public void ABotsStickLeavingTheRiderDebikesItAndItRespawnsAfterFourSeconds () {
		SinglePlayerRound(1);
		Vector3 where = Rider().transform.position;
		HitTheRiderWithTheBotsStick(Bot());
		Assert.Equal(1, PlayerPrefs.GetInt("Deaths"));
		Assert.Null(Rider());
		GameObject standby = Find<NetworkLevel>().standbyCamera;
		Assert.True(standby.activeSelf);
		// The standby camera rises 15 units above where the rider died.
		Assert.Equal(where.y + 15, standby.transform.position.y, 3);
		Assert.Equal(1, Count("ExplodingBikeFX(Clone)"));
		Do("wait 3.5");
		// At 3.5 s the rider is still gone; by 4.5 s it has respawned and the standby camera is
		// off.
		Assert.Null(Rider());
		Do("wait 1");
		Assert.NotNull(Rider());
		Assert.False(standby.activeSelf);
	}

	[Fact]
	public void AnInvincibleRiderIsNotHit () {
		SinglePlayerRound(1);
		Rider().PowerUpInvincible();
		Program.Frames(1);
		HitTheRiderWithTheBotsStick(Bot());
		Assert.Equal(0, PlayerPrefs.GetInt("Deaths"));
		Assert.NotNull(Rider());
	}

	[Fact]
	public void FallingBelowTheArenaIsADeath () {
		SinglePlayerRound(0);
		// Height -5 is below the arena, which counts as a death.
		Rider().transform.position = new Vector3(0, -5, 0);
		Program.Frames(1);
		Assert.Equal(1, PlayerPrefs.GetInt("Deaths"));
	}
}

public class BotTests : HostTest {
	[Fact]
	public void BotsRideAndTurnTowardTheRiderAndTakePickups () {
		SinglePlayerRound(1);
		Transform bot = Find<BotController>().transform;
		Transform rider = Rider().transform;
		float before = Vector3.Distance(bot.position, rider.position);
		Quaternion heading = bot.rotation;
		Do("wait 0.5");
		// In half a second the bot closes in by more than 4 units and turns.
		Assert.True(Vector3.Distance(bot.position, rider.position) < before - 4);
		Assert.NotEqual(heading, bot.rotation);
		Object.Instantiate(Resources.Load("PickupRocket"), bot.position, Quaternion.identity);
		Program.Frames(2);
		Assert.True(Find<BotController>().isTurboSpeed);
	}

	[Fact]
	public void ABotLeavingTheArenaDiesAndIsReplaced () {
		SinglePlayerRound(1);
		BotController bot = Find<BotController>();
		// This spot is outside the arena; the bot dies within two frames, is replaced, and no kill
		// is credited.
		bot.transform.position = new Vector3(70, 1, 70);
		Program.Frames(2);
		Assert.True(bot == null);
		Assert.Equal(1, Count("BOT"));
		Assert.Equal(1, Count("ExplodingBikeFX(Clone)") + Count("ExplodingBikeFXTN(Clone)"));
		Assert.Equal(0, PlayerPrefs.GetInt("Kills"));
	}

	[Fact]
	public void AStuckBotJumpsAndPicksAnotherWay () {
		SinglePlayerRound(1);
		BotController bot = Find<BotController>();
		GameObject wall = new GameObject("Wall");
		// A 1x4x1 collider placed over the bot blocks it for one frame; once the wall is moved
		// away, the bot has a new destination and is moving upward.
		wall.AddComponent<BoxCollider>().size = new Vector3(1, 4, 1);
		wall.transform.position = bot.transform.position + new Vector3(0, 1, 0);
		Program.Frames(1);
		Vector3 chasing = bot.destination;
		wall.transform.position = new Vector3(0, 50, 0);
		Program.Frames(1);
		Assert.NotEqual(chasing, bot.destination);
		Assert.True(bot.rigidbody.velocity.y > 0);
	}
}
