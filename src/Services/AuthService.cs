/*
 * Signs users in and registers them against the Users table. Passwords are stored as
 * DatabaseInitializer.HashPassword computes them (SHA-256 as upper-case hex), and a disabled
 * account cannot sign in.
 */
using Dapper;
using DalriZo.Data;
using DalriZo.Models;
using Microsoft.Data.Sqlite;

namespace DalriZo.Services
{
    public static class AuthService
    {
        /// <summary>True once any user has been registered.</summary>
        public static bool HasAnyUser()
        {
            using var connection = Database.GetConnection();

            return connection.ExecuteScalar<int>("SELECT COUNT(*) FROM Users") > 0;
        }

        /// <summary>
        /// The active user with this name and password, or null when the name is unknown, the
        /// password is wrong or the account is disabled.
        /// </summary>
        public static User? Login(string username, string password)
        {
            using var connection = Database.GetConnection();

            var user = connection.QueryFirstOrDefault<User>(
                "SELECT * FROM Users WHERE Username = @Username AND IsActive = 1",
                new { Username = username.Trim() });

            return user != null &&
                   string.Equals(user.Password, DatabaseInitializer.HashPassword(password), StringComparison.OrdinalIgnoreCase)
                ? user
                : null;
        }

        /// <summary>
        /// Saves a new active user with the hashed password and returns its id; throws when the
        /// user name is taken.
        /// </summary>
        public static int Register(User user, string password)
        {
            using var connection = Database.GetConnection();

            try
            {
                user.Id = connection.ExecuteScalar<int>(
                    @"INSERT INTO Users (Username, Password, Role, IsActive, BusinessName, BusinessLocation,
                                         PhoneNumber, CreatedAt, BusinessProfileCompleted)
                      VALUES (@Username, @Password, @Role, 1, @BusinessName, @BusinessLocation,
                              @PhoneNumber, @CreatedAt, @BusinessProfileCompleted);
                      SELECT last_insert_rowid();",
                    new
                    {
                        Username = user.Username.Trim(),
                        Password = DatabaseInitializer.HashPassword(password),
                        user.Role,
                        user.BusinessName,
                        user.BusinessLocation,
                        user.PhoneNumber,
                        CreatedAt = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                        user.BusinessProfileCompleted
                    });
            }
            catch (SqliteException ex) when (ex.SqliteErrorCode == SQLitePCL.raw.SQLITE_CONSTRAINT)
            {
                throw new InvalidOperationException("This user name is already taken.");
            }

            return user.Id;
        }
    }
}
