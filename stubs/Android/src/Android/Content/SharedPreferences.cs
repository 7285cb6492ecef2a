// Stand-in for the Android host: shared preferences kept in memory for the life of the process.
namespace Android.Content
{
    /// <summary>
    /// Preferences stay in memory for the process, so unlike Android nothing reaches disk; an
    /// editor copies its pending strings into the store on Commit, which always returns true.
    /// </summary>
    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);

        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);

        bool Commit();
    }

    internal class SharedPreferences : ISharedPreferences
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public string GetString(string key, string defValue)
        {
            lock (values)
            {
                return values.TryGetValue(key, out string value) ? value : defValue;
            }
        }

        public ISharedPreferencesEditor Edit() => new Editor(this);

        private class Editor : ISharedPreferencesEditor
        {
            private readonly SharedPreferences owner;
            private readonly Dictionary<string, string> pending = new Dictionary<string, string>();

            public Editor(SharedPreferences owner)
            {
                this.owner = owner;
            }

            public ISharedPreferencesEditor PutString(string key, string value)
            {
                pending[key] = value;
                return this;
            }

            public bool Commit()
            {
                lock (owner.values)
                {
                    foreach (var pair in pending)
                    {
                        owner.values[pair.Key] = pair.Value;
                    }
                }

                return true;
            }
        }
    }
}
