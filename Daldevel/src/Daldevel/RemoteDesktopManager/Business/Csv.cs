/*
 * Builds a CSV table in memory, renders it as text, and parses CSV text back into records. Rows
 * stay in the order they were added, after an optional header. ToString writes each line through
 * WriteCsvItems, which quotes fields with WriteCsvItem, and ends every line with CRLF. Parse is a
 * single pass over the characters that tracks whether it is inside quotes, allows quoted fields to
 * span lines and skips blank lines.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A comma-separated table (RFC 4180): a header line, then one line per row. Fields holding a
    /// comma, a quote or a line break are quoted, with inner quotes doubled.
    /// </summary>
    public class Csv
    {
        /// <summary>
        /// Rows are not checked against the header length; each CsvRow is sized by the count its
        /// caller gives.
        /// </summary>
        private readonly List<CsvRow> rows = new List<CsvRow>();
        private string[] header = Array.Empty<string>();

        public IReadOnlyList<CsvRow> Rows => rows;

        public string[] Header => header;

        public void SetHeader(string[] columns)
        {
            // A null header becomes empty, so ToString then writes no header line rather than a
            // blank one.
            header = columns ?? Array.Empty<string>();
        }

        public void AddRow(CsvRow row)
        {
            rows.Add(row);
        }

        /// <summary>
        /// Removes the last row added; nothing happens when there is none.
        /// </summary>
        public void DeleteLastRow()
        {
            if (rows.Count > 0)
            {
                rows.RemoveAt(rows.Count - 1);
            }
        }

        public override string ToString()
        {
            var builder = new StringBuilder();
            if (header.Length > 0)
            {
                builder.Append(WriteCsvItems(header)).Append("\r\n");
            }

            foreach (var row in rows)
            {
                // A single-column row whose value is empty writes an empty line, which Parse skips
                // when reading it back.
                builder.Append(WriteCsvItems(row.Values)).Append("\r\n");
            }

            return builder.ToString();
        }

        /// <summary>
        /// One line of fields, without the line break.
        /// </summary>
        public static string WriteCsvItems(string[] items)
        {
            if (items == null)
            {
                return string.Empty;
            }

            var builder = new StringBuilder();
            for (int i = 0; i < items.Length; i++)
            {
                if (i > 0)
                {
                    builder.Append(',');
                }
                builder.Append(WriteCsvItem(items[i]));
            }
            return builder.ToString();
        }

        /// <summary>
        /// One field, quoted when it must be. Example: a"b,c gives "a""b,c".
        /// </summary>
        public static string WriteCsvItem(string item)
        {
            // Null and empty both give nothing, so the two cannot be told apart once written.
            if (string.IsNullOrEmpty(item))
            {
                return string.Empty;
            }

            // Leading or trailing whitespace also forces quotes, so readers that trim unquoted
            // fields keep it: " a" is written with quotes around it.
            if (item.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 && item.Trim() == item)
            {
                return item;
            }

            return "\"" + item.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// Reads the records of a CSV text; quoted fields may span lines. Blank lines are skipped.
        /// </summary>
        public static List<string[]> Parse(string text)
        {
            var records = new List<string[]>();
            if (string.IsNullOrEmpty(text))
            {
                return records;
            }

            var fields = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            // Tracks whether the current line produced anything, so a blank line yields no record
            // while a line holding only a comma yields two empty fields.
            bool lineHasContent = false;

            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c == '"')
                    {
                        // Inside quotes, a doubled quote is one literal quote; a single quote ends
                        // quoting, and any characters after it join the same field.
                        if (i + 1 < text.Length && text[i + 1] == '"')
                        {
                            field.Append('"');
                            i++;
                        }
                        else
                        {
                            quoted = false;
                        }
                    }
                    else
                    {
                        field.Append(c);
                    }
                    continue;
                }

                switch (c)
                {
                    case '"':
                        // A quote opens quoting wherever it appears in a field: for a"b,c"d the
                        // comma is kept and the one field is ab,cd.
                        quoted = true;
                        lineHasContent = true;
                        break;
                    case ',':
                        fields.Add(field.ToString());
                        field.Clear();
                        lineHasContent = true;
                        break;
                    case '\r':
                    case '\n':
                        // CRLF is consumed as one break so it does not end a second, empty record;
                        // a lone CR or LF also ends the record.
                        if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                        {
                            i++;
                        }
                        EndRecord();
                        break;
                    default:
                        field.Append(c);
                        lineHasContent = true;
                        break;
                }
            }
            // Flushes the last record when the text does not end with a line break, including what
            // was read inside a quote left open.
            EndRecord();
            return records;

            void EndRecord()
            {
                // The pending field is added even when empty, so the line a, gives the field a and
                // an empty field.
                if (lineHasContent)
                {
                    fields.Add(field.ToString());
                    records.Add(fields.ToArray());
                }
                fields.Clear();
                field.Clear();
                lineHasContent = false;
            }
        }
    }
}
