// Stand-in for UnityEngine's AudioSource, Animator, 2D physics (BoxCollider2D boxes only) and the
// renderer's types (Material, Shader, Texture, RenderTexture, Graphics). Nothing sounds or draws.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>Play starts at time; a playing source advances each frame and, at the clip's end, wraps when looping, else stops.</summary>
	public class AudioSource : Behaviour
	{
		float m_Volume = 1;

		public AudioClip clip { get; set; }

		public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }

		public float pitch { get; set; } = 1;

		public bool loop { get; set; }

		public float time { get; set; }

		public bool isPlaying { get; private set; }

		public void Play() => isPlaying = clip != null;

		public void Stop()
		{
			isPlaying = false;
			time = 0;
		}

		internal override void Tick(float deltaTime)
		{
			if (!isPlaying || clip == null) return;
			time += deltaTime;
			if (time < clip.length) return;
			if (loop) time -= clip.length;
			else Stop();
		}
	}

	public class AnimationClip : Object { }

	public struct AnimatorClipInfo
	{
		public AnimationClip clip { get; internal set; }
	}

	/// <summary>Play makes a clip of the state's name current on the layer.</summary>
	public class Animator : Behaviour
	{
		readonly Dictionary<int, AnimationClip> m_Current = new Dictionary<int, AnimationClip>();

		public void Play(string stateName, int layer = -1) => m_Current[Math.Max(layer, 0)] = new AnimationClip { name = stateName };

		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) =>
			m_Current.TryGetValue(layerIndex, out var clip) ? new[] { new AnimatorClipInfo { clip = clip } } : new AnimatorClipInfo[0];
	}

	public class Collider2D : Behaviour { }

	/// <summary>An axis-aligned box around the object's position; rotation and scale are not kept.</summary>
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = new Vector2(1, 1);

		public Vector2 offset { get; set; }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }

		public Vector2 point { get; internal set; }

		public float distance { get; internal set; }
	}

	public static class Physics2D
	{
		public const int DefaultRaycastLayers = -5;

		/// <summary>The nearest box on the masked layers within distance; a ray starting inside hits at once.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			var dir = direction.normalized;
			var hit = new RaycastHit2D();
			foreach (var box in StandIn.s_Objects.Where(o => o.activeInHierarchy && (layerMask & 1 << o.layer) != 0)
				.SelectMany(o => o.m_Components.OfType<BoxCollider2D>()).Where(b => b.enabled))
			{
				Vector2 center = (Vector2)box.transform.position + box.offset;
				float enter = 0, exit = distance;
				for (int axis = 0; axis < 2; axis++)
				{
					float min = center[axis] - box.size[axis] / 2, max = center[axis] + box.size[axis] / 2;
					if (dir[axis] == 0)
					{
						if (origin[axis] < min || origin[axis] > max) exit = -1;
						continue;
					}
					float t1 = (min - origin[axis]) / dir[axis], t2 = (max - origin[axis]) / dir[axis];
					enter = Math.Max(enter, Math.Min(t1, t2));
					exit = Math.Min(exit, Math.Max(t1, t2));
				}
				if (enter <= exit && (hit.collider == null || enter < hit.distance))
					hit = new RaycastHit2D { collider = box, distance = enter, point = origin + dir * enter };
			}
			return hit;
		}
	}

	public class Shader : Object
	{
		public static Shader Find(string name) => new Shader { name = name };
	}

	/// <summary>Keeps the floats set on it.</summary>
	public class Material : Object
	{
		readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

		public Material(Shader shader) { }

		public void SetFloat(string name, float value) => m_Floats[name] = value;

		public float GetFloat(string name) => m_Floats.TryGetValue(name, out var value) ? value : 0;
	}

	public class Texture : Object { }

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { }
	}

	public static class Graphics
	{
		/// <summary>The renderer's stand-in: there is no GPU here, so nothing is drawn into dest.</summary>
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}
}
