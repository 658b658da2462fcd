// Stand-in for Unity 4's Camera (UnityEngine): written for this project so the game's scripts
// build and run without Unity. Nothing is drawn; the camera keeps its settings and converts
// between screen and world for an orthographic view along +z (rays and screen points also for a
// perspective one).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A camera looking along +z with the screen centre at its x,y; the camera's rotation is ignored.
	/// ScreenToWorldPoint uses the orthographic model whatever <c>orthographic</c> says; a
	/// perspective camera casts its rays and finds screen points through Unity's default field of
	/// view. With the default <c>orthographicSize</c> (half the screen height) 1 world unit = 1 pixel.
	/// </summary>
	public class Camera : Behaviour
	{
		/// <summary>Every camera made so far, pruned of dead ones; <see cref="main"/> reads it.</summary>
		static readonly List<Camera> all = new List<Camera>();

		static Camera() { Engine.onReset.Add(all.Clear); }
		public Camera() { all.Add(this); }

		float? size;

		public bool orthographic = true;
		public float depth;
		public int cullingMask = -1;

		/// <summary>Half the view's height in world units; Screen.height / 2 until a script sets it.</summary>
		public float orthographicSize
		{
			get { return size ?? Screen.height / 2f; }
			set { size = value; }
		}
		public float aspect { get { return Screen.width / (float)Screen.height; } }

		/// <summary>The first enabled camera on an active scene object tagged "MainCamera", else the
		/// first enabled camera on an active scene object.</summary>
		public static Camera main
		{
			get
			{
				all.RemoveAll(c => c.destroyed || (c.gameObjectRef != null && c.gameObjectRef.transform.root.gameObject.destroyed));
				Camera first = null;
				foreach (Camera c in all)
				{
					GameObject go = c.gameObjectRef;
					if (go == null || !c.enabled || Engine.IsAsset(go) || !go.activeInHierarchy) continue;
					if (go.CompareTag("MainCamera")) return c;
					if (first == null) first = c;
				}
				return first;
			}
		}

		/// <summary>Tangent of half Unity's default vertical field of view (60 degrees), for a perspective camera.</summary>
		static readonly float halfView = (float)System.Math.Tan(System.Math.PI / 6);

		/// <summary>World units per screen pixel.</summary>
		float unitsPerPixel { get { return 2f * orthographicSize / Screen.height; } }

		/// <summary>The world point under the screen point; z is the distance in front of the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 cam = transform.position;
			float u = unitsPerPixel;
			return new Vector3(cam.x + (position.x - Screen.width / 2f) * u, cam.y + (position.y - Screen.height / 2f) * u, cam.z + position.z);
		}

		/// <summary>The screen point of a world point; z is its distance in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 cam = transform.position;
			float u = orthographic ? unitsPerPixel : (position.z - cam.z) * halfView * 2f / Screen.height;
			return new Vector3((position.x - cam.x) / u + Screen.width / 2f, (position.y - cam.y) / u + Screen.height / 2f, position.z - cam.z);
		}

		/// <summary>A ray from the camera's plane at the screen point, along +z; for a perspective
		/// camera, from the camera through the screen point.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			if (!orthographic)
				return new Ray(transform.position, new Vector3(position.x - Screen.width / 2f, position.y - Screen.height / 2f, Screen.height / 2f / halfView));
			return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), Vector3.forward);
		}
	}
}
