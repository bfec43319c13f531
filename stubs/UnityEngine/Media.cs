// Stand-in for the Unity engine: a renderer, a speaker, cameras and a nav mesh that draw and play
// nothing; their state is what the host's screen dump reads.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		/// <summary>
		/// A new shader carrying the given name is always returned, even for a name no shader has,
		/// whereas Unity returns null when the shader is not found.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Texture : Object { }

	// A blank movie of a set length.
	public class MovieTexture : Texture
	{
		public float duration;
		float startedAt = -1;
		public void Play() { startedAt = Time.realtimeSinceStartup; }
		public bool isPlaying { get { return startedAt >= 0 && Time.realtimeSinceStartup - startedAt < duration; } }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		public Shader shader;

		public void SetColor(string propertyName, Color value)
		{
			// Every property name other than "_Color" is ignored here, while Unity's Material
			// stores a colour under any property name.
			if (propertyName == "_Color") color = value;
		}
		/// <summary>
		/// The property name is ignored and the main texture offset is always set, unlike Unity,
		/// which sets the offset of the named texture.
		/// </summary>
		public void SetTextureOffset(string propertyName, Vector2 offset) { mainTextureOffset = offset; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
		public Bounds bounds { get { return new Bounds { center = transform.position }; } }
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class Font : Object { }

	public enum TextAlignment { Center }
	public enum TextAnchor { UpperCenter, MiddleCenter }

	public class GUIText : Behaviour
	{
		public string text = "";
		public Font font;
		public TextAlignment alignment;
		public TextAnchor anchor;
		public Material material = new Material();
		public Color color { get { return material.color; } set { material.color = value; } }
	}

	public class Light : Behaviour
	{
		public float intensity = 1;
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying;
		public void Play() { isPlaying = true; }
	}

	public class AudioClip : Object
	{
		public float length;
	}

	// Each sound played is printed as "sound NAME".
	public class AudioSource : Behaviour
	{
		public float volume = 1;
		public float pitch = 1;
		public bool mute;
		float playingUntil = -1;

		public bool isPlaying { get { return Time.realtimeSinceStartup < playingUntil; } }

		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1); }
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			Debug.Log("sound " + clip.name);
			playingUntil = Math.Max(playingUntil, Time.realtimeSinceStartup + clip.length / Math.Max(pitch, 0.01f));
		}
	}

	// An orthographic camera of size 5 on an 800 x 600 screen.
	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera")) {
					Camera camera = go.GetComponent<Camera>();
					if (camera && camera.enabled) return camera;
				}
				return null;
			}
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 origin = transform.position + transform.right * ((position.x - 400) / 60) + transform.up * ((position.y - 300) / 60);
			return new Ray(origin, transform.forward);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 d = position - transform.position;
			return new Vector3(400 + Vector3.Dot(d, transform.right) * 60, 300 + Vector3.Dot(d, transform.up) * 60, Vector3.Dot(d, transform.forward));
		}
	}

	public static class Screen
	{
		public static bool showCursor = true;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
	}

	// Each frame its transform moves straight towards the destination at its speed.
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public Vector3 destination;
		internal bool hasDestination;

		public bool SetDestination(Vector3 target)
		{
			destination = target;
			hasDestination = true;
			return true;
		}

		internal void Step()
		{
			if (!hasDestination) return;
			Vector3 toGo = destination - transform.position;
			float step = speed * Time.deltaTime;
			transform.position = toGo.magnitude <= step ? destination : transform.position + toGo.normalized * step;
		}
	}
}
