using System;
using JsonFx.Json;

namespace valvivex
{
    /// <summary>
    /// Contains methods and properties relating to serialization of ProtoItem and ValvivexDatabase derived types in JSON
    /// </summary>
    public static class ValvivexJson
    {
        public const string TypeHintName = "_type";

        public static readonly Type DerivedValvivexType = typeof(DerivedValvivexItem);

        public static string TypeHintAssembly { get { return "Assembly-CSharp"; } }

        /// <summary>
        /// Only types assignable to DerivedValvivexItem get a "_type" hint written, keeping other
        /// objects free of the extra field.
        /// </summary>
        public static bool TypeHintPredicate(Type t) { return DerivedValvivexType.IsAssignableFrom(t); }

        public static string Serialize(object obj, JsonWriterSettings settings = null)
        {
            // A caller's settings object is modified in place; its type hint values are
            // overwritten.
            if (settings == null) { settings = DefaultWriterSettings; }
            else
            { settings.TypeHintName = TypeHintName; settings.TypeHintAssembly = TypeHintAssembly; settings.TypeHintPredicate = TypeHintPredicate; }
            return JsonWriter.Serialize(obj, settings);
        }

        static JsonWriterSettings _defaultWriterSettings = null;
        static JsonWriterSettings DefaultWriterSettings
        {
            get
            {
                // Built once on first use and shared after that; the lazy check has no locking.
                if (_defaultWriterSettings == null)
                { _defaultWriterSettings = new JsonWriterSettings { TypeHintName = TypeHintName, TypeHintPredicate = TypeHintPredicate, TypeHintAssembly = TypeHintAssembly }; }
                return _defaultWriterSettings;
            }
        }

        static JsonReaderSettings _defaultReaderSettings = null;
    }
} // namespace valvivex
