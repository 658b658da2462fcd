/*
 * Drives GameLevel05 through its shade rules by placing tree pieces over its two plants, then
 * checks the sun icons, the mushroom's scale and glow, a plant's death with its zoom, pop and
 * retry, and touch reactions. Place offers a prefab, drops it at a spot and asserts that
 * ManagerValues.connectionsX grew by exactly one. ShadeLeftPlant builds on Place with a fixed
 * six-step plan, kept in the placed array and the shading counter, so a second call in the same
 * test carries on from where the first stopped. Handlers added to the static ManagerEvents are
 * removed in finally blocks, so a failed assertion cannot leave them attached for later tests.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The ground's life on a level: shade from the placed pieces, the mushroom, a plant
/// shaded to death with the camera's zoom and the retry, touching plants and mushrooms.</summary>
public class ShadeTests : Game
{
	#region Scenarios
	/// <summary>
	/// One mirrored Limb01 on TrunkLeft shades only the left plant: it shakes at x -150, the same x
	/// the death zoom uses for that plant below, while the right plant keeps its full sun.
	/// </summary>
	[Fact]
	public void APieceOverAPlantDarkensItsSunIconAndShakesIt()
	{
		LoadWithoutQueue("GameLevel05");
		float shakenX = 0f;
		// Only the x argument is kept; shakenX stays 0 unless the event fires, so the -150 check
		// also proves that it fired.
		ManagerEvents.PlantShakingHandler shaking = (x, y) => shakenX = x;
		ManagerEvents.onPlantShaking += shaking;
		try { ShadeLeftPlant(1); }
		finally { ManagerEvents.onPlantShaking -= shaking; }
		Assert.Equal(-150f, shakenX);
		Assert.Equal("SunTwentyPercent", Texture(Find("Plant01SunIcon")));
		Assert.Equal("SunFullBright", Texture(Find("Plant02SunIcon")));
		Assert.False(ManagerValues.aPlantDied);
		Assert.Empty(Host.Errors());
	}

	[Fact]
	public void ShadeGrowsTheMushroomUntilItGlowsAndLightsTheNearbyPlant()
	{
		LoadWithoutQueue("GameLevel05");
		GameObject cap = Find("MushroomScaleMaster");
		// The limb on TrunkRight shades the right plant to twenty percent and takes the mushroom
		// one step, to 0.625; the limb on TrunkTop takes it to 0.75.
		BranchAttach limb = Place("Limb01", false, Find("TrunkRight"));
		Assert.Equal("SunTwentyPercent", Texture(Find("Plant02SunIcon")));
		Assert.Equal(0.625f, cap.transform.localScale.x, 3);
		Place("Limb01", false, Find("TrunkTop"));
		Assert.Equal(0.75f, cap.transform.localScale.x, 3);
		Assert.Null(GameObject.Find("MushroomGlow"));

		// A branch on the first limb's connector 0 is the third shade step: the cap reaches 1, the
		// glow appears, and the glow gives the right plant back its full sun.
		Place("Branch01", false, limb.connectColliders[0]);
		Assert.Equal(1f, cap.transform.localScale.x, 3);
		Assert.NotNull(GameObject.Find("MushroomGlow"));
		Assert.True(AudioController.IsPlaying("MushroomGlow"));
		Assert.Equal("SunFullBright", Texture(Find("Plant02SunIcon")));
		Assert.True(Find("Plant02MushroomParticles").GetComponent<ParticleSystem>().isPlaying);
		Assert.Empty(Host.Errors());
	}

	[Fact]
	public void APlantShadedToDeathPopsUnderTheZoomedCameraAndRetryReloadsTheLevel()
	{
		LoadWithoutQueue("GameLevel05");
		Camera camera = Camera.main;
		GameObject touchRight = Find("Plant02Touch");
		// Five pieces leave the left plant alive at the eighty-percent icon.
		ShadeLeftPlant(5);
		Assert.False(ManagerValues.aPlantDied);
		Assert.Equal("SunEightyPercent", Texture(Find("Plant01SunIcon")));
		// The sixth piece waits only 0.1 s, so the early state of the death (zoom target, black
		// icon, disabled right touch) is checked before the pop.
		ShadeLeftPlant(6, 0.1f);
		Assert.True(ManagerValues.aPlantDied);
		Assert.Equal(new Vector2(-150f, -200f), new Vector2(ManagerValues.zoomX, ManagerValues.zoomY));
		Assert.Equal("SunFullBlack", Texture(Find("Plant01SunIcon")));
		Assert.False(touchRight.activeSelf);
		// While a plant is dead, tapping the pause icon does not pause; after the camera returns
		// home below, the same tap does pause.
		Tap("PauseIcon");
		Assert.False(ManagerValues.gamePaused);
		Assert.Equal("PlantHighRes", Find("Plant02Flower").renderer.sharedMaterial.mainTexture.name);

		// During the pop the camera sits over the dead plant at orthographic size 150, half the
		// 300 it has at home.
		Assert.True(Host.RunUntil(() => ManagerValues.popPlant, 3f));
		Assert.Equal(new Vector3(-150f, -200f, -1000f), camera.transform.position);
		Assert.Equal(150f, camera.orthographicSize);
		GameObject flower = Find("Plant01Flower");
		Assert.True(Host.RunUntil(() => !flower.activeSelf, 3f));
		// One more frame passes after the flower hides before the fail buttons' flag is checked.
		Host.Step();
		Assert.True(ManagerValues.showFailButtons);
		Assert.True(Find("Plant01PopParticles").GetComponent<ParticleSystem>().isPlaying);
		Assert.Equal("PlantPop", Find("Plant01").audio.oneShots.Single().name);
		Assert.Null(GameObject.Find("Plant01SunIcon"));

		GameObject retry = Find("RetryButtonZoomedOut"), hover = Find("RetryButtonZoomedOutHover");
		Assert.True(retry.renderer.enabled && retry.collider.enabled);
		// After the pop the camera goes home and the right plant's touch object is switched back
		// on a frame later.
		Assert.True(Host.RunUntil(() => ManagerValues.viewingTree, 3f));
		Assert.Equal(new Vector3(0f, 0f, -1000f), camera.transform.position);
		Assert.Equal(300f, camera.orthographicSize);
		Host.Step();
		Assert.True(touchRight.activeSelf);
		Tap("PauseIcon");
		Assert.True(ManagerValues.gamePaused);
		Tap("PauseIcon");
		// Two samples of the hover's alpha taken 0.3 s apart differ, which shows that it pulses.
		float pulse = Alpha(hover);
		Host.Run(0.3f);
		Assert.NotEqual(pulse, Alpha(hover));

		// Once retry is tapped, the hover holds at 0.75 and the fade plane is partway in before
		// the reload.
		Tap("RetryButtonZoomedOut");
		Host.Run(0.5f);
		Assert.Equal(0.75f, Alpha(hover));
		Assert.InRange(Alpha(Find("FadePlane")), 0.01f, 0.5f);
		Assert.True(ManagerValues.deadPlantRetryFade);
		// UnityEngine.Object's equality reports a destroyed object as null, so this turns true
		// once the reload has removed the old scene's button.
		Assert.True(Host.RunUntil(() => retry == null, 2f));
		Assert.Equal("GameLevel05", Application.loadedLevelName);
		Assert.False(ManagerValues.aPlantDied);
		Assert.NotNull(GameObject.Find("Plant01Flower"));
		Assert.Empty(Host.Errors());
	}

	[Fact]
	public void TouchingAPlantPlaysItsNoteShowsItsIconAndShoosButterfliesAndAMushroomBounces()
	{
		LoadWithoutQueue("GameLevel05");
		GameObject icon = Find("Plant02SunIcon"), flower = Find("Plant02Flower"), cap = Find("MushroomCap");
		// The icon fades out on its own first, so the fade-in after the touch can be seen.
		Assert.True(Host.RunUntil(() => Alpha(icon) == 0f, 5f));
		float shooedX = 0f;
		ManagerEvents.ShooButterfliesHandler shoo = (x, y) => shooedX = x;
		ManagerEvents.onShooButterflies += shoo;
		// While the finger is down, the right plant's flower grows past 1.1 and butterflies are
		// shooed from x 150, the right plant's side.
		try { Assert.True(Touch("Plant02Touch", () => flower.transform.localScale.x > 1.1f)); }
		finally { ManagerEvents.onShooButterflies -= shoo; }
		Assert.Equal(150f, shooedX);
		Assert.Single(AudioController.GetPlayingAudioObjects("Note05"));
		Host.Run(0.2f);
		Assert.True(Alpha(icon) > 0.1f);
		Host.Run(1f);
		Assert.Equal(1f, flower.transform.localScale.x, 3);

		Vector3 scale = cap.transform.localScale;
		// A touched cap squashes: it gets over 20% wider and over 10% shorter, then settles back
		// to its exact scale within a second.
		Assert.True(Touch("MushroomCap", () => cap.transform.localScale.x > scale.x * 1.2f && cap.transform.localScale.y < scale.y * 0.9f));
		Assert.True(AudioController.IsPlaying("MushroomTouch"));
		Host.Run(1f);
		Assert.Equal(scale, cap.transform.localScale);
		Assert.Empty(Host.Errors());
	}
	#endregion

	#region Rules
	[Theory]
	[InlineData(249f, "SunFortyPercent")]
	[InlineData(250f, "SunTwentyPercent")]
	public void ShadeIsCountedOnlyWithinRangeOfTheAttachPoint(float distance, string icon)
	{
		LoadWithoutQueue("GameLevel05");
		// A wait of 0.1 s keeps the limb's light colliders on, where Place's default wait would
		// let them turn off, so the extra check below can still find them.
		BranchAttach limb = Place("Limb01", true, Find("TrunkLeft"), 0.1f);
		Assert.True(limb.lightColliders[0].activeSelf);
		// The distance is measured from x -150: at 249 the left plant goes from twenty to forty
		// percent, while at 250 the check adds nothing.
		ManagerEvents.CheckShadows(-150f + distance);
		Assert.Equal(icon, Texture(Find("Plant01SunIcon")));
	}

	[Theory]
	[InlineData(1, 0.625f, false)]
	[InlineData(2, 0.75f, false)]
	[InlineData(3, 1f, true)]
	public void EachShadeStepGrowsTheMushroomAndItsColliderTogether(int checks, float scale, bool glowing)
	{
		LoadWithoutQueue("GameLevel05");
		Place("Limb01", false, Find("TrunkRight"), 0.1f);
		// The placement itself is the first shade step, so only checks - 1 more CheckShadows calls
		// follow; for example, checks 3 makes two calls.
		for (int i = 1; i < checks; i++)
		{
			ManagerEvents.CheckShadows(100f);
			Host.Run(0.3f);
		}
		// One more 0.3 s run, the same wait each step gets, passes before measuring.
		Host.Run(0.3f);
		GameObject mushroom = Find("Mushroom");
		Assert.Equal(scale, Find("MushroomScaleMaster").transform.localScale.x, 3);
		// The collider grows with the cap, e.g. 60 × 0.75 = 45 after two steps; its width is not
		// checked once the mushroom glows.
		if (!glowing) Assert.Equal(60f * scale, mushroom.collider.bounds.size.x, 3);
		Assert.Equal(glowing, GameObject.Find("MushroomGlow") != null);
	}
	#endregion

	#region Helpers
	/// <summary>Touches the object and says whether the condition came true while the finger was
	/// down; then lifts the finger.</summary>
	static bool Touch(string name, Func<bool> condition)
	{
		// After lifting the finger, two frames pass so the release is handled before the caller
		// goes on.
		Host.TouchDown(Scenes.ScreenPoint(Find(name)));
		bool seen = Host.RunUntil(condition, 0.2f);
		Host.TouchUp();
		Host.Step(2);
		return seen;
	}

	/// <summary>Offers the piece in the first slot as ManagerBranches does, drops it with its
	/// connector over the spot and waits (by default until its light colliders are off again).</summary>
	BranchAttach Place(string prefab, bool mirrored, GameObject spot, float wait = 1f)
	{
		GameObject piece = OfferPrefab(prefab, mirrored);
		// The count is read before the drop, so the assertion proves this drop added exactly one
		// connection.
		int placed = ManagerValues.connectionsX.Length;
		Player.Drop(piece.GetComponent<BranchAttach>(), new Vector2(spot.transform.position.x, spot.transform.position.y));
		Host.Run(wait);
		Assert.Equal(placed + 1, ManagerValues.connectionsX.Length);
		return piece.GetComponent<BranchAttach>();
	}

	/// <summary>
	/// Pieces are stored by plan index, so later steps can reach connector 1 of the limb at index 0
	/// or 3.
	/// </summary>
	readonly BranchAttach[] placed = new BranchAttach[6];
	/// <summary>
	/// xUnit builds a fresh instance for each test, so this count of pieces already placed starts
	/// at zero every time.
	/// </summary>
	int shading;

	/// <summary>Grows pieces out to the left over the left plant, up to so many in all: a limb on
	/// the trunk's side shades 8 of its 10 ray columns, the two branches on its tip all 10, the limb
	/// on the trunk's top none, the two branches on that limb's tip all 10; 48 columns with the
	/// sixth, exactly its limit of 4.8.</summary>
	void ShadeLeftPlant(int pieces, float wait = 1f)
	{
		// The spots are lambdas, so placed[0] and placed[3] are read only after the earlier steps
		// have filled them.
		var plan = new Func<GameObject>[]
		{
			() => Find("TrunkLeft"), () => placed[0].connectColliders[1], () => placed[0].connectColliders[1],
			() => Find("TrunkTop"), () => placed[3].connectColliders[1], () => placed[3].connectColliders[1],
		};
		// The prefab cycles with shading % 3; for example, step 4 is Branch01 on connector 1 of
		// the limb at placed[3].
		for (; shading < pieces; shading++)
			placed[shading] = Place(new[] { "Limb01", "Branch01", "Branch02" }[shading % 3], true, plan[shading](), wait);
	}
	#endregion
}
