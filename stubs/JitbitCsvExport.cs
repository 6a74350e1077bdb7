// Stand-in for Jitbit's CsvExport class (Jitbit.Utils.CsvExport, a single-file CSV writer that the
// original project carried as a locally changed copy), which is not served by the package registry
// here. Only the members CsvCreator calls. It writes real CSV: rows in the order added, columns in
// the order first named, values containing the separator, a quote or a line break are quoted (quotes
// doubled), DateTime values are written as "yyyy-MM-dd HH:mm:ss" ("yyyy-MM-dd" at midnight), other
// values with the invariant culture, null as an empty field. There is no separate header line: the
// caller adds its column names as the first row (as CsvCreator does).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Jitbit.Utils
{
    public class CsvExport
    {
        private readonly string columnSeparator;
        private readonly bool includeColumnSeparatorDefinitionPreamble;
        private readonly List<string> fields = new List<string>();
        private readonly List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();

        /// <param name="columnSeparator">Separator between fields, e.g. "," or ";".</param>
        /// <param name="includeColumnSeparatorDefinitionPreamble">When true the file starts with a
        /// "sep=," line, which tells Excel the separator.</param>
        public CsvExport(string columnSeparator, bool includeColumnSeparatorDefinitionPreamble)
        {
            this.columnSeparator = columnSeparator;
            this.includeColumnSeparatorDefinitionPreamble = includeColumnSeparatorDefinitionPreamble;
        }

        /// <summary>
        /// Starts a new row; the indexer then sets its fields.
        /// </summary>
        public void AddRow()
        {
            rows.Add(new Dictionary<string, object>());
        }

        /// <summary>
        /// Sets a field of the current row. A new field name adds a column at the end.
        /// </summary>
        public object this[string field]
        {
            set
            {
                if (rows.Count == 0)
                {
                    throw new InvalidOperationException("Call AddRow before setting a field.");
                }
                if (!fields.Contains(field))
                {
                    fields.Add(field);
                }
                rows[rows.Count - 1][field] = value;
            }
        }

        /// <summary>
        /// Writes the CSV to path (relative to the current directory) and returns the full name of the
        /// file written.
        /// </summary>
        /// <param name="path">File to write.</param>
        /// <param name="append">Always false here: the file is replaced.</param>
        public string ExportToFile(string path, bool append)
        {
            string fullPath = Path.GetFullPath(path);
            File.WriteAllText(fullPath, Export(), new UTF8Encoding(false));
            return fullPath;
        }

        /// <summary>
        /// Deletes the file if it exists.
        /// </summary>
        public void DeleteFile(string path)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        private string Export()
        {
            StringBuilder sb = new StringBuilder();
            if (includeColumnSeparatorDefinitionPreamble)
            {
                sb.Append("sep=").Append(columnSeparator).Append("\r\n");
            }
            foreach (Dictionary<string, object> row in rows)
            {
                for (int i = 0; i < fields.Count; i++)
                {
                    if (i > 0)
                    {
                        sb.Append(columnSeparator);
                    }
                    object value;
                    row.TryGetValue(fields[i], out value);
                    sb.Append(Escape(Format(value)));
                }
                sb.Append("\r\n");
            }
            return sb.ToString();
        }

        private static string Format(object value)
        {
            if (value == null || value is DBNull)
            {
                return "";
            }
            if (value is DateTime)
            {
                DateTime date = (DateTime)value;
                return date.TimeOfDay == TimeSpan.Zero
                    ? date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)
                    : date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
            IFormattable formattable = value as IFormattable;
            if (formattable != null)
            {
                return formattable.ToString(null, CultureInfo.InvariantCulture);
            }
            return value.ToString();
        }

        private string Escape(string text)
        {
            if (text.Contains(columnSeparator) || text.IndexOf('"') >= 0 || text.IndexOf('\r') >= 0 || text.IndexOf('\n') >= 0
                || (text.Length > 0 && (char.IsWhiteSpace(text[0]) || char.IsWhiteSpace(text[text.Length - 1]))))
            {
                return "\"" + text.Replace("\"", "\"\"") + "\"";
            }
            return text;
        }
    }
}
