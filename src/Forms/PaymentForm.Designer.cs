namespace DalriZo.Forms
{
    partial class PaymentForm
    {
        System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            lblTotal = new System.Windows.Forms.Label();
            lblCash = new System.Windows.Forms.Label();
            lblMpesa = new System.Windows.Forms.Label();
            txtCash = new System.Windows.Forms.TextBox();
            txtMpesa = new System.Windows.Forms.TextBox();
            lblBalance = new System.Windows.Forms.Label();
            btnConfirm = new System.Windows.Forms.Button();
            lblStatus = new System.Windows.Forms.Label();
            btnPayLater = new System.Windows.Forms.Button();
            label1 = new System.Windows.Forms.Label();
            lblPhone = new System.Windows.Forms.Label();
            txtPhone = new System.Windows.Forms.TextBox();
            btnStkPush = new System.Windows.Forms.Button();
            label2 = new System.Windows.Forms.Label();
            label3 = new System.Windows.Forms.Label();
            label4 = new System.Windows.Forms.Label();
            label5 = new System.Windows.Forms.Label();
            label6 = new System.Windows.Forms.Label();
            SuspendLayout();
            // 
            // lblTotal
            // 
            lblTotal.BackColor = System.Drawing.Color.White;
            lblTotal.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold);
            lblTotal.Location = new System.Drawing.Point(20, 9);
            lblTotal.Name = "lblTotal";
            lblTotal.Size = new System.Drawing.Size(260, 30);
            lblTotal.TabIndex = 0;
            // 
            // lblCash
            // 
            lblCash.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            lblCash.Location = new System.Drawing.Point(20, 88);
            lblCash.Name = "lblCash";
            lblCash.Size = new System.Drawing.Size(60, 23);
            lblCash.TabIndex = 1;
            lblCash.Text = "CASH";
            // 
            // lblMpesa
            // 
            lblMpesa.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            lblMpesa.Location = new System.Drawing.Point(20, 133);
            lblMpesa.Name = "lblMpesa";
            lblMpesa.Size = new System.Drawing.Size(60, 23);
            lblMpesa.TabIndex = 3;
            lblMpesa.Text = "M-PESA";
            // 
            // txtCash
            // 
            txtCash.Font = new System.Drawing.Font("Segoe UI", 12F);
            txtCash.Location = new System.Drawing.Point(100, 83);
            txtCash.Name = "txtCash";
            txtCash.Size = new System.Drawing.Size(180, 29);
            txtCash.TabIndex = 2;
            txtCash.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            txtCash.TextChanged += txtAmount_TextChanged;
            // 
            // txtMpesa
            // 
            txtMpesa.Font = new System.Drawing.Font("Segoe UI", 12F);
            txtMpesa.Location = new System.Drawing.Point(100, 128);
            txtMpesa.Name = "txtMpesa";
            txtMpesa.Size = new System.Drawing.Size(180, 29);
            txtMpesa.TabIndex = 4;
            txtMpesa.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            txtMpesa.TextChanged += txtAmount_TextChanged;
            // 
            // lblBalance
            // 
            lblBalance.BackColor = System.Drawing.Color.White;
            lblBalance.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
            lblBalance.Location = new System.Drawing.Point(20, 169);
            lblBalance.Name = "lblBalance";
            lblBalance.Size = new System.Drawing.Size(260, 25);
            lblBalance.TabIndex = 5;
            // 
            // btnConfirm
            // 
            btnConfirm.BackColor = System.Drawing.Color.Green;
            btnConfirm.ForeColor = System.Drawing.Color.White;
            btnConfirm.Location = new System.Drawing.Point(20, 204);
            btnConfirm.Name = "btnConfirm";
            btnConfirm.Size = new System.Drawing.Size(260, 53);
            btnConfirm.TabIndex = 6;
            btnConfirm.Text = "CONFIRM PAYMENT";
            btnConfirm.UseVisualStyleBackColor = false;
            btnConfirm.Click += btnConfirm_Click;
            // 
            // lblStatus
            // 
            lblStatus.ForeColor = System.Drawing.Color.Black;
            lblStatus.Location = new System.Drawing.Point(7, 444);
            lblStatus.Name = "lblStatus";
            lblStatus.Size = new System.Drawing.Size(300, 45);
            lblStatus.TabIndex = 15;
            lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnPayLater
            // 
            btnPayLater.BackColor = System.Drawing.Color.Plum;
            btnPayLater.Location = new System.Drawing.Point(20, 262);
            btnPayLater.Name = "btnPayLater";
            btnPayLater.Size = new System.Drawing.Size(260, 35);
            btnPayLater.TabIndex = 7;
            btnPayLater.Text = "PAY LATER (UNPAID)";
            btnPayLater.UseVisualStyleBackColor = false;
            btnPayLater.Click += btnPayLater_Click;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.BackColor = System.Drawing.Color.White;
            label1.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
            label1.Location = new System.Drawing.Point(74, 46);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(159, 15);
            label1.TabIndex = 8;
            label1.Text = "PAYMENT DONE THROUGH";
            // 
            // lblPhone
            // 
            lblPhone.Font = new System.Drawing.Font("Segoe UI", 9F);
            lblPhone.Location = new System.Drawing.Point(26, 374);
            lblPhone.Name = "lblPhone";
            lblPhone.Size = new System.Drawing.Size(110, 17);
            lblPhone.TabIndex = 9;
            lblPhone.Text = "PHONE NUMBER";
            // 
            // txtPhone
            // 
            txtPhone.Font = new System.Drawing.Font("Segoe UI", 9F);
            txtPhone.Location = new System.Drawing.Point(124, 371);
            txtPhone.Name = "txtPhone";
            txtPhone.PlaceholderText = "Customer's number";
            txtPhone.Size = new System.Drawing.Size(154, 23);
            txtPhone.TabIndex = 10;
            txtPhone.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // btnStkPush
            // 
            btnStkPush.BackColor = System.Drawing.Color.LightGreen;
            btnStkPush.Location = new System.Drawing.Point(20, 405);
            btnStkPush.Name = "btnStkPush";
            btnStkPush.Size = new System.Drawing.Size(260, 35);
            btnStkPush.TabIndex = 11;
            btnStkPush.Text = "📲 SEND STK PUSH";
            btnStkPush.UseVisualStyleBackColor = false;
            btnStkPush.Click += btnStkPush_Click;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(25, 487);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(272, 15);
            label2.TabIndex = 12;
            label2.Text = "_____________________________________________________";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Font = new System.Drawing.Font("Swis721 BT", 9F);
            label3.Location = new System.Drawing.Point(26, 326);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(246, 15);
            label3.TabIndex = 13;
            label3.Text = "You can send payment to customer's phone,";
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(20, 290);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(272, 15);
            label4.TabIndex = 14;
            label4.Text = "_____________________________________________________";
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Font = new System.Drawing.Font("Swis721 BT", 9F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline);
            label5.Location = new System.Drawing.Point(84, 310);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(133, 15);
            label5.TabIndex = 16;
            label5.Text = "AUTOMATE PAYMENT";
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Font = new System.Drawing.Font("Swis721 BT", 9F);
            label6.Location = new System.Drawing.Point(33, 341);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(231, 15);
            label6.TabIndex = 17;
            label6.Text = "once paid the checout will auto complete.";
            // 
            // PaymentForm
            // 
            BackColor = System.Drawing.Color.Aqua;
            ClientSize = new System.Drawing.Size(314, 511);
            Controls.Add(label6);
            Controls.Add(label5);
            Controls.Add(txtPhone);
            Controls.Add(btnPayLater);
            Controls.Add(label4);
            Controls.Add(label3);
            Controls.Add(label2);
            Controls.Add(label1);
            Controls.Add(lblTotal);
            Controls.Add(lblCash);
            Controls.Add(txtCash);
            Controls.Add(lblMpesa);
            Controls.Add(txtMpesa);
            Controls.Add(lblBalance);
            Controls.Add(lblPhone);
            Controls.Add(btnStkPush);
            Controls.Add(lblStatus);
            Controls.Add(btnConfirm);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "PaymentForm";
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Checkout";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
