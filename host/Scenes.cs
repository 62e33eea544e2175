using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Does the part of the engine's scenes and prefabs: registers a builder for each scene the game
/// loads, in build order, and the prefabs that Resources.Load and PhotonNetwork.Instantiate name.
/// </summary>
public static class Scenes {
	public static readonly string[] Levels = { "LevelOldBelgium", "LevelNewBelgium", "LevelThunderdome", "LevelZenvoNia", "LevelPrototypeMulti" };

	/// <summary>The controller of the menu scene last built.</summary>
	public static MonoBehaviour controller;

	static GameObject explosion;
	static GameObject explosionTN;
	static GameObject bigGloveSound;
	static GameObject bottleSound;
	static GameObject rocketSound;
	static GameObject springSound;

	public static void Register () {
		Menu<UIControllerMainMenu>("MainMenu");
		Menu<UIControllerHowToPlayMenu>("HowToPlay");
		Menu<UIControllerLoginMenu>("LoginMenu");
		Menu<UIControllerSetupMenuSinglePlayer>("SetupMenuSinglePlayer");
		Menu<UIControllerSetupMenuCreateGame>("SetupMenuCreateGame");
		Menu<UIControllerSetupMenuJoinGame>("SetupMenuJoinGame");
		Menu<UIControllerDuplicateNameMenu>("DuplicateNameMenu");
		Menu<UIControllerPlayerUnlocked>("UnlockedPlayer");
		Menu<UIControllerTwentyNinerUnlocked>("UnlockedTwentyNiner");
		Menu<UIControllerUnlockedTurbo>("UnlockedTurboSpeed");
		Menu<UIControllerUnlockedBigGlove>("UnlockedBigGlove");
		World.RegisterScene("MissedRound", () => controller = null);
		foreach (string level in Levels) {
			World.RegisterScene(level, () => Level(level));
		}

		explosion = Explosion("ExplodingBikeFX");
		explosionTN = Explosion("ExplodingBikeFXTN");
		bigGloveSound = Sound("BigGloveSound");
		bottleSound = Sound("BottleSound");
		rocketSound = Sound("RocketSound");
		springSound = Sound("SpringSound");
		foreach (string rider in new[] { "BC", "GC", "BT", "GT", "BTN", "GTN" }) {
			Resources.Register("Player Relative Controls " + rider, Rider("Player Relative Controls " + rider, rider.EndsWith("TN")));
			Resources.Register("Player Relative Controls " + rider + "_BG", Rider("Player Relative Controls " + rider + "_BG", rider.EndsWith("TN")));
		}
		foreach (string bot in new[] { "BotBC", "BotBT", "BotGC", "BotGT", "BotGTN", "BotBTN" }) {
			Resources.Register(bot, Bot(bot, bot.EndsWith("TN")));
		}
		Resources.Register("PickupBottle", Pickup("PickupBottle", "Bottle"));
		Resources.Register("PickupRocket", Pickup("PickupRocket", "Rocket"));
		Resources.Register("PickupSpring", Pickup("PickupSpring", "Spring"));
	}

	// A menu scene is one GameObject with its controller; each public field that holds an engine
	// object gets an object of the field's type.
	static void Menu<T> (string scene) where T : MonoBehaviour {
		World.RegisterScene(scene, () => {
			controller = new GameObject(scene).AddComponent<T>();
			foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance)) {
				Type type = field.FieldType;
				if (type == typeof(GameObject)) {
					field.SetValue(controller, Child(field.Name, controller.transform));
				} else if (typeof(Component).IsAssignableFrom(type)) {
					field.SetValue(controller, Wired(field.Name, type, controller.transform));
				} else if (type == typeof(tk2dUIToggleButton[])) {
					tk2dUIToggleButton[] buttons = new tk2dUIToggleButton[4];
					for (int i = 0; i < buttons.Length; i++) {
						tk2dUIToggleControl button = (tk2dUIToggleControl)Wired(field.Name + i, typeof(tk2dUIToggleControl), controller.transform);
						button.transform.position = new Vector3(0, -i, 0);
						button.descriptionTextMesh = (tk2dTextMesh)Wired("description", typeof(tk2dTextMesh), button.transform);
						buttons[i] = button;
					}
					field.SetValue(controller, buttons);
				}
			}
		});
	}

	static Component Wired (string name, Type type, Transform parent) {
		Component c = Child(name, parent).AddComponent(type);
		if (c is tk2dTextMesh mesh) {
			mesh.text = name;
		}
		return c;
	}

	static GameObject Child (string name, Transform parent) {
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		return go;
	}

	static GameObject Child (string name, Transform parent, Vector3 localPosition) {
		GameObject go = Child(name, parent);
		go.transform.localPosition = localPosition;
		return go;
	}

	static T Box<T> (GameObject go, Vector3 center, Vector3 size) where T : Collider {
		T box = go.AddComponent<T>();
		box.center = center;
		box.size = size;
		return box;
	}

	// A floor whose top is at y = 0, spawn points and pickup spawners with a "Cube" child, and
	// the level scripts.
	static void Level (string name) {
		controller = null;
		Box<BoxCollider>(new GameObject("Floor"), new Vector3(0, -0.5f, 0), new Vector3(140, 1, 140));
		GameObject scripts = new GameObject("LevelScripts");
		scripts.AddComponent<PhotonView>();
		NetworkLevel level = scripts.AddComponent<NetworkLevel>();
		level.levelName = name;
		GameObject standby = Child("StandbyCamera", null, new Vector3(0, 30, -40));
		standby.tag = "MainCamera";
		standby.AddComponent<Camera>();
		level.standbyCamera = standby;
		level.spawnPoints = new GameObject[4];
		for (int i = 0; i < level.spawnPoints.Length; i++) {
			level.spawnPoints[i] = Child("SpawnPoint" + i, null, new Vector3(i % 2 == 0 ? -20 : 20, 0, i < 2 ? -20 : 20));
			Child("Cube", level.spawnPoints[i].transform, new Vector3(0, 1, 0));
		}
		level.spawnPickups = new GameObject[3];
		for (int i = 0; i < level.spawnPickups.Length; i++) {
			level.spawnPickups[i] = Child("PickupSpawner" + i, null, new Vector3(-10 + 10 * i, 0, i == 1 ? 10 : 0));
			level.spawnPickups[i].AddComponent<PickupSpawner>();
			Child("Cube", level.spawnPickups[i].transform, new Vector3(0, 1, 0));
		}
		level.audioSource = scripts.AddComponent<AudioSource>();
		level.audioSource.playOnAwake = false;
		level.audioSource.clip = new AudioClip { length = 180 };
		level.exitButtonTexture = new Texture();
		FXManager fx = scripts.AddComponent<FXManager>();
		fx.explodingBikeFXPrefab = explosion;
		fx.explodingBikeFXPrefabTN = explosionTN;
		fx.BigGloveSound = bigGloveSound;
		fx.BottleSound = bottleSound;
		fx.RocketSound = rocketSound;
	}

	static GameObject Explosion (string name) {
		return World.Prefab(() => {
			GameObject gib = new GameObject("Gib");
			gib.AddComponent<Rigidbody>();
			gib.AddComponent<SelfDestruct>().selfDestructTime = 2;
			GameObject go = new GameObject(name);
			ExplodeOnAwake explode = go.AddComponent<ExplodeOnAwake>();
			explode.physicsGibs = new[] { gib, gib, gib };
			explode.staticGibs = new GameObject[0];
			go.AddComponent<SelfDestruct>();
			return go;
		});
	}

	static GameObject Sound (string name) {
		return World.Prefab(() => {
			GameObject go = new GameObject(name);
			go.AddComponent<AudioSource>().clip = new AudioClip { length = 1 };
			go.AddComponent<DestroyAfterPlay>();
			return go;
		});
	}

	static GameObject Rider (string name, bool isTwentyNiner) {
		return World.Prefab(() => {
			GameObject root = new GameObject(name);
			NetworkCharacter character = root.AddComponent<NetworkCharacter>();
			character.isTwentyNiner = isTwentyNiner;
			root.AddComponent<PhotonView>();
			DisplayPlayerName displayName = root.AddComponent<DisplayPlayerName>();
			Joystick move = Child("LeftJoystick", root.transform).AddComponent<Joystick>();
			Joystick rotate = Child("RightJoystick", root.transform).AddComponent<Joystick>();
			GameObject player = Child("Player", root.transform);
			player.tag = "Player";
			player.layer = LayerMask.NameToLayer("PlayerLayer");
			Box<CharacterController>(player, new Vector3(0, 1, 0), new Vector3(1, 2, 1));
			player.AddComponent<Animator>();
			PlayerRelativeControllerCSharp controls = player.AddComponent<PlayerRelativeControllerCSharp>();
			GameObject pivot = Child("CameraPivot", player.transform, new Vector3(0, 2, 0));
			GameObject offset = Child("CameraOffset", pivot.transform, new Vector3(0, 2, -8));
			GameObject camera = Child("Camera", offset.transform);
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			GameObject hudCamera = Child("HUDCamera", root.transform);
			hudCamera.AddComponent<Camera>();
			HUD hud = hudCamera.AddComponent<HUD>();
			hud.upperLeftMesh = (tk2dTextMesh)Wired("UpperLeft", typeof(tk2dTextMesh), hudCamera.transform);
			hud.upperRightMesh = (tk2dTextMesh)Wired("UpperRight", typeof(tk2dTextMesh), hudCamera.transform);
			controls.moveJoystick = move;
			controls.rotateJoystick = rotate;
			controls.cameraPivot = pivot.transform;
			controls.cameraHUD = hudCamera.GetComponent<Camera>();
			controls.rotationSpeed = new Vector2(120, 60);
			controls.jumpSpeed = 20;
			controls.parentGameObj = root;
			controls.myStick = Stick(player, root);
			character.player = player;
			displayName.player = player;
			return root;
		});
	}

	// A stick collider tagged Stick in front of the rider, counting kills for networkPlayer.
	static Collider Stick (GameObject player, GameObject networkPlayer) {
		GameObject stick = Child("Stick", player.transform, new Vector3(0, 1.2f, 1.5f));
		stick.tag = "Stick";
		StickKillIncrementor kills = stick.AddComponent<StickKillIncrementor>();
		kills.networkPlayer = networkPlayer;
		kills.myPlayer = player;
		return Box<BoxCollider>(stick, Vector3.zero, new Vector3(0.3f, 0.3f, 2));
	}

	static GameObject Bot (string name, bool isTwentyNiner) {
		return World.Prefab(() => {
			GameObject root = new GameObject(name);
			BotCharacter character = root.AddComponent<BotCharacter>();
			character.isTwentyNiner = isTwentyNiner;
			root.AddComponent<PhotonView>();
			root.AddComponent<NetworkCharacter>().enabled = false;
			GameObject player = Child("Player", root.transform);
			player.layer = LayerMask.NameToLayer("PlayerLayer");
			Box<BoxCollider>(player, new Vector3(0, 1, 0), new Vector3(1, 2, 1));
			player.AddComponent<Rigidbody>();
			player.AddComponent<Animator>();
			BotController controller = player.AddComponent<BotController>();
			player.AddComponent<BotAI>();
			controller.parentGameObj = root;
			controller.myStick = Stick(player, root);
			character.player = player;
			return root;
		});
	}

	static GameObject Pickup (string name, string type) {
		return World.Prefab(() => {
			GameObject go = new GameObject(name);
			go.tag = name;
			Box<BoxCollider>(go, Vector3.zero, new Vector3(1, 1, 1)).isTrigger = true;
			PickupObject pickup = go.AddComponent<PickupObject>();
			pickup.PickupType = type;
			pickup.SpringSound = springSound;
			pickup.BottleSound = bottleSound;
			pickup.RocketSound = rocketSound;
			go.AddComponent<PhotonView>();
			return go;
		});
	}
}
