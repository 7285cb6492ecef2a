// Stand-in for the Android host: bundles of typed values kept by key (Bundle and PersistableBundle).
namespace Android.OS
{
    public class BaseBundle : Java.Lang.Object
    {
        /// <summary>
        /// A null key makes every lookup and put throw ArgumentNullException here, while Android's
        /// bundles accept null as a key.
        /// </summary>
        private readonly Dictionary<string, object> values;

        public BaseBundle()
        {
            values = new Dictionary<string, object>();
        }

        protected BaseBundle(BaseBundle source)
        {
            values = new Dictionary<string, object>(source.values);
        }

        public bool ContainsKey(string key) => values.ContainsKey(key);

        public bool GetBoolean(string key) => Get<bool>(key);

        public int GetInt(string key) => Get<int>(key);

        public long GetLong(string key) => Get<long>(key);

        public string GetString(string key) => Get<string>(key);

        public string[] GetStringArray(string key) => Get<string[]>(key);

        public void PutBoolean(string key, bool value) => values[key] = value;

        public void PutString(string key, string value) => values[key] = value;

        protected void PutAll(BaseBundle other)
        {
            foreach (var pair in other.values)
            {
                values[pair.Key] = pair.Value;
            }
        }

        private T Get<T>(string key) => values.TryGetValue(key, out object value) && value is T typed ? typed : default;
    }

    public class Bundle : BaseBundle
    {
        public Bundle()
        {
        }

        public Bundle(Bundle source) : base(source)
        {
        }

        public void PutAll(Bundle bundle) => base.PutAll(bundle);
    }

    public class PersistableBundle : BaseBundle
    {
    }
}
