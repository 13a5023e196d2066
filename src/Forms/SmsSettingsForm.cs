/*
 * Lets the user enter SMS gateway details, send a test message through them, and save them only
 * after a test succeeds. The test handler sends the inputs as form fields, either as a POST body
 * or as a GET query string, and treats the reply as success only when it contains a JSON success
 * status. The shared _testSuccessful flag links the two buttons: a passing test sets it, a failing
 * one or an edit of a setting clears it, and save refuses to run until it is set.
 */
using System.Net.Http;
using DalriZo.Forms;
using DalriZo.Services;

namespace DalriZo.Forms
{
    public partial class SmsSettingsForm : Form
    {
        /// <summary>
        /// Written by btnTest_Click and cleared by an edit of a setting; btnSave_Click reads it as
        /// the gate for saving.
        /// </summary>
        private bool _testSuccessful = false;

        public SmsSettingsForm()
        {
            InitializeComponent();

            cmbMethod.Items.Add("POST");
            cmbMethod.Items.Add("GET");
            // Index 0 makes POST the default, and the handler sends GET for any method text other
            // than exactly POST.
            cmbMethod.SelectedIndex = 0;
            txtPassword.UseSystemPasswordChar = true;

            // Settings edited after a test are untested again.
            foreach (Control setting in new Control[] { txtApiUrl, cmbMethod, txtUserId, txtPassword, txtSenderId })
            {
                setting.TextChanged += (s, e) => _testSuccessful = false;
            }
        }

        private async void btnTest_Click(object sender, EventArgs e)
        {
            try
            {
                // Disabling the button stops a second test from starting during the await; finally
                // restores it on every path, including the early return.
                btnTest.Enabled = false;
                btnTest.Text = "Testing...";

                string apiUrl = txtApiUrl.Text.Trim();
                string method = cmbMethod.Text;
                string userId = txtUserId.Text.Trim();
                string password = txtPassword.Text.Trim();
                string senderId = txtSenderId.Text.Trim();
                string phone = txtTestPhone.Text.Trim().TrimStart('+');

                // Adds the 254 prefix: 0712345678 becomes 254712345678, 712345678 becomes
                // 254712345678, and a number already starting with 254 (or +254) or an empty one
                // is left unchanged.
                if (phone.StartsWith("0"))
                {
                    phone = "254" + phone.Substring(1);
                }
                else if (phone.Length > 0 && !phone.StartsWith("254"))
                {
                    phone = "254" + phone;
                }

                string message = txtTestMessage.Text.Trim();

                if (string.IsNullOrWhiteSpace(apiUrl) ||
                    string.IsNullOrWhiteSpace(userId) ||
                    string.IsNullOrWhiteSpace(password) ||
                    string.IsNullOrWhiteSpace(senderId) ||
                    string.IsNullOrWhiteSpace(phone) ||
                    string.IsNullOrWhiteSpace(message))
                {
                    CustomMessageBox.ShowBox(
                        "Required Information Missing",
                        "Please complete all SMS configuration and test fields before sending a test SMS.",
                        CustomMessageType.Warning);
                    return;
                }

                using var client = new HttpClient();

                // The output value of json is what the success check below relies on.
                var formValues = new Dictionary<string, string>
        {
            { "userid", userId },
            { "password", password },
            { "senderid", senderId },
            { "mobile", phone },
            { "msg", message },
            { "msgType", "text" },
            { "sendMethod", "quick" },
            { "output", "json" }
        };

                HttpResponseMessage response;

                if (method == "POST")
                {
                    var content = new FormUrlEncodedContent(formValues);
                    response = await client.PostAsync(apiUrl, content);
                }
                else
                {
                    // FormUrlEncodedContent is used here only to URL-encode the same fields into a
                    // query string, so GET and POST send identical parameters.
                    var query = await new FormUrlEncodedContent(formValues).ReadAsStringAsync();
                    response = await client.GetAsync($"{apiUrl}?{query}");
                }

                string result = await response.Content.ReadAsStringAsync();

                // A plain substring test: any other reply body, including an HTTP error page,
                // counts as a failure and is shown in full.
                if (result.Contains("\"status\":\"success\""))
                {
                    CustomMessageBox.ShowBox(
                        "Test SMS Sent",
                        "The test SMS was sent successfully. Please check the test phone to confirm it was received.",
                        CustomMessageType.Success);

                    _testSuccessful = true;
                }
                else
                {
                    CustomMessageBox.ShowBox(
                        "Test SMS Failed",
                        $"The SMS gateway returned an error while sending the test message.\n\nResponse:\n{result}",
                        CustomMessageType.Error);

                    _testSuccessful = false;
                }
            }
            catch (Exception ex)
            {
                CustomMessageBox.ShowBox(
                    "SMS Test Failed",
                    $"An unexpected error occurred while testing the SMS configuration.\n\n{ex.Message}",
                    CustomMessageType.Error);

                _testSuccessful = false;
            }
            finally
            {
                btnTest.Enabled = true;
                btnTest.Text = "Send Test SMS";
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            if (!_testSuccessful)
            {
                CustomMessageBox.ShowBox(
                    "SMS Test Required",
                    "Please send a successful test SMS before saving the SMS configuration.",
                    CustomMessageType.Warning);
                return;
            }

            // The saved values are read again from the fields rather than taken from the test, and
            // IsEnabled is always set to true.
            var settings = new SmsSettings
            {
                ApiUrl = txtApiUrl.Text.Trim(),
                HttpMethod = cmbMethod.Text,
                UserId = txtUserId.Text.Trim(),
                Password = txtPassword.Text.Trim(),
                SenderId = txtSenderId.Text.Trim(),
                IsEnabled = true
            };

            SmsSettingsService.SaveSettings(settings);

            CustomMessageBox.ShowBox(
                "Settings Saved",
                "The SMS settings have been saved successfully.",
                CustomMessageType.Success);

            this.Close();
        }
    }
}
