// Stand-in for SQLite.Net-PCL with SQLite.Net.Platform.Win32 (namespaces SQLite.Net, SQLite.Net.Async,
// SQLite.Net.Attributes, SQLite.Net.Interop, SQLite.Net.Platform.Win32), which is not served by the
// package registry here. It is a real store: the calls go to SQLite through Microsoft.Data.Sqlite
// (SQLitePCLRaw.bundle_sqlite3, i.e. the system's libsqlite3), and a small reflection mapper of its own
// reads the attributes on the entity classes. Only the members the add-in calls.
//
// Behaviour:
// - Tables map public instance properties that have a getter and a setter and no [Ignore]; the column
//   name is [Column(name)] or the property name, the table name [Table(name)] or the class name.
// - CreateTable<T> is CREATE TABLE IF NOT EXISTS. Column types come from the .NET type (integer,
//   float, varchar, datetime).
// - Insert leaves an [AutoIncrement] primary key out and writes the new id back into the object.
// - Query<T> maps result columns to the mapped column names case-insensitively; extra columns are
//   ignored, NULL into a value type gives its default, numbers are converted, DateTime is parsed from
//   text.
// - DateTime is stored as text "yyyy-MM-dd HH:mm:ss" (so comparisons with datetime('now', ...) work);
//   the add-in always opens its connections with storeDateTimeAsTicks false.
// - SQL takes '?' placeholders bound to the args in order.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using Microsoft.Data.Sqlite;
using SQLite.Net.Attributes;
using SQLite.Net.Interop;

namespace SQLite.Net.Interop
{
    /// <summary>
    /// The platform layer the connection runs on.
    /// </summary>
    public interface ISQLitePlatform
    {
    }
}

namespace SQLite.Net.Platform.Win32
{
    /// <summary>
    /// The platform of the original Windows build; here any platform Microsoft.Data.Sqlite runs on.
    /// </summary>
    public class SQLitePlatformWin32 : ISQLitePlatform
    {
    }
}

namespace SQLite.Net.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public class TableAttribute : Attribute
    {
        public TableAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class ColumnAttribute : Attribute
    {
        public ColumnAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class AutoIncrementAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class UniqueAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class IgnoreAttribute : Attribute
    {
    }
}

namespace SQLite.Net
{
    /// <summary>
    /// A database path (DateTime values are stored as text, see above).
    /// </summary>
    public class SQLiteConnectionString
    {
        public SQLiteConnectionString(string databasePath, bool storeDateTimeAsTicks)
        {
            DatabasePath = databasePath;
        }

        public string DatabasePath { get; private set; }
    }

    /// <summary>
    /// An open connection to one database file. Not thread-safe: use one per thread (or
    /// SQLiteConnectionWithLock).
    /// </summary>
    public class SQLiteConnection : IDisposable
    {
        internal const string DateTimeFormat = "yyyy-MM-dd HH:mm:ss";

        private static readonly object initLock = new object();
        private static bool initialized;

        private readonly SqliteConnection connection;
        private SqliteTransaction transaction;
        private bool disposed;

        /// <summary>
        /// Opens (creating if needed) the database file. Throws if it cannot be opened.
        /// DateTime values are stored as text, whatever storeDateTimeAsTicks says.
        /// </summary>
        public SQLiteConnection(ISQLitePlatform platform, string databasePath, bool storeDateTimeAsTicks)
        {
            if (databasePath == null)
            {
                throw new ArgumentNullException("databasePath");
            }
            EnsureInitialized();

            SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder();
            // The Win32 platform takes Windows paths; where '/' separates folders, '\\' becomes '/'.
            builder.DataSource = System.IO.Path.DirectorySeparatorChar == '/' ? databasePath.Replace('\\', '/') : databasePath;
            builder.Mode = SqliteOpenMode.ReadWriteCreate;
            // Each SQLiteConnection opens and closes the file itself, as the original library does.
            builder.Pooling = false;
            connection = new SqliteConnection(builder.ToString());
            connection.Open();
        }

        /// <summary>
        /// Loads the native SQLite library once per process.
        /// </summary>
        private static void EnsureInitialized()
        {
            lock (initLock)
            {
                if (!initialized)
                {
                    SQLitePCL.Batteries_V2.Init();
                    initialized = true;
                }
            }
        }

        public void BeginTransaction()
        {
            CheckOpen();
            if (transaction != null)
            {
                throw new InvalidOperationException("A transaction is already open on this connection.");
            }
            transaction = connection.BeginTransaction();
        }

        public void Commit()
        {
            CheckOpen();
            if (transaction != null)
            {
                SqliteTransaction t = transaction;
                transaction = null;
                t.Commit();
                t.Dispose();
            }
        }

        private void Rollback()
        {
            if (transaction != null)
            {
                SqliteTransaction t = transaction;
                transaction = null;
                try
                {
                    t.Rollback();
                }
                finally
                {
                    t.Dispose();
                }
            }
        }

        /// <summary>
        /// Runs SQL that returns no rows; returns the number of rows inserted, changed or deleted.
        /// </summary>
        public int Execute(string query, params object[] args)
        {
            CheckOpen();
            using (SqliteCommand command = CreateCommand(query, args))
            {
                int changed = command.ExecuteNonQuery();
                return changed < 0 ? 0 : changed;
            }
        }

        /// <summary>
        /// Runs a query and maps each row to a new T.
        /// </summary>
        public List<T> Query<T>(string query, params object[] args) where T : class
        {
            CheckOpen();
            TableMapping mapping = TableMapping.Get(typeof(T));
            List<T> result = new List<T>();
            using (SqliteCommand command = CreateCommand(query, args))
            using (SqliteDataReader reader = command.ExecuteReader())
            {
                ColumnMapping[] columns = new ColumnMapping[reader.FieldCount];
                for (int i = 0; i < columns.Length; i++)
                {
                    columns[i] = mapping.FindColumn(reader.GetName(i));
                }
                while (reader.Read())
                {
                    T item = (T)Activator.CreateInstance(typeof(T), true);
                    for (int i = 0; i < columns.Length; i++)
                    {
                        if (columns[i] != null)
                        {
                            object raw = reader.IsDBNull(i) ? null : reader.GetValue(i);
                            columns[i].Property.SetValue(item, ValueConverter.FromDatabase(raw, columns[i].Property.PropertyType), null);
                        }
                    }
                    result.Add(item);
                }
            }
            return result;
        }

        /// <summary>
        /// Creates the table of T if it does not exist.
        /// </summary>
        public int CreateTable<T>()
        {
            CheckOpen();
            TableMapping mapping = TableMapping.Get(typeof(T));
            StringBuilder sb = new StringBuilder();
            sb.Append("CREATE TABLE IF NOT EXISTS ").Append(Quote(mapping.TableName)).Append(" (");
            for (int i = 0; i < mapping.Columns.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(", ");
                }
                sb.Append(ColumnDeclaration(mapping.Columns[i]));
            }
            sb.Append(")");
            return Execute(sb.ToString());
        }

        public int DropTable<T>()
        {
            CheckOpen();
            TableMapping mapping = TableMapping.Get(typeof(T));
            return Execute("DROP TABLE IF EXISTS " + Quote(mapping.TableName));
        }

        /// <summary>
        /// Inserts the object as a row of its table. An [AutoIncrement] primary key is left to the
        /// database and the new id is written back into the object. Returns the rows added (1).
        /// </summary>
        public int Insert(object obj)
        {
            CheckOpen();
            if (obj == null)
            {
                return 0;
            }
            TableMapping mapping = TableMapping.Get(obj.GetType());
            List<ColumnMapping> columns = new List<ColumnMapping>();
            foreach (ColumnMapping column in mapping.Columns)
            {
                if (!column.IsAutoIncrement)
                {
                    columns.Add(column);
                }
            }

            StringBuilder sb = new StringBuilder();
            sb.Append("INSERT INTO ").Append(Quote(mapping.TableName));
            if (columns.Count == 0)
            {
                sb.Append(" DEFAULT VALUES");
            }
            else
            {
                sb.Append(" (");
                for (int i = 0; i < columns.Count; i++)
                {
                    sb.Append(i > 0 ? ", " : "").Append(Quote(columns[i].Name));
                }
                sb.Append(") VALUES (");
                for (int i = 0; i < columns.Count; i++)
                {
                    sb.Append(i > 0 ? ", ?" : "?");
                }
                sb.Append(")");
            }
            object[] args = new object[columns.Count];
            for (int i = 0; i < columns.Count; i++)
            {
                args[i] = columns[i].Property.GetValue(obj, null);
            }
            int added = Execute(sb.ToString(), args);

            if (mapping.PrimaryKey != null && mapping.PrimaryKey.IsAutoIncrement)
            {
                using (SqliteCommand command = CreateCommand("SELECT last_insert_rowid()", null))
                {
                    object id = command.ExecuteScalar();
                    mapping.PrimaryKey.Property.SetValue(obj, ValueConverter.FromDatabase(id, mapping.PrimaryKey.Property.PropertyType), null);
                }
            }
            return added;
        }

        /// <summary>
        /// Inserts every object; with runInTransaction, all of them or none (unless a transaction is
        /// already open, which then takes them). Returns the rows added.
        /// </summary>
        public int InsertAll(IEnumerable objects, bool runInTransaction = true)
        {
            CheckOpen();
            if (objects == null)
            {
                return 0;
            }
            bool own = runInTransaction && transaction == null;
            if (own)
            {
                BeginTransaction();
            }
            try
            {
                int added = 0;
                foreach (object obj in objects)
                {
                    added += Insert(obj);
                }
                if (own)
                {
                    Commit();
                }
                return added;
            }
            catch
            {
                if (own)
                {
                    Rollback();
                }
                throw;
            }
        }

        /// <summary>
        /// Writes every mapped column of the row with the object's primary key. Returns the rows
        /// changed (0 when there is no such row).
        /// </summary>
        public int Update(object obj)
        {
            CheckOpen();
            if (obj == null)
            {
                return 0;
            }
            TableMapping mapping = TableMapping.Get(obj.GetType());
            ColumnMapping key = RequirePrimaryKey(mapping, "update");
            StringBuilder sb = new StringBuilder();
            List<object> args = new List<object>();
            sb.Append("UPDATE ").Append(Quote(mapping.TableName)).Append(" SET ");
            bool first = true;
            foreach (ColumnMapping column in mapping.Columns)
            {
                if (column == key)
                {
                    continue;
                }
                sb.Append(first ? "" : ", ").Append(Quote(column.Name)).Append(" = ?");
                args.Add(column.Property.GetValue(obj, null));
                first = false;
            }
            if (first)
            {
                return 0;
            }
            sb.Append(" WHERE ").Append(Quote(key.Name)).Append(" = ?");
            args.Add(key.Property.GetValue(obj, null));
            return Execute(sb.ToString(), args.ToArray());
        }

        /// <summary>
        /// Deletes the row with the object's primary key. Returns the rows deleted.
        /// </summary>
        public int Delete(object objectToDelete)
        {
            CheckOpen();
            if (objectToDelete == null)
            {
                return 0;
            }
            TableMapping mapping = TableMapping.Get(objectToDelete.GetType());
            ColumnMapping key = RequirePrimaryKey(mapping, "delete");
            return Execute("DELETE FROM " + Quote(mapping.TableName) + " WHERE " + Quote(key.Name) + " = ?", key.Property.GetValue(objectToDelete, null));
        }

        /// <summary>
        /// Deletes the row of T's table whose primary key equals primaryKey. Returns the rows deleted.
        /// </summary>
        public int Delete<T>(object primaryKey)
        {
            CheckOpen();
            TableMapping mapping = TableMapping.Get(typeof(T));
            ColumnMapping key = RequirePrimaryKey(mapping, "delete");
            return Execute("DELETE FROM " + Quote(mapping.TableName) + " WHERE " + Quote(key.Name) + " = ?", primaryKey);
        }

        /// <summary>
        /// Closes the connection; an open transaction is rolled back.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }
            disposed = true;
            if (disposing)
            {
                try
                {
                    Rollback();
                }
                finally
                {
                    connection.Dispose();
                }
            }
        }

        private void CheckOpen()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
        }

        private static ColumnMapping RequirePrimaryKey(TableMapping mapping, string action)
        {
            if (mapping.PrimaryKey == null)
            {
                throw new NotSupportedException("Cannot " + action + " " + mapping.TableName + ": it has no primary key.");
            }
            return mapping.PrimaryKey;
        }

        private static string ColumnDeclaration(ColumnMapping column)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(Quote(column.Name)).Append(' ').Append(SqlType(column.Property.PropertyType));
            if (column.IsPrimaryKey)
            {
                sb.Append(" PRIMARY KEY");
                if (column.IsAutoIncrement)
                {
                    sb.Append(" AUTOINCREMENT");
                }
                sb.Append(" NOT NULL");
            }
            else if (column.IsUnique)
            {
                sb.Append(" UNIQUE");
            }
            return sb.ToString();
        }

        private static string SqlType(Type type)
        {
            Type t = Nullable.GetUnderlyingType(type) ?? type;
            if (t == typeof(int) || t == typeof(long))
            {
                return "integer";
            }
            if (t == typeof(double))
            {
                return "float";
            }
            if (t == typeof(DateTime))
            {
                return "datetime";
            }
            return "varchar";
        }

        private static string Quote(string identifier)
        {
            return "\"" + identifier.Replace("\"", "\"\"") + "\"";
        }

        private SqliteCommand CreateCommand(string query, object[] args)
        {
            if (query == null)
            {
                throw new ArgumentNullException("query");
            }
            SqliteCommand command = connection.CreateCommand();
            command.Transaction = transaction;
            int count = args == null ? 0 : args.Length;
            command.CommandText = Placeholders.Rewrite(query, count);
            for (int i = 0; i < count; i++)
            {
                command.Parameters.AddWithValue(Placeholders.Name(i + 1), ValueConverter.ToDatabase(args[i]));
            }
            return command;
        }
    }

    /// <summary>
    /// The connection that SQLiteAsyncConnection's factory makes.
    /// </summary>
    public class SQLiteConnectionWithLock : SQLiteConnection
    {
        public SQLiteConnectionWithLock(ISQLitePlatform sqlitePlatform, SQLiteConnectionString connectionString)
            : base(sqlitePlatform, connectionString.DatabasePath, false)
        {
        }
    }

    /// <summary>
    /// One mapped property.
    /// </summary>
    internal class ColumnMapping
    {
        public PropertyInfo Property;
        public string Name;
        public bool IsPrimaryKey;
        public bool IsAutoIncrement;
        public bool IsUnique;
    }

    /// <summary>
    /// The table and columns of an entity class, read from its attributes once per type.
    /// </summary>
    internal class TableMapping
    {
        private static readonly ConcurrentDictionary<Type, TableMapping> cache = new ConcurrentDictionary<Type, TableMapping>();

        private readonly Dictionary<string, ColumnMapping> byName = new Dictionary<string, ColumnMapping>(StringComparer.OrdinalIgnoreCase);

        public string TableName;
        public List<ColumnMapping> Columns = new List<ColumnMapping>();
        public ColumnMapping PrimaryKey;

        public static TableMapping Get(Type type)
        {
            return cache.GetOrAdd(type, t => new TableMapping(t));
        }

        private TableMapping(Type type)
        {
            TableAttribute table = (TableAttribute)Attribute.GetCustomAttribute(type, typeof(TableAttribute), true);
            TableName = table != null && !string.IsNullOrEmpty(table.Name) ? table.Name : type.Name;

            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!property.CanRead || !property.CanWrite || property.GetIndexParameters().Length > 0
                    || property.GetGetMethod() == null || property.GetSetMethod() == null
                    || Attribute.IsDefined(property, typeof(IgnoreAttribute), true))
                {
                    continue;
                }
                ColumnAttribute column = (ColumnAttribute)Attribute.GetCustomAttribute(property, typeof(ColumnAttribute), true);
                ColumnMapping mapping = new ColumnMapping();
                mapping.Property = property;
                mapping.Name = column != null && !string.IsNullOrEmpty(column.Name) ? column.Name : property.Name;
                mapping.IsPrimaryKey = Attribute.IsDefined(property, typeof(PrimaryKeyAttribute), true);
                mapping.IsAutoIncrement = mapping.IsPrimaryKey && Attribute.IsDefined(property, typeof(AutoIncrementAttribute), true);
                mapping.IsUnique = Attribute.IsDefined(property, typeof(UniqueAttribute), true);
                if (byName.ContainsKey(mapping.Name))
                {
                    // A property hiding an inherited one of the same column: the first (most derived) wins.
                    continue;
                }
                if (mapping.IsPrimaryKey && PrimaryKey == null)
                {
                    PrimaryKey = mapping;
                }
                else
                {
                    mapping.IsPrimaryKey = false;
                    mapping.IsAutoIncrement = false;
                }
                Columns.Add(mapping);
                byName[mapping.Name] = mapping;
            }
        }

        public ColumnMapping FindColumn(string name)
        {
            ColumnMapping column;
            return name != null && byName.TryGetValue(name, out column) ? column : null;
        }
    }

    /// <summary>
    /// Conversions between .NET values and what SQLite stores.
    /// </summary>
    internal static class ValueConverter
    {
        private static readonly string[] dateFormats =
        {
            SQLiteConnection.DateTimeFormat,
            "yyyy-MM-dd HH:mm:ss.FFFFFFF",
            "yyyy-MM-ddTHH:mm:ss",
            "yyyy-MM-ddTHH:mm:ss.FFFFFFF",
            "yyyy-MM-dd HH:mm",
            "yyyy-MM-ddTHH:mm",
            "yyyy-MM-dd"
        };

        public static object ToDatabase(object value)
        {
            if (value == null)
            {
                return DBNull.Value;
            }
            if (value is DateTime)
            {
                return ((DateTime)value).ToString(SQLiteConnection.DateTimeFormat, CultureInfo.InvariantCulture);
            }
            return value;
        }

        /// <summary>
        /// raw is null (for NULL), long, double or string.
        /// </summary>
        public static object FromDatabase(object raw, Type targetType)
        {
            Type underlying = Nullable.GetUnderlyingType(targetType);
            bool nullable = underlying != null || !targetType.IsValueType;
            Type t = underlying ?? targetType;
            if (raw == null || raw is DBNull)
            {
                return nullable ? null : Activator.CreateInstance(targetType);
            }
            if (t.IsInstanceOfType(raw))
            {
                return raw;
            }
            if (t == typeof(string))
            {
                return Convert.ToString(raw, CultureInfo.InvariantCulture);
            }
            if (t == typeof(DateTime) && raw is string)
            {
                return ParseDate(((string)raw).Trim());
            }
            if (IsInteger(t) && raw is double)
            {
                // SQLite's integer division and arithmetic may give a real for an integer column.
                return Convert.ChangeType(Math.Truncate((double)raw), t, CultureInfo.InvariantCulture);
            }
            if (IsInteger(t) && raw is string)
            {
                double number = double.Parse((string)raw, NumberStyles.Float, CultureInfo.InvariantCulture);
                return Convert.ChangeType(Math.Truncate(number), t, CultureInfo.InvariantCulture);
            }
            return Convert.ChangeType(raw, t, CultureInfo.InvariantCulture);
        }

        private static bool IsInteger(Type t)
        {
            return t == typeof(int) || t == typeof(long);
        }

        private static DateTime ParseDate(string text)
        {
            DateTime date;
            if (DateTime.TryParseExact(text, dateFormats, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out date))
            {
                return date;
            }
            return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces);
        }
    }

    /// <summary>
    /// Turns '?' placeholders into named parameters (@p1, @p2, ...) that Microsoft.Data.Sqlite binds,
    /// leaving string literals, quoted identifiers and comments alone.
    /// </summary>
    internal static class Placeholders
    {
        public static string Name(int position)
        {
            return "@p" + position.ToString(CultureInfo.InvariantCulture);
        }

        public static string Rewrite(string sql, int argumentCount)
        {
            if (sql.IndexOf('?') < 0)
            {
                return sql;
            }
            StringBuilder sb = new StringBuilder(sql.Length + 16);
            int next = 0;
            int i = 0;
            while (i < sql.Length)
            {
                char c = sql[i];
                if (c == '\'' || c == '"' || c == '`' || c == '[')
                {
                    char close = c == '[' ? ']' : c;
                    int end = i + 1;
                    while (end < sql.Length)
                    {
                        if (sql[end] == close)
                        {
                            if (close != ']' && end + 1 < sql.Length && sql[end + 1] == close)
                            {
                                end += 2;
                                continue;
                            }
                            break;
                        }
                        end++;
                    }
                    end = Math.Min(end, sql.Length - 1);
                    sb.Append(sql, i, end - i + 1);
                    i = end + 1;
                }
                else if (c == '-' && i + 1 < sql.Length && sql[i + 1] == '-')
                {
                    int end = sql.IndexOf('\n', i);
                    end = end < 0 ? sql.Length : end;
                    sb.Append(sql, i, end - i);
                    i = end;
                }
                else if (c == '/' && i + 1 < sql.Length && sql[i + 1] == '*')
                {
                    int end = sql.IndexOf("*/", i + 2, StringComparison.Ordinal);
                    end = end < 0 ? sql.Length : end + 2;
                    sb.Append(sql, i, end - i);
                    i = end;
                }
                else if (c == '?')
                {
                    if (++next > argumentCount)
                    {
                        throw new ArgumentException("The SQL has more '?' placeholders than arguments: " + sql);
                    }
                    sb.Append(Name(next));
                    i++;
                }
                else
                {
                    sb.Append(c);
                    i++;
                }
            }
            return sb.ToString();
        }
    }
}

namespace SQLite.Net.Async
{
    /// <summary>
    /// Keeps the factory of the connection it will use. The add-in only constructs it.
    /// </summary>
    public class SQLiteAsyncConnection
    {
        private readonly Func<SQLiteConnectionWithLock> connectionFactory;

        public SQLiteAsyncConnection(Func<SQLiteConnectionWithLock> sqliteConnectionFunc)
        {
            if (sqliteConnectionFunc == null)
            {
                throw new ArgumentNullException("sqliteConnectionFunc");
            }
            connectionFactory = sqliteConnectionFunc;
        }
    }
}
