/*
 * Splits delimited text into records of string fields, one character at a time, and reads the
 * header row lazily on first use so that every public entry point sees the same header state.
 * ReadRecord does the parsing into a list. EnsureHeaders uses it once for the header row and
 * builds a case-insensitive name index. ReadNextRecord reuses the single _fields list for each
 * record, so values read by index or by name always refer to the latest record.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Battle
{
    /// <summary>
    /// Forward-only reader of delimited text: an optional header row, then one record a line.
    /// Quoted fields may hold the delimiter, doubled quotes and line breaks.
    /// </summary>
    public class CsvReader : IDisposable
    {
        /// <summary>
        /// Null after Dispose; from then on ReadRecord reports that no records are left.
        /// </summary>
        private TextReader _reader;
        private readonly char _delimiter;
        private readonly bool _hasHeaders;
        /// <summary>
        /// Stays null until EnsureHeaders runs; when headers are expected and the input is empty,
        /// it becomes an empty array rather than staying null.
        /// </summary>
        private string[] _headers;
        private Dictionary<string, int> _headerIndex;
        private List<string> _fields;

        public CsvReader(TextReader reader, bool hasHeaders) : this(reader, hasHeaders, ',')
        {
        }

        public CsvReader(TextReader reader, bool hasHeaders, char delimiter)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");

            _reader = reader;
            _hasHeaders = hasHeaders;
            _delimiter = delimiter;
            _fields = new List<string>();
        }

        public int FieldCount
        {
            // With headers this is the header count, even when the current record is shorter or
            // longer; without headers it is the field count of the last record read.
            get { EnsureHeaders(); return _headers != null ? _headers.Length : _fields.Count; }
        }

        public string[] GetFieldHeaders()
        {
            EnsureHeaders();
            return _headers ?? new string[0];
        }

        public string this[int field]
        {
            // Short rows read as empty strings instead of throwing; a negative index still throws
            // from the list.
            get { return field < _fields.Count ? _fields[field] : string.Empty; }
        }

        public string this[string field]
        {
            get
            {
                EnsureHeaders();
                int index;
                // Without headers the index is never built, so every name lookup throws.
                if (_headerIndex == null || _headerIndex.TryGetValue(field, out index) == false)
                    throw new ArgumentException("unknown field header: " + field, "field");
                return this[index];
            }
        }

        public bool HasHeader(string field)
        {
            EnsureHeaders();
            return _headerIndex != null && _headerIndex.ContainsKey(field);
        }

        public bool Read()
        {
            return ReadNextRecord();
        }

        public bool ReadNextRecord()
        {
            // Headers are read first so that the header line is never returned as a data record.
            EnsureHeaders();
            // A line that parses to a single empty field is skipped, which also skips a line
            // holding only an empty quoted field ("").
            while (ReadRecord(_fields))
            {
                // blank lines are no records
                if (_fields.Count == 1 && _fields[0].Length == 0)
                    continue;
                return true;
            }
            return false;
        }

        private void EnsureHeaders()
        {
            if (_hasHeaders == false || _headers != null)
                return;

            var headers = new List<string>();
            if (ReadRecord(headers) == false)
            {
                _headers = new string[0];
            }
            else
            {
                // Trimming and removing a leading U+FEFF byte-order mark keeps the first header
                // matchable when the text starts with a BOM.
                _headers = headers.ConvertAll(h => h.Trim().TrimStart('\uFEFF')).ToArray();
            }

            _headerIndex = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < _headers.Length; ++i)
            {
                // When a name appears twice, the first column wins.
                if (_headerIndex.ContainsKey(_headers[i]) == false)
                    _headerIndex.Add(_headers[i], i);
            }
        }

        private bool ReadRecord(List<string> fields)
        {
            fields.Clear();
            // At the end of input this returns false, and that includes input ending in a line
            // break, so no trailing empty record is produced.
            if (_reader == null || _reader.Peek() < 0)
                return false;

            var field = new StringBuilder();
            bool quoted = false;
            while (true)
            {
                int c = _reader.Read();
                if (c < 0)
                    break;

                char ch = (char)c;
                if (quoted)
                {
                    if (ch == '"')
                    {
                        // Inside quotes a doubled quote stands for one literal quote. A single
                        // quote ends quoting, and any text after it up to the delimiter joins the
                        // same field, so "ab"c gives abc.
                        if (_reader.Peek() == '"')
                        {
                            _reader.Read();
                            field.Append('"');
                        }
                        else
                        {
                            quoted = false;
                        }
                    }
                    else
                    {
                        field.Append(ch);
                    }
                }
                else if (ch == '"' && field.Length == 0)
                {
                    // A quote only opens quoting at the start of a field, so in a"b the quote is
                    // kept as text.
                    quoted = true;
                }
                else if (ch == _delimiter)
                {
                    fields.Add(field.ToString());
                    field.Clear();
                }
                else if (ch == '\r' || ch == '\n')
                {
                    // CR LF counts as one line break; line breaks inside quotes are kept as field
                    // text.
                    if (ch == '\r' && _reader.Peek() == '\n')
                        _reader.Read();
                    break;
                }
                else
                {
                    field.Append(ch);
                }
            }

            // The last field is added even when it is empty, so x,y, yields three fields: x, y and
            // an empty one.
            fields.Add(field.ToString());
            return true;
        }

        public void Dispose()
        {
            if (_reader != null)
            {
                // Disposing also disposes the TextReader passed in, so the caller must not use it
                // afterwards.
                _reader.Dispose();
                _reader = null;
            }
        }
    }
}
