/*
 * Unit tests on GameTest set up bare GameObjects or scenes to check BotAI target choice and
 * unsticking, FacebookHelper's login event, and which scene exitLevel loads for a given kill
 * count.
 */
using FacebookAcessUnity;
using UnityEngine;
using Xunit;

public class BotAITests : GameTest {
	/// <summary>
	/// A bare bot with a collider, controller and AI is enough for BotAI to choose a destination.
	/// </summary>
	static BotController Bot (Vector3 position) {
		GameObject player = new GameObject("Player");
		player.transform.position = position;
		player.AddComponent<BoxCollider>();
		BotController controller = player.AddComponent<BotController>();
		player.AddComponent<BotAI>();
		return controller;
	}

	static GameObject Rider (Vector3 position) {
		GameObject rider = new GameObject("Rider");
		// The "Player" tag is what lets the AI find this object as a rider.
		rider.tag = "Player";
		rider.transform.position = position;
		return rider;
	}

	[Fact]
	public void ChasesTheNearestRider () {
		BotController bot = Bot(Vector3.zero);
		Rider(new Vector3(30, 0, 0));
		Rider(new Vector3(0, 0, -5));
		Frames(1);
		// The rider 5 units away is chosen over the one 30 away.
		Assert.Equal(new Vector3(0, 0, -5), bot.destination);
	}

	[Fact]
	public void UnstickingHeadsElsewhereForAWhileThenChasesAgain () {
		BotController bot = Bot(Vector3.zero);
		Rider(new Vector3(0, 0, -5));
		Frames(1);
		bot.GetComponent<BotAI>().UnstickBot();
		Vector3 away = bot.destination;
		Assert.NotEqual(new Vector3(0, 0, -5), away);
		Frames(10);
		// The unstick destination still holds after 10 frames, and after 100 more the bot chases
		// the rider again.
		Assert.Equal(away, bot.destination);
		Frames(100);
		Assert.Equal(new Vector3(0, 0, -5), bot.destination);
	}
}

public class FacebookHelperTests : GameTest {
	FacebookLoginCompleteEventArgs LogIn () {
		FacebookLoginCompleteEventArgs result = null;
		FacebookHelper helper = new FacebookHelper();
		helper.FacebookLoginComplete += (sender, e) => result = e;
		helper.LogInFacebook();
		// The login result never arrives during the call; it arrives within two frames.
		Assert.Null(result);
		Frames(2);
		return result;
	}

	[Fact]
	public void ASignedInUserSucceedsWithTheResult () {
		// The user id set here in FACEBOOK_USER_ID is expected back in the result text.
		System.Environment.SetEnvironmentVariable("FACEBOOK_USER_ID", "4242");
		FacebookLoginCompleteEventArgs e = LogIn();
		Assert.True(e.Success);
		Assert.Contains("4242", e.FacebookResult.Text);
	}

	[Fact]
	public void ACancelledSignInFailsWithItsMessage () {
		FacebookLoginCompleteEventArgs e = LogIn();
		Assert.False(e.Success);
		Assert.Equal("User cancelled login.", e.Message);
	}
}

public class ExitLevelTests : GameTest {
	[Theory]
	[InlineData(99, "MainMenu")]
	[InlineData(100, "UnlockedPlayer")]
	[InlineData(250, "UnlockedTwentyNiner")]
	[InlineData(300, "UnlockedTurboSpeed")]
	[InlineData(400, "UnlockedBigGlove")]
	public void TheKillCountChoosesTheUnlockScreen (int kills, string expected) {
		foreach (string name in new[] { "Level", "MainMenu", "UnlockedPlayer", "UnlockedTwentyNiner", "UnlockedTurboSpeed", "UnlockedBigGlove" }) {
			AddScene(name);
		}
		Application.LoadLevel("Level");
		Frames(1);
		GameManager.Instance.setKills(kills);
		GameManager.Instance.exitLevel();
		// exitLevel saves the kills at once, but the new scene loads only on the next frame.
		Assert.Equal("Level", Application.loadedLevelName);
		Assert.Equal(kills, PlayerPrefs.GetInt("Kills"));
		Frames(1);
		Assert.Equal(expected, Application.loadedLevelName);
	}

	[Fact]
	public void AnUnlockAlreadyOwnedIsPassedOver () {
		AddScene("MainMenu");
		AddScene("UnlockedTwentyNiner");
		// Turbo is already owned, so 350 kills falls back to the 250-kill TwentyNiner screen.
		GameManager.Instance.setTurboSpeedAvailable(true);
		GameManager.Instance.setKills(350);
		GameManager.Instance.exitLevel();
		Frames(1);
		Assert.Equal("UnlockedTwentyNiner", Application.loadedLevelName);
	}
}
