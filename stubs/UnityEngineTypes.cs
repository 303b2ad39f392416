// Stand-in for the Unity engine's value types, components and services that the scripts call.
// Nothing is drawn or heard: components keep the state that the host prints.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		/// <summary>
		/// Prints up to two decimals in the current culture, unlike Unity, which prints a fixed
		/// number of decimals.
		/// </summary>
		public override string ToString() { return "(" + x.ToString("0.##") + ", " + y.ToString("0.##") + ", " + z.ToString("0.##") + ")"; }
	}

	public struct Quaternion
	{
		public static Quaternion identity { get { return new Quaternion(); } }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color operator *(Color c, float d) { return new Color(c.r * d, c.g * d, c.b * d, c.a * d); }
		public static Color operator +(Color c, Color d) { return new Color(c.r + d.r, c.g + d.g, c.b + d.b, c.a + d.a); }
		public static Color operator -(Color c, Color d) { return new Color(c.r - d.r, c.g - d.g, c.b - d.b, c.a - d.a); }
		public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
	}

	public struct Color32
	{
		public byte r, g, b, a;
		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Mathf
	{
		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static float InverseLerp(float a, float b, float value) { return a == b ? 0f : Clamp01((value - a) / (b - a)); }
		public static int Abs(int value) { return Math.Abs(value); }
	}

	public static class Random
	{
		/// <summary>
		/// The seed is fixed, so every run draws the same numbers; Unity's seed changes between
		/// runs.
		/// </summary>
		private static System.Random s_random = new System.Random(7);
		/// <summary>Max is exclusive.</summary>
		public static int Range(int min, int max) { return s_random.Next(min, max); }
		public static float Range(float min, float max) { return min + (float)s_random.NextDouble() * (max - min); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Application
	{
		/// <summary>A device, not the editor.</summary>
		public static bool isEditor { get { return false; } }
	}

	/// <summary>
	/// The device's saved values, kept in memory.
	/// </summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, object> s_values = new Dictionary<string, object>();

		public static int GetInt(string key, int defaultValue = 0) { object v; return s_values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static void SetInt(string key, int value) { s_values[key] = value; }
		public static string GetString(string key, string defaultValue = "") { object v; return s_values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static void SetString(string key, string value) { s_values[key] = value; }
		public static void DeleteAll() { s_values.Clear(); }
	}

	public class Transform : Component
	{
		public Transform parent;
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		/// <summary>
		/// Returns the local position and ignores parents, unlike Unity, where position is in world
		/// space.
		/// </summary>
		public Vector3 position { get { return localPosition; } set { localPosition = value; } }

		public Transform FindChild(string childName)
		{
			foreach (GameObject go in Engine.objects)
			{
				if (go.transform.parent == this && go.name == childName) return go.transform;
			}
			return null;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
		public Vector2 anchoredPosition
		{
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
	}

	public class Camera : Behaviour
	{
		public Color backgroundColor;
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.objects)
				{
					if (go.CompareTag("MainCamera")) return go.GetComponent<Camera>();
				}
				return null;
			}
		}
	}

	public struct AnimatorStateInfo
	{
		public int shortNameHash;
	}

	/// <summary>
	/// Keeps the state each layer plays and the layers' weights. Enabling it plays its default state
	/// from the start. The host hears each state that starts, to fire its clip's events.
	/// </summary>
	public class Animator : Behaviour
	{
		public string defaultState;
		public event Action<string, int> stateStarted;
		public string[] states = new string[4];
		public float[] weights = { 1f, 1f, 1f, 1f };

		/// <summary>
		/// Uses string.GetHashCode, so the hashes differ from the ones Unity gives for the same
		/// names.
		/// </summary>
		public static int StringToHash(string stateName) { return stateName == null ? 0 : stateName.GetHashCode(); }

		public void Play(string stateName, int layer = 0, float normalizedTime = 0f)
		{
			states[Math.Max(layer, 0)] = stateName;
			if (stateStarted != null) stateStarted(stateName, layer);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			return new AnimatorStateInfo { shortNameHash = StringToHash(states[layer]) };
		}

		public void SetLayerWeight(int layer, float weight) { weights[layer] = weight; }

		private void OnEnable()
		{
			if (defaultState != null) Play(defaultState);
		}
	}

	public class Animation : Behaviour { }

	public class ParticleSystem : Component
	{
		public void Play() { Engine.played.Add(name); }
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public void Play() { Engine.played.Add(clip != null ? clip.name : name); }
	}

	public enum FFTWindow { BlackmanHarris }

	public static class AudioListener
	{
		public static float volume = 1f;
		public static bool pause;

		/// <summary>No sound is heard here, so the spectrum is all zeros.</summary>
		public static void GetSpectrumData(float[] samples, int channel, FFTWindow window)
		{
			Array.Clear(samples, 0, samples.Length);
		}
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
		public Color color = Color.white;
	}

	public class SpriteRenderer : Component
	{
		public Color color = Color.white;
	}

	public class Rigidbody2D : Component
	{
		public bool isKinematic;
		public float rotation;
		public void MoveRotation(float angle) { rotation = angle; }
	}

	public class Collider2D : Behaviour { }
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
	}

	public class Image : Graphic { }

	public class RawImage : Graphic { }

	public class Button : MonoBehaviour { }
}

namespace UnityEngine.Audio
{
	public class AudioMixerSnapshot : Object
	{
		public AudioMixerSnapshot(string name) { this.name = name; }
	}

	/// <summary>
	/// Keeps the weights of the last snapshot blend.
	/// </summary>
	public class AudioMixer : Object
	{
		public float[] weights;

		public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
		{
			// The weights apply at once and timeToReach is ignored, unlike Unity, which blends
			// over that time.
			this.weights = weights;
		}
	}
}
