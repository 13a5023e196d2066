/*
 * Test support: one fresh database per test. The program keeps its database at a fixed path, so
 * the tests run one at a time and each starts from a newly created, empty database.
 */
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
    }
}
