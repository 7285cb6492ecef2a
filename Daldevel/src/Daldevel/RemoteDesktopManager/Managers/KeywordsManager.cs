using System.Text;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Entry keywords (tags), written in <see cref="ConnectionMetaInformation.Keywords"/> as words
    /// separated by spaces, a keyword holding spaces between double quotes.
    /// </summary>
    public static class KeywordsManager
    {
        /// <summary>The keywords of a keyword text, each once (ignoring case), all selected.</summary>
        public static Keyword[] GetKeywords(string currentKeywords)
        {
            return Parse(currentKeywords).Select(k => new Keyword { Name = k, IsSelected = true, Count = 1 }).ToArray();
        }

        /// <summary>
        /// Every keyword used by the entries (and in the current text), with how many entries use
        /// it and whether the current text has it; only the selected ones with selectedOnly, most
        /// used first with sortByUsage, else by name.
        /// </summary>
        public static SortableBindingList<Keyword> GetKeywords(string currentKeywords, Connection[] connections, bool selectedOnly, bool sortByUsage)
        {
            var keywords = new Dictionary<string, Keyword>(StringComparer.CurrentCultureIgnoreCase);
            foreach (var connection in connections ?? Array.Empty<Connection>())
            {
                foreach (var name in Parse(connection?.MetaInformation?.Keywords))
                {
                    if (!keywords.TryGetValue(name, out var keyword))
                    {
                        keywords[name] = keyword = new Keyword { Name = name };
                    }

                    keyword.Count++;
                }
            }

            foreach (var name in Parse(currentKeywords))
            {
                if (!keywords.TryGetValue(name, out var keyword))
                {
                    keywords[name] = keyword = new Keyword { Name = name };
                }

                keyword.IsSelected = true;
            }

            var list = keywords.Values.Where(k => !selectedOnly || k.IsSelected);
            list = sortByUsage
                ? list.OrderByDescending(k => k.Count).ThenBy(k => k.Name, StringComparer.CurrentCultureIgnoreCase)
                : list.OrderBy(k => k.Name, StringComparer.CurrentCultureIgnoreCase);
            return new SortableBindingList<Keyword>(list);
        }

        /// <summary>The keyword text of these keywords, quoting those with spaces.</summary>
        public static string ToText(IEnumerable<string> keywords)
        {
            return string.Join(" ", keywords.Where(k => !string.IsNullOrWhiteSpace(k)).Select(k => k.Contains(' ') ? "\"" + k.Trim() + "\"" : k.Trim()));
        }

        private static List<string> Parse(string text)
        {
            var result = new List<string>();
            if (string.IsNullOrWhiteSpace(text))
            {
                return result;
            }

            var current = new StringBuilder();
            bool quoted = false;
            foreach (char c in text + " ")
            {
                if (c == '"')
                {
                    quoted = !quoted;
                }
                else if (char.IsWhiteSpace(c) && !quoted)
                {
                    string keyword = current.ToString().Trim();
                    if (keyword.Length > 0 && !result.Contains(keyword, StringComparer.CurrentCultureIgnoreCase))
                    {
                        result.Add(keyword);
                    }

                    current.Clear();
                }
                else
                {
                    current.Append(c);
                }
            }

            return result;
        }
    }
}
