using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: plays the host's part. It loads the game's first scene, runs frames and feeds the
/// touches a player would, and prints from the game's own state what the player would see. The
/// saved progress lives in a folder that persists between runs.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		string saveFolder = args.Length > 0 ? args[0]
			: Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "tree-game-example");
		Directory.CreateDirectory(saveFolder);
		Host.Reset();
		Host.SetPersistentDataPath(saveFolder);
		Host.SetDataPath(Path.Combine(saveFolder, "Data"));
		Scenes.RegisterAll();
		Console.WriteLine("Saved data in " + saveFolder);

		Host.LoadScene("MainMenuLogoScreen");
		Console.WriteLine("Scene: " + Application.loadedLevelName);
		Host.Step();
		Console.WriteLine("Overlays shown: " + string.Join(", ", Overlays()));
		Console.WriteLine("Playing: " + string.Join(", ", Playing()));
		Host.RunUntil(() => Overlays().Length == 0, 15f);
		Console.WriteLine("Overlays gone after " + Time.time.ToString("0.0") + " s");

		Touch("PlayButton");
		Host.RunUntil(() => Application.loadedLevelName == "Levels", 5f);
		Console.WriteLine("Scene: " + Application.loadedLevelName);
		Host.Step(2);
		Console.WriteLine("Playing: " + string.Join(", ", Playing()));
		var buttons = UnityEngine.Object.FindObjectsOfType(typeof(LevelButton)).Cast<LevelButton>().OrderBy(b => b.levelToLoad).ToList();
		Console.WriteLine("Open levels: " + string.Join(", ", buttons.Select(b => b.levelToLoad.Substring(9))));
		Console.WriteLine("Completed levels: " + string.Join(", ", Enumerable.Range(1, 34).Where(i => ManagerLevels.completedLevels[i])));
		Console.WriteLine("Preview: " + ManagerValues.previewLevel + " (" + GameObject.Find("LevelPreview").renderer.material.mainTexture.name + ")");

		LevelButton first = buttons.FirstOrDefault(b => !ManagerLevels.completedLevels[int.Parse(b.levelToLoad.Substring(9))]) ?? buttons.First();
		Touch(first.name);
		Console.WriteLine("Selected " + ManagerValues.currentLevel + ", preview " + GameObject.Find("LevelPreview").renderer.material.mainTexture.name);
		Touch("PlayIconLevels");
		string level = ManagerValues.currentLevel;
		Host.RunUntil(() => Application.loadedLevelName == level || Host.Errors().Any(), 5f);
		Console.WriteLine("Loading " + level + ": " + (Application.loadedLevelName == level ? "loaded" : string.Join("; ", Host.Errors())));
		if (Application.loadedLevelName == level) PlayLevel(level);
		foreach (string error in Host.Errors()) Console.WriteLine(error);
	}

	/// <summary>Drops the first piece where nothing fits, then builds the tree piece by piece,
	/// scrolls the ground and touches Next Tree.</summary>
	static void PlayLevel(string level)
	{
		Host.Step(2);
		Console.WriteLine("Tree needs " + ManagerValues.leavesRequired + " leaves; queue: " + string.Join(", ", Queue()));
		FollowTheOpeningHint();
		BranchAttach piece = CurrentPiece();
		Player.Drop(piece, new Vector2(-400f, 250f));
		Console.WriteLine("Drop " + Name(piece) + " where nothing fits: " + (AudioController.IsPlaying("Slidewhistle") ? "Slidewhistle, sent home" : "attached"));
		while (!ManagerValues.treeFinished && (piece = CurrentPiece()) != null)
		{
			Vector2? point = Player.DropPoint(piece);
			if (point == null)
			{
				Console.WriteLine("No place fits " + Name(piece));
				break;
			}
			int placed = ManagerValues.numBranchesAdded;
			Player.Drop(piece, point.Value);
			Host.RunUntil(() => ManagerValues.numBranchesAdded > placed, 1f);
			Console.WriteLine("Drop " + Name(piece) + " at (" + point.Value.x.ToString("0") + ", " + point.Value.y.ToString("0") + "): "
				+ (ManagerValues.numBranchesAdded > placed ? "attached, " + ManagerValues.leafCount.ToString("0.#") + " of " + ManagerValues.leavesRequired + " leaves" : "sent home"));
			Host.Run(0.8f);
			if (Hints().Length > 0) Console.WriteLine("  Hints shown: " + string.Join(", ", Hints()));
		}
		Host.RunUntil(() => ManagerValues.treeFinished, 1f);
		Console.WriteLine("Tree finished: " + ManagerValues.treeFinished + "; " + level + " saved as completed: "
			+ (ManagerLevels.completedLevels[int.Parse(level.Substring(9))] && File.Exists(Path.Combine(Application.persistentDataPath, "levelInfo.dat"))));
		Host.Run(0.3f);
		Console.WriteLine("Playing: " + string.Join(", ", Playing()));
		GameObject next = GameObject.Find("ButtonNextTree");
		Host.RunUntil(() => next.collider.enabled, 5f);
		Host.Run(1f);
		Console.WriteLine("Pieces left in the queue: " + Queue().Length + ", health icon shown: " + (GameObject.Find("TreeHealth") != null) + ", Next Tree shown: " + next.renderer.enabled);
		Vector2 ground = new Vector2(150f, 520f);
		Host.Drag(ground, ground - new Vector2(300f, 0f), 30);
		Console.WriteLine("Drag the ground 300 px left: the camera scrolls to x = " + Camera.main.transform.position.x.ToString("0"));
		Host.Run(2.5f);
		Console.WriteLine("Released with the tree finished: the camera is back at x = " + Camera.main.transform.position.x.ToString("0"));
		ShareAndScreenshot();
		Touch("ButtonNextTree");
		Host.RunUntil(() => Application.loadedLevelName != level, 3f);
		Console.WriteLine("Scene: " + Application.loadedLevelName + " (current level " + ManagerValues.currentLevel + ")");
	}

	/// <summary>Shares the finished tree on Facebook (the buttons are not on GameLevel01) and takes
	/// an F9 screenshot, naming the files written.</summary>
	static void ShareAndScreenshot()
	{
		GameObject share = GameObject.Find("FacebookButton");
		if (share == null) Console.WriteLine("No share buttons on " + Application.loadedLevelName);
		else
		{
			Host.RunUntil(() => share.collider.enabled, 3f);
			Touch("FacebookButton");
			string outbox = Path.Combine(Application.persistentDataPath, "outbox", "facebook");
			Console.WriteLine("Shared to the outbox: " + string.Join(", ", Directory.GetFiles(outbox).OrderByDescending(File.GetLastWriteTimeUtc).Take(2).Select(Path.GetFileName)));
		}
		Host.PressKey(KeyCode.F9);
		Host.Step(3);
		string shot = Directory.GetFiles(Path.GetDirectoryName(Application.dataPath), "LTBL_Screenshot_*.png").OrderByDescending(File.GetLastWriteTimeUtc).FirstOrDefault();
		Console.WriteLine("F9 screenshot: " + (shot == null ? "none" : shot + ", " + new FileInfo(shot).Length + " bytes"));
	}

	/// <summary>On the first two levels the pieces wait off screen: under the scroll hint the start
	/// drags the ground a little, under the second tree's sparkles it touches the plant, and they
	/// slide in.</summary>
	static void FollowTheOpeningHint()
	{
		bool scroll = GameObject.Find("Tut05Picture") != null;
		if (!scroll && GameObject.Find("Tut02PlantParticles") == null) return;
		Console.WriteLine("Hints shown: " + string.Join(", ", Hints()) + "; pieces off screen: " + Queue().Length);
		if (scroll)
		{
			Vector2 ground = new Vector2(150f, 520f);
			Host.Drag(ground, ground - new Vector2(50f, 0f));
			Console.WriteLine("Drag the ground: the scroll hint fades");
		}
		else Touch("Plant01Touch");
		Host.Run(1.2f);
		Console.WriteLine("The pieces slide in; hints shown: " + string.Join(", ", Hints()));
	}

	/// <summary>The tutorial hints a player sees now (not the pieces, nor the tutorial's mushroom).</summary>
	static string[] Hints()
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(Renderer)).Cast<Renderer>()
			.Where(r => (r.name.StartsWith("Tut") || r.name.StartsWith("TreatMessage")) && r.enabled && r.material.GetColor("_TintColor").a > 0.05f
				&& (r.transform.parent == null || r.transform.parent.GetComponent<BranchAttach>() == null) && r.transform.root.GetComponent<TutMushroomControl>() == null)
			.Select(r => r.name + " (" + r.material.mainTexture.name + ")").OrderBy(n => n).ToArray();
	}

	/// <summary>Waits for the piece that can be picked up; a treat that comes first is placed and
	/// touched.</summary>
	static BranchAttach CurrentPiece()
	{
		Host.RunUntil(() => Player.CurrentPieceOrTreat() != null, 5f);
		TreatAttach treat = Player.CurrentTreat();
		if (treat != null && !ManagerValues.treeFinished) return PlaceTreat(treat) ? CurrentPiece() : null;
		return Player.CurrentPiece();
	}

	/// <summary>Drops the treat where it fits, then touches it once it has settled; says whether it
	/// was placed.</summary>
	static bool PlaceTreat(TreatAttach treat)
	{
		string name = treat.name.Replace("(Clone)", "") + " (" + treat.treatType + ")";
		Vector2? point = Player.DropPoint(treat);
		if (point == null)
		{
			Console.WriteLine("No place fits " + name);
			return false;
		}
		int before = ManagerValues.numTreatsAdded;
		Player.Drop(treat, point.Value);
		Host.Run(0.1f);
		bool placed = ManagerValues.numTreatsAdded > before;
		Console.WriteLine("Place " + name + " at (" + point.Value.x.ToString("0") + ", " + point.Value.y.ToString("0") + "): "
			+ (placed ? "placed, " + ManagerValues.numTreatsAdded + " on the tree" : "sent home"));
		Host.Run(3f);
		Vector3 home = treat.transform.position;
		Host.Tap(Scenes.ScreenPoint(treat.gameObject));
		string reaction = treat is TreatBirdAttach ? (((TreatBirdAttach)treat).visualFlight.renderer.enabled ? "flies out" : "stays")
			: treat is TreatWoodpeckerAttach ? (AudioController.IsPlaying("Woodpecker1hit") ? "pecks" : "stays")
			: treat is TreatNestAttach ? (AudioController.IsPlaying("BabiesChirping") ? "the chicks rise chirping" : "stays")
			: treat is TreatBeeHiveAttach ? (AudioController.IsPlaying("BeesBuzzing") ? "the bees buzz" : "stays")
			: treat.transform.position != home ? "flies to another flower" : "stays";
		Console.WriteLine("Touch " + name + ": " + reaction);
		return placed;
	}

	static string Name(BranchAttach piece)
	{
		return piece.name.Replace("(Clone)", "") + (piece.connectAngle < 0 ? " (mirrored)" : "");
	}

	/// <summary>The pieces waiting in the queue, first slot first.</summary>
	static string[] Queue()
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(BranchAttach)).Cast<BranchAttach>()
			.Where(p => p.transform.parent != null && p.transform.parent.name == "ParentQue")
			.OrderBy(p => p.transform.position.y).Select(p => p.name.Replace("(Clone)", "")).ToArray();
	}

	/// <summary>The opening overlays still showing.</summary>
	static string[] Overlays()
	{
		return new[] { "LogoBackground", "LogoText", "PresentsText", "Splash" }.Where(n => GameObject.Find(n) != null).ToArray();
	}

	/// <summary>The audio ids playing (music, ambient and sounds of AudioController).</summary>
	static string[] Playing()
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(AudioObject)).Cast<AudioObject>().Where(a => a.IsPlaying()).Select(a => a.audioID).ToArray();
	}

	/// <summary>Taps the object as a finger would.</summary>
	static void Touch(string objectName)
	{
		GameObject target = GameObject.Find(objectName);
		Console.WriteLine("Touch " + objectName);
		Host.Tap(Scenes.ScreenPoint(target));
		if (target.audio != null && target.audio.oneShots.Count > 0) Console.WriteLine("  Played " + target.audio.oneShots.Last().name);
	}
}
