/*
 * Keeps this machine's licence in a file in the program's data folder (the database does not exist
 * yet when the licence is checked). A licence is "payload.signature": the Base64 of a JSON object
 * {"machineId","expires"} and the Base64 of its RSA-SHA256 signature by the licensing server. It is
 * valid only when the signature verifies with the licensing server's public key, the machine id is
 * this machine's fingerprint and the expiry date has not passed. TrySyncFromServer asks the licensing
 * server about this machine and stores a renewed licence or a revocation; offline it changes nothing.
 */
using System.Globalization;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using DalriZo.Data;
using Microsoft.Win32;

namespace DalriZo.Services
{
    public static class LicenseService
    {
        /// <summary>
        /// The licensing server's RSA public key (XML) that licences are verified with. It is a
        /// constant, not a setting, so that no setting can pass the licence. That key is the licensing
        /// server's and is not part of this source, so it is empty here and no licence validates.
        /// </summary>
        private const string LicensePublicKey = "";

        /// <summary>The licence file, beside the database in the program's data folder.</summary>
        private static string LicensePath =>
            Path.Combine(Path.GetDirectoryName(DatabaseInitializer.DatabasePath)!, "license.dat");

        /// <summary>
        /// Returns a SHA-256 hex digest of the machine name and the operating system's machine id
        /// (MachineGuid on Windows, /etc/machine-id elsewhere), so it stays the same for this machine.
        /// </summary>
        public static string GetMachineFingerprint()
        {
            string id = Environment.MachineName;

            try
            {
                id += "|" + (File.Exists("/etc/machine-id")
                    ? File.ReadAllText("/etc/machine-id").Trim()
                    : RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64)
                        .OpenSubKey(@"SOFTWARE\Microsoft\Cryptography")?.GetValue("MachineGuid") as string);
            }
            catch
            {
                // The machine name alone still identifies the machine.
            }

            using var sha = SHA256.Create();
            return Convert.ToHexString(sha.ComputeHash(Encoding.UTF8.GetBytes(id)));
        }

        /// <summary>Writes the licence to the licence file; null writes an empty file.</summary>
        public static void SaveLicense(string? license)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(LicensePath)!);
            File.WriteAllText(LicensePath, license ?? "");
        }

        /// <summary>Returns the saved licence, or null when none has been saved.</summary>
        public static string? GetSavedLicense()
        {
            return File.Exists(LicensePath) ? File.ReadAllText(LicensePath).Trim() : null;
        }

        /// <summary>
        /// True only for a saved licence that the licensing server issued for this machine and that
        /// has not expired; daysLeft counts the days to its expiry.
        /// </summary>
        public static bool ValidateFullLicense(out int daysLeft)
        {
            return IsValid(GetSavedLicense(), out daysLeft);
        }

        /// <summary>Checks a licence string by the rules of ValidateFullLicense.</summary>
        internal static bool IsValid(string? license, out int daysLeft)
        {
            daysLeft = 0;

            try
            {
                string[] parts = (license ?? "").Split('.');

                if (parts.Length != 2 || string.IsNullOrWhiteSpace(LicensePublicKey))
                    return false;

                byte[] payload = Convert.FromBase64String(parts[0]);

                using var rsa = RSA.Create();
                rsa.FromXmlString(LicensePublicKey);

                if (!rsa.VerifyData(payload, Convert.FromBase64String(parts[1]), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1))
                    return false;

                using var doc = JsonDocument.Parse(payload);
                var root = doc.RootElement;

                if (root.GetProperty("machineId").GetString() != GetMachineFingerprint())
                    return false;

                DateTime expires = DateTime.Parse(root.GetProperty("expires").GetString()!, CultureInfo.InvariantCulture);
                daysLeft = (expires.Date - DateTime.Today).Days;

                return daysLeft >= 0;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Posts this machine's fingerprint to the licensing server's license-status.php and returns
        /// its reply {"status":"active"|"revoked"|"none","license":...}. A network failure or
        /// timeout throws HttpRequestException or TaskCanceledException; any other error reply
        /// throws InvalidOperationException.
        /// </summary>
        internal static JsonElement QueryServer()
        {
            string json = JsonSerializer.Serialize(new { machineId = GetMachineFingerprint() });

            // Run on the thread pool, so waiting here cannot deadlock the UI thread.
            return Task.Run(async () =>
            {
                using var content = new StringContent(json, Encoding.UTF8, "application/json");
                using var response = await ServerSettings.Http.PostAsync(ServerSettings.LicensingBaseUrl + "license-status.php", content);

                if (!response.IsSuccessStatusCode)
                    throw new InvalidOperationException($"The licensing server answered {(int)response.StatusCode}.");

                using var doc = JsonDocument.Parse(await response.Content.ReadAsStringAsync());
                return doc.RootElement.Clone();
            }).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Asks the licensing server about this machine's licence and stores its answer: a renewed
        /// licence that validates replaces the saved one, and a revocation replaces it with the word
        /// "revoked", which never validates. Offline or failing, it changes nothing and never throws.
        /// </summary>
        public static void TrySyncFromServer()
        {
            try
            {
                var reply = QueryServer();
                string? status = reply.GetProperty("status").GetString();

                if (status == "revoked")
                {
                    SaveLicense("revoked");
                }
                else if (status == "active")
                {
                    string? license = reply.GetProperty("license").GetString();

                    if (IsValid(license, out _))
                        SaveLicense(license);
                }
            }
            catch
            {
                // Offline or a bad reply: the saved licence stays as it is.
            }
        }
    }
}
