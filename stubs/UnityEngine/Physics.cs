// Stand-in for Unity 4's physics (UnityEngine: Collider, BoxCollider, SphereCollider, Rigidbody,
// RaycastHit, LayerMask, Physics): written for this project so the game's scripts build and run
// without Unity. Raycasts test the enabled colliders of active scene objects at their current
// transforms; trigger and mouse messages are sent from the engine's frame hooks.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// A shape on a GameObject that rays and triggers can meet. Unlike a Behaviour it gets no
	/// messages of its own, but it can be switched off with <c>enabled</c>.
	/// </summary>
	public class Collider : Component
	{
		/// <summary>Every collider made so far, pruned of dead ones; the physics passes read it.</summary>
		internal static readonly List<Collider> all = new List<Collider>();

		static Collider() { Physics.Init(); }
		public Collider() { all.Add(this); }

		public bool enabled = true;
		public bool isTrigger;

		/// <summary>Enabled and on an active, live object of the scene (not a prefab asset).</summary>
		internal bool Active
		{
			get
			{
				GameObject go = gameObjectRef;
				return enabled && !destroyed && go != null && !go.destroyed && !Engine.IsAsset(go) && go.activeInHierarchy;
			}
		}

		/// <summary>World axis-aligned box around the shape at its current transform; empty (zero)
		/// when the collider is disabled or its object inactive, as in Unity.</summary>
		public Bounds bounds { get { return Active ? WorldBounds() : new Bounds(Vector3.zero, Vector3.zero); } }

		/// <summary>The Rigidbody on this object or the nearest parent that has one.</summary>
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}

		/// <summary>Casts the ray against this collider alone.</summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			if (!Active || ray.direction == Vector3.zero) return false;
			if (!Intersect(ray.origin, ray.direction, out float t, out Vector3 normal) || t > distance) return false;
			hitInfo = new RaycastHit(ray.origin + ray.direction * t, normal, t, this);
			return true;
		}

		internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }

		/// <summary>Distance along the (unit) direction to where the ray enters the shape, and the
		/// surface normal there. A ray that starts inside the shape does not hit it.</summary>
		internal virtual bool Intersect(Vector3 origin, Vector3 direction, out float t, out Vector3 normal)
		{
			t = 0f;
			normal = Vector3.zero;
			return false;
		}

		/// <summary>A sphere's world centre and radius, for the exact sphere-sphere overlap.</summary>
		internal virtual bool WorldSphere(out Vector3 centre, out float radius)
		{
			centre = Vector3.zero;
			radius = 0f;
			return false;
		}
	}

	/// <summary>An oriented box: <c>center</c> and <c>size</c> in local space, placed by the object's
	/// world position, rotation and lossy scale.</summary>
	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override Bounds WorldBounds()
		{
			Transform tr = transform;
			Vector3 pos = tr.position, scale = tr.lossyScale, half = size * 0.5f;
			Quaternion rot = tr.rotation;
			var b = new Bounds(pos + rot * Vector3.Scale(scale, center), Vector3.zero);
			for (int i = 0; i < 8; i++)
			{
				var corner = new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z);
				b.Encapsulate(pos + rot * Vector3.Scale(scale, center + corner));
			}
			return b;
		}

		internal override bool Intersect(Vector3 origin, Vector3 direction, out float t, out Vector3 normal)
		{
			t = 0f;
			normal = Vector3.zero;
			Transform tr = transform;
			Vector3 scale = tr.lossyScale;
			if (scale.x == 0f || scale.y == 0f || scale.z == 0f) return false;
			Quaternion toLocal = Quaternion.Inverse(tr.rotation);
			// Into box space: same ray parameter t, since the map is affine.
			Vector3 o = Div(toLocal * (origin - tr.position), scale) - center;
			Vector3 d = Div(toLocal * direction, scale);
			Vector3 half = size * 0.5f;
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				if (d[i] == 0f)
				{
					if (o[i] < -half[i] || o[i] > half[i]) return false;
					continue;
				}
				float t1 = (-half[i] - o[i]) / d[i], t2 = (half[i] - o[i]) / d[i];
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > enter) { enter = t1; axis = i; }
				if (t2 < exit) exit = t2;
				if (enter > exit) return false;
			}
			if (axis < 0 || enter < 0f) return false;
			Vector3 n = Vector3.zero;
			n[axis] = d[axis] > 0f ? -1f : 1f;
			normal = (tr.rotation * Div(n, scale)).normalized;
			t = enter;
			return true;
		}

		static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(a.x / b.x, a.y / b.y, a.z / b.z); }
	}

	/// <summary>A sphere: <c>center</c> in local space, <c>radius</c> scaled by the largest absolute
	/// component of the object's lossy scale.</summary>
	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		internal override bool WorldSphere(out Vector3 c, out float r)
		{
			Vector3 s = transform.lossyScale;
			c = transform.TransformPoint(center);
			r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
			return true;
		}

		internal override Bounds WorldBounds()
		{
			WorldSphere(out Vector3 c, out float r);
			return new Bounds(c, Vector3.one * (2f * r));
		}

		internal override bool Intersect(Vector3 origin, Vector3 direction, out float t, out Vector3 normal)
		{
			t = 0f;
			normal = Vector3.zero;
			WorldSphere(out Vector3 c, out float r);
			Vector3 m = origin - c;
			float cc = Vector3.Dot(m, m) - r * r;
			if (cc < 0f) return false;
			float b = Vector3.Dot(m, direction), disc = b * b - cc;
			if (disc < 0f || b > 0f) return false;
			t = -b - Mathf.Sqrt(disc);
			if (t < 0f) t = 0f;
			normal = (origin + direction * t - c).normalized;
			return true;
		}
	}

	/// <summary>What a raycast hit.</summary>
	public struct RaycastHit
	{
		Vector3 m_Point, m_Normal;
		float m_Distance;
		Collider m_Collider;

		internal RaycastHit(Vector3 point, Vector3 normal, float distance, Collider collider)
		{
			m_Point = point;
			m_Normal = normal;
			m_Distance = distance;
			m_Collider = collider;
		}

		public Vector3 point { get { return m_Point; } set { m_Point = value; } }
		public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }
		public Collider collider { get { return m_Collider; } }
		public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
		public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
	}

	/// <summary>
	/// A body the physics step moves: each fixed step a non-kinematic body falls under
	/// <see cref="Physics.gravity"/> (when <c>useGravity</c>) and its transform moves by <c>velocity</c>.
	/// Collisions are not resolved.
	/// </summary>
	public class Rigidbody : Component
	{
		internal static readonly List<Rigidbody> all = new List<Rigidbody>();

		static Rigidbody() { Physics.Init(); }
		public Rigidbody() { all.Add(this); }

		public Vector3 velocity;
		public bool isKinematic;
		public bool useGravity = true;
	}

	/// <summary>A set of layers as bits; the layer names come from Unity's built-in ones plus what
	/// the host gives with <see cref="SetLayerName"/>.</summary>
	public struct LayerMask
	{
		static readonly string[] names = new string[32];

		static LayerMask()
		{
			names[0] = "Default";
			names[1] = "TransparentFX";
			names[2] = "Ignore Raycast";
			names[4] = "Water";
			names[5] = "UI";
		}

		int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }

		/// <summary>Names a user layer, as the project's tag manager does in Unity. The host calls
		/// this before loading scenes (e.g. layer 8 "EasyTouch"); names survive Host.Reset.</summary>
		public static void SetLayerName(int layer, string name) { names[layer] = string.IsNullOrEmpty(name) ? null : name; }

		/// <summary>The layer's index, or -1 if no layer has that name.</summary>
		public static int NameToLayer(string layerName) { return System.Array.IndexOf(names, layerName); }

		public override string ToString() { return m_Mask.ToString(); }
	}

	/// <summary>
	/// Raycasts against the enabled colliders of active scene objects, triggers included (as in
	/// Unity 4); the fixed-step body motion; trigger messages (after each fixed step and at the
	/// end of each frame) and mouse messages (each frame before Update).
	/// </summary>
	public static class Physics
	{
		public const int IgnoreRaycastLayer = 1 << 2;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		/// <summary>A pair of colliders compared by reference, the lower instance id first.</summary>
		struct Pair : System.IEquatable<Pair>
		{
			internal readonly Collider a, b;
			internal Pair(Collider x, Collider y)
			{
				bool swap = x.GetInstanceID() > y.GetInstanceID();
				a = swap ? y : x;
				b = swap ? x : y;
			}
			public bool Equals(Pair o) { return ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b); }
			public override bool Equals(object o) { return o is Pair p && Equals(p); }
			public override int GetHashCode() { return RuntimeHelpers.GetHashCode(a) * 31 + RuntimeHelpers.GetHashCode(b); }
		}

		static HashSet<Pair> overlapping = new HashSet<Pair>();
		static GameObject mouseOver;

		static Physics()
		{
			Engine.afterFixedStep.Add(FixedStep);
			Engine.beforeUpdate.Add(MouseMessages);
			Engine.endOfFrame.Add(Triggers);
			Engine.onReset.Add(Reset);
		}

		/// <summary>Hooks the physics steps into the frame; the first Collider or Rigidbody calls it.</summary>
		internal static void Init() { }

		#region Raycast
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(ray.origin, ray.direction, out hitInfo, distance, layerMask);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction.normalized, out hitInfo, distance, layerMask);
		}

		/// <summary>The nearest hit within the distance on a collider whose object's layer is in the mask.</summary>
		static bool Cast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			if (direction == Vector3.zero || distance < 0f) return false;
			Collider best = null;
			float bestT = distance;
			Vector3 bestNormal = Vector3.zero;
			for (int i = 0; i < Collider.all.Count; i++)
			{
				Collider c = Collider.all[i];
				if (!c.Active || (layerMask & (1 << c.gameObjectRef.layer)) == 0) continue;
				if (c.Intersect(origin, direction, out float t, out Vector3 n) && t <= bestT && (best == null || t < bestT))
				{
					best = c;
					bestT = t;
					bestNormal = n;
				}
			}
			if (best == null) return false;
			hitInfo = new RaycastHit(origin + direction * bestT, bestNormal, bestT, best);
			return true;
		}
		#endregion

		#region Frame steps
		static void FixedStep()
		{
			float dt = Time.deltaTime;
			Rigidbody.all.RemoveAll(r => r.destroyed || (r.gameObjectRef != null && r.gameObjectRef.transform.root.gameObject.destroyed));
			foreach (Rigidbody rb in Rigidbody.all.ToList())
			{
				GameObject go = rb.gameObjectRef;
				if (rb.isKinematic || go == null || Engine.IsAsset(go) || !go.activeInHierarchy) continue;
				if (rb.useGravity) rb.velocity += gravity * dt;
				rb.transform.position += rb.velocity * dt;
			}
			Triggers();
		}

		/// <summary>Sends OnTriggerEnter / OnTriggerExit to both objects of each pair (one collider
		/// a trigger, on different objects; and to a compound body's Rigidbody object) whose world
		/// bounds start or stop overlapping. A pair whose collider is switched off, deactivated or
		/// destroyed is dropped without a message, as Unity 4 does.</summary>
		static void Triggers()
		{
			Collider.all.RemoveAll(c => c.destroyed || (c.gameObjectRef != null && c.gameObjectRef.transform.root.gameObject.destroyed));
			var live = Collider.all.Where(c => c.Active).ToList();
			var boxes = live.ToDictionary(c => c, c => c.WorldBounds());
			var now = new HashSet<Pair>();
			foreach (Collider trig in live.Where(c => c.isTrigger))
				foreach (Collider other in live)
				{
					if (other.gameObjectRef == trig.gameObjectRef || (other.isTrigger && other.GetInstanceID() < trig.GetInstanceID())) continue;
					if (Overlap(trig, boxes[trig], other, boxes[other])) now.Add(new Pair(trig, other));
				}
			var entered = now.Where(p => !overlapping.Contains(p)).ToList();
			var exited = overlapping.Where(p => !now.Contains(p) && p.a.Active && p.b.Active).ToList();
			overlapping = now;
			foreach (Pair p in exited) Send(p, "OnTriggerExit");
			foreach (Pair p in entered) Send(p, "OnTriggerEnter");
		}

		static bool Overlap(Collider a, Bounds ab, Collider b, Bounds bb)
		{
			if (a.WorldSphere(out Vector3 ca, out float ra) && b.WorldSphere(out Vector3 cb, out float rb))
				return (ca - cb).sqrMagnitude <= (ra + rb) * (ra + rb);
			return ab.Intersects(bb);
		}

		static void Send(Pair p, string message)
		{
			SendTo(p.a, p.b, message);
			SendTo(p.b, p.a, message);
		}

		/// <summary>To the collider's object and, when the collider is a child of a Rigidbody's
		/// object (a compound body), to the body's object as well, as Unity does.</summary>
		static void SendTo(Collider c, Collider other, string message)
		{
			if (c.Active && other.Active) Engine.SendMessage(c.gameObjectRef, message, other, true);
			Rigidbody body = c.attachedRigidbody;
			if (body != null && body.gameObjectRef != c.gameObjectRef && c.Active && other.Active) Engine.SendMessage(body.gameObjectRef, message, other, true);
		}

		/// <summary>OnMouseEnter / OnMouseOver / OnMouseExit for the nearest collider under
		/// Input.mousePosition, seen through Camera.main (its culling mask, not Ignore Raycast).</summary>
		static void MouseMessages()
		{
			Camera cam = Camera.main;
			GameObject under = null;
			if (cam != null && Raycast(cam.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, Mathf.Infinity, cam.cullingMask & DefaultRaycastLayers))
				under = hit.collider.gameObject;
			GameObject previous = mouseOver;
			mouseOver = under;
			if (!ReferenceEquals(previous, under) && previous != null) Engine.SendMessage(previous, "OnMouseExit", null, true);
			if (under == null) return;
			if (!ReferenceEquals(previous, under)) Engine.SendMessage(under, "OnMouseEnter", null, true);
			Engine.SendMessage(under, "OnMouseOver", null, true);
		}

		static void Reset()
		{
			overlapping = new HashSet<Pair>();
			mouseOver = null;
			Collider.all.Clear();
			Rigidbody.all.Clear();
		}
		#endregion
	}
}
