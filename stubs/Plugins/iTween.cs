// Stand-in for the iTween plugin: written for this project so the game's scripts build and run without Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Tweens stepped once a frame by the engine (after coroutines, on the scaled Time.deltaTime):
/// values handed to an onupdate callback, moves, scales and shakes of a GameObject, with easing,
/// delay, looping and callbacks sent through SendMessage; and placing an object along a
/// Catmull-Rom path. Argument keys and ease/loop names are case-insensitive.
/// </summary>
public class iTween
{
	enum Kind { Value, MoveTo, MoveBy, ScaleTo, ScaleFrom, Shake }
	enum Loop { None, Loop, PingPong }

	/// <summary>One running (or delayed) tween.</summary>
	sealed class Tween
	{
		internal GameObject target;
		internal Kind kind;
		internal Dictionary<string, object> args;
		internal string name, ease;
		internal Loop loop;
		internal float time, delayLeft, elapsed;
		internal bool local, started, stopped, forward = true;
		/// <summary>MoveBy: something else moved the object (or its parent) while it ran.</summary>
		internal bool disturbed;
		internal int createdFrame;
		/// <summary>Value tweens: the ends (float, Vector2, Vector3, Color or Rect).</summary>
		internal object from, to;
		/// <summary>Move/scale/shake: start and end (MoveBy: the total offset; Shake: the amount).</summary>
		internal Vector3 start, end, applied, lastSet;
		internal Quaternion startRotation;
	}

	static readonly List<Tween> tweens = new List<Tween>();
	const float Epsilon = 1e-5f;

	static iTween()
	{
		Engine.afterCoroutines.Add(StepAll);
		Engine.onReset.Add(tweens.Clear);
	}

	#region Public API
	/// <summary>Key/value pairs into a Hashtable; keys are stored lower-case.</summary>
	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable();
		if (args.Length % 2 != 0) Debug.LogError("Tween Error: Hash requires an even number of arguments!");
		for (int i = 0; i + 1 < args.Length; i += 2)
			if (args[i] != null) table[args[i].ToString().ToLowerInvariant()] = args[i + 1];
		return table;
	}

	/// <summary>Tweens from "from" to "to" and sends each value to "onupdate".</summary>
	public static void ValueTo(GameObject target, Hashtable args)
	{
		Tween t = Create(target, Kind.Value, args);
		if (t == null) return;
		t.from = Number(Get(t.args, "from"));
		t.to = Number(Get(t.args, "to"));
		if (t.from == null || t.to == null || t.from.GetType() != t.to.GetType() || !(t.from is float || t.from is Vector3 || t.from is Vector2 || t.from is Color || t.from is Rect))
		{
			Debug.LogError("iTween Error: ValueTo needs 'from' and 'to' of the same supported type (float, Vector2, Vector3, Color, Rect).");
			return;
		}
		tweens.Add(t);
	}

	/// <summary>Moves to "position" (Vector3 or Transform) and/or "x"/"y"/"z", world or "islocal".</summary>
	public static void MoveTo(GameObject target, Hashtable args) { Add(Create(target, Kind.MoveTo, args)); }

	/// <summary>Moves by "amount" and/or "x"/"y"/"z" along the object's own axes, adding to any other motion.</summary>
	public static void MoveBy(GameObject target, Hashtable args) { Add(Create(target, Kind.MoveBy, args)); }

	/// <summary>Scales (localScale) to "scale" (Vector3 or Transform) and/or "x"/"y"/"z".</summary>
	public static void ScaleTo(GameObject target, Hashtable args) { Add(Create(target, Kind.ScaleTo, args)); }

	/// <summary>Sets the scale to "scale" and/or "x"/"y"/"z" at once and tweens back to the current one.</summary>
	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		Tween t = Create(target, Kind.ScaleFrom, args);
		if (t == null) return;
		t.end = target.transform.localScale;
		t.start = Axes(t.args, Scale(Get(t.args, "scale")) ?? t.end);
		target.transform.localScale = t.start;
		tweens.Add(t);
	}

	/// <summary>Shakes the position randomly by up to "amount" and/or "x"/"y"/"z", fading over the
	/// time, and ends where it started.</summary>
	public static void ShakePosition(GameObject target, Hashtable args) { Add(Create(target, Kind.Shake, args)); }

	/// <summary>Places the object (world position) at a fraction of the spline through the points.</summary>
	public static void PutOnPath(GameObject target, Vector3[] path, float percent)
	{
		if (target == null || path == null || path.Length == 0) return;
		target.transform.position = PointOnPath(path, percent);
	}

	/// <summary>Places the object at a fraction of the spline through the transforms' positions.</summary>
	public static void PutOnPath(GameObject target, Transform[] path, float percent)
	{
		if (path == null) return;
		var points = new Vector3[path.Length];
		for (int i = 0; i < path.Length; i++) points[i] = path[i].position;
		PutOnPath(target, points, percent);
	}

	/// <summary>Editor gizmo drawing in the plugin; nothing is drawn here.</summary>
	public static void DrawPath(Transform[] path) { }

	/// <summary>Stops every tween on the object, where it stands.</summary>
	public static void Stop(GameObject target)
	{
		foreach (Tween t in tweens.ToArray())
			if (t.target == (object)target) Remove(t);
	}

	/// <summary>Stops the tweens with this "name" on the object.</summary>
	public static void StopByName(GameObject target, string name)
	{
		foreach (Tween t in tweens.ToArray())
			if (t.target == (object)target && t.name == name) Remove(t);
	}
	#endregion

	#region Setup
	static Tween Create(GameObject target, Kind kind, Hashtable table)
	{
		if (target == null) { Debug.LogError("iTween Error: the target GameObject is null."); return null; }
		var args = new Dictionary<string, object>();
		if (table != null)
			foreach (DictionaryEntry e in table)
				if (e.Key != null) args[e.Key.ToString().ToLowerInvariant()] = e.Value;
		var t = new Tween
		{
			target = target, kind = kind, args = args,
			name = Get(args, "name") as string,
			ease = (Get(args, "easetype") as string ?? "easeOutExpo").ToLowerInvariant(),
			time = Float(Get(args, "time"), 1f),
			delayLeft = Float(Get(args, "delay"), 0f),
			local = Get(args, "islocal") is bool b && b,
			createdFrame = Engine.frameCount,
		};
		switch ((Get(args, "looptype") as string ?? "none").ToLowerInvariant())
		{
			case "loop": t.loop = Loop.Loop; break;
			case "pingpong": t.loop = Loop.PingPong; break;
		}
		return t;
	}

	static void Add(Tween t) { if (t != null) tweens.Add(t); }

	/// <summary>The tween starts (after its delay): captures where it starts from, replaces a
	/// running tween of the same kind on the object (values stack freely) and sends onstart. A
	/// running tween with the very same arguments is kept and this one dropped instead, as iTween
	/// does for a tween asked for again every frame.</summary>
	static void Begin(Tween t)
	{
		t.started = true;
		Transform tr = t.target.transform;
		switch (t.kind)
		{
			case Kind.MoveTo:
				t.start = t.local ? tr.localPosition : tr.position;
				object position = Get(t.args, "position");
				Vector3 end = t.start;
				if (position is Vector3 v) end = v;
				else if (position is Transform pt) end = t.local && tr.parent != null ? tr.parent.InverseTransformPoint(pt.position) : pt.position;
				t.end = Axes(t.args, end);
				break;
			case Kind.MoveBy:
				t.start = t.lastSet = tr.position;
				t.startRotation = tr.rotation;
				t.end = Axes(t.args, Get(t.args, "amount") is Vector3 a ? a : Vector3.zero);
				break;
			case Kind.ScaleTo:
				t.start = tr.localScale;
				t.end = Axes(t.args, Scale(Get(t.args, "scale")) ?? t.start);
				break;
			case Kind.Shake:
				t.start = t.local ? tr.localPosition : tr.position;
				t.end = Axes(t.args, Get(t.args, "amount") is Vector3 s ? s : Vector3.zero);
				break;
		}
		if (t.kind != Kind.Value)
			foreach (Tween other in tweens.ToArray())
				if (other != t && other.started && other.target == (object)t.target && Group(other.kind) == Group(t.kind))
				{
					if (other.kind == t.kind && Same(other.args, t.args)) { Remove(t); return; }
					Remove(other);
				}
		Callback(t, "onstart", Get(t.args, "onstartparams"));
	}

	static bool Same(Dictionary<string, object> a, Dictionary<string, object> b)
	{
		if (a.Count != b.Count) return false;
		foreach (KeyValuePair<string, object> e in a)
			if (!b.TryGetValue(e.Key, out object v) || !Equals(e.Value, v)) return false;
		return true;
	}

	static int Group(Kind k)
	{
		return k == Kind.MoveTo || k == Kind.MoveBy ? 1 : k == Kind.ScaleTo || k == Kind.ScaleFrom ? 2 : k == Kind.Shake ? 3 : 0;
	}

	static void Remove(Tween t)
	{
		t.stopped = true;
		tweens.Remove(t);
	}
	#endregion

	#region Stepping
	/// <summary>Once a frame: advances every tween by Time.deltaTime. A tween does not move in the
	/// frame it was made; its target being destroyed or inactive drops it.</summary>
	static void StepAll()
	{
		foreach (Tween t in tweens.ToArray())
		{
			if (t.stopped) continue;
			if (t.target == null || !t.target.activeInHierarchy || Engine.IsAsset(t.target)) { Remove(t); continue; }
			if (Engine.frameCount <= t.createdFrame) continue;
			float dt = Time.deltaTime;
			if (dt <= 0f) continue;
			if (!t.started)
			{
				t.delayLeft -= dt;
				if (t.delayLeft > 0f) continue;
				dt = -t.delayLeft;
				Begin(t);
				if (t.stopped) continue;
			}
			Step(t, dt);
		}
	}

	static void Step(Tween t, float dt)
	{
		t.elapsed += dt;
		bool done = false;
		float p;
		if (t.loop == Loop.None)
		{
			done = t.elapsed >= t.time - Epsilon;
			p = done ? 1f : t.elapsed / t.time;
		}
		else if (t.time <= 0f) p = 1f;
		else
		{
			while (t.elapsed >= t.time)
			{
				t.elapsed -= t.time;
				if (t.loop == Loop.PingPong) t.forward = !t.forward;
			}
			p = t.elapsed / t.time;
			if (!t.forward) p = 1f - p;
		}
		object value = Apply(t, done ? 1f : Ease(t.ease, p), done);
		if (t.stopped || t.target == null) return;
		Callback(t, "onupdate", t.kind == Kind.Value ? value : Get(t.args, "onupdateparams"));
		if (!done || t.stopped) return;
		Remove(t);
		Callback(t, "oncomplete", Get(t.args, "oncompleteparams"));
	}

	/// <summary>Sets the eased state; at the end the exact end value.</summary>
	static object Apply(Tween t, float e, bool end)
	{
		Transform tr = t.target.transform;
		switch (t.kind)
		{
			case Kind.Value:
				return end ? t.to : Lerp(t.from, t.to, e);
			case Kind.MoveTo:
				Vector3 pos = end ? t.end : t.start + (t.end - t.start) * e;
				if (t.local) tr.localPosition = pos;
				else tr.position = pos;
				break;
			case Kind.MoveBy:
				// Moves by the change since the last step (as Translate in self space does), so other
				// motion adds up; undisturbed, the end lands exactly on start + offset.
				Vector3 offset = t.end * e;
				t.disturbed |= tr.position != t.lastSet || tr.rotation != t.startRotation;
				if (end && !t.disturbed) tr.position = t.start + t.startRotation * t.end;
				else tr.Translate(offset - t.applied, Space.Self);
				t.applied = offset;
				t.lastSet = tr.position;
				break;
			case Kind.ScaleTo:
			case Kind.ScaleFrom:
				tr.localScale = end ? t.end : t.start + (t.end - t.start) * e;
				break;
			case Kind.Shake:
				float fade = end ? 0f : 1f - e;
				Vector3 shake = new Vector3(Random.Range(-t.end.x, t.end.x), Random.Range(-t.end.y, t.end.y), Random.Range(-t.end.z, t.end.z)) * fade;
				if (t.local) tr.localPosition = t.start + shake;
				else tr.position = t.start + shake;
				break;
		}
		return null;
	}

	/// <summary>Sends the named callback ("onupdate", ...) to its "...target", by default the tweened object.</summary>
	static void Callback(Tween t, string key, object arg)
	{
		if (!(Get(t.args, key) is string method) || method.Length == 0) return;
		GameObject receiver = Get(t.args, key + "target") as GameObject ?? t.target;
		if (receiver == null) return;
		receiver.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
	}
	#endregion

	#region Values
	static object Get(Dictionary<string, object> args, string key)
	{
		return args.TryGetValue(key, out object v) ? v : null;
	}

	/// <summary>ints, doubles and other numbers read as floats.</summary>
	static object Number(object v)
	{
		return v is IConvertible && !(v is string) && !(v is bool) ? Convert.ToSingle(v) : v;
	}

	static float Float(object v, float fallback)
	{
		return Number(v) is float f ? f : fallback;
	}

	static Vector3? Scale(object v)
	{
		if (v is Vector3 s) return s;
		if (v is Transform tr) return tr.localScale;
		return null;
	}

	/// <summary>The vector with "x", "y", "z" put in where given.</summary>
	static Vector3 Axes(Dictionary<string, object> args, Vector3 v)
	{
		v.x = Float(Get(args, "x"), v.x);
		v.y = Float(Get(args, "y"), v.y);
		v.z = Float(Get(args, "z"), v.z);
		return v;
	}

	/// <summary>Unclamped interpolation (back and elastic easings overshoot).</summary>
	static object Lerp(object a, object b, float e)
	{
		switch (a)
		{
			case float f: return f + ((float)b - f) * e;
			case Vector3 v: return v + ((Vector3)b - v) * e;
			case Vector2 v2: return v2 + ((Vector2)b - v2) * e;
			case Color c:
				Color d = (Color)b;
				return new Color(c.r + (d.r - c.r) * e, c.g + (d.g - c.g) * e, c.b + (d.b - c.b) * e, c.a + (d.a - c.a) * e);
			case Rect r:
				Rect s = (Rect)b;
				return new Rect(r.x + (s.x - r.x) * e, r.y + (s.y - r.y) * e, r.width + (s.width - r.width) * e, r.height + (s.height - r.height) * e);
		}
		return b;
	}
	#endregion

	#region Easing
	/// <summary>Penner's easings by (lower-case) name; unknown names use the default easeOutExpo.</summary>
	static float Ease(string name, float t)
	{
		if (name == "linear") return t;
		if (name == "spring") return (Mathf.Sin(t * Mathf.PI * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t));
		string curve;
		int mode;
		if (name.StartsWith("easeinout")) { mode = 2; curve = name.Substring(9); }
		else if (name.StartsWith("easein")) { mode = 0; curve = name.Substring(6); }
		else if (name.StartsWith("easeout")) { mode = 1; curve = name.Substring(7); }
		else { mode = 1; curve = "expo"; }
		if (curve == "bounce")
		{
			if (mode == 1) return BounceOut(t);
			if (mode == 0) return 1f - BounceOut(1f - t);
			return t < 0.5f ? (1f - BounceOut(1f - 2f * t)) * 0.5f : BounceOut(2f * t - 1f) * 0.5f + 0.5f;
		}
		Func<float, float> easeIn;
		switch (curve)
		{
			case "quad": easeIn = x => x * x; break;
			case "cubic": easeIn = x => x * x * x; break;
			case "quart": easeIn = x => x * x * x * x; break;
			case "quint": easeIn = x => x * x * x * x * x; break;
			case "sine": easeIn = x => 1f - Mathf.Cos(x * Mathf.PI * 0.5f); break;
			case "circ": easeIn = x => 1f - Mathf.Sqrt(Mathf.Max(0f, 1f - x * x)); break;
			case "back":
				float s = mode == 2 ? 1.70158f * 1.525f : 1.70158f;
				easeIn = x => x * x * ((s + 1f) * x - s);
				break;
			case "elastic":
				float period = mode == 2 ? 0.45f : 0.3f;
				easeIn = x => x <= 0f ? 0f : x >= 1f ? 1f : -Mathf.Pow(2f, 10f * (x - 1f)) * Mathf.Sin((x - 1f - period / 4f) * 2f * Mathf.PI / period);
				break;
			default: easeIn = x => x <= 0f ? 0f : Mathf.Pow(2f, 10f * (x - 1f)); break;
		}
		if (mode == 0) return easeIn(t);
		if (mode == 1) return 1f - easeIn(1f - t);
		return t < 0.5f ? easeIn(2f * t) * 0.5f : 1f - easeIn(2f - 2f * t) * 0.5f;
	}

	static float BounceOut(float t)
	{
		const float n = 7.5625f, d = 2.75f;
		if (t < 1f / d) return n * t * t;
		if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
		if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
		t -= 2.625f / d;
		return n * t * t + 0.984375f;
	}
	#endregion

	#region Path
	/// <summary>A point on the Catmull-Rom spline through the points, the fraction spread evenly over
	/// the segments; the ends get mirrored control points (a closed path wraps). Beyond 0..1 the
	/// end segments run on.</summary>
	static Vector3 PointOnPath(Vector3[] path, float percent)
	{
		int n = path.Length;
		if (n == 1) return path[0];
		var pts = new Vector3[n + 2];
		Array.Copy(path, 0, pts, 1, n);
		bool closed = n > 2 && path[0] == path[n - 1];
		pts[0] = closed ? path[n - 2] : path[0] + (path[0] - path[1]);
		pts[n + 1] = closed ? path[1] : path[n - 1] + (path[n - 1] - path[n - 2]);
		int sections = n - 1;
		int i = Mathf.Clamp(Mathf.FloorToInt(percent * sections), 0, sections - 1);
		float u = percent * sections - i;
		Vector3 a = pts[i], b = pts[i + 1], c = pts[i + 2], d = pts[i + 3];
		return 0.5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
	}
	#endregion
}
