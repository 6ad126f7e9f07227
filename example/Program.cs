// The host's part, which Unity plays for the game: it builds the scene and the block prefabs,
// wires the buttons, turns typed lines into touches, clicks and keys, and runs the frames.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Host keeps one piece of state between commands, the object the current finger went down on, so
/// that later move commands can send it drag messages until the finger is lifted.
/// </summary>
public static class Host {
	// What each button's OnClick calls, as the scene wires it.
	static readonly Dictionary<string, Action> clicks = new Dictionary<string, Action> {
		["RotateButton"] = () => UIHandler.uih.OnButtonRotatePushed(),
		["CarveButton"] = () => UIHandler.uih.OnButtonCarvePushed(),
		["MenuButton"] = () => UIHandler.uih.OnMenuButtonPushed(),
		["BackPanel"] = () => UIHandler.uih.OnBackPanelPushed(),
		["NewProjectButton"] = () => UIHandler.uih.OnNewProjectButtonPushed(),
		["AcceptButton"] = () => UIHandler.uih.OnButtonAcceptPushed(),
		["DeclineButton"] = () => UIHandler.uih.OnButtonDeclinePushed(),
		["CollectionButton"] = () => UIHandler.uih.OnButtonCollectionPushed(),
	};
	/// <summary>
	/// This is null when the finger went down on empty space. Frame clears it after the frame in
	/// which an up command was seen.
	/// </summary>
	static GameObject touched;

	/// <summary>
	/// The loop stops at end of input, or once a script has called Application.Quit. For example,
	/// the Escape key quits in its own frame, so no further line is read after it.
	/// </summary>
	public static void Main() {
		BuildScene();
		string line;
		while (!Application.quitRequested && (line = Console.ReadLine()) != null) {
			Run(line);
		}
	}

	// The scene, managers first so that WoodHandler starts before the chips, then its first frame.
	public static void BuildScene() {
		// AddComponent runs each script's Awake at once, so the Awakes run in this order. Start
		// waits for the first frame and then follows the scene's order of creation.
		GameObject managers = new GameObject("GameManagers");
		managers.AddComponent<DataManager>();
		managers.AddComponent<UIHandler>();
		managers.AddComponent<WoodHandler>();
		managers.AddComponent<GameManager>();
		managers.AddComponent<MainController>();
		// BackPanel and the tool buttons have no parent, so they are roots. A button inside a
		// panel is found by GameObject.Find only while its panel is active.
		Button("BackPanel", null);
		GameObject menu = new GameObject("MenuPanel");
		Button("NewProjectButton", menu);
		Button("CollectionButton", menu);
		GameObject offer = new GameObject("NewProjectPanel");
		Child("NewProjectType", offer).AddComponent<Text>();
		Button("AcceptButton", offer);
		Button("DeclineButton", offer);
		GameObject collection = new GameObject("CollectionPanel");
		foreach (string name in new[] { "ColTot", "ColEgg", "ColCub", "ColPyr" }) {
			Child(name, collection).AddComponent<Text>();
		}
		Button("RotateButton", null);
		Button("CarveButton", null);
		Button("MenuButton", null);
		// Resources.Add takes each prefab out of the scene list, so Find, Show and the frames
		// never see it. Only the copies made by Instantiate join the scene.
		Resources.Add("Prefabs/BlockEgg", Block("BlockEgg", 3));
		Resources.Add("Prefabs/BlockCube", Block("BlockCube", 4));
		Resources.Add("Prefabs/BlockPyramid", Block("BlockPyramid", 5));
		// This second egg block stays in the scene and is the block on show at start, with Core
		// and Chip1 to Chip3.
		Block("BlockEgg", 3);
		// The first frame is where every script's Start runs.
		Engine.Frame();
	}

	static GameObject Child(string name, GameObject parent) {
		GameObject child = new GameObject(name);
		// A null parent leaves the child as a root object.
		child.transform.parent = parent?.transform;
		return child;
	}

	static void Button(string name, GameObject parent) {
		GameObject button = Child(name, parent);
		button.AddComponent<Image>();
		button.AddComponent<Button>();
	}

	// A blank placeholder block: the internal chip is the shape that is left.
	static GameObject Block(string name, int chips) {
		GameObject block = new GameObject(name) { tag = "WholeBlock" };
		GameObject core = Child("Core", block);
		core.tag = "InternalChip";
		core.AddComponent<RotatingHandler>();
		// The chips sit at x = 1 up to the chip count, for example 1, 2 and 3 for the egg. They
		// are kinematic, so Engine.Frame does not move them until something clears isKinematic.
		for (int i = 1; i <= chips; i++) {
			GameObject chip = Child("Chip" + i, block);
			chip.tag = "ExternalChip";
			chip.transform.position = new Vector3(i, 0, 0);
			chip.AddComponent<CarvingHandler>();
			chip.AddComponent<RotatingHandler>();
			chip.AddComponent<Rigidbody>().isKinematic = true;
		}
		return block;
	}

	// One typed command, then its frame(s).
	public static void Run(string line) {
		// RemoveEmptyEntries lets words be split by several spaces. An empty line returns at once
		// and runs no frame.
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		int frames = 1;
		if (words.Length == 0) {
			return;
		}
		// A missing word throws IndexOutOfRangeException, a bad number throws FormatException, and
		// an unknown key name throws ArgumentException. Each of these prints "cannot read" and
		// runs no frame.
		try {
			switch (words[0]) {
			case "click":
				// A click is refused unless the name is wired and an active object has that name.
				// This means a button inside a hidden panel cannot be clicked.
				if (!clicks.ContainsKey(words[1]) || GameObject.Find(words[1]) == null) {
					Console.WriteLine("no button shown: " + words[1]);
					return;
				}
				clicks[words[1]]();
				break;
			case "down":
				// LastOrDefault picks the most recently made active object with that name. Without
				// a fourth word the touch lands on empty space and touches no object.
				touched = words.Length > 3 ? Engine.scene.LastOrDefault(g => g.name == words[3] && g.activeInHierarchy) : null;
				if (words.Length > 3 && touched == null) {
					Console.WriteLine("no object shown: " + words[3]);
					return;
				}
				Input.touches = new[] { new Touch { phase = TouchPhase.Began, position = new Vector2(float.Parse(words[1]), float.Parse(words[2])) } };
				if (touched != null) {
					Engine.Send(touched, "OnMouseDown");
				}
				break;
			case "move":
			case "up":
				if (Input.touchCount == 0) {
					Console.WriteLine("no finger down");
					return;
				}
				// Touch is a struct, so the copy is changed and then stored back as a new
				// one-element array.
				Touch touch = Input.touches[0];
				touch.phase = words[0] == "up" ? TouchPhase.Ended : TouchPhase.Moved;
				// An up keeps the position and has no delta. After "down 100 100" and "move 30
				// 40", the touch is at (130, 140) with a delta of (30, 40).
				touch.deltaPosition = touch.phase == TouchPhase.Moved ? new Vector2(float.Parse(words[1]), float.Parse(words[2])) : new Vector2(0, 0);
				touch.position = new Vector2(touch.position.x + touch.deltaPosition.x, touch.position.y + touch.deltaPosition.y);
				Input.touches = new[] { touch };
				// Only moves send OnMouseDrag; an up sends no message.
				if (touched != null && touch.phase == TouchPhase.Moved) {
					Engine.Send(touched, "OnMouseDrag");
				}
				break;
			case "key":
				Input.keyDown = Enum.Parse<KeyCode>(words[1]);
				break;
			case "wait":
				// "wait n" runs n frames with no change of input. Zero or a negative count runs
				// none.
				frames = int.Parse(words[1]);
				break;
			case "show":
				Show();
				return;
			default:
				Console.WriteLine("unknown command: " + line);
				return;
			}
		} catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) {
			Console.WriteLine("cannot read: " + line);
			return;
		}
		// The frames stop early once quit has been requested.
		for (int i = 0; i < frames && !Application.quitRequested; i++) {
			Frame();
		}
	}

	// A finger that stays down without moving is Stationary in the next frame, as in Unity.
	static void Frame() {
		// The key is cleared after the frame, so a key press is seen for one frame only.
		Engine.Frame();
		Input.keyDown = null;
		// An Ended touch is dropped after the frame in which the scripts saw it.
		if (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Ended) {
			Input.touches = new Touch[0];
			touched = null;
		} else if (Input.touchCount > 0) {
			// The array element is changed in place, so the next frame sees a Stationary finger.
			Input.touches[0].phase = TouchPhase.Stationary;
			Input.touches[0].deltaPosition = new Vector2(0, 0);
		}
	}

	static void Show() {
		// Active Text objects are listed in the order they were made.
		foreach (GameObject g in Engine.scene.Where(g => g.activeInHierarchy && g.GetComponent<Text>() != null)) {
			Console.WriteLine(g.name + ": " + g.GetComponent<Text>().text);
		}
		foreach (string name in new[] { "RotateButton", "CarveButton" }) {
			Console.WriteLine(name + ": " + (GameObject.Find(name).GetComponent<Image>().color == Color.red ? "red" : "white"));
		}
		// Engine.Frame clears the labels just before OnGUI, so these are the labels of the last
		// frame.
		GUI.labels.ForEach(Console.WriteLine);
		// Rotate adds angles without wrapping them, so values such as -55 are shown as they are.
		Transform block = WoodHandler.wh.mWholeBlock.transform;
		Console.WriteLine(block.gameObject.name + " turned (" + block.eulerAngles.x + ", " + block.eulerAngles.y + ", " + block.eulerAngles.z + ")");
		Console.WriteLine("attached chips: " + WoodHandler.wh.mAttachedChipsList.Count + ", detached chips: " + WoodHandler.wh.mDetachedChipsList.Count);
	}
}
