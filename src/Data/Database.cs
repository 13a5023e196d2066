/*
 * Hands out connections to the program's SQLite database. Each call opens a new connection on
 * DatabaseInitializer.DatabasePath; the caller disposes it.
 */
using Microsoft.Data.Sqlite;

namespace DalriZo.Data
{
    public static class Database
    {
        /// <summary>Returns an open connection to the database.</summary>
        public static SqliteConnection GetConnection()
        {
            var connection = new SqliteConnection($"Data Source={DatabaseInitializer.DatabasePath}");
            connection.Open();
            return connection;
        }
    }
}
