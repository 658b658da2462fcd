using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds, in code, the scenes the game's jobs need, in place of Unity's scene files: only the
/// objects and the field values the scripts read (the inspector's part). Art is a blank
/// placeholder texture. The screen is 960 x 600 and the camera looks along +z from z = -1000,
/// 1 world unit = 1 pixel; a smaller z is nearer the camera.
/// </summary>
public static class Scenes
{
	/// <summary>The layer EasyTouch also picks on.</summary>
	public const int EasyTouchLayer = 8;

	/// <summary>Registers every scene with the host.</summary>
	public static void RegisterAll()
	{
		LayerMask.SetLayerName(EasyTouchLayer, "EasyTouch");
		Host.RegisterScene("MainMenuLogoScreen", MainMenuLogoScreen);
		Host.RegisterScene("MainMenu", MainMenu);
		Host.RegisterScene("Levels", Levels);
	}

	#region Building blocks
	static readonly Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();

	/// <summary>A blank placeholder for a picture of the game's art.</summary>
	public static Texture2D Art(string name)
	{
		if (!textures.TryGetValue(name, out Texture2D t) || t == null)
			textures[name] = t = new Texture2D(1, 1) { name = name };
		return t;
	}

	static GameObject Make(string name, Vector3 position, Transform parent = null)
	{
		var go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		go.transform.position = position;
		return go;
	}

	/// <summary>A flat picture with a tint-shader material of the given alpha; with a collider
	/// of its size when it can be touched.</summary>
	static GameObject Quad(string name, Vector3 position, Vector2 size, float alpha, bool touchable, Transform parent = null)
	{
		GameObject go = Make(name, position, parent);
		var material = new Material(Shader.Find("Particles/Alpha Blended")) { name = name };
		material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, alpha));
		material.mainTexture = Art(name);
		go.AddComponent<MeshRenderer>().sharedMaterial = material;
		if (touchable) go.AddComponent<BoxCollider>().size = new Vector3(size.x, size.y, 1f);
		return go;
	}

	static void MainCamera()
	{
		GameObject cam = Make("Main Camera", new Vector3(0f, 0f, -1000f));
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>().orthographic = true;
	}

	static ManagerValues Values(int leavesRequired)
	{
		var values = Make("ManagerValues", Vector3.zero).AddComponent<ManagerValues>();
		values.leavesRequiredToWin = leavesRequired;
		return values;
	}

	/// <summary>The plane buttons fade in before they change the scene; it starts clear.</summary>
	static GameObject FadePlane()
	{
		GameObject plane = Quad("FadePlane", new Vector3(0f, 0f, -900f), new Vector2(960f, 600f), 0f, false);
		plane.AddComponent<FadePlane>();
		return plane;
	}

	static T Button<T>(string name, Vector3 position, Vector2 size) where T : MonoBehaviour
	{
		GameObject go = Quad(name, position, size, 0.5f, true);
		go.layer = EasyTouchLayer;
		return go.AddComponent<T>();
	}
	#endregion

	#region Menus
	/// <summary>The game's first scene: the main menu under the logo and splash overlays.</summary>
	static void MainMenuLogoScreen()
	{
		MainMenu();
		GameObject background = Quad("LogoBackground", new Vector3(0f, 0f, -700f), new Vector2(960f, 600f), 0.5f, true);
		GameObject logoText = Quad("LogoText", new Vector3(0f, 40f, -710f), new Vector2(500f, 120f), 0.5f, false);
		if (Application.platform == RuntimePlatform.Android)
		{
			var logo = background.AddComponent<LogoScreenAndroid>();
			logo.background = background;
			logo.textOblavik = logoText;
		}
		else
		{
			var logo = background.AddComponent<LogoScreenController>();
			logo.background = background;
			logo.textOblavik = logoText;
			logo.textPresents = Quad("PresentsText", new Vector3(0f, -60f, -710f), new Vector2(300f, 60f), 0.5f, false);
		}
		Quad("Splash", new Vector3(0f, 0f, -600f), new Vector2(960f, 600f), 0.5f, true).AddComponent<SplashScreenFade>();
	}

	/// <summary>The main menu: Play goes to the level select, Quit leaves.</summary>
	static void MainMenu()
	{
		MainCamera();
		GameObject fadePlane = FadePlane();
		var play = Button<PlayButton>("PlayButton", new Vector3(0f, -40f, 0f), new Vector2(220f, 90f));
		play.levelToLoad = "Levels";
		play.fadePlane = fadePlane;
		play.upTexture = Art("PlayUp");
		play.hoverTexture = Art("PlayHover");
		var quit = Button<QuitButton>("QuitButton", new Vector3(0f, -160f, 0f), new Vector2(160f, 70f));
		quit.fadePlane = fadePlane;
		quit.upTexture = Art("QuitUp");
		quit.hoverTexture = Art("QuitHover");
	}

	/// <summary>The level select: 34 level buttons, the preview with its petal badge and the
	/// play icon.</summary>
	static void Levels()
	{
		MainCamera();
		Make("ManagerLevels", Vector3.zero).AddComponent<ManagerLevels>();
		GameObject fadePlane = FadePlane();
		var buttons = new GameObject[34];
		for (int i = 0; i < buttons.Length; i++)
		{
			string level = "GameLevel" + (i + 1).ToString("00");
			var button = Button<LevelButton>(level + "Button", new Vector3(-430f + (i % 7) * 62f, 220f - (i / 7) * 62f, 0f), new Vector2(54f, 54f));
			button.levelToLoad = level;
			button.upTexture = Art("LevelUp");
			button.hoverTexture = Art("LevelHover");
			button.downTexture = Art("LevelDown");
			button.completedTexture = Art("LevelCompleted");
			buttons[i] = button.gameObject;
		}
		var preview = Quad("LevelPreview", new Vector3(240f, 90f, 0f), new Vector2(360f, 225f), 0.5f, false).AddComponent<LevelPreview>();
		preview.levelButtons = buttons;
		preview.previewImages = new Texture[35];
		preview.previewImages[0] = Art("PreviewNone");
		for (int i = 1; i < 35; i++) preview.previewImages[i] = Art("Preview" + i.ToString("00"));
		var petals = Quad("LevelPetalDisplay", new Vector3(380f, 0f, -1f), new Vector2(60f, 60f), 0.5f, false).AddComponent<LevelPetalDisplay>();
		petals.onePetal = Art("OnePetal");
		petals.twoPetals = Art("TwoPetals");
		var playIcon = Button<PlayIconLevels>("PlayIconLevels", new Vector3(240f, -170f, 0f), new Vector2(110f, 110f));
		playIcon.fadePlane = fadePlane;
		playIcon.upTexture = Art("PlayIconUp");
		playIcon.hoverTexture = Art("PlayIconHover");
	}
	#endregion

	/// <summary>The screen point over an object, for the host's touches.</summary>
	public static Vector2 ScreenPoint(GameObject go)
	{
		Vector3 p = UnityEngine.Camera.main.WorldToScreenPoint(go.transform.position);
		return new Vector2(p.x, p.y);
	}
}
