/*
 * The first-run screen, shown when no licence has been saved: it names the product and says that
 * activation follows. Proceed sets ProceedClicked and closes; closing it any other way leaves
 * ProceedClicked false, which ends the start.
 */
using DalriZo.Common;

namespace DalriZo.Forms
{
    public class WelcomeForm : Form
    {
        private Label lblMessage;
        private Button btnProceed;
        private Button btnExit;

        /// <summary>True only when the user pressed Proceed.</summary>
        public bool ProceedClicked { get; private set; }

        public WelcomeForm()
        {
            InitializeComponent();
        }

        private void btnProceed_Click(object? sender, EventArgs e)
        {
            ProceedClicked = true;
            Close();
        }

        private void btnExit_Click(object? sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            DialogLayout.Frame(this, "Welcome to " + ApplicationInfo.ProductName, 480, 280);
            StartPosition = FormStartPosition.CenterScreen;

            lblMessage = new Label
            {
                Location = new Point(DialogLayout.Left, 72),
                Size = new Size(432, 130),
                Text = $"Thank you for choosing {ApplicationInfo.ProductName} ({ApplicationInfo.VersionDisplay}) " +
                       $"by {ApplicationInfo.Company}.\n\n" +
                       "This copy has not been activated on this computer yet. Press Proceed to activate " +
                       "it or to restore a licence you already bought; the activation screen opens next."
            };
            Controls.Add(lblMessage);

            btnProceed = DialogLayout.Button(this, "Proceed", 346, 222, true, btnProceed_Click);
            btnExit = DialogLayout.Button(this, "Exit", 226, 222, false, btnExit_Click);
            DialogLayout.Header(this, "Welcome to " + ApplicationInfo.ProductName);
            AcceptButton = btnProceed;
            CancelButton = btnExit;
            ResumeLayout(false);
        }
    }
}
