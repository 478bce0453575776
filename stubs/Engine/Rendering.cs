// Stand-in of the Unity engine's camera, rendering, particle, animation and audio components: nothing is
// drawn or played; they keep what the scripts set so that it can be read back. Not the real engine.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On }
}

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public static Camera main => Engine.Find(typeof(Camera), false).Cast<Camera>().FirstOrDefault(c => c.tag == "MainCamera");
	}

	public class Texture : Object { }
	public class RenderTexture : Texture { }
	public class Sprite : Object { }
	public class AudioClip : Object { }

	public class Material : Object
	{
		public Texture mainTexture;
	}

	public class Font : Object
	{
		public Material material;
	}

	public class Renderer : Component
	{
		public Rendering.ShadowCastingMode shadowCastingMode = Rendering.ShadowCastingMode.On;
		public bool receiveShadows = true;
		public Material sharedMaterial;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	public enum TextAnchor { UpperLeft, MiddleCenter }

	[RequireComponent(typeof(Renderer))]
	public class TextMesh : Component
	{
		public string text;
		public Font font;
		public TextAnchor anchor;
		public int fontSize;
		public Color color = Color.white;
	}

	public class ParticleSystem : Component
	{
		/// <summary>
		/// Stays true until Stop is called. Unity's value turns false by itself once a non-looping
		/// system has finished.
		/// </summary>
		public bool isPlaying { get; private set; }

		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Systems(withChildren)) ps.isPlaying = true;
		}

		public void Stop(bool withChildren = true)
		{
			foreach (ParticleSystem ps in Systems(withChildren)) ps.isPlaying = false;
		}

		/// <summary>No particle is ever emitted here, so there is nothing to clear.</summary>
		public void Clear(bool withChildren = true) { }

		IEnumerable<ParticleSystem> Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
		public string currentState { get; private set; }

		/// <summary>
		/// Only the state name is kept. The layer and normalized time are ignored, and nothing is
		/// animated.
		/// </summary>
		public void Play(string stateName, int layer, float normalizedTime) => currentState = stateName;
		public void SetInteger(string name, int value) => parameters[name] = value;
		public void SetFloat(string name, float value) => parameters[name] = value;
		public int GetInteger(string name) => (int)GetFloat(name);
		public float GetFloat(string name) => parameters.TryGetValue(name, out float v) ? v : 0;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		/// <summary>The clips played with PlayOneShot, latest last.</summary>
		public readonly List<AudioClip> playedOneShots = new List<AudioClip>();

		public void PlayOneShot(AudioClip clip) => playedOneShots.Add(clip);
	}

	public class CanvasGroup : Component
	{
		public bool interactable = true;
	}
}
