// The Unity player's part: settings, the scenes' root components, the frame loop, and typed commands
// that stand for the player's finger and eyes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class GamePlayer : IDisposable
{
	public const int SettleFrames = 90;
	public GameServer.Server Server;
	public readonly string DataFolder;
	public string ConfigUrl;
	public bool Development;	// a development build: Debug.isDebugBuild and the player debug options on
	readonly TextWriter output;

	public GamePlayer(string dataFolder, string configUrl, TextWriter output)
	{
		DataFolder = dataFolder ?? Path.Combine(Path.GetTempPath(), "puzzle-rpg-player");
		ConfigUrl = configUrl;
		this.output = output;
	}

	public static string RepoRoot()
	{
		var dir = new DirectoryInfo(AppContext.BaseDirectory);
		while (dir != null && !File.Exists(Path.Combine(dir.FullName, "Game.sln"))) dir = dir.Parent;
		return dir == null ? Directory.GetCurrentDirectory() : dir.FullName;
	}

	public void Boot()
	{
		if (ConfigUrl == null)
		{
			// A data folder's server keeps its address from run to run (the saved config of a restored battle holds it)
			string portFile = Path.Combine(DataFolder, "server-port");
			Server = new GameServer.Server(GameServer.Server.DefaultDataFile, Path.Combine(DataFolder, "server-state.json"));
			Server.Start(File.Exists(portFile) ? int.Parse(File.ReadAllText(portFile)) : 0);
			Directory.CreateDirectory(DataFolder);
			File.WriteAllText(portFile, new Uri(Server.BaseUrl).Port.ToString());
			ConfigUrl = Server.BaseUrl;
		}
		Host.Reset();
		// A new start: the login calendar's answer of an earlier boot in this process is not kept (the game keeps it in a static)
		Game.getSevenDaysMessage = null;
		Host.DataPath = DataFolder;
		// nor the tutorial's state: its step is the saved one, as a new process reads it (TutorialController keeps them in statics)
		TutorialController.Init();
		TutorialController.currentStepIndex = PlayerPrefs.GetInt("MH_GAME_TUTORIAL_CURRENT_STEP", 0);
		Host.ResourceRoots.Clear();
		Host.ResourceRoots.Add(Path.Combine(RepoRoot(), "src"));
		Core.Config.API_Config_Base_URL = ConfigUrl;
		// Game.SetConfig does not read the config's api_url, so the build sets the API address itself (as the real build's Core.Config did)
		Core.Config.API_Base_URL = ConfigUrl;
		// The ad and analytics ids the build carries (test ids; the AdMob and Analytics ids come with the server's config)
		Core.Config.InMobi_AppId = "test-inmobi-app";
		Core.Config.Tapjoy_AppId = "test-tapjoy-app";
		Core.Config.Tapjoy_Secret = "test-tapjoy-secret";
		Host.DevelopmentBuild = Development;
		Core.Config.enablePlayerDebug = Development;
		Scenes.Register();
		Host.LoadScene(Core.Config.SceneName.BOOTLOADER);
		Host.RunFrames(SettleFrames);
	}

	// One typed command; false ends the run.
	public bool Command(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return true;
		string arg = words.Length > 1 ? words[1] : "";
		switch (words[0])
		{
			case "frames": Host.RunFrames(int.Parse(arg)); break;
			case "tap": Act(arg, Host.Tap); break;
			case "hold": Hold(arg); break;
			case "back": Host.PressKey(KeyCode.Escape); Host.RunFrames(SettleFrames); break;
			case "type":
				if (TouchScreenKeyboard.current == null) output.WriteLine("no keyboard is open");
				else { TouchScreenKeyboard.current.Submit(arg); Host.RunFrames(SettleFrames); }
				break;
			case "drag": Drag(arg.Split(' ').Select(float.Parse).ToArray()); break;
			case "pause": Host.SendPause(true); Host.RunFrames(1); Host.SendPause(false); Host.RunFrames(SettleFrames); break;
			case "screen": output.Write(Screen()); break;
			case "quit": return false;
			default: output.WriteLine("commands: frames N | tap NAME | hold NAME or X Y | back | type TEXT | drag X1 Y1 X2 Y2 [X3 Y3 ...] | pause | screen | quit"); break;
		}
		return true;
	}

	// The finger goes to the button's point and lands on the front-most button there: a switched-off collider, a mask or a
	// dialog's button in front stops it. Colliders that take no touch and a list's drag layer (a Button that only follows the
	// finger down, to scroll: the lists put it in front of their rows, ListPrefab.cs:50) let it through to what is behind.
	void Act(string name, Action<GameObject> act)
	{
		GameObject go = Find(name);
		if (go == null && Host.TapGui(name)) { Host.RunFrames(SettleFrames); return; }
		if (go == null) { output.WriteLine("nothing to tap named '" + name + "'"); return; }
		Func<GameObject, bool> takes = g => g.transform.IsChildOf(go.transform) || Takes(g);
		GameObject at = Host.ScreenPoints(go).Select(p => Host.ObjectAt(p, takes)).FirstOrDefault(g => g != null && g.transform.IsChildOf(go.transform))
			?? Host.ObjectAt(Host.ScreenPoint(go), takes);
		if (at == null || !at.transform.IsChildOf(go.transform)) output.WriteLine("'" + name + "' takes no tap: the finger lands on " + (at == null ? "nothing" : "'" + at.name + "'"));
		if (at != null) act(at);
		Host.RunFrames(SettleFrames);
	}

	static bool Takes(GameObject go)
	{
		Button button = go.GetComponent<Button>();
		return button != null && (button.onFingerDown == null || button.onTap != null || button.onLongTap != null);
	}

	// A long press on a button (by its name) or at a screen pixel ("X Y"): the eyes look while the finger is still down.
	void Hold(string arg)
	{
		string[] xy = arg.Split(' ');
		float x, y;
		if (xy.Length != 2 || !float.TryParse(xy[0], out x) || !float.TryParse(xy[1], out y))
		{
			Act(arg, go => { Host.Press(go); Host.RunFrames(60); output.Write(Screen()); Host.Release(go); });
			return;
		}
		var at = new Vector2(x, y);
		Host.SetTouch(at, TouchPhase.Began);
		GameObject under = ButtonAt(at);
		if (under != null) under.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
		Host.RunFrames(60);
		output.Write(Screen());
		Host.SetTouch(at, TouchPhase.Ended);
		if (under != null) under.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
		Host.RunFrames(1);
		Host.ClearTouch();
		Host.RunFrames(SettleFrames);
	}

	// A finger down at the first point, moving through the others (10 frames from one to the next), and up at the last;
	// and (as Unity sends them for a touch) the mouse messages to the Button under the finger: a list scrolls.
	void Drag(float[] p)
	{
		var from = new Vector2(p[0], p[1]);
		Host.SetTouch(from, TouchPhase.Began);
		GameObject under = ButtonAt(from);
		if (under != null) under.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
		Host.RunFrames(1);
		for (int k = 2; k + 1 < p.Length; k += 2)
		{
			var to = new Vector2(p[k], p[k + 1]);
			for (int i = 1; i <= 10; i++)
			{
				Host.SetTouch(Vector2.Lerp(from, to, i / 10f), TouchPhase.Moved);
				if (under != null) under.SendMessage("OnMouseDrag", SendMessageOptions.DontRequireReceiver);
				Host.RunFrames(1);
			}
			from = to;
		}
		Host.SetTouch(from, TouchPhase.Ended);
		if (under != null) under.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
		Host.RunFrames(1);
		Host.ClearTouch();
		Host.RunFrames(SettleFrames);
	}

	static GameObject ButtonAt(Vector2 point)
	{
		Camera cam = Camera.main;
		if (cam == null) return null;
		return Physics.RaycastAll(cam.ScreenPointToRay(point)).Select(h => h.collider.gameObject).FirstOrDefault(IsButton);
	}

	// A button or tappable object by its name or by the text it shows; the newest match wins.
	public GameObject Find(string name)
	{
		GameObject found = null;
		List<Camera> cams = Cameras();
		foreach (GameObject go in Host.AllObjects())
		{
			if (!go.activeInHierarchy || !IsTappable(go) || !OnScreen(go, cams)) continue;
			if (go.name == name || Texts(go).Contains(name)) found = go;
		}
		return found;
	}

	static bool IsButton(GameObject go)
	{
		return go.GetComponents<MonoBehaviour>().Any(c => IsA(c, "Button"));
	}

	static bool IsTappable(GameObject go)
	{
		return go.GetComponent<Collider>() != null || IsButton(go);
	}

	// A button that takes no tap: switched off (Button.enable) or its collider off.
	static bool IsDisabled(GameObject go)
	{
		Button button = go.GetComponent<Button>();
		Collider collider = go.GetComponent<Collider>();
		return button != null && !button.enable || collider != null && !collider.enabled;
	}

	static List<Camera> Cameras()
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(Camera)).Cast<Camera>().Where(c => c.enabled).ToList();
	}

	// Seen by a camera: inside the view of an enabled camera that draws its layer (everything counts when there is no camera).
	static bool OnScreen(GameObject go, List<Camera> cams)
	{
		return cams.Count == 0 || cams.Any(c =>
		{
			if ((c.cullingMask & (1 << go.layer)) == 0) return false;
			Vector3 v = c.WorldToViewportPoint(go.transform.position);
			return v.x >= -0.01f && v.x <= 1.01f && v.y >= -0.01f && v.y <= 1.01f;
		});
	}

	// A box seen by a camera: it meets the view of an enabled camera that draws its layer.
	static bool Meets(Bounds b, int layer, List<Camera> cams)
	{
		return cams.Any(c =>
		{
			Vector3 lo = c.WorldToViewportPoint(b.min), hi = c.WorldToViewportPoint(b.max);
			return (c.cullingMask & (1 << layer)) != 0 && lo.x <= 1f && hi.x >= 0f && lo.y <= 1f && hi.y >= 0f;
		});
	}

	static bool IsA(object o, string typeName)
	{
		for (Type t = o.GetType(); t != null; t = t.BaseType) if (t.Name == typeName) return true;
		return false;
	}

	static IEnumerable<string> Texts(GameObject go)
	{
		foreach (var t in go.GetComponentsInChildren<tk2dTextMesh>()) if (!string.IsNullOrEmpty(t.text)) yield return Read(t.text);
		foreach (var t in go.GetComponentsInChildren<TextMesh>()) if (!string.IsNullOrEmpty(t.text)) yield return Read(t.text);
	}

	// What the player reads of a text: its rich-text tags are drawn as colour, size or style, not as letters.
	static string Read(string text)
	{
		return System.Text.RegularExpressions.Regex.Replace(text, "</?(color|b|i|size|material)(=[^>]*)?>", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
	}

	// The eyes: the active views, dialogs, texts and buttons, in the order of the object tree.
	public string Screen()
	{
		var sb = new System.Text.StringBuilder();
		sb.AppendLine("== frame " + Time.frameCount);
		List<Camera> cams = Cameras();
		foreach (GameObject root in Host.AllObjects().Where(g => g.transform.parent == null && g.activeInHierarchy))
			Print(root.transform, 0, sb, cams);
		PrintTutorial(sb, cams);
		foreach (string gui in Host.GuiButtons) sb.AppendLine("gui button \"" + gui + "\"");
		PrintBoard(sb);
		return sb.ToString();
	}

	// The tutorial's guides: the owl, and each arrow, where it points from (the pixel of the camera that shows it).
	static void PrintTutorial(System.Text.StringBuilder sb, List<Camera> cams)
	{
		if (Owl.instance != null) sb.AppendLine("owl");
		foreach (Arrow arrow in UnityEngine.Object.FindObjectsOfType(typeof(Arrow)).Cast<Arrow>().Where(a => a.gameObject.activeInHierarchy))
		{
			Camera cam = cams.OrderByDescending(c => c.depth).FirstOrDefault(c => { Vector3 v = c.WorldToViewportPoint(arrow.transform.position); return v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1; });
			Vector3 p = cam != null ? cam.WorldToScreenPoint(arrow.transform.position) : arrow.transform.position;
			sb.AppendLine("arrow " + arrow.myDirection + " @" + (int)p.x + "," + (int)p.y);
		}
	}

	// The battle board: each stone's element, row by row, at the screen pixel of its cell's centre (what `drag` takes),
	// the cell that Puzzle reads from a touch; where the pause button and the team's
	// monsters are (a drag that stays on one taps it, `hold X Y` holds it); and the enemies.
	static void PrintBoard(System.Text.StringBuilder sb)
	{
		if (RestoreGameplay.gameState != GameState.menu || Puzzle.instance == null) return;
		sb.AppendLine("board");
		float w = Puzzle.puzzleWorldWidth;
		int rows = Puzzle.numOfPuzzleGem / Puzzle.horiLineCount;
		for (int r = 0; r < rows; r++)
		{
			var row = new List<string>();
			for (int c = 0; c < Puzzle.horiLineCount; c++)
			{
				Vector3 p = GUILibObject.guiCamera.WorldToScreenPoint(new Vector3((c + 0.5f) * w, w * (rows - 5) - Puzzle.puzzleUpperPartWorldHeight - (r + 0.5f) * w, 0));
				row.Add(((Element.ID)Puzzle.puzzleGems[r * Puzzle.horiLineCount + c].element) + "@" + (int)p.x + "," + (int)p.y);
			}
			sb.AppendLine("  " + string.Join(" ", row));
		}
		Vector3 menu = GUILibObject.guiCamera.WorldToScreenPoint(Labyrinth.menuC.bounds.center);
		sb.AppendLine("pause button @" + (int)menu.x + "," + (int)menu.y);
		// the team's monsters, the glow of a charged skill and the icon of an on/off skill that is on
		foreach (PlayerMonsterInstance m in Labyrinth.LevelPlayerMonster)
		{
			Vector3 at = GUILibObject.guiCamera.WorldToScreenPoint(m.myT.position);
			bool on = m.onOffActiveSkillT != null && m.onOffActiveSkillT.GetComponentsInChildren<Renderer>().Any(r => r.enabled);
			sb.AppendLine("member " + m.mData.mName + " @" + (int)at.x + "," + (int)at.y + (m.borderEffectGO.activeSelf ? " charged" : "") + (on ? " on" : ""));
		}
		// the enemies' HP bars and elements (their colour), as numbers, and where their buttons are (a long press shows an enemy's description)
		for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
		{
			EnemyInstance e = Labyrinth.BattleZoneEnemy[i];
			Vector3 at = GUILibObject.guiCamera.WorldToScreenPoint(Labyrinth.enemyButtonT.First(b => b != null && b.GetComponent<EnemyInstanceReference>().enemyInstance == e).GetComponent<Collider>().bounds.center);
			sb.AppendLine("enemy " + e.mData.mData.name + " " + (Element.ID)e.mData.mElement + " " + Mathf.CeilToInt(e.mData.mCurrentHP) + "/" + (int)e.mData.mMaxHP + " @" + (int)at.x + "," + (int)at.y);
		}
	}

	// A button shows with the texts inside it; a text shows on its own when no button holds it.
	void Print(Transform t, int depth, System.Text.StringBuilder sb, List<Camera> cams, bool inButton = false)
	{
		if (!t.gameObject.activeInHierarchy) return;
		string pad = new string(' ', depth * 2);
		var view = t.GetComponents<MonoBehaviour>().FirstOrDefault(c => IsA(c, "View"));
		if (view != null) { sb.AppendLine(pad + "view " + view.GetType().Name); depth++; pad += "  "; }
		bool shown = OnScreen(t.gameObject, cams);
		if (shown && IsButton(t.gameObject))
		{
			sb.AppendLine(pad + "button " + t.name + (IsDisabled(t.gameObject) ? " (disabled)" : "") + string.Concat(Texts(t.gameObject).Select(x => " \"" + x + "\"")));
			inButton = true;
		}
		else if (!inButton)
		{
			var tk = t.GetComponent<tk2dTextMesh>();
			var tm = t.GetComponent<TextMesh>();
			var jt = t.GetComponent<JText>();
			string text = tk != null ? tk.text : tm != null ? tm.text : jt != null ? jt.text : null;
			var r = t.GetComponent<Renderer>();
			// a text shows where its box meets the view, though it starts off the screen (the news ticker)
			if (!string.IsNullOrEmpty(text) && (r == null || r.enabled) && (shown || r != null && Meets(r.bounds, t.gameObject.layer, cams))) sb.AppendLine(pad + "\"" + Read(text) + "\"");
		}
		for (int i = 0; i < t.childCount; i++) Print(t.GetChild(i), depth, sb, cams, inButton);
	}

	public void Dispose()
	{
		Host.SendQuit();
		if (Server != null) Server.Stop();
	}
}
