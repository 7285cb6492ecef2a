// Stand-in for the third-party Itenso.Rtf library (not served): its parser, handing the tokenizing and decoding to the served RtfPipe package.
using System.Text;

namespace Itenso.Rtf.Parser
{
    public sealed class RtfParser
    {
        private readonly IRtfParserListener[] listeners;

        static RtfParser()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        public RtfParser(params IRtfParserListener[] listeners)
        {
            this.listeners = listeners ?? Array.Empty<IRtfParserListener>();
        }

        /// <summary>
        /// Stops reading once the first top-level group closes.
        /// </summary>
        public bool IgnoreContentAfterRootGroup { get; set; }

        /// <summary>
        /// Tells the listeners of RtfPipe's tokens: groups, text (with \'hh bytes and \u
        /// characters decoded) and control words. Unbalanced braces or content before the first
        /// group throw FormatException.
        /// </summary>
        public void Parse(IRtfSource source)
        {
            int depth = 0;
            Notify(l => l.ParseBegin());
            foreach (var token in new RtfPipe.Parser(source.Reader).Tokens())
            {
                switch (token)
                {
                    case RtfPipe.Group:
                        depth++;
                        Notify(l => l.GroupBegin());
                        break;
                    case RtfPipe.GroupEnd:
                        if (--depth < 0)
                        {
                            throw new FormatException("Unbalanced '}' in RTF.");
                        }

                        Notify(l => l.GroupEnd());
                        break;
                    case RtfPipe.TextToken text when depth > 0:
                        Notify(l => l.TextFound(new RtfText(text.Value)));
                        break;
                    case RtfPipe.IWord word when depth > 0:
                        var tag = ToTag(word);
                        Notify(l => l.TagFound(tag));
                        break;
                    case RtfPipe.TextToken:
                    case RtfPipe.IWord:
                        throw new FormatException("RTF content outside of a group.");
                }

                if (depth == 0 && IgnoreContentAfterRootGroup)
                {
                    break;
                }
            }

            if (depth != 0)
            {
                throw new FormatException("Unbalanced '{' in RTF.");
            }

            Notify(l => l.ParseEnd());
        }

        /// <summary>
        /// RtfPipe reads "\ulnone" as underline off, given back here as Itenso's "\ulnone".
        /// </summary>
        private static RtfTag ToTag(RtfPipe.IWord word)
        {
            return word switch
            {
                RtfPipe.ControlWord<bool> { Name: "ul", Value: false } => new RtfTag("ulnone", null),
                RtfPipe.ControlWord<bool> flag => new RtfTag(flag.Name, flag.Value ? null : "0"),
                RtfPipe.ControlWord<int> number => new RtfTag(number.Name, number.Value.ToString()),
                _ => new RtfTag(word.Name, null)
            };
        }

        private void Notify(Action<IRtfParserListener> action)
        {
            foreach (var listener in listeners)
            {
                action(listener);
            }
        }
    }
}
