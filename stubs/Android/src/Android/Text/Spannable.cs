// Stand-in for the Android host: input filters and spannable text.
namespace Android.Text
{
    public interface IInputFilter
    {
    }

    public class SpannableStringBuilder : Java.Lang.Object, Java.Lang.ICharSequence
    {
        private readonly string text;

        public SpannableStringBuilder(string text)
        {
            this.text = text;
        }

        public List<(object What, int Start, int End)> Spans { get; } = new List<(object, int, int)>();

        /// <summary>
        /// The flags are dropped here, while Android stores them with the span and applies them as
        /// the text changes.
        /// </summary>
        public void SetSpan(Java.Lang.Object what, int start, int end, int flags) => Spans.Add((what, start, end));

        public override string ToString() => text;
    }
}

namespace Android.Text.Style
{
    public class ImageSpan : Java.Lang.Object
    {
        public ImageSpan(Graphics.Drawables.Drawable drawable)
        {
            Drawable = drawable;
        }

        public Graphics.Drawables.Drawable Drawable { get; }
    }
}
