// The scenes, built as a scene file would lay them out: plain objects, blank art, serialised
// values set in place. Build indexes: 0 Intro, 1 Story, 2 Battle, 3 Menu, 4 Main Menu, 5 Brawl,
// 6 Brawl Follow, 7 Story Sandbox.
using UnityEngine;

public static partial class Scenes
{
	public static void Register()
	{
		Engine.AddScene("Intro", Intro);
		Engine.AddScene("Story", () => Story(true));
		Engine.AddScene("Battle", Battle);
		Engine.AddScene("Menu", Menu);
		Engine.AddScene("Main Menu", MainMenu);
		Engine.AddScene("Brawl", () => Brawl(false));
		Engine.AddScene("Brawl Follow", () => Brawl(true));
		Engine.AddScene("Story Sandbox", () => Story(false));
	}

	static GameObject Make(string name, float x, float y, float z, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.position = new Vector3(x, y, z);
		return go;
	}

	// A plain block: renderer and box collider.
	static GameObject Block(string name, float x, float y, float z, float sx, float sy, float sz)
	{
		GameObject go = Make(name, x, y, z);
		go.AddComponent<Renderer>();
		go.AddComponent<BoxCollider>();
		go.transform.localScale = new Vector3(sx, sy, sz);
		return go;
	}

	static AudioClip Clip(string name, float length) { return new AudioClip { name = name, length = length }; }

	static Camera MainCamera(float x, float y, float z)
	{
		GameObject go = Make("Main Camera", x, y, z);
		go.tag = "MainCamera";
		return go.AddComponent<Camera>();
	}

	static void Intro()
	{
		MainCamera(0, 0, -10);
		GameObject screen = Block("Intro Movie", 0, 0, 0, 16, 9, 1);
		screen.AddComponent<Intro>().movTexture = new MovieTexture { name = "intro movie", duration = 5 };
	}

	// The level select: a Scene Manager kept across loads, five buttons, the speed keys and the
	// frame-rate readout.
	static void Menu()
	{
		MainCamera(0, 0, -10);
		LevelManager();
		Button<StartGame>("Start", 2);
		Button<Level>("Level", 1);
		Button<Players>("Players", 0);
		Button<Website>("Website", -1).url = "https://example.com/";
		Button<Exit>("Exit", -2);
		Make("Time Scale", 0, 0, 0).AddComponent<AudioTimeScale>();
		GameObject fps = Make("FPS", 0, 0, 0);
		fps.AddComponent<GUIText>();
		fps.AddComponent<AudioSource>();
		fps.AddComponent<HUDFPS>().beep = Clip("beep", 0.3f);
	}

	// The Scene Manager, with its level list, score colours, fonts and music.
	static void LevelManager()
	{
		GameObject managerObject = Make("Scene Manager", 0, 0, 0);
		managerObject.tag = "Scene Manager";
		SceneManager manager = managerObject.AddComponent<SceneManager>();
		manager.levelList = new[] { "Battle", "Brawl", "Story" };
		manager.guiTextColor = (Color[])colours.Clone();
		manager.guiFont = new Font { name = "score font" };
		manager.guiEndFont = new Font { name = "end font" };
		manager.music = managerObject.AddComponent<AudioSource>();
	}

	static T Button<T>(string label, float y) where T : Component
	{
		GameObject button = Make(label, 0, y, 0);
		button.AddComponent<Renderer>();
		button.AddComponent<BoxCollider>().size = new Vector3(3, 0.8f, 0.5f);
		button.AddComponent<TextMesh>().text = label;
		return button.AddComponent<T>();
	}

	static void MainMenu()
	{
		MainCamera(0, 0, -10);
		MenuButtons(true, new[] { "Story", "Battle", "Options", "Quit" },
			new[] { MenuController.Actions.StoryMode, MenuController.Actions.BattleMode, MenuController.Actions.Options, MenuController.Actions.ExitToDesktop });
	}

	// A menu panel with its buttons on the UI layer, which its layer mask picks.
	static MenuController MenuButtons(bool mainMenu, string[] labels, MenuController.Actions[] actions)
	{
		GameObject panel = Make(mainMenu ? "Main Menu" : "Pause Menu", 0, 0, 1);
		panel.AddComponent<Renderer>();
		MenuController menu = panel.AddComponent<MenuController>();
		menu.mainMenu = mainMenu;
		menu.actions = actions;
		menu.buttons = new GameObject[labels.Length];
		for (int i = 0; i < labels.Length; i++) {
			menu.buttons[i] = Block(labels[i], 0, 1.5f - i, 0, 3, 0.8f, 0.5f);
			menu.buttons[i].layer = 5;
			menu.buttons[i].AddComponent<TextMesh>().text = labels[i];
		}
		menu.audioAccept = Clip("accept", 0.2f);
		menu.audioSelect = Clip("select", 0.1f);
		menu.layerMask = 1 << 5;
		return menu;
	}
}
