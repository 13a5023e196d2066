namespace DalriZo.Forms
{
    partial class SuppliersForm
    {
        private System.ComponentModel.IContainer? components = null;

        private Label lblSearch;
        private TextBox txtSearch;
        private DataGridView dgvSuppliers;
        private Button btnAdd;
        private Button btnEdit;
        private Button btnDisable;
        private Button btnClose;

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
            lblSearch = new Label();
            txtSearch = new TextBox();
            dgvSuppliers = new DataGridView();
            btnAdd = new Button();
            btnEdit = new Button();
            btnDisable = new Button();
            btnClose = new Button();
            ((System.ComponentModel.ISupportInitialize)dgvSuppliers).BeginInit();
            SuspendLayout();
            // 
            // lblSearch
            // 
            lblSearch.AutoSize = true;
            lblSearch.Location = new Point(20, 20);
            lblSearch.Name = "lblSearch";
            lblSearch.Size = new Size(88, 15);
            lblSearch.TabIndex = 0;
            lblSearch.Text = "Search Supplier";
            // 
            // txtSearch
            // 
            txtSearch.Location = new Point(20, 40);
            txtSearch.Name = "txtSearch";
            txtSearch.Size = new Size(350, 23);
            txtSearch.TabIndex = 1;
            // 
            // dgvSuppliers
            // 
            dgvSuppliers.AllowUserToAddRows = false;
            dgvSuppliers.AllowUserToDeleteRows = false;
            dgvSuppliers.AllowUserToResizeRows = false;
            dgvSuppliers.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgvSuppliers.BackgroundColor = Color.White;
            dgvSuppliers.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvSuppliers.Location = new Point(20, 80);
            dgvSuppliers.MultiSelect = false;
            dgvSuppliers.Name = "dgvSuppliers";
            dgvSuppliers.ReadOnly = true;
            dgvSuppliers.RowHeadersVisible = false;
            dgvSuppliers.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvSuppliers.Size = new Size(840, 360);
            dgvSuppliers.TabIndex = 2;
            // 
            // btnAdd
            // 
            btnAdd.BackColor = Color.Teal;
            btnAdd.ForeColor = Color.White;
            btnAdd.Location = new Point(376, 35);
            btnAdd.Name = "btnAdd";
            btnAdd.Size = new Size(91, 30);
            btnAdd.TabIndex = 3;
            btnAdd.Text = "Add Supplier";
            btnAdd.UseVisualStyleBackColor = false;
            btnAdd.Click += btnAdd_Click;
            // 
            // btnEdit
            // 
            btnEdit.BackColor = Color.DeepSkyBlue;
            btnEdit.Location = new Point(20, 446);
            btnEdit.Name = "btnEdit";
            btnEdit.Size = new Size(110, 34);
            btnEdit.TabIndex = 4;
            btnEdit.Text = "Edit Supplier";
            btnEdit.UseVisualStyleBackColor = false;
            btnEdit.Click += btnEdit_Click;
            // 
            // btnDisable
            // 
            btnDisable.BackColor = Color.IndianRed;
            btnDisable.Location = new Point(162, 446);
            btnDisable.Name = "btnDisable";
            btnDisable.Size = new Size(110, 34);
            btnDisable.TabIndex = 5;
            btnDisable.Text = "Disable Supplier";
            btnDisable.UseVisualStyleBackColor = false;
            btnDisable.Click += btnDisable_Click;
            // 
            // btnClose
            // 
            btnClose.BackColor = Color.OrangeRed;
            btnClose.Location = new Point(750, 455);
            btnClose.Name = "btnClose";
            btnClose.Size = new Size(110, 34);
            btnClose.TabIndex = 6;
            btnClose.Text = "Close";
            btnClose.UseVisualStyleBackColor = false;
            btnClose.Click += btnClose_Click;
            // 
            // SuppliersForm
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Plum;
            ClientSize = new Size(880, 510);
            Controls.Add(lblSearch);
            Controls.Add(txtSearch);
            Controls.Add(dgvSuppliers);
            Controls.Add(btnAdd);
            Controls.Add(btnEdit);
            Controls.Add(btnDisable);
            Controls.Add(btnClose);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SuppliersForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Suppliers";
            ((System.ComponentModel.ISupportInitialize)dgvSuppliers).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
