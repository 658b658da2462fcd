/*
 * Tests the pause interface of a level through taps that go through the Game base. They check the
 * flags in ManagerValues together with the pause controller and the pause display. Current and
 * Queue work like the helpers of the same names in LevelTests, but this Queue is not sorted, so
 * the tests compare only its count, its contents, or the x position of every piece.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The in-level interface: pause, help, settings, handedness, muting, leaving.</summary>
public class PauseTests : Game
{
	[Fact]
	public void PauseIconAndEscapePauseAndResumeUndoes()
	{
		Load("GameLevel05");
		var pause = Find("PauseIcon").GetComponent<PauseButton>();
		var controller = pause.pauseController;
		GameObject display = pause.pauseDisplay;
		Assert.False(display.activeSelf);

		BranchAttach piece = Current();
		// The home position is taken before pausing, so the drag made while paused can be shown to
		// leave the piece where it was.
		Vector3 home = piece.transform.position;
		Tap("PauseIcon");
		Assert.True(ManagerValues.gamePaused && controller.activatePause && display.activeSelf);
		Assert.True(AudioListener.pause);
		Assert.False(Find("ActivityHint").renderer.enabled);
		// HudFrame's alpha is 0.2 while paused and back to 0.5 after resuming.
		Assert.Equal(0.2f, Alpha(Find("HudFrame")), 3);
		// While paused, a pick and drag neither moves the piece nor sets branchSelected.
		Player.Pick(piece);
		Player.MoveFinger(new Vector2(-300f, -150f));
		Assert.Equal(home, piece.transform.position);
		Player.Release();
		Assert.False(ManagerValues.branchSelected);

		Tap("ResumeButton");
		Assert.False(ManagerValues.gamePaused || controller.activatePause || display.activeSelf);
		Assert.False(AudioListener.pause);
		Assert.True(Find("ActivityHint").renderer.enabled);
		Assert.Equal(0.5f, Alpha(Find("HudFrame")), 3);

		// Escape pauses in the same way the icon does.
		Host.PressKey(KeyCode.Escape);
		Host.Step();
		Assert.True(ManagerValues.gamePaused && display.activeSelf);
		Assert.Empty(Host.Errors());
	}

	/// <summary>
	/// Rows: nothing set pauses; a dead plant refuses the pause; a dead plant while viewing the
	/// tree allows it; zooming into the door refuses it.
	/// </summary>
	[Theory]
	[InlineData(false, false, false, true)]
	[InlineData(true, false, false, false)]
	[InlineData(true, true, false, true)]
	[InlineData(false, false, true, false)]
	public void PauseIsRefusedAfterAPlantDiedUnlessViewingTheTreeAndWhileZoomingIn(bool plantDied, bool viewingTree, bool zoomInDoor, bool paused)
	{
		Load("GameLevel05");
		ManagerValues.aPlantDied = plantDied;
		ManagerValues.viewingTree = viewingTree;
		ManagerValues.zoomInDoor = zoomInDoor;
		Tap("PauseIcon");
		Assert.Equal(paused, ManagerValues.gamePaused);
		Assert.Equal(paused, Find("PauseIcon").GetComponent<EleckTek.PauseController>().activatePause);
	}

	[Fact]
	public void ASoundStartedBeforeThePauseHoldsThroughItAndFinishesOnResume()
	{
		// Play, not Load, so that currentLevel is set and the plant can be touched. The note
		// started by the touch is held by the paused listener for 3 seconds and ends within 2.1
		// seconds of resuming.
		Play("GameLevel05");
		Host.Run(1f);
		Tap("Plant01Touch");
		Tap("PauseIcon");
		Host.Run(3f);
		Assert.True(AudioListener.pause);
		Assert.NotEmpty(AudioController.GetPlayingAudioObjects("Note01"));
		Tap("ResumeButton");
		Host.Run(2.1f);
		Assert.Empty(AudioController.GetPlayingAudioObjects("Note01"));
	}

	[Fact]
	public void HelpSwapsWithTheIconsAndSettingsCloseOnATouchOutside()
	{
		Load("GameLevel05");
		Tap("PauseIcon");
		Tap("HelpIcon");
		Assert.True(Find("HelpPage").activeInHierarchy);
		Assert.Null(GameObject.Find("IconGroup"));
		Tap("HintsReturnButton");
		Assert.Null(GameObject.Find("HelpPage"));
		Assert.True(Find("IconGroup").activeSelf);

		Tap("SettingsIcon");
		Assert.True(Find("SettingsGroup").activeSelf);
		Assert.Equal("SettingsHover", Texture(Find("SettingsIcon")));
		// A tap 60 units above the backdrop's centre lands on the backdrop and keeps the bar open;
		// a tap at (480, 560) lands outside it and closes the bar.
		Host.Tap(Scenes.ScreenPoint(Find("SettingsBackdrop")) + new Vector2(0f, 60f));
		Assert.True(Find("SettingsGroup").activeSelf);
		Host.Tap(new Vector2(480f, 560f));
		Assert.Null(GameObject.Find("SettingsGroup"));
		Assert.Equal("SettingsUp", Texture(Find("SettingsIcon")));
		// The touch that closed the bar changed neither the music setting nor the handedness.
		Assert.False(ManagerValues.musicMuted || ManagerValues.rightHanded == false);
		Assert.True(ManagerValues.gamePaused);
		Assert.Empty(Host.Errors());
	}

	[Fact]
	public void SettingsIconTogglesTheBar()
	{
		Load("GameLevel05");
		Tap("PauseIcon");
		Tap("SettingsIcon");
		Tap("SettingsIcon");
		Assert.Null(GameObject.Find("SettingsGroup"));
	}

	[Fact]
	public void HandednessFlipsIsSavedAndReadBackByTheNextLevel()
	{
		Load("GameLevel05");
		Assert.True(ManagerValues.rightHanded);
		Tap("PauseIcon");
		Tap("SettingsIcon");
		GameObject button = Find("HandednessButton");
		Tap("HandednessButton");
		Assert.False(ManagerValues.rightHanded);
		// The choice is stored at once in PlayerPrefs under "RightHanded", with 0 for left.
		Assert.Equal(0, PlayerPrefs.GetInt("RightHanded"));
		// Once the flip time has passed, the button is mirrored, the queue and its fourth slot are
		// on the left, and TreeHealth is on the right.
		Host.Run(ManagerValues.switchHandednessTime);
		Assert.True(button.transform.localScale.x < 0f);
		Assert.All(Queue(), p => Assert.True(p.transform.position.x < 0f));
		Assert.True(ManagerBranches.quePosition4.x < 0f);
		Assert.True(Find("TreeHealth").transform.position.x > 0f);

		// Reloading the level reads left-handedness back from the preference.
		Load("GameLevel05");
		Assert.False(ManagerValues.rightHanded);
		Assert.Empty(Host.Errors());
	}

	[Fact]
	public void HandednessIgnoresASecondTouchUntilTheFlipIsDone()
	{
		Load("GameLevel05");
		Tap("PauseIcon");
		Tap("SettingsIcon");
		Tap("HandednessButton");
		// A second tap during the flip is ignored. After switchHandednessTime a tap works again
		// and flips back.
		Tap("HandednessButton");
		Assert.False(ManagerValues.rightHanded);
		Host.Run(ManagerValues.switchHandednessTime);
		Tap("HandednessButton");
		Assert.True(ManagerValues.rightHanded);
	}

	[Fact]
	public void MuteButtonsSetTheFlagsSwapTexturesAndMutedSoundsDoNotPlay()
	{
		Load("GameLevel05");
		Tap("PauseIcon");
		AudioSource resume = Find("ResumeButton").audio;
		Tap("SettingsIcon");
		Tap("MuteMusicButton");
		Tap("MuteSoundButton");
		Tap("MuteButton");
		// Each mute button sets its own flag and swaps to its "Off" texture.
		Assert.True(ManagerValues.musicMuted && ManagerValues.soundsMuted && ManagerValues.gameMuted);
		Assert.Equal("MusicOffUp", Texture(Find("MuteMusicButton")));
		Assert.Equal("SoundsOffUp", Texture(Find("MuteSoundButton")));
		Assert.Equal("MuteOffUp", Texture(Find("MuteButton")));

		Tap("ResumeButton");
		// Resuming with sounds muted plays no beep, and the audio listener stays paused.
		Assert.Empty(resume.oneShots);
		Assert.True(AudioListener.pause);
		Assert.Empty(Host.Errors());
	}

	/// <summary>
	/// The beep depends only on soundsMuted; gameMuted is set the opposite way in each row to show
	/// that it does not decide.
	/// </summary>
	[Theory]
	[InlineData(false, true)]
	[InlineData(true, false)]
	public void TheLevelsButtonBeepsUnlessSoundsAreMuted(bool soundsMuted, bool gameMuted)
	{
		Load("GameLevel05");
		ManagerValues.soundsMuted = soundsMuted;
		ManagerValues.gameMuted = gameMuted;
		Tap("PauseIcon");
		Tap("LevelsButton");
		Assert.Equal(soundsMuted ? 0 : 1, Find("LevelsButton").audio.oneShots.Count);
	}

	[Theory]
	[InlineData("RestartIcon", "GameLevel05")]
	[InlineData("RetryButton", "GameLevel05")]
	[InlineData("LevelsButton", "Levels")]
	public void LeavingOrRestartingClearsThePauseAndLoadsTheScene(string button, string scene)
	{
		Load("GameLevel05");
		GameObject icon = Find("PauseIcon");
		Tap("PauseIcon");
		Tap(button);
		// gamePaused is still true just after the tap and is cleared once the new scene has
		// loaded.
		Assert.True(ManagerValues.gamePaused);
		Assert.True(Host.RunUntil(() => icon == null, ManagerValues.sceneChangeDelay + 0.5f));
		Assert.Equal(scene, Application.loadedLevelName);
		Assert.False(ManagerValues.gamePaused || AudioListener.pause);
		Assert.Empty(Host.Errors());
	}

	[Fact]
	public void LevelsBackButtonReturnsToTheMainMenu()
	{
		Load("Levels");
		Tap("BackButton");
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "MainMenu", ManagerValues.sceneChangeDelay + 0.5f));
		// Exactly one PlayButton exists after returning to the main menu.
		Assert.Single(Object.FindObjectsOfType(typeof(PlayButton)));
	}

	[Fact]
	public void ViewTreeHidesTheQueueAndTheHealthIcon()
	{
		Load("GameLevel05");
		BranchAttach current = Current();
		Assert.Equal(4, Queue().Length);
		Tap("PauseIcon");
		Tap("ViewTreeButton");
		// Viewing the tree leaves only the current piece under ParentQue and removes TreeHealth.
		Assert.True(ManagerValues.viewTreeAgain);
		Assert.Equal(new[] { current }, Queue());
		Assert.Null(GameObject.Find("TreeHealth"));
		Assert.Empty(Host.Errors());
	}

	static BranchAttach Current()
	{
		// As in LevelTests, this may return null if no piece appears within two seconds.
		Host.RunUntil(() => Player.CurrentPiece() != null, 2f);
		return Player.CurrentPiece();
	}

	/// <summary>The pieces shown in the queue.</summary>
	static BranchAttach[] Queue()
	{
		// Order is not defined here; the tests rely only on membership and count.
		return Object.FindObjectsOfType(typeof(BranchAttach)).Cast<BranchAttach>().Where(p => p.transform.parent.name == "ParentQue").ToArray();
	}
}
