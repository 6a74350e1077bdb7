/*
 * Opens connections to one SQLite file on the Win32 platform. GetConnection builds a new
 * synchronous connection on each call and returns null if opening throws, while GetAsyncConnection
 * wraps a factory that opens a locked connection to the same path.
 */
using SQLite.Net;
using SQLite.Net.Async;
using SQLite.Net.Interop;
using SQLite.Net.Platform.Win32;

namespace DaltaLia.Database.Utils
{
    public class Database : IDatabase
    {
        private string databasePath;
        /// <summary>
        /// Never assigned here, so it stays false, the same value the async connection string is
        /// given.
        /// </summary>
        private bool storeDateTimeAsTicks;
        public Database(string databasePath)
        {
            this.databasePath = databasePath;
        }

        public SQLiteConnection GetConnection()
        {
            var platform = new SQLitePlatformWin32();
            SQLiteConnection connection = null;
            try
            {
                connection = new SQLiteConnection(platform, databasePath, storeDateTimeAsTicks);
                return connection;

            }
            catch
            {
                return null;

            }
        }
        public SQLiteAsyncConnection GetAsyncConnection()
        {
            var platform = new SQLitePlatformWin32();
            return new SQLiteAsyncConnection(() => new SQLiteConnectionWithLock(platform, new SQLiteConnectionString(databasePath, false)));
        }
    }
}
