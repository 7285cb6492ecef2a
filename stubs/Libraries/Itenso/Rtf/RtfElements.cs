// Stand-in for the third-party Itenso.Rtf library (not served): the parsed RTF structure of groups, control words and text.
namespace Itenso.Rtf
{
    public enum RtfElementKind
    {
        Tag,
        Group,
        Text,
    }

    /// <summary>
    /// This stub's elements give only Kind, while Itenso's elements also take a visitor through
    /// Visit.
    /// </summary>
    public interface IRtfElement
    {
        RtfElementKind Kind { get; }
    }

    /// <summary>
    /// This stub's group gives only its contents, while Itenso's group also gives its destination.
    /// </summary>
    public interface IRtfGroup : IRtfElement
    {
        IReadOnlyList<IRtfElement> Contents { get; }
    }

    /// <summary>
    /// A control word such as "\b0": Name "b", ValueAsText "0"; ToString gives "\b0".
    /// </summary>
    public interface IRtfTag : IRtfElement
    {
        string FullName { get; }

        bool HasValue { get; }

        string Name { get; }

        int ValueAsNumber { get; }

        string ValueAsText { get; }
    }

    public interface IRtfText : IRtfElement
    {
        string Text { get; }
    }

    public interface IRtfSource
    {
        TextReader Reader { get; }
    }

    /// <summary>
    /// Told of each piece of the RTF in document order.
    /// </summary>
    public interface IRtfParserListener
    {
        void GroupBegin();

        void GroupEnd();

        void ParseBegin();

        void ParseEnd();

        void TagFound(IRtfTag tag);

        void TextFound(IRtfText text);
    }

    public sealed class RtfGroup : IRtfGroup
    {
        private readonly List<IRtfElement> contents = new List<IRtfElement>();

        public IReadOnlyList<IRtfElement> Contents => contents;

        public RtfElementKind Kind => RtfElementKind.Group;

        internal void Add(IRtfElement element) => contents.Add(element);
    }

    public sealed class RtfTag : IRtfTag
    {
        public RtfTag(string name, string value)
        {
            Name = name;
            ValueAsText = value;
        }

        public string FullName => Name + ValueAsText;

        public bool HasValue => ValueAsText != null;

        public RtfElementKind Kind => RtfElementKind.Tag;

        public string Name { get; }

        public int ValueAsNumber => HasValue && int.TryParse(ValueAsText, out var number) ? number : -1;

        public string ValueAsText { get; }

        public override string ToString() => "\\" + FullName;
    }

    public sealed class RtfText : IRtfText
    {
        public RtfText(string text)
        {
            Text = text;
        }

        public RtfElementKind Kind => RtfElementKind.Text;

        public string Text { get; }

        public override string ToString() => Text;
    }
}
