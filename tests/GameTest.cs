using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts each test on an empty world, empty prefs and an empty lobby.</summary>
public abstract class GameTest : IDisposable {
	protected readonly string roomsFile = Path.GetTempFileName();

	protected GameTest () {
		Environment.SetEnvironmentVariable("PHOTON_ROOMS_FILE", roomsFile);
		Environment.SetEnvironmentVariable("FACEBOOK_USER_ID", null);
		PhotonNetwork.Disconnect();
		World.Reset();
		PlayerPrefs.Load(null);
	}

	public virtual void Dispose () {
		PhotonNetwork.Disconnect();
		File.Delete(roomsFile);
	}

	protected static void Frames (int count) {
		for (int i = 0; i < count; i++) {
			World.Frame();
		}
	}

	protected static void AddScene (string name) {
		World.RegisterScene(name, () => { });
	}
}

/// <summary>Starts the host at MainMenu with the given PlayerPrefs lines and drives it by its commands.</summary>
public abstract class HostTest : GameTest {
	protected readonly string prefsFile = Path.GetTempFileName();

	protected void Start (params string[] prefs) {
		StartOn(true, prefs);
	}

	protected void StartOn (bool webPlayer, params string[] prefs) {
		File.WriteAllLines(prefsFile, prefs);
		Program.Start(prefsFile, webPlayer);
	}

	protected static void Do (params string[] commands) {
		foreach (string command in commands) {
			Program.Command(command);
		}
	}

	protected static string Scene {
		get { return Application.loadedLevelName; }
	}

	protected static T Find<T> () where T : UnityEngine.Object {
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	protected static int Count (string name) {
		int count = 0;
		foreach (GameObject go in World.Objects()) {
			if (go.name == name && go.activeInHierarchy) {
				count++;
			}
		}
		return count;
	}

	// A single-player round on LevelOldBelgium with the first rider and the given number of bots.
	protected void SinglePlayerRound (int bots, params string[] prefs) {
		Start(prefs);
		Do("click SinglePlayerButtonClicked", "pick LevelSelected 0", "pick CharacterSelected 0");
		if (bots > 0) {
			Do("pick BotsSelected " + (bots - 1));
		}
		Do("click PlayButtonClicked", "wait 0.1");
	}

	protected static PlayerRelativeControllerCSharp Rider () {
		return Find<PlayerRelativeControllerCSharp>();
	}

	public override void Dispose () {
		base.Dispose();
		File.Delete(prefsFile);
	}
}
