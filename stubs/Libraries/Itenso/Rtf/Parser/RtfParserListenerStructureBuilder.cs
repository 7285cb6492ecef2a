// Stand-in for the third-party Itenso.Rtf library (not served): the listener that builds the group tree.
namespace Itenso.Rtf.Parser
{
    public sealed class RtfParserListenerStructureBuilder : IRtfParserListener
    {
        private readonly Stack<RtfGroup> open = new Stack<RtfGroup>();

        /// <summary>
        /// The outermost group, once parsing has ended.
        /// </summary>
        public IRtfGroup StructureRoot { get; private set; }

        public void GroupBegin()
        {
            var group = new RtfGroup();
            if (open.Count > 0)
            {
                open.Peek().Add(group);
            }
            else
            {
                StructureRoot ??= group;
            }

            open.Push(group);
        }

        public void GroupEnd() => open.Pop();

        public void ParseBegin()
        {
            open.Clear();
            StructureRoot = null;
        }

        public void ParseEnd()
        {
        }

        public void TagFound(IRtfTag tag) => Current().Add(tag);

        public void TextFound(IRtfText text) => Current().Add(text);

        private RtfGroup Current() => open.Count > 0 ? open.Peek() : throw new FormatException("RTF content outside of a group.");
    }
}
