/*
 * Tests drive the menu scenes: the opening logo screen, the main menu buttons, the level select,
 * and levelInfo.dat in the per-test temporary folder. SaveProgress writes a save with
 * ManagerLevels.Save and then clears completedLevels, so what a test checks is only what loading
 * the Levels scene reads back. The other save tests likewise set completedLevels to 35 false
 * entries before loading.
 */
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

/// <summary>The opening screens, the main menu, the level select and saved progress.</summary>
public class MenuTests : Game
{
	/// <summary>
	/// The last opening overlay to disappear depends on the platform, so each row names the one to
	/// wait for.
	/// </summary>
	[Theory]
	[InlineData(RuntimePlatform.Android, "LogoBackground")]
	[InlineData(RuntimePlatform.IPhonePlayer, "PresentsText")]
	public void OpeningOverlaysBlockTouchesThenFadeAndSwitchOff(RuntimePlatform platform, string lastOverlay)
	{
		Host.SetPlatform(platform);
		Load("MainMenuLogoScreen");
		Assert.NotNull(GameObject.Find("Splash"));
		Tap("PlayButton");
		// A tap made while the overlays are showing does not leave the scene, even after the
		// scene-change delay has passed.
		Host.Run(ManagerValues.sceneChangeDelay + 0.5f);
		Assert.Equal("MainMenuLogoScreen", Application.loadedLevelName);

		Assert.True(Host.RunUntil(() => GameObject.Find("Splash") == null && GameObject.Find(lastOverlay) == null, 12f));
		Assert.Null(GameObject.Find("LogoText"));
		Tap("PlayButton");
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "Levels", 3f));
		Assert.Empty(Host.Errors());
	}

	[Fact]
	public void PlayFadesAndLoadsLevelsAndQuitFadesAndQuits()
	{
		Load("MainMenu");
		GameObject fade = Find("FadePlane");
		Tap("PlayButton");
		// Right after the tap the fade is only partway done, and the tap's single one-shot on the
		// button is "Beep".
		Assert.InRange(Alpha(fade), 0.01f, 0.49f);
		Assert.Equal("Beep", Find("PlayButton").audio.oneShots.Single().name);
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "Levels", 2f));

		Load("MainMenu");
		Tap("QuitButton");
		Assert.Equal("Beep", Find("QuitButton").audio.oneShots.Single().name);
		// Quitting is not asked for at the tap itself, only after the fade, within two seconds.
		Assert.False(Host.quitRequested);
		Assert.True(Host.RunUntil(() => Host.quitRequested, 2f));
		Assert.Equal(0.5f, Alpha(Find("FadePlane")), 3);

		Load("MainMenu");
		// With soundsMuted set, neither button records a one-shot.
		ManagerValues.soundsMuted = true;
		Tap("PlayButton");
		Tap("QuitButton");
		Assert.Empty(Find("PlayButton").audio.oneShots.Concat(Find("QuitButton").audio.oneShots));
	}

	[Fact]
	public void LevelSelectShowsProgressPreviewsTheTouchedLevelAndPlaysIt()
	{
		// With levels 1 and 2 finished, exactly three levels have buttons, and the next one, level
		// 3, starts selected and previewed.
		SaveProgress(1, 2);
		Load("Levels");
		Host.Step();
		string[] open = Object.FindObjectsOfType(typeof(LevelButton)).Cast<LevelButton>().Select(b => b.levelToLoad).OrderBy(n => n).ToArray();
		Assert.Equal(new[] { "GameLevel01", "GameLevel02", "GameLevel03" }, open);
		Assert.Equal("LevelCompleted", Texture(Find("GameLevel01Button")));
		Assert.Equal("LevelDown", Texture(Find("GameLevel03Button")));
		Assert.Equal("Preview03", Texture(Find("LevelPreview")));

		// Tapping a level selects it, moves the "LevelDown" texture and the preview to it, and
		// hides the petal display.
		Tap("GameLevel02Button");
		Assert.Equal("GameLevel02", ManagerValues.currentLevel);
		Assert.Equal("Preview02", Texture(Find("LevelPreview")));
		Assert.Equal("LevelDown", Texture(Find("GameLevel02Button")));
		Assert.Equal("LevelUp", Texture(Find("GameLevel03Button")));
		Assert.False(Find("LevelPetalDisplay").renderer.enabled);

		Tap("PlayIconLevels");
		Host.Run(ManagerValues.sceneChangeDelay + 0.1f);
		Assert.True(ManagerValues.comingFromLevels);
		Assert.Equal("GameLevel02", Application.loadedLevelName);
	}

	[Fact]
	public void FinishedTreeIsSavedAndReadBackOnTheNextStart()
	{
		Load("Levels");
		ManagerValues.currentLevel = "GameLevel05";
		// TreeFinished is called directly, so the save for currentLevel is written without
		// playing.
		ManagerEvents.TreeFinished();
		Assert.True(File.Exists(Path.Combine(dataFolder, "levelInfo.dat")));

		// Clearing the array and the host, then restoring only the persistent path, means level 5
		// can only come back from the file.
		ManagerLevels.completedLevels = new bool[35];
		Host.Reset();
		Host.SetPersistentDataPath(dataFolder);
		Load("Levels");
		Assert.True(ManagerLevels.completedLevels[5]);
		Assert.False(ManagerLevels.completedLevels[4]);
	}

	[Fact]
	public void ForeignSaveFileIsRefused()
	{
		// A well-formed BinaryFormatter stream of the wrong type, so loading it raises a
		// SerializationException.
		using (FileStream file = File.Create(Path.Combine(dataFolder, "levelInfo.dat")))
			new BinaryFormatter().Serialize(file, new System.Collections.Generic.List<int> { 1, 2 });
		ManagerLevels.completedLevels = new bool[35];
		Load("Levels");
		Assert.Contains(Host.Errors(), e => e.Contains(typeof(SerializationException).FullName));
		// The load logs the error, and completedLevels still has its 35 entries.
		Assert.Equal(35, ManagerLevels.completedLevels.Length);
	}

	[Fact]
	public void OldHighestLevelPreferenceIsMigratedOnce()
	{
		// A preference naming GameLevel02 marks levels 1 and 2; the key is then deleted and a save
		// file written, so it can't be applied again.
		PlayerPrefs.SetString("highestLevelCompleted", "GameLevel02");
		ManagerLevels.completedLevels = new bool[35];
		Load("Levels");
		Assert.True(ManagerLevels.completedLevels[1] && ManagerLevels.completedLevels[2]);
		Assert.False(ManagerLevels.completedLevels[3]);
		Assert.False(PlayerPrefs.HasKey("highestLevelCompleted"));
		Assert.True(File.Exists(Path.Combine(dataFolder, "levelInfo.dat")));
	}

	/// <summary>Writes the save file as the game does after finishing these levels.</summary>
	void SaveProgress(params int[] levels)
	{
		// The array is cleared before marking the levels and again after saving, so later checks
		// see only what is read from the file.
		ManagerLevels.completedLevels = new bool[35];
		foreach (int level in levels) ManagerLevels.completedLevels[level] = true;
		ManagerLevels.Save();
		ManagerLevels.completedLevels = new bool[35];
	}
}
