// Stand-in for JsonFx.Json (outside code): the members the game calls, with the work handed on
// to the served Newtonsoft.Json package.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
    /// <summary>Leaves a field or property out of the JSON.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class JsonIgnoreAttribute : Attribute { }

    public class JsonWriterSettings
    {
        public string TypeHintName;
        public string TypeHintAssembly;
        public Predicate<Type> TypeHintPredicate;
    }

    /// <summary>
    /// These reader settings hold nothing and Deserialize reads no type hint back, while JsonFx's
    /// JsonReaderSettings can name a type hint for the reader to act on.
    /// </summary>
    public class JsonReaderSettings { }

    public static class JsonWriter
    {
        static readonly JsonWriterSettings plain = new JsonWriterSettings();

        public static string Serialize(object value) { return Serialize(value, null); }

        public static string Serialize(object value, JsonWriterSettings settings)
        {
            var resolver = new JsonFxContractResolver(settings ?? plain);
            return JsonConvert.SerializeObject(value, new JsonSerializerSettings
            {
                ContractResolver = resolver,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            });
        }
    }

    public static class JsonReader
    {
        public static T Deserialize<T>(string value)
        {
            return JsonConvert.DeserializeObject<T>(value, new JsonSerializerSettings
            {
                ContractResolver = new JsonFxContractResolver(null),
                MissingMemberHandling = MissingMemberHandling.Ignore,
            });
        }
    }

    /// <summary>
    /// JsonFx's rules: public fields and properties, [JsonIgnore] members left out, a member equal
    /// to its [DefaultValue] left out, and a type hint written first for the types the settings
    /// pick.
    /// </summary>
    class JsonFxContractResolver : DefaultContractResolver
    {
        readonly JsonWriterSettings settings;

        public JsonFxContractResolver(JsonWriterSettings settings) { this.settings = settings; }

        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            var members = new List<MemberInfo>();
            foreach (var m in objectType.GetMembers(BindingFlags.Public | BindingFlags.Instance))
            {
                if (m.IsDefined(typeof(JsonIgnoreAttribute), true)) { continue; }
                if (m is FieldInfo) { members.Add(m); }
                else if (m is PropertyInfo p && p.CanRead && p.GetIndexParameters().Length == 0) { members.Add(m); }
            }
            return members;
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);
            property.DefaultValueHandling = member.IsDefined(typeof(DefaultValueAttribute), true)
                ? DefaultValueHandling.Ignore : DefaultValueHandling.Include;
            property.Readable = true;
            return property;
        }

        protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
        {
            var properties = base.CreateProperties(type, memberSerialization);
            if (settings != null && settings.TypeHintName != null && settings.TypeHintPredicate != null && settings.TypeHintPredicate(type))
            {
                string hint = type.FullName + (string.IsNullOrEmpty(settings.TypeHintAssembly) ? "" : ", " + settings.TypeHintAssembly);
                properties.Insert(0, new JsonProperty
                {
                    PropertyName = settings.TypeHintName,
                    PropertyType = typeof(string),
                    DeclaringType = type,
                    ValueProvider = new HintValue(hint),
                    Readable = true,
                    Writable = false,
                });
            }
            return properties;
        }

        class HintValue : IValueProvider
        {
            readonly string hint;
            public HintValue(string hint) { this.hint = hint; }
            public void SetValue(object target, object value) { }
            public object GetValue(object target) { return hint; }
        }
    }
}
