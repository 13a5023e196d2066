/*
 * Lists the active services (ServiceService.GetActiveServices) with their category and price, and
 * hands the chosen one back in SelectedService: by Select, Enter or a double-click on a row.
 */
using DalriZo.Models;
using DalriZo.Services;
using DalriZo.UI;

namespace DalriZo.Forms
{
    public class ServiceSelectionForm : Form
    {
        private DataGridView dgvServices;
        private Button btnSelect;
        private Button btnCancel;

        /// <summary>The service chosen; null until one is.</summary>
        public Service? SelectedService { get; private set; }

        public ServiceSelectionForm()
        {
            InitializeComponent();
            DataGridViewTheme.Apply(dgvServices);
            // Each active service becomes a row whose price is already text in the current
            // culture's number format, such as 1,500.00, and the Service object itself is carried
            // in a Service column.
            dgvServices.DataSource = ServiceService.GetActiveServices()
                .Select(s => new { s.Name, Category = s.CategoryName, Price = s.Price.ToString("N2"), Service = s })
                .ToList();
            // That column only carries the object back to btnSelect_Click, so it is hidden; it
            // exists only once DataSource is set.
            dgvServices.Columns["Service"].Visible = false;
        }

        private void btnSelect_Click(object? sender, EventArgs e)
        {
            // CurrentRow is null when the list is empty.
            if (dgvServices.CurrentRow?.Cells["Service"].Value is not Service service)
            {
                CustomMessageBox.ShowBox("No Service Selected", "Please select a service from the list.", CustomMessageType.Warning);
                return;
            }

            SelectedService = service;
            // OK tells the caller that SelectedService is set.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            DialogLayout.Frame(this, "Add Service", 560, 440);

            dgvServices = new DataGridView
            {
                Dock = DockStyle.Fill,
                AllowUserToAddRows = false,
                ReadOnly = true,
                MultiSelect = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
            };
            dgvServices.CellDoubleClick += (_, e) =>
            {
                if (e.RowIndex >= 0)
                    btnSelect_Click(dgvServices, EventArgs.Empty);
            };
            var pnlList = new Panel { Dock = DockStyle.Fill, Padding = new Padding(DialogLayout.Left, 12, 16, 0) };
            pnlList.Controls.Add(dgvServices);

            var pnlFooter = new Panel { Dock = DockStyle.Bottom, Height = 56 };
            btnSelect = DialogLayout.Button(pnlFooter, "Select", 426, 12, true, btnSelect_Click);
            btnCancel = DialogLayout.Button(pnlFooter, "Cancel", 306, 12, false, (_, _) => Close());
            btnCancel.DialogResult = DialogResult.Cancel;

            Controls.Add(pnlList);
            Controls.Add(pnlFooter);
            DialogLayout.Header(this, "Choose a service", 46);
            AcceptButton = btnSelect;
            CancelButton = btnCancel;
            ResumeLayout(false);
        }
    }
}
