using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using SQLite;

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

        /// <summary>
        /// Opens the database file at the path the caller gives (the game's csvdb.db); an open
        /// connection is closed first.
        /// </summary>
        public void Open(string databasePath)
        {
            Close();
            _connection = new SQLiteConnection(databasePath, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex);
        }

        public void Close()
        {
            if (_connection != null)
            {
                _connection.Close();
                _connection = null;
            }
        }

        // The readers answer null while no database is open, so the repositories retry later.
        public List<T> Query<T>() where T : new()
        {
            return IsOpen ? _connection.Table<T>().ToList() : null;
        }

        public List<T> Query<T>(string query, params object[] args) where T : new()
        {
            return IsOpen ? _connection.Query<T>(query, args) : null;
        }

        public T Find<T>(object primaryKey) where T : new()
        {
            return IsOpen ? _connection.Find<T>(primaryKey) : default(T);
        }

        public T FindFirst<T>(Expression<Func<T, bool>> predicate) where T : new()
        {
            return IsOpen ? _connection.Table<T>().Where(predicate).FirstOrDefault() : default(T);
        }

        /// <summary>
        /// True when two rows hold the same key: equal values in each [PrimaryKey] and
        /// [CompositePrimaryKey] column. A type with neither compares by its own equality.
        /// </summary>
        public static bool SameKey<T>(T a, T b)
        {
            var keys = typeof(T).GetProperties().Where(p => p.IsDefined(typeof(PrimaryKeyAttribute), true) || p.IsDefined(typeof(VALMEBEX.GameLogic.Data.CompositePrimaryKeyAttribute), true)).ToList();
            return keys.Count == 0 ? Equals(a, b) : keys.All(p => Equals(p.GetValue(a, null), p.GetValue(b, null)));
        }

        /// <summary>
        /// Writes the rows into the table of their type, replacing rows with the same primary key.
        /// </summary>
        public int InsertAll<T>(IEnumerable<T> rows)
        {
            _connection.CreateTable(typeof(T));
            return _connection.InsertAll(rows, "OR REPLACE");
        }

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
