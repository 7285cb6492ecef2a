// Stand-in for the third-party Itenso.Rtf library (not served): an RTF tokenizer for groups, control words, control symbols, \'hh bytes and \u characters.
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
        /// Unbalanced braces or content before the first group throw FormatException.
        /// </summary>
        public void Parse(IRtfSource source)
        {
            var reader = source.Reader;
            var text = new StringBuilder();
            var bytes = new List<byte>();
            var encoding = Encoding.GetEncoding(1252);
            int depth = 0;
            int skipAfterUnicode = 0;

            void FlushBytes()
            {
                if (bytes.Count > 0)
                {
                    text.Append(encoding.GetString(bytes.ToArray()));
                    bytes.Clear();
                }
            }

            void FlushText()
            {
                FlushBytes();
                if (text.Length > 0)
                {
                    var element = new RtfText(text.ToString());
                    text.Clear();
                    Notify(l => l.TextFound(element));
                }
            }

            Notify(l => l.ParseBegin());
            int c;
            while ((c = reader.Read()) != -1)
            {
                char ch = (char)c;
                if (ch == '{' || ch == '}')
                {
                    FlushText();
                    if (ch == '{')
                    {
                        depth++;
                        Notify(l => l.GroupBegin());
                        continue;
                    }

                    if (--depth < 0)
                    {
                        throw new FormatException("Unbalanced '}' in RTF.");
                    }

                    Notify(l => l.GroupEnd());
                    if (depth == 0 && IgnoreContentAfterRootGroup)
                    {
                        break;
                    }

                    continue;
                }

                if (ch == '\r' || ch == '\n')
                {
                    continue;
                }

                if (ch != '\\')
                {
                    if (skipAfterUnicode > 0)
                    {
                        skipAfterUnicode--;
                        continue;
                    }

                    FlushBytes();
                    text.Append(ch);
                    continue;
                }

                int next = reader.Read();
                if (next == -1)
                {
                    break;
                }

                char symbol = (char)next;
                if (symbol == '\'')
                {
                    var hex = new string(new[] { (char)reader.Read(), (char)reader.Read() });
                    if (skipAfterUnicode > 0)
                    {
                        skipAfterUnicode--;
                        continue;
                    }

                    bytes.Add(Convert.ToByte(hex, 16));
                    continue;
                }

                if (!char.IsAsciiLetter(symbol))
                {
                    switch (symbol)
                    {
                        case '\\':
                        case '{':
                        case '}':
                            FlushBytes();
                            text.Append(symbol);
                            break;
                        case '~':
                            FlushBytes();
                            text.Append('\u00A0');
                            break;
                        case '\r':
                        case '\n':
                            FlushText();
                            Notify(l => l.TagFound(new RtfTag("par", null)));
                            break;
                        default:
                            FlushText();
                            var control = new RtfTag(symbol.ToString(), null);
                            Notify(l => l.TagFound(control));
                            break;
                    }

                    continue;
                }

                var name = new StringBuilder().Append(symbol);
                while (char.IsAsciiLetter((char)reader.Peek()))
                {
                    name.Append((char)reader.Read());
                }

                var value = new StringBuilder();
                if (reader.Peek() == '-' || char.IsAsciiDigit((char)reader.Peek()))
                {
                    value.Append((char)reader.Read());
                    while (char.IsAsciiDigit((char)reader.Peek()))
                    {
                        value.Append((char)reader.Read());
                    }
                }

                if (reader.Peek() == ' ')
                {
                    reader.Read();
                }

                var tag = new RtfTag(name.ToString(), value.Length > 0 ? value.ToString() : null);
                if (tag.Name == "u" && tag.HasValue)
                {
                    // The character that follows stands in for readers without Unicode; skip it.
                    FlushBytes();
                    text.Append((char)(short)tag.ValueAsNumber);
                    skipAfterUnicode = 1;
                    continue;
                }

                if (tag.Name == "ansicpg" && tag.HasValue)
                {
                    encoding = Encoding.GetEncoding(tag.ValueAsNumber);
                }

                FlushText();
                Notify(l => l.TagFound(tag));
            }

            FlushText();
            if (depth != 0)
            {
                throw new FormatException("Unbalanced '{' in RTF.");
            }

            Notify(l => l.ParseEnd());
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
