namespace DalriZo.Forms
{
    partial class StockMovementReportForm
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Label lblReconciliation;

        private System.Windows.Forms.Label lblFromDate;
        private System.Windows.Forms.DateTimePicker dtpFromDate;

        private System.Windows.Forms.Label lblToDate;
        private System.Windows.Forms.DateTimePicker dtpToDate;

        private System.Windows.Forms.Label lblMovementType;
        private System.Windows.Forms.ComboBox cboMovementType;

        private System.Windows.Forms.Label lblSearchProduct;
        private System.Windows.Forms.TextBox txtSearchProduct;

        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.Button btnClear;

        private System.Windows.Forms.Panel pnlTotalMovements;
        private System.Windows.Forms.Label lblTotalMovementsTitle;
        private System.Windows.Forms.Label lblTotalMovementsValue;

        private System.Windows.Forms.Panel pnlStockIn;
        private System.Windows.Forms.Label lblStockInTitle;
        private System.Windows.Forms.Label lblStockInValue;

        private System.Windows.Forms.Panel pnlStockOut;
        private System.Windows.Forms.Label lblStockOutTitle;
        private System.Windows.Forms.Label lblStockOutValue;

        private System.Windows.Forms.Panel pnlAverageMovement;
        private System.Windows.Forms.Label lblAverageMovementTitle;
        private System.Windows.Forms.Label lblAverageMovementValue;

        private System.Windows.Forms.Label lblMovementHistory;
        private System.Windows.Forms.DataGridView dgvMovements;
        private System.Windows.Forms.Button btnClose;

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
            lblTitle = new Label();
            lblReconciliation = new Label();
            lblFromDate = new Label();
            dtpFromDate = new DateTimePicker();
            lblToDate = new Label();
            dtpToDate = new DateTimePicker();
            lblMovementType = new Label();
            cboMovementType = new ComboBox();
            lblSearchProduct = new Label();
            txtSearchProduct = new TextBox();
            btnApply = new Button();
            btnClear = new Button();
            pnlTotalMovements = new Panel();
            lblTotalMovementsTitle = new Label();
            lblTotalMovementsValue = new Label();
            pnlStockIn = new Panel();
            lblStockInTitle = new Label();
            lblStockInValue = new Label();
            pnlStockOut = new Panel();
            lblStockOutTitle = new Label();
            lblStockOutValue = new Label();
            pnlAverageMovement = new Panel();
            lblAverageMovementTitle = new Label();
            lblAverageMovementValue = new Label();
            lblMovementHistory = new Label();
            dgvMovements = new DataGridView();
            btnClose = new Button();

            pnlTotalMovements.SuspendLayout();
            pnlStockIn.SuspendLayout();
            pnlStockOut.SuspendLayout();
            pnlAverageMovement.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvMovements).BeginInit();

            SuspendLayout();

            // lblTitle
            lblTitle.AutoSize = true;
            lblTitle.Font = new Font("Segoe UI", 15F, FontStyle.Bold);
            lblTitle.Location = new Point(20, 18);
            lblTitle.Name = "lblTitle";
            lblTitle.Size = new Size(243, 28);
            lblTitle.TabIndex = 0;
            lblTitle.Text = "Stock Movement Report";

            // lblReconciliation
            lblReconciliation.AutoSize = true;
            lblReconciliation.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            lblReconciliation.ForeColor = Color.DarkGreen;
            lblReconciliation.Location = new Point(20, 52);
            lblReconciliation.Name = "lblReconciliation";
            lblReconciliation.Size = new Size(186, 15);
            lblReconciliation.TabIndex = 1;
            lblReconciliation.Text = "Stock Reconciliation: Checking...";

            // lblFromDate
            lblFromDate.AutoSize = true;
            lblFromDate.Location = new Point(20, 88);
            lblFromDate.Name = "lblFromDate";
            lblFromDate.Size = new Size(62, 15);
            lblFromDate.TabIndex = 2;
            lblFromDate.Text = "From Date";

            // dtpFromDate
            dtpFromDate.Format = DateTimePickerFormat.Short;
            dtpFromDate.Location = new Point(20, 108);
            dtpFromDate.Name = "dtpFromDate";
            dtpFromDate.Size = new Size(125, 23);
            dtpFromDate.TabIndex = 3;

            // lblToDate
            lblToDate.AutoSize = true;
            lblToDate.Location = new Point(165, 88);
            lblToDate.Name = "lblToDate";
            lblToDate.Size = new Size(47, 15);
            lblToDate.TabIndex = 4;
            lblToDate.Text = "To Date";

            // dtpToDate
            dtpToDate.Format = DateTimePickerFormat.Short;
            dtpToDate.Location = new Point(165, 108);
            dtpToDate.Name = "dtpToDate";
            dtpToDate.Size = new Size(125, 23);
            dtpToDate.TabIndex = 5;

            // lblMovementType
            lblMovementType.AutoSize = true;
            lblMovementType.Location = new Point(315, 88);
            lblMovementType.Name = "lblMovementType";
            lblMovementType.Size = new Size(93, 15);
            lblMovementType.TabIndex = 6;
            lblMovementType.Text = "Movement Type";

            // cboMovementType
            cboMovementType.DropDownStyle = ComboBoxStyle.DropDownList;
            cboMovementType.FormattingEnabled = true;
            cboMovementType.Location = new Point(315, 108);
            cboMovementType.Name = "cboMovementType";
            cboMovementType.Size = new Size(205, 23);
            cboMovementType.TabIndex = 7;

            // lblSearchProduct
            lblSearchProduct.AutoSize = true;
            lblSearchProduct.Location = new Point(545, 88);
            lblSearchProduct.Name = "lblSearchProduct";
            lblSearchProduct.Size = new Size(87, 15);
            lblSearchProduct.TabIndex = 8;
            lblSearchProduct.Text = "Search Product";

            // txtSearchProduct
            txtSearchProduct.Location = new Point(545, 108);
            txtSearchProduct.Name = "txtSearchProduct";
            txtSearchProduct.Size = new Size(390, 23);
            txtSearchProduct.TabIndex = 9;

            // btnApply
            btnApply.BackColor = Color.MediumSeaGreen;
            btnApply.Location = new Point(955, 107);
            btnApply.Name = "btnApply";
            btnApply.Size = new Size(90, 26);
            btnApply.TabIndex = 10;
            btnApply.Text = "Apply";
            btnApply.UseVisualStyleBackColor = false;

            // btnClear
            btnClear.BackColor = Color.IndianRed;
            btnClear.Location = new Point(1055, 107);
            btnClear.Name = "btnClear";
            btnClear.Size = new Size(90, 26);
            btnClear.TabIndex = 11;
            btnClear.Text = "Clear";
            btnClear.UseVisualStyleBackColor = false;

            // pnlTotalMovements
            pnlTotalMovements.BackColor = Color.FromArgb(142, 12, 152);
            pnlTotalMovements.Controls.Add(lblTotalMovementsTitle);
            pnlTotalMovements.Controls.Add(lblTotalMovementsValue);
            pnlTotalMovements.Location = new Point(20, 150);
            pnlTotalMovements.Name = "pnlTotalMovements";
            pnlTotalMovements.Size = new Size(270, 78);
            pnlTotalMovements.TabIndex = 12;

            // lblTotalMovementsTitle
            lblTotalMovementsTitle.AutoSize = true;
            lblTotalMovementsTitle.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            lblTotalMovementsTitle.ForeColor = Color.White;
            lblTotalMovementsTitle.Location = new Point(15, 12);
            lblTotalMovementsTitle.Name = "lblTotalMovementsTitle";
            lblTotalMovementsTitle.Size = new Size(120, 15);
            lblTotalMovementsTitle.TabIndex = 0;
            lblTotalMovementsTitle.Text = "TOTAL MOVEMENTS";

            // lblTotalMovementsValue
            lblTotalMovementsValue.AutoSize = true;
            lblTotalMovementsValue.Font = new Font("Segoe UI", 18F, FontStyle.Bold);
            lblTotalMovementsValue.ForeColor = Color.White;
            lblTotalMovementsValue.Location = new Point(15, 32);
            lblTotalMovementsValue.Name = "lblTotalMovementsValue";
            lblTotalMovementsValue.Size = new Size(28, 32);
            lblTotalMovementsValue.TabIndex = 1;
            lblTotalMovementsValue.Text = "0";

            // pnlStockIn
            pnlStockIn.BackColor = Color.FromArgb(37, 174, 166);
            pnlStockIn.Controls.Add(lblStockInTitle);
            pnlStockIn.Controls.Add(lblStockInValue);
            pnlStockIn.Location = new Point(305, 150);
            pnlStockIn.Name = "pnlStockIn";
            pnlStockIn.Size = new Size(270, 78);
            pnlStockIn.TabIndex = 13;

            // lblStockInTitle
            lblStockInTitle.AutoSize = true;
            lblStockInTitle.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            lblStockInTitle.ForeColor = Color.White;
            lblStockInTitle.Location = new Point(15, 12);
            lblStockInTitle.Name = "lblStockInTitle";
            lblStockInTitle.Size = new Size(61, 15);
            lblStockInTitle.TabIndex = 0;
            lblStockInTitle.Text = "STOCK IN";

            // lblStockInValue
            lblStockInValue.AutoSize = true;
            lblStockInValue.Font = new Font("Segoe UI", 18F, FontStyle.Bold);
            lblStockInValue.ForeColor = Color.White;
            lblStockInValue.Location = new Point(15, 32);
            lblStockInValue.Name = "lblStockInValue";
            lblStockInValue.Size = new Size(28, 32);
            lblStockInValue.TabIndex = 1;
            lblStockInValue.Text = "0";

            // pnlStockOut
            pnlStockOut.BackColor = Color.FromArgb(198, 40, 40);
            pnlStockOut.Controls.Add(lblStockOutTitle);
            pnlStockOut.Controls.Add(lblStockOutValue);
            pnlStockOut.Location = new Point(590, 150);
            pnlStockOut.Name = "pnlStockOut";
            pnlStockOut.Size = new Size(270, 78);
            pnlStockOut.TabIndex = 14;

            // lblStockOutTitle
            lblStockOutTitle.AutoSize = true;
            lblStockOutTitle.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            lblStockOutTitle.ForeColor = Color.White;
            lblStockOutTitle.Location = new Point(15, 12);
            lblStockOutTitle.Name = "lblStockOutTitle";
            lblStockOutTitle.Size = new Size(73, 15);
            lblStockOutTitle.TabIndex = 0;
            lblStockOutTitle.Text = "STOCK OUT";

            // lblStockOutValue
            lblStockOutValue.AutoSize = true;
            lblStockOutValue.Font = new Font("Segoe UI", 18F, FontStyle.Bold);
            lblStockOutValue.ForeColor = Color.White;
            lblStockOutValue.Location = new Point(15, 32);
            lblStockOutValue.Name = "lblStockOutValue";
            lblStockOutValue.Size = new Size(28, 32);
            lblStockOutValue.TabIndex = 1;
            lblStockOutValue.Text = "0";

            // pnlAverageMovement
            pnlAverageMovement.BackColor = Color.FromArgb(123, 31, 162);
            pnlAverageMovement.Controls.Add(lblAverageMovementTitle);
            pnlAverageMovement.Controls.Add(lblAverageMovementValue);
            pnlAverageMovement.Location = new Point(875, 150);
            pnlAverageMovement.Name = "pnlAverageMovement";
            pnlAverageMovement.Size = new Size(270, 78);
            pnlAverageMovement.TabIndex = 15;

            // lblAverageMovementTitle
            lblAverageMovementTitle.AutoSize = true;
            lblAverageMovementTitle.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            lblAverageMovementTitle.ForeColor = Color.White;
            lblAverageMovementTitle.Location = new Point(15, 12);
            lblAverageMovementTitle.Name = "lblAverageMovementTitle";
            lblAverageMovementTitle.Size = new Size(129, 15);
            lblAverageMovementTitle.TabIndex = 0;
            lblAverageMovementTitle.Text = "AVERAGE MOVEMENT";

            // lblAverageMovementValue
            lblAverageMovementValue.AutoSize = true;
            lblAverageMovementValue.Font = new Font("Segoe UI", 18F, FontStyle.Bold);
            lblAverageMovementValue.ForeColor = Color.White;
            lblAverageMovementValue.Location = new Point(15, 32);
            lblAverageMovementValue.Name = "lblAverageMovementValue";
            lblAverageMovementValue.Size = new Size(63, 32);
            lblAverageMovementValue.TabIndex = 1;
            lblAverageMovementValue.Text = "0.00";

            // lblMovementHistory
            lblMovementHistory.AutoSize = true;
            lblMovementHistory.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            lblMovementHistory.Location = new Point(20, 245);
            lblMovementHistory.Name = "lblMovementHistory";
            lblMovementHistory.Size = new Size(135, 19);
            lblMovementHistory.TabIndex = 16;
            lblMovementHistory.Text = "Movement History";

            // dgvMovements
            dgvMovements.AllowUserToAddRows = false;
            dgvMovements.AllowUserToDeleteRows = false;
            dgvMovements.AllowUserToResizeRows = false;
            dgvMovements.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgvMovements.BackgroundColor = Color.White;
            dgvMovements.BorderStyle = BorderStyle.None;
            dgvMovements.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvMovements.Location = new Point(20, 270);
            dgvMovements.MultiSelect = false;
            dgvMovements.Name = "dgvMovements";
            dgvMovements.ReadOnly = true;
            dgvMovements.RowHeadersVisible = false;
            dgvMovements.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvMovements.Size = new Size(1125, 360);
            dgvMovements.TabIndex = 17;

            // btnClose
            btnClose.Location = new Point(1035, 645);
            btnClose.Name = "btnClose";
            btnClose.Size = new Size(110, 34);
            btnClose.TabIndex = 18;
            btnClose.Text = "Close";
            btnClose.UseVisualStyleBackColor = true;

            // StockMovementReportForm
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Plum;
            ClientSize = new Size(1165, 695);

            Controls.Add(btnClose);
            Controls.Add(dgvMovements);
            Controls.Add(lblMovementHistory);
            Controls.Add(pnlAverageMovement);
            Controls.Add(pnlStockOut);
            Controls.Add(pnlStockIn);
            Controls.Add(pnlTotalMovements);
            Controls.Add(btnClear);
            Controls.Add(btnApply);
            Controls.Add(txtSearchProduct);
            Controls.Add(lblSearchProduct);
            Controls.Add(cboMovementType);
            Controls.Add(lblMovementType);
            Controls.Add(dtpToDate);
            Controls.Add(lblToDate);
            Controls.Add(dtpFromDate);
            Controls.Add(lblFromDate);
            Controls.Add(lblReconciliation);
            Controls.Add(lblTitle);

            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "StockMovementReportForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Stock Movement Report";

            pnlTotalMovements.ResumeLayout(false);
            pnlTotalMovements.PerformLayout();

            pnlStockIn.ResumeLayout(false);
            pnlStockIn.PerformLayout();

            pnlStockOut.ResumeLayout(false);
            pnlStockOut.PerformLayout();

            pnlAverageMovement.ResumeLayout(false);
            pnlAverageMovement.PerformLayout();

            ((System.ComponentModel.ISupportInitialize)dgvMovements).EndInit();

            ResumeLayout(false);
            PerformLayout();
        }
    }
}
