// Stand-in for Unity's rendering components: they keep what the scripts set and draw nothing.
// Camera, SpriteRenderer, Sprite, Material, Light, Canvas and ParticleSystem.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		/// <summary>The first enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (GameObject go in EngineLoop.SceneObjects())
				{
					Camera cam = go.GetComponent<Camera>();
					if (go.tag == "MainCamera" && cam != null && cam.isActiveAndEnabled)
					{
						return cam;
					}
				}
				return null;
			}
		}
	}

	public sealed class Sprite : Object
	{
		public Sprite(string name)
		{
			this.name = name;
		}
	}

	public sealed class Material : Object
	{
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();

		public Material(string name)
		{
			this.name = name;
		}

		public void SetFloat(string propertyName, float value)
		{
			floats[propertyName] = value;
		}

		public float GetFloat(string propertyName)
		{
			return floats.TryGetValue(propertyName, out float value) ? value : 0f;
		}
	}

	public class Renderer : Component
	{
		/// <summary>
		/// In Unity the material getter hands back a copy made for this renderer, but this plain
		/// field shares whatever object was assigned.
		/// </summary>
		public Material material;
		public int sortingOrder;
		public string sortingLayerName = "Default";
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public bool flipX;
	}

	public sealed class Light : Behaviour
	{
		public Color color = Color.white;
	}

	public sealed class Canvas : Behaviour
	{
	}

	/// <summary>Plays for its duration, 5 seconds of scaled time, after Play.</summary>
	public sealed class ParticleSystem : Component
	{
		public struct MainModule
		{
			readonly ParticleSystem system;

			internal MainModule(ParticleSystem system)
			{
				this.system = system;
			}

			public Color startColor
			{
				get { return system.startColor; }
				set { system.startColor = value; }
			}
		}

		Color startColor = Color.white;
		float duration = 5f;
		bool playing;
		float playStart;

		public MainModule main { get { return new MainModule(this); } }

		public bool isPlaying { get { return playing && Time.time - playStart < duration; } }

		public void Play()
		{
			playing = true;
			playStart = Time.time;
		}

		public void Stop()
		{
			playing = false;
		}

		/// <summary>
		/// This body is empty, while Unity's Clear removes the live particles.
		/// </summary>
		public void Clear()
		{
		}

		public bool IsAlive()
		{
			return isPlaying;
		}
	}
}
