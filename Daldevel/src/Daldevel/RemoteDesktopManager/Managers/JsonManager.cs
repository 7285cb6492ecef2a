using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Writes objects as JSON (the JSON form of the .rdm export): enums by name, null values left
    /// out.
    /// </summary>
    public static class JsonManager
    {
        private static JsonSerializerSettings CreateSettings(Formatting formatting)
        {
            var settings = new JsonSerializerSettings
            {
                Formatting = formatting,
                NullValueHandling = NullValueHandling.Ignore,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore
            };
            settings.Converters.Add(new StringEnumConverter());
            return settings;
        }

        public static string SaveObjectToString(object value, Formatting formatting = Formatting.Indented)
        {
            return JsonConvert.SerializeObject(value, CreateSettings(formatting));
        }
    }
}
