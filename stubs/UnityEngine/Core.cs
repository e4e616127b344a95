// Stand-in for UnityEngine's Time, Debug, Application, JsonUtility, Resources and the assets they
// load (TextAsset, AudioClip, Sprite). Resources reads the Resources folder beside the program.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using UnityEngine.Video;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);

		public static void LogError(object message) => Console.Error.WriteLine(message);

		/// <summary>Nothing draws here: the ray is printed.</summary>
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) =>
			Console.WriteLine($"DrawRay {start} {dir} {color} {duration}s");
	}

	/// <summary>
	/// OpenURL prints the URL in place of the OS browser. The two save folders can be pointed
	/// elsewhere (Unity's are read-only), so that tests don't touch the user's own.
	/// </summary>
	public static class Application
	{
		public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Assets");

		public static string persistentDataPath { get; set; } =
			Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity3d");

		public static string temporaryCachePath { get; set; } = Path.Combine(Path.GetTempPath(), "unity3d");

		public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);
	}

	/// <summary>Public fields, through System.Text.Json; an empty string gives null.</summary>
	public static class JsonUtility
	{
		static readonly JsonSerializerOptions s_Options = new JsonSerializerOptions { IncludeFields = true };

		public static T FromJson<T>(string json) => string.IsNullOrEmpty(json) ? default : JsonSerializer.Deserialize<T>(json, s_Options);

		public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), s_Options);
	}

	public static class Resources
	{
		static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path) => Load(path, typeof(Object));

		public static Object Load(string path, Type systemTypeInstance) => AssetFiles.Load(Root, path, systemTypeInstance);

		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) => this.text = text;

		public string text { get; }
	}

	public class AudioClip : Object
	{
		internal AudioClip() { }

		public float length { get; internal set; }
	}

	public class Sprite : Object
	{
		internal Sprite() { }
	}

	/// <summary>
	/// Files under a root, found by path without extension and case-insensitively, as Unity does;
	/// the type comes from the extension. A file loads once until it is unloaded.
	/// </summary>
	internal static class AssetFiles
	{
		static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

		internal static IEnumerable<string> Find(string root, string path) =>
			!Directory.Exists(root) ? Enumerable.Empty<string>() :
			Directory.EnumerateFiles(root, "*", SearchOption.AllDirectories).Where(file => string.Equals(
				Path.ChangeExtension(Path.GetRelativePath(root, file), null).Replace('\\', '/'), path, StringComparison.OrdinalIgnoreCase));

		internal static Object Load(string root, string path, Type type)
		{
			foreach (var file in Find(root, path))
			{
				if (!s_Loaded.TryGetValue(file, out var asset) || !asset) s_Loaded[file] = asset = Read(file);
				if (asset && type.IsInstanceOfType(asset)) return asset;
			}
			return null;
		}

		internal static void Unload(Object asset) => asset.m_Destroyed = true;

		static Object Read(string file)
		{
			var bytes = File.ReadAllBytes(file);
			Object asset = Path.GetExtension(file).ToLowerInvariant() switch
			{
				".json" or ".txt" => new TextAsset(Encoding.UTF8.GetString(bytes)),
				".wav" => new AudioClip { length = WavLength(bytes) },
				".mp4" => new VideoClip { length = Mp4Length(bytes) },
				".png" => new Sprite(),
				_ => null
			};
			if (asset) asset.name = Path.GetFileNameWithoutExtension(file);
			return asset;
		}

		/// <summary>Seconds: the data chunk's size over the fmt chunk's byte rate.</summary>
		static float WavLength(byte[] bytes)
		{
			int byteRate = 0, dataSize = 0;
			for (int i = 12, size; i + 8 <= bytes.Length; i += 8 + (size + 1) / 2 * 2)
			{
				size = BitConverter.ToInt32(bytes, i + 4);
				var id = Encoding.ASCII.GetString(bytes, i, 4);
				if (id == "fmt ") byteRate = BitConverter.ToInt32(bytes, i + 16);
				if (id == "data") dataSize = size;
			}
			return byteRate == 0 ? 0 : (float)dataSize / byteRate;
		}

		/// <summary>Seconds: the movie header's duration over its time scale.</summary>
		static double Mp4Length(byte[] bytes)
		{
			var mvhd = bytes.AsSpan(bytes.AsSpan().IndexOf("mvhd"u8) + 4);
			bool version1 = mvhd[0] == 1;
			double timeScale = BinaryPrimitives.ReadUInt32BigEndian(mvhd.Slice(version1 ? 20 : 12));
			double duration = version1 ? BinaryPrimitives.ReadUInt64BigEndian(mvhd.Slice(24)) : BinaryPrimitives.ReadUInt32BigEndian(mvhd.Slice(16));
			return duration / timeScale;
		}
	}
}
