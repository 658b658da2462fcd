using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Treats: placing wildlife from the queue on the tree, the places each kind takes, and
/// how the placed wildlife reacts.</summary>
public class TreatTests : Game
{
	#region Scenarios
	[Fact]
	public void ATreatInTheFirstSlotIsPlacedCountedAndChecksItsShade()
	{
		Play("GameLevel08");
		TreatAttach hive = UntilTreat();
		Assert.Equal("TreatBeeHive(Clone)", hive.name);
		// NaN matches no finite x, so the assert on the shade position fails if onCheckShadows
		// never fires during the drop.
		float shadeAt = float.NaN;
		ManagerEvents.CheckShadowsHandler shade = x => shadeAt = x;
		ManagerEvents.onCheckShadows += shade;

		// The point lies far from any connection, so the treat count stays the same and DropAt
		// returns false.
		Assert.False(DropAt(hive, new Vector2(-400f, 250f)));
		Assert.True(AudioController.IsPlaying("Slidewhistle"));
		// The refused hive slides back and must be current again before the second drop can pick
		// it.
		Assert.True(Host.RunUntil(() => Player.CurrentTreat() == hive, 2f));

		Vector2 spot = Player.DropPoint(hive).Value;
		Assert.True(DropAt(hive, spot));
		// Removed straight after the drop so later shade checks cannot overwrite the captured x.
		ManagerEvents.onCheckShadows -= shade;
		Assert.Equal(1, ManagerValues.numTreatsAdded);
		// The accepted drop point must be the first entry in the recorded treat connections.
		Near(spot, new Vector2(ManagerValues.connectionsTreatsX[0], ManagerValues.connectionsTreatsY[0]));
		Assert.Equal(hive.transform.position.x, shadeAt);
		Assert.Equal(ManagerValues.plantZaxis, hive.lightColliders[0].transform.position.z);
		Assert.Equal(ManagerValues.treatsZaxis, hive.transform.position.z);
		Assert.Equal("BeeHive", hive.tag);
		Assert.Equal("ParentTreats", hive.transform.parent.name);
		// The next queue piece shows up first; a second later the hive's light collider has been
		// turned off.
		Assert.True(Host.RunUntil(() => Player.CurrentPiece() != null, 2f));
		Host.Run(1f);
		Assert.False(hive.lightColliders[0].activeSelf);
		Assert.Empty(Host.Errors());
	}

	[Theory]
	[InlineData("GameLevel04")]	// bird
	[InlineData("GameLevel05")]	// woodpecker
	[InlineData("GameLevel06")]	// butterfly, after the wildlife tutorial's bird
	[InlineData("GameLevel07")]	// nest
	[InlineData("GameLevel08")]	// bee hive
	public void PlacedWildlifeReactsToATouch(string level)
	{
		Play(level);
		TreatAttach treat = UntilTreat();
		Assert.True(DropAt(treat, Player.DropPoint(treat).Value));
		Host.Run(1f);
		// Giggles are counted only during the tap, since the handler is removed right after it.
		int giggles = 0;
		ManagerEvents.GiggleSoundHandler giggle = () => giggles++;
		ManagerEvents.onGiggleSound += giggle;
		// A butterfly may still be showing its flight texture after landing, so the test waits for
		// the resting texture before recording its home and tapping.
		if (treat is TreatButterflyAttach)
			Assert.True(Host.RunUntil(() => Texture(treat.visual) == "TreatButterfly", 5f));
		Vector3 home = treat.transform.position;

		Host.Tap(Scenes.ScreenPoint(treat.gameObject));
		ManagerEvents.onGiggleSound -= giggle;
		if (treat is TreatBirdAttach bird)
		{
			Assert.True(bird.visualFlight.renderer.enabled && !bird.visual.renderer.enabled);
			Assert.True(AudioController.IsPlaying("BirdFlight"));
			// The bird comes back within 11 s, with its mesh container back at the local origin.
			Assert.True(Host.RunUntil(() => bird.visual.renderer.enabled, 11f));
			Assert.Equal(Vector3.zero, bird.meshContainer.transform.localPosition);
		}
		else if (treat is TreatWoodpeckerAttach)
		{
			// Three frames give the peck animation time to reach its first texture.
			Host.Step(3);
			Assert.StartsWith("TreatWoodpeckerPeck", Texture(treat.visual));
			Assert.True(AudioController.IsPlaying("Woodpecker1hit"));
		}
		else if (treat is TreatButterflyAttach)
		{
			Assert.Equal(1, giggles);
			Assert.True(Host.RunUntil(() => Texture(treat.visual) == "TreatButterfly", 6f));
			// The touched butterfly must land on a perch other than its starting one, and that
			// perch is marked as taken.
			int perch = Perch(treat.transform.position);
			Assert.NotEqual(Perch(home), perch);
			Assert.False(ManagerValues.perchAvailable[perch]);
		}
		else if (treat is TreatNestAttach nest)
		{
			Host.Run(0.3f);
			// The chicks pop up above 20 units and settle back below 10 within 4.5 s.
			Assert.True(nest.holderBabyCenter.transform.localPosition.y > 20f);
			Assert.True(AudioController.IsPlaying("BabiesChirping"));
			Host.Run(4.5f);
			Assert.True(nest.holderBabyCenter.transform.localPosition.y < 10f);
			Assert.All(new[] { nest.visualBabyLeft, nest.visualBabyCenter, nest.visualBabyRight }, c => Assert.Equal("TreatNestChick", Texture(c)));
		}
		else
			Assert.True(AudioController.IsPlaying("BeesBuzzing"));
		Assert.Empty(Host.Errors());
	}
	#endregion

	#region Placement rules
	[Theory]
	[InlineData("TreatBird", "Tree", 30f, 0, "ConnectColliderEnd", 0f, 0)]				// hugs the trunk, facing out
	[InlineData("TreatWoodpecker", "ConnectColliderBody", 0f, 90, "Tree", 60f, 0)]		// sits on a branch, not on the trunk's side
	[InlineData("TreatNest", "ConnectColliderEnd", 0f, 40, "ConnectColliderBody", 0f, 40)]	// in a tip, not along the branch
	[InlineData("TreatBeeHive", "Tree", 60f, 0, "ConnectColliderBody", 0f, 40)]			// under the trunk or a tip
	[InlineData("TreatButterfly", "Flower", 0f, 0, "Tree", 60f, 0)]						// on a flower only
	public void EachKindTakesItsOwnSpots(string kind, string tag, float perpendicular, int angle, string otherTag, float otherPerpendicular, int otherAngle)
	{
		LoadWithoutQueue("GameLevel10");
		// Both spots share x = -250 and sit 38 units apart in y; the treat fits only the first.
		Vector2 fits = new Vector2(-250f, 100f), other = new Vector2(-250f, 62f);	// side by side
		Spot(tag, fits, perpendicular, angle);
		Spot(otherTag, other, otherPerpendicular, otherAngle);
		TreatAttach treat = Offer(kind);
		Player.Pick(treat);
		Player.MoveConnector(treat, fits);
		Host.Run(0.3f);
		// The indicator is almost fully opaque while the connector is held over the spot that
		// fits.
		Assert.True(ManagerValues.indicatorAlpha > 0.9f);
		// pick is false because the treat is still held from the Pick above.
		Assert.False(DropAt(treat, other, false));
		Assert.True(AudioController.IsPlaying("Slidewhistle"));

		Assert.True(Host.RunUntil(() => Player.CurrentTreat() == treat, 2f));
		Assert.True(DropAt(treat, fits));
		Assert.Equal(prefabs.First(p => p.name == kind).tag, treat.tag);	// no longer "CurrentPiece"
		Assert.Empty(Host.Errors());
	}

	[Fact]
	public void AHiveOverAPlantShadesItOnce()
	{
		LoadWithoutQueue("GameLevel10");
		Vector2 overPlant = new Vector2(150f, 0f);
		// A trunk spot at x = 150, over the plant whose sun icon the next lines read.
		Spot("Tree", overPlant, 60f, 0);
		Assert.True(DropAt(Offer("TreatBeeHive"), overPlant));
		Host.Run(1f);
		Assert.Equal("SunThirtyPercent", Texture(Find("Plant02SunIcon")));	// its ten columns, each hit once: 1 of the limit 4.8
	}

	[Theory]
	[InlineData(15f, false)]
	[InlineData(35f, true)]
	public void ATreatIsRefusedWithin25UnitsOfAnEarlierOne(float apart, bool attached)
	{
		LoadWithoutQueue("GameLevel10");
		Vector2 tip = new Vector2(-250f, 100f);
		// The 40-unit radius covers both the 15 and the 35 offsets, so a refusal comes from being
		// near the nest, not from being off the spot.
		Spot("ConnectColliderEnd", tip, 0f, 0, 40f);
		Assert.True(DropAt(Offer("TreatNest"), tip));
		Assert.Equal(attached, DropAt(Offer("TreatBeeHive"), tip + new Vector2(apart, 0f)));
	}
	#endregion

	#region Reaction rules
	[Fact]
	public void ABirdFliesOffByItselfAndWakesTheBeesItPassesOnItsWayBack()
	{
		LoadWithoutQueue("GameLevel10");
		// Without a queue, Player.DropPoint finds a place from the level's own colliders.
		var bird = (TreatBirdAttach)Offer("TreatBird");
		Assert.True(DropAt(bird, Player.DropPoint(bird).Value));
		Assert.True(DropAt(Offer("TreatBeeHive"), new Vector2(25f, -135f)));	// just above the bird
		Host.Run(1f);
		Assert.False(AudioController.IsPlaying("BeesBuzzing"));

		Assert.True(Host.RunUntil(() => bird.visualFlight.renderer.enabled, 12f));
		// Stops on either condition, so a bird that returns without waking the bees fails on the
		// next line instead of timing out.
		Assert.True(Host.RunUntil(() => AudioController.IsPlaying("BeesBuzzing") || bird.visual.renderer.enabled, 11f));
		Assert.True(AudioController.IsPlaying("BeesBuzzing"));
		Assert.Empty(Host.Errors());
	}

	[Fact]
	public void APlantsDeathSendsTheWildlifeAway()
	{
		LoadWithoutQueue("GameLevel10");
		var bird = (TreatBirdAttach)Offer("TreatBird");
		Assert.True(DropAt(bird, Player.DropPoint(bird).Value));
		var hive = (TreatBeeHiveAttach)Offer("TreatBeeHive");
		Assert.True(DropAt(hive, Player.DropPoint(hive).Value));
		TreatAttach butterfly = Offer("TreatButterfly");
		Assert.True(DropAt(butterfly, Player.DropPoint(butterfly).Value));
		Host.Run(2f);

		ManagerValues.DeadPlant(0f, 0f);	// as a plant shaded to death does
		// The bird is deactivated, the butterfly's visual is hidden and every bee is hidden, all
		// within 8 s.
		Assert.True(Host.RunUntil(() => !bird.gameObject.activeSelf && !butterfly.visual.activeSelf && hive.visualBees.All(b => !b.renderer.enabled), 8f));
		Assert.Empty(Host.Errors());
	}

	[Fact]
	public void TheHivesBeesKeepTheirPaceWhateverTheirNumber()
	{
		LoadWithoutQueue("GameLevel10");
		var hive = (TreatBeeHiveAttach)Offer("TreatBeeHive");
		Assert.True(DropAt(hive, Player.DropPoint(hive).Value));
		Host.Run(1f);
		Host.Tap(Scenes.ScreenPoint(hive.gameObject));
		// Exactly one buzzing sound must be playing after the tap; its volume is the full value
		// the bees keep while excited.
		AudioObject buzz = Assert.Single(AudioController.GetPlayingAudioObjects("BeesBuzzing"));
		float full = buzz.volume;
		Host.Run(4f);
		Assert.Equal(full, buzz.volume);	// still excited: for 5 s after the touch

		ManagerValues.DeadPlant(0f, 0f);	// 5 s after the hive was placed: the bees have just moved out
		Host.Run(3f);
		Assert.All(hive.visualBees, b => Assert.True(b.renderer.enabled));	// withdrawing takes 5 s
		Assert.True(Host.RunUntil(() => hive.visualBees.All(b => !b.renderer.enabled), 3f));
		Assert.Empty(Host.Errors());
	}

	[Fact]
	public void AButterflyWithNoFreeFlowerFarEnoughFluttersWhereItIs()
	{
		LoadWithoutQueue("GameLevel10");
		var butterflies = new System.Collections.Generic.List<TreatAttach>();
		Within(20f, () =>
		{
			for (int i = 0; i < ManagerValues.butterflyPerchesArrayLength; i++)	// one dropped on each free flower in turn
			{
				// IndexOf gives the lowest free perch; each drop takes that perch, so the loop
				// fills them in order.
				int free = System.Array.IndexOf(ManagerValues.perchAvailable, true);
				TreatAttach butterfly = Offer("TreatButterfly");
				Assert.True(DropAt(butterfly, new Vector2(ManagerValues.butterflyPerchesX[free], ManagerValues.butterflyPerchesY[free])));
				butterflies.Add(butterfly);
			}
			Host.Run(1f);
		});
		// Every perch is taken, so the touched butterfly has nowhere free to go.
		Assert.All(ManagerValues.perchAvailable, free => Assert.False(free));
		TreatAttach touched = butterflies[2];
		Vector3 at = touched.transform.position;
		// Guarded by a timeout because the search for a free flower is the step that could fail to
		// return.
		Within(10f, () => Host.Tap(Scenes.ScreenPoint(touched.gameObject)));
		Assert.StartsWith("TreatButterflyFlight", Texture(touched.visual));
		Assert.True(Host.RunUntil(() => Texture(touched.visual) == "TreatButterfly", 1f));
		Near(at, touched.transform.position);
		Assert.Empty(Host.Errors());
	}
	#endregion

	#region Helpers
	/// <summary>Runs the steps; fails if they have not returned within so many seconds.</summary>
	static void Within(float seconds, System.Action steps)
	{
		// Task.Wait returns false when time runs out; the test fails, but the steps are not
		// stopped and keep running on their pool thread.
		Assert.True(System.Threading.Tasks.Task.Run(steps).Wait(System.TimeSpan.FromSeconds(seconds)), "the game hung");
	}

	/// <summary>Builds the tree from the queue until a treat is the current piece.</summary>
	static TreatAttach UntilTreat()
	{
		// Gives up after eight pieces; each loop either places a branch, places the tutorial bird,
		// or returns a treat.
		for (int i = 0; i < 8; i++)
		{
			// The result is ignored: if nothing arrives in 3 s, the null checks below handle it.
			Host.RunUntil(() => Player.CurrentPieceOrTreat() != null, 3f);
			TreatAttach treat = Player.CurrentTreat();
			// Only the wildlife tutorial's bird is placed and tapped here, because the queue waits
			// for that before letting the rest in.
			if (treat != null && ManagerValues.showTut06)
			{
				// The wildlife tutorial's bird comes first on its level: placed and touched, it
				// lets the rest of the queue in.
				Assert.True(DropAt(treat, Player.DropPoint(treat).Value));
				Host.Run(1f);
				Host.Tap(Scenes.ScreenPoint(treat.gameObject));
				Host.Run(2f);
				continue;
			}
			if (treat != null) return treat;
			BranchAttach piece = Player.CurrentPiece();
			// Ordinary branches go where they fit, so the tree grows until the queue offers a
			// treat.
			Player.Drop(piece, Player.DropPoint(piece).Value);
			Host.Run(0.8f);
		}
		throw new Xunit.Sdk.XunitException("no treat came");
	}

	/// <summary>Puts a copy of the treat's prefab into the first slot, unmirrored.</summary>
	TreatAttach Offer(string kind)
	{
		return OfferPrefab(kind, false).GetComponent<TreatAttach>();
	}

	/// <summary>An attachment collider (or a flower) at the point.</summary>
	static void Spot(string tag, Vector2 at, float perpendicular, int angle, float radius = 20f)
	{
		var go = new GameObject(tag);
		// z = 10 puts the spot on a fixed plane; the layer decides whether a flower or a
		// connection accepts the treat.
		go.transform.position = new Vector3(at.x, at.y, 10f);
		go.tag = tag;
		go.layer = tag == "Flower" ? Scenes.FlowerLayer : Scenes.ConnectLayer;
		go.AddComponent<SphereCollider>().radius = radius;
		var spot = go.AddComponent<ConnectionColliders>();
		spot.colliderPerpendicular = perpendicular;
		spot.colliderAngle = angle;
		spot.colliderSize = 3f;
	}

	/// <summary>Drags the treat's connector over the point, holds it there past the grace time
	/// and lets go; says whether it was placed.</summary>
	static bool DropAt(TreatAttach treat, Vector2 point, bool pick = true)
	{
		// The count is read before the drop, so any rise means this drop placed the treat.
		int placed = ManagerValues.numTreatsAdded;
		if (pick) Player.Pick(treat);
		Player.MoveConnector(treat, point);
		// The 0.3 s hold covers the grace time before a release counts on the spot.
		Host.Run(0.3f);
		Player.Release();
		// The release needs one short run so that attaching, or refusing, takes effect before the
		// count is read.
		Host.Run(0.1f);
		return ManagerValues.numTreatsAdded > placed;
	}

	/// <summary>The butterfly perch nearest the point.</summary>
	static int Perch(Vector3 at)
	{
		float[] x = ManagerValues.butterflyPerchesX;
		// Nearness is measured along x only; on a tie the lower index wins, because OrderBy keeps
		// the original order.
		return Enumerable.Range(0, x.Length).OrderBy(i => Mathf.Abs(x[i] - at.x)).First();
	}

	/// <summary>
	/// Points closer than 0.01 units count as equal; the message prints both points.
	/// </summary>
	static void Near(Vector2 expected, Vector2 actual) { Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual); }
	#endregion
}
