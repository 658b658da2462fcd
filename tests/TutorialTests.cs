/*
 * Plays the tutorial levels GameLevel01–04 and GameLevel06, checking the hints' alphas, textures,
 * positions and activity and the ManagerValues step flags while pieces are picked, dropped and
 * treats are tapped. PlaceOne drops whatever piece or treat the queue offers at Player.DropPoint,
 * then runs 1.5 s so the hints can move on; Place repeats it past treats until a branch is placed.
 * Current waits up to 3 s for a piece, Queue lists the pieces under ParentQue in ascending world
 * y, and Near asserts that a marker sits within 0.01 units of a point. The theory at the end
 * spawns each tutorial limb from ManagerBranches.tutBranches and checks that it fits exactly one
 * connection point.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The tutorials of the first trees: their hints appear, advance and go away as the
/// player scrolls, picks up and places pieces; and the points the tutorial pieces take.</summary>
public class TutorialTests : Game
{
	/// <summary>Clears what the level select clears on the way into a level (statics survive
	/// the other tests' scenes).</summary>
	public TutorialTests()
	{
		ManagerValues.tutorialBranchSelected = ManagerValues.tutorialBranchPlaced = ManagerValues.gamePaused = false;
	}

	#region Scenarios
	[Fact]
	public void FirstTreeGuidesTheLimbBranchAndStickThenTheExtensionAndTheHealthIcon()
	{
		Play("GameLevel01");
		GameObject pictures = Find("Tut01Pictures"), text = Find("Tut01Text"), rings = Find("Tut01SelectionRings");
		GameObject marker = Find("Tut01ConnectionIndicator"), middle = Find("Tut01ConnectionIndicatorMiddle");
		// Before any scroll, the pictures and selection rings stay invisible; one scroll brings
		// the pictures to half alpha and starts the rings.
		Host.Run(1f);
		Assert.Equal(0f, Alpha(pictures));
		Assert.Equal(0f, Alpha(rings));
		Scroll();
		Host.Run(1.2f);
		Assert.Equal(0.5f, Alpha(pictures), 3);
		Assert.True(Alpha(rings) > 0f);

		BranchAttach limb = Current();
		Assert.IsType<BranchAttachTut01>(limb);
		// Picking the limb changes the text and shows the marker at 0.8; dropping it on
		// TutLimbPoint finishes step one, fades the rings out and moves the marker to the branch's
		// point.
		Player.Pick(limb);
		Host.Run(1.2f);
		Assert.Equal("Tut01TextMobile02", Texture(text));
		Assert.Equal(0.8f, Alpha(marker), 3);
		Player.MoveConnector(limb, Spot(Find("TutLimbPoint")));
		Player.Release();
		Host.Run(1.5f);
		Assert.True(ManagerValues.tut01step01finished);
		Assert.True(Host.RunUntil(() => !rings.activeSelf, 3f));
		Near(Find("Tut01LimbPoint1"), marker);
		Assert.Equal("Tut01TextMobile03", Texture(text));

		// The first branch moves the marker to Tut01BranchPoint2 and the middle marker to
		// Tut01BranchPoint1; the second branch finishes the guide and hides every part of it.
		Place();
		Assert.True(ManagerValues.tut01step02finished);
		Near(Find("Tut01BranchPoint2"), marker);
		Near(Find("Tut01BranchPoint1"), middle);
		Assert.True(middle.renderer.enabled);
		Place();
		Assert.True(ManagerValues.tut01step03finished);
		Assert.False(marker.activeSelf || middle.activeSelf || pictures.activeSelf || text.activeSelf);

		// the extension: its marker and hints step with the branches added, 3 to 6
		GameObject extending = Find("Tut01ExtendingConnections"), health = Find("Tut01TreeHealth").transform.Find("Tut01TreeHealthFill").gameObject, healthText = Find("Tut01TreeText");
		Near(Find("TutExtendPoint"), extending);
		Assert.True(Find("Tut01Extending01").activeSelf);
		Assert.False(health.activeSelf);
		// This drops directly and steps only three frames, not using Place's 1.5 s run, so the
		// health fill's pulse can be caught near zero at its start.
		Player.Drop(Current(), Player.DropPoint(Current()).Value);
		Host.Step(3);
		Assert.Equal(4, ManagerValues.numBranchesAdded);
		Assert.InRange(Alpha(health), 0f, 0.05f);	// the pulse starts from nothing
		Host.Run(1.5f);
		Near(Find("Tut01ExtendLimbPoint1"), extending);
		Assert.True(Find("Tut01Extending02").activeSelf && healthText.renderer.enabled);
		Assert.InRange(Alpha(health), 0.2f, 0.4f);
		// Each further branch advances the extending hint, from 03 to 04; the fifth branch hides
		// the marker and health text and sets all three tut03 flags.
		Place();
		Assert.True(Find("Tut01Extending03").activeSelf);
		Assert.Equal("Tut01TreeTextMobile03", Texture(healthText));
		Assert.Equal(0f, Alpha(health));
		Place();
		Assert.True(Find("Tut01Extending04").activeSelf);
		Assert.False(extending.activeSelf || healthText.activeSelf);
		Assert.True(ManagerValues.tut03step01finished && ManagerValues.tut03step02finished && ManagerValues.tut03step03finished);
		Assert.Empty(Host.Errors());
	}

	[Fact]
	public void SecondTreePiecesSlideInOnceAPlantIsTouchedThenTheLimbGoesOnItsPoint()
	{
		Play("GameLevel02");
		GameObject text = Find("Tut02Text"), rings = Find("Tut02SelectionRings"), marker = Find("Tut02ConnectionIndicator"), particles = Find("Tut02PlantParticles");
		// The queued pieces wait off-screen until a plant is touched; the touch finishes step one,
		// stops the particles' emission and slides every piece in to local x 380.
		GamePieceAttach[] pieces = Queue();
		Host.Run(1f);
		Assert.All(pieces, p => Assert.True(OffScreen(p.gameObject)));
		Assert.Equal(0f, Alpha(rings));
		Tap("Plant01Touch");
		Host.Run(1.6f);
		Assert.True(ManagerValues.tut02step01finished);
		Assert.False(particles.GetComponentInChildren<ParticleSystem>().enableEmission);
		Assert.All(pieces, p => Assert.Equal(380f, p.transform.localPosition.x, 3));
		Assert.Equal("Tut02TextMobile02", Texture(text));
		Assert.Equal(0.5f, Alpha(text), 3);
		Assert.True(Alpha(rings) > 0f);

		BranchAttach limb = Current();
		Assert.IsType<BranchAttachTut02>(limb);
		// Picking the limb shows the marker at 0.8; dropping it on TutLimbPoint sets
		// tut02step03finished, hides the marker and changes the text, and the rings and particles
		// are gone within 4 s.
		Player.Pick(limb);
		Host.Run(0.6f);
		Assert.Equal(0.8f, Alpha(marker), 3);
		Player.MoveConnector(limb, Spot(Find("TutLimbPoint")));
		Player.Release();
		Host.Run(1.8f);
		Assert.True(ManagerValues.tut02step03finished);
		Assert.False(marker.activeSelf);
		Assert.Equal("Tut02TextMobile03", Texture(text));
		Assert.True(Host.RunUntil(() => !rings.activeSelf && !particles.activeSelf, 4f));
		Assert.Empty(Host.Errors());
	}

	[Fact]
	public void ThirdTreeMarksTheTutorialPointsFromTheFourthBranchOn()
	{
		Play("GameLevel03");
		GameObject marker = Find("Tut03ConnectionIndicator");
		// The marker first appears after four branches, over TutLimbPoint, while the current piece
		// is the Tut03 limb.
		for (int i = 0; i < 4; i++) Place();
		Assert.Equal(0.8f, Alpha(marker), 3);
		Near(Find("TutLimbPoint"), marker);
		Assert.True(Find("Tut03Text01").activeSelf);
		Assert.IsType<BranchAttachTut03>(Current());
		string[] points = { "Tut03LimbPoint1", "Tut03BranchPoint1" };
		// Each pass moves the marker to the next point and shows the next text; for example, i 0
		// pairs Tut03LimbPoint1 with Tut03Text02.
		for (int i = 0; i < 2; i++)
		{
			Place();
			Near(Find(points[i]), marker);
			Assert.True(Find("Tut03Text0" + (i + 2)).activeSelf);
		}
		// The seventh branch hides the marker and sets the three step flags; the eighth hides the
		// last text and clears the backdrop's alpha.
		Place();
		Assert.False(marker.activeSelf);
		GameObject last = Find("Tut03Text04");
		Assert.True(ManagerValues.tut03step01finished && ManagerValues.tut03step02finished && ManagerValues.tut03step03finished);
		Place();
		Assert.False(last.activeSelf);
		Assert.Equal(0f, Alpha(Find("Tut03TextBackdrop")));
		Assert.Empty(Host.Errors());
	}

	[Fact]
	public void TutorialMushroomGrowsWithShadeUntilItActivatesAndItsCaptionsStepWithTheBranches()
	{
		Play("GameLevel04");
		GameObject cap = Find("TutMushroomScaleMaster"), glow = Find("TutMushroom").transform.Find("TutMushroomGlow").gameObject, picture = Find("TutMushroomInstructions"), text = Find("TutMushroomText");
		// NaN never equals 0, so the check below passes only if the activation event actually
		// fired with 0.
		float activatedAt = float.NaN;
		ManagerEvents.MushroomActivatedHandler activated = x => activatedAt = x;
		ManagerEvents.onMushroomActivated += activated;
		// The tutorial cap grows in steps of 0.125: from 0.75 to 0.875 to 1, and it glows only at
		// 1.
		Assert.Equal(0.75f, cap.transform.localScale.x, 3);
		Assert.False(glow.activeSelf);
		Place();
		Assert.Equal(0.875f, cap.transform.localScale.x, 3);
		Assert.False(glow.activeSelf);
		Place();
		ManagerEvents.onMushroomActivated -= activated;
		Assert.Equal(1f, cap.transform.localScale.x, 3);
		Assert.True(glow.activeSelf);
		Assert.Equal(0f, activatedAt);

		// The captions follow the branch count: the third branch disables the text's renderer, the
		// fourth shows it at half alpha, and the fifth switches to the second text with the
		// picture at half alpha.
		Place();
		Assert.False(text.renderer.enabled);
		Place();
		Assert.Equal(0.5f, Alpha(text), 3);
		Assert.False(picture.renderer.enabled);
		Place();
		Host.Run(0.5f);
		Assert.Equal("TutMushroomTextMobile02", Texture(text));
		Assert.True(picture.renderer.enabled);
		Assert.Equal(0.5f, Alpha(picture), 3);
		Assert.Empty(Host.Errors());
	}

	[Fact]
	public void WildlifeTutorialShowsItsHintsInTurnAsTreatsArePlacedAndTheBirdIsTouched()
	{
		Play("GameLevel06");
		GameObject placement = Find("TreatMessagesPlacement"), touchBird = Find("TreatMessagesTouchBird"), reacts = Find("TreatMessagesWildlifeReacts");
		GameObject collectAll = Find("TreatMessagesCollectAll"), birdPlacement = Find("TreatMessageBirdPlacement"), birdTouchBird = Find("TreatMessageBirdTouchBird");
		GameObject butterflyHint = Find("TreatMessageBirdButterfly"), levels = Find("TreatMessageBirdLevels"), backdrop = Find("TreatMessagesBackdrop"), birdBackdrop = Find("TreatMessageBirdBackdrop");
		Assert.Equal("TreatPlacement02", Texture(placement));
		GamePieceAttach[] queue = Queue();
		// The bird treat comes first and the butterfly treat third; every piece after the first
		// waits off-screen.
		Assert.IsType<TreatBirdAttach>(queue[0]);
		Assert.IsType<TreatButterflyAttach>(queue[2]);
		Assert.All(queue.Skip(1), p => Assert.True(OffScreen(p.gameObject)));

		// Placing the bird treat swaps the placement hints for the touch-bird hints, and the next
		// piece stays off-screen until the bird is touched.
		PlaceOne();
		Assert.False(placement.activeSelf || birdPlacement.activeSelf);
		Assert.Equal(0.5f, Alpha(touchBird), 3);
		Assert.Equal(0.5f, Alpha(birdTouchBird), 3);
		Assert.True(OffScreen(Player.CurrentPiece().gameObject));
		// Taps the bird treat just placed; this clears showTut06, shows the reacts hint and slides
		// the other pieces in to x 380.
		Host.Tap(Scenes.ScreenPoint(queue[0].gameObject));
		Host.Run(2f);
		Assert.False(ManagerValues.showTut06);
		Assert.False(touchBird.activeSelf || birdTouchBird.activeSelf);
		Assert.Equal(0.5f, Alpha(reacts), 3);
		Assert.All(queue.Skip(1), p => Assert.Equal(380f, p.transform.localPosition.x, 3));

		// The next piece brings up the collect-all and butterfly hints; placing the butterfly
		// treat swaps them for the levels hint, and the last placement hides that too.
		PlaceOne();
		Assert.False(reacts.activeSelf);
		Assert.Equal(0.5f, Alpha(collectAll), 3);
		Assert.Equal(0.5f, Alpha(butterflyHint), 3);
		Assert.IsType<TreatButterflyAttach>(PlaceOne());
		Assert.False(collectAll.activeSelf || backdrop.activeSelf || butterflyHint.activeSelf);
		Assert.Equal(0.5f, Alpha(levels), 3);
		PlaceOne();
		Assert.False(levels.activeSelf || birdBackdrop.activeSelf);
		Assert.Empty(Host.Errors());
	}

	[Fact]
	public void ScrollHintSlidesUntilTheFirstScrollThenFadesAndThePiecesSlideIn()
	{
		Play("GameLevel01");
		GameObject hint = Find("Tut05Picture"), text = Find("Tut05Text");
		// Until the first scroll, the hint slides to the left and the pieces wait off-screen.
		float x = hint.transform.position.x;
		Host.Run(0.5f);
		Assert.True(hint.transform.position.x < x);
		GamePieceAttach[] pieces = Queue();
		Assert.All(pieces, p => Assert.True(OffScreen(p.gameObject)));
		// After the scroll the hint and its text fade together; within 1.3 s both are inactive,
		// the pieces are at x 380 and showTut05 is cleared.
		Scroll();
		Host.Run(0.5f);
		Assert.InRange(Alpha(hint), 0.1f, 0.4f);
		Assert.Equal(Alpha(hint), Alpha(text));
		Host.Run(0.8f);
		Assert.False(hint.activeSelf || text.activeSelf);
		Assert.All(pieces, p => Assert.Equal(380f, p.transform.localPosition.x, 3));
		Assert.False(ManagerValues.showTut05);
		Assert.Empty(Host.Errors());
	}
	#endregion

	#region Tutorial pieces
	[Theory]
	[InlineData("GameLevel01", 0, "TutLimbPoint")]		// Tut01: 490
	[InlineData("GameLevel01", 3, "TutExtendPoint")]	// Tut01Extend: 500
	[InlineData("GameLevel02", 0, "TutLimbPoint")]		// Tut02: 929
	[InlineData("GameLevel03", 4, "TutLimbPoint")]		// Tut03: 490
	public void ATutorialLimbFitsOnlyThePointWithItsId(string level, int member, string point)
	{
		Play(level);
		var queue = Object.FindObjectOfType<ManagerBranches>();
		// The limb is spawned at the queue's first position and given slot 1, then one frame
		// passes before the fit is checked.
		var piece = (GameObject)Object.Instantiate(queue.tutBranches[member], ManagerBranches.quePosition1, Quaternion.identity);
		piece.SendMessage("SetQuePosition", 1);
		Host.Step();
		var limb = piece.GetComponent<BranchAttach>();
		// Only ConnectionColliders on the connect layer are tried; Assert.Single then fails if the
		// limb fits none of them or more than one.
		ConnectionColliders[] fitting = Object.FindObjectsOfType(typeof(ConnectionColliders)).Cast<ConnectionColliders>()
			.Where(c => c.gameObject.layer == Scenes.ConnectLayer && Player.Fits(limb, Spot(c.gameObject))).ToArray();
		Assert.Equal(point, Assert.Single(fitting).name);
	}
	#endregion

	#region Helpers
	/// <summary>Drags the bare ground a little, as a player looking around.</summary>
	static void Scroll()
	{
		// The same ground point and 50-pixel drag to the left that counts as the player's first
		// scroll.
		Vector2 ground = new Vector2(150f, 520f);
		Host.Drag(ground, ground - new Vector2(50f, 0f));
	}

	static BranchAttach Current()
	{
		Host.RunUntil(() => Player.CurrentPiece() != null, 3f);
		return Player.CurrentPiece();
	}

	/// <summary>Places the current piece (a treat that comes first too) where it fits, lowest
	/// first, and lets the hints move on.</summary>
	static void Place()
	{
		// Treats are placed and the loop continues; it stops after the first piece that is not a
		// TreatAttach.
		while (PlaceOne() is TreatAttach) { }
	}

	/// <summary>Places the current piece or treat where it fits and lets the hints move on.</summary>
	static GamePieceAttach PlaceOne()
	{
		Host.RunUntil(() => Player.CurrentPieceOrTreat() != null, 3f);
		GamePieceAttach piece = Player.CurrentPieceOrTreat();
		Player.Drop(piece, Player.DropPoint(piece).Value);
		Host.Run(1.5f);
		return piece;
	}

	/// <summary>
	/// Only the right edge is tested, because waiting pieces sit past it.
	/// </summary>
	static bool OffScreen(GameObject go) { return Scenes.ScreenPoint(go).x > Screen.width; }

	/// <summary>
	/// Drops z, so points and markers at different depths still compare.
	/// </summary>
	static Vector2 Spot(GameObject go) { return new Vector2(go.transform.position.x, go.transform.position.y); }

	/// <summary>The marker is over the point.</summary>
	static void Near(GameObject point, GameObject marker) { Assert.True((Spot(point) - Spot(marker)).magnitude < 0.01f, point.name + " " + Spot(point) + " != " + Spot(marker)); }

	/// <summary>The pieces (and treats) waiting in the queue, first slot first.</summary>
	static GamePieceAttach[] Queue()
	{
		// The pieces are ordered by ascending world y, so the lowest piece comes first.
		return Object.FindObjectsOfType(typeof(GamePieceAttach)).Cast<GamePieceAttach>()
			.Where(p => p.transform.parent.name == "ParentQue").OrderBy(p => p.transform.position.y).ToArray();
	}
	#endregion
}
