/*
 * Keeps a single row of SMS gateway settings in the SmsSettings table and maps it to and from
 * SmsSettings. GetSettings reads the first row by column position and returns null when the table
 * is empty. IsConfigured builds on it and reports true only when a row exists and its IsEnabled
 * flag is set. SaveSettings replaces the whole table with one new row and does not write the Id of
 * the object passed in.
 */
using Microsoft.Data.Sqlite;
using DalriZo.Data;

namespace DalriZo.Services
{
    public class SmsSettings
    {
        public int Id { get; set; }

        public string ApiUrl { get; set; } = "";

        /// <summary>
        /// Defaults to POST for a new object; GetSettings overwrites it with the stored value.
        /// </summary>
        public string HttpMethod { get; set; } = "POST";

        public string UserId { get; set; } = "";

        public string Password { get; set; } = "";

        public string SenderId { get; set; } = "";

        public bool IsEnabled { get; set; }
    }

    public static class SmsSettingsService
    {
        public static SmsSettings GetSettings()
        {
            using var conn = Database.GetConnection();

            var cmd = conn.CreateCommand();
            cmd.CommandText = "SELECT * FROM SmsSettings LIMIT 1";

            using var reader = cmd.ExecuteReader();

            // The ordinals assume the columns Id, ApiUrl, HttpMethod, UserId, Password, SenderId,
            // IsEnabled in that order, because SELECT * is read by position.
            if (reader.Read())
            {
                return new SmsSettings
                {
                    Id = reader.GetInt32(0),
                    ApiUrl = reader.GetString(1),
                    HttpMethod = reader.GetString(2),
                    UserId = reader.GetString(3),
                    Password = reader.GetString(4),
                    SenderId = reader.GetString(5),
                    IsEnabled = reader.GetInt32(6) == 1
                };
            }

            // An empty table yields null, so callers other than IsConfigured must check for null
            // before reading fields.
            return null;
        }

        public static bool IsConfigured()
        {
            var settings = GetSettings();
            return settings != null && settings.IsEnabled;
        }
        public static void SaveSettings(SmsSettings settings)
        {
            using var conn = Database.GetConnection();

            // Clearing the table first keeps at most one row; the delete and insert share no
            // transaction, so an insert that throws leaves the table empty and GetSettings then
            // returns null.
            var deleteCmd = conn.CreateCommand();
            deleteCmd.CommandText = "DELETE FROM SmsSettings";
            deleteCmd.ExecuteNonQuery();

            var cmd = conn.CreateCommand();
            cmd.CommandText = @"
                INSERT INTO SmsSettings 
                (ApiUrl, HttpMethod, UserId, Password, SenderId, IsEnabled)
                VALUES (@ApiUrl, @HttpMethod, @UserId, @Password, @SenderId, @IsEnabled)
            ";

            cmd.Parameters.AddWithValue("@ApiUrl", settings.ApiUrl);
            cmd.Parameters.AddWithValue("@HttpMethod", settings.HttpMethod);
            cmd.Parameters.AddWithValue("@UserId", settings.UserId);
            cmd.Parameters.AddWithValue("@Password", settings.Password);
            cmd.Parameters.AddWithValue("@SenderId", settings.SenderId);
            // IsEnabled is stored as 1 or 0, matching the == 1 test in GetSettings.
            cmd.Parameters.AddWithValue("@IsEnabled", settings.IsEnabled ? 1 : 0);

            cmd.ExecuteNonQuery();
        }
    }
}
