using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Starts each test on a fresh engine with the game's scenes registered and its saved data in
/// a new temporary folder; helpers touch objects as a finger would.
/// </summary>
public abstract class Game : IDisposable
{
	protected readonly string dataFolder;

	protected Game()
	{
		Host.Reset();
		// The queue's random picks repeat from run to run, so a failure can be replayed.
		UnityEngine.Random.seed = 1;
		Host.SetPlatform(RuntimePlatform.Android);
		dataFolder = Path.Combine(Path.GetTempPath(), "tree-game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dataFolder);
		Host.SetPersistentDataPath(dataFolder);
		Host.SetDataPath(Path.Combine(dataFolder, "Data"));
		Scenes.RegisterAll();
		ManagerValues.currentLevel = null;
		ManagerValues.previewLevel = null;
		ManagerValues.gamePaused = ManagerValues.gameMuted = ManagerValues.soundsMuted = ManagerValues.musicMuted = false;
	}

	public void Dispose()
	{
		Host.Reset();
		try { Directory.Delete(dataFolder, true); } catch (IOException) { }
	}

	/// <summary>Loads the level as the level select does and runs its first frames.</summary>
	protected static void Play(string level)
	{
		ManagerValues.currentLevel = level;
		Load(level);
		Host.Step();
	}

	/// <summary>Drops each current piece (or treat) where it fits until the tree is finished.</summary>
	protected static void FinishTree()
	{
		while (!ManagerValues.treeFinished)
		{
			Assert.True(Host.RunUntil(() => Player.CurrentPieceOrTreat() != null, 2f));
			GamePieceAttach piece = Player.CurrentPieceOrTreat();
			Player.Drop(piece, Player.DropPoint(piece).Value);
			Host.RunUntil(() => ManagerValues.treeFinished, 0.8f);
		}
	}

	/// <summary>The queue's prefabs of the level loaded without its random queue.</summary>
	protected GameObject[] prefabs;

	/// <summary>The level without its random queue: the tests offer the pieces themselves.</summary>
	protected void LoadWithoutQueue(string level)
	{
		ManagerValues.currentLevel = level;
		Host.LoadScene(level);
		var queue = UnityEngine.Object.FindObjectOfType<ManagerBranches>();
		prefabs = queue.limbs.Concat(queue.branches).Concat(queue.sticks).Concat(queue.treats).ToArray();
		UnityEngine.Object.DestroyImmediate(queue.gameObject);
		Host.Step();
	}

	/// <summary>Puts a copy of the queue's prefab into the first slot as ManagerBranches does.</summary>
	protected GameObject OfferPrefab(string name, bool mirrored)
	{
		var piece = (GameObject)UnityEngine.Object.Instantiate(prefabs.First(p => p.name == name), ManagerBranches.quePosition1, Quaternion.identity);
		piece.SendMessage("SetQuePosition", 1);
		if (mirrored) piece.SendMessage("FlipManually");
		Host.Step();
		return piece;
	}

	/// <summary>Loads a scene and runs its first frame.</summary>
	protected static void Load(string scene)
	{
		Host.LoadScene(scene);
		Host.Step();
	}

	protected static GameObject Find(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go == null) throw new InvalidOperationException(name + " is not in the scene");
		return go;
	}

	/// <summary>Touches the object and lifts the finger.</summary>
	protected static void Tap(string name) { Host.Tap(Scenes.ScreenPoint(Find(name))); }

	protected static float Alpha(GameObject go) { return go.renderer.material.GetColor("_TintColor").a; }

	protected static string Texture(GameObject go) { return go.renderer.material.mainTexture.name; }
}
