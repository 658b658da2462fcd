using System;
using System.IO;
using UnityEngine;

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
