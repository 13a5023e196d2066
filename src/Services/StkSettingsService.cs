/*
 * Keeps a single row of push-payment settings in the StkSettings table; StkService reads from
 * these settings its credentials, store number, short code and callback address. GetSettings maps
 * the first row by column position and returns null when there is none. IsConfigured is true only
 * for a stored row with IsEnabled set. SaveSettings deletes every row and inserts the given
 * values, so there is never more than one row, and the Id of the object passed in is not written.
 */
using Microsoft.Data.Sqlite;
using DalriZo.Data;

namespace DalriZo.Services
{
    public class StkSettings
    {
        public int Id { get; set; }

        public string ConsumerKey { get; set; } = "";

        public string ConsumerSecret { get; set; } = "";

        /// <summary>
        /// StkService sends this as PartyB in the push request.
        /// </summary>
        public string ShortCode { get; set; } = "";

        public string PassKey { get; set; } = "";

        public string CallbackUrl { get; set; } = "";

        /// <summary>
        /// StkService sends this as BusinessShortCode and joins it with PassKey and the timestamp
        /// to form the request password.
        /// </summary>
        public string StoreNumber { get; set; } = "";

        /// <summary>
        /// Defaults to TILL; it is stored and read back, but StkService does not use it.
        /// </summary>
        public string Mode { get; set; } = "TILL";

        public bool IsEnabled { get; set; }
    }

    public static class StkSettingsService
    {
        public static StkSettings GetSettings()
        {
            using var conn = Database.GetConnection();

            var cmd = conn.CreateCommand();
            cmd.CommandText =
                "SELECT * FROM StkSettings LIMIT 1";

            using var reader = cmd.ExecuteReader();

            // Ordinals 0 to 8 assume the columns Id, ConsumerKey, ConsumerSecret, ShortCode,
            // PassKey, CallbackUrl, StoreNumber, Mode, IsEnabled in that order, because SELECT *
            // is read by position.
            if (reader.Read())
            {
                return new StkSettings
                {
                    Id = reader.GetInt32(0),
                    ConsumerKey = reader.GetString(1),
                    ConsumerSecret = reader.GetString(2),
                    ShortCode = reader.GetString(3),
                    PassKey = reader.GetString(4),
                    CallbackUrl = reader.GetString(5),
                    StoreNumber = reader.GetString(6),
                    Mode = reader.GetString(7),
                    IsEnabled = reader.GetInt32(8) == 1
                };
            }

            return null;
        }

        public static bool IsConfigured()
        {
            var settings = GetSettings();
            return settings != null && settings.IsEnabled;
        }

        public static void SaveSettings(StkSettings settings)
        {
            using var conn = Database.GetConnection();

            var deleteCmd = conn.CreateCommand();
            // The delete and insert are separate statements with no transaction, so if the insert
            // throws, the table stays empty and IsConfigured then reports false.
            deleteCmd.CommandText = "DELETE FROM StkSettings";
            deleteCmd.ExecuteNonQuery();

            var cmd = conn.CreateCommand();
            cmd.CommandText = @"
    INSERT INTO StkSettings 
    (ConsumerKey, ConsumerSecret, ShortCode, PassKey, CallbackUrl, StoreNumber, Mode, IsEnabled)
    VALUES (@ConsumerKey, @ConsumerSecret, @ShortCode, @PassKey, @CallbackUrl, @StoreNumber, @Mode, @IsEnabled)
";

            cmd.Parameters.AddWithValue(
                "@ConsumerKey",
                settings.ConsumerKey);

            cmd.Parameters.AddWithValue(
                "@ConsumerSecret",
                settings.ConsumerSecret);

            cmd.Parameters.AddWithValue(
                "@ShortCode",
                settings.ShortCode);

            cmd.Parameters.AddWithValue(
                "@PassKey",
                settings.PassKey);

            cmd.Parameters.AddWithValue(
                "@CallbackUrl",
                settings.CallbackUrl);

            cmd.Parameters.AddWithValue(
                "@StoreNumber",
                settings.StoreNumber);

            cmd.Parameters.AddWithValue(
                "@Mode",
                settings.Mode);

            // Stored as 1 or 0, matching the == 1 test in GetSettings.
            cmd.Parameters.AddWithValue(
                "@IsEnabled",
                settings.IsEnabled ? 1 : 0);

            cmd.ExecuteNonQuery();
        }
    }
}
