/*
 * Holds the addresses of the outside servers (licensing, update manifest, M-Pesa), read once from
 * App.config's appSettings. They are not kept in the database because the licence is checked
 * before the database exists. The properties are settable so that a test can point them at the
 * stand-ins in stubs/. Also holds the one HttpClient that the licence, tracking and update services share.
 */
using System.Configuration;
using System.Net.Http;

namespace DalriZo.Services
{
    internal static class ServerSettings
    {
        /// <summary>Base address of the licensing server, ending in a slash.</summary>
        public static string LicensingBaseUrl { get; set; } = ConfigurationManager.AppSettings["LicensingBaseUrl"] ?? "";

        /// <summary>Address of the update manifest.</summary>
        public static string UpdateManifestUrl { get; set; } = ConfigurationManager.AppSettings["UpdateManifestUrl"] ?? "";

        /// <summary>Base address of the M-Pesa Daraja API, without a trailing slash.</summary>
        public static string MpesaBaseUrl { get; set; } = ConfigurationManager.AppSettings["MpesaBaseUrl"] ?? "";

        /// <summary>
        /// Shared client with a short timeout, because the licence calls block the UI thread.
        /// </summary>
        public static readonly HttpClient Http = new() { Timeout = TimeSpan.FromSeconds(15) };
    }
}
