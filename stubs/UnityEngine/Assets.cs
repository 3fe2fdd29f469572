// A plain stand-in for the Unity engine: assets, renderers, sound, camera, input and events.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
	}

	public class Sprite : Object
	{
	}

	/// <summary>A blank placeholder clip: a name and a length in seconds.</summary>
	public class AudioClip : Object
	{
		public float length;
	}

	public class Material : Object
	{
		internal Dictionary<string, Texture> textures = new();

		public void SetTexture(string name, Texture value) => textures[name] = value;
		public Texture GetTexture(string name) => textures.GetValueOrDefault(name);
	}

	public class Renderer : Component
	{
		public Material sharedMaterial;
		bool ownMaterial;

		/// <summary>The first read gives this renderer its own copy of the shared material.</summary>
		public Material material
		{
			get
			{
				if (!ownMaterial)
				{
					sharedMaterial = new Material { textures = new(sharedMaterial?.textures ?? new()) };
					ownMaterial = true;
				}
				return sharedMaterial;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Camera : Behaviour
	{
	}

	/// <summary>Keeps what would play.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1f, volume = 1f;
		public bool loop, isPlaying;

		public void Play() => isPlaying = true;
	}

	/// <summary>In place of a device: the buttons that the host holds down.</summary>
	public static class Input
	{
		public static readonly HashSet<string> held = new();
		public static bool GetButton(string buttonName) => held.Contains(buttonName);
	}

	public class HeaderAttribute : System.Attribute
	{
		public HeaderAttribute(string header)
		{
		}
	}
}

namespace UnityEngine.Events
{
	public class UnityEvent
	{
		System.Action calls;

		public void AddListener(System.Action call) => calls += call;
		public void Invoke() => calls?.Invoke();
	}
}
