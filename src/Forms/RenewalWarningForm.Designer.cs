namespace DalriZo.Forms;

partial class RenewalWarningForm : Form
{
    private System.ComponentModel.IContainer components;
    private Label lblMessage;
    private Button btnRenew;
    private Button btnContinue;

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
        lblMessage = new Label();
        btnRenew = new Button();
        btnContinue = new Button();
        SuspendLayout();

        // lblMessage
        lblMessage.Location = new Point(20, 20);
        lblMessage.Name = "lblMessage";
        lblMessage.Size = new Size(320, 80);
        lblMessage.TabIndex = 0;
        lblMessage.TextAlign = ContentAlignment.MiddleCenter;

        // btnRenew
        btnRenew.BackColor = Color.Teal;
        btnRenew.Location = new Point(40, 110);
        btnRenew.Name = "btnRenew";
        btnRenew.Size = new Size(120, 35);
        btnRenew.TabIndex = 1;
        btnRenew.Text = "Renew Now";
        btnRenew.UseVisualStyleBackColor = false;
        btnRenew.Click += btnRenew_Click;

        // btnContinue
        btnContinue.BackColor = Color.White;
        btnContinue.Location = new Point(180, 110);
        btnContinue.Name = "btnContinue";
        btnContinue.Size = new Size(120, 35);
        btnContinue.TabIndex = 2;
        btnContinue.Text = "Continue";
        btnContinue.UseVisualStyleBackColor = false;
        btnContinue.Click += btnContinue_Click;

        // Form
        BackColor = Color.Plum;
        ClientSize = new Size(360, 170);
        Controls.Add(lblMessage);
        Controls.Add(btnRenew);
        Controls.Add(btnContinue);
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "RenewalWarningForm";
        ShowIcon = false;
        ResumeLayout(false);
    }
}
