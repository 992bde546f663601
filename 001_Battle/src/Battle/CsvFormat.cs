/*
 * Holds the settings for a CSV table: a string-to-string map in Type, two string lists in Index
 * and Primary, and the separator in Delimiter. The constructor fills each collection with an empty
 * instance.
 */
using System;
using System.Collections.Generic;

namespace Battle
{
    public class CsvFormat
    {
        private Dictionary<string, string> _type;
        private List<string> _index;
        private List<string> _primary;
        /// <summary>
        /// The field initializer sets the comma. The DefaultValue attribute on Delimiter only
        /// records that value for tools that read it and does not assign it.
        /// </summary>
        private string _delimiter = ",";

        public CsvFormat()
        {
            Type = new Dictionary<string, string>();
            Index = new List<string>();
            Primary = new List<string>();
        }

        public Dictionary<string, string> Type
        {
            get => _type;
            set => _type = value;
        }

        public List<string> Index
        {
            get => _index;
            set => _index = value;
        }

        public List<string> Primary
        {
            get => _primary;
            set => _primary = value;
        }

        // 구분자
        [System.ComponentModel.DefaultValue(",")]
        public string Delimiter
        {
            get => _delimiter;
            set => _delimiter = value;
        }
    } //class
} //namespace
