using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// This file provides a bunch of extension methods for working with the Object Pool.  These extension
/// methods provide an alternate syntax for working with the object pool that some may find easier to
/// use.
///
/// Normally you'd work with the Object Pool like
///    ObjectPool.CreatePool(...);
///    gameObject.Spawn();
///    gameObject.Recycle();
///
/// With these extensions you can
///    prefab.CreatePool();
///    prefab.Spawn();
///    gameObject.Recycle();
///
/// For example, both these apples will work.
///    Apple prefab = ...;
///    ObjectPool.CreatePool<Apple>(prefab);
///    prefab.CreatePool();
///
/// </summary>
public static class ObjectPoolExtensions
{
	/// <summary>
	/// Create a pool for the prefab.
	/// </summary>
	public static void CreatePool<T>(this T prefab) where T: Component
	{
		// Every method here forwards unchanged to the ObjectPool method of the same name. T must
		// be a Component.
		ObjectPool.CreatePool<T>(prefab);
	}

	/// <summary>
	/// Spawn an instance of prefab
	/// </summary>
	public static T Spawn<T>(this T prefab, Vector3 position, Quaternion rotation) where T: Component
	{
		return ObjectPool.Spawn<T>(prefab, position, rotation);
	}

	/// <summary>
	/// Spawn an instance of prefab
	/// </summary>
	public static T Spawn<T>(this T prefab, Vector3 position) where T: Component
	{
		// Spawns with identity rotation.
		return ObjectPool.Spawn<T>(prefab, position, Quaternion.identity);
	}

	/// <summary>
	/// Spawn and instance of prefab
	/// </summary>
	public static T Spawn<T>(this T prefab) where T: Component
	{
		// Spawns at the world origin with identity rotation.
		return ObjectPool.Spawn<T>(prefab, Vector3.zero, Quaternion.identity);
	}

	/// <summary>
	/// Recycle a spawned instance of prefab
	/// </summary>
	public static void Recycle<T>(this T obj) where T: Component
	{
		ObjectPool.Recycle<T>(obj);
	}

	/// <summary>
	/// The number of instances of a prefab that have been spawned and not deactivated.  ie. It
	/// does not include the number of unused instances in the pool.  
	/// </summary>
	public static int Count<T>(T prefab) where T : Component
	{
		// Count has no "this" parameter, so it must be called as
		// ObjectPoolExtensions.Count(prefab), not on the prefab.
		return ObjectPool.Count<T>(prefab);
	}
}
