namespace Daldevel.RemoteDesktopManager.Helpers
{
    public static class DictionaryExtensions
    {
        /// <summary>
        /// Adds the key with the value, or replaces the value the key already has.
        /// </summary>
        public static void AddOrUpdate<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            dictionary[key] = value;
        }
    }
}
