// Stand-in for the part the Unity player plays around the game (UnityEngine): written for this
// project. The host (the start in example/, the tests) registers scene builders, loads a
// scene, steps frames, sets the screen size and feeds touches, keys and tilt.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>The host's side of the engine.</summary>
	public static class Host
	{
		/// <summary>Seconds a frame lasts (unscaled).</summary>
		public static float frameTime = 1f / 60f;

		/// <summary>Registers the builder of a scene: it makes the scene's objects and sets their
		/// fields, as the scene file would.</summary>
		public static void RegisterScene(string name, Action build)
		{
			if (!Engine.sceneOrder.Contains(name)) Engine.sceneOrder.Add(name);
			Engine.scenes[name] = build;
		}

		/// <summary>Loads a scene at once, as the player does with its first scene.</summary>
		public static void LoadScene(string name) { Engine.LoadLevelNow(name); }

		/// <summary>Makes a prefab: an asset that is not in the scene and gets no messages.</summary>
		public static GameObject Prefab(string name)
		{
			var go = new GameObject(name, false) { isAsset = true };
			Engine.Register(go);
			return go;
		}

		public static void Step() { Engine.Frame(frameTime); }
		public static void Step(int frames) { for (int i = 0; i < frames; i++) Engine.Frame(frameTime); }
		/// <summary>Runs frames for this many unscaled seconds.</summary>
		public static void Run(float seconds) { Step(Mathf.Max(1, Mathf.CeilToInt(seconds / frameTime - 1e-3f))); }
		/// <summary>Runs frames until the condition holds or the time is up; says whether it held.</summary>
		public static bool RunUntil(Func<bool> condition, float maxSeconds)
		{
			for (float t = 0f; t < maxSeconds; t += frameTime)
			{
				if (condition()) return true;
				Step();
			}
			return condition();
		}

		public static void SetScreenSize(int width, int height)
		{
			Screen.width = width;
			Screen.height = height;
		}
		public static void SetPersistentDataPath(string path) { Application.persistentDataPath = path; }
		public static void SetDataPath(string path) { Application.dataPath = path; }
		public static void SetPlatform(RuntimePlatform platform) { Application.platform = platform; }
		public static void SetSystemLanguage(SystemLanguage language) { Application.systemLanguage = language; }
		public static bool quitRequested { get { return Application.quitRequested; } }

		/// <summary>Draws the scene view's gizmos, as the editor does: every enabled script of an
		/// active object gets OnDrawGizmos; what they draw replaces the last pass in Gizmos.</summary>
		public static void DrawGizmos()
		{
			Gizmos.wireSpheres.Clear();
			foreach (GameObject go in Engine.SceneObjects().Where(g => g.activeInHierarchy))
				foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
					if (mb.enabled && !mb.destroyed) Engine.Send(mb, "OnDrawGizmos");
		}

		#region Input
		/// <summary>Puts a finger down at a screen point; it begins next frame.</summary>
		public static void TouchDown(Vector2 position, int fingerId = 0) { Input.Press(fingerId, position); }
		/// <summary>Moves a held finger.</summary>
		public static void TouchMove(Vector2 position, int fingerId = 0) { Input.Move(fingerId, position); }
		/// <summary>Lifts a finger: it ends next frame.</summary>
		public static void TouchUp(int fingerId = 0) { Input.Release(fingerId, TouchPhase.Ended); }
		/// <summary>The system takes the touch away: it is cancelled next frame.</summary>
		public static void TouchCancel(int fingerId = 0) { Input.Release(fingerId, TouchPhase.Canceled); }
		/// <summary>Touch, one frame held, release.</summary>
		public static void Tap(Vector2 position)
		{
			TouchDown(position);
			Step(2);
			TouchUp();
			Step(2);
		}
		/// <summary>Touch at one point, move in steps to another, release.</summary>
		public static void Drag(Vector2 from, Vector2 to, int steps = 10)
		{
			TouchDown(from);
			Step(2);
			for (int i = 1; i <= steps; i++)
			{
				TouchMove(Vector2.Lerp(from, to, (float)i / steps));
				Step();
			}
			TouchUp();
			Step(2);
		}
		/// <summary>Presses a key for the next frame.</summary>
		public static void PressKey(KeyCode key) { Input.PressKey(key); }
		public static void SetMouse(Vector3 position, bool leftButton)
		{
			Input.mousePos = position;
			Input.SetMouseButton(leftButton);
		}
		public static void SetAcceleration(Vector3 acceleration) { Input.acceleration = acceleration; }
		#endregion

		/// <summary>Clears the engine for a new run: objects, time, input, the quit flag. Scene
		/// builders stay registered; statics of the game survive, as they do in Unity.</summary>
		public static void Reset()
		{
			Engine.Reset();
			Application.quitRequested = false;
			Input.Reset();
			Screen.width = 960;
			Screen.height = 600;
			Screen.showCursor = true;
			Debug.lines.Clear();
		}

		/// <summary>Errors and exceptions logged since the last Reset.</summary>
		public static IEnumerable<string> Errors() { return Debug.lines.Where(l => l.StartsWith("Error: ") || l.StartsWith("Exception: ")).ToList(); }
	}

	/// <summary>The screen's size in pixels; the host sets it.</summary>
	public static class Screen
	{
		public static int width { get; internal set; } = 960;
		public static int height { get; internal set; } = 600;
		public static bool showCursor { get; set; } = true;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; internal set; }
		public Vector2 position { get; internal set; }
		public Vector2 deltaPosition { get; internal set; }
		public float deltaTime { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	/// <summary>This frame's touches, mouse, keys and tilt, as the host set them.</summary>
	public static class Input
	{
		sealed class Finger
		{
			internal int id;
			internal Vector2 position, lastPosition;
			internal TouchPhase phase;
			internal TouchPhase? ending;
			internal bool reported;
		}

		static readonly List<Finger> fingers = new List<Finger>();
		static Touch[] current = new Touch[0];
		static readonly HashSet<KeyCode> keysNext = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
		static bool mouseHeld, mouseHeldBefore;
		internal static Vector3 mousePos;

		static Input()
		{
			Engine.beforeUpdate.Insert(0, BeginFrame);
			Engine.endOfFrame.Add(EndFrame);
		}

		/// <summary>Makes sure the input step is hooked into the frame before the first frame.</summary>
		internal static void Init() { }

		public static Touch[] touches { get { return current; } }
		public static Vector3 mousePosition { get { return mousePos; } }
		public static Vector3 acceleration { get; internal set; } = new Vector3(0f, 0f, -1f);

		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		/// <summary>By key name, as "f9" or "escape".</summary>
		public static bool GetKeyDown(string name)
		{
			return Enum.TryParse(name.Replace(" ", ""), true, out KeyCode key) && GetKeyDown(key);
		}
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseHeld && !mouseHeldBefore; }

		internal static void Press(int id, Vector2 position)
		{
			fingers.RemoveAll(f => f.id == id);
			fingers.Add(new Finger { id = id, position = position, lastPosition = position, phase = TouchPhase.Began });
			if (id == 0) { mousePos = position; mouseHeld = true; }
		}
		internal static void Move(int id, Vector2 position)
		{
			Finger f = fingers.FirstOrDefault(x => x.id == id);
			if (f == null) return;
			f.position = position;
			if (id == 0) mousePos = position;
		}
		internal static void Release(int id, TouchPhase phase)
		{
			Finger f = fingers.FirstOrDefault(x => x.id == id);
			if (f != null) f.ending = phase;
			if (id == 0) mouseHeld = false;
		}
		internal static void PressKey(KeyCode key) { keysNext.Add(key); }
		internal static void SetMouseButton(bool held) { mouseHeld = held; }

		static void BeginFrame()
		{
			keysDown.Clear();
			keysDown.UnionWith(keysNext);
			keysNext.Clear();
			var list = new List<Touch>();
			foreach (Finger f in fingers)
			{
				if (f.reported)
					f.phase = f.ending ?? (f.position != f.lastPosition ? TouchPhase.Moved : TouchPhase.Stationary);
				f.reported = true;
				list.Add(new Touch { fingerId = f.id, position = f.position, deltaPosition = f.position - f.lastPosition, deltaTime = Time.deltaTime, phase = f.phase });
				f.lastPosition = f.position;
			}
			current = list.ToArray();
		}

		static void EndFrame()
		{
			fingers.RemoveAll(f => f.phase == TouchPhase.Ended || f.phase == TouchPhase.Canceled);
			mouseHeldBefore = mouseHeld;
		}

		internal static void Reset()
		{
			fingers.Clear();
			current = new Touch[0];
			keysNext.Clear();
			keysDown.Clear();
			mouseHeld = mouseHeldBefore = false;
			mousePos = Vector3.zero;
			acceleration = new Vector3(0f, 0f, -1f);
		}
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
		Mouse0 = 323, Mouse1, Mouse2
	}
}
