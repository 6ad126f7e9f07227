/*
 * Drives the game through Host the same way typed lines do, then checks object state, button
 * colours, panel texts and saved counts. Each test resets the static state shared by the scene
 * list, singletons, input and quit flag through NewGame or StartDataManager, because that state
 * outlives a single test. The constructor points persistentDataPath at a fresh temporary folder,
 * so saves from one test are not read by another. Logged captures console output, which is where
 * Debug.Log messages and the ad notice appear.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A serializable type that the save loader should refuse when it finds it in the save file.
/// </summary>
[Serializable]
public class Impostor {
	public int total = 7;
}

public class GameTests {
	/// <summary>
	/// xUnit makes a new instance for every test, so each test gets its own save folder.
	/// </summary>
	public GameTests() {
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "carving-test-" + Guid.NewGuid()));
	}

	/// <summary>
	/// Restoring the console in finally keeps a throwing action from leaving the output redirected.
	/// </summary>
	static string Logged(Action action) {
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try {
			action();
		} finally {
			Console.SetOut(console);
		}
		return output.ToString();
	}

	static DataManager StartDataManager() {
		DataManager.dm = null;
		// AddComponent runs Awake at once, so the returned manager has already read the save, as
		// the next test checks.
		return new GameObject("DataManager").AddComponent<DataManager>();
	}

	[Fact]
	public void StartsWithTheSavedCollection() {
		DataManager first = StartDataManager();
		Assert.Equal(0, first.total);
		first.totalCubes = 2;
		first.total = 2;
		first.Save();
		DataManager loaded = StartDataManager();
		Assert.Equal(2, loaded.totalCubes);
		Assert.Equal(2, loaded.total);
	}

	[Fact]
	public void ASaveOfAnotherTypeIsRefusedAndLogged() {
		// The test writes the foreign object to the same save path that the Escape test expects
		// the game to write.
		using (FileStream file = File.Create(Application.persistentDataPath + "/playerInfo.dat")) {
#pragma warning disable SYSLIB0011
			new BinaryFormatter().Serialize(file, new Impostor());
#pragma warning restore SYSLIB0011
		}
		DataManager dm = null;
		string log = Logged(() => dm = StartDataManager());
		Assert.Contains("Unexpected type in save file: Impostor", log);
		// After the refusal the counts start at zero, and a new save replaces the foreign file.
		Assert.Equal(0, dm.total);
		dm.totalEggs = 1;
		dm.Save();
		Assert.Equal(1, StartDataManager().totalEggs);
	}

	// A fresh start of the game, as the example makes it.
	static void NewGame() {
		// The scene is cleared first because BuildScene adds to the same static list. The quit
		// flag is reset because EscapeSavesAndQuits sets it.
		Engine.scene.Clear();
		DataManager.dm = null;
		UIHandler.uih = null;
		WoodHandler.wh = null;
		Input.touches = new Touch[0];
		Application.quitRequested = false;
		Host.BuildScene();
	}

	static void Play(params string[] lines) {
		foreach (string line in lines) {
			Host.Run(line);
		}
	}

	static bool Shown(string name) => GameObject.Find(name) != null;
	static string TextOf(string name) => GameObject.Find(name).GetComponent<Text>().text;
	static Color ColorOf(string name) => GameObject.Find(name).GetComponent<Image>().color;
	static WoodHandler Wood => WoodHandler.wh;

	[Fact]
	public void TheChosenToolTurnsRed() {
		NewGame();
		// The rotate tool is the chosen tool at start.
		Assert.Equal(Color.red, ColorOf("RotateButton"));
		Assert.Equal(Color.white, ColorOf("CarveButton"));
		Play("click CarveButton");
		Assert.Equal(Color.white, ColorOf("RotateButton"));
		Assert.Equal(Color.red, ColorOf("CarveButton"));
	}

	[Fact]
	public void TheMenuOpensAndTheBackPanelHidesEveryPanel() {
		NewGame();
		Play("click MenuButton");
		Assert.True(Shown("BackPanel") && Shown("MenuPanel"));
		Play("click NewProjectButton", "click BackPanel");
		// DoesNotContain with the Shown predicate means that none of the four panels is active.
		Assert.DoesNotContain(new[] { "BackPanel", "MenuPanel", "NewProjectPanel", "CollectionPanel" }, Shown);
	}

	[Fact]
	public void ANewPieceIsOfferedWithAnAdAndCanBeDeclined() {
		NewGame();
		string log = Logged(() => Play("click MenuButton", "click NewProjectButton"));
		Assert.Contains("an ad was shown", log);
		Assert.Contains(TextOf("NewProjectType"), new[] { "Egg", "Cube", "Pyramid" });
		Assert.False(Shown("MenuPanel"));
		Play("click DeclineButton");
		Assert.True(Shown("MenuPanel"));
		Assert.False(Shown("NewProjectPanel"));
	}

	[Fact]
	public void AcceptingReplacesTheBlockWithTheOfferedOne() {
		NewGame();
		GameObject old = Wood.mWholeBlock;
		Play("click MenuButton", "click NewProjectButton");
		string type = TextOf("NewProjectType");
		Play("click AcceptButton");
		// The old block must be gone, and the new root carries the "(Clone)" suffix that
		// Instantiate gives root copies.
		Assert.DoesNotContain(old, Engine.scene);
		Assert.Equal("Block" + type + "(Clone)", Wood.mWholeBlock.name);
		Assert.Equal(type, Wood.currBlockType.ToString());
		// Every child of the new block except Core counts as an attached chip.
		Assert.Equal(Wood.mWholeBlock.transform.children.Count - 1, Wood.mAttachedChipsList.Count);
		Assert.All(Wood.mAttachedChipsList, chip => Assert.Same(Wood.mWholeBlock.transform, chip.transform.parent));
	}

	[Fact]
	public void DraggingTurnsTheBlockWithTheRotateToolOnly() {
		NewGame();
		// For a delta of 10 by 5 the block turns 27.5 about x and -55 about y. With the carve
		// tool, the same drag on Core leaves these angles as they were.
		Play("down 0 0 Chip1", "move 10 5", "up");
		Assert.Equal(new Vector3(27.5f, -55, 0), Wood.mWholeBlock.transform.eulerAngles);
		Play("click CarveButton", "down 0 0 Core", "move 10 5", "up");
		Assert.Equal(new Vector3(27.5f, -55, 0), Wood.mWholeBlock.transform.eulerAngles);
	}

	[Fact]
	public void TappingAnExternalChipWithTheCarveToolDetachesIt() {
		NewGame();
		// With the rotate tool, a tap leaves all three chips attached.
		Play("down 0 0 Chip1", "up");
		Assert.Equal(3, Wood.mAttachedChipsList.Count);
		Play("click CarveButton", "down 0 0 Core", "up", "down 0 0 Chip1", "up");
		GameObject chip = GameObject.Find("Chip1");
		Assert.Equal("DetachedChip", chip.tag);
		Assert.False(chip.GetComponent<Rigidbody>().isKinematic);
		Assert.Null(chip.transform.parent);
		Assert.Equal(new[] { chip }, Wood.mDetachedChipsList);
		Assert.Equal(2, Wood.mAttachedChipsList.Count);
		Assert.Equal("InternalChip", GameObject.Find("Core").tag);
	}

	[Fact]
	public void SwipingADetachedChipPushesIt() {
		NewGame();
		// The last down command keeps the finger on the detached chip, so the next move sends it
		// OnMouseDrag.
		Play("click CarveButton", "down 0 0 Chip1", "up", "down 0 0 Chip1");
		Rigidbody body = GameObject.Find("Chip1").GetComponent<Rigidbody>();
		Vector3 before = body.velocity;
		Play("move 10 5");
		Assert.Equal(before.x + 12, body.velocity.x, 3);
		// The push comes before the move's frame, and that frame then applies one step of gravity,
		// 9.81 × 0.02.
		Assert.Equal(before.y + 2.4f - 9.81f * 0.02f, body.velocity.y, 3);
		Assert.Equal(before.z + 6, body.velocity.z, 3);
	}

	[Fact]
	public void FallingChipsAreCulled() {
		NewGame();
		Play("click CarveButton", "down 0 0 Chip1", "up");
		GameObject chip = GameObject.Find("Chip1");
		// 130 frames of 0.02 s drop a chip that starts at rest by about 9.81 × 0.02² × 130 × 131 /
		// 2, roughly 33.4 units.
		Play("wait 130");
		Assert.DoesNotContain(chip, Engine.scene);
		Assert.Empty(Wood.mDetachedChipsList);
	}

	[Fact]
	public void TheLastChipCountsThePieceOnceAndShowsTheCollection() {
		NewGame();
		Play("click CarveButton", "down 0 0 Chip1", "up", "down 0 0 Chip2", "up", "down 0 0 Chip3", "up");
		// A second tap on the already detached Chip3 and a tap on Core must not count the egg
		// again.
		Play("down 0 0 Chip3", "up", "down 0 0 Core", "up");
		Assert.Equal(1, DataManager.dm.totalEggs);
		Assert.Equal(1, DataManager.dm.total);
		Assert.True(Shown("CollectionPanel"));
		Assert.Equal("1", TextOf("ColEgg"));
		Assert.Equal("1", TextOf("ColTot"));
		// A fresh manager reads the count back, which shows that it was saved.
		Assert.Equal(1, StartDataManager().totalEggs);
	}

	[Fact]
	public void TheCollectionShowsTheCounts() {
		DataManager saved = StartDataManager();
		saved.totalPyramids = 2;
		saved.total = 2;
		saved.Save();
		// NewGame builds a new manager after this save, and that manager loads the saved counts.
		NewGame();
		Play("click MenuButton", "click CollectionButton");
		Assert.Equal("2", TextOf("ColPyr"));
		Assert.Equal("2", TextOf("ColTot"));
		Assert.Equal("0", TextOf("ColEgg"));
	}

	[Fact]
	public void EscapeSavesAndQuits() {
		NewGame();
		Play("key Escape");
		Assert.True(Application.quitRequested);
		Assert.True(File.Exists(Application.persistentDataPath + "/playerInfo.dat"));
	}

	[Fact]
	public void TheReadoutShowsTheLengthOfTheLastSwipe() {
		NewGame();
		// The 30 by 40 swipe is reported as length 50. With a wait in between, the extra frame
		// makes the touch Stationary with no delta, so the reported length is 0.
		Play("down 100 100", "move 30 40", "up");
		Assert.Equal(new[] { "length: 50" }, GUI.labels);
		Play("down 100 100", "move 30 40", "wait 1", "up");
		Assert.Equal(new[] { "length: 0" }, GUI.labels);
	}
}
