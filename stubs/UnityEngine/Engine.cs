// Stand-in for the Unity engine: the clock, the application, input and the frame loop that the
// host drives one frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		internal static bool inFixedStep;
		internal static float frameTime = 0.02f, frameDelta = 0.02f;
		static float scale = 1;

		// A change of scale counts from the next frame on.
		public static float timeScale { get { return scale; } set { scale = Math.Max(0, value); } }
		public static float deltaTime { get { return inFixedStep ? 0.02f : frameDelta; } }
		public static float time { get; internal set; }
		/// <summary>
		/// This advances by the fixed frameTime each Frame, not by the wall clock as in Unity.
		/// </summary>
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }

		internal static void Reset()
		{
			frameTime = frameDelta = 0.02f;
			scale = 1;
			time = realtimeSinceStartup = 0;
			frameCount = 0;
		}
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; } = -1;
		public static string loadedLevelName { get; internal set; } = "";
		/// <summary>
		/// This is always true here; Unity gives false outside play mode in the editor.
		/// </summary>
		public static bool isPlaying { get { return true; } }

		public static void LoadLevel(string name)
		{
			if (Engine.scenes.Exists(s => s.name == name)) Engine.levelToLoad = name;
			else Debug.Log("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
		}
		public static void LoadLevel(int index)
		{
			if (index >= 0 && index < Engine.scenes.Count) LoadLevel(Engine.scenes[index].name);
			else Debug.Log("Level " + index + " couldn't be loaded because it has not been added to the build settings.");
		}
		/// <summary>
		/// This only logs and sets the flag that ends the host's loop; Unity's closes the player.
		/// </summary>
		public static void Quit() { Debug.Log("quit"); Engine.quit = true; }
		/// <summary>
		/// This only logs; Unity opens the address in the browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("open " + url); }
	}

	/// <summary>
	/// Only eight key codes exist here, numbered from 0, unlike Unity's KeyCode, where Escape is
	/// 27.
	/// </summary>
	public enum KeyCode { Escape, R, M, F1, LeftBracket, RightBracket, Equals, Minus }

	// Keys go by Unity's names; virtual buttons and axes by name, an unknown one reading 0/false.
	public static class Input
	{
		internal static HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), tapped = new HashSet<string>();
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static HashSet<string> buttonsDown = new HashSet<string>();
		internal static bool mouseDown;
		internal static int pads = 3;

		static string Name(KeyCode key)
		{
			switch (key) {
			case KeyCode.LeftBracket: return "[";
			case KeyCode.RightBracket: return "]";
			case KeyCode.Equals: return "=";
			case KeyCode.Minus: return "-";
			default: return key.ToString().ToLowerInvariant();
			}
		}

		public static bool GetKey(string name) { return held.Contains(name); }
		public static bool GetKey(KeyCode key) { return GetKey(Name(key)); }
		public static bool GetKeyDown(string name) { return down.Contains(name); }
		public static bool GetKeyDown(KeyCode key) { return GetKeyDown(Name(key)); }
		/// <summary>
		/// This counts held keys only; in Unity, mouse buttons count too.
		/// </summary>
		public static bool anyKey { get { return held.Count > 0; } }

		public static float GetAxis(string name) { return axes.TryGetValue(name, out float v) ? v : 0; }
		public static bool GetButton(string name) { return GetAxis(name) != 0; }
		public static bool GetButtonDown(string name) { return buttonsDown.Contains(name); }

		public static Vector3 mousePosition;
		/// <summary>
		/// Only the left button can report a press here; Unity also reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }

		public static string[] GetJoystickNames()
		{
			string[] names = new string[pads];
			// The names come from a set count, 3 after a reset, rather than from connected devices
			// as in Unity.
			for (int i = 0; i < pads; i++) names[i] = "Pad " + (i + 1);
			return names;
		}
	}

	// The engine's part that the host calls: scenes, the frame loop, and what the player types.
	public static class Engine
	{
		internal class Scene { public string name; public Action build; }
		internal class Pending
		{
			public MonoBehaviour owner; public string method; public float due; public int frame; public IEnumerator routine;
			public Pending(MonoBehaviour owner, string method, float due) { this.owner = owner; this.method = method; this.due = due; }
		}

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Scene> scenes = new List<Scene>();
		internal static List<Pending> invokes = new List<Pending>(), coroutines = new List<Pending>();
		static List<(Object target, float due)> destroys = new List<(Object, float)>();
		static Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
		internal static string levelToLoad;
		internal static bool quit, loading;
		static float fixedTime;
		static Collider hovered, pressed;

		public static bool Quitting { get { return quit; } }

		// Clears the world, for a fresh start.
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) DestroyNow(go);
			scenes.Clear(); invokes.Clear(); coroutines.Clear(); destroys.Clear();
			levelToLoad = null; quit = false; fixedTime = 0; hovered = pressed = null;
			Application.loadedLevel = -1; Application.loadedLevelName = "";
			Time.Reset(); Physics.Reset();
			// Seeded with 1, so runs repeat; Unity seeds differently on each launch.
			Random.generator = new System.Random(1);
			Input.held.Clear(); Input.down.Clear(); Input.tapped.Clear(); Input.axes.Clear(); Input.buttonsDown.Clear();
			Input.mouseDown = false; Input.pads = 3; Input.mousePosition = Vector3.zero;
		}

		public static void AddScene(string name, Action build) { scenes.Add(new Scene { name = name, build = build }); }

		public static void Load(string scene)
		{
			Application.LoadLevel(scene);
			EndOfFrame();
		}

		public static float FrameRate { set { Time.frameTime = 1 / value; } }
		public static int Pads { set { Input.pads = value; } }

		public static void Press(string key) { Hold(key); Input.tapped.Add(key); }
		public static void Hold(string key) { if (Input.held.Add(key)) Input.down.Add(key); }
		public static void Release(string key) { Input.held.Remove(key); }
		public static void SetButton(string name, bool pressed)
		{
			if (pressed && Input.GetAxis(name) == 0) Input.buttonsDown.Add(name);
			Input.axes[name] = pressed ? 1 : 0;
		}
		public static void SetAxis(string name, float value) { Input.axes[name] = value; }
		public static void SetMouse(Vector3 position) { Input.mousePosition = position; }
		public static void Click() { Input.mouseDown = true; }

		public static GameObject Find(string path)
		{
			string[] steps = path.Split(new[] { '/' }, 2);
			for (int i = objects.Count - 1; i >= 0; i--) {
				GameObject go = objects[i];
				if (go.destroyed || go.name != steps[0] || go.transform.parent != null) continue;
				if (steps.Length == 1) return go;
				Transform child = go.transform.Find(steps[1]);
				if (child != null) return child.gameObject;
			}
			for (int i = objects.Count - 1; i >= 0; i--)
				if (!objects[i].destroyed && objects[i].name == path) return objects[i];
			return null;
		}

		public static List<GameObject> Objects()
		{
			return objects.FindAll(go => !go.destroyed && go.activeInHierarchy);
		}

		// One frame: starts, fixed steps with contacts, updates, agents, coroutines and invokes,
		// mouse messages, then destroys and a requested level load.
		public static void Frame()
		{
			Time.frameCount++;
			Time.frameDelta = Time.frameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.realtimeSinceStartup += Time.frameTime;
			RunStarts();
			fixedTime += Time.frameDelta;
			while (fixedTime >= 0.02f - 1e-5f) {
				fixedTime -= 0.02f;
				Time.inFixedStep = true;
				RunStarts();
				Broadcast("FixedUpdate");
				Physics.DetectContacts();
				Time.inFixedStep = false;
			}
			RunStarts();
			Broadcast("Update");
			foreach (GameObject go in objects.ToArray())
				foreach (NavMeshAgent agent in go.GetComponents<NavMeshAgent>())
					if (agent.enabled && go.activeInHierarchy) agent.Step();
			RunCoroutines();
			foreach (Pending call in invokes.ToArray())
				if (call.due <= Time.time + 1e-5f) {
					invokes.Remove(call);
					if (call.owner) Send(call.owner, call.method, null, false);
				}
			Mouse();
			Input.down.Clear();
			Input.buttonsDown.Clear();
			foreach (string key in Input.tapped) Input.held.Remove(key);
			Input.tapped.Clear();
			Input.mouseDown = false;
			EndOfFrame();
		}

		static void Mouse()
		{
			Camera camera = Camera.main;
			if (camera == null) return;
			Ray ray = camera.ScreenPointToRay(Input.mousePosition);
			Collider over = null;
			float nearest = float.PositiveInfinity;
			foreach (Collider c in Physics.Live()) {
				float t = Physics.Hit(ray, c);
				if (c.gameObject.layer != 2 && t < nearest) { nearest = t; over = c; }
			}
			if (over != hovered) {
				if (hovered) SendMessage(hovered.gameObject, "OnMouseExit", null);
				if (over) SendMessage(over.gameObject, "OnMouseEnter", null);
				hovered = over;
			}
			if (Input.mouseDown && over) {
				SendMessage(over.gameObject, "OnMouseDown", null);
				pressed = over;
			}
			if (Input.mouseDown && pressed) {
				// OnMouseUpAsButton comes in the same frame as OnMouseDown, since a click lasts
				// one frame. Unity sends it on release, and OnMouseUp and OnMouseDrag are never
				// sent here.
				if (pressed == over) SendMessage(over.gameObject, "OnMouseUpAsButton", null);
				pressed = null;
			}
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (c is MonoBehaviour && !c.destroyed) list.Add((MonoBehaviour)c);
			return list;
		}

		static void RunStarts()
		{
			bool any = true;
			while (any) {
				any = false;
				foreach (MonoBehaviour b in Behaviours())
					if (b.awoken && !b.started && b.enabled && !b.destroyed) {
						b.started = true;
						any = true;
						Send(b, "Start", null, false);
					}
			}
		}

		static void Broadcast(string message)
		{
			foreach (MonoBehaviour b in Behaviours())
				if (b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Send(b, message, null, false);
		}

		internal static void SendMessage(GameObject go, string message, object argument)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed && ((MonoBehaviour)c).enabled && ((MonoBehaviour)c).awoken) Send((MonoBehaviour)c, message, argument, true);
		}

		// Finds a message by name, private or public; an exception it throws is printed and the
		// loop goes on.
		static object Send(MonoBehaviour target, string message, object argument, bool withArgument)
		{
			Type type = target.GetType();
			if (!methods.TryGetValue((type, message, withArgument), out MethodInfo method)) {
				for (Type t = type; t != null && method == null; t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == message && m.GetParameters().Length <= (withArgument ? 1 : 0) && (method == null || m.GetParameters().Length > method.GetParameters().Length))
							method = m;
				methods[(type, message, withArgument)] = method;
			}
			if (method == null) return null;
			try {
				return method.Invoke(target, method.GetParameters().Length == 1 ? new[] { argument } : null);
			}
			catch (TargetInvocationException e) {
				Report(e.InnerException, type.Name, message);
				return null;
			}
		}

		static void Report(Exception e, string script, string method)
		{
			Console.WriteLine(e.GetType().Name + ": " + e.Message + " (" + script + "." + method + ")");
		}

		internal static void TryAwake(MonoBehaviour b)
		{
			if (b.awoken || loading || !b.gameObject.activeInHierarchy) return;
			b.awoken = true;
			Send(b, "Awake", null, false);
		}

		internal static void AwakeAll()
		{
			foreach (MonoBehaviour b in Behaviours()) TryAwake(b);
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Pending p = new Pending(owner, null, 0) { routine = routine };
			if (Step(p)) coroutines.Add(p);
		}

		// Runs a coroutine to its next yield; false once it has finished.
		static bool Step(Pending p)
		{
			try {
				if (!p.routine.MoveNext()) return false;
			}
			catch (Exception e) {
				Report(e, p.owner.GetType().Name, "coroutine");
				return false;
			}
			WaitForSeconds wait = p.routine.Current as WaitForSeconds;
			p.due = wait == null ? 0 : Time.time + wait.seconds;
			p.frame = Time.frameCount;
			return true;
		}

		static void RunCoroutines()
		{
			foreach (Pending p in coroutines.ToArray()) {
				if (!p.owner || !p.owner.gameObject.activeInHierarchy) { coroutines.Remove(p); continue; }
				bool ready = p.routine.Current is WaitForSeconds ? p.due <= Time.time + 1e-5f : Time.frameCount > p.frame;
				if (ready && !Step(p)) coroutines.Remove(p);
			}
		}

		internal static void Destroy(Object obj, float delay)
		{
			if (obj) destroys.Add((obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			obj.destroyed = true;
			if (obj is MonoBehaviour b && b.awoken) Send(b, "OnDestroy", null, false);
			if (obj is GameObject go) {
				foreach (Component c in go.components) {
					c.destroyed = true;
					if (c is MonoBehaviour cb && cb.awoken) Send(cb, "OnDestroy", null, false);
				}
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				objects.Remove(go);
			}
			else {
				((Component)obj).gameObject.components.Remove((Component)obj);
			}
		}

		static void FlushDestroys()
		{
			foreach (var d in destroys.ToArray())
				if (d.due <= Time.time + 1e-5f) {
					destroys.Remove(d);
					DestroyNow(d.target);
				}
		}

		// Destroys every object not kept, builds the scene, then tells the kept ones.
		static void EndOfFrame()
		{
			FlushDestroys();
			if (levelToLoad == null) return;
			Scene scene = scenes.Find(s => s.name == levelToLoad);
			levelToLoad = null;
			List<MonoBehaviour> kept = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null && !go.keep) DestroyNow(go);
				else if (go.transform.root.gameObject.keep) kept.AddRange(go.GetComponents<MonoBehaviour>());
			destroys.RemoveAll(d => !d.target);
			Application.loadedLevel = scenes.IndexOf(scene);
			Application.loadedLevelName = scene.name;
			loading = true;
			try {
				scene.build();
			}
			finally {
				loading = false;
			}
			AwakeAll();
			foreach (MonoBehaviour b in kept)
				if (b && b.enabled) Send(b, "OnLevelWasLoaded", Application.loadedLevel, true);
			FlushDestroys();
		}

		// Unity's serialiser gives null public fields of these kinds their empty values.
		internal static void SerialisedDefaults(Component c)
		{
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
				if (f.GetValue(c) != null || f.IsInitOnly) continue;
				Type t = f.FieldType;
				if (t == typeof(string)) f.SetValue(c, "");
				else if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(t));
			}
		}

		// Copies a hierarchy with its components and field values; references into the copied
		// hierarchy point at the copies.
		internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<(Component from, Component to)> pairs = new List<(Component, Component)>();
			bool wasLoading = loading;
			loading = true;
			GameObject copy = CloneTree(original, null, map, pairs);
			foreach (var (from, to) in pairs) CopyFields(from, to, map);
			copy.name = original.name + "(Clone)";
			// The copy is always active here, whereas Unity's Instantiate keeps the original's
			// active state, so a copy of an inactive prefab starts active.
			copy.activeSelf = true;
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			loading = wasLoading;
			foreach (var (from, to) in pairs)
				if (to is MonoBehaviour) TryAwake((MonoBehaviour)to);
			return copy;
		}

		static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			GameObject copy = new GameObject(original.name) { tag = original.tag, layer = original.layer, activeSelf = original.activeSelf };
			map[original] = copy;
			map[original.transform] = copy.transform;
			copy.transform.parent = parent;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localRotation = original.transform.localRotation;
			copy.transform.localScale = original.transform.localScale;
			foreach (Component c in original.components) {
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType());
				n.gameObject = copy;
				copy.components.Add(n);
				map[c] = n;
				pairs.Add((c, n));
			}
			foreach (Transform child in original.transform.children) CloneTree(child.gameObject, copy.transform, map, pairs);
			return copy;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			bool engineType = from.GetType().Namespace == "UnityEngine";
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					// Private fields of scripts are skipped even when marked SerializeField, which
					// Unity's Instantiate copies.
					if (f.Name == "awoken" || f.Name == "started" || (!engineType && !f.IsPublic)) continue;
					object value = f.GetValue(from);
					// Each copy gets its own Material here, whereas a Unity clone shares the
					// original's material.
					if (value is Material) value = new Material { color = ((Material)value).color, mainTexture = ((Material)value).mainTexture, shader = ((Material)value).shader };
					else if (value is Object && map.ContainsKey((Object)value)) value = map[(Object)value];
					else if (value is Array && typeof(Object).IsAssignableFrom(value.GetType().GetElementType())) {
						Array array = (Array)((Array)value).Clone();
						for (int i = 0; i < array.Length; i++)
							if (array.GetValue(i) is Object o && map.ContainsKey(o)) array.SetValue(map[o], i);
						value = array;
					}
					else if (value is IList && !(value is Array)) {
						IList list = (IList)Activator.CreateInstance(value.GetType());
						foreach (object item in (IList)value) list.Add(item is Object o && map.ContainsKey(o) ? map[o] : item);
						value = list;
					}
					else if (value is IDictionary) continue;
					f.SetValue(to, value);
				}
		}
	}
}
