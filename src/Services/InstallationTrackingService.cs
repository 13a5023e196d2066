/*
 * Reports this installation to the licensing server: machine fingerprint, machine name, program
 * version, the signed-in user's name and the business profile. Failures are thrown to the caller,
 * which ignores them.
 */
using System.Net.Http;
using System.Text;
using System.Text.Json;
using DalriZo.Common;
using DalriZo.Models;

namespace DalriZo.Services
{
    public static class InstallationTrackingService
    {
        /// <summary>Posts this installation to the licensing server's track-installation.php.</summary>
        public static async Task SyncAsync(User user)
        {
            string json = JsonSerializer.Serialize(new
            {
                machineId = LicenseService.GetMachineFingerprint(),
                machineName = Environment.MachineName,
                version = ApplicationInfo.Version,
                username = user.Username,
                businessName = user.BusinessName,
                phoneNumber = user.PhoneNumber,
                businessLocation = user.BusinessLocation
            });

            using var content = new StringContent(json, Encoding.UTF8, "application/json");
            using var response = await ServerSettings.Http.PostAsync(ServerSettings.LicensingBaseUrl + "track-installation.php", content);
            response.EnsureSuccessStatusCode();
        }
    }
}
