namespace DalriZo.Forms
{
    partial class MainForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            dgvCart = new DataGridView();
            txtBarcode = new TextBox();
            lstSuggestions = new ListBox();
            lblEmpty = new Label();
            lblTotal = new Label();
            lblCustomer = new Label();
            lblSubtotalCaption = new Label();
            lblSubtotalValue = new Label();
            lblDiscountCaption = new Label();
            lblDiscountValue = new Label();
            lblDivider = new Label();
            lnkRemoveDiscount = new LinkLabel();
            btnApplyDiscount = new Button();
            panelRight = new Panel();
            ProEditionIcon = new PictureBox();
            pictureBox1 = new PictureBox();
            btnAboutSoftware = new Button();
            btnCheckUpdates = new Button();
            Mypos_logo = new PictureBox();
            pnlActionButtons = new Panel();
            tblActionButtons = new TableLayoutPanel();
            btnManagementPreview = new Button();
            btnAddManualSale = new Button();
            btnRecordExpenses = new Button();
            btnPayment = new Button();
            btnClearSale = new Button();
            btnAddCustomer = new Button();
            btnAddService = new Button();
            btnMySales = new Button();
            panelBottom = new Panel();
            tblTotals = new TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)dgvCart).BeginInit();
            panelRight.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)ProEditionIcon).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)Mypos_logo).BeginInit();
            pnlActionButtons.SuspendLayout();
            tblActionButtons.SuspendLayout();
            panelBottom.SuspendLayout();
            tblTotals.SuspendLayout();
            SuspendLayout();
            // 
            // dgvCart
            // 
            dgvCart.AllowUserToAddRows = false;
            dgvCart.AllowUserToDeleteRows = false;
            dgvCart.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgvCart.BackgroundColor = Color.LightCyan;
            dgvCart.Dock = DockStyle.Fill;
            dgvCart.Location = new Point(0, 172);
            dgvCart.MultiSelect = false;
            dgvCart.Name = "dgvCart";
            dgvCart.ReadOnly = true;
            dgvCart.RowHeadersVisible = false;
            dgvCart.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvCart.Size = new Size(934, 479);
            dgvCart.TabIndex = 0;
            // 
            // txtBarcode
            // 
            txtBarcode.BackColor = Color.Violet;
            txtBarcode.Dock = DockStyle.Top;
            txtBarcode.ForeColor = Color.Black;
            txtBarcode.Location = new Point(0, 0);
            txtBarcode.Name = "txtBarcode";
            txtBarcode.PlaceholderText = "Scan barcode or type product name";
            txtBarcode.Size = new Size(934, 23);
            txtBarcode.TabIndex = 3;
            // 
            // lstSuggestions
            // 
            lstSuggestions.BackColor = Color.Violet;
            lstSuggestions.BorderStyle = BorderStyle.FixedSingle;
            lstSuggestions.Dock = DockStyle.Top;
            lstSuggestions.Font = new Font("Segoe UI", 12F);
            lstSuggestions.ForeColor = Color.Black;
            lstSuggestions.Location = new Point(0, 23);
            lstSuggestions.Name = "lstSuggestions";
            lstSuggestions.Size = new Size(934, 149);
            lstSuggestions.TabIndex = 2;
            lstSuggestions.Visible = false;
            // 
            // lblEmpty
            // 
            lblEmpty.Dock = DockStyle.Fill;
            lblEmpty.ForeColor = Color.Gray;
            lblEmpty.Location = new Point(0, 172);
            lblEmpty.Name = "lblEmpty";
            lblEmpty.Size = new Size(934, 479);
            lblEmpty.TabIndex = 1;
            lblEmpty.Text = "No items\nAdd products using barcode or search";
            lblEmpty.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // lblTotal
            // 
            tblTotals.SetColumnSpan(lblTotal, 2);
            lblTotal.Dock = DockStyle.Fill;
            lblTotal.Font = new Font("Segoe UI", 14F, FontStyle.Bold);
            lblTotal.Location = new Point(0, 62);
            lblTotal.Margin = new Padding(0);
            lblTotal.Name = "lblTotal";
            lblTotal.Size = new Size(280, 33);
            lblTotal.TabIndex = 0;
            lblTotal.Text = "TOTAL: KES 0.00";
            lblTotal.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblCustomer
            // 
            lblCustomer.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            lblCustomer.Location = new Point(15, 8);
            lblCustomer.Name = "lblCustomer";
            lblCustomer.Size = new Size(320, 32);
            lblCustomer.TabIndex = 1;
            lblCustomer.Text = "Customer: None";
            lblCustomer.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblSubtotalCaption
            // 
            lblSubtotalCaption.Anchor = AnchorStyles.Left;
            lblSubtotalCaption.AutoSize = true;
            lblSubtotalCaption.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            lblSubtotalCaption.Location = new Point(0, 2);
            lblSubtotalCaption.Margin = new Padding(0);
            lblSubtotalCaption.Name = "lblSubtotalCaption";
            lblSubtotalCaption.Size = new Size(60, 15);
            lblSubtotalCaption.TabIndex = 5;
            lblSubtotalCaption.Text = "Subtotal :";
            // 
            // lblSubtotalValue
            // 
            lblSubtotalValue.Dock = DockStyle.Fill;
            lblSubtotalValue.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            lblSubtotalValue.Location = new Point(90, 0);
            lblSubtotalValue.Margin = new Padding(0);
            lblSubtotalValue.Name = "lblSubtotalValue";
            lblSubtotalValue.Size = new Size(190, 20);
            lblSubtotalValue.TabIndex = 4;
            lblSubtotalValue.Text = "KES 0.00";
            lblSubtotalValue.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblDiscountCaption
            // 
            lblDiscountCaption.Anchor = AnchorStyles.Left;
            lblDiscountCaption.AutoSize = true;
            lblDiscountCaption.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            lblDiscountCaption.Location = new Point(0, 22);
            lblDiscountCaption.Margin = new Padding(0);
            lblDiscountCaption.Name = "lblDiscountCaption";
            lblDiscountCaption.Size = new Size(62, 15);
            lblDiscountCaption.TabIndex = 3;
            lblDiscountCaption.Text = "Discount :";
            // 
            // lblDiscountValue
            // 
            lblDiscountValue.Dock = DockStyle.Fill;
            lblDiscountValue.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            lblDiscountValue.ForeColor = Color.DarkRed;
            lblDiscountValue.Location = new Point(90, 20);
            lblDiscountValue.Margin = new Padding(0);
            lblDiscountValue.Name = "lblDiscountValue";
            lblDiscountValue.Size = new Size(190, 20);
            lblDiscountValue.TabIndex = 2;
            lblDiscountValue.Text = "-KES 0.00";
            lblDiscountValue.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblDivider
            // 
            lblDivider.BorderStyle = BorderStyle.Fixed3D;
            tblTotals.SetColumnSpan(lblDivider, 2);
            lblDivider.Dock = DockStyle.Fill;
            lblDivider.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            lblDivider.Location = new Point(0, 60);
            lblDivider.Margin = new Padding(0, 2, 0, 2);
            lblDivider.Name = "lblDivider";
            lblDivider.Size = new Size(280, 1);
            lblDivider.TabIndex = 1;
            lblDivider.Text = "-----------------------------";
            // 
            // lnkRemoveDiscount
            // 
            lnkRemoveDiscount.ActiveLinkColor = Color.Red;
            lnkRemoveDiscount.Anchor = AnchorStyles.Right;
            lnkRemoveDiscount.AutoSize = true;
            lnkRemoveDiscount.Font = new Font("Segoe UI", 8F);
            lnkRemoveDiscount.LinkColor = Color.Blue;
            lnkRemoveDiscount.Location = new Point(184, 42);
            lnkRemoveDiscount.Margin = new Padding(0);
            lnkRemoveDiscount.Name = "lnkRemoveDiscount";
            lnkRemoveDiscount.Size = new Size(96, 13);
            lnkRemoveDiscount.TabIndex = 0;
            lnkRemoveDiscount.TabStop = true;
            lnkRemoveDiscount.Text = "Remove Discount";
            lnkRemoveDiscount.Visible = false;
            lnkRemoveDiscount.LinkClicked += lnkRemoveDiscount_LinkClicked;
            // 
            // btnApplyDiscount
            // 
            btnApplyDiscount.BackColor = Color.HotPink;
            btnApplyDiscount.Dock = DockStyle.Fill;
            btnApplyDiscount.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            btnApplyDiscount.ForeColor = Color.Black;
            btnApplyDiscount.Image = (Image)resources.GetObject("btnApplyDiscount.Image");
            btnApplyDiscount.Location = new Point(125, 60);
            btnApplyDiscount.Margin = new Padding(0);
            btnApplyDiscount.Name = "btnApplyDiscount";
            btnApplyDiscount.Size = new Size(125, 60);
            btnApplyDiscount.TabIndex = 16;
            btnApplyDiscount.Text = "Apply Discount";
            btnApplyDiscount.UseVisualStyleBackColor = false;
            btnApplyDiscount.TextAlign = ContentAlignment.MiddleCenter;
            btnApplyDiscount.TextImageRelation = TextImageRelation.ImageAboveText;
            btnApplyDiscount.ImageAlign = ContentAlignment.MiddleCenter;
            btnApplyDiscount.Click += btnApplyDiscount_Click;
            // 
            // panelRight
            // 
            panelRight.BackColor = Color.Violet;
            panelRight.Controls.Add(ProEditionIcon);
            panelRight.Controls.Add(pictureBox1);
            panelRight.Controls.Add(btnAboutSoftware);
            panelRight.Controls.Add(btnCheckUpdates);
            panelRight.Controls.Add(Mypos_logo);
            panelRight.Controls.Add(pnlActionButtons);
            panelRight.Dock = DockStyle.Right;
            panelRight.Location = new Point(934, 0);
            panelRight.Name = "panelRight";
            panelRight.Size = new Size(250, 761);
            panelRight.TabIndex = 5;
            // 
            // ProEditionIcon
            // 
            ProEditionIcon.Image = (Image)resources.GetObject("ProEditionIcon.Image");
            ProEditionIcon.Location = new Point(88, 193);
            ProEditionIcon.Name = "ProEditionIcon";
            ProEditionIcon.Size = new Size(77, 54);
            ProEditionIcon.SizeMode = PictureBoxSizeMode.Zoom;
            ProEditionIcon.TabIndex = 21;
            ProEditionIcon.TabStop = false;
            // 
            // pictureBox1
            // 
            pictureBox1.BackColor = Color.White;
            pictureBox1.Image = (Image)resources.GetObject("pictureBox1.Image");
            pictureBox1.Location = new Point(63, 168);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(15, 15);
            pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            pictureBox1.TabIndex = 13;
            pictureBox1.TabStop = false;
            // 
            // btnAboutSoftware
            // 
            btnAboutSoftware.BackColor = Color.Teal;
            btnAboutSoftware.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            btnAboutSoftware.Location = new Point(57, 125);
            btnAboutSoftware.Name = "btnAboutSoftware";
            btnAboutSoftware.Size = new Size(134, 30);
            btnAboutSoftware.TabIndex = 11;
            btnAboutSoftware.Text = "About Software";
            btnAboutSoftware.UseVisualStyleBackColor = false;
            btnAboutSoftware.Click += Mypos_logo_Click;
            // 
            // btnCheckUpdates
            // 
            btnCheckUpdates.BackColor = Color.DodgerBlue;
            btnCheckUpdates.Font = new Font("Segoe UI Semibold", 9F, FontStyle.Bold | FontStyle.Italic, GraphicsUnit.Point, 0);
            btnCheckUpdates.ForeColor = Color.White;
            btnCheckUpdates.Location = new Point(57, 161);
            btnCheckUpdates.Name = "btnCheckUpdates";
            btnCheckUpdates.Size = new Size(134, 30);
            btnCheckUpdates.TabIndex = 12;
            btnCheckUpdates.Text = "Check For Updates";
            btnCheckUpdates.TextAlign = ContentAlignment.MiddleRight;
            btnCheckUpdates.UseVisualStyleBackColor = false;
            btnCheckUpdates.Click += btnCheckUpdates_Click;
            // 
            // Mypos_logo
            // 
            Mypos_logo.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            Mypos_logo.Cursor = Cursors.Hand;
            Mypos_logo.Image = (Image)resources.GetObject("Mypos_logo.Image");
            Mypos_logo.Location = new Point(32, 12);
            Mypos_logo.Name = "Mypos_logo";
            Mypos_logo.Size = new Size(185, 129);
            Mypos_logo.SizeMode = PictureBoxSizeMode.Zoom;
            Mypos_logo.TabIndex = 7;
            Mypos_logo.TabStop = false;
            Mypos_logo.Click += Mypos_logo_Click;
            // 
            // pnlActionButtons
            // 
            pnlActionButtons.Controls.Add(tblActionButtons);
            pnlActionButtons.Dock = DockStyle.Bottom;
            pnlActionButtons.Location = new Point(0, 411);
            pnlActionButtons.Margin = new Padding(0);
            pnlActionButtons.Name = "pnlActionButtons";
            pnlActionButtons.Size = new Size(250, 350);
            pnlActionButtons.TabIndex = 22;
            // 
            // tblActionButtons
            // 
            tblActionButtons.ColumnCount = 2;
            tblActionButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tblActionButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tblActionButtons.Controls.Add(btnManagementPreview, 0, 0);
            tblActionButtons.Controls.Add(btnAddManualSale, 1, 0);
            tblActionButtons.Controls.Add(btnRecordExpenses, 0, 1);
            tblActionButtons.Controls.Add(btnApplyDiscount, 1, 1);
            tblActionButtons.Controls.Add(btnPayment, 0, 2);
            tblActionButtons.Controls.Add(btnClearSale, 0, 3);
            tblActionButtons.Controls.Add(btnAddCustomer, 1, 3);
            tblActionButtons.Controls.Add(btnAddService, 0, 4);
            tblActionButtons.Controls.Add(btnMySales, 1, 4);
            tblActionButtons.Dock = DockStyle.Fill;
            tblActionButtons.Location = new Point(0, 0);
            tblActionButtons.Margin = new Padding(0);
            tblActionButtons.Name = "tblActionButtons";
            tblActionButtons.RowCount = 5;
            tblActionButtons.RowStyles.Add(new RowStyle(SizeType.Absolute, 60F));
            tblActionButtons.RowStyles.Add(new RowStyle(SizeType.Absolute, 60F));
            tblActionButtons.RowStyles.Add(new RowStyle(SizeType.Absolute, 90F));
            tblActionButtons.RowStyles.Add(new RowStyle(SizeType.Absolute, 60F));
            tblActionButtons.RowStyles.Add(new RowStyle(SizeType.Absolute, 60F));
            tblActionButtons.Size = new Size(250, 350);
            tblActionButtons.TabIndex = 0;
            // 
            // btnManagementPreview
            // 
            btnManagementPreview.BackColor = Color.MidnightBlue;
            btnManagementPreview.Dock = DockStyle.Fill;
            btnManagementPreview.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            btnManagementPreview.ForeColor = Color.White;
            btnManagementPreview.Image = (Image)resources.GetObject("btnManagementPreview.Image");
            btnManagementPreview.Location = new Point(0, 0);
            btnManagementPreview.Margin = new Padding(0);
            btnManagementPreview.Name = "btnManagementPreview";
            btnManagementPreview.Size = new Size(125, 60);
            btnManagementPreview.TabIndex = 0;
            btnManagementPreview.Text = "Management";
            btnManagementPreview.TextAlign = ContentAlignment.MiddleCenter;
            btnManagementPreview.TextImageRelation = TextImageRelation.ImageAboveText;
            btnManagementPreview.ImageAlign = ContentAlignment.MiddleCenter;
            btnManagementPreview.UseVisualStyleBackColor = false;
            btnManagementPreview.Click += btnManagementPreview_Click;
            // 
            // btnAddManualSale
            // 
            btnAddManualSale.BackColor = Color.Lavender;
            btnAddManualSale.Dock = DockStyle.Fill;
            btnAddManualSale.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            btnAddManualSale.ForeColor = Color.Black;
            btnAddManualSale.Image = (Image)resources.GetObject("btnAddManualSale.Image");
            btnAddManualSale.Location = new Point(125, 0);
            btnAddManualSale.Margin = new Padding(0);
            btnAddManualSale.Name = "btnAddManualSale";
            btnAddManualSale.Size = new Size(125, 60);
            btnAddManualSale.TabIndex = 14;
            btnAddManualSale.Text = "Add Past Sale";
            btnAddManualSale.TextAlign = ContentAlignment.MiddleCenter;
            btnAddManualSale.TextImageRelation = TextImageRelation.ImageAboveText;
            btnAddManualSale.ImageAlign = ContentAlignment.MiddleCenter;
            btnAddManualSale.UseVisualStyleBackColor = false;
            btnAddManualSale.Click += btnAddManualSale_Click;
            // 
            // btnRecordExpenses
            // 
            btnRecordExpenses.BackColor = Color.LightCoral;
            btnRecordExpenses.Dock = DockStyle.Fill;
            btnRecordExpenses.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            btnRecordExpenses.ForeColor = Color.Black;
            btnRecordExpenses.Image = (Image)resources.GetObject("btnRecordExpenses.Image");
            btnRecordExpenses.Location = new Point(0, 60);
            btnRecordExpenses.Margin = new Padding(0);
            btnRecordExpenses.Name = "btnRecordExpenses";
            btnRecordExpenses.Size = new Size(125, 60);
            btnRecordExpenses.TabIndex = 15;
            btnRecordExpenses.Text = "Record Expenses";
            btnRecordExpenses.TextAlign = ContentAlignment.MiddleCenter;
            btnRecordExpenses.TextImageRelation = TextImageRelation.ImageAboveText;
            btnRecordExpenses.ImageAlign = ContentAlignment.MiddleCenter;
            btnRecordExpenses.UseVisualStyleBackColor = false;
            btnRecordExpenses.Click += btnRecordExpenses_Click;
            // 
            // btnPayment
            // 
            btnPayment.BackColor = Color.LimeGreen;
            tblActionButtons.SetColumnSpan(btnPayment, 2);
            btnPayment.Dock = DockStyle.Fill;
            btnPayment.Font = new Font("Segoe UI Black", 9F, FontStyle.Bold);
            btnPayment.ForeColor = Color.Black;
            btnPayment.Image = (Image)resources.GetObject("btnPayment.Image");
            btnPayment.Location = new Point(0, 120);
            btnPayment.Margin = new Padding(0);
            btnPayment.Name = "btnPayment";
            btnPayment.Size = new Size(250, 90);
            btnPayment.TabIndex = 1;
            btnPayment.Text = "CHECKOUT";
            btnPayment.TextAlign = ContentAlignment.MiddleCenter;
            btnPayment.TextImageRelation = TextImageRelation.ImageAboveText;
            btnPayment.ImageAlign = ContentAlignment.MiddleCenter;
            btnPayment.UseVisualStyleBackColor = false;
            btnPayment.Click += btnPayment_Click;
            // 
            // btnClearSale
            // 
            btnClearSale.BackColor = Color.LightSalmon;
            btnClearSale.Dock = DockStyle.Fill;
            btnClearSale.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            btnClearSale.ForeColor = Color.Black;
            btnClearSale.Image = (Image)resources.GetObject("btnClearSale.Image");
            btnClearSale.Location = new Point(0, 210);
            btnClearSale.Margin = new Padding(0);
            btnClearSale.Name = "btnClearSale";
            btnClearSale.Size = new Size(125, 60);
            btnClearSale.TabIndex = 2;
            btnClearSale.Text = "Clear Cart";
            btnClearSale.TextAlign = ContentAlignment.MiddleCenter;
            btnClearSale.TextImageRelation = TextImageRelation.ImageAboveText;
            btnClearSale.ImageAlign = ContentAlignment.MiddleCenter;
            btnClearSale.UseVisualStyleBackColor = false;
            btnClearSale.Click += btnClearSale_Click;
            // 
            // btnAddCustomer
            // 
            btnAddCustomer.BackColor = Color.Aquamarine;
            btnAddCustomer.Dock = DockStyle.Fill;
            btnAddCustomer.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            btnAddCustomer.ForeColor = Color.Black;
            btnAddCustomer.Image = (Image)resources.GetObject("btnAddCustomer.Image");
            btnAddCustomer.Location = new Point(125, 210);
            btnAddCustomer.Margin = new Padding(0);
            btnAddCustomer.Name = "btnAddCustomer";
            btnAddCustomer.Size = new Size(125, 60);
            btnAddCustomer.TabIndex = 3;
            btnAddCustomer.Text = "Add Customer";
            btnAddCustomer.TextAlign = ContentAlignment.MiddleCenter;
            btnAddCustomer.TextImageRelation = TextImageRelation.ImageAboveText;
            btnAddCustomer.ImageAlign = ContentAlignment.MiddleCenter;
            btnAddCustomer.UseVisualStyleBackColor = false;
            btnAddCustomer.Click += btnAddCustomer_Click;
            // 
            // btnAddService
            // 
            btnAddService.BackColor = Color.Gold;
            btnAddService.Dock = DockStyle.Fill;
            btnAddService.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            btnAddService.ForeColor = Color.Black;
            btnAddService.Image = (Image)resources.GetObject("btnAddService.Image");
            btnAddService.Location = new Point(0, 270);
            btnAddService.Margin = new Padding(0);
            btnAddService.Name = "btnAddService";
            btnAddService.Size = new Size(125, 80);
            btnAddService.TabIndex = 20;
            btnAddService.Text = "Add Service";
            btnAddService.TextAlign = ContentAlignment.MiddleCenter;
            btnAddService.TextImageRelation = TextImageRelation.ImageAboveText;
            btnAddService.ImageAlign = ContentAlignment.MiddleCenter;
            btnAddService.UseVisualStyleBackColor = false;
            btnAddService.Click += btnAddService_Click;
            // 
            // btnMySales
            // 
            btnMySales.BackColor = Color.YellowGreen;
            btnMySales.Dock = DockStyle.Fill;
            btnMySales.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            btnMySales.ForeColor = Color.Black;
            btnMySales.Image = (Image)resources.GetObject("btnMySales.Image");
            btnMySales.Location = new Point(125, 270);
            btnMySales.Margin = new Padding(0);
            btnMySales.Name = "btnMySales";
            btnMySales.Size = new Size(125, 80);
            btnMySales.TabIndex = 6;
            btnMySales.Text = "My Sales";
            btnMySales.TextAlign = ContentAlignment.MiddleCenter;
            btnMySales.TextImageRelation = TextImageRelation.ImageAboveText;
            btnMySales.ImageAlign = ContentAlignment.MiddleCenter;
            btnMySales.UseVisualStyleBackColor = false;
            btnMySales.Click += btnMySales_Click;
            // 
            // panelBottom
            // 
            panelBottom.Controls.Add(tblTotals);
            panelBottom.Controls.Add(lblCustomer);
            panelBottom.Dock = DockStyle.Bottom;
            panelBottom.Location = new Point(0, 651);
            panelBottom.Name = "panelBottom";
            panelBottom.Size = new Size(934, 110);
            panelBottom.TabIndex = 4;
            // 
            // tblTotals
            // 
            tblTotals.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            tblTotals.ColumnCount = 2;
            tblTotals.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 90F));
            tblTotals.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tblTotals.Controls.Add(lblSubtotalCaption, 0, 0);
            tblTotals.Controls.Add(lblSubtotalValue, 1, 0);
            tblTotals.Controls.Add(lblDiscountCaption, 0, 1);
            tblTotals.Controls.Add(lblDiscountValue, 1, 1);
            tblTotals.Controls.Add(lnkRemoveDiscount, 1, 2);
            tblTotals.Controls.Add(lblDivider, 0, 3);
            tblTotals.Controls.Add(lblTotal, 0, 4);
            tblTotals.Location = new Point(650, 6);
            tblTotals.Margin = new Padding(0);
            tblTotals.Name = "tblTotals";
            tblTotals.RowCount = 5;
            tblTotals.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tblTotals.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tblTotals.RowStyles.Add(new RowStyle(SizeType.Absolute, 18F));
            tblTotals.RowStyles.Add(new RowStyle(SizeType.Absolute, 4F));
            tblTotals.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            tblTotals.Size = new Size(280, 95);
            tblTotals.TabIndex = 0;
            // 
            // MainForm
            // 
            BackColor = Color.Violet;
            ClientSize = new Size(1184, 761);
            Controls.Add(dgvCart);
            Controls.Add(lblEmpty);
            Controls.Add(lstSuggestions);
            Controls.Add(txtBarcode);
            Controls.Add(panelBottom);
            Controls.Add(panelRight);
            ForeColor = Color.Black;
            Icon = (Icon)resources.GetObject("$this.Icon");
            Name = "MainForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "DalriZo PRO Version";
            WindowState = FormWindowState.Maximized;
            Load += MainForm_Load;
            ((System.ComponentModel.ISupportInitialize)dgvCart).EndInit();
            panelRight.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)ProEditionIcon).EndInit();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).EndInit();
            ((System.ComponentModel.ISupportInitialize)Mypos_logo).EndInit();
            pnlActionButtons.ResumeLayout(false);
            tblActionButtons.ResumeLayout(false);
            panelBottom.ResumeLayout(false);
            tblTotals.ResumeLayout(false);
            tblTotals.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        private DataGridView dgvCart;
        private TextBox txtBarcode;
        private ListBox lstSuggestions;
        private Label lblEmpty;
        private Label lblTotal;
        private Label lblSubtotalCaption;
        private Label lblSubtotalValue;
        private Label lblDiscountCaption;
        private Label lblDiscountValue;
        private Label lblDivider;
        private LinkLabel lnkRemoveDiscount;
        private Button btnApplyDiscount;
        private Label lblCustomer;
        private Panel panelRight;
        private Panel panelBottom;
        private TableLayoutPanel tblTotals;
        private Panel pnlActionButtons;
        private TableLayoutPanel tblActionButtons;
        private Button btnPayment;
        private Button btnManagementPreview;
        private Button btnRecordExpenses;
        private Button btnMySales;
        private Button btnAddCustomer;
        private Button btnClearSale;
        private Button btnAddService;
        private PictureBox Mypos_logo;
        private Button btnAboutSoftware;
        private Button btnCheckUpdates;
        private PictureBox pictureBox1;
        private Button btnAddManualSale;
        private PictureBox ProEditionIcon;
    }
}
