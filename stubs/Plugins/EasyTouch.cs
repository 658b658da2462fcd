// Stand-in for the EasyTouch plugin (EasyTouch, Gesture, EasyButton): written for this project so the game's scripts build and run without Unity.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns each frame's touches (the mouse is finger 0) into gesture events: touch start, touch
/// down (every frame held after the start), drag start, drag, drag end, touch up and cancel.
/// The object picked under the finger at touch start travels with every event of that touch.
/// </summary>
public static class EasyTouch
{
	public delegate void TouchStartHandler(Gesture gesture);
	public delegate void TouchDownHandler(Gesture gesture);
	public delegate void TouchUpHandler(Gesture gesture);
	public delegate void DragStartHandler(Gesture gesture);
	public delegate void DragHandler(Gesture gesture);
	public delegate void DragEndHandler(Gesture gesture);
	public delegate void TouchCancelHandler(Gesture gesture);

	public static event TouchStartHandler On_TouchStart;
	public static event TouchDownHandler On_TouchDown;
	public static event TouchUpHandler On_TouchUp;
	public static event DragStartHandler On_DragStart;
	public static event DragHandler On_Drag;
	public static event DragEndHandler On_DragEnd;
	public static event TouchCancelHandler On_Cancel;

	/// <summary>Screen pixels a finger must travel from its start before a drag begins.</summary>
	public const float dragThreshold = 5f;

	/// <summary>What is kept about a finger from its touch start to its end.</summary>
	sealed class Finger
	{
		internal Vector2 startPosition;
		internal GameObject pickObject;
		internal EasyButton button;
		internal bool dragging;
	}

	static readonly Dictionary<int, Finger> fingers = new Dictionary<int, Finger>();

	static EasyTouch()
	{
		Input.Init();
		Engine.beforeUpdate.Add(Step);
		Engine.onReset.Add(fingers.Clear);
	}

	/// <summary>Makes sure the gesture step is hooked into the frame.</summary>
	internal static void Init() { }

	/// <summary>The frame's gesture step: reads Input.touches and raises the events.</summary>
	static void Step()
	{
		foreach (Touch t in Input.touches)
		{
			Finger f;
			if (t.phase == TouchPhase.Began)
			{
				Ray ray = default(Ray);
				Camera cam = Camera.main;
				if (cam != null) ray = cam.ScreenPointToRay(new Vector3(t.position.x, t.position.y, 0f));
				f = new Finger { startPosition = t.position };
				if (cam != null)
				{
					f.pickObject = Pick(ray);
					f.button = EasyButton.HitTest(ray);
				}
				fingers[t.fingerId] = f;
				Raise(On_TouchStart, h => ((TouchStartHandler)h)(Make(t, f)));
				continue;
			}
			// A touch whose start this step did not see is not a gesture.
			if (!fingers.TryGetValue(t.fingerId, out f)) continue;
			switch (t.phase)
			{
				case TouchPhase.Moved:
				case TouchPhase.Stationary:
					Raise(On_TouchDown, h => ((TouchDownHandler)h)(Make(t, f)));
					if (!f.dragging && (t.position - f.startPosition).magnitude > dragThreshold)
					{
						f.dragging = true;
						Raise(On_DragStart, h => ((DragStartHandler)h)(Make(t, f)));
						Raise(On_Drag, h => ((DragHandler)h)(Make(t, f)));
					}
					else if (f.dragging && t.deltaPosition != Vector2.zero)
						Raise(On_Drag, h => ((DragHandler)h)(Make(t, f)));
					break;
				case TouchPhase.Ended:
					fingers.Remove(t.fingerId);
					if (f.dragging) Raise(On_DragEnd, h => ((DragEndHandler)h)(Make(t, f)));
					Raise(On_TouchUp, h => ((TouchUpHandler)h)(Make(t, f)));
					if (f.button != null) f.button.Release();
					break;
				case TouchPhase.Canceled:
					fingers.Remove(t.fingerId);
					Raise(On_Cancel, h => ((TouchCancelHandler)h)(Make(t, f)));
					break;
			}
		}
	}

	/// <summary>The nearest collider under the ray on the "EasyTouch" layer.</summary>
	static GameObject Pick(Ray ray)
	{
		int layer = LayerMask.NameToLayer("EasyTouch");
		RaycastHit hit;
		return layer >= 0 && Physics.Raycast(ray, out hit, Mathf.Infinity, 1 << layer) ? hit.collider.gameObject : null;
	}

	static Gesture Make(Touch t, Finger f)
	{
		return new Gesture
		{
			fingerIndex = t.fingerId,
			position = t.position,
			startPosition = f.startPosition,
			deltaPosition = t.deltaPosition,
			pickObject = f.pickObject,
		};
	}

	/// <summary>Calls each handler in turn (a snapshot of the list); an exception is logged and
	/// the next handler still runs, as Unity does.</summary>
	internal static void Raise(Delegate handlers, Action<Delegate> call)
	{
		if (handlers == null) return;
		foreach (Delegate h in handlers.GetInvocationList())
		{
			try { call(h); }
			catch (Exception e) { Debug.LogException(e); }
		}
	}
}

/// <summary>One event of a touch: the finger, where it is and began, and the object picked at its start.</summary>
public class Gesture
{
	public int fingerIndex;
	/// <summary>Screen position of the finger now.</summary>
	public Vector2 position;
	/// <summary>Screen position where the touch began.</summary>
	public Vector2 startPosition;
	/// <summary>Screen movement since the last frame.</summary>
	public Vector2 deltaPosition;
	/// <summary>The object under the finger when the touch began; kept for the whole touch.</summary>
	public GameObject pickObject;

	/// <summary>The finger's world point at depth z in front of the main camera.</summary>
	public Vector3 GetTouchToWordlPoint(float z)
	{
		return Camera.main.ScreenToWorldPoint(new Vector3(position.x, position.y, z));
	}

	/// <summary>With worldZ, z is a world z instead of a depth from the camera.</summary>
	public Vector3 GetTouchToWordlPoint(float z, bool worldZ)
	{
		return worldZ ? GetTouchToWordlPoint(z - Camera.main.transform.position.z) : GetTouchToWordlPoint(z);
	}
}

/// <summary>A touch button: raises On_ButtonUp with its name when a touch that began on its
/// collider ends.</summary>
public class EasyButton : MonoBehaviour
{
	public delegate void ButtonUpHandler(string buttonName);
	public static event ButtonUpHandler On_ButtonUp;

	public string buttonName = "";

	static readonly List<EasyButton> live = new List<EasyButton>();

	static EasyButton() { EasyTouch.Init(); }

	void OnEnable() { if (!live.Contains(this)) live.Add(this); }
	void OnDisable() { live.Remove(this); }

	/// <summary>The enabled button whose collider the ray hits nearest, if any.</summary>
	internal static EasyButton HitTest(Ray ray)
	{
		EasyButton best = null;
		float nearest = Mathf.Infinity;
		foreach (EasyButton b in live)
		{
			if (b == null) continue;
			Collider c = b.collider;
			RaycastHit hit;
			if (c != null && c.enabled && c.Raycast(ray, out hit, Mathf.Infinity) && hit.distance < nearest)
			{
				nearest = hit.distance;
				best = b;
			}
		}
		return best;
	}

	/// <summary>Raises On_ButtonUp if the button is still enabled and active.</summary>
	internal void Release()
	{
		if (!live.Contains(this)) return;
		string name = buttonName;
		EasyTouch.Raise(On_ButtonUp, h => ((ButtonUpHandler)h)(name));
	}
}
