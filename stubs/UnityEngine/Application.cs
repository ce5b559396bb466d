/*
 * Stand-in for the Unity engine: application, time, logging, PlayerPrefs and Resources.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11,
		LinuxEditor = 16
	}

	public static class Application
	{
		public static bool isEditor { get; set; }
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxEditor;
		public static string persistentDataPath { get; internal set; } = Path.GetTempPath();

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			EngineHost.quit();
		}

		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL " + url);
		}
	}

	public static class Time
	{
		internal static double s_time;

		public static float time
		{
			get { return (float)s_time; }
		}

		public static float deltaTime { get; internal set; }
	}

	public static class Debug
	{
		public static bool isDebugBuild { get; set; }

		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine("Error: " + message);
		}
	}

	// Kept in memory, written to a file in persistentDataPath on Save and on quit. A key holds one
	// type; read as another, it gives the default, as in Unity.
	public static class PlayerPrefs
	{
		private class Values
		{
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
		}

		private static Values s_values = new Values();

		private static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
		}

		internal static void load()
		{
			s_values = File.Exists(FilePath) ? JsonSerializer.Deserialize<Values>(File.ReadAllText(FilePath)) : new Values();
		}

		public static void Save()
		{
			File.WriteAllText(FilePath, JsonSerializer.Serialize(s_values));
		}

		public static bool HasKey(string key)
		{
			return key != null && (s_values.Ints.ContainsKey(key) || s_values.Floats.ContainsKey(key) || s_values.Strings.ContainsKey(key));
		}

		public static void SetInt(string key, int value) { set(s_values.Ints, key, value); }
		public static void SetFloat(string key, float value) { set(s_values.Floats, key, value); }
		public static void SetString(string key, string value) { set(s_values.Strings, key, value); }

		public static int GetInt(string key, int default_value = 0) { return get(s_values.Ints, key, default_value); }
		public static float GetFloat(string key, float default_value = 0) { return get(s_values.Floats, key, default_value); }
		public static string GetString(string key, string default_value = "") { return get(s_values.Strings, key, default_value); }

		private static void set<T>(Dictionary<string, T> values, string key, T value)
		{
			s_values.Ints.Remove(key);
			s_values.Floats.Remove(key);
			s_values.Strings.Remove(key);
			values[key] = value;
		}

		private static T get<T>(Dictionary<string, T> values, string key, T default_value)
		{
			T value;
			return key != null && values.TryGetValue(key, out value) ? value : default_value;
		}
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public class Texture : Object
	{
	}

	// Reads the host's Resources folder: text files as TextAssets, and JSON files that name their
	// class ("class") as ScriptableObject assets.
	public static class Resources
	{
		internal static string s_root = "Resources";

		public static Object[] LoadAll(string path, Type type)
		{
			string folder = Path.Combine(s_root, path);
			if (!Directory.Exists(folder))
				return new Object[0];
			return Directory.GetFiles(folder).OrderBy(x => x).Select(x => load_file(x, type)).Where(x => x != null).ToArray();
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type type)
		{
			string full_path = Path.Combine(s_root, path);
			string folder = Path.GetDirectoryName(full_path);
			if (!Directory.Exists(folder))
				return null;
			string file = Directory.GetFiles(folder, Path.GetFileName(full_path) + ".*").FirstOrDefault();
			return file == null ? null : load_file(file, type);
		}

		private static Object load_file(string file, Type type)
		{
			string text = File.ReadAllText(file);
			if (type == typeof(TextAsset))
				return new TextAsset { name = Path.GetFileNameWithoutExtension(file), text = text };

			using (JsonDocument document = JsonDocument.Parse(text))
			{
				Object asset = read_value(document.RootElement, typeof(ScriptableObject)) as Object;
				if (asset != null)
					asset.name = Path.GetFileNameWithoutExtension(file);
				return asset;
			}
		}

		private static object read_value(JsonElement element, Type type)
		{
			if (typeof(Texture).IsAssignableFrom(type))
				return new Texture { name = "placeholder" };
			if (element.ValueKind == JsonValueKind.Null)
				return null;
			if (type == typeof(string))
				return element.GetString();
			if (type.IsEnum)
				return element.ValueKind == JsonValueKind.String ? Enum.Parse(type, element.GetString()) : Enum.ToObject(type, element.GetInt32());
			if (type.IsPrimitive)
				return Convert.ChangeType(element.ValueKind == JsonValueKind.Number ? (object)element.GetDouble() : element.GetBoolean(), type);

			if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
			{
				Type item_type = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				IList items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(item_type));
				foreach (JsonElement item in element.EnumerateArray())
					items.Add(read_value(item, item_type));
				if (!type.IsArray)
					return items;
				Array array = Array.CreateInstance(item_type, items.Count);
				items.CopyTo(array, 0);
				return array;
			}

			JsonElement class_name;
			if (element.TryGetProperty("class", out class_name))
				type = AppDomain.CurrentDomain.GetAssemblies().Select(x => x.GetType(class_name.GetString())).First(x => x != null);

			object instance = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type)
				: type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(type, true)
				: RuntimeHelpers.GetUninitializedObject(type);
			foreach (JsonProperty property in element.EnumerateObject())
			{
				FieldInfo field = find_field(type, property.Name);
				if (field != null)
					field.SetValue(instance, read_value(property.Value, field.FieldType));
			}
			return instance;
		}

		private static FieldInfo find_field(Type type, string field_name)
		{
			for (; type != null; type = type.BaseType)
			{
				FieldInfo field = type.GetField(field_name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (field != null)
					return field;
			}
			return null;
		}
	}
}
