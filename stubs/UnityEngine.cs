// Stand-in for the Unity engine, which can't run here: only the members that the scripts and the
// example call. Texture2D keeps real pixels; PlayerPrefs is an in-memory store.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Debug
	{
		/// <summary>The engine's log, kept apart from what the example prints.</summary>
		public static void Log(object message)
		{
			Console.Error.WriteLine(message);
		}
	}

	public class MonoBehaviour
	{
	}

	public class GameObject
	{
	}

	public enum TextureFormat
	{
		RGBA32
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public class Object
	{
		/// <summary>The engine frees the object's native memory; the stand-in holds none.</summary>
		public static void Destroy(Object obj)
		{
		}
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		private Color[] pixels;

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipChain, bool linear) : this(width, height)
		{
		}

		public Color GetPixel(int x, int y)
		{
			return pixels[y * width + x];
		}

		public void SetPixel(int x, int y, Color color)
		{
			pixels[y * width + x] = color;
		}

		public void Apply()
		{
		}

		/// <summary>RGBA32 bytes, row 0 (the bottom row) first.</summary>
		public void LoadRawTextureData(byte[] data)
		{
			for (int i = 0; i < pixels.Length; i++)
			{
				pixels[i] = new Color(data[i * 4] / 255f, data[i * 4 + 1] / 255f, data[i * 4 + 2] / 255f, data[i * 4 + 3] / 255f);
			}
		}
	}

	public class PlayerPrefs
	{
		private static Dictionary<string, object> values = new Dictionary<string, object>();

		public static void SetString(string key, string value)
		{
			values[key] = value;
		}

		public static string GetString(string key, string defaultValue)
		{
			return values.TryGetValue(key, out object value) ? (string) value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			values[key] = value;
		}

		public static int GetInt(string key, int defaultValue)
		{
			return values.TryGetValue(key, out object value) ? (int) value : defaultValue;
		}
	}
}
