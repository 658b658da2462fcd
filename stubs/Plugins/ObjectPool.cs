// Stand-in for the ObjectPool plugin (ObjectPool; ObjectPoolExtensions.cs in src/ forwards to it):
// written for this project so the game's scripts build and run without Unity.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Reuses copies of prefabs: CreatePool makes a prefab poolable, Spawn hands out an inactive pooled
/// copy (or a new one), active and placed, and Recycle deactivates a spawned copy and keeps it for
/// the next Spawn. Copies destroyed meanwhile (a scene load) are dropped; a reset clears the pools.
/// </summary>
public static class ObjectPool
{
	/// <summary>Per pooled prefab: its inactive copies waiting to be spawned.</summary>
	static readonly Dictionary<Component, List<Component>> pooled = new Dictionary<Component, List<Component>>(ReferenceEqualityComparer.Instance);
	/// <summary>Per spawned copy out of its pool: its prefab.</summary>
	static readonly Dictionary<Component, Component> spawned = new Dictionary<Component, Component>(ReferenceEqualityComparer.Instance);

	static ObjectPool()
	{
		Engine.onReset.Add(() => { pooled.Clear(); spawned.Clear(); });
	}

	/// <summary>Makes the prefab poolable; a second call for it does nothing.</summary>
	public static void CreatePool<T>(T prefab) where T : Component
	{
		DropDestroyed();
		if (prefab != null && !pooled.ContainsKey(prefab)) pooled[prefab] = new List<Component>();
	}

	/// <summary>An active copy of the prefab at the position and rotation: a pooled one if any is
	/// waiting, else a new one (kept track of if the prefab is pooled).</summary>
	public static T Spawn<T>(T prefab, Vector3 position, Quaternion rotation) where T : Component
	{
		DropDestroyed();
		List<Component> waiting;
		if (!pooled.TryGetValue(prefab, out waiting)) return (T)Object.Instantiate(prefab, position, rotation);
		T obj;
		if (waiting.Count > 0)
		{
			obj = (T)waiting[0];
			waiting.RemoveAt(0);
			obj.transform.position = position;
			obj.transform.rotation = rotation;
			obj.gameObject.SetActive(true);
		}
		else obj = (T)Object.Instantiate(prefab, position, rotation);
		spawned[obj] = prefab;
		return obj;
	}

	/// <summary>Deactivates a spawned copy and keeps it in its pool; destroys anything else.</summary>
	public static void Recycle<T>(T obj) where T : Component
	{
		DropDestroyed();
		Component prefab;
		if (obj != null && spawned.TryGetValue(obj, out prefab) && pooled.ContainsKey(prefab))
		{
			spawned.Remove(obj);
			pooled[prefab].Add(obj);
			obj.gameObject.SetActive(false);
		}
		else if (obj != null) Object.Destroy(obj.gameObject);
	}

	/// <summary>Copies of the prefab spawned and not recycled (not the ones waiting in the pool).</summary>
	public static int Count<T>(T prefab) where T : Component
	{
		DropDestroyed();
		return spawned.Values.Count(p => ReferenceEquals(p, prefab));
	}

	static void DropDestroyed()
	{
		foreach (Component prefab in pooled.Keys.Where(p => !p).ToList()) pooled.Remove(prefab);
		foreach (List<Component> waiting in pooled.Values) waiting.RemoveAll(c => !c);
		foreach (Component copy in spawned.Where(s => !s.Key || !s.Value).Select(s => s.Key).ToList()) spawned.Remove(copy);
	}
}
