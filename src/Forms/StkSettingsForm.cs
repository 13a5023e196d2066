/*
 * Edits the M-PESA STK push settings through StkSettingsService: consumer key and secret, short
 * code, pass key, callback URL, store number, mode and whether pushes are enabled. It opens with
 * the stored settings; enabled settings need every field but the callback URL, which StkService
 * fills in when blank.
 */
using DalriZo.Services;

namespace DalriZo.Forms
{
    public class StkSettingsForm : Form
    {
        private TextBox txtConsumerKey;
        private TextBox txtConsumerSecret;
        private TextBox txtShortCode;
        private TextBox txtPassKey;
        private TextBox txtCallbackUrl;
        private TextBox txtStoreNumber;
        private ComboBox cmbMode;
        private CheckBox chkEnabled;
        private Button btnSave;
        private Button btnCancel;

        public StkSettingsForm()
        {
            // This builds the controls, including the Mode items TILL and PAYBILL, before the
            // stored settings fill them.
            InitializeComponent();

            // When no settings are stored, a new StkSettings supplies the starting values.
            var settings = StkSettingsService.GetSettings() ?? new StkSettings();
            txtConsumerKey.Text = settings.ConsumerKey;
            txtConsumerSecret.Text = settings.ConsumerSecret;
            txtShortCode.Text = settings.ShortCode;
            txtPassKey.Text = settings.PassKey;
            txtCallbackUrl.Text = settings.CallbackUrl;
            txtStoreNumber.Text = settings.StoreNumber;
            // A stored mode that is neither of the two items, such as a blank one, shows as TILL,
            // so a mode is always selected and the save can cast it to string.
            cmbMode.SelectedItem = cmbMode.Items.Contains(settings.Mode) ? settings.Mode : "TILL";
            chkEnabled.Checked = settings.IsEnabled;
        }

        private void btnSave_Click(object? sender, EventArgs e)
        {
            // Fields are required only when STK push is enabled, so a disabled configuration may
            // be saved partly blank. FirstOrDefault picks the first blank box in this order, so
            // focus goes to the topmost empty field.
            if (chkEnabled.Checked &&
                new[] { txtConsumerKey, txtConsumerSecret, txtShortCode, txtPassKey, txtStoreNumber }
                    .FirstOrDefault(box => string.IsNullOrWhiteSpace(box.Text)) is TextBox empty)
            {
                CustomMessageBox.ShowBox("Settings Incomplete", "Every field except the callback URL is needed to enable STK push.", CustomMessageType.Warning);
                empty.Focus();
                return;
            }

            // Every text value is trimmed before it is stored.
            StkSettingsService.SaveSettings(new StkSettings
            {
                ConsumerKey = txtConsumerKey.Text.Trim(),
                ConsumerSecret = txtConsumerSecret.Text.Trim(),
                ShortCode = txtShortCode.Text.Trim(),
                PassKey = txtPassKey.Text.Trim(),
                CallbackUrl = txtCallbackUrl.Text.Trim(),
                StoreNumber = txtStoreNumber.Text.Trim(),
                Mode = (string)cmbMode.SelectedItem,
                IsEnabled = chkEnabled.Checked
            });

            CustomMessageBox.ShowBox("Settings Saved", "The M-PESA STK push settings have been saved.", CustomMessageType.Success);
            // OK tells the caller that the settings were saved.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            DialogLayout.Frame(this, "M-PESA STK Push Settings", 500, 470);

            txtConsumerKey = new TextBox();
            txtConsumerSecret = new TextBox { UseSystemPasswordChar = true };
            txtShortCode = new TextBox();
            txtPassKey = new TextBox { UseSystemPasswordChar = true };
            txtCallbackUrl = new TextBox();
            txtStoreNumber = new TextBox();
            cmbMode = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            cmbMode.Items.AddRange(new object[] { "TILL", "PAYBILL" });
            chkEnabled = new CheckBox { Text = "Enable STK push at checkout", AutoSize = true };

            int top = DialogLayout.Field(this, 70, "Consumer Key", txtConsumerKey, 280);
            top = DialogLayout.Field(this, top, "Consumer Secret", txtConsumerSecret, 280);
            top = DialogLayout.Field(this, top, "Short Code", txtShortCode, 280);
            top = DialogLayout.Field(this, top, "Pass Key", txtPassKey, 280);
            top = DialogLayout.Field(this, top, "Callback URL", txtCallbackUrl, 280);
            top = DialogLayout.Field(this, top, "Store Number", txtStoreNumber, 280);
            top = DialogLayout.Field(this, top, "Mode", cmbMode, 120);
            chkEnabled.Location = new Point(DialogLayout.InputLeft, top);
            Controls.Add(chkEnabled);

            btnSave = DialogLayout.Button(this, "Save", 366, 414, true, btnSave_Click);
            btnCancel = DialogLayout.Button(this, "Cancel", 246, 414, false, (_, _) => Close());
            btnCancel.DialogResult = DialogResult.Cancel;
            DialogLayout.Header(this, "M-PESA STK Push Settings", 46);
            AcceptButton = btnSave;
            CancelButton = btnCancel;
            ResumeLayout(false);
        }
    }
}
