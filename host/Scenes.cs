// The scenes Unity would load from its scene files (not part of the source): the objects and components of each level,
// with the values Unity's editor would have set on them. Game logic stays in the game's classes.
using System;
using UnityEngine;

public static class Scenes
{
	public static void Register()
	{
		EngineRuntime.RegisterScene(0, "Boot", Boot);
		EngineRuntime.RegisterScene(1, "Menu", Menu);
		EngineRuntime.RegisterScene(2, "GameScene", Game);
		EngineRuntime.RegisterScene(3, "Tutorial", Tutorial);
	}

	// Level 0: the application objects, kept for the whole run.
	static void Boot(int level)
	{
		GameObject app = Make("ApplicationController", typeof(AudioManager), typeof(TaskManagerScript), typeof(OnlineMultiplayerManagerScript));
		TaskManagerScript taskMgr = app.GetComponent<TaskManagerScript>();
		// Names() builds a new array on each call, so the two fields never share one array.
		taskMgr.gameOptions = new GameOptions { m_playerNames = Names(), m_playerDisplayNames = Names() };
		taskMgr.jengaSkin = Skin("jengaSkin", "Fonts/FuturBol_16");
		taskMgr.jengaSkinSmall = Skin("jengaSkinSmall", "Fonts/FuturBol_8");
		taskMgr.styleWhiteText = Style("styleWhiteText", Color.white);
		taskMgr.styleBlackText = Style("styleBlackText", Color.black);
		// Activated only after the options, skins and styles are set, so its Awake already sees
		// them.
		app.SetActive(true);

		// The Chartboost SDK's object and the profanity-list fetcher live as long as the application does.
		GameObject chartboost = Make("Chartboost", typeof(ChartboostExample));
		// DontDestroyOnLoad keeps this object through every later scene load.
		UnityEngine.Object.DontDestroyOnLoad(chartboost);
		chartboost.SetActive(true);
		GameObject utils = Make("CommonUtils", typeof(CommonUtils));
		UnityEngine.Object.DontDestroyOnLoad(utils);
		utils.SetActive(true);
	}

	// Level 1: the menus (MenuControllerScript initialises itself in OnLevelWasLoaded).
	static void Menu(int level)
	{
		GameObject feCam = Make("FECam", typeof(Camera));
		Camera cam = feCam.GetComponent<Camera>();
		cam.orthographic = true;
		// Orthographic size is half the view height in world units, so 240 gives a view 480 units
		// tall.
		cam.orthographicSize = 240;
		feCam.SetActive(true);

		GameObject menu = Make("MenuController", typeof(MenuControllerScript), typeof(InputMgr), typeof(Controls), typeof(Background));
		MenuControllerScript mc = menu.GetComponent<MenuControllerScript>();
		mc.parentUIData = new UIInputData();
		mc.popupOKButton = new UIButtonObject(); mc.popupYesButton = new UIButtonObject(); mc.popupNoButton = new UIButtonObject();	// serialized: never null
		mc.guiStyle_WhiteText = Style("guiStyle_WhiteText", Color.white);
		mc.guiStyle_BlackText = Style("guiStyle_BlackText", Color.black);
		mc.guiStyle_BlueText = Style("guiStyle_BlueText", new Color(0.2f, 0.5f, 1f));
		mc.guiStyle_SmallBlueText = Style("guiStyle_SmallBlueText", new Color(0.2f, 0.5f, 1f));
		mc.guiStyle_WhiteTextField = Style("guiStyle_WhiteTextField", Color.white);
		mc.guiStyle_BlackTextField = Style("guiStyle_BlackTextField", Color.black);
		mc.guiStyle_SmallWhiteText = Style("guiStyle_SmallWhiteText", Color.white);
		mc.guiStyle_SmallBlackText = Style("guiStyle_SmallBlackText", Color.black);
		mc.additiveMaterial = Asset<Material>("Models/Materials/additiveMaterial");
		mc.outlineMaterial = Asset<Material>("Models/Materials/outlineMaterial");
		menu.SetActive(true);
	}

	// Level 3: the loading/help screen.
	static void Tutorial(int level)
	{
		Make("Tutorial", typeof(TutorialScript)).SetActive(true);
	}

	// "GameScene": the game controller, cameras, the table and lights.
	static void Game(int level)
	{
		GameObject control = Make("GameControlObj", typeof(GameFlow), typeof(GameTimer), typeof(TowerSetUp), typeof(TowerStateCache),
			typeof(PassNPlay), typeof(ArcadeScript), typeof(Approx), typeof(BrickSelect), typeof(DragRigidbody), typeof(Intro), typeof(Replace),
			typeof(Topple), typeof(InputMgr), typeof(ExtractPhase), typeof(ReplacePrepare), typeof(MoveRecorder), typeof(ReplayMove));

		GameObject osdText = EngineRuntime.CreatePrefab("OSDText");
		osdText.AddComponent<GUIText>().font = Asset<Font>("Fonts/FuturBol_32");
		control.GetComponent<GameFlow>().OSDTextPrefab = osdText;

		GameObject touch = EngineRuntime.CreatePrefab("TouchCollider");
		touch.AddComponent<BoxCollider>().isTrigger = true;	// only for picking: raycasts hit it, bodies pass through
		touch.AddComponent<TouchColliderScript>();
		touch.layer = 8;
		control.GetComponent<BrickSelect>().TouchCollider = touch;

		GameObject saTop = EngineRuntime.CreatePrefab("SATop");
		saTop.AddComponent<BoxCollider>();
		control.GetComponent<Approx>().SATop = saTop;
		control.GetComponent<DragRigidbody>().matArrows = Asset<Material>("Models/Materials/matArrows");

		GameObject mainCam = Make("Main Camera", typeof(Camera), typeof(MasterCamera), typeof(UserCamera), typeof(ZoomCamera), typeof(GyroCam));
		// The tag is what Camera.main looks for, and the Awakes named in WakeTogether rely on it.
		mainCam.tag = "MainCamera";

		GameObject osdCam = Make("OSDCamera", typeof(Camera), typeof(OSDElements));
		Camera osd = osdCam.GetComponent<Camera>();
		osd.orthographic = true;
		// With depth 1 this camera draws after cameras of lower depth. Because it clears only
		// depth, the main camera's picture stays beneath it.
		osd.depth = 1;
		osd.clearFlags = CameraClearFlags.Depth;
		// Renders only layer 9.
		osd.cullingMask = 1 << 9;

		// The table top is the plane y = 0, on which TowerSetUp stands the first layer.
		GameObject ground = Make("GroundPlane", typeof(GroundPlane), typeof(BoxCollider));
		// A box one unit tall, centred at y = -0.5, has its top face at y = 0.
		ground.transform.position = new Vector3(0, -0.5f, 0);
		ground.GetComponent<BoxCollider>().size = new Vector3(200, 1, 200);

		GameObject camLight = Make("CamLight", typeof(Light));
		GameObject dirLight = Make("Directional light", typeof(Light));
		dirLight.GetComponent<Light>().type = LightType.Directional;
		// A directional light's position has no effect, so only the rotation is set.
		dirLight.transform.rotation = Quaternion.Euler(50, -30, 0);

		WakeTogether(control, mainCam, osdCam, ground, camLight, dirLight);
	}

	// An object with its components, inactive so that no Awake runs before the editor values are set.
	static GameObject Make(string name, params Type[] components)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	// Unity creates all of a scene's objects before any Awake, so an Awake may find the others (the cameras' Awakes find
	// GameControlObj, whose Awakes find Camera.main and OSDCamera): they wake together under a passing parent.
	static void WakeTogether(params GameObject[] objects)
	{
		GameObject scene = new GameObject("scene");
		scene.SetActive(false);
		foreach (GameObject go in objects)
		{
			go.transform.parent = scene.transform;
			// While the parent is inactive, this object is active in itself but not in the
			// hierarchy, so no Awake runs yet.
			go.SetActive(true);
		}
		// This single activation wakes every object in the list, after all of them exist.
		scene.SetActive(true);
		// The objects are detached first because destroying the parent would also destroy its
		// children.
		foreach (GameObject go in objects) go.transform.parent = null;
		UnityEngine.Object.DestroyImmediate(scene);
	}

	/// <summary>
	/// A missing asset gives null (casting null to T succeeds), not an exception.
	/// </summary>
	static T Asset<T>(string path) where T : UnityEngine.Object { return (T)Resources.Load(path, typeof(T)); }

	static string[] Names() { return new[] { string.Empty, string.Empty, string.Empty, string.Empty }; }

	static GUISkin Skin(string name, string font)
	{
		return new GUISkin { name = name, font = Asset<Font>(font) };
	}

	static GUIStyle Style(string name, Color colour)
	{
		GUIStyle style = new GUIStyle { name = name, alignment = TextAnchor.MiddleCenter };
		style.normal.textColor = colour;
		return style;
	}
}
