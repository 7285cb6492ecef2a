// Stand-in for the Android host: a bundle of typed values kept by key.
namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public bool ContainsKey(string key) => values.ContainsKey(key);

        public bool GetBoolean(string key) => Get<bool>(key);

        public int GetInt(string key) => Get<int>(key);

        public long GetLong(string key) => Get<long>(key);

        public string GetString(string key) => Get<string>(key);

        public string[] GetStringArray(string key) => Get<string[]>(key);

        public void PutString(string key, string value) => values[key] = value;

        private T Get<T>(string key) => values.TryGetValue(key, out object value) && value is T typed ? typed : default;
    }
}
