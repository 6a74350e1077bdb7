/*
 * Supplies synchronous and asynchronous SQLite connections.
 */
using SQLite.Net;
using SQLite.Net.Async;

namespace DaltaLia.Database.Utils
{
    public interface IDatabase
    {
        SQLiteConnection GetConnection();
        SQLiteAsyncConnection GetAsyncConnection();
    }
}
