// Stand-in for the Android host: android.content.Intent, an action with its categories, data and extras.
using Android.OS;

namespace Android.Content
{
    /// <summary>
    /// Keeps an intent's action, data, categories and extras; PutExtra takes only string values
    /// here, and ResolveActivity asks this host's package manager.
    /// </summary>
    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";

        private Bundle extras;

        public Intent()
        {
        }

        public Intent(string action, Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public string Action { get; private set; }

        /// <summary>
        /// Null until a category is added, as on Android.
        /// </summary>
        public ICollection<string> Categories { get; private set; }

        public Net.Uri Data { get; private set; }

        public Bundle Extras => extras == null ? null : new Bundle(extras);

        public Intent AddCategory(string category)
        {
            Categories ??= new HashSet<string>();
            Categories.Add(category);
            return this;
        }

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            (extras ??= new Bundle()).PutString(name, value);
            return this;
        }

        public Intent PutExtras(Bundle bundle)
        {
            (extras ??= new Bundle()).PutAll(bundle);
            return this;
        }

        public ComponentName ResolveActivity(PM.PackageManager packageManager) => packageManager.ResolveActivity(this);
    }
}
