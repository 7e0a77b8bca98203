// Stands in for Unity's rendering side: Camera, SpriteRenderer, Sprite, Material, Light, ParticleSystem,
// Animation. Nothing is drawn; the values are kept for the scripts that read them back.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		/// <summary>The enabled camera on an active object.</summary>
		public static Camera main => FindObjectOfType<Camera>();

		public float orthographicSize { get; set; } = 5;

		public float aspect => (float)Screen.width / Screen.height;

		/// <summary>Orthographic, centred on the camera's position; z adds to the camera's z.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Vector3 centre = transform.position;
			return new Vector3(
				centre.x + (position.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect,
				centre.y + (position.y / Screen.height - 0.5f) * 2 * orthographicSize,
				centre.z + position.z);
		}
	}

	public class Sprite : Object { }

	public class Material : Object { }

	public class SpriteRenderer : Component
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public Material material { get; set; }
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public Rendering.ShadowCastingMode shadowCastingMode { get; set; }
		public bool receiveShadows { get; set; }

		/// <summary>A unit square at the object's position, sized by its scale.</summary>
		public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
	}

	public class Light : Behaviour
	{
		public float range { get; set; } = 10;
		public float spotAngle { get; set; } = 30;
	}

	public class ParticleSystem : Component
	{
		bool emitting = true;

		public EmissionModule emission => new EmissionModule(this);

		/// <summary>A handle on the system: setting enabled on a copy changes the system.</summary>
		public struct EmissionModule
		{
			readonly ParticleSystem system;
			internal EmissionModule(ParticleSystem system) { this.system = system; }
			public bool enabled { get => system.emitting; set => system.emitting = value; }
		}
	}

	/// <summary>A clip's length is set by whoever builds it (the Player).</summary>
	public class AnimationClip : Object
	{
		public float length { get; set; }
	}

	/// <summary>Plays a clip for its length; nothing is animated.</summary>
	public class Animation : Behaviour
	{
		readonly List<AnimationClip> clips = new List<AnimationClip>();
		AnimationClip current;
		double startTime;

		public void AddClip(AnimationClip clip, string newName)
		{
			clip.name = newName;
			clips.Add(clip);
		}

		public AnimationClip GetClip(string name) => clips.Find(c => c.name == name);

		/// <summary>Plays the first clip added.</summary>
		public bool Play() => Start(clips.Count > 0 ? clips[0] : null);

		public bool Play(string animation) => Start(GetClip(animation));

		bool Start(AnimationClip clip)
		{
			if (clip == null) return false;
			current = clip;
			startTime = PlayerLoop.Now;
			return true;
		}

		public void Stop() => current = null;

		public bool isPlaying => current != null && PlayerLoop.Now < startTime + current.length - 1e-9;
	}
}

namespace UnityEngine.Rendering
{
	public enum ShadowCastingMode { Off, On }
}
