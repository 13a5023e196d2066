/*
 * The licence stays in force against the licensing stand-in, which refuses every payment and has no
 * licence for any machine; the update check compares the manifest's version with this one; the
 * installation report reaches the licensing server. No test writes a licence that validates.
 */
using DalriZo.Forms;
using DalriZo.Models;
using DalriZo.Services;

namespace DalriZo.Tests
{
    /// <summary>
    /// Each test starts its own licensing and update servers through StandIn and points
    /// ServerSettings at them. Dispose puts back whatever licence was saved before the test began.
    /// </summary>
    public sealed class LicensingTests : IDisposable
    {
        private readonly StandIn _licensing = new("licensing_server.py");
        private readonly StandIn _updates = new("update_server.py", dataOption: "--dir");
        /// <summary>
        /// Read once at construction, before any test saves a licence, so Dispose can restore it
        /// afterwards.
        /// </summary>
        private readonly string? _savedLicense = LicenseService.GetSavedLicense();

        public LicensingTests()
        {
            // ServerSettings is set through its type, so every service that reads these URLs
            // during the test reaches the local servers.
            ServerSettings.LicensingBaseUrl = _licensing.Url + "/pos_api/";
            ServerSettings.UpdateManifestUrl = _updates.Url + "/manifest.json";
        }

        public void Dispose()
        {
            LicenseService.SaveLicense(_savedLicense);
            _licensing.Dispose();
            _updates.Dispose();
        }

        [Fact]
        public void Subscription_payment_is_refused_and_restore_finds_no_licence()
        {
            using var form = new SubscriptionForm();
            form.Show();
            form.Controls.Find("txtBusinessName", true)[0].Text = "Test Shop";
            form.Controls.Find("txtPhone", true)[0].Text = "0700000000";
            var status = form.Controls.Find("lblStatus", true)[0];
            // The pay result arrives later than the click, so the click runs inside
            // TestThreadContext and RunUntil waits for the refusal text.
            TestThreadContext.Use(context =>
            {
                ((Button)form.Controls.Find("btnPay", true)[0]).PerformClick();
                context.RunUntil(() => status.Text == "Failed to send STK.");
            });
            Assert.Equal("Failed to send STK.", status.Text);

            ((Button)form.Controls.Find("btnRestore", true)[0]).PerformClick();
            Assert.Equal("No valid license found. Please make payment.", status.Text);
            Assert.False(LicenseService.ValidateFullLicense(out _));
        }

        [Fact]
        public void Forged_licence_for_this_machine_does_not_validate_or_unlock_a_feature()
        {
            // Builds a base64 payload for this machine's fingerprint that expires a year from
            // today.
            string payload = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(
                $"{{\"machineId\":\"{LicenseService.GetMachineFingerprint()}\",\"expires\":\"{DateTime.Today.AddYears(1):yyyy-MM-dd}\"}}"));
            // The payload is joined to a signature part by a dot.
            string forged = payload + "." + Convert.ToBase64String(new byte[256]);
            LicenseService.SaveLicense(forged);

            // A sync against a server with no licence for this machine must leave the saved
            // licence exactly as it was.
            LicenseService.TrySyncFromServer();

            Assert.Equal(forged, LicenseService.GetSavedLicense());
            Assert.False(LicenseService.ValidateFullLicense(out _));
            // Demo features stay locked because the licence does not validate.
            Assert.False(DemoFeatureService.IsAllowed(DemoFeature.PdfExport));

            using var button = new Button { Text = "Export" };
            DemoFeatureService.ApplyLockIndicator(button, DemoFeature.PdfExport);
            // The lock indicator greys the button text but leaves the button enabled.
            Assert.Equal(System.Drawing.Color.Gray, button.ForeColor);
            Assert.True(button.Enabled);
        }

        [Fact]
        public void Offline_sync_changes_nothing_and_restore_reports_no_internet()
        {
            LicenseService.SaveLicense("saved");
            // Nothing listens on port 1, so the connection is refused as when offline.
            ServerSettings.LicensingBaseUrl = "http://127.0.0.1:1/pos_api/";

            LicenseService.TrySyncFromServer();

            Assert.Equal("saved", LicenseService.GetSavedLicense());
            // With the server unreachable, auto-activation must report NoInternet rather than a
            // general failure.
            Assert.Equal(LicenseAutoService.ActivationResult.NoInternet, LicenseAutoService.TryAutoActivateDetailed());
        }

        [Theory]
        [InlineData("15.7.0", true)]
        [InlineData("15.6.0", false)]
        public async Task Update_check_reports_only_a_newer_version(string latest, bool expected)
        {
            // The expected results place this build's version between 15.6.0 and 15.7.0, so only
            // 15.7.0 counts as an update.
            File.WriteAllText(Path.Combine(_updates.DataDir, "manifest.json"), $"{{\"version\":\"{latest}\",\"url\":\"DalriZoSetup.exe\"}}");

            Assert.Equal(expected, await UpdateService.CheckForUpdates(silent: true));
        }

        [Fact]
        public async Task Installation_is_reported_to_the_licensing_server()
        {
            await InstallationTrackingService.SyncAsync(new User { Username = "cashier1", BusinessName = "Test Shop" });

            // The report is read from tracking.jsonl in the licensing server's data directory. It
            // must carry the username and this machine's fingerprint.
            string report = File.ReadAllText(Path.Combine(_licensing.DataDir, "tracking.jsonl"));
            Assert.Contains("\"username\": \"cashier1\"", report);
            Assert.Contains(LicenseService.GetMachineFingerprint(), report);
        }
    }
}
