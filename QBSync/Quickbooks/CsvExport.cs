using System.Collections.Generic;
using System.IO;
using System.Text;

namespace QBSync.QuickBooks
{
    /// <summary>
    /// Rows of named columns written out as a CSV file. Columns appear in the order they were
    /// first set; a column a row never set is left empty.
    /// </summary>
    public class CsvExport
    {
        private List<string> fields = new List<string>();
        private List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();

        /// <summary>
        /// Starts a new row; the indexer then fills it.
        /// </summary>
        public void AddRow()
        {
            rows.Add(new Dictionary<string, string>());
        }

        /// <summary>
        /// Sets a column of the current row.
        /// </summary>
        public string this[string field]
        {
            set
            {
                if (!fields.Contains(field)) fields.Add(field);
                rows[rows.Count - 1][field] = value;
            }
        }

        /// <summary>
        /// Writes the header line and then one line per row.
        /// </summary>
        public void ExportToFile(string path)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(string.Join(",", fields.ConvertAll(Quote)));
            foreach (Dictionary<string, string> row in rows)
            {
                sb.AppendLine(string.Join(",", fields.ConvertAll(f => row.ContainsKey(f) ? Quote(row[f]) : "")));
            }
            File.WriteAllText(path, sb.ToString());
        }

        /// <summary>
        /// Quotes a value holding a comma, quote or line break, doubling its quotes.
        /// </summary>
        private static string Quote(string value)
        {
            if (value == null) return "";
            if (value.IndexOfAny(new char[] { ',', '"', '\r', '\n' }) < 0) return value;
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }
    }
}
