// Stand-in for the mobile social plugin (SPFacebook, SPTwitter, SPShareUtility, Singleton<T>, CEvent):
// written for this project so the game's scripts build and run without Unity. Facebook and Twitter
// themselves are not rebuilt: a share is written to an outbox folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>An event raised by a dispatcher: its name and what it carries.</summary>
public class CEvent
{
	public readonly string name;
	public readonly object data;

	public CEvent(string name, object data)
	{
		this.name = name;
		this.data = data;
	}
}

public delegate void EventHandlerFunction();
public delegate void DataEventHandlerFunction(CEvent e);

/// <summary>Keeps listeners by event name and calls them, in the order added, when the event is
/// raised.</summary>
public class EventDispatcher : MonoBehaviour
{
	readonly List<KeyValuePair<string, Delegate>> listeners = new List<KeyValuePair<string, Delegate>>();

	public void addEventListener(string eventName, EventHandlerFunction handler) { Add(eventName, handler); }
	public void addEventListener(string eventName, DataEventHandlerFunction handler) { Add(eventName, handler); }

	public void removeEventListener(string eventName, EventHandlerFunction handler) { Remove(eventName, handler); }
	public void removeEventListener(string eventName, DataEventHandlerFunction handler) { Remove(eventName, handler); }

	void Add(string eventName, Delegate handler)
	{
		listeners.Add(new KeyValuePair<string, Delegate>(eventName, handler));
	}

	void Remove(string eventName, Delegate handler)
	{
		listeners.Remove(new KeyValuePair<string, Delegate>(eventName, handler));
	}

	/// <summary>Calls the event's listeners; data-taking ones get a CEvent with the data.</summary>
	public void dispatch(string eventName, object data = null)
	{
		var e = new CEvent(eventName, data);
		foreach (KeyValuePair<string, Delegate> l in listeners.Where(l => l.Key == eventName).ToList())
		{
			if (l.Value is DataEventHandlerFunction withData) withData(e);
			else ((EventHandlerFunction)l.Value)();
		}
	}
}

/// <summary>
/// The one instance of T: the one in the scene, or else made on first use on its own GameObject
/// that survives scene loads.
/// </summary>
public abstract class Singleton<T> : EventDispatcher where T : EventDispatcher
{
	static T current;

	public static T instance
	{
		get
		{
			if (!current) current = (T)FindObjectOfType(typeof(T));
			if (!current)
			{
				var go = new GameObject(typeof(T).Name);
				DontDestroyOnLoad(go);
				current = go.AddComponent<T>();
			}
			return current;
		}
	}
}

/// <summary>Facebook. Raises "post_succeeded" / "post_failed" for shares made through
/// SPShareUtility; "game_focus_changed" (data: bool) would come from Facebook's own dialogs, which
/// are not rebuilt, so nothing raises it here.</summary>
public class SPFacebook : Singleton<SPFacebook>
{
	public void Init() { }
}

/// <summary>Twitter. Raises "post_succeeded" / "post_failed" for shares made through
/// SPShareUtility.</summary>
public class SPTwitter : Singleton<SPTwitter>
{
	public void Init() { }
}

/// <summary>
/// Shares through the native share sheet. Here a share is written to
/// persistentDataPath/outbox/facebook (or twitter): the text as &lt;stamp&gt;.txt and the image, if
/// any, as &lt;stamp&gt;.png; then "post_succeeded" is raised on the network's instance, or
/// "post_failed" if the files could not be written.
/// </summary>
public static class SPShareUtility
{
	public static void FacebookShare(string text, Texture2D texture = null) { Share("facebook", text, texture, SPFacebook.instance); }

	public static void TwitterShare(string text, Texture2D texture = null) { Share("twitter", text, texture, SPTwitter.instance); }

	static void Share(string network, string text, Texture2D texture, EventDispatcher listeners)
	{
		string result = "post_succeeded";
		try
		{
			string folder = Path.Combine(Application.persistentDataPath, "outbox", network);
			Directory.CreateDirectory(folder);
			string stamp = DateTime.Now.ToString("yyyyMMdd-HHmmss-fff");
			string path = Path.Combine(folder, stamp);
			for (int n = 2; File.Exists(path + ".txt") || File.Exists(path + ".png"); n++)
				path = Path.Combine(folder, stamp + "-" + n);
			File.WriteAllText(path + ".txt", text ?? "");
			if (texture != null) File.WriteAllBytes(path + ".png", texture.EncodeToPNG());
		}
		catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
		{
			result = "post_failed";
		}
		listeners.dispatch(result);
	}
}
