using System.Drawing;
using System.Windows.Forms;

namespace DalriZo.Forms;

partial class SubscriptionForm
{
    private System.ComponentModel.IContainer components = null;

    private System.Windows.Forms.Label lblTitle;
    private System.Windows.Forms.TextBox txtPhone;
    private System.Windows.Forms.TextBox txtBusinessName;
    private System.Windows.Forms.Button btnPay;
    private System.Windows.Forms.Button btnRestore;
    private System.Windows.Forms.Label lblStatus;
    private System.Windows.Forms.Timer timerCheck;

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    // <summary>
    // Required method for Designer support - do not modify
    // the contents of this method with the code editor.
    // </summary>
    private void InitializeComponent()
    {
            components = new System.ComponentModel.Container();
            lblTitle = new Label();
            txtPhone = new TextBox();
            txtBusinessName = new TextBox();
            btnPay = new Button();
            lblStatus = new Label();
            timerCheck = new System.Windows.Forms.Timer(components);
            label1 = new Label();
            pictureBox1 = new PictureBox();
            label2 = new Label();
            btnRestore = new Button();
            label3 = new Label();
            label4 = new Label();
            label5 = new Label();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).BeginInit();
            SuspendLayout();
            // 
            // lblTitle
            // 
            lblTitle.AutoSize = true;
            lblTitle.Font = new Font("Segoe UI", 14F, FontStyle.Bold);
            lblTitle.Location = new Point(64, 9);
            lblTitle.Name = "lblTitle";
            lblTitle.Size = new Size(250, 25);
            lblTitle.TabIndex = 0;
            lblTitle.Text = "Purchase or Renew License";
            lblTitle.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // txtPhone
            // 
            txtPhone.Location = new Point(76, 245);
            txtPhone.Name = "txtPhone";
            txtPhone.PlaceholderText = "07XXXXXXXX";
            txtPhone.Size = new Size(220, 23);
            txtPhone.TabIndex = 1;
            txtPhone.TextAlign = HorizontalAlignment.Center;
            // 
            // txtBusinessName
            // 
            txtBusinessName.Location = new Point(76, 213);
            txtBusinessName.Name = "txtBusinessName";
            txtBusinessName.PlaceholderText = "Business Name";
            txtBusinessName.Size = new Size(220, 23);
            txtBusinessName.TabIndex = 0;
            txtBusinessName.TextAlign = HorizontalAlignment.Center;
            // 
            // btnPay
            // 
            btnPay.BackColor = Color.MediumSeaGreen;
            btnPay.Font = new Font("Swis721 Hv BT", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            btnPay.Location = new Point(76, 330);
            btnPay.Name = "btnPay";
            btnPay.Size = new Size(220, 38);
            btnPay.TabIndex = 2;
            btnPay.Text = "PAY NOW";
            btnPay.UseVisualStyleBackColor = false;
            btnPay.Click += btnPay_Click;
            // 
            // lblStatus
            // 
            lblStatus.BackColor = Color.Plum;
            lblStatus.Location = new Point(37, 278);
            lblStatus.Name = "lblStatus";
            lblStatus.Size = new Size(300, 40);
            lblStatus.TabIndex = 3;
            lblStatus.Text = "Enter phone and click Pay Now";
            lblStatus.TextAlign = ContentAlignment.TopCenter;
            // 
            // timerCheck
            // 
            timerCheck.Interval = 3000;
            timerCheck.Tick += timerCheck_Tick;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(76, 178);
            label1.Name = "label1";
            label1.Size = new Size(219, 15);
            label1.TabIndex = 4;
            label1.Text = "Enter name and M-Pesa Number to Pay.";
            // 
            // pictureBox1
            // 
            pictureBox1.Image = Properties.Resources.dalrizo_logo;
            pictureBox1.Location = new Point(139, 37);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(96, 93);
            pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            pictureBox1.TabIndex = 5;
            pictureBox1.TabStop = false;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(24, 472);
            label2.Name = "label2";
            label2.Size = new Size(334, 15);
            label2.TabIndex = 6;
            label2.Text = "NOTE! License is Ksh 10,000/= and Must be renewed Annually.";
            // 
            // btnRestore
            // 
            btnRestore.BackColor = Color.Goldenrod;
            btnRestore.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            btnRestore.Location = new Point(76, 427);
            btnRestore.Name = "btnRestore";
            btnRestore.Size = new Size(220, 32);
            btnRestore.TabIndex = 0;
            btnRestore.Text = "Restore License";
            btnRestore.UseVisualStyleBackColor = false;
            btnRestore.Click += btnRestore_Click;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new Point(116, 386);
            label3.Name = "label3";
            label3.Size = new Size(139, 15);
            label3.TabIndex = 7;
            label3.Text = "If you already Purchased,";
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new Point(79, 403);
            label4.Name = "label4";
            label4.Size = new Size(217, 15);
            label4.TabIndex = 8;
            label4.Text = "Click Restore below to get License back.";
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Font = new Font("Segoe UI", 18F, FontStyle.Bold, GraphicsUnit.Point, 0);
            label5.ForeColor = Color.Black;
            label5.Location = new Point(56, 136);
            label5.Name = "label5";
            label5.Size = new Size(254, 32);
            label5.TabIndex = 9;
            label5.Text = "Amount : KES 10,000";
            label5.TextAlign = ContentAlignment.TopCenter;
            // 
            // SubscriptionForm
            // 
            BackColor = Color.Plum;
            ClientSize = new Size(384, 511);
            Controls.Add(label5);
            Controls.Add(label4);
            Controls.Add(label3);
            Controls.Add(btnRestore);
            Controls.Add(label2);
            Controls.Add(pictureBox1);
            Controls.Add(label1);
            Controls.Add(lblTitle);
            Controls.Add(txtBusinessName);
            Controls.Add(txtPhone);
            Controls.Add(btnPay);
            Controls.Add(lblStatus);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SubscriptionForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Subscription";
            ((System.ComponentModel.ISupportInitialize)pictureBox1).EndInit();
            ResumeLayout(false);
            PerformLayout();
    }

    #endregion
    private Label label1;
    private PictureBox pictureBox1;
    private Label label2;
    private Label label3;
    private Label label4;
    private Label label5;
}
