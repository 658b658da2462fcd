using UnityEngine;
using Xunit;

/// <summary>Scrolling the ground; the sounds, the ambients and the music.</summary>
public class SoundTests : Game
{
	public SoundTests()
	{
		ManagerValues.gameMuted = ManagerValues.soundsMuted = ManagerValues.musicMuted = false;
	}

	/// <summary>The one live object of the id, playing or paused.</summary>
	static AudioObject Live(string id)
	{
		return Assert.Single(AudioController.GetPlayingAudioObjects(id, true));
	}

	[Fact]
	public void MenuAmbientAndMusicCarryAcrossMenusAndPauseWhileMuted()
	{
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
		Assert.True(ambient.IsPlaying() && music.IsPlaying());

		ManagerValues.soundsMuted = ManagerValues.musicMuted = true;
		Host.Run(1f);
		Assert.True(ambient.IsPaused() && music.IsPaused());
		ManagerValues.soundsMuted = ManagerValues.musicMuted = false;
		Host.Step();
		Assert.True(ambient.IsPlaying() && music.IsPlaying());
		Assert.Empty(Host.Errors());
	}
}
