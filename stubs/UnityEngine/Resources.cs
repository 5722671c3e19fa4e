// Stand-in for UnityEngine.Resources (the Unity engine is not available here): loads Resources/<path>.txt as a TextAsset and Resources/<path>.json as an asset through Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class Resources
	{
		private static readonly Dictionary<string, Object> Loaded = new Dictionary<string, Object>();
		private static readonly Dictionary<string, Type> Types = new Dictionary<string, Type>();
		private static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings {ContractResolver = new UnityContractResolver()});

		internal static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		/// <summary>
		/// One object per path; null when there is no file.
		/// </summary>
		public static Object Load(string path, Type type)
		{
			// The cache is keyed by path alone, so a later call with another type gets the same
			// object, and Load<T> turns it into null when it is not a T; Unity looks up an asset
			// of the requested type.
			if (Loaded.TryGetValue(path, out Object cached) && cached != null)
				return cached;
			string file = Path.Combine(Root, path);
			Object result = null;
			// Only a .txt file becomes a TextAsset here, and it wins when both files exist; a
			// .json file is parsed into the requested type, while Unity would load a .json file as
			// a TextAsset too.
			if (File.Exists(file + ".txt"))
				result = new TextAsset(File.ReadAllText(file + ".txt")) {name = Path.GetFileName(path)};
			else if (File.Exists(file + ".json"))
				result = Create(JObject.Parse(File.ReadAllText(file + ".json")), type, Path.GetFileName(path));
			Loaded[path] = result;
			return result;
		}

		public static T[] FindObjectsOfTypeAll<T>() where T : Object
		{
			return Object.Live.OfType<T>().Where(o => o != null).ToArray();
		}

		internal static void ResetState()
		{
			Loaded.Clear();
		}

		/// <summary>
		/// "$type" names the concrete class. A Component becomes a prefab: a GameObject out of the
		/// scene holding it, its component fields wired.
		/// </summary>
		private static Object Create(JObject json, Type type, string name)
		{
			if (json.TryGetValue("$type", out JToken typeName))
			{
				type = FindType((string) typeName);
				json.Remove("$type");
			}

			if (typeof(Component).IsAssignableFrom(type))
			{
				var go = new GameObject(name) {IsAsset = true};
				Component component = go.AddComponentInternal(type, false);
				Serializer.Populate(json.CreateReader(), component);
				SerializedFields.Wire(component, component, 0);
				return component;
			}

			Object result = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : (Object) Activator.CreateInstance(type, true);
			result.name = name;
			Serializer.Populate(json.CreateReader(), result);
			return result;
		}

		private static Type FindType(string name)
		{
			if (!Types.TryGetValue(name, out Type type))
			{
				type = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(SafeTypes)
					.FirstOrDefault(t => t.FullName == name || t.Name == name) ?? throw new JsonException("Unknown $type " + name);
				Types[name] = type;
			}

			return type;
		}

		private static IEnumerable<Type> SafeTypes(Assembly assembly)
		{
			try
			{
				return assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				return e.Types.Where(t => t != null);
			}
		}

		/// <summary>
		/// Unity's field rules for engine objects and [Serializable] classes; a field of an engine
		/// object type reads an asset name (Font, AudioClip and Texture2D names give blank
		/// placeholders) or an inline object with "$type".
		/// </summary>
		private sealed class UnityContractResolver : DefaultContractResolver
		{
			private static readonly ObjectReferenceConverter Reference = new ObjectReferenceConverter();

			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				if (typeof(Object).IsAssignableFrom(objectType) || SerializedFields.IsSerializableClass(objectType))
					return SerializedFields.Of(objectType).Cast<MemberInfo>().ToList();
				return base.GetSerializableMembers(objectType);
			}

			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty property = base.CreateProperty(member, memberSerialization);
				property.Readable = property.Writable = true;
				Type type = property.PropertyType;
				Type element = type.IsArray ? type.GetElementType() : type.IsGenericType ? type.GetGenericArguments()[0] : null;
				if (typeof(Object).IsAssignableFrom(type))
					property.Converter = Reference;
				else if (element != null && typeof(Object).IsAssignableFrom(element))
					property.ItemConverter = Reference;
				return property;
			}
		}

		private sealed class ObjectReferenceConverter : JsonConverter
		{
			public override bool CanWrite => false;

			public override bool CanConvert(Type objectType)
			{
				return typeof(Object).IsAssignableFrom(objectType);
			}

			public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				JToken token = JToken.Load(reader);
				if (token.Type == JTokenType.Object)
					return Create((JObject) token, objectType, objectType.Name);
				if (token.Type != JTokenType.String)
					return null;
				string path = (string) token;
				if (objectType == typeof(Font) || objectType == typeof(AudioClip) || objectType == typeof(Texture2D))
				{
					var placeholder = (Object) Activator.CreateInstance(objectType, true);
					placeholder.name = path;
					return placeholder;
				}

				return Load(path, objectType);
			}

			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
			{
				throw new NotSupportedException();
			}
		}
	}
}
