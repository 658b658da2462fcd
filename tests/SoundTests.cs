/*
 * Checks that dragging the bare ground scrolls the camera in GameLevel05, and covers the sounds,
 * ambients and music of the menus and levels. The static finger field holds one touch, which Press
 * starts at the ground point and Move shifts one frame at a time; CameraX reads the main camera's
 * x. Live asserts there is exactly one audio object for an id, whether playing or paused. The
 * flags reset by the constructor and set by the tests are static fields, so each test sets what it
 * needs and clears it again.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Scrolling the ground; the sounds, the ambients and the music.</summary>
public class SoundTests : Game
{
	/// <summary>A screen point over the bare ground of a level.</summary>
	static readonly Vector2 ground = new Vector2(150f, 520f);

	public SoundTests()
	{
		// These are static, so a mute or pause left set by an earlier test would otherwise silence
		// or freeze this one.
		ManagerValues.gameMuted = ManagerValues.soundsMuted = ManagerValues.musicMuted = ManagerValues.gamePaused = false;
	}

	#region Ground
	[Fact]
	public void DraggingTheGroundScrollsTheCameraSlowedAndStoppedPastTheFalloff()
	{
		// A 50-pixel drag to the left moves the camera 50 units to the right, raises the
		// scrolling-started event once, and sets groundIndex to 0 while the finger is down.
		Play("GameLevel05");
		int started = 0;
		ManagerEvents.ScrollingStartedHandler count = () => started++;
		ManagerEvents.onScrollingStarted += count;
		Press();
		Move(-50f);
		ManagerEvents.onScrollingStarted -= count;
		Assert.Equal(1, started);
		Assert.Equal(50f, CameraX(), 3);
		Assert.Equal(0, ManagerValues.groundIndex);

		// 300 more pixels of drag take the camera only from 50 to about 105–111, slowed and then
		// stopped past the falloff; dragging back 30 pixels moves it back exactly 30.
		for (int i = 0; i < 30; i++) Move(-10f);
		Assert.InRange(CameraX(), 105f, 111f);
		float edge = CameraX();
		Move(30f);
		Assert.Equal(edge - 30f, CameraX(), 3);

		// After the finger lifts, groundIndex goes back to -1.
		Host.TouchUp();
		Host.Step(2);
		Assert.Equal(-1, ManagerValues.groundIndex);
		Assert.Empty(Host.Errors());
	}

	[Theory]
	[InlineData("released", false)]
	[InlineData("cancelled", true)]
	[InlineData("piece placed", true)]	// the queue slides down
	[InlineData("tree finished", true)]
	public void TheCameraGoesHomeAfterACancelASlideDownOrTheFinishedTree(string then, bool home)
	{
		// Each case drags 60 pixels first; a plain release leaves the camera at 60, while the
		// other three cases bring it back to 0 within 2.5 s.
		Play("GameLevel05");
		Press();
		Move(-60f);
		if (then == "cancelled") Host.TouchCancel();
		else Host.TouchUp();
		Host.Step(2);
		if (then == "piece placed")
		{
			BranchAttach piece = Player.CurrentPiece();
			Player.Drop(piece, Player.DropPoint(piece).Value);
		}
		// The tree is finished by setting leafCount straight to the required count.
		if (then == "tree finished") ManagerValues.leafCount = ManagerValues.leavesRequired;
		Host.Run(2.5f);
		Assert.Equal(home ? 0f : 60f, CameraX(), 3);
	}

	[Theory]
	[InlineData("gamePaused")]
	[InlineData("aPlantDied")]
	[InlineData("zoomInDoor")]
	public void NothingScrollsWhilePausedAfterAPlantDiedOrZoomingIntoTheDoor(string flag)
	{
		Play("GameLevel05");
		ManagerValues.zoomX = 0f;	// a death's camera zoom goes to the plant: one under the camera's x
		// Reflection lets one test body set any of the public static flags named in the data; the
		// flag is cleared right after the drag so that later tests run without it.
		typeof(ManagerValues).GetField(flag).SetValue(null, true);
		Host.Drag(ground, ground - new Vector2(80f, 0f));
		typeof(ManagerValues).GetField(flag).SetValue(null, false);
		Assert.Equal(0f, CameraX());
		Assert.Equal(-1, ManagerValues.groundIndex);
	}
	#endregion

	#region Sound and music
	[Fact]
	public void MenuAmbientAndMusicCarryAcrossMenusPauseWhileMutedAndGiveWayInALevel()
	{
		// Leaving MainMenu for Levels keeps the very same ambient and music objects, as the
		// Assert.Same checks show.
		Load("MainMenu");
		AudioObject ambient = Live("MenuAmbient");
		AudioObject music = Live("MenuMusic");
		Assert.True(Find("MusicPlayer").audio.isPlaying);
		Assert.Equal("MusicTrack", Find("MusicPlayer").audio.clip.name);

		Tap("PlayButton");
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "Levels", 3f));
		Host.Step();
		Assert.Same(ambient, Live("MenuAmbient"));
		Assert.Same(music, Live("MenuMusic"));

		// Muting pauses both within a second, and unmuting resumes them within one frame.
		ManagerValues.soundsMuted = ManagerValues.musicMuted = true;
		Host.Run(1f);
		Assert.True(ambient.IsPaused() && music.IsPaused());
		ManagerValues.soundsMuted = ManagerValues.musicMuted = false;
		Host.Step();
		Assert.True(ambient.IsPlaying() && music.IsPlaying());

		Tap("GameLevel01Button");
		Tap("PlayIconLevels");
		// Within two frames of entering GameLevel01 the ambient is gone, and the level music fades
		// in while the menu music fades out; after 1.1 s the menu music has been removed and the
		// level music is at full volume.
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "GameLevel01", 3f));
		Host.Step(2);
		// These null checks rely on Unity's equality, under which a destroyed object compares
		// equal to null.
		Assert.True(ambient == null);
		Assert.True(Live("LevelMusic").volumeTotal < 1f && music.volumeTotal < 1f);
		Host.Run(1.1f);
		Assert.True(music == null);
		Assert.Equal(1f, Live("LevelMusic").volumeTotal);
		Assert.Empty(Host.Errors());
	}

	[Fact]
	public void LevelSoundsPlayForSelectAttachGigglesAndTheFinishedTree()
	{
		Play("GameLevel05");
		AudioSource source = Find("ManagerSound").audio;
		BranchAttach piece = Player.CurrentPiece();
		Player.Drop(piece, Player.DropPoint(piece).Value);
		// Distinct collapses repeated clips, so this checks that select and then attach sounded,
		// in that order, and nothing else.
		Assert.Equal(new[] { "SoundSelect", "SoundAttach" }, source.oneShots.Select(c => c.name).Distinct());
		ManagerEvents.GiggleSound();
		Assert.True(AudioController.IsPlaying("GigglesEcho"));

		ManagerValues.leafCount = ManagerValues.leavesRequired;
		// The sparkles have not started 0.1 s after the tree finishes but are live by 0.3 s, and
		// they then pause and resume with the game.
		Host.Run(0.1f);
		Assert.False(AudioController.IsPlaying("WinSparkles"));
		Host.Run(0.2f);
		AudioObject sparkles = Live("WinSparkles");
		ManagerValues.gamePaused = true;
		Host.Step();
		Assert.True(sparkles.IsPaused());
		ManagerValues.gamePaused = false;
		Host.Step();
		Assert.True(sparkles.IsPlaying());
		Assert.Empty(Host.Errors());
	}

	[Fact]
	public void MutedSoundsAreNotPlayedAndNotPlayedLateOnUnmute()
	{
		Play("GameLevel05");
		ManagerValues.soundsMuted = true;
		BranchAttach piece = Player.CurrentPiece();
		Player.Drop(piece, Player.DropPoint(piece).Value);
		// The branch is still added while sounds are muted, and no one-shot plays late once they
		// are unmuted.
		ManagerValues.soundsMuted = false;
		Host.Step();
		Assert.Equal(1, ManagerValues.numBranchesAdded);
		Assert.Empty(Find("ManagerSound").audio.oneShots);
	}

	[Fact]
	public void TheLevelMusicHoldsWhileEverythingIsMutedAndGoesOnOnceUnmuted()
	{
		Play("GameLevel05");
		ManagerValues.gameMuted = true;
		Host.Step();
		// Whatever volume one frame of muting leaves is held for 2 s; unmuting brings the music
		// back to full within 1.1 s.
		float faded = Live("LevelMusic").volumeTotal;
		Host.Run(2f);
		Assert.Equal(faded, Live("LevelMusic").volumeTotal);
		ManagerValues.gameMuted = false;
		Host.Run(1.1f);
		Assert.Equal(1f, Live("LevelMusic").volumeTotal);
	}

	[Theory]
	[InlineData("GameLevel33", false)]
	[InlineData("GameLevel34", true)]
	public void MuteAllPausesTheListenerAndTheLastLevelHasItsAmbient(string level, bool gameMuted)
	{
		Play(level);
		// Only GameLevel34 plays the last-level ambient, and gameMuted is copied straight into
		// AudioListener.pause.
		Assert.Equal(level == "GameLevel34", AudioController.IsPlaying("LastLevelAmbient"));
		ManagerValues.gameMuted = gameMuted;
		Host.Step();
		Assert.Equal(gameMuted, AudioListener.pause);
	}
	#endregion

	#region Helpers
	static Vector2 finger;

	/// <summary>Puts a finger on the bare ground.</summary>
	static void Press()
	{
		// Starting from the same ground point every time makes each scroll's camera offsets
		// predictable.
		finger = ground;
		Host.TouchDown(finger);
		Host.Step(2);
	}

	/// <summary>Moves the finger sideways by so many pixels, for a frame.</summary>
	static void Move(float by)
	{
		// Moves add up, so for example Press then Move(-50f) twice leaves the finger 100 pixels to
		// the left of the ground point.
		finger += new Vector2(by, 0f);
		Host.TouchMove(finger);
		Host.Step();
	}

	static float CameraX() { return Camera.main.transform.position.x; }

	/// <summary>The one live object of the id, playing or paused.</summary>
	static AudioObject Live(string id)
	{
		// The second argument lets paused objects count; Assert.Single fails if there are none or
		// more than one.
		return Assert.Single(AudioController.GetPlayingAudioObjects(id, true));
	}
	#endregion
}
