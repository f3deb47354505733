// The scenes the scripts load, as set-ups the host registers: each builds the scene's root objects inactive,
// puts the game's components on them with the serialized values and prefab references the scene gives them,
// then activates them, so that Awake runs after the fields are set, as in Unity. The game's code builds the rest.
using UnityEngine;

static class Scenes
{
	public static void Register()
	{
		Host.RegisterScene(Core.Config.SceneName.BOOTLOADER, BootLoaderScene);
		Host.RegisterScene(Core.Config.SceneName.CORE, CoreScene);
		Host.RegisterScene(Core.Config.SceneName.GAMEPLAY_SCENE, GamePlayScene);
	}

	/// <summary>
	/// Created inactive, so the components added to it do not run Awake until the caller's
	/// SetActive(true), after their fields are set.
	/// </summary>
	static GameObject Root(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	/// <summary>
	/// Sets no active state of its own; under an inactive root, its components also wait for that
	/// root's activation.
	/// </summary>
	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}

	/// <summary>
	/// Resources.Load gives null when nothing is at the path. Instantiating that, or reading its
	/// transform, throws during set-up.
	/// </summary>
	static GameObject Prefab(string path)
	{
		return Resources.Load<GameObject>(path);
	}

	// The boot camera with BootLoader (its logo and the restore dialog's object), the prefab library and the input listeners.
	// The boot camera draws its logo over the menus' cameras without clearing them, so a dialog shown during the boot takes the finger.
	static void BootLoaderScene()
	{
		// Instantiated at the root and active, so the library wakes here, before Input and
		// BootCam.
		GameObject library = Object.Instantiate(Prefab("Prefabs/Boot_Prefab_Library"));
		library.name = "Boot_Prefab_Library";

		GameObject input = Root("Input");
		input.AddComponent<InputListener>();
		input.AddComponent<FingerGestures>();
		// Activated before BootCam, so the input components wake before BootLoader.
		input.SetActive(true);

		GameObject boot = Root("BootCam");
		Camera bootCamera = boot.AddComponent<Camera>();
		bootCamera.orthographic = true;
		bootCamera.clearFlags = CameraClearFlags.Depth;
		BootLoader loader = boot.AddComponent<BootLoader>();
		// The logo object and its sprite are made while BootCam is inactive, so BootLoader's Awake
		// finds both set.
		loader.MHLogoPrefab = Child(boot, "MHLogo");
		loader.MHLogoPrefab.AddComponent<tk2dSprite>();
		loader.tempDialog_GO = Child(boot, "TempDialog");
		boot.SetActive(true);
	}

	// Core with its view controller, the menu frame (MenuLayer prefab) and the global prefabs; a development build's log console and test buttons.
	static void CoreScene()
	{
		GameObject core = Root("Core");
		Core c = core.AddComponent<Core>();
		// Added and assigned before core.SetActive(true), so Core's Awake sees its view
		// controller.
		c.viewController = core.AddComponent<ViewController>();
		GameObject menu = Object.Instantiate(Prefab("Prefabs/MenuLayer"));
		menu.name = "MenuLayer";
		// Under the still inactive Core, the menu stays inactive in the hierarchy until
		// core.SetActive(true).
		menu.transform.parent = core.transform;
		c.menulayer = menu.GetComponent<MenuLayer>();
		// Filled in before Core wakes. menuBtn_Left and menuBtn_Right share one prefab.
		c.importGlobalPrefab = new GlobalPrefab
		{
			CardIcon = Prefab("Prefabs/CardIcon"),
			MenuTitleBar = Prefab("Prefabs/MenuTitleBar"),
			MenuBackButton = Prefab("Prefabs/MenuBackButton"),
			menuBtn_Left = Prefab("Prefabs/MenuButton"),
			menuBtn_Right = Prefab("Prefabs/MenuButton"),
			GridViewDataCardIcon = Prefab("Prefabs/GridViewDataCardIcon_Prefab"),
			Owl = Prefab("Prefabs/Owl"),
			Arrow = Prefab("Prefabs/Arrow"),
			tapSprite = Prefab("Prefabs/TapSprite"),
			BottomGradient = Prefab("Prefabs/BottomGradient"),
			SingleButton = Prefab("Prefabs/SingleButton"),
			ListPrefab = Prefab("Prefabs/ListPrefab"),
			ScrollMenuOptionPanel = Prefab("Prefabs/ScrollMenuOptionPanel"),
			ScrollMenuOptionBasic = Prefab("Prefabs/ScrollMenuOptionBasic"),
			ScrollMenuOptionWithIcon = Prefab("Prefabs/ScrollMenuOptionWithIcon"),
			ScrollMenuOptionStage = Prefab("Prefabs/ScrollMenuOptionStage"),
			ScrollMenuOptionFloor = Prefab("Prefabs/ScrollMenuOptionFloor"),
			ScrollMenuOptionHelper = Prefab("Prefabs/ScrollMenuOptionHelper"),
			ScrollMenuOptionReward = Prefab("Prefabs/ScrollMenuOptionReward"),
			ScrollMenuOptionBuyDiamond = Prefab("Prefabs/ScrollMenuOptionBuyDiamond"),
			StoryPanel = Prefab("Prefabs/StoryPanel"),
			Icon = Prefab("Prefabs/Icon"),
			GridPrefab = Prefab("Prefabs/GridPrefab"),
			SettingDialog = Prefab("Prefabs/SettingDialog"),
			ScrollMessage_Big = Prefab("Prefabs/ScrollMessage_Big"),
			CardInfoOption = Prefab("Prefabs/CardInfoOption"),
			LeaderBoardItem = Prefab("Prefabs/LeaderBoardItem"),
			LeaderBoardInBoxItem = Prefab("Prefabs/LeaderBoardInBoxItem"),
			MenuTitleBarSize = Prefab("Prefabs/MenuTitleBarSize"),
			Finger = Prefab("Prefabs/Finger"),
		};
		GameObject cardOptions = Object.Instantiate(Prefab("Prefabs/CardOptions"));
		cardOptions.name = "CardOptions";
		// The card options set their own z (2000 shown, CardOptions_View.cs:203): their layer puts them in front of the views and the
		// menu frame (down to z -180), behind the tutorial's mask (-400), the dialogs (-600) and the arrows (-800).
		GameObject cardOptionsLayer = Child(menu, "CardOptionsLayer");
		cardOptionsLayer.transform.localPosition = new Vector3(0, 0, -2400);
		cardOptions.transform.parent = cardOptionsLayer.transform;
		cardOptions.SetActive(true);
		// This is also true in the Editor.
		if (Debug.isDebugBuild)
		{
			core.AddComponent<DebugConsole>();
			core.AddComponent<TestButton>();
		}
		// The menu is switched on before Core. Its components still wake only when core becomes
		// active.
		menu.SetActive(true);
		core.SetActive(true);
	}

	// The battle scene: RestoreGameplay marks it ready; the materials, the battle controller and then the board
	// (whose Awake takes Labyrinth.instance) wait for StartGame. Textures and materials are art: blank placeholders.
	static void GamePlayScene()
	{
		GameObject cameraParent = Root("LabyrinthCameraParent");
		cameraParent.AddComponent<Animation>();
		GameObject cam = Child(cameraParent, "LabyrinthCamera");
		// The camera starts disabled, so it draws nothing until something enables it.
		cam.AddComponent<Camera>().enabled = false;
		cam.AddComponent<LabyrinthCamera>();
		cameraParent.SetActive(true);

		GameObject play = Root("GamePlay");
		play.AddComponent<GamePlay>();
		play.AddComponent<RestoreGameplay>();
		MaterialLib materials = play.AddComponent<MaterialLib>();
		materials.puzzleMat_ = Art<Material>("Materials/Puzzle");
		materials.puzzleAlpha35Mat_ = Art<Material>("Materials/PuzzleAlpha35");
		materials.puzzleAlpha20Mat_ = Art<Material>("Materials/PuzzleAlpha20");
		materials.iconMat_ = Art<Material>("Materials/Icon");
		materials.gamePlayMat_ = Art<Material>("Materials/GamePlay");
		materials.gamePlayMatWithColor_ = Art<Material>("Materials/GamePlayWithColor");
		materials.shadowMatWithColor_ = Art<Material>("Materials/ShadowWithColor");
		materials.freezeMat = Art<Material>("Materials/Freeze");
		materials.petrifyMat = Art<Material>("Materials/Petrify");
		materials.burningMat = Art<Material>("Materials/Burning");
		materials.alternativeActiveSkillReadyMat = Art<Material>("Materials/ActiveSkillReady");
		materials.canUseActiveSkillIndicator_Mat = Art<Material>("Materials/CanUseActiveSkillIndicator");
		materials.playerIconAttack_Mat = Art<Material>("Materials/PlayerIconAttack");
		materials.activeSkillJustReadyIndicator_Mat = Art<Material>("Materials/ActiveSkillJustReadyIndicator");
		Labyrinth labyrinth = play.AddComponent<Labyrinth>();
		labyrinth.Glow_Mat = Art<Material>("Materials/Glow");
		labyrinth.card_Prefab = Prefab("GamePlay/card_Prefab");
		labyrinth.warning_Prefab = Art<GameObject>("GamePlay/Warning");
		// The three effect systems are children of the inactive GamePlay object and wake with it.
		labyrinth.HPRecoverEffect = Child(play, "HPRecoverEffect").AddComponent<ParticleSystem>();
		labyrinth.HPRecoverEffect1 = Child(play, "HPRecoverEffect1").AddComponent<ParticleSystem>();
		labyrinth.HPRecoverEffect2 = Child(play, "HPRecoverEffect2").AddComponent<ParticleSystem>();
		Puzzle puzzle = play.AddComponent<Puzzle>();
		puzzle.boardTexture = Art<Texture>("Textures/Board");
		puzzle.comboBorderTex = Art<Texture>("Textures/ComboBorder");
		puzzle.menuIconTexture = Art<Texture>("Textures/MenuIcon");
		// Reading .transform throws here if the prefab at this path is missing.
		puzzle.handTKPrefab = Prefab("GamePlay/Hand").transform;
		puzzle.clockTKPrefab = Prefab("GamePlay/Clock").transform;
		puzzle.timeBarPrefab = Prefab("GamePlay/TimeBar").transform;
		play.AddComponent<InactivatePuzzle>();
		// A disabled component still gets Awake when GamePlay activates, but no Update until it is
		// enabled.
		play.AddComponent<MovePuzzleGem>().enabled = false;
		play.AddComponent<ActiveSkillControl>();
		play.AddComponent<ActiveSkillInfoBox>();
		play.AddComponent<EnemyAttributeDescription>();
		play.SetActive(true);

		GameObject pauseMenu = Root("GameMenuLayer");
		// The overlay sprite is assigned before the pause menu's activation, so its Awake sees it.
		pauseMenu.AddComponent<GameMenuLayer>().overlay_Sprite = Child(pauseMenu, "Overlay").AddComponent<tk2dSprite>();
		pauseMenu.SetActive(true);
	}

	/// <summary>
	/// Returns null when nothing of type T is at the path. The field then stays unset.
	/// </summary>
	static T Art<T>(string path) where T : Object
	{
		return Resources.Load<T>(path);
	}
}
