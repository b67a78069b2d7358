// Stand-in for UnityEngine.JsonUtility (Unity engine), written from the calls src/ makes.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    // Hands on to System.Text.Json, keeping to what Unity serializes: public and [SerializeField] fields
    // (not properties, not [NonSerialized], not readonly) of serializable types.
    public static partial class JsonUtility
    {
        static readonly JsonSerializerOptions compact = Options(false);
        static readonly JsonSerializerOptions pretty = Options(true);

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (type == null) throw new ArgumentNullException(nameof(type));
            if (typeof(Object).IsAssignableFrom(type)) throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            if (string.IsNullOrEmpty(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            // This stub reads a top-level array or primitive here, whereas Unity's FromJson throws
            // an ArgumentException unless the JSON is an object.
            try { return JsonSerializer.Deserialize(json, type, compact); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
        }

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            return JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? pretty : compact);
        }

        static JsonSerializerOptions Options(bool indented)
        {
            var o = new JsonSerializerOptions
            {
                IncludeFields = true,
                IgnoreReadOnlyFields = true,
                IgnoreReadOnlyProperties = true,
                WriteIndented = indented,
                AllowTrailingCommas = true,
                ReadCommentHandling = JsonCommentHandling.Skip,
                NumberHandling = JsonNumberHandling.AllowReadingFromString | JsonNumberHandling.AllowNamedFloatingPointLiterals,
                TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { UnityFields } },
            };
            if (indented) o.IndentSize = 4;
            // Only a null string is written as "". A null list, array or serializable-class field
            // is written as null here, where Unity writes an empty or default-constructed one.
            o.Converters.Add(new LenientString());
            return o;
        }

        static void UnityFields(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            for (int i = info.Properties.Count - 1; i >= 0; i--)
            {
                var f = info.Properties[i].AttributeProvider as FieldInfo;
                if (f == null || f.IsDefined(typeof(NonSerializedAttribute), false) || !Serializable(f.FieldType, false)) info.Properties.RemoveAt(i);
            }
            var names = new HashSet<string>();
            foreach (var p in info.Properties) names.Add(p.Name);
            for (Type t = info.Type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !f.IsDefined(typeof(SerializeField), true) || !Serializable(f.FieldType, false) || !names.Add(f.Name)) continue;
                    FieldInfo field = f;
                    var p = info.CreateJsonPropertyInfo(field.FieldType, field.Name);
                    p.Get = o => field.GetValue(o);
                    p.Set = (o, v) => field.SetValue(o, v);
                    info.Properties.Add(p);
                }
            }
        }

        static bool Serializable(Type t, bool element)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (t.IsArray) return !element && t.GetArrayRank() == 1 && Serializable(t.GetElementType(), true);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return !element && Serializable(t.GetGenericArguments()[0], true);
            if (typeof(Object).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.IsPointer || typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.Assembly == typeof(JsonUtility).Assembly) return true;
            if (t.Assembly == typeof(object).Assembly) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        // Unity reads a number or a boolean into a string field as its text, and writes a null string as "".
        sealed partial class LenientString : JsonConverter<string>
        {

            public override string Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
            {
                switch (reader.TokenType)
                {
                    case JsonTokenType.String: return reader.GetString();
                    case JsonTokenType.Null: return null;
                    case JsonTokenType.Number:
                    case JsonTokenType.True:
                    case JsonTokenType.False:
                        return Encoding.UTF8.GetString(reader.HasValueSequence ? System.Buffers.BuffersExtensions.ToArray(reader.ValueSequence) : reader.ValueSpan.ToArray());
                    default: throw new JsonException("Cannot read " + reader.TokenType + " as a string");
                }
            }

            public override void Write(Utf8JsonWriter writer, string value, JsonSerializerOptions options) => writer.WriteStringValue(value ?? "");
        }
    }
}
