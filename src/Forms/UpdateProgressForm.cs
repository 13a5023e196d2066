/*
 * Shows a small fixed dialog with a status line, a progress bar and a percentage label. Either
 * update method can be called from any thread, and each applies its change on the UI thread.
 */
using System;
using System.Windows.Forms;

namespace DalriZo.Forms
{
    public class UpdateProgressForm : Form
    {
        private System.ComponentModel.IContainer? components = null;
        private Label lblStatus = null!;
        private ProgressBar progressBar = null!;
        private Label lblPercent = null!;

        public UpdateProgressForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Invoke blocks the caller until the update runs. The value is clamped to the bar's
        /// default 0–100 range, so 130 shows as 100% and -5 as 0%, because an out-of-range
        /// ProgressBar.Value throws.
        /// </summary>
        public void UpdateProgress(int percent)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => UpdateProgress(percent)));
                return;
            }

            if (percent < 0)
            {
                percent = 0;
            }

            if (percent > 100)
            {
                percent = 100;
            }

            progressBar.Value = percent;
            lblPercent.Text = percent + "%";
        }

        public void UpdateStatus(string text)
        {
            if (InvokeRequired)
            {
                Invoke(new Action(() => UpdateStatus(text)));
                return;
            }

            lblStatus.Text = text;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            lblStatus = new Label();
            progressBar = new ProgressBar();
            lblPercent = new Label();
            SuspendLayout();

            lblStatus.Dock = DockStyle.Top;
            lblStatus.Location = new System.Drawing.Point(0, 0);
            lblStatus.Name = "lblStatus";
            lblStatus.Size = new System.Drawing.Size(400, 40);
            lblStatus.TabIndex = 2;
            lblStatus.Text = "Downloading update...";
            lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

            progressBar.Dock = DockStyle.Top;
            progressBar.Location = new System.Drawing.Point(0, 40);
            progressBar.Name = "progressBar";
            progressBar.Size = new System.Drawing.Size(400, 30);
            progressBar.TabIndex = 1;

            lblPercent.Dock = DockStyle.Top;
            lblPercent.Location = new System.Drawing.Point(0, 70);
            lblPercent.Name = "lblPercent";
            lblPercent.Size = new System.Drawing.Size(400, 30);
            lblPercent.TabIndex = 0;
            lblPercent.Text = "0%";
            lblPercent.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

            BackColor = System.Drawing.Color.White;
            ClientSize = new System.Drawing.Size(400, 120);
            Controls.Add(lblPercent);
            Controls.Add(progressBar);
            Controls.Add(lblStatus);

            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "UpdateProgressForm";
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Updating DalriZo";

            ResumeLayout(false);
        }
    }
}
