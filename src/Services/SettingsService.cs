/*
 * Stores string settings as key and value rows in the Settings table, read with Get and written
 * with Set.
 */
using Dapper;
using DalriZo.Data;

namespace DalriZo.Services
{
    public static class SettingsService
    {
        public static string Get(string key)
        {
            using var conn = Database.GetConnection();

            const string sql = "SELECT Value FROM Settings WHERE Key = @Key";

            var value = conn.QuerySingleOrDefault<string>(sql, new { Key = key });

            // A missing key and a stored NULL both come back as an empty string, so callers cannot
            // tell either apart from an empty value.
            return value ?? string.Empty;
        }

        public static void Set(string key, string value)
        {
            using var conn = Database.GetConnection();

            // The upsert relies on Key having a unique constraint: an existing key has its value
            // replaced, and a new key is inserted.
            const string sql = @"
                INSERT INTO Settings (Key, Value)
                VALUES (@Key, @Value)
                ON CONFLICT(Key)
                DO UPDATE SET Value = excluded.Value;
            ";

            conn.Execute(sql, new
            {
                Key = key,
                Value = value
            });
        }
    }
}
