/*
 * Tests single game scripts by building GameObjects by hand in the hosted world, advancing time
 * with Do("wait …") or Frames, then checking text meshes, transforms, the loaded scene or whether
 * an object has been destroyed. Most tests call Start first to enter the game's menus, while the
 * HUD, follower, sound and stick tests work on bare objects. The exit-button test resets the world
 * before each of its two passes.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class ComponentTests : HostTest {
	/// <summary>
	/// A fresh GameObject with a text mesh, for the scripts' mesh fields.
	/// </summary>
	static tk2dTextMesh TextMesh (string name) {
		return new GameObject(name).AddComponent<tk2dTextMesh>();
	}

	[Fact]
	public void UITimerCountsDownOnItsTextAndLoadsMissedRoundAtZero () {
		Start();
		GameObject timer = new GameObject("Timer");
		timer.AddComponent<tk2dTextMesh>();
		timer.AddComponent<UITimerScript>().timeRemaining = 2;
		// From 2 s, waiting 1.1 s leaves under 1 s, which the text is expected to show as 1; one
		// more second reaches zero and MissedRound loads.
		Do("wait 1.1");
		Assert.Equal("Time Remaining: 1 ", timer.GetComponent<tk2dTextMesh>().text);
		Do("wait 1");
		Assert.Equal("MissedRound", Scene);
	}

	[Fact]
	public void PlayerCameraFollowsItsTargetAndShowsKillsAndTime () {
		// Kills=4 is preloaded as a saved value, so the score text reads 4.
		Start("int Kills=4");
		GameObject target = new GameObject("Target");
		PlayerCameraScript camera = new GameObject("Camera").AddComponent<PlayerCameraScript>();
		camera.pauseTextMesh = TextMesh("Pause");
		camera.timerTextMesh = TextMesh("Timer");
		camera.messageTextMesh = TextMesh("Message");
		camera.scoreTextMesh = TextMesh("Score");
		camera.target = target;
		camera.offsetFromTarget = new Vector3(0, 5, -5);
		target.transform.position = new Vector3(1, 0, 0);
		// Target (1,0,0) plus offset (0,5,-5) gives the expected camera position (1,5,-5), and 2.1
		// s gives the timer's 2.
		Do("wait 2.1");
		Assert.Equal(new Vector3(1, 5, -5), camera.transform.position);
		Assert.Equal("You have debiked 4 players!", camera.scoreTextMesh.text);
		Assert.Equal("Time in level: 2 ", camera.timerTextMesh.text);
		Assert.False(camera.pauseTextMesh.renderer.enabled);
	}

	[Fact]
	public void HUDSetsItsTwoTextMeshes () {
		HUD hud = new GameObject("HUD").AddComponent<HUD>();
		hud.upperLeftMesh = TextMesh("Left");
		hud.upperRightMesh = TextMesh("Right");
		hud.setUpperLeftMesh("3 kills");
		hud.setUpperRightMesh("0:42");
		Assert.Equal("3 kills", hud.upperLeftMesh.text);
		Assert.Equal("0:42", hud.upperRightMesh.text);
	}

	[Fact]
	public void FollowRotateAndStickColliderTrackTheirTargets () {
		GameObject target = new GameObject("Target");
		FollowSimple follow = new GameObject("Follow").AddComponent<FollowSimple>();
		follow.target = target;
		follow.offsetFromTarget = new Vector3(0, 1, 0);
		Rotater rotater = new GameObject("Rotater").AddComponent<Rotater>();
		StickCollider stick = new GameObject("Stick").AddComponent<StickCollider>();
		stick.stickGeo = new GameObject("Geo");
		stick.stickCollider = new GameObject("Collider");
		stick.transform.eulerAngles = new Vector3(0, 30, 0);
		target.transform.position = new Vector3(2, 0, 0);
		stick.stickGeo.transform.position = new Vector3(0, 0, 3);
		Frames(2);
		Assert.Equal(new Vector3(2, 1, 0), follow.transform.position);
		// Two frames of 0.02 s at the expected 30 per second come to 1.2 degrees, compared to two
		// decimals.
		Assert.Equal(30 * Time.deltaTime * 2, rotater.transform.eulerAngles.y, 2);
		Assert.Equal(new Vector3(0, 0, 3), stick.stickCollider.transform.position);
		Assert.Equal(41, stick.stickCollider.transform.eulerAngles.y, 2);
	}

	[Fact]
	public void SelfDestructDestroysOverTheNetworkOnlyWhatWasNetworkInstantiated () {
		Start();
		GameObject local = new GameObject("Local");
		local.AddComponent<PhotonView>();
		local.AddComponent<SelfDestruct>().selfDestructTime = 0.1f;
		// The first object was not network-instantiated and is expected gone after 0.2 s; the UI
		// commands then start a networked game so PhotonNetwork.Instantiate can make the second.
		Do("wait 0.2");
		Assert.True(local == null);
		Do("click CreateGameButtonClicked", "type gameNameInput Arena", "pick LevelSelected 0", "pick CharacterSelected 0", "click PlayButtonClicked", "wait 0.1");
		GameObject networked = PhotonNetwork.Instantiate("PickupBottle", Vector3.zero, Quaternion.identity, 0);
		networked.AddComponent<SelfDestruct>().selfDestructTime = 0.1f;
		Do("wait 0.2");
		Assert.True(networked == null);
	}

	[Fact]
	public void AnExplosionThrowsItsGibsOutFromTheCentre () {
		Start();
		ExplodeOnAwake explosion = new GameObject("Explosion").AddComponent<ExplodeOnAwake>();
		explosion.explosionRadius = 2;
		// Built as a prefab, the gib stays outside the world, so only its two clones are counted.
		GameObject gib = World.Prefab(() => new GameObject("Gib"));
		gib.AddComponent<Rigidbody>();
		explosion.physicsGibs = new[] { gib, gib };
		explosion.staticGibs = new GameObject[0];
		explosion.transform.position = new Vector3(0, 5, 0);
		Frames(1);
		Assert.Equal(2, Count("Gib(Clone)"));
		foreach (GameObject thrown in World.Objects()) {
			if (thrown.name == "Gib(Clone)") {
				Vector3 outward = thrown.transform.position - explosion.transform.position;
				// Each clone must lie within radius 2 of the centre at (0,5,0), and its velocity
				// must not point back toward it.
				Assert.True(outward.magnitude <= 2);
				Assert.True(Vector3.Dot(thrown.GetComponent<Rigidbody>().velocity, outward) >= 0);
			}
		}
	}

	[Fact]
	public void ASoundIsRemovedOnceItHasPlayed () {
		GameObject sound = new GameObject("Sound");
		sound.AddComponent<AudioSource>().clip = new AudioClip { length = 0.5f };
		sound.AddComponent<DestroyAfterPlay>();
		// With a 0.5 s clip, the sound is still playing after 10 frames (0.2 s); after 30 frames
		// (0.6 s) it has ended and the object is gone.
		Frames(10);
		Assert.False(sound == null);
		Frames(20);
		Assert.True(sound == null);
	}

	[Fact]
	public void StickCollisionLogsTheHit () {
		StringWriter log = new StringWriter();
		// Standard output is captured to read what Debug.Log printed, then restored to an
		// auto-flushing writer.
		System.Console.SetOut(log);
		GameObject stick = new GameObject("Stick");
		stick.AddComponent<BoxCollider>();
		stick.AddComponent<StickCollision>().stickHolder = stick;
		GameObject other = new GameObject("Other");
		other.AddComponent<BoxCollider>();
		other.AddComponent<Rigidbody>();
		Frames(1);
		System.Console.SetOut(new StreamWriter(System.Console.OpenStandardOutput()) { AutoFlush = true });
		// The expected line is the logged text followed directly by the other object's name.
		Assert.Contains("Stickhit the other playerOther", log.ToString());
	}

	[Fact]
	public void ExitMatchButtonGoesToMainMenuOnClickOrPress () {
		foreach (string message in new[] { "OnClick", "OnPress" }) {
			// The world is reset for each message so each pass starts from a new game.
			World.Reset();
			Start();
			Do("click HowToJoustButtonClicked");
			new GameObject("Exit").AddComponent<ExitMatchButton>();
			Do("click " + message);
			Assert.Equal("MainMenu", Scene);
		}
	}

	[Fact]
	public void RegisterPickupGivesTheOwnerItsPowerUp () {
		SinglePlayerRound(0);
		NetworkCharacter character = Find<NetworkCharacter>();
		// The pickup is made from the registered prefab and handed to RegisterPickup by its
		// collider, not through a physics contact; two frames later the rider is invincible and
		// the pickup destroyed.
		GameObject pickup = (GameObject)Object.Instantiate(Resources.Load("PickupBottle"), new Vector3(50, 1, 50), Quaternion.identity);
		Frames(1);
		character.RegisterPickup(pickup.GetComponent<Collider>());
		Frames(2);
		Assert.True(Rider().isInvincible);
		Assert.True(pickup == null);
	}
}
