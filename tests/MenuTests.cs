/*
 * Tests for the menu and setup scenes. Each test starts the host at MainMenu through HostTest with
 * chosen PlayerPrefs lines and drives it by text commands such as click, pick, tap and quit. The
 * tests check the loaded scene name, GameManager state, counts of active objects and the prefs
 * file written on exit. Where a setup menu keeps its choice in a field, the test reads that field
 * by reflection from Scenes.controller.
 */
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class MainMenuTests : HostTest {
	[Fact]
	public void ButtonsLoadTheirScenesAndCreateOrJoinSetTheFlag () {
		Start();
		Assert.Equal("MainMenu", Scene);
		string[,] buttons = {
			{ "HowToJoustButtonClicked", "HowToPlay" }, { "LogInButtonClicked", "LoginMenu" }, { "SinglePlayerButtonClicked", "SetupMenuSinglePlayer" },
			{ "CreateGameButtonClicked", "SetupMenuCreateGame" }, { "JoinGameButtonClicked", "SetupMenuJoinGame" } };
		for (int i = 0; i < buttons.GetLength(0); i++) {
			Do("click " + buttons[i, 0]);
			Assert.Equal(buttons[i, 1], Scene);
			// Only the create and join rows reach this check: create must leave getCreateNewRoom
			// true and join must leave it false.
			if (i >= 3) {
				Assert.Equal(buttons[i, 1] == "SetupMenuCreateGame", GameManager.Instance.getCreateNewRoom());
			}
			Do("click MainMenuButtonClicked");
			Assert.Equal("MainMenu", Scene);
		}
	}

	[Fact]
	public void TheLoginStatusChoosesTheLoginOrTheLogoutButton () {
		Start();
		UIControllerMainMenu menu = Find<UIControllerMainMenu>();
		// With no saved username the login button sits at y 0 and the logout button at y 100. A
		// saved PRITEVIOUsername swaps the two positions.
		Assert.Equal(0, menu.loginButton.transform.position.y);
		Assert.Equal(100, menu.logoutButton.transform.position.y);
		// The world is cleared so the second Start builds a fresh MainMenu instead of finding the
		// first menu again.
		World.Reset();
		Start("string PRITEVIOUsername=ann");
		menu = Find<UIControllerMainMenu>();
		Assert.Equal(100, menu.loginButton.transform.position.y);
		Assert.Equal(0, menu.logoutButton.transform.position.y);
	}

	[Fact]
	public void ToggleAudioFlipsTheLevelMusicAndExitQuits () {
		Start();
		Do("click ToggleAudio", "click SinglePlayerButtonClicked", "pick LevelSelected 0", "click PlayButtonClicked");
		Assert.False(Find<NetworkLevel>().audioSource.isPlaying);
		// The tap at 20,20 gets back out of the level before the next menu clicks. A second toggle
		// turns the level music back on.
		Do("tap 20 20", "click ToggleAudio", "click SinglePlayerButtonClicked", "pick LevelSelected 0", "click PlayButtonClicked");
		Assert.True(Find<NetworkLevel>().audioSource.isPlaying);
		Do("tap 20 20", "click ExitButtonClicked");
		Assert.True(World.quit);
		// Exiting writes the prefs to prefsFile, so the saved lines include the kill count, still
		// zero here.
		Assert.Contains("int Kills=0", File.ReadAllLines(prefsFile));
	}
}

public class BackToMenuTests : HostTest {
	[Fact]
	public void HowToPlayAndTheMultiplayerErrorGoBackToMainMenu () {
		Start();
		Do("click HowToJoustButtonClicked", "click MainMenuButtonClicked");
		Assert.Equal("MainMenu", Scene);
		Do("click HowToJoustButtonClicked");
		// A UIControllerMultiError object is present during this click, and MainMenuButtonClicked
		// must still return to MainMenu.
		new GameObject("MultiError").AddComponent<UIControllerMultiError>();
		Do("click MainMenuButtonClicked");
		Assert.Equal("MainMenu", Scene);
	}
}

public class SinglePlayerSetupTests : HostTest {
	[Fact]
	public void PlayLoadsTheLevelWithThatManyBots () {
		Start();
		Do("click SinglePlayerButtonClicked", "pick LevelSelected 2", "pick CharacterSelected 1", "pick BotsSelected 2", "click PlayButtonClicked");
		Assert.Equal("LevelThunderdome", Scene);
		Assert.True(GameManager.Instance.getSinglePlayer());
		Assert.Equal("Player Relative Controls GC", GameManager.Instance.getRider());
		// Bot picks are zero-based, so BotsSelected 2 yields three BOT objects, the same offset
		// SinglePlayerRound undoes with bots - 1.
		Assert.Equal(3, Count("BOT"));
		// Playing again without new picks loads LevelOldBelgium with the BC rider rather than the
		// earlier choices.
		Do("tap 20 20", "click SinglePlayerButtonClicked", "click PlayButtonClicked");
		Assert.Equal("LevelOldBelgium", Scene);
		Assert.Equal("Player Relative Controls BC", GameManager.Instance.getRider());
		Assert.NotNull(Rider());
	}
}

public class RiderChoiceTests : HostTest {
	[Fact]
	public void LockedBikesAreDisabledAndMovedAwayInEachSetupMenu () {
		// Only the tall bike is unlocked, so in every setup menu it stays enabled at x 0 while the
		// Twenty Niner is disabled and moved to x 100.
		Start("int Tall Bike Unlocked=1");
		foreach (string menu in new[] { "SinglePlayerButtonClicked", "CreateGameButtonClicked", "JoinGameButtonClicked" }) {
			Do("click " + menu);
			tk2dUIToggleButton tallBike = (tk2dUIToggleButton)Scenes.controller.GetType().GetField("tallBikeGuy").GetValue(Scenes.controller);
			tk2dUIToggleButton twentyNiner = (tk2dUIToggleButton)Scenes.controller.GetType().GetField("twentyNinerGirl").GetValue(Scenes.controller);
			Assert.True(tallBike.enabled);
			Assert.Equal(0, tallBike.transform.position.x);
			Assert.False(twentyNiner.enabled);
			Assert.Equal(100, twentyNiner.transform.position.x);
			// Picking the locked index 5 after index 2 must leave riderToStart at the BT rider
			// chosen by index 2.
			Do("pick CharacterSelected 2", "pick CharacterSelected 5");
			Assert.Equal("Player Relative Controls BT", Scenes.controller.GetType().GetField("riderToStart", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Scenes.controller));
			Do("click MainMenuButtonClicked");
		}
	}

	[Fact]
	public void TheBigGloveAddsItsSuffixToTheRider () {
		Start("int Big Glove Unklocked=1", "int Twenty Niner Unlocked=1");
		Do("click SinglePlayerButtonClicked", "pick LevelSelected 0", "pick CharacterSelected 5", "click PlayButtonClicked");
		// Index 5 with both unlocks gives the GTN rider with the _BG suffix appended.
		Assert.Equal("Player Relative Controls GTN_BG", GameManager.Instance.getRider());
		Assert.True(Find<NetworkCharacter>().isTwentyNiner);
	}
}

public class UnlockScreenTests : HostTest {
	[Fact]
	public void OpeningAnUnlockScreenGrantsAndSavesItsUnlock () {
		Start();
		string[,] screens = {
			{ "UnlockedPlayer", "Tall Bike Unlocked" }, { "UnlockedTwentyNiner", "Twenty Niner Unlocked" },
			{ "UnlockedTurboSpeed", "Turbo Speed Unlocked" }, { "UnlockedBigGlove", "Big Glove Unklocked" } };
		for (int i = 0; i < screens.GetLength(0); i++) {
			Application.LoadLevel(screens[i, 0]);
			// Two frames run first so the unlock screen can grant its unlock before the pref is
			// read.
			Program.Frames(2);
			Assert.Equal(1, PlayerPrefs.GetInt(screens[i, 1]));
			Do("click MainMenuButtonClicked");
			Assert.Equal("MainMenu", Scene);
		}
	}
}

public class PersistenceTests : HostTest {
	[Fact]
	public void ProgressIsSavedAndLoadedOnTheNextStart () {
		Start();
		GameManager.Instance.setKills(12);
		GameManager.Instance.setDeaths(3);
		GameManager.Instance.setPickedUpSpring(true);
		GameManager.Instance.setPRITEVIOUsername("ann");
		Do("quit");
		// The world and the in-memory prefs are cleared, so the values checked below can come only
		// from the file that quit saved.
		World.Reset();
		PlayerPrefs.Load(null);
		Program.Start(prefsFile, true);
		Assert.Equal(12, GameManager.Instance.getKills());
		Assert.Equal(3, GameManager.Instance.getDeaths());
		Assert.True(GameManager.Instance.getPickedUpSpring());
		// A saved username makes the login status true.
		Assert.True(GameManager.Instance.getLoginStatus());
		Do("quit");
		// The bool flag is stored in the prefs as the int 1.
		Assert.Equal(1, PlayerPrefs.GetInt("Picked Up Spring"));
	}
}
