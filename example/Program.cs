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
		Host.RunUntil(() => Overlays().Length == 0, 15f);
		Console.WriteLine("Overlays gone after " + Time.time.ToString("0.0") + " s");

		Touch("PlayButton");
		Host.RunUntil(() => Application.loadedLevelName == "Levels", 5f);
		Console.WriteLine("Scene: " + Application.loadedLevelName);
		Host.Step(2);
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
	}

	/// <summary>The opening overlays still showing.</summary>
	static string[] Overlays()
	{
		return new[] { "LogoBackground", "LogoText", "PresentsText", "Splash" }.Where(n => GameObject.Find(n) != null).ToArray();
	}

	/// <summary>Taps the object as a finger would.</summary>
	static void Touch(string objectName)
	{
		GameObject target = GameObject.Find(objectName);
		Console.WriteLine("Touch " + objectName);
		Host.Tap(Scenes.ScreenPoint(target));
	}
}
