/*
 * Tests of what happens after a level's tree is finished. Each test plays a scene through the Game
 * base class and drives it with Host: Run, RunUntil and Step advance frames, and taps and key
 * presses feed input. The tests then check renderers, colliders, alpha, textures, positions and
 * the files written under dataFolder. The scenarios follow a whole sequence of steps in time,
 * while the rules check one choice made by level, screen size or event. Outbox turns a missing
 * network folder into an empty result, so a test can assert that nothing was posted.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>After the tree: the treat reward, the levels-unlocked panel, sharing the tree and the
/// F9 screenshot.</summary>
public class AfterTreeTests : Game
{
	#region Scenarios
	[Fact]
	public void TreatRewardLobsToItsPlaceAndItsButtonLoadsTheNextLevel()
	{
		Play("GameLevel05");
		GameObject treat = Find("Treat");
		FinishTree();
		// After 1.5 s the treat is still hidden. It must show within the next second, while its
		// message is still fully transparent.
		Host.Run(1.5f);
		Assert.False(treat.renderer.enabled);
		Assert.True(Host.RunUntil(() => treat.renderer.enabled, 1f));
		Assert.Equal(0f, Alpha(Find("TreatMessage")));
		// Another 1.5 s later the treat has landed at (240, 20) with scale 100. It sits on the
		// EasyTouch layer so it can be tapped, and its message is at half alpha; level 5 gives the
		// Treat11 textures.
		Host.Run(1.5f);
		Assert.Equal(240f, treat.transform.position.x, 3);
		Assert.Equal(20f, treat.transform.position.y, 3);
		Assert.Equal(100f, treat.transform.localScale.x, 3);
		Assert.Equal(Scenes.EasyTouchLayer, treat.layer);
		Assert.Equal(0.5f, Alpha(Find("TreatMessage")), 3);
		Assert.Equal(new[] { "Treat11", "TreatText11" }, new[] { Texture(treat), Texture(Find("TreatMessage")) });

		// A tap plays exactly one Beep one-shot and starts the fade plane part way (strictly
		// between 0 and 0.5 alpha). Level 6 then loads within 2 s and is stored as the current
		// level.
		Tap("Treat");
		Assert.Equal("Beep", treat.audio.oneShots.Single().name);
		Assert.InRange(Alpha(Find("FadePlane")), 0.01f, 0.49f);
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "GameLevel06", 2f));
		Assert.Equal("GameLevel06", ManagerValues.currentLevel);
		Assert.Empty(Host.Errors());
	}

	[Fact]
	public void TheTreatRewardCannotBeTakenUntilItHasLanded()
	{
		Play("GameLevel14");
		GameObject treat = Find("Treat");
		FinishTree();
		// The first tap comes before the treat shows and the second 0.3 s after it shows. After a
		// full scene change delay the level is unchanged and no sound has played, so both taps
		// were ignored; only the third tap loads level 15.
		Host.Run(0.5f);
		Tap("Treat");
		Assert.True(Host.RunUntil(() => treat.renderer.enabled, 2f));
		Host.Run(0.3f);
		Tap("Treat");
		Host.Run(ManagerValues.sceneChangeDelay + 0.5f);
		Assert.Equal("GameLevel14", Application.loadedLevelName);
		Assert.Empty(treat.audio.oneShots);
		Tap("Treat");
		Assert.True(Host.RunUntil(() => Application.loadedLevelName == "GameLevel15", 2f));
	}

	[Fact]
	public void LevelsUnlockedPanelFadesInOnlyTheFirstTimeLevel3IsCompleted()
	{
		// Level 3 is played twice in one test, so the second pass sees the completion recorded by
		// the first. The text appears at alpha 0.5 only on the first pass and stays inactive at
		// alpha 0 on the second.
		foreach (bool first in new[] { true, false })
		{
			Play("GameLevel03");
			GameObject text = Find("LevelsUnlocked").transform.Find("LevelsUnlockedText").gameObject;
			Assert.False(text.activeSelf);
			FinishTree();
			Host.Run(2f);
			Assert.Equal(first, text.activeSelf);
			Assert.Equal(first ? 0.5f : 0f, Alpha(text), 3);
		}
		Assert.True(ManagerLevels.completedLevels[3]);
		Assert.Empty(Host.Errors());
	}

	[Fact]
	public void ShareButtonsFadeInThenPostAScreenshotOfTheTreeAndWaitBeforeTheNext()
	{
		Play("GameLevel05");
		GameObject facebook = Find("FacebookButton");
		FinishTree();
		// At 1.5 s the Facebook button is visible but its collider is still off. It must become
		// tappable within the next second, by which time it has faded in to 0.5.
		Host.Run(1.5f);
		Assert.True(facebook.renderer.enabled);
		Assert.False(facebook.collider.enabled);
		Assert.True(Host.RunUntil(() => facebook.collider.enabled, 1f));
		Assert.Equal(0.5f, Alpha(facebook), 3);

		// One tap writes exactly one PNG, checked by its first four signature bytes, and one text
		// file mentioning the tree into the facebook outbox.
		Tap("FacebookButton");
		byte[] png = File.ReadAllBytes(Outbox("facebook", "*.png").Single());
		Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4));
		Assert.Contains("tree", File.ReadAllText(Outbox("facebook", "*.txt").Single()));
		// After posting, both share buttons stay visible but fade out part way. The next-tree
		// button is enabled at once and is fading in 0.5 s later.
		Assert.True(facebook.renderer.enabled && Find("TwitterButton").renderer.enabled);
		Assert.InRange(Alpha(facebook), 0.01f, 0.49f);
		GameObject next = Find("ButtonNextTree");
		Assert.True(next.renderer.enabled && next.collider.enabled);
		Host.Run(0.5f);
		Assert.InRange(Alpha(next), 0.1f, 0.5f);

		// A Twitter tap right after the Facebook post writes nothing. After 2.1 s a tap posts, and
		// Facebook still has a single file.
		Tap("TwitterButton");
		Assert.Empty(Outbox("twitter", "*.png"));
		Host.Run(2.1f);
		Tap("TwitterButton");
		Assert.Single(Outbox("twitter", "*.png"));
		Assert.Single(Outbox("facebook", "*.png"));
		Assert.Empty(Host.Errors());
	}

	[Fact]
	public void F9WritesAScreenshotBesideTheDataFolder()
	{
		Play("GameLevel05");
		Host.PressKey(KeyCode.F9);
		// The screenshot is looked for only after three frames have run following the key press.
		Host.Step(3);
		string shot = Directory.GetFiles(dataFolder, "LTBL_Screenshot_*.png").Single();
		Assert.EndsWith("_0.png", shot);
		byte[] png = File.ReadAllBytes(shot);
		Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, png.Take(8));
		// Bytes 16 to 23 are the IHDR width and height, big-endian after the 8 signature bytes and
		// the chunk's length and type. 3·256+192 = 960 and 2·256+88 = 600, so the shot is 960 by
		// 600.
		Assert.Equal(new byte[] { 0, 0, 3, 192, 0, 0, 2, 88 }, png.Skip(16).Take(8));
		Assert.Empty(Host.Errors());
	}
	#endregion

	#region Rules
	[Theory]
	[InlineData("GameLevel05", 960, 600, "Treat11", 150f, 240f)]	// thin border, half-width backdrop; target 60 px left on narrow screens
	[InlineData("GameLevel06", 1280, 720, "Treat02", 300f, 300f)]
	public void TreatRewardPicksItsTreatBackdropAndPlaceByLevelAndScreen(string level, int width, int height, string treat, float backdropWidth, float targetX)
	{
		// The screen size is set before Play so that the scene is laid out for it.
		Host.SetScreenSize(width, height);
		Play(level);
		Assert.Equal(treat, Texture(Find("Treat")));
		Assert.Equal(backdropWidth, Find("TreatTextBackdrop").transform.localScale.x, 3);
		// The backdrop uses a ThinBorder material exactly when it is narrower than 300: true for
		// 150, false for 300.
		Assert.Equal(backdropWidth < 300f, Find("TreatTextBackdrop").renderer.material.name.StartsWith("ThinBorder"));
		Assert.Equal(targetX, Find("TreatTarget").transform.position.x, 3);
	}

	[Fact]
	public void ShareButtonsAreOffOnTheFirstLevel()
	{
		Play("GameLevel01");
		// GameObject.Find gives null here, so neither button exists in level 1 at all.
		Assert.Null(GameObject.Find("FacebookButton"));
		Assert.Null(GameObject.Find("TwitterButton"));
	}

	[Theory]
	[InlineData(false, 0f)]
	[InlineData(true, 1f)]
	public void FacebookFocusSetsTheTimeScale(bool focus, float timeScale)
	{
		Play("GameLevel05");
		// The time scale is first set to 0.5, which neither row expects, so each row proves that
		// the dispatch wrote the value: no focus gives 0, focus gives 1.
		Time.timeScale = 0.5f;
		SPFacebook.instance.dispatch("game_focus_changed", focus);
		Assert.Equal(timeScale, Time.timeScale);
	}
	#endregion

	#region Helpers
	/// <summary>The files the social plugin stand-in wrote for the network.</summary>
	string[] Outbox(string network, string pattern)
	{
		// Each network has its own folder under dataFolder/outbox.
		string folder = Path.Combine(dataFolder, "outbox", network);
		// A folder that was never created counts as no files, so Assert.Empty works before
		// anything is posted.
		return Directory.Exists(folder) ? Directory.GetFiles(folder, pattern) : new string[0];
	}

	#endregion
}
