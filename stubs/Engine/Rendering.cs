// Stand-in for UnityEngine rendering and effects: Renderer, MeshRenderer, SkinnedMeshRenderer,
// Material, Texture, Texture2D, GUITexture, ParticleSystem, ParticleEmitter (legacy) and Gizmos.
// Nothing is drawn; the values are kept. A particle system plays from its creation for `duration`
// seconds (default 5), or for ever when `loop` is set (both host setters).
using System;
using StandIns;

namespace UnityEngine
{
	public class Texture : Object { }

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { }
	}

	public class Material : Object
	{
		internal Material() { }

		public Texture mainTexture { get; set; }
	}

	public class Renderer : Component
	{
		Material _material;
		[NonSerialized] bool ownMaterial;

		public bool enabled { get; set; } = true;

		// Per renderer: made on first use, or copied (texture kept) from one a clone inherited.
		public Material material
		{
			get
			{
				if (!ownMaterial)
				{
					_material = new Material { name = _material == null ? "Material" : _material.name, mainTexture = _material?.mainTexture };
					ownMaterial = true;
				}
				return _material;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer { }

	public class GUITexture : Behaviour { }

	public class ParticleSystem : Component
	{
		[NonSerialized] double started = Engine.time;

		public float duration { get; set; } = 5f;
		public bool loop { get; set; }
		public float emissionRate { get; set; } = 10f;

		public bool isPlaying { get { return loop || Engine.time - started < duration - 1e-6; } }
	}

	public class ParticleEmitter : Component
	{
		public float minSize { get; set; }
		public float maxSize { get; set; }
	}

	public static class Gizmos
	{
		public static Color color { get; set; } = Color.white;

		public static void DrawWireSphere(Vector3 center, float radius) { }
	}
}
