/*
 * Test support: one fresh database per test. The program keeps its database at a fixed path, so
 * the tests run one at a time and each starts from a newly created, empty database; Scalar reads it.
 */
using Dapper;
using DalriZo.Data;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DalriZo.Tests
{
    public abstract class DatabaseTest
    {
        /// <summary>Deletes the database and creates it anew, as the program's first start does.</summary>
        protected DatabaseTest()
        {
            Microsoft.Data.Sqlite.SqliteConnection.ClearAllPools();
            File.Delete(DatabaseInitializer.DatabasePath);
            DatabaseInitializer.Initialize();
        }

        /// <summary>Reads one number from the database.</summary>
        protected static int Scalar(string sql)
        {
            using var conn = Database.GetConnection();
            return conn.ExecuteScalar<int>(sql);
        }
    }
}
