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

	protected static void Scene (string name, Action build = null) {
		World.RegisterScene(name, build ?? (() => { }));
	}
}
