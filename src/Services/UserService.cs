/*
 * Updates user accounts in the Users table: the business profile, and for UsersForm the list of
 * users, their role, their active flag and their password (hashed as AuthService hashes it).
 */
using Dapper;
using DalriZo.Data;
using DalriZo.Models;

namespace DalriZo.Services
{
    public static class UserService
    {
        /// <summary>
        /// Saves the business name, phone and location of a user and marks the profile complete,
        /// in the table and on the object. Throws when any of the three is blank.
        /// </summary>
        public static void UpdateBusinessProfile(User user, string businessName, string phoneNumber, string businessLocation)
        {
            if (string.IsNullOrWhiteSpace(businessName) ||
                string.IsNullOrWhiteSpace(phoneNumber) ||
                string.IsNullOrWhiteSpace(businessLocation))
            {
                throw new InvalidOperationException("Business name, phone number and location are all required.");
            }

            using var connection = Database.GetConnection();

            connection.Execute(
                @"UPDATE Users
                  SET BusinessName = @BusinessName, PhoneNumber = @PhoneNumber,
                      BusinessLocation = @BusinessLocation, BusinessProfileCompleted = 1
                  WHERE Id = @Id",
                new
                {
                    BusinessName = businessName.Trim(),
                    PhoneNumber = phoneNumber.Trim(),
                    BusinessLocation = businessLocation.Trim(),
                    user.Id
                });

            user.BusinessName = businessName.Trim();
            user.PhoneNumber = phoneNumber.Trim();
            user.BusinessLocation = businessLocation.Trim();
            user.BusinessProfileCompleted = true;
        }

        /// <summary>Every user, ordered by user name.</summary>
        public static List<User> GetAllUsers()
        {
            using var connection = Database.GetConnection();

            return connection.Query<User>("SELECT * FROM Users ORDER BY Username").ToList();
        }

        /// <summary>Sets the role of a user ("Admin" or "Cashier").</summary>
        public static void SetRole(int userId, string role)
        {
            using var connection = Database.GetConnection();

            connection.Execute("UPDATE Users SET Role = @Role WHERE Id = @Id", new { Role = role, Id = userId });
        }

        /// <summary>Enables or disables a user; a disabled user cannot sign in.</summary>
        public static void SetActive(int userId, bool isActive)
        {
            using var connection = Database.GetConnection();

            connection.Execute("UPDATE Users SET IsActive = @IsActive WHERE Id = @Id", new { IsActive = isActive, Id = userId });
        }

        /// <summary>Replaces a user's password, stored hashed as AuthService stores it.</summary>
        public static void ResetPassword(int userId, string password)
        {
            using var connection = Database.GetConnection();

            connection.Execute(
                "UPDATE Users SET Password = @Password WHERE Id = @Id",
                new { Password = DatabaseInitializer.HashPassword(password), Id = userId });
        }
    }
}
