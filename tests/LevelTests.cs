/*
 * Tests play whole levels through the Game base and check the rules by which pieces attach.
 * Scenario tests call Play and FinishTree. Attach-rule tests call LoadWithoutQueue, which destroys
 * the level's queue object, and then place chosen prefabs with Offer, so every drop is controlled.
 * Drop counts a drop as attached when ManagerValues.connectionsX has grown 0.1 seconds later, and
 * a refused drop shows as the "Slidewhistle" sound. Queue collects the pieces parented to
 * "ParentQue", and Current waits for the piece that can be played.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Playing a level: building the tree from the queue, finishing it, the next tree; and
/// the attach rules the pieces follow.</summary>
public class LevelTests : Game
{
	#region Scenarios
	[Fact]
	public void PiecesFromTheQueueBuildTheTreeUntilItIsFinishedAndSaved()
	{
		Play("GameLevel03");
		GameObject mask = Find("TreeHealthMask");
		// The mask's height is read before any drop, so the first drop can be shown to raise it.
		float maskY = mask.transform.localPosition.y;
		// Queue sorts by y, so queue[0] is the lowest slot, and the test expects that piece to be
		// the one in play.
		BranchAttach[] queue = Queue();
		Assert.Equal(4, queue.Length);
		BranchAttach first = Current();
		Assert.Same(queue[0], first);

		// DropPoint returns a nullable spot; if there is none, .Value throws and the test fails.
		Player.Drop(first, Player.DropPoint(first).Value);
		Host.Run(0.9f);
		Assert.Equal(first.numLeaves, ManagerValues.leafCount);
		Assert.True(mask.transform.localPosition.y > maskY);
		BranchAttach[] slid = Queue();
		// After a drop, the other three pieces each move up one slot in order, and a piece that
		// was not among the first four fills the last slot.
		Assert.Equal(queue.Skip(1), slid.Take(3));
		Assert.DoesNotContain(slid[3], queue);
		Assert.Same(queue[1], Current());

		// The piece is expected not to fit at this point: the whistle plays, the piece returns to
		// be current again, and only the first connection is recorded.
		Player.Drop(queue[1], new Vector2(-400f, 250f));
		Assert.True(AudioController.IsPlaying("Slidewhistle"));
		Assert.True(Host.RunUntil(() => Current() == queue[1], 2f));
		Assert.Single(ManagerValues.connectionsX);

		FinishTree();
		// completedLevels is indexed by the level's number, so GameLevel03 sets entry 3.
		Assert.True(ManagerLevels.completedLevels[3]);
		Assert.True(File.Exists(Path.Combine(dataFolder, "levelInfo.dat")));
		// About 1.5 seconds after the tree is finished, the queue is empty and TreeHealth has been
		// removed.
		Host.Run(1.5f);
		Assert.Empty(Queue());
		Assert.Null(GameObject.Find("TreeHealth"));
		Assert.Empty(Host.Errors());
	}

	/// <summary>
	/// The second row shows that the next-tree button on the last level loads GameLevel34 itself.
	/// </summary>
	[Theory]
	[InlineData("GameLevel33", "GameLevel34")]
	[InlineData("GameLevel34", "GameLevel34")]
	public void NextTreeFadesInAfterTheTreeAndLoadsTheNextLevel(string level, string next)
	{
		Play(level);
		GameObject button = Find("ButtonNextTree");
		Assert.False(button.renderer.enabled);
		FinishTree();
		Assert.True(Host.RunUntil(() => button.collider.enabled, 2f));
		// After the fade-in, two samples taken 0.3 seconds apart must differ, so the button is
		// still animating, and its alpha must stay between 0.43 and 0.5.
		Host.Run(1.5f);
		float alpha = Alpha(button);
		Host.Run(0.3f);
		Assert.NotEqual(alpha, Alpha(button));
		Assert.InRange(Alpha(button), 0.43f, 0.5f);

		Tap("ButtonNextTree");
		// The tap starts the FadePlane fade, so its alpha is caught partway just afterwards.
		Assert.InRange(Alpha(Find("FadePlane")), 0.01f, 0.49f);
		// Unity's overloaded == makes a destroyed object equal null, so this waits until the new
		// scene has replaced the old one.
		Assert.True(Host.RunUntil(() => button == null, 2f));
		Assert.Equal(next, Application.loadedLevelName);
		Assert.Equal(next, ManagerValues.currentLevel);
		Assert.Empty(Host.Errors());
	}
	#endregion

	#region Attach rules
	/// <summary>
	/// Each row gives the prefab, whether it is mirrored, where its connector is dropped in
	/// GameLevel05, and whether it attaches.
	/// </summary>
	[Theory]
	[InlineData("Limb01", false, 25f, -170f, true)]		// Tree: grows out of the side
	[InlineData("Limb01", true, 25f, -170f, false)]		// Tree: a mirrored limb would grow into the trunk
	[InlineData("Limb01", true, -25f, -170f, true)]
	[InlineData("Stick01", false, 25f, -135f, true)]	// TreeOverlap takes a stick
	[InlineData("Limb01", false, 25f, -135f, false)]	// but is too small for a limb, and nothing is beneath
	[InlineData("Limb01", false, 25f, -155f, true)]		// where it covers the side, the second ray finds the side
	[InlineData("Limb01", true, 25f, -155f, false)]
	public void APieceOverTheTrunk(string piece, bool mirrored, float x, float y, bool attached)
	{
		LoadWithoutQueue("GameLevel05");
		Assert.Equal(attached, Drop(Offer(piece, mirrored), new Vector2(x, y)));
		// Attaching and the whistle always go opposite ways: a refused piece is sent home with the
		// sound.
		Assert.Equal(!attached, AudioController.IsPlaying("Slidewhistle"));
	}

	[Theory]
	[InlineData("Branch01", false, "ConnectBody", true)]	// across the body
	[InlineData("Branch02", false, "ConnectBody", false)]	// along the body
	[InlineData("Branch02", true, "ConnectBody", true)]
	[InlineData("Limb02", false, "ConnectBody", false)]		// too large
	[InlineData("Branch01", true, "ConnectEnd", true)]
	[InlineData("Limb02", false, "ConnectEnd", false)]
	public void APieceOverAPlacedLimb(string piece, bool mirrored, string target, bool attached)
	{
		LoadWithoutQueue("GameLevel05");
		BranchAttach limb = Offer("Limb01", false);
		Assert.True(Drop(limb, Spot(Find("TrunkTop"))));
		// Once the limb is attached at TrunkTop, its connector sits at (0, -80).
		Near(new Vector2(0f, -80f), Player.Connector(limb));

		// target names which collider of the placed limb the next piece is dropped on: its body or
		// its end.
		GameObject spot = limb.connectColliders.First(c => c.name == target);
		BranchAttach next = Offer(piece, mirrored);
		Assert.Equal(attached, Drop(next, Spot(spot)));
		// At the end, the new connector lands on the collider's end point. Its leaves count 1.5
		// times, so leaf counts of 10 and 4 would total 10 + 6 = 16.
		if (attached && target == "ConnectEnd")
		{
			var end = spot.GetComponent<ConnectionColliders>();
			Near(new Vector2(end.endPointX, end.endPointY), Player.Connector(next));
			Assert.Equal(limb.numLeaves + next.numLeaves * 1.5f, ManagerValues.leafCount);
		}
	}

	[Theory]
	[InlineData("Limb01", "Limb01", false)]
	[InlineData("Limb01", "Branch01", true)]
	[InlineData("Branch01", "Branch01", false)]
	public void ASecondPieceAtAConnectionTakenInNearlyTheSameDirectionIsRefused(string first, string second, bool attached)
	{
		LoadWithoutQueue("GameLevel05");
		// (25, -170) is the trunk side where an unmirrored Limb01 attaches, as in
		// APieceOverTheTrunk.
		Vector2 side = new Vector2(25f, -170f);
		Assert.True(Drop(Offer(first, false), side));
		Assert.Equal(attached, Drop(Offer(second, false), side));
	}

	[Fact]
	public void ASecondStickAtATipInTheSameDirectionIsSentHome()
	{
		LoadWithoutQueue("GameLevel12");
		BranchAttach limb = Offer("Limb01", false);
		Assert.True(Drop(limb, Spot(Find("TrunkTop"))));
		// connectColliders[1] is the limb's end collider, the one
		// AMirroredPieceMirrorsItsCollidersAndItsTip calls end.
		Vector2 tip = Spot(limb.connectColliders[1]);
		Assert.True(Drop(Offer("Stick01", false), tip));
		BranchAttach second = Offer("Stick01", false);
		// The piece is picked and moved by hand instead of with Drop, so the test controls how
		// long it is held before release.
		Player.Pick(second);
		Player.MoveConnector(second, tip);
		Host.Run(0.3f);	// past the grace of a fitting spot passed on the way
		Player.Release();
		// Only two connections exist, the limb and the first stick, so the second stick was
		// refused.
		Assert.Equal(2, ManagerValues.connectionsX.Length);
		Assert.True(AudioController.IsPlaying("Slidewhistle"));
	}

	/// <summary>
	/// Released 0.1 seconds after leaving the spot, the piece is still within the grace period and
	/// attaches. At 0.4 seconds it does not.
	/// </summary>
	[Theory]
	[InlineData(0.1f, true)]
	[InlineData(0.4f, false)]
	public void ReleasedJustAfterLeavingAFittingSpotThePieceSnapsBackAndAttaches(float late, bool attached)
	{
		LoadWithoutQueue("GameLevel05");
		BranchAttach limb = Offer("Limb01", false);
		Vector2 side = new Vector2(25f, -170f);
		Player.Pick(limb);
		Player.MoveConnector(limb, side);
		// Moving the finger 20 units left takes the connector off the fitting spot, and the next
		// line confirms that it no longer fits there.
		Player.MoveFinger(new Vector2(-20f, 0f));
		Assert.False(Player.Fits(limb, Player.Connector(limb)));
		Host.Run(late);
		Player.Release();
		Host.Run(0.1f);
		Assert.Equal(attached, ManagerValues.connectionsX.Length == 1);
		if (attached) Near(side, Player.Connector(limb));
	}

	[Theory]
	[InlineData("Limb01")]
	[InlineData("TreatBird")]
	public void OnADesktopBuildAPieceTappedWithoutADragGoesHomeAndCanBePickedAgain(string prefab)
	{
		LoadWithoutQueue("GameLevel10");
		// The build type is switched after loading, so only the handling of the touch sees the
		// desktop build.
		ManagerValues.build = ManagerValues.BuildType.Standalone;
		var piece = OfferPrefab(prefab, false).GetComponent<GamePieceAttach>();
		Vector3 home = piece.transform.position, scale = piece.transform.localScale;
		Host.Tap(Scenes.ScreenPoint(piece.gameObject));
		Assert.True(Host.RunUntil(() => Player.CurrentPieceOrTreat() == piece, 1f));
		// Unchanged scale and position, with no whistle, show that the tap neither lifted the
		// piece nor sent it home with the sound.
		Assert.Equal(scale, piece.transform.localScale);
		Assert.Equal(home, piece.transform.position);
		Assert.False(AudioController.IsPlaying("Slidewhistle"));
	}

	[Fact]
	public void AMirroredPieceMirrorsItsCollidersAndItsTip()
	{
		LoadWithoutQueue("GameLevel05");
		BranchAttach limb = Offer("Limb01", true);
		// A mirrored limb's connect angle, and every collider's angle, is -50.
		Assert.Equal(-50, limb.connectAngle);
		Assert.All(limb.connectColliders, c => Assert.Equal(-50, c.GetComponent<ConnectionColliders>().colliderAngle));
		Assert.True(Drop(limb, Spot(Find("TrunkTop"))));
		GameObject body = limb.connectColliders[0], end = limb.connectColliders[1];
		// Mirrored, the limb reaches left: its body lies left of x = 0 and its end further left.
		Assert.True(Spot(body).x < 0f && Spot(end).x < Spot(body).x);

		BranchAttach branch = Offer("Branch01", false);
		Assert.True(Drop(branch, Spot(end)));
		// The expected connector is 160 units from (0, -80), tilted 50 degrees left of straight
		// up: about (-122.57, -80 + 102.85) = (-122.57, 22.85).
		Vector2 tip = new Vector2(-160f * Mathf.Sin(50f * Mathf.Deg2Rad), -80f + 160f * Mathf.Cos(50f * Mathf.Deg2Rad));
		Near(tip, Player.Connector(branch));
		Assert.False(Drop(Offer("Branch02", true), Spot(body)));
	}
	#endregion

	#region Helpers
	/// <summary>Puts a copy of the prefab into the first slot as ManagerBranches does.</summary>
	BranchAttach Offer(string prefab, bool mirrored)
	{
		// GetComponent returns null for a prefab without BranchAttach, so these helpers are meant
		// only for branch pieces.
		return OfferPrefab(prefab, mirrored).GetComponent<BranchAttach>();
	}

	/// <summary>Drops the piece with its connector over the point; says whether it attached.</summary>
	static bool Drop(BranchAttach piece, Vector2 point)
	{
		// The count is taken before the drop; 0.1 seconds of run time lets the attach be recorded
		// before the count is compared.
		int placed = ManagerValues.connectionsX.Length;
		Player.Drop(piece, point);
		Host.Run(0.1f);
		return ManagerValues.connectionsX.Length > placed;
	}

	/// <summary>
	/// The tolerance is 0.01 units, and the failure message shows both points.
	/// </summary>
	static void Near(Vector2 expected, Vector2 actual) { Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual); }

	/// <summary>
	/// Only x and y are kept, to match the screen-plane points that Drop and Connector use.
	/// </summary>
	static Vector2 Spot(GameObject go) { return new Vector2(go.transform.position.x, go.transform.position.y); }

	static BranchAttach Current()
	{
		// The result of RunUntil is ignored, so after two seconds without a piece this returns
		// null.
		Host.RunUntil(() => Player.CurrentPiece() != null, 2f);
		return Player.CurrentPiece();
	}

	/// <summary>The pieces waiting in the queue, first slot first.</summary>
	static BranchAttach[] Queue()
	{
		return Object.FindObjectsOfType(typeof(BranchAttach)).Cast<BranchAttach>()
			.Where(p => p.transform.parent.name == "ParentQue").OrderBy(p => p.transform.position.y).ToArray();
	}

	#endregion
}
