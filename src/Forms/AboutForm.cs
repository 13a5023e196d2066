/*
 * Shows what ApplicationInfo says about the program (title, version, release date, company,
 * contacts and copyright) and the state of this computer's licence from LicenseService.
 */
using DalriZo.Common;
using DalriZo.Services;
using DalriZo.UI;

namespace DalriZo.Forms
{
    public class AboutForm : Form
    {
        private Label lblDetails;
        private Label lblLicense;
        private Button btnClose;

        public AboutForm()
        {
            InitializeComponent();
            lblLicense.Text = LicenseStatus();
        }

        /// <summary>The licence line: days left for a valid licence, otherwise that none is valid.</summary>
        private static string LicenseStatus()
        {
            string machine = "Machine ID: " + LicenseService.GetMachineFingerprint();

            return LicenseService.ValidateFullLicense(out int daysLeft)
                ? $"Licence: active, {daysLeft} day(s) left\n{machine}"
                : $"Licence: not activated or expired\n{machine}";
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            DialogLayout.Frame(this, ApplicationInfo.AboutTitle, 500, 360);

            lblDetails = new Label
            {
                Location = new Point(DialogLayout.Left, 70),
                Size = new Size(452, 170),
                Text = $"{ApplicationInfo.ProductName}\n{ApplicationInfo.VersionDisplay}\n" +
                       $"Released: {ApplicationInfo.ReleaseDate}\n\n" +
                       $"{ApplicationInfo.Company} (developer: {ApplicationInfo.Developer})\n" +
                       $"Website: {ApplicationInfo.Website}\n" +
                       $"Support: {ApplicationInfo.SupportEmail}, {ApplicationInfo.SupportPhone}\n\n" +
                       ApplicationInfo.Copyright
            };
            lblLicense = new Label
            {
                Location = new Point(DialogLayout.Left, 246),
                Size = new Size(452, 52),
                ForeColor = UiTheme.PrimaryDark
            };
            Controls.Add(lblDetails);
            Controls.Add(lblLicense);

            btnClose = DialogLayout.Button(this, "Close", 366, 308, true, (_, _) => Close());
            DialogLayout.Header(this, ApplicationInfo.AboutTitle);
            AcceptButton = btnClose;
            CancelButton = btnClose;
            ResumeLayout(false);
        }
    }
}
