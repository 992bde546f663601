namespace Battle
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Linq.Expressions;
    using VALMEBEX.Core;
    using VALMEBEX.GameLogic.Data;
    using VALMEBEX.GameLogic.Items;

    /// <summary>
    /// Singleton registry holding a list of strings.
    /// </summary>
    public class StringRegistry
    {
        /// <summary>
        /// The registered entries.
        /// </summary>
        private List<string> entries;

        /// <summary>
        /// Prevents a default instance of the <see cref="StringRegistry"/> class from being created.
        /// </summary>
        private StringRegistry()
        {
            this.entries = new List<string>();
        }

        /// <summary>
        /// Gets the registered entries.
        /// </summary>
        public ICollection<string> Entries
        {
            // Returns the live list, so callers add to and remove from the registry directly.
            get { return this.entries; }
        }

        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        public static StringRegistry Instance
        {
            get
            {
                return InstanceHolder.instance;
            }
        }

        /// <summary>
        /// CLR에 의해 초기화되는 중첩 클래스.
        /// </summary>
        private class InstanceHolder
        {
            /// <summary>
            /// Built once by the CLR the first time Instance is read, with no explicit locking.
            /// </summary>
            internal static readonly StringRegistry instance = new StringRegistry();
        }
    }
}
