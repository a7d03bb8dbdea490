// Stand-in for Unity's UnityEngine.PlayerPrefs (string values in PlayerPrefs.json under persistentDataPath, read on
// first use, written on Save), JsonUtility (handed on to Newtonsoft.Json with Unity's serialization rules) and
// Resources (assets the host registered by path).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> cache;

		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

		static Dictionary<string, string> Prefs => cache ??= File.Exists(FilePath)
			? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
			: new Dictionary<string, string>();

		/// <summary>
		/// Not in Unity's PlayerPrefs: it drops the cached table so that the next read loads
		/// PlayerPrefs.json again.
		/// </summary>
		internal static void ResetCache() => cache = null;

		public static string GetString(string key, string defaultValue) => Prefs.TryGetValue(key, out var v) ? v : defaultValue;
		public static void SetString(string key, string value) => Prefs[key] = value;
		public static void DeleteKey(string key) => Prefs.Remove(key);

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(Prefs, Formatting.Indented));
		}
	}

	public static class JsonUtility
	{
		static readonly JsonSerializerSettings settings = new JsonSerializerSettings
		{
			ContractResolver = new UnityFieldsResolver(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
		};

		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return "";
			var sw = new StringWriter();
			using (var w = new JsonTextWriter(sw) { Formatting = prettyPrint ? Formatting.Indented : Formatting.None, Indentation = 4 })
				JsonSerializer.Create(settings).Serialize(w, obj);
			return sw.ToString();
		}

		/// <summary>
		/// Newtonsoft also reads a top-level array or primitive here, unlike Unity, where FromJson
		/// throws ArgumentException when the JSON does not represent an object.
		/// </summary>
		public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);

		// Unity's rules: the fields its serializer keeps (Object.Fields, as Instantiate copies them); no properties.
		// A null string, array, list or object is written empty, as Unity writes it.
		sealed class UnityFieldsResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(System.Type type) => Object.Fields(type).ToList<MemberInfo>();

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				var p = base.CreateProperty(member, memberSerialization);
				p.Readable = p.Writable = true;
				p.ValueProvider = new EmptyForNull(p.ValueProvider, ((FieldInfo)member).FieldType);
				return p;
			}
		}

		sealed class EmptyForNull : IValueProvider
		{
			readonly IValueProvider inner;
			readonly System.Type type;

			public EmptyForNull(IValueProvider inner, System.Type type) { this.inner = inner; this.type = type; }

			public void SetValue(object target, object value) => inner.SetValue(target, value);

			public object GetValue(object target) => inner.GetValue(target) ?? (type == typeof(string) ? ""
				: type.IsArray ? System.Array.CreateInstance(type.GetElementType(), 0) : System.Activator.CreateInstance(type));
		}
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> table = new Dictionary<string, Object>();

		public static T Load<T>(string path) where T : Object => table.TryGetValue(path, out var o) ? o as T : null;
	}
}
