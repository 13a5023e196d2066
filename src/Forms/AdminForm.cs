/*
 * Administrator menu window that checks the signed-in user's role, then opens each management
 * screen as a modal dialog owned by this window. Every button click creates its screen, shows it,
 * and disposes it when it closes. The restore and logout actions ask for a Yes before acting. The
 * only shared state is the signed-in user, which is handed to the screens whose constructors
 * accept it.
 */
using DalriZo.Data;
using DalriZo.Models;
using DalriZo.Forms;

namespace DalriZo.Forms;

public class AdminForm : Form
{
    /// <summary>
    /// Set once in the constructor and passed unchanged to every child screen that takes a user.
    /// </summary>
    private readonly User _currentUser;
    /// <summary>
    /// Disposed in Dispose only when it is non-null.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    private Button btnProducts;
    private Button btnReports;
    private Button btnUsers;
    private Button btnUnpaidSales;
    private Button btnShopSettings;
    private Button btnRestore;
    private Button btnLogout;
    private Button btnCustomers;
    private Button btnDashboard;
    private Button btnSmsIntegration;
    private Button btnStkIntegration;
    private Button btnStock;
    private Button btnAddExpense;
    private Button btnExpensesReport;
    private Button btnAddStockPurchase;
    private Button btnStockPurchaseReport;

    public AdminForm(User currentUser)
    {
        // Runs first so the buttons and their click handlers exist before the role check can close
        // the form.
        InitializeComponent();

        _currentUser = currentUser;

        StartPosition = FormStartPosition.CenterParent;
        Text = "Admin Panel";

        // The comparison is exact and case-sensitive: a role of "admin" or "Admin " is denied, and
        // the message appears while the form is still being constructed.
        if (_currentUser.Role != "Admin")
        {
            MessageBox.Show("Access denied.", "Security",
                MessageBoxButtons.OK, MessageBoxIcon.Error);

            // Closed on Load: before the handle exists Close disposes the form, and the caller's
            // ShowDialog would throw.
            Load += (s, e) => Close();
        }
    }

    private void btnProducts_Click(object sender, EventArgs e)
    {
        // The using declaration disposes the child screen once ShowDialog returns, so each click
        // gets a fresh instance; the same pattern is used by every button handler below.
        using var form = new InventoryForm(_currentUser);
        form.ShowDialog(this);
    }

    private void btnReports_Click(object sender, EventArgs e)
    {
        using var form = new ReportsForm(_currentUser);
        form.ShowDialog(this);
    }

    private void btnUsers_Click(object sender, EventArgs e)
    {
        using var form = new UsersForm(_currentUser);
        form.ShowDialog(this);
    }

    private void btnShopSettings_Click(object sender, EventArgs e)
    {
        using var form = new ShopSettingsForm();
        form.ShowDialog(this);
    }

    private void btnSmsIntegration_Click(object sender, EventArgs e)
    {
        using var form = new DalriZo.Forms.SmsSettingsForm();
        form.ShowDialog(this);
    }

    private void btnStkIntegration_Click(object sender, EventArgs e)
    {
        using var form = new StkSettingsForm();
        form.ShowDialog(this);
    }

    private void btnUnpaidSales_Click(object sender, EventArgs e)
    {
        using var form = new UnpaidSalesForm(_currentUser);
        form.ShowDialog(this);
    }

    private void btnCustomers_Click(object sender, EventArgs e)
    {
        using var form = new CustomersForm();
        form.ShowDialog(this);
    }

    /// <summary>
    /// On failure, the exception's message is shown in place of the success box.
    /// </summary>
    private void btnBackup_Click(object sender, EventArgs e)
    {
        try
        {
            DatabaseBackupService.Backup();

            MessageBox.Show(
                "Database backup completed successfully.",
                "Backup",
                MessageBoxButtons.OK,
                MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message, "Backup Error");
        }
    }

    private void btnRestore_Click(object sender, EventArgs e)
    {
        // Anything other than Yes, including closing the box, returns before the restore starts.
        var confirm = MessageBox.Show(
            "Restore database now?\nApplication restart required.",
            "Confirm Restore",
            MessageBoxButtons.YesNo,
            MessageBoxIcon.Warning);

        if (confirm != DialogResult.Yes)
            return;

        try
        {
            // The success message asks for a restart; the application is not restarted here.
            DatabaseBackupService.Restore();

            MessageBox.Show(
                "Database restored successfully.\nRestart application.",
                "Restore Complete",
                MessageBoxButtons.OK,
                MessageBoxIcon.Information);
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message, "Restore Error");
        }
    }

    private void btnLogout_Click(object sender, EventArgs e)
    {
        var confirm = MessageBox.Show(
            "Are you sure you want to logout?",
            "Logout",
            MessageBoxButtons.YesNo,
            MessageBoxIcon.Question);

        if (confirm != DialogResult.Yes)
            return;

        // This form closes first, then its owner. When the form was shown without an owner, Owner
        // is null and only this form closes.
        this.Close();
        this.Owner?.Close();
    }

    private void btnStock_Click(object sender, EventArgs e)
    {
        using var form = new DalriZo.Forms.StockForm();
        form.ShowDialog(this);
    }

    private void btnDashboard_Click(object sender, EventArgs e)
    {
        using var form = new DashboardForm();
        form.ShowDialog(this);
    }

    private void btnAddExpense_Click(object sender, EventArgs e)
    {
        using var form = new ExpenseForm(_currentUser);
        form.ShowDialog(this);
    }

    private void btnExpensesReport_Click(object sender, EventArgs e)
    {
        using var form = new ExpensesReportForm(_currentUser);
        form.ShowDialog(this);
    }

    private void btnAddStockPurchase_Click(object sender, EventArgs e)
    {
        using var form = new AddStockPurchaseForm(_currentUser);
        form.ShowDialog(this);
    }

    private void btnStockPurchaseReport_Click(object sender, EventArgs e)
    {
        using var form = new StockPurchaseReportForm(_currentUser);
        form.ShowDialog(this);
    }
    /// <summary>
    /// Releases the designer container before base cleanup.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Buttons sit in three columns at x = 24, 230 and 436, with rows 51 pixels apart (64, 115,
    /// 166, 217, 268), and Logout sits alone in the middle column at y = 337. SuspendLayout and
    /// ResumeLayout(false) batch layout while the controls are added. The fixed-dialog border with
    /// no minimize or maximize box keeps the window a fixed 659 × 461.
    /// </summary>
    private void InitializeComponent()
    {
        btnProducts = new Button();
        btnReports = new Button();
        btnUsers = new Button();
        btnUnpaidSales = new Button();
        btnShopSettings = new Button();
        btnSmsIntegration = new Button();
        btnStkIntegration = new Button(); 
        btnRestore = new Button();
        btnLogout = new Button();
        btnStock = new Button();
        btnCustomers = new Button();
        btnDashboard = new Button();
        btnAddExpense = new Button();
        btnExpensesReport = new Button();
        btnAddStockPurchase = new Button();
        btnStockPurchaseReport = new Button();
        SuspendLayout();
        // 
        // btnProducts
        // 
        btnProducts.BackColor = Color.White;
        btnProducts.Location = new Point(24, 64);
        btnProducts.Name = "btnProducts";
        btnProducts.Size = new Size(200, 45);
        btnProducts.TabIndex = 0;
        btnProducts.Text = "Manage Products";
        btnProducts.UseVisualStyleBackColor = false;
        btnProducts.Click += btnProducts_Click;
        // 
        // btnReports
        // 
        btnReports.BackColor = Color.White;
        btnReports.Location = new Point(230, 64);
        btnReports.Name = "btnReports";
        btnReports.Size = new Size(200, 45);
        btnReports.TabIndex = 1;
        btnReports.Text = "Income Reports";
        btnReports.UseVisualStyleBackColor = false;
        btnReports.Click += btnReports_Click;
        // 
        // btnUsers
        // 
        btnUsers.BackColor = Color.White;
        btnUsers.Location = new Point(230, 268);
        btnUsers.Name = "btnUsers";
        btnUsers.Size = new Size(200, 45);
        btnUsers.TabIndex = 2;
        btnUsers.Text = "Users";
        btnUsers.UseVisualStyleBackColor = false;
        btnUsers.Click += btnUsers_Click;
        // 
        // btnUnpaidSales
        // 
        btnUnpaidSales.BackColor = Color.White;
        btnUnpaidSales.Location = new Point(24, 268);
        btnUnpaidSales.Name = "btnUnpaidSales";
        btnUnpaidSales.Size = new Size(200, 45);
        btnUnpaidSales.TabIndex = 3;
        btnUnpaidSales.Text = "Unpaid / Credit Sales";
        btnUnpaidSales.UseVisualStyleBackColor = false;
        btnUnpaidSales.Click += btnUnpaidSales_Click;
        // 
        // btnShopSettings
        // 
        btnShopSettings.BackColor = Color.Gold;
        btnShopSettings.Location = new Point(436, 115);
        btnShopSettings.Name = "btnShopSettings";
        btnShopSettings.Size = new Size(200, 45);
        btnShopSettings.TabIndex = 4;
        btnShopSettings.Text = "Shop Settings";
        btnShopSettings.UseVisualStyleBackColor = false;
        btnShopSettings.Click += btnShopSettings_Click;

        btnSmsIntegration.BackColor = Color.LightGreen;
        btnSmsIntegration.Location = new Point(436, 166);
        btnSmsIntegration.Name = "btnSmsIntegration";
        btnSmsIntegration.Size = new Size(200, 45);
        btnSmsIntegration.TabIndex = 11;
        btnSmsIntegration.Text = "SMS Integration";
        btnSmsIntegration.UseVisualStyleBackColor = false;
        btnSmsIntegration.Click += btnSmsIntegration_Click;

        btnStkIntegration.BackColor = Color.LightSkyBlue;
        btnStkIntegration.Location = new Point(436, 217);
        btnStkIntegration.Name = "btnStkIntegration";
        btnStkIntegration.Size = new Size(200, 45);
        btnStkIntegration.TabIndex = 12;
        btnStkIntegration.Text = "STK Integration";
        btnStkIntegration.UseVisualStyleBackColor = false;
        btnStkIntegration.Click += btnStkIntegration_Click;
        // 
        // btnRestore
        // 
        btnRestore.BackColor = Color.Plum;
        btnRestore.Location = new Point(436, 268);
        btnRestore.Name = "btnRestore";
        btnRestore.Size = new Size(200, 45);
        btnRestore.TabIndex = 6;
        btnRestore.Text = "Restore Database";
        btnRestore.UseVisualStyleBackColor = false;
        btnRestore.Click += btnRestore_Click;
        // 
        // btnLogout
        // 
        btnLogout.BackColor = Color.Crimson;
        btnLogout.ForeColor = Color.Black;
        btnLogout.Location = new Point(230, 337);
        btnLogout.Name = "btnLogout";
        btnLogout.Size = new Size(200, 45);
        btnLogout.TabIndex = 7;
        btnLogout.Text = "Logout";
        btnLogout.UseVisualStyleBackColor = false;
        btnLogout.Click += btnLogout_Click;
        // 
        // btnStock
        // 
        btnStock.BackColor = Color.White;
        btnStock.Location = new Point(24, 115);
        btnStock.Name = "btnStock";
        btnStock.Size = new Size(200, 45);
        btnStock.TabIndex = 8;
        btnStock.Text = "View Current Stock";
        btnStock.UseVisualStyleBackColor = false;
        btnStock.Click += btnStock_Click;
        // 
        // btnCustomers
        // 
        btnCustomers.BackColor = Color.White;
        btnCustomers.Location = new Point(230, 115);
        btnCustomers.Name = "btnCustomers";
        btnCustomers.Size = new Size(200, 45);
        btnCustomers.TabIndex = 4;
        btnCustomers.Text = "Customers";
        btnCustomers.UseVisualStyleBackColor = false;
        btnCustomers.Click += btnCustomers_Click;
        // 
        // btnDashboard
        // 
        btnDashboard.BackColor = Color.LightSkyBlue;
        btnDashboard.Location = new Point(436, 64);
        btnDashboard.Name = "btnDashboard";
        btnDashboard.Size = new Size(200, 45);
        btnDashboard.TabIndex = 9;
        btnDashboard.Text = "Store Dashboard";
        btnDashboard.UseVisualStyleBackColor = false;
        btnDashboard.Click += btnDashboard_Click;
        // 
        // btnAddExpense
        // 
        btnAddExpense.BackColor = Color.White;
        btnAddExpense.Location = new Point(24, 166);
        btnAddExpense.Name = "btnAddExpense";
        btnAddExpense.Size = new Size(200, 45);
        btnAddExpense.TabIndex = 13;
        btnAddExpense.Text = "Record Expenses";
        btnAddExpense.UseVisualStyleBackColor = false;
        btnAddExpense.Click += btnAddExpense_Click;
        // 
        // btnExpensesReport
        // 
        btnExpensesReport.BackColor = Color.White;
        btnExpensesReport.Location = new Point(230, 166);
        btnExpensesReport.Name = "btnExpensesReport";
        btnExpensesReport.Size = new Size(200, 45);
        btnExpensesReport.TabIndex = 14;
        btnExpensesReport.Text = "Expenses Reports";
        btnExpensesReport.UseVisualStyleBackColor = false;
        btnExpensesReport.Click += btnExpensesReport_Click;
        // 
        // btnAddStockPurchase
        // 
        btnAddStockPurchase.BackColor = Color.White;
        btnAddStockPurchase.Location = new Point(24, 217);
        btnAddStockPurchase.Name = "btnAddStockPurchase";
        btnAddStockPurchase.Size = new Size(200, 45);
        btnAddStockPurchase.TabIndex = 15;
        btnAddStockPurchase.Text = "Record Stock Purchased";
        btnAddStockPurchase.UseVisualStyleBackColor = false;
        btnAddStockPurchase.Click += btnAddStockPurchase_Click;
        // 
        // btnStockPurchaseReport
        // 
        btnStockPurchaseReport.BackColor = Color.White;
        btnStockPurchaseReport.Location = new Point(230, 217);
        btnStockPurchaseReport.Name = "btnStockPurchaseReport";
        btnStockPurchaseReport.Size = new Size(200, 45);
        btnStockPurchaseReport.TabIndex = 16;
        btnStockPurchaseReport.Text = "See Purchased Stocks";
        btnStockPurchaseReport.UseVisualStyleBackColor = false;
        btnStockPurchaseReport.Click += btnStockPurchaseReport_Click;
        // 
        // AdminForm
        // 
        BackColor = Color.Aqua;
        ClientSize = new Size(659, 461);
        Controls.Add(btnStockPurchaseReport);
        Controls.Add(btnAddStockPurchase);
        Controls.Add(btnExpensesReport);
        Controls.Add(btnAddExpense);
        Controls.Add(btnStock);
        Controls.Add(btnProducts);
        Controls.Add(btnReports);
        Controls.Add(btnUsers);
        Controls.Add(btnUnpaidSales);
        Controls.Add(btnCustomers);
        Controls.Add(btnShopSettings);
        Controls.Add(btnSmsIntegration);
        Controls.Add(btnStkIntegration);
        Controls.Add(btnRestore);
        Controls.Add(btnDashboard);
        Controls.Add(btnLogout);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "AdminForm";
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        Text = "Admin Panel";
        ResumeLayout(false);
    }
}
