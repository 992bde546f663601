/*
 * Turns CSV text into lists of objects and turns lists back into CSV text, using reflection on the
 * row type's public properties. Parse matches header names to properties while ignoring case, then
 * converts each non-empty cell to the property's type. Serialize writes a header of readable and
 * writable properties not marked with SQLite's Ignore attribute, then one quoted line per row,
 * with enums written as numbers. Because Enum.Parse accepts numeric text, that output reads back
 * through Parse.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Battle
{
    /// <summary>
    /// Maps CSV text to rows of T and back: the header row names T's public settable properties.
    /// Columns without a property are skipped, empty cells keep the property's default.
    /// </summary>
    public static class CsvParser
    {
        public static IList<T> Parse<T>(string text) where T : new()
        {
            var rows = new List<T>();
            // Null or empty text gives an empty list, and text with only a header gives none
            // either.
            if (string.IsNullOrEmpty(text))
                return rows;

            using (var reader = new CsvReader(new StringReader(text), true))
            {
                var headers = reader.GetFieldHeaders();
                // Has one entry per header. Unmatched, read-only or indexed properties stay null,
                // and their columns are skipped.
                var properties = new PropertyInfo[headers.Length];
                for (int i = 0; i < headers.Length; ++i)
                {
                    var property = typeof(T).GetProperty(headers[i], BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                    if (property != null && property.CanWrite && property.GetIndexParameters().Length == 0)
                        properties[i] = property;
                }

                while (reader.ReadNextRecord())
                {
                    var row = new T();
                    for (int i = 0; i < properties.Length; ++i)
                    {
                        // Cells are read by column position, so a cell lines up with its header.
                        var cell = reader[i];
                        if (properties[i] == null || string.IsNullOrEmpty(cell))
                            continue;

                        properties[i].SetValue(row, ConvertCell(cell, properties[i].PropertyType), null);
                    }
                    rows.Add(row);
                }
            }

            return rows;
        }

        public static string Serialize<T>(IEnumerable<T> rows)
        {
            // Columns follow the order reflection returns the properties in, which is not fixed by
            // the code.
            var properties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0
                    && p.IsDefined(typeof(SQLite.IgnoreAttribute), true) == false)
                .ToArray();

            var text = new StringBuilder();
            text.AppendLine(string.Join(",", properties.Select(p => p.Name).ToArray()));
            foreach (var row in rows)
            {
                // Values are formatted with the invariant culture, so numbers use '.', and null
                // values become empty cells that Parse leaves at their default.
                var cells = properties.Select(p => Quote(Convert.ToString(ToCell(p.GetValue(row, null)), CultureInfo.InvariantCulture)));
                text.AppendLine(string.Join(",", cells.ToArray()));
            }
            return text.ToString();
        }

        private static object ToCell(object value)
        {
            // Enums are written as their numeric value.
            return value is Enum ? Convert.ToInt64(value, CultureInfo.InvariantCulture) : value;
        }

        private static string Quote(string cell)
        {
            if (cell == null)
                return string.Empty;
            // Only cells that contain a comma, quote or line break are quoted, with inner quotes
            // doubled. For example, a"b,c becomes "a""b,c".
            if (cell.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0)
                return cell;
            return "\"" + cell.Replace("\"", "\"\"") + "\"";
        }

        private static object ConvertCell(string cell, Type type)
        {
            // A Nullable type is converted as its underlying type, and the cell is trimmed first.
            type = Nullable.GetUnderlyingType(type) ?? type;
            cell = cell.Trim();

            if (type == typeof(string))
                return cell;
            if (type.IsEnum)
                return Enum.Parse(type, cell, true);
            if (type == typeof(bool))
            {
                double number;
                // Booleans accept numbers, where any non-zero value is true, as well as "true" and
                // "false". For example, "1" gives true and "0" gives false.
                if (double.TryParse(cell, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    return number != 0;
                return bool.Parse(cell);
            }
            // Any other type goes through Convert.ChangeType with the invariant culture. A cell
            // that can't be converted throws, and Parse stops there.
            return Convert.ChangeType(cell, type, CultureInfo.InvariantCulture);
        }
    }
}
