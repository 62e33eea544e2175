using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Starts the game at MainMenu, then reads commands from standard input, one a line, and passes
/// them on as the player's input; the end of the input quits.
/// </summary>
public static class Program {
	public static int Main (string[] args) {
		string prefs = "PlayerPrefs.txt";
		bool touch = false;
		for (int i = 0; i < args.Length; i++) {
			if (args[i] == "--prefs" && i + 1 < args.Length) {
				prefs = args[++i];
			} else if (args[i] == "--touch") {
				touch = true;
			}
		}
		Start(prefs, !touch);
		string line;
		while (!World.quit && (line = Console.ReadLine()) != null) {
			try {
				Command(line);
			} catch (Exception e) {
				Console.WriteLine("? " + e.Message);
			}
		}
		if (!World.quit) {
			Application.Quit();
		}
		return 0;
	}

	public static void Start (string prefs, bool webPlayer) {
		Application.isWebPlayer = webPlayer;
		PlayerPrefs.Load(prefs);
		Scenes.Register();
		Application.LoadLevel("MainMenu");
		Frames(2);
	}

	public static void Frames (int count) {
		for (int i = 0; i < count && !World.quit; i++) {
			World.Frame();
		}
	}

	static float Number (string text) {
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	public static void Command (string line) {
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) {
			return;
		}
		switch (words[0]) {
			case "click":
				World.SendToAll(words[1]);
				Frames(2);
				break;
			case "pick":
				Pick(words[1], int.Parse(words[2]));
				Frames(2);
				break;
			case "type":
				string[] typed = line.Trim().Split(' ', 3);
				((tk2dUITextInput)Field(typed[1])).Text = typed.Length > 2 ? typed[2] : "";
				break;
			case "tap":
				GUI.Tap(Number(words[1]), Number(words[2]));
				Frames(2);
				break;
			case "axis":
				Input.SetAxis(words[1], Number(words[2]));
				break;
			case "key":
				Input.PressKey(words[1]);
				Frames(1);
				break;
			case "stick":
				Joystick stick = GameObject.Find(words[1] == "move" ? "LeftJoystick" : "RightJoystick").GetComponent<Joystick>();
				stick.position = new Vector2(Number(words[2]), Number(words[3]));
				stick.tapCount = words.Length > 4 ? int.Parse(words[4]) : 0;
				Frames(1);
				stick.tapCount = 0;
				break;
			case "wait":
				Frames((int)Math.Round(Number(words[1]) / Time.deltaTime));
				break;
			case "look":
				Look();
				break;
			case "quit":
				Application.Quit();
				break;
			default:
				Console.WriteLine("? commands: click, pick, type, tap, axis, key, stick, wait, look, quit");
				break;
		}
	}

	static object Field (string name) {
		return Scenes.controller.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance).GetValue(Scenes.controller);
	}

	// The rider buttons 2 to 5 that a setup menu disables while their bikes are locked.
	static readonly string[] lockableRiders = { "tallBikeGuy", "tallBikeGirl", "twentyNinerGuy", "twentyNinerGirl" };

	// Selects button INDEX of the toggle group that sends MESSAGE, then sends MESSAGE with it; a
	// disabled button can't be pressed.
	static void Pick (string message, int index) {
		tk2dUIToggleButtonGroup group = null;
		if (message == "CharacterSelected") {
			if (index >= 2 && index <= 5 && !((tk2dUIToggleButton)Field(lockableRiders[index - 2])).enabled) {
				Console.WriteLine("? rider " + index + " is locked");
				return;
			}
			group = (tk2dUIToggleButtonGroup)Field("characterButtons");
		} else if (message == "RoomSelected") {
			group = (tk2dUIToggleButtonGroup)Field("selectGameGroup");
		} else {
			GameObject own = GameObject.Find(message);
			group = own != null ? own.GetComponent<tk2dUIToggleButtonGroup>() : new GameObject(message).AddComponent<tk2dUIToggleButtonGroup>();
		}
		group.SelectedIndex = index;
		Scenes.controller.gameObject.SendMessage(message, group);
	}

	// What the screen shows: the scene, the text meshes, the GUI drawn and the active objects.
	static void Look () {
		Console.WriteLine("scene: " + Application.loadedLevelName);
		foreach (GameObject go in World.Objects()) {
			if (!go.activeInHierarchy) {
				continue;
			}
			string text = "";
			foreach (tk2dTextMesh mesh in go.GetComponents<tk2dTextMesh>()) {
				text = " text \"" + mesh.text + "\"";
			}
			Console.WriteLine("  " + go.name + " [" + go.tag + "] " + go.transform.position + text);
		}
		foreach (var drawn in GUI.drawn) {
			Console.WriteLine(drawn.Value == null ? "  button " + drawn.Key : "  label " + drawn.Key + " \"" + drawn.Value + "\"");
		}
	}
}
