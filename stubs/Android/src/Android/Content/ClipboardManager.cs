// Stand-in for the Android host: the clipboard, one for the whole process, and the clips it holds.
namespace Android.Content
{
    /// <summary>
    /// A single clipboard serves the whole process, and its primary clip is read and replaced under
    /// a lock; unlike Android, items here hold only text, never a URI or an intent.
    /// </summary>
    public class ClipboardManager : Java.Lang.Object
    {
        internal static readonly ClipboardManager Instance = new ClipboardManager();

        private ClipData primaryClip;

        public ClipData PrimaryClip
        {
            get
            {
                lock (this)
                {
                    return primaryClip;
                }
            }

            set
            {
                lock (this)
                {
                    primaryClip = value;
                }
            }
        }

        public bool HasPrimaryClip => PrimaryClip != null;

        public ClipDescription PrimaryClipDescription => PrimaryClip?.Description;
    }

    public class ClipData : Java.Lang.Object
    {
        private readonly List<Item> items = new List<Item>();

        public ClipData(ClipDescription description, Item item)
        {
            Description = description;
            items.Add(item);
        }

        public ClipDescription Description { get; }

        public static ClipData NewPlainText(string label, string text)
        {
            return new ClipData(new ClipDescription(label, new[] { ClipDescription.MimetypeTextPlain }), new Item(text));
        }

        public Item GetItemAt(int index) => items[index];

        public class Item : Java.Lang.Object
        {
            public Item(string text)
            {
                Text = text;
            }

            public string Text { get; }

            /// <summary>
            /// The item as text; every item here is text.
            /// </summary>
            public string CoerceToText(Context context) => Text ?? string.Empty;
        }
    }

    public class ClipDescription : Java.Lang.Object
    {
        public const string MimetypeTextPlain = "text/plain";

        public ClipDescription(string label, string[] mimeTypes)
        {
            Label = label;
            MimeTypes = mimeTypes;
        }

        public string Label { get; }

        public string[] MimeTypes { get; }

        public OS.PersistableBundle Extras { get; set; }
    }
}
