using SQLite4Unity3d;

namespace Battle
{
    public class SqliteStore
    {
        private SQLiteConnection _connection;

        // Singleton
        private SqliteStore()
        {
        }

        public static SqliteStore Instance => InstanceHolder.Instance;
        /// <summary>
        /// True once a connection object exists; it does not check that the connection is still
        /// usable.
        /// </summary>
        public bool IsOpen => _connection == null ? false : true;

        private class InstanceHolder
        {
            internal static readonly SqliteStore Instance;

            /// <summary>
            /// The static constructor runs once, on first access to Instance, so creation is lazy
            /// and thread-safe.
            /// </summary>
            static InstanceHolder()
            {
                Instance = new SqliteStore();
            }
        }
    } // class
} // namespace
