using VALMEBEX.Core.IO;
using Newtonsoft.Json;

namespace Battle 
{
    public static class JsonSettings
    {

        public static JsonSerializerSettings AutoTypeSettings, ObjectTypeSettings, AllTypeSettings, NullIgnoreSettings, PlainSettings;

        static JsonSettings()
        {
            var autoNoNull = new JsonSerializerSettings();
            // Auto writes $type only when the runtime type differs from the declared type, which
            // is enough for round-tripping abstract members.
            autoNoNull.TypeNameHandling = TypeNameHandling.Auto;
            autoNoNull.NullValueHandling = NullValueHandling.Ignore;
            // Ignoring defaults drops zeros and false on save; the reader then needs constructor
            // or attribute defaults to restore them, as TeamScore does with -1.
            autoNoNull.DefaultValueHandling = DefaultValueHandling.Ignore;
            autoNoNull.Converters.Add(new UnityVectorConverter());
            AutoTypeSettings = autoNoNull;

            var objectNoNull = new JsonSerializerSettings();
            objectNoNull.TypeNameHandling = TypeNameHandling.Objects;
            objectNoNull.NullValueHandling = NullValueHandling.Ignore;
            objectNoNull.DefaultValueHandling = DefaultValueHandling.Ignore;
            objectNoNull.Converters.Add(new UnityVectorConverter());
            ObjectTypeSettings = objectNoNull;

            var autoWithNull = new JsonSerializerSettings();
            // No TypeNameHandling and no vector converter, so polymorphic members lose their types
            // and Unity vectors use default serialization.
            autoWithNull.NullValueHandling = NullValueHandling.Ignore;
            autoWithNull.DefaultValueHandling = DefaultValueHandling.Ignore;
            PlainSettings = autoWithNull; 

            var objectWithNull = new JsonSerializerSettings();
            // All adds $type to every object and collection, which gives the largest output.
            objectWithNull.TypeNameHandling = TypeNameHandling.All;
            objectWithNull.NullValueHandling = NullValueHandling.Ignore;
            objectWithNull.DefaultValueHandling = DefaultValueHandling.Ignore;
            objectWithNull.Converters.Add(new UnityVectorConverter());
            AllTypeSettings = objectWithNull;

            var concrete = new JsonSerializerSettings();
            // Only nulls are skipped here; default values such as 0 are still written.
            concrete.NullValueHandling = NullValueHandling.Ignore;
            NullIgnoreSettings = concrete;
        }
    }
}
