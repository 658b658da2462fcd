using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds, in code, the scenes the game needs, in place of Unity's scene files: only the
/// objects and the field values the scripts read (the inspector's part). Art is a blank
/// placeholder texture. The screen is 960 x 600 and the camera looks along +z from z = -1000,
/// 1 world unit = 1 pixel; a smaller z is nearer the camera.
/// </summary>
public static class Scenes
{
	/// <summary>The layer EasyTouch picks on.</summary>
	public const int EasyTouchLayer = 8;

	/// <summary>Registers every scene with the host.</summary>
	public static void RegisterAll()
	{
		LayerMask.SetLayerName(EasyTouchLayer, "EasyTouch");
		Host.RegisterScene("MainMenuLogoScreen", MainMenuLogoScreen);
		Host.RegisterScene("MainMenu", MainMenu);
		Host.RegisterScene("Levels", Levels);
		for (int i = 1; i <= 34; i++)
		{
			int level = i;
			Host.RegisterScene("GameLevel" + level.ToString("00"), () => GameLevel(level));
		}
		AudioIds();
		Host.RegisterScene("PhysicsDebug", PhysicsDebug);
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
		go.AddComponent<MeshRenderer>().sharedMaterial = Tint(name, alpha);
		if (touchable) go.AddComponent<BoxCollider>().size = new Vector3(size.x, size.y, 1f);
		return go;
	}

	/// <summary>A tint-shader material showing the named art at the given alpha.</summary>
	static Material Tint(string name, float alpha)
	{
		var material = new Material(Shader.Find("Particles/Alpha Blended")) { name = name };
		material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, alpha));
		material.mainTexture = Art(name);
		return material;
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
		background.layer = EasyTouchLayer;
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
		GameObject splash = Quad("Splash", new Vector3(0f, 0f, -600f), new Vector2(960f, 600f), 0.5f, true);
		splash.layer = EasyTouchLayer;
		splash.AddComponent<SplashScreenFade>();
	}

	/// <summary>The main menu: Play goes to the level select, Quit leaves.</summary>
	static void MainMenu()
	{
		MainCamera();
		Make("ManagerLanguages", Vector3.zero).AddComponent<ManagerLanguages>();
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
		play.beep = quit.beep = AudioClip.Create("Beep", 0.2f);
		SoundAndMusic("MenuMusic");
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
		SoundAndMusic("MenuMusic");
		SceneChange("BackButton", new Vector3(-400f, -240f, 0f), "MainMenu", fadePlane, null);
	}
	#endregion

	#region Level interface
	/// <summary>A button that leaves for another scene with a beep, clearing the pause first.</summary>
	static SceneChangeButton SceneChange(string name, Vector3 position, string levelToLoad, GameObject fadePlane, EleckTek.PauseController pauseController)
	{
		var button = Button<SceneChangeButton>(name, position, new Vector2(110f, 60f));
		button.gameObject.AddComponent<AudioSource>();
		button.beep = AudioClip.Create("Beep", 0.2f);
		button.levelToLoad = levelToLoad;
		button.fadePlane = fadePlane;
		button.pauseController = pauseController;
		button.upTexture = Art(name + "Up");
		button.hoverTexture = Art(name + "Hover");
		return button;
	}

	/// <summary>A button of the level's interface under a group of it.</summary>
	static T UiButton<T>(string name, Vector3 position, Transform parent) where T : MonoBehaviour
	{
		T button = Button<T>(name, position, new Vector2(60f, 60f));
		button.transform.parent = parent;
		return button;
	}

	/// <summary>
	/// The game level's interface: the pause icon (with the PauseController) and its menu, built
	/// shown as the scripts expect (PauseButton, HelpIcon and SettingsIcon hide their groups on
	/// start): resume, restart, the Levels button, retry and view tree; the icon group (help,
	/// settings), the help page with its return button, the settings bar (backdrop, handedness,
	/// music, sounds, mute all). Also a hint hidden while paused and a frame dimmed while paused.
	/// All of it rides on the camera, as the queue does, so the ground scrolls under it.
	/// </summary>
	static void LevelInterface(GameObject fadePlane)
	{
		var pause = Button<PauseButton>("PauseIcon", new Vector3(200f, 255f, -600f), new Vector2(70f, 70f));
		pause.upTexture = Art("PauseUp");
		pause.hoverTexture = Art("PauseHover");
		var controller = pause.pauseController = pause.gameObject.AddComponent<EleckTek.PauseController>();
		Object.FindObjectOfType<MusicControl>().pauseController = controller;

		GameObject display = Quad("PauseDisplay", new Vector3(0f, 0f, -600f), new Vector2(960f, 600f), 0.3f, false);
		Transform menu = Make("PauseGroup", new Vector3(0f, 60f, -610f), display.transform).transform;
		menu.gameObject.AddComponent<PauseGroup>();
		var resume = UiButton<ResumeButton>("ResumeButton", new Vector3(0f, 160f, -610f), menu);
		resume.beep = AudioClip.Create("Beep", 0.2f);
		var restart = UiButton<RestartIcon>("RestartIcon", new Vector3(-120f, 60f, -610f), menu);
		var levels = SceneChange("LevelsButton", new Vector3(120f, 60f, -610f), "Levels", fadePlane, controller);
		levels.transform.parent = menu;
		var retry = UiButton<RetryButton>("RetryButton", new Vector3(-120f, -40f, -610f), menu);
		var viewTree = UiButton<ViewTreeButton>("ViewTreeButton", new Vector3(120f, -40f, -610f), menu);

		Transform icons = Make("IconGroup", new Vector3(0f, -180f, -610f), display.transform).transform;
		var help = UiButton<HelpIcon>("HelpIcon", new Vector3(-60f, -180f, -620f), icons);
		var settings = UiButton<SettingsIcon>("SettingsIcon", new Vector3(40f, -180f, -620f), icons);

		GameObject helpGroup = Make("HelpGroup", new Vector3(0f, 0f, -650f), display.transform);
		Quad("HelpPage", new Vector3(0f, 20f, -650f), new Vector2(600f, 340f), 0.5f, false).transform.parent = helpGroup.transform;
		var hintsReturn = UiButton<HintsReturnButton>("HintsReturnButton", new Vector3(0f, -120f, -660f), helpGroup.transform);

		GameObject settingsGroup = Make("SettingsGroup", new Vector3(150f, -180f, -610f), display.transform);
		Quad("SettingsBackdrop", new Vector3(150f, -180f, -610f), new Vector2(260f, 110f), 0.5f, true, settingsGroup.transform)
			.AddComponent<SettingsBackdrop>().settingsGroup = settingsGroup;
		var handedness = UiButton<HandednessButton>("HandednessButton", new Vector3(95f, -180f, -620f), settingsGroup.transform);
		handedness.texRightHandedUP = Art("RightHandedUp");
		handedness.texRightHandedHOVER = Art("RightHandedHover");
		handedness.texLeftHandedUP = Art("LeftHandedUp");
		handedness.texLeftHandedHOVER = Art("LeftHandedHover");
		var music = UiButton<MuteMusicButton>("MuteMusicButton", new Vector3(155f, -180f, -620f), settingsGroup.transform);
		music.texSoundsOnUP = Art("MusicOnUp");
		music.texSoundsOnHOVER = Art("MusicOnHover");
		music.texSoundsOffUP = Art("MusicOffUp");
		music.texSoundsOffHOVER = Art("MusicOffHover");
		var sounds = UiButton<MuteSoundButton>("MuteSoundButton", new Vector3(210f, -180f, -620f), settingsGroup.transform);
		sounds.texSoundsOnUP = Art("SoundsOnUp");
		sounds.texSoundsOnHOVER = Art("SoundsOnHover");
		sounds.texSoundsOffUP = Art("SoundsOffUp");
		sounds.texSoundsOffHOVER = Art("SoundsOffHover");
		var muteAll = UiButton<MuteButton>("MuteButton", new Vector3(265f, -180f, -620f), settingsGroup.transform);
		muteAll.texSoundsOnUP = Art("MuteOnUp");
		muteAll.texSoundsOnHOVER = Art("MuteOnHover");
		muteAll.texSoundsOffUP = Art("MuteOffUp");
		muteAll.texSoundsOffHOVER = Art("MuteOffHover");

		pause.pauseDisplay = resume.pauseDisplay = display;
		pause.iconGroup = help.iconGroup = hintsReturn.iconGroup = icons.gameObject;
		pause.helpGroup = help.helpGroup = hintsReturn.helpGroup = helpGroup;
		pause.settingsGroup = resume.settingsGroup = help.settingsGroup = settings.settingsGroup = settingsGroup;
		settings.handednessIcon = handedness.gameObject;
		resume.pauseController = restart.pauseController = retry.pauseController = controller;
		restart.fadePlane = retry.fadePlane = fadePlane;
		resume.upTexture = Art("ResumeUp"); resume.hoverTexture = Art("ResumeHover");
		restart.upTexture = Art("RestartUp"); restart.hoverTexture = Art("RestartHover");
		retry.upTexture = Art("RetryUp"); retry.hoverTexture = Art("RetryHover");
		viewTree.upTexture = Art("ViewTreeUp"); viewTree.hoverTexture = Art("ViewTreeHover");
		help.upTexture = Art("HelpUp"); help.hoverTexture = Art("HelpHover");
		hintsReturn.upTexture = Art("ReturnUp"); hintsReturn.hoverTexture = Art("ReturnHover");
		settings.upTexture = Art("SettingsUp"); settings.hoverTexture = Art("SettingsHover");

		Transform hud = Camera.main.transform;
		Quad("ActivityHint", new Vector3(0f, 200f, -300f), new Vector2(300f, 50f), 0.5f, false, hud).AddComponent<InvisibleWhileGamePaused>();
		Quad("HudFrame", new Vector3(0f, 270f, -300f), new Vector2(960f, 60f), 0.5f, false, hud).AddComponent<OpacityShiftWhilePaused>().opacity = 0.2f;
		pause.transform.parent = display.transform.parent = hud;
	}
	#endregion

	#region Ground, sound and music
	/// <summary>The ambient ids loop (music ids do anyway); the others play for the stand-in's
	/// default length.</summary>
	static void AudioIds()
	{
		AudioController.SetClip("MenuAmbient", 60f, true);
		AudioController.SetClip("LastLevelAmbient", 60f, true);
	}

	/// <summary>A scene's sound and music: ManagerSound with the select and attach sounds,
	/// ManagerMusic playing the music id through its AudioController, and the "MusicPlayer"
	/// source that ManagerMusicController plays its track on.</summary>
	static void SoundAndMusic(string music)
	{
		var sound = Make("ManagerSound", Vector3.zero).AddComponent<ManagerSound>();
		sound.soundSelect = AudioClip.Create("SoundSelect", 0.3f);
		sound.soundAttach = AudioClip.Create("SoundAttach", 0.5f);
		var manager = Make("ManagerMusic", Vector3.zero).AddComponent<ManagerMusic>();
		manager.music = music;
		manager.audioControllerLocal = manager.gameObject.AddComponent<AudioController>();
		Make("MusicPlayer", Vector3.zero).AddComponent<AudioSource>();
		Make("ManagerMusicController", Vector3.zero).AddComponent<ManagerMusicController>().musicTrack = AudioClip.Create("MusicTrack", 120f);
	}

	/// <summary>A game level's ground and sound: the environment plane behind everything, whose
	/// collider takes the drags that scroll the camera; the level's music; MusicControl, which
	/// pauses the audio while the game is muted or paused.</summary>
	static void GroundAndSound()
	{
		GameObject ground = Quad("Ground", new Vector3(0f, 0f, 500f), new Vector2(1400f, 600f), 0.5f, true);
		ground.layer = EasyTouchLayer;
		ground.AddComponent<GroundScroll>();
		SoundAndMusic("LevelMusic");
		Make("MusicControl", Vector3.zero).AddComponent<MusicControl>();
	}
	#endregion

	#region Game levels
	/// <summary>Layer of the attachment colliders (BranchAttach casts its connector's ray on it).</summary>
	public const int ConnectLayer = 10;
	/// <summary>Layer of the colliders a placed piece shades the plants with.</summary>
	public const int LightLayer = 9;

	/// <summary>A game level: the tree, the piece queue and its prefabs, the connection
	/// indicator, the health icon, the victory rays and the Next Tree button. Later levels ask
	/// for more leaves.</summary>
	static void GameLevel(int level)
	{
		MainCamera();
		Values(20 + level / 2);
		Make("ManagerEvents", Vector3.zero).AddComponent<ManagerEvents>();
		Make("ManagerLevels", Vector3.zero).AddComponent<ManagerLevels>();
		Make("ManagerLightColliders", Vector3.zero).AddComponent<ManagerLightColliders>();
		Make("ManagerColors", Vector3.zero).AddComponent<ManagerColors>().branchColor = new Color(0.4f, 0.28f, 0.18f, 0.5f);
		Tree();
		Indicator();
		HealthIcon();
		var rays = Make("TreeVictoryRays", new Vector3(0f, -80f, 300f)).AddComponent<TreeVictoryRays>();
		rays.backFace = Quad("VictoryRaysBack", new Vector3(0f, -80f, 300f), new Vector2(700f, 700f), 0.1f, false, rays.transform);
		rays.frontFace = Quad("VictoryRaysFront", new Vector3(0f, -80f, 299f), new Vector2(700f, 700f), 0.1f, false, rays.transform);
		var next = Button<NextTreeButton>("ButtonNextTree", new Vector3(380f, -200f, -300f), new Vector2(150f, 80f));
		next.fadePlane = FadePlane();
		next.hover = Quad("ButtonNextTreeHover", new Vector3(380f, -200f, -301f), new Vector2(150f, 80f), 0f, false, next.transform);
		next.sparkles = Make("ButtonNextTreeSparkles", new Vector3(380f, -200f, -302f), next.transform).AddComponent<ParticleSystem>();
		var queue = Make("ManagerBranches", Vector3.zero).AddComponent<ManagerBranches>();
		queue.limbs = new[] { Piece("Limb01", "limb", 2, 50, 3, 160f, 0.45f), Piece("Limb02", "limb", 2, 30, 3, 150f, 0.45f) };
		queue.branches = new[] { Piece("Branch01", "branch02to03B", 3, 20, 2, 110f, 0.6f), Piece("Branch02", "branch04to09", 3, 65, 2, 100f, 0.6f) };
		queue.sticks = new[] { Piece("Stick01", "stick", 4, 10, 1, 60f, 0.9f), Piece("Stick02", "stick", 4, 70, 1, 60f, 0.9f) };
		Treats(queue, level);
		queue.tutBranches = new GameObject[0];
		GroundAndSound();
		AfterTree("GameLevel" + level.ToString("00"), next.fadePlane, next.transform);
		if (level == 34) LastLevel();
		LevelInterface(next.fadePlane);
		GroundLife(next.fadePlane);
		Tutorials(level, queue);
		LevelAmbience(level);
	}

	/// <summary>The trunk with its attachment colliders: a tip on top, a side on each hand, and in
	/// front of each side, partly over it, an overlap that only sticks fit (where it covers the
	/// side, larger pieces reach the side by a second ray). MoveToTreeZaxis puts it at the tree
	/// depth.</summary>
	static void Tree()
	{
		GameObject tree = Make("Tree", Vector3.zero);
		tree.AddComponent<TreeSendScale>();
		tree.AddComponent<MoveToTreeZaxis>();
		Quad("TreeTrunk", new Vector3(0f, -190f, 0f), new Vector2(60f, 220f), 0.5f, false, tree.transform).AddComponent<BranchColorMatch>();
		ConnectionColliders top = Connection("TrunkTop", "ConnectColliderEnd", tree.transform, new Vector3(0f, -95f, 0f), 20f, 3);
		top.isEndPoint = true;
		top.endPointOffset = new Vector2(0f, 15f);
		foreach (int side in new[] { 1, -1 })
		{
			string hand = side > 0 ? "Right" : "Left";
			Connection("Trunk" + hand, "Tree", tree.transform, new Vector3(25f * side, -165f, 0f), 15f, 3).colliderPerpendicular = 60f * side;
			Connection("TrunkOverlap" + hand, "TreeOverlap", tree.transform, new Vector3(25f * side, -145f, -20f), 15f, 1).colliderPerpendicular = 60f * side;
		}
	}

	/// <summary>An attachment collider: a sphere on the connect layer with its ConnectionColliders.</summary>
	static ConnectionColliders Connection(string name, string tag, Transform parent, Vector3 localPosition, float radius, float size)
	{
		GameObject go = Make(name, Vector3.zero, parent);
		go.transform.localPosition = localPosition;
		go.tag = tag;
		go.layer = ConnectLayer;
		go.AddComponent<SphereCollider>().radius = radius;
		var connection = go.AddComponent<ConnectionColliders>();
		connection.colliderSize = size;
		return connection;
	}

	/// <summary>A queue piece as a prefab, drawn leaning angle degrees right of straight up (a
	/// flip mirrors it): its connector at the base, a body and a tip collider that take pieces
	/// one size smaller (sticks take none), a light collider, and its art. A tutorial piece
	/// names its own script.</summary>
	static GameObject Piece(string name, string type, int leaves, int angle, int size, float length, float iconScale, System.Type script = null)
	{
		GameObject piece = Host.Prefab(name);
		piece.layer = EasyTouchLayer;
		piece.AddComponent<SphereCollider>().radius = 40f;
		var attach = (BranchAttach)piece.AddComponent(script ?? typeof(BranchAttach));
		attach.branchType = type;
		attach.numLeaves = leaves;
		attach.connectAngle = angle;
		attach.connectSize = size;
		attach.iconScaleFactor = iconScale;
		var along = new Vector3(Mathf.Sin(angle * Mathf.Deg2Rad), Mathf.Cos(angle * Mathf.Deg2Rad), 0f) * length;
		Quaternion lean = Quaternion.Euler(0f, 0f, -angle);
		attach.branch = PieceArt(name, piece, lean, new Vector2(20f, length), 0.5f);
		attach.outline = PieceArt(name + "Outline", piece, lean, new Vector2(26f, length + 6f), 0.5f);
		attach.shadows = PieceArt(name + "Shadows", piece, lean, new Vector2(40f, length), 0.3f);
		attach.shadowsQueue = PieceArt(name + "ShadowsQueue", piece, lean, new Vector2(40f, length), 0.3f);
		attach.glow = PieceArt(name + "Glow", piece, lean, new Vector2(40f, length + 20f), 0f);
		attach.matBranch = Tint(name + "Placed", 0.5f);
		attach.matShadows = Tint(name + "ShadowsPlaced", 0.3f);
		attach.parentConnector = Make("ParentConnector", -along * 0.5f, piece.transform);
		attach.connectColliders = new GameObject[0];
		if (size > 1)
		{
			ConnectionColliders body = Connection("ConnectBody", "ConnectColliderBody", piece.transform, new Vector3(0f, 0f, 150f), length * 0.12f, size - 1);
			ConnectionColliders end = Connection("ConnectEnd", "ConnectColliderEnd", piece.transform, along * 0.45f + new Vector3(0f, 0f, 150f), length * 0.1f, size - 1);
			body.colliderAngle = end.colliderAngle = angle;
			end.isEndPoint = end.isLocal = true;
			end.endPointOffset = along * 0.05f;
			end.limbLengthBonus = ManagerValues.limbLengthBonusStep;
			attach.connectColliders = new[] { body.gameObject, end.gameObject };
		}
		GameObject light = Make("LightCollider", Vector3.zero, piece.transform);
		light.layer = LightLayer;
		light.AddComponent<BoxCollider>().size = new Vector3(Mathf.Abs(along.x) + 20f, Mathf.Abs(along.y) + 20f, 1f);
		attach.lightColliders = new[] { light };
		return piece;
	}

	static GameObject PieceArt(string name, GameObject piece, Quaternion lean, Vector2 size, float alpha)
	{
		GameObject art = Quad(name, Vector3.zero, size, alpha, false, piece.transform);
		art.transform.localRotation = lean;
		return art;
	}

	/// <summary>The ring that shows where the held piece's connector is, lit while it fits.</summary>
	static void Indicator()
	{
		GameObject positioner = Make("ConnectionPositioner", new Vector3(0f, 0f, -280f));
		GameObject visual = Quad("ConnectionVisual", new Vector3(0f, 0f, -280f), new Vector2(40f, 40f), 0f, false, positioner.transform);
		positioner.AddComponent<IndicatorRotation>().visual = visual;
		var indicator = Make("ManagerIndicator", Vector3.zero).AddComponent<ManagerIndicator>();
		indicator.connection_Positioner = positioner;
		indicator.connection_Visual = visual;
	}

	/// <summary>The tree health icon: a plant revealed by a mask that rises with the leaves, and
	/// a glow on each gain.</summary>
	static void HealthIcon()
	{
		GameObject icon = Make("TreeHealth", new Vector3(-380f, 40f, -300f));
		icon.AddComponent<TreeHealthPositioner>();
		Quad("TreeHealthPlant", new Vector3(-380f, 40f, -301f), new Vector2(90f, 110f), 0.5f, false, icon.transform);
		Quad("TreeHealthMask", new Vector3(-380f, -15f, -302f), new Vector2(90f, 110f), 0.5f, false, icon.transform).AddComponent<TreeHealthMaskController>();
		Quad("TreeHealthGlow", new Vector3(-380f, 40f, -303f), new Vector2(110f, 130f), 0f, false, icon.transform).AddComponent<TreeHealthGlow>().maxAlpha = 0.6f;
	}
	#endregion

	#region After the tree
	/// <summary>The levels whose tree earns a treat picture: the ones TreatUnlock lists.</summary>
	static readonly string[] treatLevels = { "GameLevel05", "GameLevel06", "GameLevel08", "GameLevel09", "GameLevel11", "GameLevel12", "GameLevel14", "GameLevel15", "GameLevel17", "GameLevel18", "GameLevel21", "GameLevel23" };

	/// <summary>What a level shows once its tree is finished: the share buttons with their
	/// posting controllers, the treat reward on the levels that have one, and on GameLevel03 the
	/// levels-unlocked panel under the Next Tree button.</summary>
	static void AfterTree(string level, GameObject fadePlane, Transform nextTree)
	{
		ShareButtons();
		if (System.Array.IndexOf(treatLevels, level) >= 0) TreatReward(fadePlane);
		if (level == "GameLevel03") LevelsUnlockedPanel(nextTree);
	}

	/// <summary>The Facebook and Twitter buttons (hidden while a screenshot is taken), their
	/// controllers and the vignette a touch shows.</summary>
	static void ShareButtons()
	{
		GameObject vignette = Quad("Vignette", new Vector3(0f, 0f, -850f), new Vector2(960f, 600f), 0.5f, false);
		var facebook = Button<FacebookButton>("FacebookButton", new Vector3(-420f, 250f, -800f), new Vector2(56f, 56f));
		facebook.vignette = vignette;
		facebook.FacebookController = Make("FacebookController", Vector3.zero);
		facebook.FacebookController.AddComponent<MSPFacebookLTBL>();
		facebook.gameObject.AddComponent<InvisibleDuringPosting>();
		var twitter = Button<TwitterButton>("TwitterButton", new Vector3(-350f, 250f, -800f), new Vector2(56f, 56f));
		twitter.vignette = vignette;
		twitter.TwitterController = Make("TwitterController", Vector3.zero);
		twitter.TwitterController.AddComponent<MSPTwitterLTBL>();
		twitter.gameObject.AddComponent<InvisibleDuringPosting>();
	}

	/// <summary>The treat picture, which lobs from the tree to its place beside its text and then
	/// is the button to the next level; twelve treat pictures and texts, as TreatUnlock needs.</summary>
	static void TreatReward(GameObject fadePlane)
	{
		var unlock = Make("TreatUnlock", Vector3.zero).AddComponent<TreatUnlock>();
		unlock.treatTex = new Texture[12];
		unlock.textTex = new Texture[12];
		for (int i = 0; i < 12; i++)
		{
			unlock.treatTex[i] = Art("Treat" + i.ToString("00"));
			unlock.textTex[i] = Art("TreatText" + i.ToString("00"));
		}
		unlock.target = Make("TreatTarget", new Vector3(300f, 20f, -300f)).transform;
		unlock.visualPath = Make("TreatPath", new Vector3(0f, -150f, -300f));
		unlock.visualBob = Make("TreatBob", new Vector3(0f, -150f, -300f), unlock.visualPath.transform);
		unlock.visual = Quad("Treat", new Vector3(0f, -150f, -310f), Vector2.zero, 0.5f, false, unlock.visualBob.transform);
		unlock.visual.transform.localScale = new Vector3(100f, 100f, 1f);
		unlock.visual.AddComponent<SphereCollider>();
		unlock.visual.AddComponent<AudioSource>();
		var button = unlock.visual.AddComponent<TreatUnlockButton>();
		button.fadePlane = fadePlane;
		button.beep = AudioClip.Create("Beep", 0.2f);
		unlock.glowHolder = Make("TreatGlow", new Vector3(0f, -150f, -305f), unlock.visualBob.transform);
		unlock.glowBack = Quad("TreatGlowBack", new Vector3(0f, -150f, -305f), Vector2.zero, 0.5f, false, unlock.glowHolder.transform);
		unlock.glowFront = Quad("TreatGlowFront", new Vector3(0f, -150f, -315f), Vector2.zero, 0.5f, false, unlock.glowHolder.transform);
		unlock.textCongratulations = Quad("TreatCongratulations", new Vector3(300f, 200f, -300f), Vector2.zero, 0.5f, false);
		unlock.textMessage = Quad("TreatMessage", new Vector3(300f, 130f, -300f), Vector2.zero, 0.5f, false);
		unlock.textBackdrop = Quad("TreatTextBackdrop", new Vector3(300f, 130f, -295f), Vector2.zero, 0.5f, false);
		unlock.textBackdrop.transform.localScale = new Vector3(300f, 80f, 1f);
		unlock.matThinBorder = new Material(Shader.Find("Particles/Alpha Blended")) { name = "ThinBorder" };
		unlock.matThinBorder.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, 0.5f));
	}

	/// <summary>The levels-unlocked picture and caption, lined up under the Next Tree button on
	/// wide screens.</summary>
	static void LevelsUnlockedPanel(Transform nextTree)
	{
		GameObject positioner = Make("LevelsUnlocked", new Vector3(380f, -110f, -400f));
		var panel = positioner.AddComponent<Tut03LevelsUnlocked>();
		panel.positioner = positioner.transform;
		panel.nextTree = nextTree;
		panel.picture = Quad("LevelsUnlockedPicture", new Vector3(380f, -60f, -400f), Vector2.zero, 0.5f, false, positioner.transform);
		panel.text = Quad("LevelsUnlockedText", new Vector3(380f, -130f, -400f), Vector2.zero, 0.5f, false, positioner.transform);
		panel.textBackdrop = Quad("LevelsUnlockedBackdrop", new Vector3(380f, -130f, -395f), Vector2.zero, 0.5f, false, positioner.transform);
	}
	#endregion

	#region Last level
	/// <summary>The last level's ending (GameLevel34): the key lobbed to the icon slot once the
	/// tree is finished, the door it opens, the door graphic that fades and the white-out.</summary>
	static void LastLevel()
	{
		GameObject.Find("ManagerValues").GetComponent<ManagerValues>().isLastLevel = true;
		GameObject root = Make("LastLevelKey", new Vector3(0f, 0f, -270f));
		var lastKey = root.AddComponent<LastLevelKey>();
		lastKey.target = Make("KeyTarget", root.transform.position, root.transform).transform;
		lastKey.visualsStraightPath = Make("KeyPath", new Vector3(0f, -100f, -270f), root.transform);
		lastKey.visuals = Make("KeyVisuals", lastKey.visualsStraightPath.transform.position, lastKey.visualsStraightPath.transform);
		GameObject key = lastKey.key = Quad("Key", lastKey.visuals.transform.position, new Vector2(90f, 40f), 0.5f, false, lastKey.visuals.transform);
		key.tag = "Key";
		key.AddComponent<SphereCollider>().radius = 30f;
		lastKey.glowHolder = Make("KeyGlowHolder", lastKey.visuals.transform.position + new Vector3(0f, 0f, 5f), lastKey.visualsStraightPath.transform);
		lastKey.glowBack = Quad("KeyGlowBack", lastKey.glowHolder.transform.position, new Vector2(200f, 200f), 0.1875f, false, lastKey.glowHolder.transform);
		lastKey.glowFront = Quad("KeyGlowFront", lastKey.glowHolder.transform.position, new Vector2(200f, 200f), 0.25f, false, lastKey.glowHolder.transform);

		// The door's trigger sits on Ignore Raycast (layer 2), so touches pass through it.
		GameObject door = lastKey.door = Quad("LastLevelDoor", new Vector3(-200f, 170f, -260f), new Vector2(140f, 200f), 0.5f, true);
		door.layer = 2;
		door.collider.isTrigger = true;
		lastKey.targetDoorHandle = Make("DoorHandle", new Vector3(-170f, 160f, -270f), root.transform).transform;
		var lastDoor = door.AddComponent<LastLevelDoor>();
		lastDoor.animTex = new Texture[30];
		for (int i = 0; i < lastDoor.animTex.Length; i++) lastDoor.animTex[i] = Art("DoorFrame" + i.ToString("00"));
		lastDoor.doorGlowHolder = Quad("DoorGlowHolder", new Vector3(-200f, 170f, -265f), new Vector2(140f, 200f), 0.5f, false, door.transform);

		Quad("LastLevelZoomFade", new Vector3(-200f, 170f, -262f), new Vector2(180f, 240f), 0.5f, false).AddComponent<LastLevelZoomFade>();
		Make("FadeToWhite", Vector3.zero).AddComponent<FadeToWhite>().whitePlane = Quad("WhitePlane", new Vector3(0f, 0f, -850f), new Vector2(960f, 600f), 0.5f, false);
	}
	#endregion

	#region Ground life
	/// <summary>What grows under the tree: a plant on each side, past the reach of the pieces on
	/// the trunk (only pieces grown outward shade them), a mushroom between the trunk and the right
	/// plant, the camera that zooms in on a plant that dies, and the retry button.</summary>
	static void GroundLife(GameObject fadePlane)
	{
		UnityEngine.Camera.main.gameObject.AddComponent<DeadPlantCameraZoom>();
		Plant("Plant01", -150f, 1);
		Plant("Plant02", 150f, 5);
		Mushroom(100f);
		RetryZoomedOut(fadePlane);
	}

	/// <summary>A plant on the ground under the tree: the flower, its sun icon, the patch that can
	/// be touched, the point the camera zooms in to, its particles, the collider whose width the
	/// shade is sampled over (the stem's; on the light layer, a little behind the plant's depth so
	/// the plant's own rays pass it) and the holder of the butterfly colliders.</summary>
	static PlantControl Plant(string name, float x, int note)
	{
		GameObject root = Make(name, new Vector3(x, -230f, 0f));
		root.AddComponent<MoveToPlantZaxis>();
		GameObject flower = Quad(name + "Flower", new Vector3(x, -230f, 0f), new Vector2(80f, 80f), 0.5f, false, root.transform);
		var swapper = flower.AddComponent<TextureSwapper>();
		swapper.lowRes = Art("PlantLowRes");
		swapper.highRes = Art("PlantHighRes");
		GameObject icon = Quad(name + "SunIcon", new Vector3(x, -150f, -1f), new Vector2(50f, 50f), 0.5f, false, root.transform);
		icon.renderer.sharedMaterial.mainTexture = Art("SunFullBright");
		var sun = icon.AddComponent<SunIconAppearance>();
		sun.fullBright = Art("SunFullBright");
		sun.tenPercent = Art("SunTenPercent");
		sun.twentyPercent = Art("SunTwentyPercent");
		sun.thirtyPercent = Art("SunThirtyPercent");
		sun.fortyPercent = Art("SunFortyPercent");
		sun.fiftyPercent = Art("SunFiftyPercent");
		sun.sixtyPercent = Art("SunSixtyPercent");
		sun.seventyPercent = Art("SunSeventyPercent");
		sun.eightyPercent = Art("SunEightyPercent");
		sun.ninetyPercent = Art("SunNinetyPercent");
		sun.ninetyFivePercent = Art("SunNinetyFivePercent");
		sun.fullBlack = Art("SunFullBlack");
		GameObject touch = Make(name + "Touch", new Vector3(x, -220f, -2f), root.transform);
		touch.AddComponent<BoxCollider>().size = new Vector3(90f, 110f, 1f);
		touch.layer = EasyTouchLayer;
		var reappear = touch.AddComponent<IconReappear>();
		reappear.sunIcon = icon;
		reappear.plantVisual = flower;
		reappear.xylophoneNote = note;
		GameObject shadow = Make(name + "ShadowCollision", new Vector3(x, -230f, 50f), root.transform);
		shadow.AddComponent<BoxCollider>().size = new Vector3(20f, 20f, 1f);
		shadow.layer = LightLayer;
		var plant = root.AddComponent<PlantControl>();
		plant.icon = icon;
		plant.iconCollision = touch;
		plant.flower = flower;
		plant.cameraTarget = Make(name + "CameraTarget", new Vector3(x, -200f, 0f), root.transform);
		plant.popParticles = Make(name + "PopParticles", new Vector3(x, -230f, -3f), root.transform).AddComponent<ParticleSystem>();
		plant.mushroomParticles = Make(name + "MushroomParticles", new Vector3(x, -230f, -3f), root.transform).AddComponent<ParticleSystem>();
		plant.popParticles.playOnAwake = plant.mushroomParticles.playOnAwake = false;
		plant.soundPop = AudioClip.Create("PlantPop", 1f);
		plant.shadowCollision = shadow.collider;
		plant.butterflyColliderMaster = Make(name + "ButterflyColliders", new Vector3(x, -200f, 0f), root.transform);
		return plant;
	}

	/// <summary>A mushroom: shade grows its cap (under ScaleMaster) in steps until it glows; the
	/// cap bounces when touched. Its sampling collider is behind the cap, so touches pick the cap.</summary>
	static MushroomControl Mushroom(float x)
	{
		GameObject root = Make("Mushroom", new Vector3(x, -250f, 0f));
		root.AddComponent<MoveToPlantZaxis>();
		root.AddComponent<BoxCollider>().size = new Vector3(60f, 60f, 1f);
		var control = root.AddComponent<MushroomControl>();
		control.ScaleMaster = Make("MushroomScaleMaster", new Vector3(x, -250f, 0f), root.transform);
		control.mushroom = Quad("MushroomCap", new Vector3(x, -250f, -1f), new Vector2(60f, 60f), 0.5f, true, control.ScaleMaster.transform);
		control.mushroom.layer = EasyTouchLayer;
		control.mushroom.AddComponent<MushroomTouch>();
		control.glow = Make("MushroomGlow", new Vector3(x, -230f, -2f), root.transform);
		control.glowBackface = Quad("MushroomGlowBack", new Vector3(x, -230f, -2f), new Vector2(120f, 120f), 0.3f, false, control.glow.transform);
		control.glowFrontface = Quad("MushroomGlowFront", new Vector3(x, -230f, -3f), new Vector2(120f, 120f), 0.3f, false, control.glow.transform);
		var rotation = control.glow.AddComponent<MushroomGlowRotation>();
		rotation.glowBack = control.glowBackface;
		rotation.glowFront = control.glowFrontface;
		control.shadowSparkle = Make("MushroomShadowSparkle", new Vector3(x, -250f, -4f), root.transform).AddComponent<ParticleSystem>();
		control.scaleSparkle = Make("MushroomScaleSparkle", new Vector3(x, -250f, -4f), root.transform).AddComponent<ParticleSystem>();
		control.finishedSparkle = Make("MushroomFinishedSparkle", new Vector3(x, -250f, -4f), root.transform).AddComponent<ParticleSystem>();
		control.shadowSparkle.playOnAwake = control.scaleSparkle.playOnAwake = control.finishedSparkle.playOnAwake = false;
		control.soundGrow = AudioClip.Create("MushroomGrow", 1f);
		return control;
	}

	/// <summary>The retry button shown, pulsing, once a dead plant has popped; it fades the plane
	/// in, lifts the level interface's pause and reloads the level.</summary>
	static RetryButtonZoomedOut RetryZoomedOut(GameObject fadePlane)
	{
		var retry = Button<RetryButtonZoomedOut>("RetryButtonZoomedOut", new Vector3(0f, 40f, -800f), new Vector2(140f, 140f));
		retry.fadePlane = fadePlane;
		retry.hover = Quad("RetryButtonZoomedOutHover", new Vector3(0f, 40f, -801f), new Vector2(160f, 160f), 0f, false, retry.transform);
		retry.pauseController = Object.FindObjectOfType<EleckTek.PauseController>();
		return retry;
	}
	#endregion

	#region Treats
	/// <summary>Layer of the flowers a butterfly perches on (TreatAttach casts a butterfly's ray on it).</summary>
	public const int FlowerLayer = 12;

	/// <summary>The treats each level's queue offers: levels 04 to 08 one kind each, in the order
	/// bird, woodpecker, butterfly, nest, bee hive; level 09 the nest and the bee hive; from level 10
	/// on all five. Where there are more, maxNumTreats is 2 (the queue offers another treat while
	/// fewer than that are placed). A butterfly's level has flowers to perch on.</summary>
	static void Treats(ManagerBranches queue, int level)
	{
		string[] kinds = { "Bird", "Woodpecker", "Butterfly", "Nest", "BeeHive" };
		string[] offered = level < 4 ? new string[0] : level <= 8 ? new[] { kinds[level - 4] } : level == 9 ? new[] { "Nest", "BeeHive" } : kinds;
		queue.treats = new GameObject[offered.Length];
		for (int i = 0; i < offered.Length; i++)
		{
			switch (offered[i])
			{
				case "Bird": queue.treats[i] = Bird(); break;
				case "Woodpecker": queue.treats[i] = Woodpecker(); break;
				case "Butterfly": queue.treats[i] = Butterfly(); break;
				case "Nest": queue.treats[i] = Nest(); break;
				default: queue.treats[i] = BeeHive(); break;
			}
		}
		queue.maxNumTreats = Mathf.Min(offered.Length, 2);
		if (System.Array.IndexOf(offered, "Butterfly") >= 0) Flowers();
	}

	/// <summary>A treat as a prefab: its touch sphere, art and outline, the connector its ray
	/// starts from, and how it connects.</summary>
	static T Treat<T>(string name, string tag, string treatType, Vector2 size, Vector3 connector, int connectAngle) where T : TreatAttach
	{
		GameObject treat = Host.Prefab(name);
		treat.tag = tag;
		treat.layer = EasyTouchLayer;
		treat.AddComponent<SphereCollider>().radius = 40f;
		var attach = treat.AddComponent<T>();
		attach.treatType = treatType;
		attach.connectAngle = connectAngle;
		attach.connectSize = 1f;
		attach.iconScaleFactor = 0.7f;
		attach.visual = Quad(name, Vector3.zero, size, 0.5f, false, treat.transform);
		attach.outline = Quad(name + "Outline", new Vector3(0f, 0f, 1f), size + new Vector2(6f, 6f), 0.5f, false, treat.transform);
		attach.parentConnector = Make("ParentConnector", connector, treat.transform);
		attach.lightColliders = new GameObject[0];
		return attach;
	}

	static Texture[] Frames(string name, int count)
	{
		var frames = new Texture[count];
		for (int i = 0; i < count; i++) frames[i] = Art(name + (i + 1).ToString("00"));
		return frames;
	}

	/// <summary>A bird that hugs the trunk. It flies out and back in its mesh container, whose
	/// trigger (off the touch layers) tells the bird, through its kinematic body, what it passes;
	/// a ghost stays at home meanwhile.</summary>
	static GameObject Bird()
	{
		var bird = Treat<TreatBirdAttach>("TreatBird", "Bird", "TreeHugger", new Vector2(70f, 60f), new Vector3(-28f, 0f, 0f), 0);
		bird.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		bird.meshContainer = Make("MeshContainer", Vector3.zero, bird.transform);
		bird.meshContainer.layer = 2;
		var wake = bird.meshContainer.AddComponent<SphereCollider>();
		wake.radius = 45f;
		wake.isTrigger = true;
		bird.visual.transform.parent = bird.meshContainer.transform;
		bird.visualFlight = Quad("TreatBirdFlight", Vector3.zero, new Vector2(80f, 60f), 0.5f, false, bird.meshContainer.transform);
		bird.visualGhost = Quad("TreatBirdGhost", Vector3.zero, new Vector2(70f, 60f), 0.2f, false, bird.transform);
		bird.flightAnimFrames = Frames("TreatBirdFlight", 4);
		bird.soundClip = "BirdFlight";
		return bird.gameObject;
	}

	/// <summary>A woodpecker that sits on branches and pecks.</summary>
	static GameObject Woodpecker()
	{
		var woodpecker = Treat<TreatWoodpeckerAttach>("TreatWoodpecker", "Woodpecker", "TreeSitter", new Vector2(50f, 70f), new Vector3(0f, -32f, 0f), 0);
		woodpecker.visualFlight = Quad("TreatWoodpeckerFlight", Vector3.zero, new Vector2(80f, 60f), 0.5f, false, woodpecker.transform);
		woodpecker.flightAnimFrames = Frames("TreatWoodpeckerFlight", 4);
		woodpecker.idleAnimFrames = Frames("TreatWoodpeckerPeck", 3);
		return woodpecker.gameObject;
	}

	/// <summary>A nest for a branch tip, with three chicks that rise from behind its back rim.</summary>
	static GameObject Nest()
	{
		var nest = Treat<TreatNestAttach>("TreatNest", "Nest", "Nest", new Vector2(80f, 40f), new Vector3(0f, -18f, 0f), 0);
		nest.visualBack = Quad("TreatNestBack", new Vector3(0f, 8f, 2f), new Vector2(80f, 30f), 0.5f, false, nest.transform);
		nest.holderBabyLeft = Chick(nest, "Left", -20f, out nest.visualBabyLeft);
		nest.holderBabyCenter = Chick(nest, "Center", 0f, out nest.visualBabyCenter);
		nest.holderBabyRight = Chick(nest, "Right", 20f, out nest.visualBabyRight);
		return nest.gameObject;
	}

	static GameObject Chick(TreatNestAttach nest, string side, float x, out GameObject visual)
	{
		GameObject holder = Make("HolderBaby" + side, new Vector3(x, 5f, 1f), nest.transform);
		visual = Quad("TreatNestChick", new Vector3(x, 5f, 1f), new Vector2(20f, 24f), 0.5f, false, holder.transform);
		visual.name = "VisualBaby" + side;
		var chick = visual.AddComponent<BabyBirdBehavior>();
		chick.matOpen = Tint("TreatNestChickOpen", 0.5f);
		chick.matClosed = Tint("TreatNestChick", 0.5f);
		return holder;
	}

	/// <summary>A bee hive that hangs from the trunk or a branch tip and shades what is below it;
	/// its bees circle the entrance.</summary>
	static GameObject BeeHive()
	{
		var hive = Treat<TreatBeeHiveAttach>("TreatBeeHive", "BeeHive", "BeeHive", new Vector2(50f, 70f), new Vector3(0f, 32f, 0f), 0);
		hive.shadows = Quad("TreatBeeHiveShadows", new Vector3(0f, -200f, 3f), new Vector2(60f, 300f), 0.5f, false, hive.transform);
		GameObject light = Make("LightCollider", new Vector3(0f, 0f, 0f), hive.transform);
		light.layer = LightLayer;
		light.AddComponent<BoxCollider>().size = new Vector3(50f, 70f, 1f);
		hive.lightColliders = new[] { light };
		hive.hiveEntrance = Make("HiveEntrance", new Vector3(0f, -15f, 0f), hive.transform).transform;
		hive.visualBees = new GameObject[3];
		for (int i = 0; i < 3; i++) hive.visualBees[i] = Quad("TreatBee", new Vector3(0f, -15f, -1f), new Vector2(8f, 8f), 0.5f, false, hive.transform);
		return hive.gameObject;
	}

	/// <summary>A butterfly that lands on a flower and flits between the free perches.</summary>
	static GameObject Butterfly()
	{
		var butterfly = Treat<TreatButterflyAttach>("TreatButterfly", "Butterfly", "Butterfly", new Vector2(40f, 40f), new Vector3(0f, -15f, 0f), 0);
		butterfly.idleFrame = Art("TreatButterfly");
		butterfly.flightAnimFrames = Frames("TreatButterflyFlight", 3);
		return butterfly.gameObject;
	}

	/// <summary>Flowers on the ground in front of the plants, clear of the plants' and the
	/// mushroom's touch patches, each a butterfly perch.</summary>
	static void Flowers()
	{
		foreach (float x in new[] { -410f, -290f, 260f })
		{
			GameObject flower = Quad("Flower", new Vector3(x, -250f, 250f), new Vector2(40f, 40f), 0.5f, false);
			flower.tag = "Flower";
			flower.layer = FlowerLayer;
			flower.AddComponent<SphereCollider>().radius = 25f;
			flower.AddComponent<ButterflyPerch>();
		}
	}
	#endregion

	#region Tutorials
	/// <summary>The tutorials of the first trees, as each level's ManagerValues flags them: the
	/// first tree with the scroll hint (01, 05), the second (02), the third (03), the mushroom
	/// (04) and the first wildlife (06). A tutorial's pieces come from the queue's tutBranches and
	/// take only the points whose colliderSize is the id their CheckAttach asks for.</summary>
	static void Tutorials(int level, ManagerBranches queue)
	{
		var values = GameObject.Find("ManagerValues").GetComponent<ManagerValues>();
		Transform tree = GameObject.Find("Tree").transform;
		if (level == 1)
		{
			values.showTutorial01 = values.showTutorial05 = true;
			FirstTree(queue, tree);
			ScrollHint();
		}
		else if (level == 2)
		{
			values.showTutorial02 = true;
			SecondTree(queue, tree);
		}
		else if (level == 3)
		{
			// ManagerBranches serves tutBranches only under the first two tutorials' flags: the
			// third tree's queue starts as the first one's does, without its pictures.
			values.showTutorial03 = values.showTutorial01 = true;
			ThirdTree(queue, tree);
		}
		else if (level == 4)
		{
			// The tutorial's mushroom takes the place of the level's own.
			values.showTutorial04 = true;
			Object.DestroyImmediate(GameObject.Find("Mushroom"));
			MushroomTutorial();
		}
		else if (level == 6)
		{
			values.showTutorial06 = true;
			WildlifeTutorial(queue);
		}
	}

	/// <summary>The first tree: the tutorial's limb, branch and stick on the right of the trunk,
	/// then the mirrored limb, branch and stick that extend it on the left (their ids are
	/// BranchAttachTut01Extend's); the pictures, rings and markers that guide them, the hints
	/// that follow the extension, and the ones about the health icon.</summary>
	static void FirstTree(ManagerBranches queue, Transform tree)
	{
		TutPoint("TutLimbPoint", tree, new Vector3(25f, -120f, 0f), 490f);
		TutPoint("TutExtendPoint", tree, new Vector3(-25f, -125f, 0f), 500f);
		queue.tutBranches = new[]
		{
			TutPiece<BranchAttachTut01>("Tut01Limb", "limb", 2, 82, 109.5f, 0.45f, p => p.isLimb = true, new Vector3(108.45f, 14.8f, 582f)),
			TutPiece<BranchAttachTut01>("Tut01Branch", "branch02to03B", 3, 100, 108.4f, 0.6f, p => p.isBranch = true, new Vector3(46.6f, -0.9f, 1f), new Vector3(106.9f, -17.9f, 1f)),
			TutPiece<BranchAttachTut01>("Tut01Stick", "stick", 4, 10, 60f, 0.9f, p => p.isStick = true),
			TutPiece<BranchAttachTut01Extend>("Tut01ExtendLimb", "limb", 2, 104, 84.2f, 0.45f, p => p.isLimb = true, new Vector3(81.63524f, -20.7762f, 501f)),
			TutPiece<BranchAttachTut01Extend>("Tut01ExtendBranch", "branch02to03B", 3, 97, 72.7f, 0.6f, p => p.isBranch = true, new Vector3(72.09036f, -9.45066f, 502f)),
			TutPiece<BranchAttachTut01Extend>("Tut01ExtendStick", "stick", 4, 10, 60f, 0.9f, p => p.isStick = true)
		};
		var pictures = Quad("Tut01Pictures", new Vector3(380f, -138f, -320f), new Vector2(120f, 120f), 0.5f, false).AddComponent<Tut01Pictures>();
		pictures.text = Quad("Tut01Text", new Vector3(380f, -215f, -321f), new Vector2(240f, 40f), 0.5f, false, pictures.transform);
		pictures.textBackdrop = Quad("Tut01TextBackdrop", new Vector3(380f, -215f, -319f), new Vector2(260f, 60f), 0.5f, false, pictures.transform);
		pictures.ground = GameObject.Find("Ground");
		pictures.instructionsPics = Captions("Tut01Picture", 3);
		pictures.instructionsText = Captions("Tut01Text", 4);
		pictures.instructionsPicsMobile = Captions("Tut01PictureMobile", 3);
		pictures.instructionsTextMobile = Captions("Tut01TextMobile", 4);
		Quad("Tut01SelectionRings", new Vector3(380f, 40f, -275f), new Vector2(110f, 110f), 0f, false).AddComponent<Tut01SelectionRings>();
		var marker = Quad("Tut01ConnectionIndicator", new Vector3(25f, -120f, -290f), new Vector2(40f, 40f), 0f, false).AddComponent<Tut01ConnectionIndicator>();
		marker.middleIndicator = Quad("Tut01ConnectionIndicatorMiddle", new Vector3(25f, -120f, -290f), new Vector2(40f, 40f), 0f, false);
		Quad("Tut01ExtendingConnections", new Vector3(-25f, -125f, -290f), new Vector2(40f, 40f), 0f, false).AddComponent<Tut01ExtendingConnections>();
		var extending = Make("Tut01Extending", new Vector3(-240f, 200f, -320f)).AddComponent<Tut01Extending>();
		GameObject[] visuals = Hints(extending.transform, "Tut01Extending", "01", "02", "03", "04");
		extending.visual01 = visuals[0];
		extending.visual02 = visuals[1];
		extending.visual03 = visuals[2];
		extending.visual04 = visuals[3];
		extending.textBackdrop = Backdrop("Tut01Extending", extending.transform);
		var health = Make("Tut01TreeHealth", new Vector3(-380f, 40f, -305f)).AddComponent<Tut01TreeHealth>();
		health.fill = Quad("Tut01TreeHealthFill", new Vector3(-380f, 40f, -305f), new Vector2(90f, 110f), 0f, false, health.transform);
		health.ring = Quad("Tut01TreeHealthRing", new Vector3(-380f, 40f, -306f), new Vector2(130f, 150f), 0f, false, health.transform);
		var treeText = Quad("Tut01TreeText", new Vector3(-220f, 40f, -321f), new Vector2(200f, 40f), 0.5f, false).AddComponent<Tut01TreeText>();
		treeText.textBackdrop = Quad("Tut01TreeTextBackdrop", new Vector3(-220f, 40f, -319f), new Vector2(220f, 60f), 0.5f, false);
		treeText.healthText = Captions("Tut01TreeText", 3);
		treeText.healthTextMobile = Captions("Tut01TreeTextMobile", 3);
	}

	/// <summary>The scroll hint: a finger sliding over the ground with its caption.</summary>
	static void ScrollHint()
	{
		var hint = Quad("Tut05Picture", new Vector3(233f, -150f, -320f), new Vector2(100f, 100f), 0.5f, false).AddComponent<Tut05Picture>();
		hint.text = Quad("Tut05Text", new Vector3(180f, -230f, -321f), new Vector2(240f, 40f), 0.5f, false);
		hint.textBackdrop = Quad("Tut05TextBackdrop", new Vector3(180f, -230f, -319f), new Vector2(260f, 60f), 0.5f, false);
	}

	/// <summary>The second tree: its pieces wait off screen until a plant is touched (sparkles
	/// show which); the tutorial's limb (BranchAttachTut02) then goes on the one point that takes
	/// it, followed by two branches and a stick of the level's own.</summary>
	static void SecondTree(ManagerBranches queue, Transform tree)
	{
		Vector3 plant = GameObject.Find("Plant01").transform.position;
		GameObject particles = Make("Tut02PlantParticles", plant + new Vector3(0f, 30f, -5f));
		particles.AddComponent<Tut02PlantParticles>().sparkles = Make("Tut02PlantSparkles", particles.transform.position, particles.transform).AddComponent<ParticleSystem>();
		TutPoint("TutLimbPoint", tree, new Vector3(25f, -120f, 0f), 929f);
		GameObject limb = Piece("Tut02Limb", "limb", 2, 50, 3, 160f, 0.45f, typeof(BranchAttachTut02));
		limb.GetComponent<BranchAttachTut02>().isLimb = true;
		queue.tutBranches = new[] { limb, queue.branches[0], queue.branches[1], queue.sticks[0] };
		var pictures = Quad("Tut02Pictures", new Vector3(-200f, 160f, -320f), new Vector2(120f, 120f), 0.5f, false).AddComponent<Tut02Pictures>();
		pictures.text = Quad("Tut02Text", new Vector3(-200f, 80f, -321f), new Vector2(240f, 40f), 0.5f, false);
		pictures.textBackdrop = Quad("Tut02TextBackdrop", new Vector3(-200f, 80f, -319f), new Vector2(260f, 60f), 0.5f, false);
		pictures.instructions = Captions("Tut02Picture", 2);
		pictures.instructionsText = Captions("Tut02Text", 3);
		pictures.instructionsMobile = Captions("Tut02PictureMobile", 2);
		pictures.instructionsTextMobile = Captions("Tut02TextMobile", 3);
		Quad("Tut02SelectionRings", new Vector3(380f, 40f, -275f), new Vector2(110f, 110f), 0f, false).AddComponent<Tut02SelectionRings>();
		Quad("Tut02ConnectionIndicator", new Vector3(25f, -120f, -290f), new Vector2(40f, 40f), 0f, false).AddComponent<Tut02ConnectionIndicator>();
	}

	/// <summary>The third tree: four pieces of the level's own, then the tutorial's mirrored limb,
	/// branch and stick (BranchAttachTut03) on the left of the trunk, with the marker and hints
	/// that count the branches.</summary>
	static void ThirdTree(ManagerBranches queue, Transform tree)
	{
		TutPoint("TutLimbPoint", tree, new Vector3(-25f, -120f, 0f), 490f);
		queue.tutBranches = new[]
		{
			queue.limbs[0], queue.branches[0], queue.sticks[0], queue.limbs[1],
			TutPiece<BranchAttachTut03>("Tut03Limb", "limb", 2, 82, 109.5f, 0.45f, p => p.isLimb = true, new Vector3(108.45f, 14.8f, 582f)),
			TutPiece<BranchAttachTut03>("Tut03Branch", "branch02to03B", 3, 60, 100f, 0.6f, p => p.isBranch = true, new Vector3(48f, 23.9f, 306f)),
			TutPiece<BranchAttachTut03>("Tut03Stick", "stick", 4, 10, 60f, 0.9f, p => p.isStick = true)
		};
		Quad("Tut03ConnectionIndicator", new Vector3(-25f, -120f, -290f), new Vector2(40f, 40f), 0f, false).AddComponent<Tut03ConnectionIndicator>();
		var text = Make("Tut03Text", new Vector3(-240f, 200f, -320f)).AddComponent<Tut03Text>();
		GameObject[] visuals = Hints(text.transform, "Tut03Text", "01", "02", "03", "04");
		text.visual01 = visuals[0];
		text.visual02 = visuals[1];
		text.visual03 = visuals[2];
		text.visual04 = visuals[3];
		text.textBackdrop = Backdrop("Tut03Text", text.transform);
	}

	/// <summary>The mushroom tutorial: a mushroom under the trunk, where any piece on the trunk
	/// shades it, grown by TutMushroomControl, and the captions from the fourth branch on.</summary>
	static void MushroomTutorial()
	{
		Vector3 at = new Vector3(0f, -250f, ManagerValues.plantZaxis);
		GameObject root = Make("TutMushroom", at);
		root.AddComponent<BoxCollider>().size = new Vector3(120f, 80f, 1f);
		var control = root.AddComponent<TutMushroomControl>();
		control.ScaleMaster = Make("TutMushroomScaleMaster", at, root.transform);
		control.mushroom = Quad("TutMushroomCap", at + new Vector3(0f, 0f, -1f), new Vector2(120f, 80f), 0.5f, false, control.ScaleMaster.transform);
		control.glow = Make("TutMushroomGlow", at + new Vector3(0f, 20f, -2f), root.transform);
		control.glowBackface = Quad("TutMushroomGlowBack", at + new Vector3(0f, 20f, -2f), new Vector2(200f, 200f), 0.3f, false, control.glow.transform);
		control.glowFrontface = Quad("TutMushroomGlowFront", at + new Vector3(0f, 20f, -3f), new Vector2(200f, 200f), 0.3f, false, control.glow.transform);
		control.shadowSparkle = Make("TutMushroomShadowSparkle", at, root.transform).AddComponent<ParticleSystem>();
		control.scaleSparkle = Make("TutMushroomScaleSparkle", at, root.transform).AddComponent<ParticleSystem>();
		control.finishedSparkle = Make("TutMushroomFinishedSparkle", at, root.transform).AddComponent<ParticleSystem>();
		control.shadowSparkle.playOnAwake = control.scaleSparkle.playOnAwake = control.finishedSparkle.playOnAwake = false;
		control.soundGrow = AudioClip.Create("MushroomGrow", 1f);
		var instructions = Quad("TutMushroomInstructions", new Vector3(-240f, 180f, -320f), new Vector2(120f, 120f), 0.5f, false).AddComponent<TutMushroomInstructions>();
		instructions.text = Quad("TutMushroomText", new Vector3(-240f, 100f, -321f), new Vector2(240f, 40f), 0.5f, false);
		instructions.textBackdrop = Quad("TutMushroomTextBackdrop", new Vector3(-240f, 100f, -319f), new Vector2(260f, 60f), 0.5f, false);
		instructions.instructions = Captions("TutMushroomPicture", 3);
		instructions.instructionsText = Captions("TutMushroomText", 4);
		instructions.instructionsTextMobile = Captions("TutMushroomTextMobile", 4);
	}

	/// <summary>The first wildlife: the queue starts with a bird and, waiting off screen with the
	/// pieces until the bird is touched, a butterfly (ManagerBranches takes the first treat twice);
	/// the hints of TreatMessages and, below them, of TreatMessageBird follow the treats placed and
	/// the touch.</summary>
	static void WildlifeTutorial(ManagerBranches queue)
	{
		queue.treats = new[] { Bird(), Butterfly() };
		var messages = Make("TreatMessages", new Vector3(-240f, 200f, -320f)).AddComponent<TreatMessages>();
		GameObject[] hints = Hints(messages.transform, "TreatMessages", "Placement", "TouchBird", "WildlifeReacts", "CollectAll");
		messages.visualPlacement = hints[0];
		messages.visualTouchBird = hints[1];
		messages.visualWildlifeReacts = hints[2];
		messages.visualCollectAll = hints[3];
		messages.textBackdrop = Backdrop("TreatMessages", messages.transform);
		messages.texPlacement = Captions("TreatPlacement", 6);
		var bird = Make("TreatMessageBird", new Vector3(-240f, 70f, -320f)).AddComponent<TreatMessageBird>();
		hints = Hints(bird.transform, "TreatMessageBird", "Placement", "TouchBird", "WildlifeReacts", "Butterfly", "Levels");
		bird.visualPlacement = hints[0];
		bird.visualTouchBird = hints[1];
		bird.visualWildlifeReacts = hints[2];
		bird.visualButterfly = hints[3];
		bird.visualLevels = hints[4];
		bird.textBackdrop = Backdrop("TreatMessageBird", bird.transform);
	}

	/// <summary>A tutorial piece as a prefab (see Piece) with its script T, told its kind, and
	/// tips that take only the tutorial's next piece: each point is (x, y) from the connector
	/// and, as z, the id that piece asks for.</summary>
	static GameObject TutPiece<T>(string name, string type, int leaves, int angle, float length, float iconScale, System.Action<T> kind, params Vector3[] points) where T : BranchAttach
	{
		GameObject piece = Piece(name, type, leaves, angle, 1, length, iconScale, typeof(T));
		var attach = piece.GetComponent<T>();
		kind(attach);
		Vector3 connector = attach.parentConnector.transform.localPosition;
		attach.connectColliders = new GameObject[points.Length];
		for (int i = 0; i < points.Length; i++)
			attach.connectColliders[i] = TutPoint(name + "Point" + (i + 1), piece.transform, connector + new Vector3(points[i].x, points[i].y, 150f), points[i].z).gameObject;
		return piece;
	}

	/// <summary>A point only a tutorial piece takes: a tip whose colliderSize is the piece's id,
	/// where the piece's connector lands.</summary>
	static ConnectionColliders TutPoint(string name, Transform parent, Vector3 localPosition, float id)
	{
		ConnectionColliders point = Connection(name, "ConnectColliderEnd", parent, localPosition, 12f, id);
		point.isEndPoint = true;
		return point;
	}

	/// <summary>Art for each step of a tutorial, name01, name02...</summary>
	static Texture[] Captions(string name, int count)
	{
		var art = new Texture[count];
		for (int i = 0; i < count; i++) art[i] = Art(name + (i + 1).ToString("00"));
		return art;
	}

	/// <summary>Hints shown in turn at one place, under their script's object.</summary>
	static GameObject[] Hints(Transform parent, string name, params string[] steps)
	{
		var hints = new GameObject[steps.Length];
		for (int i = 0; i < steps.Length; i++)
			hints[i] = Quad(name + steps[i], parent.position + new Vector3(0f, 0f, -1f), new Vector2(240f, 80f), 0.5f, false, parent);
		return hints;
	}

	/// <summary>The panel behind a tutorial's hints.</summary>
	static GameObject Backdrop(string name, Transform parent)
	{
		return Quad(name + "Backdrop", parent.position + new Vector3(0f, 0f, 1f), new Vector2(280f, 110f), 0.5f, false, parent);
	}
	#endregion

	#region Level ambience
	/// <summary>The levels the level select shows one petal for (tier 1 tree flowers) and two
	/// petals for (both tiers), as LevelPetalDisplay lists them.</summary>
	static readonly int[] onePetalLevels = { 7, 10, 12, 14, 16, 18, 21, 24, 26, 30 };
	static readonly int[] twoPetalLevels = { 19, 22, 25, 27, 29, 31, 32, 34 };

	/// <summary>A particle system prefab.</summary>
	static ParticleSystem Sparkles(string name, bool playOnAwake)
	{
		var sparkles = Host.Prefab(name).AddComponent<ParticleSystem>();
		sparkles.playOnAwake = playOnAwake;
		return sparkles;
	}

	/// <summary>A flat picture whose mesh maps the whole texture, for the atlas scripts.</summary>
	static GameObject AtlasQuad(string name, Vector3 position, Transform parent)
	{
		GameObject go = Quad(name, position, new Vector2(40f, 40f), 0.5f, false, parent);
		go.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = "Quad", uv = new[] { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f) } };
		return go;
	}

	/// <summary>What a game level has around the tree, added once the level builder has made
	/// the rest: the tree flowers (settings, materials, the queue's pieces' flowers), the sky's
	/// time of day, the touch sparkles, the wand, the sparkle path of a finished tree, and the
	/// Next Tree button fitted into its corner.</summary>
	static void LevelAmbience(int level)
	{
		var values = Object.FindObjectOfType<ManagerValues>();
		bool twoPetals = System.Array.IndexOf(twoPetalLevels, level) >= 0;
		values.useTreeFlowersTier1 = twoPetals || System.Array.IndexOf(onePetalLevels, level) >= 0;
		values.useTreeFlowersTier2 = twoPetals;
		if (values.useTreeFlowersTier1) values.treeFlowersColor = twoPetals ? "02blue" : "01pink";
		var flowers = Make("ManagerTreeFlowers", Vector3.zero).AddComponent<ManagerTreeFlowers>();
		foreach (System.Reflection.FieldInfo field in typeof(ManagerTreeFlowers).GetFields())
			if (!field.IsStatic && field.FieldType == typeof(Material)) field.SetValue(flowers, Tint(field.Name.Substring(3), 0.5f));
		var petal = Host.Prefab("TreeFlowerPetal").AddComponent<TreeFlowerPetal>();
		petal.visual = AtlasQuad("PetalVisual", Vector3.zero, petal.transform);
		var oldPetal = Host.Prefab("Petal").AddComponent<PetalPath>();
		oldPetal.visual = Quad("PetalVisual", Vector3.zero, new Vector2(20f, 20f), 0.5f, false, oldPetal.transform);
		var queue = Object.FindObjectOfType<ManagerBranches>();
		foreach (GameObject piece in queue.limbs.Concat(queue.branches).Concat(queue.sticks))
			TreeFlowers(piece.GetComponent<BranchAttach>(), petal, oldPetal.gameObject);

		Sky();
		Make("ManagerMobileParticles", new Vector3(0f, 0f, -300f)).AddComponent<ManagerMobileParticles>().sparklesSource = Sparkles("TouchSparkles", false);
		Wand();
		SparklePath();
		GameObject next = GameObject.Find("ButtonNextTree");
		next.AddComponent<MobileScaleUp>();
		var corner = next.AddComponent<ScreenOffset>();
		corner.offsetSides = corner.offsetUpDown = 20f;
	}

	/// <summary>The sky behind everything: dawn, day and dusk, each a unit picture scaled to the
	/// screen, faded in turn by the level's BackgroundTransitions; the whole follows the camera a
	/// little and the tilt of the device.</summary>
	static void Sky()
	{
		GameObject sky = Make("Backgrounds", new Vector3(0f, 0f, 900f));
		sky.AddComponent<Background_Scroll>();
		GameObject tilt = Make("BackgroundTilt", sky.transform.position, sky.transform);
		tilt.AddComponent<Background_Tilt>();
		var times = sky.AddComponent<BackgroundTransitions>();
		times.bgDawn = Quad("BackgroundDawn", new Vector3(0f, 0f, 930f), Vector2.one, 0.5f, false, tilt.transform);
		times.bgDay = Quad("BackgroundDay", new Vector3(0f, 0f, 920f), Vector2.one, 0.5f, false, tilt.transform);
		times.bgDusk = Quad("BackgroundDusk", new Vector3(0f, 0f, 910f), Vector2.one, 0.5f, false, tilt.transform);
		foreach (GameObject bg in new[] { times.bgDawn, times.bgDay, times.bgDusk }) bg.AddComponent<ScaleForScreenMatch>();
	}

	/// <summary>The wand that follows the pointer, sized for the screen, with its particles and
	/// the pictures it switches between.</summary>
	static void Wand()
	{
		GameObject wand = Quad("Wand", new Vector3(0f, 0f, -400f), new Vector2(64f, 64f), 0.5f, false);
		wand.AddComponent<ScaleForScreenSize>();
		wand.AddComponent<MobileScaleUp>();
		var wandScript = wand.AddComponent<MouseWand>();
		wandScript.wandStates = new Texture[] { Art("Wand01"), Art("Wand02"), Art("Wand03") };
		wandScript.particles = Make("WandParticles", new Vector3(0f, -20f, -400f), wand.transform).AddComponent<ParticleSystem>();
	}

	/// <summary>The spinning sparkle source a finished tree sends along an arc over the tree; the
	/// arc's points are placed for a 600 px high screen and seen only as gizmos.</summary>
	static void SparklePath()
	{
		GameObject sparklePath = Quad("SparklePath", new Vector3(-200f, -250f, -260f), new Vector2(32f, 32f), 0.5f, false);
		sparklePath.AddComponent<Rotation>();
		sparklePath.AddComponent<TurnMeOff>();
		var path = sparklePath.AddComponent<PutOnPath>();
		path.sparklesSource = Sparkles("PathSparkles", false);
		Vector3[] points = { new Vector3(-200f, -250f, -260f), new Vector3(-120f, 0f, -260f), new Vector3(0f, 180f, -260f), new Vector3(120f, 0f, -260f), new Vector3(200f, -250f, -260f) };
		GameObject holder = Make("SparklePathPoints", Vector3.zero);
		path.path = new Transform[points.Length];
		for (int i = 0; i < points.Length; i++)
		{
			GameObject point = Quad("SparklePathPoint" + (i + 1), points[i], new Vector2(10f, 10f), 0.5f, false, holder.transform);
			point.AddComponent<RepositionForScreenSize>();
			point.AddComponent<TurnOffMeshRenderer>();
			point.AddComponent<Gizmo>();
			path.path[i] = point.transform;
		}
	}

	/// <summary>Tree flowers on a piece prefab: tier 1 flowers of the atlas kind
	/// (TreeFlowerAndPetals, pooled TreeFlowerPetal), tier 2 of the older kind (PetalsTrigger,
	/// PetalPath). Each flower sits in a holder BranchAttach places for the screen.</summary>
	static void TreeFlowers(BranchAttach piece, TreeFlowerPetal petal, GameObject oldPetal)
	{
		Transform root = piece.transform;
		piece.treeFlowersTier1 = Make("TreeFlowersTier1", root.position, root);
		piece.visualsTier1 = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			GameObject holder = Make("TreeFlower", root.TransformPoint(new Vector3(-20f + 40f * i, 30f + 10f * i, 0f)), piece.treeFlowersTier1.transform);
			var flower = holder.AddComponent<TreeFlowerAndPetals>();
			flower.petalPrefab = petal;
			flower.treeFlowerVisualAtlas = piece.visualsTier1[i] = AtlasQuad("TreeFlowerVisual", holder.transform.position, holder.transform);
			piece.visualsTier1[i].AddComponent<PetalStartUpPass>().treeFlowerHolder = holder;
		}
		piece.treeFlowersTier2 = Make("TreeFlowersTier2", root.position, root);
		GameObject oldHolder = Make("TreeFlower", root.TransformPoint(new Vector3(0f, 50f, 0f)), piece.treeFlowersTier2.transform);
		GameObject oldFlower = Quad("TreeFlowerVisual", oldHolder.transform.position, new Vector2(40f, 40f), 0.5f, false, oldHolder.transform);
		oldFlower.AddComponent<PetalsTrigger>().petal = oldPetal;
		piece.visualsTier2 = new[] { oldFlower };
	}
	#endregion

	#region Debug aids
	/// <summary>A scene of its own for the debug aids no game scene holds: balls with random
	/// velocities, a click that fires one along the perspective camera's mouse ray at the wall, the
	/// physics counter, and EasyButtons whose releases are logged.</summary>
	static void PhysicsDebug()
	{
		MainCamera();
		Camera.main.orthographic = false;
		Quad("Wall", new Vector3(0f, 0f, 200f), new Vector2(600f, 400f), 0.5f, true);
		GameObject counter = Make("PhysicsCounter", new Vector3(-400f, 260f, 0f));
		counter.AddComponent<GUIText>();
		counter.AddComponent<PhysicsCounter>();
		var ball = Host.Prefab("Ball");
		ball.AddComponent<SphereCollider>().radius = 10f;
		ball.AddComponent<Rigidbody>().useGravity = false;
		Make("Spawner", Vector3.zero).AddComponent<SpawnPlayerBalls>().spawnGameObject = ball;
		for (int i = 0; i < 3; i++)
		{
			GameObject bouncer = Make("Bouncer" + (i + 1), new Vector3(-200f + 200f * i, 0f, 0f));
			bouncer.AddComponent<SphereCollider>().radius = 10f;
			bouncer.AddComponent<Rigidbody>().useGravity = false;
			bouncer.AddComponent<RandomVelocity>().speed = 10f;
		}
		foreach (string name in new[] { "ButtonA", "ButtonB" })
		{
			GameObject button = Quad(name, new Vector3(name == "ButtonA" ? 300f : 400f, -220f, 0f), new Vector2(80f, 80f), 0.5f, true);
			button.AddComponent<EasyButton>().buttonName = name;
		}
		Make("EasyButtonLogger", Vector3.zero).AddComponent<EasyButtonLogger>();
	}
	#endregion

	/// <summary>The screen point over an object, for the host's touches.</summary>
	public static Vector2 ScreenPoint(GameObject go)
	{
		Vector3 p = UnityEngine.Camera.main.WorldToScreenPoint(go.transform.position);
		return new Vector2(p.x, p.y);
	}
}
