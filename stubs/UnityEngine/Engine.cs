// Stand-in for the Unity 4 player loop (UnityEngine): written for this project so the game's
// scripts build and run without Unity. It keeps the scene's objects, runs their messages in
// Unity's order, runs coroutines, Destroy, Instantiate and scene loading. The host drives it
// through Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The engine's state and frame loop; internal, the host uses Host.</summary>
	internal static class Engine
	{
		internal sealed class Invocation
		{
			internal readonly string methodName;
			internal float time;
			internal readonly float repeat;
			internal Invocation(string methodName, float time, float repeat)
			{
				this.methodName = methodName;
				this.time = time;
				this.repeat = repeat;
			}
		}

		sealed class PendingDestroy
		{
			internal Object target;
			internal float time;
		}

		static List<GameObject> objects = new List<GameObject>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<PendingDestroy> destroyQueue = new List<PendingDestroy>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly List<string> sceneOrder = new List<string>();
		internal static bool building;
		internal static string pendingLevel;
		internal static int frameCount;
		static float fixedAccumulator;

		/// <summary>Plugin steps: before the scripts' Update (input), after coroutines (tweens),
		/// at the end of the frame (triggers, input roll-over), and on a reset.</summary>
		internal static readonly List<Action> beforeUpdate = new List<Action>();
		internal static readonly List<Action> afterCoroutines = new List<Action>();
		internal static readonly List<Action> afterFixedStep = new List<Action>();
		internal static readonly List<Action> endOfFrame = new List<Action>();
		internal static readonly List<Action> onReset = new List<Action>();

		static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

		#region Objects
		internal static void Register(GameObject go) { objects.Add(go); }

		internal static bool IsAsset(GameObject go) { return go.transform.root.gameObject.isAsset; }

		/// <summary>Every live object of the scene, inactive ones included, in creation order.</summary>
		internal static IEnumerable<GameObject> SceneObjects()
		{
			return objects.Where(g => !g.destroyed && !IsAsset(g)).ToList();
		}

		internal static Type FindType(string name)
		{
			return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null)
				?? typeof(Engine).Assembly.GetTypes().FirstOrDefault(t => t.Name == name);
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (t != null && go.GetComponent(t) == null) AddComponent(go, t);
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObjectRef = go;
			go.components.Add(c);
			if (c is MonoBehaviour mb && !building && !IsAsset(go) && go.activeInHierarchy) Wake(mb);
			return c;
		}

		static bool Alive(MonoBehaviour mb) { return !mb.destroyed && mb.gameObjectRef != null && !mb.gameObjectRef.destroyed; }

		static void Wake(MonoBehaviour mb)
		{
			if (mb.awoken) return;
			mb.awoken = true;
			Send(mb, "Awake");
			if (Alive(mb) && mb.enabled && mb.gameObjectRef.activeInHierarchy) Send(mb, "OnEnable");
		}

		static IEnumerable<MonoBehaviour> Behaviours(GameObject go)
		{
			return go.transform.SelfAndDescendants().SelectMany(t => t.gameObject.components.OfType<MonoBehaviour>()).ToList();
		}

		/// <summary>The object has just become active in the hierarchy.</summary>
		internal static void Activate(GameObject go)
		{
			if (building || IsAsset(go)) return;
			foreach (MonoBehaviour mb in Behaviours(go))
			{
				if (!Alive(mb) || !mb.gameObjectRef.activeInHierarchy) continue;
				if (!mb.awoken) Wake(mb);
				else if (mb.enabled) Send(mb, "OnEnable");
			}
		}

		/// <summary>The object is about to leave the active hierarchy.</summary>
		internal static void Deactivate(GameObject go)
		{
			if (IsAsset(go)) return;
			foreach (MonoBehaviour mb in Behaviours(go))
			{
				if (!Alive(mb) || !mb.gameObjectRef.activeInHierarchy) continue;
				mb.StopAllCoroutines();
				if (mb.awoken && mb.enabled) Send(mb, "OnDisable");
			}
		}

		internal static void ParentChanged(Transform t, bool wasActive)
		{
			bool nowActive = t.gameObject.activeInHierarchy;
			if (wasActive && !nowActive)
			{
				t.gameObject.activeSelfFlag = true;
				foreach (MonoBehaviour mb in Behaviours(t.gameObject).Where(m => m.awoken && m.enabled))
				{
					mb.StopAllCoroutines();
					Send(mb, "OnDisable");
				}
			}
			else if (!wasActive && nowActive) Activate(t.gameObject);
		}
		#endregion

		#region Messages
		/// <summary>Finds a method by name through the whole class chain, private ones in base
		/// classes included; one argument at most.</summary>
		internal static MethodInfo FindMethod(Type type, string name)
		{
			if (methodCache.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(object) && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
					.OrderBy(m => m.GetParameters().Length).FirstOrDefault();
			methodCache[(type, name)] = found;
			return found;
		}

		/// <summary>Calls the message on the behaviour if it has it; a method returning
		/// IEnumerator runs as a coroutine. Exceptions are logged, as Unity does.</summary>
		internal static bool Send(MonoBehaviour mb, string name, object arg = null)
		{
			MethodInfo m = FindMethod(mb.GetType(), name);
			if (m == null) return false;
			Call(mb, m, arg);
			return true;
		}

		static void Call(MonoBehaviour mb, MethodInfo m, object arg)
		{
			try
			{
				ParameterInfo[] ps = m.GetParameters();
				object[] args = ps.Length == 0 ? null : new[] { Convert(arg, ps[0].ParameterType) };
				object result = m.Invoke(mb, args);
				if (result is IEnumerator routine) StartCoroutine(mb, routine, m.Name);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
		}

		static object Convert(object arg, Type to)
		{
			if (arg == null) return to.IsValueType ? Activator.CreateInstance(to) : null;
			if (to.IsInstanceOfType(arg)) return arg;
			if (arg is IConvertible && (to.IsPrimitive || to == typeof(string))) return System.Convert.ChangeType(arg, to);
			return arg;
		}

		/// <summary>SendMessage on one object: every behaviour that has the method gets it.</summary>
		internal static bool SendMessage(GameObject go, string name, object arg, bool requireActive)
		{
			if (go.destroyed || (requireActive && !go.activeInHierarchy)) return false;
			bool received = false;
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
			{
				if (mb.destroyed) continue;
				MethodInfo m = FindMethod(mb.GetType(), name);
				if (m == null) continue;
				received = true;
				Call(mb, m, arg);
			}
			return received;
		}
		#endregion

		#region Coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			var co = new Coroutine { owner = owner, routine = routine, methodName = methodName };
			co.stack.Push(routine);
			if (!owner.gameObjectRef.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				co.done = true;
				return co;
			}
			owner.coroutines.Add(co);
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		sealed class NextFrame { internal int frame; }
		sealed class Until { internal float time; }
		static readonly object endOfFrameMarker = new object(), fixedMarker = new object();

		static void Advance(Coroutine co)
		{
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					co.Stop();
					break;
				}
				if (co.done) break;
				if (!moved)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) { co.Stop(); break; }
					continue;
				}
				object y = top.Current;
				if (y is Coroutine inner) co.waiting = inner;
				else if (y is WaitForSeconds w) co.waiting = new Until { time = Time.time + w.seconds };
				else if (y is WaitForEndOfFrame) co.waiting = endOfFrameMarker;
				else if (y is WaitForFixedUpdate) co.waiting = fixedMarker;
				else co.waiting = new NextFrame { frame = frameCount + 1 };
				break;
			}
		}

		static void RunCoroutines(Func<object, bool> ready)
		{
			foreach (Coroutine co in coroutines.ToList())
			{
				if (co.done) continue;
				if (!Alive(co.owner) || !co.owner.gameObjectRef.activeInHierarchy) { co.Stop(); continue; }
				if (ready(co.waiting)) { co.waiting = null; Advance(co); }
			}
			coroutines.RemoveAll(c => c.done);
		}

		static bool ReadyInFrame(object w)
		{
			switch (w)
			{
				case NextFrame n: return frameCount >= n.frame;
				case Until u: return Time.time >= u.time;
				case Coroutine c: return c.done;
				default: return w == null;
			}
		}
		#endregion

		#region Destroy and Instantiate
		internal static void ScheduleDestroy(Object obj, float t)
		{
			destroyQueue.Add(new PendingDestroy { target = obj, time = Time.time + t });
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				bool active = go.activeInHierarchy && !IsAsset(go);
				foreach (MonoBehaviour mb in Behaviours(go))
				{
					if (mb.destroyed) continue;
					mb.StopAllCoroutines();
					if (active && mb.awoken && mb.enabled && mb.gameObjectRef.activeInHierarchy) Send(mb, "OnDisable");
				}
				foreach (MonoBehaviour mb in Behaviours(go))
					if (!mb.destroyed && mb.awoken) Send(mb, "OnDestroy");
				foreach (Transform t in go.transform.SelfAndDescendants().ToList())
				{
					foreach (Component c in t.gameObject.components) c.destroyed = true;
					t.gameObject.destroyed = true;
				}
				go.transform.parentRef?.children.Remove(go.transform);
				objects.RemoveAll(g => g.destroyed);
			}
			else if (obj is Component c)
			{
				if (c is Transform) { Debug.LogError("Can't destroy Transform component."); return; }
				if (c is MonoBehaviour mb)
				{
					mb.StopAllCoroutines();
					if (mb.awoken && mb.enabled && mb.gameObjectRef.activeInHierarchy) Send(mb, "OnDisable");
					if (mb.awoken) Send(mb, "OnDestroy");
				}
				c.destroyed = true;
				c.gameObjectRef.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		/// <summary>Instantiate: clones the whole hierarchy and each component's fields; references
		/// into the cloned hierarchy point at the clones.</summary>
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null) return CloneAsset(original);
			var map = new Dictionary<Object, Object>();
			GameObject copy = CloneHierarchy(source.transform, null, map);
			foreach (KeyValuePair<Object, Object> pair in map.ToList())
				if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
			copy.name = source.name + "(Clone)";
			copy.transform.localPosition = position ?? source.transform.position;
			copy.transform.localRotation = rotation ?? source.transform.rotation;
			if (!building && copy.activeInHierarchy)
				foreach (MonoBehaviour mb in Behaviours(copy))
					if (Alive(mb) && mb.gameObjectRef.activeInHierarchy) Wake(mb);
			return original is Component ? map[original] : copy;
		}

		static GameObject CloneHierarchy(Transform t, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject src = t.gameObject;
			var go = new GameObject(src.name, true) { layer = src.layer, tag = src.tag };
			go.activeSelfFlag = src.activeSelfFlag;
			map[src] = go;
			map[t] = go.transform;
			go.transform.localPosition = t.localPosition;
			go.transform.localRotation = t.localRotation;
			go.transform.localScale = t.localScale;
			if (parent != null)
			{
				go.transform.parentRef = parent;
				parent.children.Add(go.transform);
			}
			foreach (Component c in src.components.Skip(1))
			{
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.gameObjectRef = go;
				go.components.Add(nc);
				map[c] = nc;
			}
			foreach (Transform child in t.children.ToList()) CloneHierarchy(child, go.transform, map);
			return go;
		}

		static Object CloneAsset(Object original)
		{
			var copy = (Object)Activator.CreateInstance(original.GetType(), true);
			CopyFields(original, copy, new Dictionary<Object, Object>());
			copy.name = original.name + "(Clone)";
			return copy;
		}

		static bool IsScriptType(Type t)
		{
			return typeof(MonoBehaviour).IsAssignableFrom(t) && t.Namespace != "UnityEngine";
		}

		/// <summary>What Unity serializes in a script: public or [SerializeField] fields of types it
		/// can store.</summary>
		static bool Serialized(FieldInfo f)
		{
			if (f.IsNotSerialized) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
			return SerializableType(f.FieldType);
		}

		static bool SerializableType(Type t)
		{
			if (t.IsArray) return SerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| (t.IsValueType && t.Namespace == "UnityEngine") || (t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && t.Namespace == null);
		}

		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				bool script = IsScriptType(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NoCloneAttribute), false) || f.IsInitOnly) continue;
					if (script && !Serialized(f)) continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			switch (value)
			{
				case Object o: return map.TryGetValue(o, out Object m) ? m : o;
				case Array a:
					Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) na.SetValue(Remap(a.GetValue(i), map), i);
					return na;
				case IList l when value.GetType().IsGenericType:
					var nl = (IList)Activator.CreateInstance(value.GetType());
					foreach (object e in l) nl.Add(Remap(e, map));
					return nl;
				default: return value;
			}
		}
		#endregion

		#region Frame and scenes
		internal static void Frame(float dt)
		{
			Input.Init();
			frameCount++;
			Time.realtimeSinceStartup += dt;
			float scaled = dt * Time.timeScale;
			Time.time += scaled;
			Time.timeSinceLevelLoad += scaled;

			RunStarts();
			fixedAccumulator += scaled;
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f)
			{
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				foreach (MonoBehaviour mb in Running()) Send(mb, "FixedUpdate");
				foreach (Action a in afterFixedStep.ToList()) a();
				RunCoroutines(w => w == fixedMarker);
			}
			Time.deltaTime = scaled;

			foreach (Action a in beforeUpdate.ToList()) a();
			foreach (MonoBehaviour mb in Running()) Send(mb, "Update");
			RunInvokes();
			RunCoroutines(ReadyInFrame);
			foreach (Action a in afterCoroutines.ToList()) a();
			foreach (MonoBehaviour mb in Running()) Send(mb, "LateUpdate");
			// OnGUI is sent once per frame here, with no event, whereas Unity calls OnGUI once for
			// each GUI event, so at least twice in a frame (layout and repaint).
			foreach (MonoBehaviour mb in Running()) Send(mb, "OnGUI");
			RunCoroutines(w => w == endOfFrameMarker);
			foreach (Action a in endOfFrame.ToList()) a();

			foreach (PendingDestroy p in destroyQueue.ToList())
				if (p.time <= Time.time)
				{
					destroyQueue.Remove(p);
					if (!p.target.destroyed) DestroyNow(p.target);
				}
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadLevelNow(level);
			}
		}

		/// <summary>Behaviours that get the per-frame messages: started, enabled, active.</summary>
		static List<MonoBehaviour> Running()
		{
			return SceneObjects().Where(g => g.activeInHierarchy)
				.SelectMany(g => g.components.OfType<MonoBehaviour>())
				.Where(mb => mb.started && mb.enabled && !mb.destroyed).ToList();
		}

		static void RunStarts()
		{
			foreach (MonoBehaviour mb in SceneObjects().Where(g => g.activeInHierarchy)
				.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
			{
				if (mb.started || !mb.awoken || !mb.enabled || !Alive(mb) || !mb.gameObjectRef.activeInHierarchy) continue;
				mb.started = true;
				Send(mb, "Start");
			}
		}

		static void RunInvokes()
		{
			foreach (MonoBehaviour mb in SceneObjects().SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(m => m.invocations.Count > 0).ToList())
				foreach (Invocation inv in mb.invocations.ToList())
				{
					if (inv.time > Time.time || !mb.gameObjectRef.activeInHierarchy) continue;
					if (inv.repeat > 0) inv.time += inv.repeat;
					else mb.invocations.Remove(inv);
					Send(mb, inv.methodName);
				}
		}

		internal static void LoadLevelNow(string name)
		{
			if (!scenes.TryGetValue(name, out Action build))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject go in objects.Where(g => !g.destroyed && g.transform.parent == null && !g.dontDestroyOnLoad).ToList())
			{
				if (go.isAsset) go.destroyed = true;
				else DestroyNow(go);
			}
			objects.RemoveAll(g => g.destroyed || IsAsset(g));
			destroyQueue.RemoveAll(p => p.target.destroyed);
			Application.loadedLevelName = name;
			Time.timeSinceLevelLoad = 0f;
			int first = objects.Count;
			building = true;
			try { build(); }
			finally { building = false; }
			foreach (GameObject go in objects.Skip(first).ToList())
			{
				if (go.destroyed || IsAsset(go) || !go.activeInHierarchy) continue;
				foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
					if (Alive(mb) && go.activeInHierarchy) Wake(mb);
			}
		}

		internal static void Reset()
		{
			foreach (GameObject go in objects.Where(g => !g.destroyed && g.transform.parent == null).ToList())
				if (!IsAsset(go)) DestroyNow(go);
			objects = new List<GameObject>();
			coroutines = new List<Coroutine>();
			destroyQueue = new List<PendingDestroy>();
			pendingLevel = null;
			frameCount = 0;
			fixedAccumulator = 0f;
			Time.Reset();
			Application.loadedLevelName = "";
			foreach (Action a in onReset.ToList()) a();
		}
		#endregion
	}

	/// <summary>Frame timing; the host's frames advance it.</summary>
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		/// <summary>
		/// This advances only by the dt the host passes to Frame, so it is frame time that ignores
		/// timeScale. Unity's realtimeSinceStartup follows the wall clock.
		/// </summary>
		public static float realtimeSinceStartup { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;

		internal static void Reset()
		{
			deltaTime = time = timeSinceLevelLoad = realtimeSinceStartup = 0f;
			fixedDeltaTime = 0.02f;
			timeScale = 1f;
		}
	}

	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown, Hungarian = Hugarian }

	/// <summary>
	/// Only seven platforms are listed, fewer than in Unity's RuntimePlatform, so an int cast to or
	/// from this enum need not give Unity's value.
	/// </summary>
	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

	/// <summary>The running application: levels, paths, quitting.</summary>
	public static class Application
	{
		public static string loadedLevelName { get; internal set; } = "";
		/// <summary>
		/// This is the system temp folder, shared by every run, where Unity gives a folder of the
		/// application's own.
		/// </summary>
		public static string persistentDataPath { get; internal set; } = System.IO.Path.GetTempPath();
		/// <summary>
		/// This is also the temp folder, where Unity points at the game's data folder.
		/// </summary>
		public static string dataPath { get; internal set; } = System.IO.Path.GetTempPath();
		/// <summary>
		/// This stays English unless the host sets it, where Unity reads the language of the
		/// device.
		/// </summary>
		public static SystemLanguage systemLanguage { get; internal set; } = SystemLanguage.English;
		/// <summary>The game is a mobile game built for Android; the host may set another platform.</summary>
		public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.Android;
		/// <summary>Set once the game asks to quit; the host reads it.</summary>
		public static bool quitRequested { get; internal set; }

		/// <summary>Loads the level at the end of this frame.</summary>
		public static void LoadLevel(string name) { Engine.pendingLevel = name; }
		/// <summary>
		/// Only the flag is set: the engine goes on running frames for as long as Frame is called,
		/// where Unity closes the player.
		/// </summary>
		public static void Quit() { quitRequested = true; }
	}

	/// <summary>Logging; the host can read what was logged.</summary>
	public static class Debug
	{
		/// <summary>Every line logged, errors marked "Error: ", exceptions "Exception: ".</summary>
		public static readonly List<string> lines = new List<string>();

		static void Write(string line)
		{
			// Lines are kept only in this list, with no console or log file, where Unity writes
			// them to its console and log.
			lines.Add(line);
		}
		public static void Log(object message) { Write(message?.ToString() ?? "Null"); }
		/// <summary>
		/// The "Error: " prefix is part of the stored text here; Unity leaves the message as it is
		/// and marks the entry by its log type.
		/// </summary>
		public static void LogError(object message) { Write("Error: " + message); }
		public static void LogException(Exception e) { Write("Exception: " + e); }
	}
}
