using UnityEngine;
using Xunit;

/// <summary>The last level: the key lobbed once the tree is finished, dragged into the door,
/// and the ending.</summary>
public class LastLevelTests : Game
{
	/// <summary>Loads the last level, finishes its tree and waits for the key to land.</summary>
	static GameObject KeyLanded()
	{
		ManagerValues.currentLevel = "GameLevel34";
		Load("GameLevel34");
		Host.Step();
		Assert.True(ManagerValues.isLastLevelGlobal);
		FinishTree();
		Assert.Null(GameObject.Find("Key"));
		Assert.True(Host.RunUntil(() => GameObject.Find("Key") != null && GameObject.Find("Key").layer == Scenes.EasyTouchLayer, 4f));
		return Find("Key");
	}

	static Vector2 DoorPoint() { return Scenes.ScreenPoint(Find("LastLevelDoor")); }

	/// <summary>Puts a finger on the key.</summary>
	static Vector2 Touch(GameObject key)
	{
		Host.TouchDown(Scenes.ScreenPoint(key));
		Host.Step(2);
		return Scenes.ScreenPoint(key);
	}

	/// <summary>Moves the held finger to a point in steps, still held.</summary>
	static void Move(Vector2 from, Vector2 to)
	{
		for (int i = 1; i <= 20; i++)
		{
			Host.TouchMove(Vector2.Lerp(from, to, i / 20f));
			Host.Step();
		}
	}

	static void Hold(GameObject key, Vector2 to) { Move(Touch(key), to); }

	[Fact]
	public void KeyDraggedIntoTheDoorOpensItAndTheScreenWhitensOut()
	{
		GameObject key = KeyLanded();
		GameObject door = Find("LastLevelDoor"), glow = door.transform.Find("DoorGlowHolder").gameObject;
		GameObject zoomFade = Find("LastLevelZoomFade");
		Assert.Null(GameObject.Find("WhitePlane"));
		float glowZ = glow.transform.position.z;

		Vector2 finger = Touch(key);
		Assert.True(ManagerValues.keyTouched);
		Assert.True(AudioController.IsPlaying("KeySelect"));
		Move(finger, DoorPoint());
		Assert.True(ManagerValues.zoomInDoor);
		Assert.True(ManagerValues.hideWand);
		Assert.Same(door.transform, key.transform.parent);
		Host.TouchUp();
		Host.Run(0.6f);
		Assert.Equal(0f, Alpha(Find("Wand")));	// faded out once for the zoom
		Assert.False(key.activeSelf);
		Assert.Null(GameObject.Find("LastLevelKey"));
		Assert.True(AudioController.IsPlaying("DoorLock"));

		Assert.True(Host.RunUntil(() => AudioController.IsPlaying("DoorOpen"), 3f));
		Assert.True(glow.activeSelf);
		Assert.False(zoomFade.activeSelf);
		Assert.True(Host.RunUntil(() => Texture(door) == "DoorFrame29", 2f));
		Host.Run(0.5f);
		Assert.Equal(glowZ + 10f, glow.transform.position.z, 3);
		Assert.True(glow.transform.position.z > door.transform.position.z);
		Assert.Equal(4f, glow.transform.localScale.x, 3);
		Assert.Equal(0.5f, Alpha(Find("WhitePlane")), 3);
		Assert.Empty(Host.Errors());
	}

	[Fact]
	public void KeyReleasedAwayFromTheDoorGoesHomeAndCanBeDraggedAgain()
	{
		GameObject key = KeyLanded();
		Vector3 home = key.transform.position;
		Hold(key, new Vector2(480f, 150f));
		Host.TouchUp();
		Host.Step(2);
		Assert.True(AudioController.IsPlaying("Slidewhistle"));
		Assert.False(ManagerValues.keyTouched);
		Assert.True(Host.RunUntil(() => key.collider.enabled, 2f));
		Assert.Equal(home, key.transform.position);

		Hold(key, DoorPoint());
		Assert.True(ManagerValues.zoomInDoor);
		Assert.Empty(Host.Errors());
	}

	[Fact]
	public void CancelledDragSendsTheKeyHomeAndLaterTapsStillWork()
	{
		GameObject key = KeyLanded();
		Vector3 home = key.transform.position;
		Hold(key, new Vector2(480f, 150f));
		Assert.NotEqual(home, key.transform.position);
		Host.TouchCancel();
		Host.Step(3);
		Assert.Equal(home, key.transform.position);

		Touch(key);
		Assert.True(ManagerValues.keyTouched);
		Host.TouchUp();
		Host.Step(2);
		Assert.False(ManagerValues.keyTouched);
		Assert.True(Host.RunUntil(() => key.collider.enabled, 1f));
		Assert.Equal(home, key.transform.position);
		Assert.Empty(Host.Errors());
	}

	/// <summary>The key lands in the icon slot, at the widened half width on screens narrower
	/// than 16:10, and the handedness switch slides it to the other side, mirrored.</summary>
	[Theory]
	[InlineData(960, 600)]
	[InlineData(800, 600)]
	public void KeyLandsInTheIconSlotAndTheHandednessSwitchMirrorsIt(int width, int height)
	{
		Host.SetScreenSize(width, height);
		GameObject key = KeyLanded();
		float x = ManagerValues.screenWidthHalf - ManagerBranches.iconXinsetScaled;
		Assert.Equal(x, key.transform.position.x, 2);
		Assert.Equal(ManagerBranches.iconYScaled, key.transform.position.y, 2);
		Assert.True(key.transform.localScale.x > 0f);

		// What the handedness button does.
		ManagerValues.rightHanded = false;
		ManagerEvents.SwitchHandedness();
		Host.Run(ManagerValues.switchHandednessTime + 0.1f);
		Assert.Equal(-x, key.transform.position.x, 3);
		Assert.True(key.transform.localScale.x < 0f);
		Assert.Empty(Host.Errors());
	}
}
