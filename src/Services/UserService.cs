/*
 * Updates user accounts in the Users table.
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
    }
}
