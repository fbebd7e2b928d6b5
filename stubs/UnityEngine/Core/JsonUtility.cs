// Stand-in for UnityEngine.JsonUtility: public and [SerializeField] fields (no properties, no dictionaries), handed on to Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class JsonUtility
	{
		public static string ToJson(object obj) { return ToJson(obj, false); }

		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null)
				return "";
			var serializer = UnityJson.CreateSerializer(false);
			serializer.Formatting = prettyPrint ? Formatting.Indented : Formatting.None;
			var sw = new System.IO.StringWriter(System.Globalization.CultureInfo.InvariantCulture);
			using (var writer = new JsonTextWriter(sw))
			{
				// The root object is written field by field even when it is a UnityEngine.Object.
				var contract = (JsonObjectContract)serializer.ContractResolver.ResolveContract(obj.GetType());
				writer.WriteStartObject();
				foreach (var p in contract.Properties)
				{
					if (p.Ignored || !p.Readable)
						continue;
					writer.WritePropertyName(p.PropertyName);
					serializer.Serialize(writer, p.ValueProvider.GetValue(obj), p.PropertyType);
				}
				writer.WriteEndObject();
			}
			return sw.ToString();
		}

		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json))
				return null;
			if (typeof(Object).IsAssignableFrom(type))
				throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + "'.");
			var target = UnityJson.NewInstance(type);
			UnityJson.Populate(json, target, false);
			return target;
		}

	}

	// The serializer settings shared by JsonUtility and Resources.
	internal static class UnityJson
	{
		static readonly UnityContractResolver s_Resolver = new UnityContractResolver();

		internal static JsonSerializer CreateSerializer(bool resolveAssetPaths)
		{
			// NullValueHandling.Include writes a null field of a [Serializable] class as null,
			// where Unity writes an instance with default values because its serializer has no
			// null for such classes.
			var s = new JsonSerializer
			{
				ContractResolver = s_Resolver,
				ObjectCreationHandling = ObjectCreationHandling.Replace,
				ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
				NullValueHandling = NullValueHandling.Include,
				MissingMemberHandling = MissingMemberHandling.Ignore,
				TypeNameHandling = TypeNameHandling.None,
				ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
				Culture = System.Globalization.CultureInfo.InvariantCulture,
				FloatParseHandling = FloatParseHandling.Double,
			};
			s.Error += (sender, args) =>
			{
				// A value of the wrong shape is skipped, as JsonUtility does, instead of failing the whole read.
				Debug.LogWarning("JSON: " + args.ErrorContext.Error.Message);
				args.ErrorContext.Handled = true;
			};
			s.Converters.Add(new AssetReferenceConverter(resolveAssetPaths));
			return s;
		}

		internal static object NewInstance(Type type)
		{
			if (type.IsValueType)
				return Activator.CreateInstance(type);
			if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return Activator.CreateInstance(type, true);
			return RuntimeHelpers.GetUninitializedObject(type);
		}

		internal static void Populate(string json, object target, bool resolveAssetPaths)
		{
			JObject parsed;
			try
			{
				parsed = JObject.Parse(json);
			}
			catch (JsonReaderException e)
			{
				// The engine reports text that is not JSON as an ArgumentException.
				throw new ArgumentException("JSON parse error: " + e.Message, e);
			}
			Populate(parsed, target, resolveAssetPaths);
		}

		internal static void Populate(JObject json, object target, bool resolveAssetPaths)
		{
			var serializer = CreateSerializer(resolveAssetPaths);
			using (var reader = json.CreateReader())
				serializer.Populate(reader, target);
		}

		// Public fields and [SerializeField] non-public fields, base class fields included; never properties or dictionaries.
		internal static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			var chain = new List<Type>();
			for (var t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(ScriptableObject)
				&& t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				chain.Add(t);
			chain.Reverse();
			foreach (var t in chain)
			{
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
#pragma warning disable SYSLIB0050
					if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly || f.IsLiteral)
#pragma warning restore SYSLIB0050
						continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
						continue;
					if (!IsSerializableType(f.FieldType, true))
						continue;
					yield return f;
				}
			}
		}

		// Unity's rule: primitives, enums, strings, asset references, engine value types, [Serializable] classes and
		// structs, and one-level arrays / List<T> of those. Dictionaries, delegates, interfaces and object are skipped.
		static bool IsSerializableType(Type t, bool allowCollection)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string))
				return true;
			if (typeof(Object).IsAssignableFrom(t))
				return true;
			if (t.IsArray)
				return allowCollection && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return allowCollection && IsSerializableType(t.GetGenericArguments()[0], false);
			if (t.IsInterface || t.IsAbstract || t == typeof(object) || typeof(Delegate).IsAssignableFrom(t) || IsDictionary(t))
				return false;
			if (t.Assembly == typeof(Object).Assembly)
				return true;
#pragma warning disable SYSLIB0050
			return (t.Attributes & TypeAttributes.Serializable) != 0;
#pragma warning restore SYSLIB0050
		}

		static bool IsDictionary(Type t)
		{
			if (typeof(IDictionary).IsAssignableFrom(t))
				return true;
			return t.IsGenericType && t.GetInterfaces().Any(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IDictionary<,>));
		}

		sealed class UnityContractResolver : DefaultContractResolver
		{
			protected override JsonContract CreateContract(Type objectType)
			{
				var contract = base.CreateContract(objectType);
				if (contract is JsonObjectContract oc && !objectType.IsAbstract && !objectType.IsInterface && !objectType.IsPrimitive)
					oc.DefaultCreator = () => NewInstance(objectType);
				return contract;
			}

			protected override JsonObjectContract CreateObjectContract(Type objectType)
			{
				var contract = base.CreateObjectContract(objectType);
				// No constructor with parameters: the object is made first, then its fields are filled.
				contract.OverrideCreator = null;
				contract.CreatorParameters.Clear();
				return contract;
			}

			protected override List<MemberInfo> GetSerializableMembers(Type objectType)
			{
				return SerializedFields(objectType).Cast<MemberInfo>().ToList();
			}

			protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
			{
				var props = new List<JsonProperty>();
				foreach (var f in SerializedFields(type))
				{
					var p = CreateProperty(f, MemberSerialization.Fields);
					p.Readable = true;
					p.Writable = true;
					p.Ignored = false;
					p.PropertyName = f.Name;
					if (props.Any(x => x.PropertyName == p.PropertyName))
						continue;
					props.Add(p);
				}
				return props;
			}
		}

		// A field that refers to an asset (a UnityEngine.Object) holds that asset's Resources path.
		sealed class AssetReferenceConverter : JsonConverter
		{
			readonly bool m_Resolve;
			public AssetReferenceConverter(bool resolve) { m_Resolve = resolve; }

			public override bool CanConvert(Type objectType) { return typeof(Object).IsAssignableFrom(objectType); }

			public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
			{
				var token = JToken.Load(reader);
				if (m_Resolve && token.Type == JTokenType.String)
				{
					var path = (string)token;
					if (string.IsNullOrEmpty(path))
						return null;
					var asset = Resources.Load(path, objectType);
					if (asset == null)
						Debug.LogWarning("Resources: no " + objectType.Name + " at '" + path + "'");
					return asset;
				}
				// With paths not resolved, as FromJson asks, every asset field reads as null,
				// where Unity restores the reference from its instanceID.
				return null;
			}

			/// <summary>
			/// Unity writes a reference to a UnityEngine.Object as an object holding its
			/// instanceID; this stub writes the asset's Resources path, or null when PathOf has
			/// none for it.
			/// </summary>
			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
			{
				var o = value as Object;
				string path = o == null ? null : Resources.PathOf(o);
				if (path != null)
					writer.WriteValue(path);
				else
					writer.WriteNull();
			}
		}
	}
}
