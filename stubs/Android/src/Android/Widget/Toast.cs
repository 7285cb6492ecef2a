// Stand-in for the Android host: a toast prints its text and is recorded in Toast.Shown; an edit text keeps its input filters.
namespace Android.Widget
{
    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }

    public class Toast : Java.Lang.Object
    {
        private static readonly List<string> shown = new List<string>();

        private readonly string text;

        private Toast(string text)
        {
            this.text = text;
        }

        public static Toast MakeText(Content.Context context, string text, ToastLength duration) => new Toast(text);

        /// <summary>
        /// The texts of the toasts shown so far, oldest first.
        /// </summary>
        public static IReadOnlyList<string> Shown
        {
            get
            {
                lock (shown)
                {
                    return shown.ToArray();
                }
            }
        }

        public void Show()
        {
            lock (shown)
            {
                shown.Add(text);
            }

            Console.WriteLine($"[toast] {text}");
        }
    }

    public class EditText : Views.View
    {
        public EditText(Content.Context context)
        {
        }

        public string Text { get; set; }

        private Text.IInputFilter[] filters = Array.Empty<Text.IInputFilter>();

        public Text.IInputFilter[] GetFilters() => filters;

        public void SetFilters(Text.IInputFilter[] filters) => this.filters = filters;
    }
}
