using DalriZo.Data;
using Dapper;

namespace DalriZo.Tests
{
    public class SmokeTests : DatabaseTest
    {
        [Fact]
        public void Database_is_created()
        {
            using var c = Database.GetConnection();
            Assert.Equal(0, c.ExecuteScalar<int>("SELECT COUNT(*) FROM Users"));
        }
    }
}
