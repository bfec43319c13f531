// The start: plays the engine's part. It builds the scenes, loads the first one, runs the frame
// loop and passes on what the player types, one command a line.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		// With no argument the game opens on "Intro"; Start clears the whole world before loading.
		Start(args.Length > 0 ? args[0] : "Intro");
		string line;
		// Quitting is checked before each read, so a command that quits the game ends the loop
		// before the next line is read; end of input or a "quit" line ends it too.
		while (!Engine.Quitting && (line = Console.ReadLine()) != null) {
			if (line.Trim() == "quit") break;
			Command(line);
		}
	}

	public static void Start(string scene)
	{
		Engine.Reset();
		Scenes.Register();
		// Removing first keeps ShowLog subscribed once, however many times Start runs.
		InControl.Logger.OnLogMessage -= ShowLog;
		InControl.Logger.OnLogMessage += ShowLog;
		Engine.Load(scene);
	}

	static void ShowLog(InControl.LogMessage message) { Console.WriteLine("InControl " + message.type + ": " + message.text); }

	/// <summary>
	/// The invariant culture makes "0.5" parse the same on any machine.
	/// </summary>
	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	public static void Command(string line)
	{
		line = line.Trim();
		if (line == "") return;
		Console.WriteLine("> " + line);
		string[] words = line.Split(' ');
		// rest is everything after the first word with its inner spaces kept, so "press left
		// shift" gives "left shift".
		string rest = line.Substring(words[0].Length).Trim();
		try {
			switch (words[0]) {
			case "run":
				// Stops early once the game has quit.
				for (int i = int.Parse(words[1]); i > 0 && !Engine.Quitting; i--) Engine.Frame();
				break;
			case "fps": Engine.FrameRate = Number(words[1]); break;
			case "press": Engine.Press(rest); break;
			case "hold": Engine.Hold(rest); break;
			case "release": Engine.Release(rest); break;
			// "button Fire1 1" presses the button; any other value releases it.
			case "button": Engine.SetButton(words[1], words[2] == "1"); break;
			case "axis": Engine.SetAxis(words[1], Number(words[2])); break;
			case "pads": Engine.Pads = int.Parse(words[1]); break;
			case "click": Engine.Click(); break;
			case "mouse":
				// Two numbers are taken as a screen position; anything else is an object path, and
				// the mouse goes to that object's screen point.
				if (words.Length == 3 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x))
					Engine.SetMouse(new Vector3(x, Number(words[2]), 0));
				else
					Engine.SetMouse(Camera.main.WorldToScreenPoint(Find(rest).transform.position));
				break;
			// "move Fighter 0 1 2 3" takes "Fighter 0" as the name and (1, 2, 3) as the position.
			case "move": Find(Name(words)).transform.position = Vector(words); break;
			case "push": Find(Name(words)).rigidbody.velocity = Vector(words); break;
			case "screen": Screen(); break;
			case "show": Show(Find(rest)); break;
			default: Console.WriteLine("unknown command: " + words[0]); break;
			}
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is NullReferenceException) {
			Console.WriteLine("cannot do: " + line);
		}
	}

	/// <summary>
	/// The name is every word between the command and the last three, which are the vector.
	/// </summary>
	static string Name(string[] words) { return string.Join(" ", words, 1, words.Length - 4); }
	static Vector3 Vector(string[] words)
	{
		int n = words.Length;
		return new Vector3(Number(words[n - 3]), Number(words[n - 2]), Number(words[n - 1]));
	}

	static GameObject Find(string path)
	{
		GameObject go = Engine.Find(path);
		// Still returns null after printing, and the caller then fails inside Command's catch.
		if (go == null) Console.WriteLine("no object " + path);
		return go;
	}

	// What a frame would show.
	static void Screen()
	{
		Camera camera = Camera.main;
		if (camera) Console.WriteLine("camera at " + camera.transform.position + " looking " + camera.transform.forward);
		Console.WriteLine("time scale " + Time.timeScale.ToString("0.00", CultureInfo.InvariantCulture));
		Console.WriteLine("fade " + CameraFade.colour + " alpha " + CameraFade.alpha.ToString("0.00", CultureInfo.InvariantCulture));
		foreach (GameObject go in Engine.Objects()) {
			Renderer r = go.renderer;
			// Lists only objects that are active in the hierarchy and have an enabled renderer.
			if (r && r.enabled)
				Console.WriteLine("  " + go.name + " at " + go.transform.position + " scale " + go.transform.lossyScale + " " + r.material.color + " offset " + r.material.mainTextureOffset);
			TextMesh text = go.GetComponent<TextMesh>();
			if (text && text.text != "" && r && r.enabled) Console.WriteLine("  text " + go.name + ": " + text.text);
			GUIText gui = go.guiText;
			if (gui && gui.enabled) Console.WriteLine("  gui text " + go.name + ": " + gui.text.Replace("\n", " ") + " " + gui.color);
			Light light = go.GetComponent<Light>();
			if (light && light.enabled) Console.WriteLine("  light " + go.name + " intensity " + light.intensity.ToString("0.00", CultureInfo.InvariantCulture));
		}
	}

	// An Inspector: tag, layer, transform and each component's public fields.
	static void Show(GameObject go)
	{
		Console.WriteLine(go.name + ": tag " + go.tag + ", layer " + go.layer + (go.activeInHierarchy ? "" : ", inactive"));
		Transform t = go.transform;
		Console.WriteLine("  Transform: position " + t.position + ", rotation " + t.rotation + ", scale " + t.localScale + ", parent " + (t.parent == null ? "none" : t.parent.name));
		foreach (Component c in go.GetComponents<Component>()) {
			if (c is Transform) continue;
			var fields = c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => f.Name != "gameObject")
				.Select(f => f.Name + " " + Text(f.GetValue(c)));
			Console.WriteLine("  " + c.GetType().Name + ": " + string.Join(", ", fields));
		}
	}

	static string Text(object value)
	{
		// Checked first so that an object whose truth test fails prints "null" instead of its
		// name.
		if (value is UnityEngine.Object o) return o ? o.name : "null";
		if (value == null) return "null";
		// Dictionaries show their keys only.
		if (value is IDictionary d) return "{" + string.Join(", ", d.Keys.Cast<object>()) + "}";
		if (value is IEnumerable e && !(value is string)) return "[" + string.Join(", ", e.Cast<object>().Select(Text)) + "]";
		if (value is float f) return f.ToString("0.###", CultureInfo.InvariantCulture);
		Type type = value.GetType();
		// A struct whose ToString gives only its type name prints field by field, for example {x
		// 1, y 2}.
		if (type.IsValueType && !type.IsPrimitive && !type.IsEnum && value.ToString() == type.FullName)
			return "{" + string.Join(", ", type.GetFields().Select(field => field.Name + " " + Text(field.GetValue(value)))) + "}";
		return value is string ? "\"" + value + "\"" : value.ToString();
	}
}
