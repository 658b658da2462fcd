/*
 * Tests of level ambience: background fades, flowers and petals, the path sparkles, touch
 * sparkles, the wand, layout on a larger screen, and the debug scenes. Each test loads or plays a
 * scene, drives frames and input through Host, and then checks alpha, activeSelf, positions,
 * particle isPlaying and emissionRate, and the lines in Debug.lines. RunLong and RunLongUntil
 * switch Host.frameTime to 0.25 s for the fades that take minutes, and put the old value back
 * afterwards. Current waits for the piece the player can pick up, which the flower and sparkle
 * tests then drop or touch.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Level ambience (time of day, flowers and petals, touch sparkles, the wand), screen
/// fitting and the debug aids.</summary>
public class AmbienceTests : Game
{
	/// <summary>Runs game time in long frames, for the minutes-long fades.</summary>
	static void RunLong(float seconds)
	{
		// Host.frameTime is shared by every later run. It is restored in finally, so an exception
		// inside Run cannot leave the long frames in place. At 0.25 s, 134 s of game time takes
		// 536 frames.
		float frame = Host.frameTime;
		Host.frameTime = 0.25f;
		try { Host.Run(seconds); }
		finally { Host.frameTime = frame; }
	}

	/// <summary>Runs long frames until the condition holds or the time is up; says whether it held.</summary>
	static bool RunLongUntil(System.Func<bool> condition, float maxSeconds)
	{
		float frame = Host.frameTime;
		Host.frameTime = 0.25f;
		try { return Host.RunUntil(condition, maxSeconds); }
		finally { Host.frameTime = frame; }
	}

	/// <summary>The piece that can be picked up now.</summary>
	static BranchAttach Current()
	{
		// Waits at most 2 s; if no piece appears it returns null, and the test fails where the
		// piece is used.
		Host.RunUntil(() => Player.CurrentPiece() != null, 2f);
		return Player.CurrentPiece();
	}

	#region Time of day
	[Fact]
	public void SkyFadesFromDawnToDayToDuskAndFollowsCameraAndTilt()
	{
		Load("GameLevel04");
		GameObject dawn = Find("BackgroundDawn"), day = Find("BackgroundDay"), dusk = Find("BackgroundDusk");
		Assert.Equal(0f, Alpha(day));
		// At 134 s the day sky is part way through fading in, and the dawn sky is still active.
		RunLong(134f);
		Assert.InRange(Alpha(day), 0.01f, 0.49f);
		Assert.True(dawn.activeSelf);
		// By 146 s the day sky has reached 0.5 and the dawn sky has been switched off, while dusk
		// has not yet started.
		RunLong(12f);
		Assert.Equal(0.5f, Alpha(day), 3);
		Assert.False(dawn.activeSelf);
		Assert.Equal(0f, Alpha(dusk));
		// At 290 s in all, dusk has reached 0.5 and day is switched off.
		RunLong(144f);
		Assert.Equal(0.5f, Alpha(dusk), 3);
		Assert.False(day.activeSelf);

		// With the camera at x 100 and the tilt at (0.5, 0, -0.2), 20 frames later the backgrounds
		// sit at x -4.5, which is 4.5% of 100 with its sign flipped. The tilt layer sits at (-15,
		// -6), which is -30·0.5 and 30·-0.2.
		Camera.main.transform.position = new Vector3(100f, 0f, -1000f);
		Host.SetAcceleration(new Vector3(0.5f, 0f, -0.2f));
		Host.Step(20);
		Assert.Equal(-4.5f, Find("Backgrounds").transform.localPosition.x, 3);
		Vector3 tilt = Find("BackgroundTilt").transform.localPosition;
		Assert.Equal(-15f, tilt.x, 3);
		Assert.Equal(-6f, tilt.y, 3);
		Assert.Empty(Host.Errors());
	}

	[Theory]
	[InlineData("GameLevel01", "Dawn", "")]
	[InlineData("GameLevel03", "Dawn Day", "Day")]
	[InlineData("GameLevel34", "Dusk", "")]
	[InlineData("GameLevel20", "Dawn Day Dusk", "Day Dusk")]
	public void LevelNameChoosesTheBackgroundsAndWhichFadeIn(string level, string shown, string fadingIn)
	{
		Load(level);
		string[] all = { "Dawn", "Day", "Dusk" };
		// Lists, in dawn, day, dusk order, the backgrounds the level kept; the others are absent
		// from the scene.
		Assert.Equal(shown, string.Join(" ", all.Where(n => GameObject.Find("Background" + n) != null)));
		// Among those, the ones starting at alpha 0 are the ones that fade in later. For example,
		// level 3 shows Dawn and Day and only Day starts at 0.
		Assert.Equal(fadingIn, string.Join(" ", shown.Split(' ').Where(n => Alpha(Find("Background" + n)) == 0f)));
	}
	#endregion

	#region Flowers and petals
	[Fact]
	public void PlacedPieceShowsItsFlowersAndDropsPetalsThatFallLieFadeAndReturnToThePool()
	{
		Play("GameLevel19");
		BranchAttach piece = Current();
		GameObject flower = piece.visualsTier1[0];
		Vector2[] uv = flower.GetComponent<MeshFilter>().mesh.uv;
		// The flower's texture coordinates span 0.25 in x, a quarter of the texture's width.
		Assert.Equal(0.25f, uv.Max(u => u.x) - uv.Min(u => u.x), 3);
		int perches = ManagerValues.butterflyPerchesArrayLength;
		// Dropping the piece where it fits adds three butterfly perches.
		Player.Drop(piece, Player.DropPoint(piece).Value);
		Assert.Equal(perches + 3, ManagerValues.butterflyPerchesArrayLength);

		TreeFlowerPetal prefab = flower.transform.parent.GetComponent<TreeFlowerAndPetals>().petalPrefab;
		// Waits up to 20.5 s until the pool count for the petal prefab is above zero.
		Assert.True(RunLongUntil(() => ObjectPoolExtensions.Count(prefab) > 0, 20.5f));
		TreeFlowerPetal petal = (TreeFlowerPetal)Object.FindObjectOfType(typeof(TreeFlowerPetal));
		// The first spawn point is kept so that a later spawn from the other flower can be told
		// apart.
		Vector3 firstSpawn = petal.transform.position;
		RunLong(1f);
		Assert.StartsWith("Petals02blueAtlasLowRes", petal.visual.renderer.material.name);
		Assert.Equal(0.5f, Alpha(petal.visual), 3);
		// About 20 s after it appeared, the petal has reached the ground and lies still.
		RunLong(19f);
		AssertLying(petal.transform);

		// The petal is deactivated within 60 s, at which point it is fully faded, and it is active
		// again within 90 s.
		Assert.True(RunLongUntil(() => !petal.gameObject.activeSelf, 60f));
		Assert.Equal(0f, Alpha(petal.visual), 3);
		Assert.True(RunLongUntil(() => petal.gameObject.activeSelf, 90f));
		// Spawned again by either of the piece's flowers, it falls from where that one let it go;
		// followed until the other flower has spawned it.
		for (int fall = 2; ; fall++)
		{
			Vector3 spawned = petal.transform.position;
			Host.Step();
			// Within one frame of a spawn the petal moves less than 2 units, so it starts from
			// where it was let go. Each pass waits for another despawn and respawn, and the test
			// fails after the eighth.
			Assert.True((spawned - petal.transform.position).magnitude < 2f);
			if ((spawned - firstSpawn).magnitude > 1f) break;
			Assert.True(fall < 8, "the other flower never spawned the petal");
			Assert.True(RunLongUntil(() => !petal.gameObject.activeSelf, 100f));
			Assert.True(RunLongUntil(() => petal.gameObject.activeSelf, 150f));
		}
		Assert.Empty(Host.Errors());
	}

	[Fact]
	public void OlderFlowersDropPetalsThatFallLieAndAreDestroyed()
	{
		Play("GameLevel19");
		BranchAttach piece = Current();
		Player.Drop(piece, Player.DropPoint(piece).Value);
		PetalPath petal = null;
		// An older flower makes a PetalPath within 31 s. Its local scale undoes
		// treeFlowerVisualScale: a visual scale of 2 would give 0.5.
		Assert.True(RunLongUntil(() => (petal = (PetalPath)Object.FindObjectOfType(typeof(PetalPath))) != null, 31f));
		Assert.Equal(1f / ManagerValues.treeFlowerVisualScale, petal.transform.localScale.x, 3);
		RunLong(20f);
		AssertLying(petal.transform);
		// Within 0.66·180 = 118.8 s the petal is destroyed, after which it compares equal to null.
		Assert.True(RunLongUntil(() => petal == null, 0.66f * 180f));
		Assert.Empty(Host.Errors());
	}

	/// <summary>The petal has come down to the ground (275 px below the centre, give or take 8)
	/// and lies still.</summary>
	static void AssertLying(Transform petal)
	{
		Vector3 position = petal.position;
		// -267 is the 275 below the centre minus the 8 allowed.
		Assert.True(position.y <= -267f);
		RunLong(5f);
		// After 5 more seconds the position must be exactly the same, so the petal has not moved
		// at all.
		Assert.Equal(position, petal.position);
	}

	[Theory]
	[InlineData("GameLevel11", false, false, null)]
	[InlineData("GameLevel07", true, false, "TreeFlowers01pinkAtlasLowRes")]
	[InlineData("GameLevel19", true, true, "TreeFlowers02blueAtlasLowRes")]
	public void LevelChoosesItsTreeFlowers(string level, bool tier1, bool tier2, string material)
	{
		Play(level);
		BranchAttach piece = Current();
		Assert.Equal(tier1, piece.treeFlowersTier1.activeSelf);
		Assert.Equal(tier2, piece.treeFlowersTier2.activeSelf);
		// The material is checked only for levels that show the first tier.
		if (tier1) Assert.StartsWith(material, piece.visualsTier1[1].renderer.material.name);
	}

	[Fact]
	public void FinishedTreeSendsTheSparklesAlongThePath()
	{
		Load("GameLevel11");
		GameObject mover = Find("SparklePath");
		ParticleSystem sparkles = mover.GetComponentInChildren<ParticleSystem>();
		Vector3 end = Find("SparklePathPoint5").transform.position;
		Host.Run(1f);
		// Before the tree is finished the sparkles are off and the mover waits at the first path
		// point.
		Assert.False(sparkles.isPlaying);
		Assert.Equal(Find("SparklePathPoint1").transform.position, mover.transform.position);

		// After the tree is finished, the sparkles play for the first 2 s while the mover is
		// between y 0 and 200. By 4.2 s they have stopped within 5 units of the last point.
		ManagerEvents.TreeFinished();
		Host.Run(2f);
		Assert.True(sparkles.isPlaying);
		Assert.InRange(mover.transform.position.y, 0f, 200f);
		Host.Run(2.2f);
		Assert.False(sparkles.isPlaying);
		Assert.True((mover.transform.position - end).magnitude < 5f);
		// A second TreeFinished does not start the path again.
		ManagerEvents.TreeFinished();
		Host.Step(2);
		Assert.False(sparkles.isPlaying);
		Assert.Empty(Host.Errors());
	}
	#endregion

	#region Touch sparkles
	[Fact]
	public void EachFingerHasASparkleFollowingItFasterWhenDraggedFaster()
	{
		Load("GameLevel11");
		Host.Run(0.3f);
		// There is one sparkle system per finger, in finger order.
		ParticleSystem[] sparkles = Find("ManagerMobileParticles").GetComponentsInChildren<ParticleSystem>();
		Host.TouchDown(new Vector2(300f, 200f));
		Host.TouchDown(new Vector2(700f, 400f), 1);
		Host.Step();
		Assert.True(sparkles[0].isPlaying && sparkles[1].isPlaying);
		// Screen (300, 200) becomes world (-180, -100): the screen centre (480, 300) is
		// subtracted, with the camera still at the origin.
		Assert.Equal(new Vector2(-180f, -100f), (Vector2)sparkles[0].transform.position);

		Host.TouchMove(new Vector2(340f, 200f));
		Host.TouchMove(new Vector2(710f, 400f), 1);
		Host.Step();
		// The first finger drags the ground, and the camera with it; each sparkle stays under its finger.
		float camera = Camera.main.transform.position.x;
		Assert.Equal(340f - 480f + camera, sparkles[0].transform.position.x, 3);
		Assert.Equal(710f - 480f + camera, sparkles[1].transform.position.x, 3);
		// The rate follows how far the sparkle moved in the world in a 60th of a second, of the
		// 7000 px/s that give the top rate.
		Assert.Equal(10f + 350f * Mathf.Abs(40f + camera) * 60f / 7000f, sparkles[0].emissionRate, 1);
		// With the camera still, the first finger's 40 px would give 10 + 350·40·60/7000 = 130,
		// and the second finger's 10 px would give 40.
		Assert.Equal(10f + 350f * Mathf.Abs(10f + camera) * 60f / 7000f, sparkles[1].emissionRate, 1);

		// Lifting finger 0 stops only its own sparkle; cancelling finger 1 stops the other.
		Host.TouchUp();
		Host.Step();
		Assert.False(sparkles[0].isPlaying);
		Assert.True(sparkles[1].isPlaying);
		Host.TouchCancel(1);
		Host.Step();
		Assert.False(sparkles[1].isPlaying);
		Assert.Empty(Host.Errors());
	}

	[Theory]
	[InlineData("soon")]	// in the first 0.2 s of the level
	[InlineData("paused")]
	[InlineData("plant died")]
	[InlineData("current piece")]
	public void ATouchStartsNoSparkleWhenItMayNot(string touch)
	{
		Play("GameLevel11");
		// The soon case skips the wait, so its touch falls inside the first 0.2 s.
		if (touch != "soon") Host.Run(0.3f);
		// The current-piece case touches the piece's own screen point.
		Vector2 point = touch == "current piece" ? Scenes.ScreenPoint(Current().gameObject) : new Vector2(300f, 450f);
		ManagerValues.gamePaused = touch == "paused";
		ManagerValues.aPlantDied = touch == "plant died";
		// gamePaused is put back in finally, so a failing assert does not leave the game paused.
		try
		{
			Host.TouchDown(point);
			Host.Step();
			Assert.False(Find("ManagerMobileParticles").GetComponentsInChildren<ParticleSystem>()[0].isPlaying);
		}
		finally { ManagerValues.gamePaused = false; }
	}

	[Fact]
	public void WandFollowsThePointerHidesAndShiftsItsParticles()
	{
		Load("GameLevel11");
		GameObject wand = Find("Wand");
		ParticleSystem particles = wand.GetComponentInChildren<ParticleSystem>();
		// Two frames after the mouse moves to (600, 400), the cursor is hidden and the wand is at
		// (136, 65).
		Host.SetMouse(new Vector3(600f, 400f, 0f), false);
		Host.Step(2);
		Assert.False(Screen.showCursor);
		Assert.Equal(new Vector2(136f, 65f), (Vector2)wand.transform.position);

		// While hideWand is set the wand's renderer goes off within 0.5 s. Once it is cleared the
		// wand is shown again and has faded back to 0.5 within 0.6 s.
		ManagerValues.hideWand = true;
		Host.Run(0.5f);
		Assert.False(wand.renderer.enabled);
		ManagerValues.hideWand = false;
		Host.Run(0.6f);
		Assert.True(wand.renderer.enabled);
		Assert.Equal(0.5f, Alpha(wand), 3);

		// A shift of 50 in x takes the particles to x 170 within 0.4 s. ReturnParticles brings
		// them back to the wand's x within 0.3 s.
		ManagerEvents.ShiftParticles(new Vector3(50f, 0f, 0f), 0f);
		Host.Run(0.4f);
		Assert.Equal(170f, particles.transform.position.x, 3);
		ManagerEvents.ReturnParticles();
		Host.Run(0.3f);
		Assert.Equal(wand.transform.position.x, particles.transform.position.x, 3);

		Assert.True(particles.isPlaying);
		// Zooming in at the door stops the wand's particles within one frame.
		ManagerValues.zoomInDoor = true;
		Host.Step();
		Assert.False(particles.isPlaying);
		Assert.Empty(Host.Errors());
	}
	#endregion

	#region Screen fitting
	[Fact]
	public void ObjectsFitALargerScreen()
	{
		Host.SetScreenSize(1200, 750);
		// The French system language is picked up by the main menu and stored in
		// ManagerLanguages.language.
		Host.SetSystemLanguage(SystemLanguage.French);
		Load("MainMenu");
		Assert.Equal("French", ManagerLanguages.language);

		Load("GameLevel11");
		// On a 1200 by 750 screen, 1.25 times 960 by 600, the day backdrop is scaled to 1200. The
		// path point sits at (-150, 0, -260) with its renderer hidden, and the wand is scaled by
		// 1.25·1.35 in x and y.
		Assert.Equal(Vector3.one * 1200f, Find("BackgroundDay").transform.localScale);
		GameObject point = Find("SparklePathPoint2");
		Assert.Equal(new Vector3(-150f, 0f, -260f), point.transform.position);
		Assert.False(point.renderer.enabled);
		Assert.Equal(new Vector3(1.25f * 1.35f, 1.25f * 1.35f, 1.35f), Find("Wand").transform.localScale);

		Host.Step();
		// In the corner, 20 px and the mobile spacing in from the edges, 1.35 times as large.
		Transform next = Find("ButtonNextTree").transform;
		// 600 and 375 are half the screen. The expected point is 600-25-5-101.25 = 468.75 across
		// and -375+25+6.25+54 = -289.75 up.
		Assert.Equal(new Vector2(600f - 25f - 5f - 75f * 1.35f, -375f + 25f + 6.25f + 40f * 1.35f), (Vector2)next.position);
		Assert.Equal(1.35f, next.localScale.x, 3);

		GameObject mover = Find("SparklePath");
		Host.Run(1f);
		// After 1 s the path mover is turned to 10° about z, and the TurnMeOffPlease message hides
		// its renderer.
		Assert.Equal(10f, mover.transform.eulerAngles.z, 0);
		mover.SendMessage("TurnMeOffPlease");
		Assert.False(mover.renderer.enabled);
		Assert.Empty(Host.Errors());
	}
	#endregion

	#region Debug aids
	[Fact]
	public void DebugAidsCountFireLogAndDraw()
	{
		Load("PhysicsDebug");
		Host.Step();
		GUIText counter = Find("PhysicsCounter").guiText;
		// After one frame the counter reports the three physics objects, and Bouncer2 moves at
		// speed 10.
		Assert.Equal("3 physics objects in the scene", counter.text);
		Assert.Equal(10f, Find("Bouncer2").rigidbody.velocity.magnitude, 3);

		// A click at (20, 20) adds nothing. A click at the screen centre (480, 300) spawns one
		// Ball(Clone) moving at 275 along z.
		Click(new Vector3(20f, 20f, 0f));
		Assert.Equal("3 physics objects in the scene", counter.text);
		Click(new Vector3(480f, 300f, 0f));
		Assert.Equal("4 physics objects in the scene", counter.text);
		Rigidbody ball = Find("Ball(Clone)").rigidbody;
		Assert.Equal(new Vector3(0f, 0f, 275f), ball.velocity);
		// The first ball is renamed so that the next Find gets the ball from the second click.
		ball.name = "FirstBall";
		Click(new Vector3(600f, 380f, 0f));
		Host.Step(5);
		// Five frames later the second ball still projects onto the clicked point (600, 380), to
		// two decimal places.
		Vector3 seen = Camera.main.WorldToScreenPoint(Find("Ball(Clone)").transform.position);
		Assert.Equal(600f, seen.x, 2);
		Assert.Equal(380f, seen.y, 2);

		Tap("ButtonB");
		Load("PhysicsDebug");
		Tap("ButtonA");
		// Debug.lines keeps the line logged before the reload, so the two taps appear in order,
		// ButtonB then ButtonA.
		Assert.Equal(new[] { "ButtonB", "ButtonA" }, Debug.lines.Where(l => l.StartsWith("Button")));

		Load("GameLevel11");
		// The gizmo pass records a wire sphere of radius 20 at the third path point.
		Host.DrawGizmos();
		Assert.Contains(new System.Collections.Generic.KeyValuePair<Vector3, float>(Find("SparklePathPoint3").transform.position, 20f), Gizmos.wireSpheres);

		// Levels 2 and 7 are marked and saved. The Levels scene then reads them back and logs them
		// in index order.
		ManagerLevels.completedLevels = new bool[35];
		ManagerLevels.completedLevels[2] = ManagerLevels.completedLevels[7] = true;
		ManagerLevels.Save();
		Load("Levels");
		Find("ManagerLevels").SendMessage("TestLevelRetrieval");
		Assert.Equal(new[] { "completed level = 2", "completed level = 7" }, Debug.lines.Where(l => l.StartsWith("completed")));
		Assert.Empty(Host.Errors());
	}

	/// <summary>Presses and releases the left mouse button at a screen point.</summary>
	static void Click(Vector3 position)
	{
		// The press and the release each get a frame of their own.
		Host.SetMouse(position, true);
		Host.Step();
		Host.SetMouse(position, false);
		Host.Step();
	}
	#endregion
}
