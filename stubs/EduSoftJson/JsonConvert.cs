// Working replacement for the EduSoft.Json library (a Newtonsoft-like API): hands deserialization on to Newtonsoft.Json.
using System.Collections.Generic;

namespace EduSoft.Json
{
    public class JsonSerializerSettings
    {
        public IList<JsonConverter> Converters { get; } = new List<JsonConverter>();
    }

    public abstract class JsonConverter
    {
        // The Newtonsoft.Json converter that does this converter's work.
        internal abstract Newtonsoft.Json.JsonConverter ToNewtonsoft();
    }

    public static class JsonConvert
    {
        public static T DeserializeObject<T>(string json, JsonSerializerSettings settings)
        {
            Newtonsoft.Json.JsonSerializerSettings newtonsoftSettings = new Newtonsoft.Json.JsonSerializerSettings
            {
                ConstructorHandling = Newtonsoft.Json.ConstructorHandling.AllowNonPublicDefaultConstructor
            };
            foreach (JsonConverter converter in settings.Converters)
            {
                newtonsoftSettings.Converters.Add(converter.ToNewtonsoft());
            }
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json, newtonsoftSettings);
        }
    }
}
