/*
 * Shows stock purchases for a chosen date range and category in a grid, with a running total and a
 * PDF export. btnLoad_Click is the only refresh path: it queries StockPurchaseService, filters by
 * category in memory, binds a projected list to the grid and recomputes _totalPurchases. Delete
 * calls it again after removing a record, and Export reads the grid as it is shown and reuses the
 * same total, so Load must run before either handler has rows to work on.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DalriZo.Models;
using DalriZo.Services;
using DalriZo.UI;

namespace DalriZo.Forms;


public class StockPurchaseReportForm : Form
{
    readonly User _currentUser;

    System.ComponentModel.IContainer? components = null;

    DataGridView dgvPurchases = null!;
    DateTimePicker dtFrom = null!, dtTo = null!;
    Button btnLoad = null!, btnDelete = null!, btnExport = null!;
    Label lblTotal = null!;
    ComboBox cmbCategoryFilter = null!;
    Label lblCategory = null!;

    /// <summary>
    /// Sum of Amount over the rows last bound to the grid; it stays zero until Load runs.
    /// </summary>
    decimal _totalPurchases;

    public StockPurchaseReportForm(User currentUser)
    {
        InitializeComponent();

        _currentUser = currentUser;

        dtFrom.Value = DateTime.Today;
        dtTo.Value = DateTime.Today;

        LoadCategoryFilter();
    }

    void LoadCategoryFilter()
    {
        var categories = StockPurchaseCategoryService.GetActiveCategories();

        // Id 0 marks "no filter"; btnLoad_Click skips filtering when the selected Id is 0.
        categories.Insert(0, new StockPurchaseCategory { Id = 0, Name = "All Categories" });

        cmbCategoryFilter.DataSource = null;
        cmbCategoryFilter.DataSource = categories;
        cmbCategoryFilter.DisplayMember = "Name";
        cmbCategoryFilter.ValueMember = "Id";
        cmbCategoryFilter.SelectedIndex = 0;
    }

    private void btnLoad_Click(object sender, EventArgs e)
    {
        // Admin passes null so the report query gets no user restriction; any other role passes
        // its own Id. The role check is an exact, case-sensitive string comparison.
        int? userId = _currentUser.Role == "Admin"
            ? null : _currentUser.Id;

        var data = StockPurchaseService
            .GetStockPurchaseReport(
                dtFrom.Value,
                dtTo.Value,
                userId);

        // Filtering happens after the query, matching each record's Category text against the
        // selected Name rather than by Id.
        if (cmbCategoryFilter.SelectedItem is StockPurchaseCategory selected
            && selected.Id != 0)
        {
            data = data.Where(x =>
                    x.Category == selected.Name)
                .ToList();
        }



        // The property names here become the grid's column names and headers, so the "Id" cell
        // read by Delete and the "Amount" header found by Export depend on them. Converting Amount
        // to decimal keeps the sum exact.
        var displayData =
            data.Select(x => new
            {
                x.Id,
                x.PurchaseDate,
                Amount = Convert.ToDecimal(x.Amount),
                x.Description,
                x.Category,
                x.CreatedBy,
                x.CreatedAt
            }).ToList();

        dgvPurchases.DataSource = null;
        dgvPurchases.DataSource = displayData;

        // Reset before summing so a reload replaces the total; for example, 1500 and 250.50 show
        // "KES 1,750.50" under N2 formatting.
        _totalPurchases = 0;

        foreach (var item in displayData)
            _totalPurchases += item.Amount;


        lblTotal.Text =
            $"Total Purchases: KES {_totalPurchases:N2}";
    }

    private void btnDelete_Click(object sender, EventArgs e)
    {
        // The role is checked here because the Delete button is shown to every user.
        if (_currentUser.Role != "Admin")
        {
            MessageBox.Show(
                "Only administrators can delete purchases.");

            return;
        }

        if (dgvPurchases.CurrentRow == null)
        {
            MessageBox.Show("Select a record first.");
            return;
        }

        var idObj =
            dgvPurchases.CurrentRow.Cells["Id"].Value;

        if (idObj == null)
            return;

        int id = Convert.ToInt32(idObj);

        if (MessageBox.Show(
                "Delete this stock purchase permanently?",
                "Confirm",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Warning)
            != DialogResult.Yes)
            return;

        StockPurchaseService.DeleteStockPurchase(id);

        // Sender and args are unused, so passing null just reruns the load with the current dates
        // and filter.
        btnLoad_Click(null!, null!);
    }

    private void btnExport_Click(object sender, EventArgs e)
    {
        // AllowUserToAddRows is off, so a count of zero means nothing has been loaded.
        if (dgvPurchases.Rows.Count == 0)
        {
            MessageBox.Show("No data to export.");
            return;
        }

        // Get visible headers
        var headers = dgvPurchases.Columns
            .Cast<DataGridViewColumn>()
            .Where(c => c.Visible)
            .Select(c => c.HeaderText)
            .ToList();

        var rows = new List<List<string>>();

        // Get visible row values
        foreach (DataGridViewRow row in dgvPurchases.Rows)
        {
            var values = new List<string>();

            foreach (DataGridViewColumn column in dgvPurchases.Columns)
            {
                if (!column.Visible)
                    continue;

                values.Add(
                    row.Cells[column.Index]
                        .Value?.ToString() ?? string.Empty
                );
            }

            rows.Add(values);
        }

        using var saveDialog = new SaveFileDialog
        {
            Filter = "PDF Files (*.pdf)|*.pdf",
            DefaultExt = "pdf",
            AddExtension = true,
            FileName =
                $"StockPurchaseReport_{DateTime.Now:yyyyMMdd_HHmmss}.pdf"
        };

        if (saveDialog.ShowDialog() != DialogResult.OK)
            return;

        // This is the position of Amount among visible headers, matching each row's value list,
        // and -1 if there is no such column.
        var amountIndex =
            headers.IndexOf("Amount");

        PdfExportService.ExportTable(
            saveDialog.FileName,
            "Stock Purchase Report",
            headers,
            rows,
            amountIndex,
            "TOTAL PURCHASES",
            _totalPurchases,
            0m,
            0m,
            _totalPurchases,
            0m);
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
            components.Dispose();

        base.Dispose(disposing);
    }

    void InitializeComponent()
    {
        dgvPurchases = new DataGridView();
        dtFrom = new DateTimePicker();
        dtTo = new DateTimePicker();
        btnLoad = new Button();
        btnDelete = new Button();
        btnExport = new Button();
        lblTotal = new Label();
        cmbCategoryFilter = new ComboBox();
        lblCategory = new Label();

        ((System.ComponentModel.ISupportInitialize)dgvPurchases).BeginInit();
        SuspendLayout();

        dgvPurchases.AllowUserToAddRows = false;
        dgvPurchases.AllowUserToResizeRows = false;
        dgvPurchases.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
        dgvPurchases.BackgroundColor = Color.White;
        dgvPurchases.BorderStyle = BorderStyle.None;
        dgvPurchases.Location = new Point(20, 60);
        dgvPurchases.MultiSelect = false;
        dgvPurchases.Name = "dgvPurchases";
        dgvPurchases.ReadOnly = true;
        dgvPurchases.RowHeadersVisible = false;
        dgvPurchases.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        dgvPurchases.Size = new Size(860, 350);
        dgvPurchases.TabIndex = 0;

        dtFrom.Format = DateTimePickerFormat.Short;
        dtFrom.Location = new Point(20, 20);
        dtFrom.Name = "dtFrom";
        dtFrom.Size = new Size(120, 23);
        dtFrom.TabIndex = 1;

        dtTo.Format = DateTimePickerFormat.Short;
        dtTo.Location = new Point(150, 20);
        dtTo.Name = "dtTo";
        dtTo.Size = new Size(120, 23);
        dtTo.TabIndex = 2;

        btnLoad.BackColor = Color.White;
        btnLoad.Location = new Point(280, 20);
        btnLoad.Name = "btnLoad";
        btnLoad.Size = new Size(90, 27);
        btnLoad.TabIndex = 3;
        btnLoad.Text = "Load";
        btnLoad.UseVisualStyleBackColor = false;
        btnLoad.Click += btnLoad_Click;

        btnDelete.BackColor = Color.Crimson;
        btnDelete.Location = new Point(640, 20);
        btnDelete.Name = "btnDelete";
        btnDelete.Size = new Size(75, 27);
        btnDelete.TabIndex = 6;
        btnDelete.Text = "Delete";
        btnDelete.UseVisualStyleBackColor = false;
        btnDelete.Click += btnDelete_Click;

        btnExport.BackColor = Color.Plum;
        btnExport.Location = new Point(730, 20);
        btnExport.Name = "btnExport";
        btnExport.Size = new Size(150, 27);
        btnExport.TabIndex = 7;
        btnExport.Text = "Export PDF";
        btnExport.UseVisualStyleBackColor = false;
        btnExport.Click += btnExport_Click;

        lblTotal.Font = UiTheme.FontBigTotal;
        lblTotal.Location = new Point(20, 420);
        lblTotal.Name = "lblTotal";
        lblTotal.Size = new Size(400, 30);
        lblTotal.TabIndex = 8;
        lblTotal.Text = "Total Purchases: KES 0.00";

        cmbCategoryFilter.DropDownStyle = ComboBoxStyle.DropDownList;
        cmbCategoryFilter.Location = new Point(445, 20);
        cmbCategoryFilter.Name = "cmbCategoryFilter";
        cmbCategoryFilter.Size = new Size(180, 23);
        cmbCategoryFilter.TabIndex = 5;

        lblCategory.AutoSize = true;
        lblCategory.Location = new Point(380, 24);
        lblCategory.Name = "lblCategory";
        lblCategory.Size = new Size(58, 15);
        lblCategory.TabIndex = 4;
        lblCategory.Text = "Category:";

        BackColor = Color.Aqua;
        ClientSize = new Size(920, 470);
        Controls.Add(dgvPurchases);
        Controls.Add(dtFrom);
        Controls.Add(dtTo);
        Controls.Add(btnLoad);
        Controls.Add(lblCategory);
        Controls.Add(cmbCategoryFilter);
        Controls.Add(btnDelete);
        Controls.Add(btnExport);
        Controls.Add(lblTotal);
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "StockPurchaseReportForm";
        ShowIcon = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.CenterParent;
        Text = "Stock Purchase Report";

        ((System.ComponentModel.ISupportInitialize)dgvPurchases).EndInit();
        ResumeLayout(false);
        PerformLayout();
    }
}
