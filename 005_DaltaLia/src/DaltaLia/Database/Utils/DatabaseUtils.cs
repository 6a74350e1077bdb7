/*
 * Keeps one lazily built instance that wraps the database file in a Database and creates the
 * schema on first access. createDataBase reads CurrentInstance again while it runs. Because the
 * static field is set before createDataBase is called, that inner read returns the same instance
 * instead of building another one. Each Connection read opens a new connection that the caller
 * must dispose. createDataBase creates the tables, the MessageStatus table and the view inside one
 * transaction and swallows any failure.
 */
using SQLite.Net;
using SQLite.Net.Async;
using SQLite.Net.Interop;
using SQLite.Net.Platform.Win32;
using DaltaLia.Database.Entity;
using DaltaLia.Database.Utils;
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace DaltaLia.Database.Utils
{
    /// <summary>
    /// Owns the database file location and hands out connections. The file is p1excel.db in the
    /// user's ApplicationData folder, under "DraroDor Excel".
    /// </summary>
    public class DatabaseUtils
    {
        private String dbPath = null;
        private readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private IDatabase _database;
        private static DatabaseUtils _DatabaseUtils;
        private DatabaseUtils()
        {

            // getUserPath already ends with a backslash, so the file name can be appended
            // directly.
            dbPath = getUserPath() + "p1excel.db";
            _database = new Database(dbPath);
       
        } 
        /// <summary>
        /// Creates the folder if it is missing, then returns it with a trailing backslash.
        /// </summary>
        private String getUserPath()
        {
            var path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\DraroDor Excel";
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            return path + "\\";
        }
        /// <summary>
        /// Returns the folder of the executing assembly by cutting the path at its last separator.
        /// For "C:\a\b.dll" the backslash is at index 4, so the result is "C:\a". If the path has
        /// neither separator, i stays -1 and Substring throws.
        /// </summary>
        private String getPath()
        {
            string codebase = Assembly.GetExecutingAssembly().Location;
            var i = codebase.LastIndexOf(@"\");
            var k = codebase.LastIndexOf("/");
            // The forward slash wins when there is no backslash or when it comes later in the
            // path, so paths with mixed separators still cut at the final one.
            if (i == -1 || k > i)
            {
                i = k;

            }

            return codebase.Substring(0, i);
        }
        public static DatabaseUtils CurrentInstance
        {
            get
            {
                // Assigning the field before calling createDataBase is what stops its nested
                // CurrentInstance reads from recursing.
                if (_DatabaseUtils == null)
                {
                    _DatabaseUtils = new DatabaseUtils();
                    _DatabaseUtils.createDataBase();
                    
                }
                return _DatabaseUtils;
            }
        }
        public IDatabase getDatabase()
        {
            return _database;
        }
        /// <summary>
        /// Each read opens a fresh connection, or yields null when opening failed. Whoever reads it
        /// owns it and must dispose it.
        /// </summary>
        public SQLiteConnection Connection
        {
            get
            {
                var connection = _database.GetConnection();
                return connection;
            }
        }
        /// <summary>
        /// Each read builds a new async connection. Nothing here caches or disposes it.
        /// </summary>
        public SQLiteAsyncConnection GetAsyncConnection
        {
            get
            {
                return _database.GetAsyncConnection();
            }
        }
        /// <summary>
        /// The first block only opens and closes a connection, and any failure there is ignored.
        /// The schema work then runs in one transaction on a second connection.
        /// </summary>
        public virtual void createDataBase()
        {
            try
            {
                var conn = DatabaseUtils.CurrentInstance.Connection;
                conn.Dispose();

            }

            catch
            {

            }
            // If Connection returned null, using accepts it, and the NullReferenceException from
            // BeginTransaction is caught below.
            using (var conn = DatabaseUtils.CurrentInstance.Connection)
            {
                try
                {
                    conn.BeginTransaction();
                    // CreateTable builds each mapped table only when it is missing, so repeated
                    // start-ups leave existing data alone.
                    conn.CreateTable<P1Account>();
                    conn.CreateTable<P1ServiceGlobal>();
                    conn.CreateTable<P1Template>();
                    conn.CreateTable<P1Message>();
                    // MessageStatus is created from raw SQL, which gives it a foreign key to
                    // Message with ON DELETE CASCADE. It must come after Message.
                    createMessageStatus(conn);
                    // The view joins Message and MessageStatus, so it is created only after both
                    // exist.
                    createView(conn);

                    conn.Commit();
                    return;

                }
                catch (Exception ex)
                {
                    // Returning without Commit leaves the transaction uncommitted when the
                    // connection is disposed, and no error is reported to the caller.
                    return;

                }
            }
        }
        /// <summary>
        /// IF NOT EXISTS makes repeat calls harmless. Any SQL error is swallowed, so a failure here
        /// does not stop the surrounding transaction.
        /// </summary>
        public void createMessageStatus(SQLiteConnection connection)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("CREATE TABLE IF NOT EXISTS MessageStatus ( ");
                sb.Append("row_id integer NOT NULL PRIMARY KEY AUTOINCREMENT,  ");
                sb.Append("account_row_id integer,  ");
                sb.Append("message_row_id integer,  ");
                sb.Append("remote_contact_id integer,  ");
                sb.Append("remote_message_id varchar(140),  ");
                sb.Append("address varchar(140),  ");
                sb.Append("first_name varchar(140),  ");
                sb.Append("second_name varchar(140),  ");
                sb.Append("address_type varchar(140),  ");
                sb.Append("read integer,  ");
                sb.Append("acked integer,  ");
                sb.Append("status integer,  ");
                sb.Append("status_description varchar(140),  ");
                // A row that is inserted without a value starts at one attempt. The retry rule in
                // SetMessageStaus (< 2) and the pick-up rule in GetUnsentMessages (< 3) count from
                // this value.
                sb.Append("delivery_attempts integer  DEFAULT 1,  ");
                sb.Append("created datetime,  ");
                sb.Append("updated datetime, ");
                sb.Append("CONSTRAINT [MessageStatusConstraint] FOREIGN KEY ([message_row_id]) REFERENCES [Message] ([row_id]) ON DELETE CASCADE);");
                connection.Execute(sb.ToString());

            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Produces one row per status row. The left join keeps messages with no status rows, with
        /// null status columns. MessageStatus.row_id is aliased to status_row_id because Message.*
        /// already supplies a row_id.
        /// </summary>
        public void createView(SQLiteConnection connection)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("CREATE  VIEW  IF NOT EXISTS MessageView AS  ");
                sb.Append("Select ");
                sb.Append("Message.*, ");
                sb.Append("MessageStatus.row_id as status_row_id, ");
                sb.Append("MessageStatus.address as destination_address, ");
                sb.Append("MessageStatus.delivery_attempts as delivery_attempts, ");
                sb.Append("MessageStatus.status ");
                sb.Append("From Message  ");
                sb.Append("Left Join MessageStatus ON Message.row_id = MessageStatus.message_row_id;");
                connection.Execute(sb.ToString());

            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Drops the tables through their mapped types, with no transaction and no error handling,
        /// so an exception leaves the remaining tables in place. MessageView is not dropped.
        /// </summary>
        public void dropDataBase()
        {
            using (var conn = CurrentInstance.Connection)
            {
                conn.DropTable<P1Account>();
                conn.DropTable<P1Message>();
                conn.DropTable<P1MessageStatus>();
                conn.DropTable<P1ServiceGlobal>();
                conn.DropTable<P1Template>();

            }
        }
    }
}
