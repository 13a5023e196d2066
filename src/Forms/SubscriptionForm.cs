/*
 * Collects a business name and phone number and posts them, with this machine's fingerprint, to
 * the licensing server to start a phone payment prompt. The timer then polls the server every
 * three seconds until it reports the payment as paid or sixty seconds pass. The timer starts only
 * after the first request succeeds, so polling never runs without a prompt having been sent. The
 * machine id is read once at construction and is the key shared by both requests. A restore path
 * skips payment and maps the auto-activation result to a status message.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Windows.Forms;
using DalriZo.Services;

namespace DalriZo.Forms;

public partial class SubscriptionForm : Form
{
    private static string BaseUrl => ServerSettings.LicensingBaseUrl;
    /// <summary>
    /// One static HttpClient is shared by every instance of this form, so each payment attempt
    /// reuses it instead of creating a client per request.
    /// </summary>
    private static readonly HttpClient client = new HttpClient();
    private string _machineId;
    /// <summary>
    /// Set only when the payment request succeeds; the tick handler measures its sixty-second
    /// window from this moment.
    /// </summary>
    private DateTime _startTime;

    public SubscriptionForm()
    {
        InitializeComponent();
        _machineId = LicenseService.GetMachineFingerprint();
    }

    private async void btnPay_Click(object sender, EventArgs e)
    {
        string phone = txtPhone.Text.Trim();

        if (string.IsNullOrWhiteSpace(txtBusinessName.Text.Trim()))
        {
            CustomMessageBox.ShowBox("Business Name Required", "Please enter the business name before continuing.", CustomMessageType.Warning);
            return;
        }

        // phone was trimmed above, so an entry of only spaces is rejected here.
        if (string.IsNullOrWhiteSpace(phone))
        {
            CustomMessageBox.ShowBox("Phone Number Required", "Please enter the phone number before continuing.", CustomMessageType.Warning);
            return;
        }

        try
        {
            lblStatus.Text = "Sending STK push...";
            // The button stays disabled until the request fails, throws, or polling times out, so
            // a second prompt cannot be sent while one is pending.
            btnPay.Enabled = false;

            var json = JsonSerializer.Serialize(new
            {
                machineId = _machineId,
                phone = phone,
                businessName = txtBusinessName.Text.Trim(),
                deviceName = System.Environment.MachineName
            });

            var content = new StringContent(json, Encoding.UTF8, "application/json");
            var response = await client.PostAsync(BaseUrl + "initiate-payment.php", content);

            var result = await response.Content.ReadAsStringAsync();

            if (!response.IsSuccessStatusCode)
            {
                lblStatus.Text = "Failed to send STK.";
                btnPay.Enabled = true;
                return;
            }

            lblStatus.Text = "STK sent. Check your phone...";
            _startTime = DateTime.Now;
            // At a 3000 ms interval, about twenty checks run before the timeout; for example, a
            // tick 61 seconds after this point stops the timer instead of polling.
            timerCheck.Start();
        }
        catch
        {
            lblStatus.Text = "Error sending STK.";
            btnPay.Enabled = true;
        }
    }

    private void btnRestore_Click(object sender, EventArgs e)
    {
        lblStatus.Text = "Checking license...";

        // Success, NoInternet and NoLicense each get their own message; any other result falls
        // through to the generic error at the end.
        var result = LicenseAutoService.TryAutoActivateDetailed();

        if (result == LicenseAutoService.ActivationResult.Success)
        {
            lblStatus.Text = "License restored successfully!";
            CustomMessageBox.ShowBox("License Restored", "Your license has been restored successfully.", CustomMessageType.Success);
            DialogResult = DialogResult.OK;
            Close();

            return;
        }

        if (result == LicenseAutoService.ActivationResult.NoInternet)
        {
            lblStatus.Text = "No internet connection. Please connect and try again.";

            return;
        }

        if (result == LicenseAutoService.ActivationResult.NoLicense)
        {
            lblStatus.Text = "No valid license found. Please make payment.";

            return;
        }

        lblStatus.Text = "Error checking license. Try again.";
    }

    private async void timerCheck_Tick(object? sender, EventArgs e)
    {
        try
        {
            // 60 second timeout
            if ((DateTime.Now - _startTime).TotalSeconds > 60)
            {
                timerCheck.Stop();
                lblStatus.Text = "Payment timeout. Please try again.";
                btnPay.Enabled = true;
                return;
            }

            lblStatus.Text = "Waiting for payment...";

            var json = JsonSerializer.Serialize(new { machineId = _machineId });
            var content = new StringContent(json, Encoding.UTF8, "application/json");
            var response = await client.PostAsync(BaseUrl + "check-payment.php", content);
            var result = await response.Content.ReadAsStringAsync();

            // A non-success response is ignored, so the next tick retries until the timeout.
            if (!response.IsSuccessStatusCode)
            {
                return;
            }

            // The body must be a JSON object with a string status, and a paid reply must also
            // carry a string license; if either is absent, GetProperty throws and the catch leaves
            // the timer running.
            using var doc = JsonDocument.Parse(result);
            var root = doc.RootElement;
            var status = root.GetProperty("status").GetString();

            if (status == "paid")
            {
                // The timer is stopped before saving, so no later tick polls again once the
                // licence is stored.
                timerCheck.Stop();
                var license = root.GetProperty("license").GetString();
                LicenseService.SaveLicense(license);
                lblStatus.Text = "Payment successful! Activating...";
                CustomMessageBox.ShowBox("Activation Successful", "Payment received and Your license has been activated successfully.", CustomMessageType.Success);
                DialogResult = DialogResult.OK;
                Close();
            }
            else if (status == "pending")
            {
            }
            else if (status == "failed")
            {
                lblStatus.Text = "Processing payment... please wait.";
            }
        }
        catch
        {
        }
    }
}
