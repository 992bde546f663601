/*
 * Builds five shared Json.NET settings objects once, in the static constructor. They differ in how
 * $type names are written, whether nulls and default values are dropped, and whether the Unity
 * vector converter is added. AutoTypeSettings, ObjectTypeSettings and AllTypeSettings write type
 * names (Auto, Objects and All) and resolve them back through the one LibraryTypeBinder.
 * PlainSettings and NullIgnoreSettings write no type names and use no binder.
 */
using VALMEBEX.Core.IO;
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Battle 
{
    public static class JsonSettings
    {

        public static JsonSerializerSettings AutoTypeSettings, ObjectTypeSettings, AllTypeSettings, NullIgnoreSettings, PlainSettings;

        /// <summary>
        /// Resolves $type names to this library's types whatever assembly name the JSON carries
        /// (the game's data was written from the game's own assembly).
        /// </summary>
        private class LibraryTypeBinder : DefaultSerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Looks up the type name in this assembly first and ignores assemblyName. Only
                // when that lookup returns null does the default binder try the assembly the JSON
                // names.
                return typeof(JsonSettings).Assembly.GetType(typeName) ?? base.BindToType(assemblyName, typeName);
            }
        }

        /// <summary>
        /// One instance is shared by all three type-naming settings.
        /// </summary>
        private static readonly ISerializationBinder LibraryBinder = new LibraryTypeBinder();

        static JsonSettings()
        {
            var autoNoNull = new JsonSerializerSettings();
            autoNoNull.TypeNameHandling = TypeNameHandling.Auto;
            autoNoNull.NullValueHandling = NullValueHandling.Ignore;
            // DefaultValueHandling.Ignore drops values equal to their defaults, so a counter of 0
            // or a false flag is left out of the output.
            autoNoNull.DefaultValueHandling = DefaultValueHandling.Ignore;
            autoNoNull.Converters.Add(new UnityVectorConverter());
            autoNoNull.SerializationBinder = LibraryBinder;
            AutoTypeSettings = autoNoNull;

            var objectNoNull = new JsonSerializerSettings();
            objectNoNull.TypeNameHandling = TypeNameHandling.Objects;
            objectNoNull.NullValueHandling = NullValueHandling.Ignore;
            objectNoNull.DefaultValueHandling = DefaultValueHandling.Ignore;
            objectNoNull.Converters.Add(new UnityVectorConverter());
            objectNoNull.SerializationBinder = LibraryBinder;
            ObjectTypeSettings = objectNoNull;

            // TypeNameHandling stays at its default of None, so no $type is written or read. These
            // settings also drop defaults and add no vector converter.
            var autoWithNull = new JsonSerializerSettings();
            autoWithNull.NullValueHandling = NullValueHandling.Ignore;
            autoWithNull.DefaultValueHandling = DefaultValueHandling.Ignore;
            PlainSettings = autoWithNull; 

            var objectWithNull = new JsonSerializerSettings();
            objectWithNull.TypeNameHandling = TypeNameHandling.All;
            objectWithNull.NullValueHandling = NullValueHandling.Ignore;
            objectWithNull.DefaultValueHandling = DefaultValueHandling.Ignore;
            objectWithNull.Converters.Add(new UnityVectorConverter());
            objectWithNull.SerializationBinder = LibraryBinder;
            AllTypeSettings = objectWithNull;

            // Only nulls are dropped here, so default values such as 0 are still written.
            var concrete = new JsonSerializerSettings();
            concrete.NullValueHandling = NullValueHandling.Ignore;
            NullIgnoreSettings = concrete;
        }
    }
}
