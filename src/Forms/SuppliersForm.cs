/*
 * Shows the shop's suppliers in a grid and lets staff add, edit, disable or re-enable them.
 * LoadSuppliers reads the full list from SupplierService into _allSuppliers and binds it to the
 * grid through _bindingSource. Each successful add, edit or status change calls LoadSuppliers
 * again, so the grid follows the stored data. Typing in the search box swaps the binding source's
 * data for a filtered copy of _allSuppliers and never calls the service. Each rebind raises
 * DataBindingComplete, which fills the computed Status column and greys inactive rows, while
 * selection changes keep the Disable/Enable button in step with the current row.
 */
using DalriZo.Models;
using DalriZo.Services;
using DalriZo.UI;

namespace DalriZo.Forms
{
    public partial class SuppliersForm : Form
    {
        /// <summary>
        /// Passed unchanged into the details dialog and the disable and enable service calls; this
        /// form never reads it itself.
        /// </summary>
        private readonly User _currentUser;

        /// <summary>
        /// Master copy of the last load. Search always filters this list, so clearing the search
        /// restores every row without another read.
        /// </summary>
        private List<Supplier> _allSuppliers = new();

        /// <summary>
        /// Sits between the grid and whichever list is current, so search can replace its
        /// DataSource while the grid stays bound to the same source.
        /// </summary>
        private readonly BindingSource _bindingSource = new();

        public SuppliersForm(User currentUser)
        {
            InitializeComponent();

            _currentUser = currentUser;

            txtSearch.TextChanged += TxtSearch_TextChanged;

            // Wired before LoadSuppliers runs, so the first bind goes through the same Status and
            // colour handling as later ones.
            dgvSuppliers.DataBindingComplete += DgvSuppliers_DataBindingComplete;
            dgvSuppliers.SelectionChanged += DgvSuppliers_SelectionChanged;

            LoadSuppliers();
        }

        private void LoadSuppliers()
        {
            // Called on every load, including after each add, edit and status change, and always
            // before the list is read.
            SupplierService.NormalizeStoredPhoneNumbers();

            // Replaces the master list. Search text still in the box is not reapplied, so after a
            // reload the grid shows every supplier until the text changes again.
            _allSuppliers = SupplierService.GetAllSuppliers();

            _bindingSource.DataSource = _allSuppliers;

            // The grid builds its columns from Supplier's public properties, which is why
            // ConfigureGrid looks each column up by property name.
            dgvSuppliers.DataSource = _bindingSource;

            DataGridViewTheme.Apply(dgvSuppliers);

            ConfigureGrid();

            // Sets the button for whichever row is current after the rebind, or disables it if
            // there is none.
            UpdateSupplierActionButton();
        }

        private void ConfigureGrid()
        {
            // Each lookup is null-checked because the columns are generated from the bound type,
            // so a missing property only skips its step instead of throwing.
            if (dgvSuppliers.Columns["Id"] != null)
            {
                dgvSuppliers.Columns["Id"].Visible = false;
            }

            if (dgvSuppliers.Columns["SupplierCode"] != null)
            {
                dgvSuppliers.Columns["SupplierCode"].HeaderText = "Code";
            }
            
            if (dgvSuppliers.Columns["Name"] != null)
            {
                dgvSuppliers.Columns["Name"].HeaderText = "Supplier Name";
            }

            if (dgvSuppliers.Columns["ContactPerson"] != null)
            {
                dgvSuppliers.Columns["ContactPerson"].HeaderText = "Contact Person";
            }

            if (dgvSuppliers.Columns["Phone"] != null)
            {
                dgvSuppliers.Columns["Phone"].HeaderText = "Phone";
            }

            if (dgvSuppliers.Columns["Email"] != null)
            {
                dgvSuppliers.Columns["Email"].Visible = false;
            }

            if (dgvSuppliers.Columns["Address"] != null)
            {
                dgvSuppliers.Columns["Address"].Visible = false;
            }

            if (dgvSuppliers.Columns["Notes"] != null)
            {
                dgvSuppliers.Columns["Notes"].Visible = false;
            }
            // IsActive stays bound but hidden; its value is still read from the bound Supplier to
            // fill Status and set the row colours.
            if (dgvSuppliers.Columns["IsActive"] != null)
            {
                dgvSuppliers.Columns["IsActive"].Visible = false;
            }

            if (dgvSuppliers.Columns["CreatedBy"] != null)
            {
                dgvSuppliers.Columns["CreatedBy"].Visible = false;
            }

            if (dgvSuppliers.Columns["CreatedAt"] != null)
            {
                dgvSuppliers.Columns["CreatedAt"].Visible = false;
            }

            // Status is not a Supplier property, so it is an unbound column added once. It
            // survives rebinding, which is why it is only added when absent, but its cells must be
            // refilled by code after every bind.
            if (dgvSuppliers.Columns["Status"] == null)
            {
                dgvSuppliers.Columns.Add(new DataGridViewTextBoxColumn
                {
                    Name = "Status",
                    HeaderText = "Status",
                    ReadOnly = true
                });
            }

            // Rows whose bound item is not a Supplier keep an empty Status cell.
            foreach (DataGridViewRow row in dgvSuppliers.Rows)
            {
                if (row.DataBoundItem is Supplier supplier)
                {
                    row.Cells["Status"].Value = supplier.IsActive
                        ? "Active"
                        : "Disabled";
                }
            }
        }

        /// <summary>
        /// Raised after each bind, including when search replaces the DataSource, so the rows
        /// created by that bind get their Status and colours here.
        /// </summary>
        private void DgvSuppliers_DataBindingComplete(
            object? sender,
            DataGridViewBindingCompleteEventArgs e)
        {
            if (dgvSuppliers.Columns["Status"] == null)
            {
                dgvSuppliers.Columns.Add(new DataGridViewTextBoxColumn
                {
                    Name = "Status",
                    HeaderText = "Status",
                    ReadOnly = true
                });
            }

            foreach (DataGridViewRow row in dgvSuppliers.Rows)
            {
                if (row.DataBoundItem is Supplier supplier)
                {
                    row.Cells["Status"].Value = supplier.IsActive
                        ? "Active"
                        : "Disabled";
                }
            }

            // Colours depend on IsActive, so they are set again after every bind rather than once.
            ApplySupplierRowAppearance();
        }

        private void ApplySupplierRowAppearance()
        {
            foreach (DataGridViewRow row in dgvSuppliers.Rows)
            {
                if (row.DataBoundItem is Supplier supplier)
                {
                    row.Cells["Status"].Value = supplier.IsActive
                        ? "Active"
                        : "Disabled";

                    // Every row is given a colour either way, so a row's text colour depends only
                    // on its supplier's current IsActive and never on an earlier style.
                    if (supplier.IsActive)
                    {
                        row.DefaultCellStyle.ForeColor =
                            dgvSuppliers.DefaultCellStyle.ForeColor;
                    }
                    else
                    {
                        row.DefaultCellStyle.ForeColor = Color.Gray;
                    }
                }
            }
        }

        private void DgvSuppliers_SelectionChanged(
            object? sender,
            EventArgs e)
        {
            // Restyles all rows on each selection move, then updates the button for the new
            // current row.
            ApplySupplierRowAppearance();
            UpdateSupplierActionButton();
        }

        /// <summary>
        /// Turns the button into a toggle. With no current row it is disabled with system colours;
        /// an active supplier shows a red Disable and an inactive one a green Enable.
        /// btnDisable_Click branches on the same IsActive value, so the label always matches the
        /// action taken.
        /// </summary>
        private void UpdateSupplierActionButton()
        {
            var supplier = GetSelectedSupplier();

            if (supplier == null)
            {
                btnDisable.Text = "Disable";
                btnDisable.Enabled = false;
                btnDisable.BackColor = SystemColors.Control;
                btnDisable.ForeColor = SystemColors.ControlText;
                return;
            }

            btnDisable.Enabled = true;

            if (supplier.IsActive)
            {
                btnDisable.Text = "Disable";
                btnDisable.BackColor = Color.Firebrick;
                btnDisable.ForeColor = Color.White;
            }
            else
            {
                btnDisable.Text = "Enable";
                btnDisable.BackColor = Color.ForestGreen;
                btnDisable.ForeColor = Color.White;
            }
        }

        private Supplier? GetSelectedSupplier()
        {
            // Uses CurrentRow; with MultiSelect off and full-row selection it is the selected row.
            // Returns null when no row is current, for example when a search matches nothing.
            if (dgvSuppliers.CurrentRow == null)
            {
                return null;
            }

            return dgvSuppliers.CurrentRow.DataBoundItem as Supplier;
        }

        private void TxtSearch_TextChanged(object? sender, EventArgs e)
        {
            // Trimmed and lower-cased once. For example, "  ACME " becomes "acme" and matches a
            // code, name or contact such as "Acme Ltd".
            string search = txtSearch.Text.Trim().ToLower();

            // Blank text rebinds the master list itself, so every supplier reappears.
            if (string.IsNullOrWhiteSpace(search))
            {
                _bindingSource.DataSource = _allSuppliers;
                return;
            }

            // A supplier matches if any of the four fields contains the text. Blank fields are
            // skipped, which also keeps ToLower from being called on a null value. Phone is
            // compared as stored, without lower-casing.
            var filtered = _allSuppliers
                .Where(s =>
                    (
                        !string.IsNullOrWhiteSpace(s.SupplierCode) &&
                        s.SupplierCode.ToLower().Contains(search)
                    ) ||

                    (
                        !string.IsNullOrWhiteSpace(s.Name) &&
                        s.Name.ToLower().Contains(search)
                    ) ||

                    (
                        !string.IsNullOrWhiteSpace(s.ContactPerson) &&
                        s.ContactPerson.ToLower().Contains(search)
                    ) ||

                    (
                        !string.IsNullOrWhiteSpace(s.Phone) &&
                        s.Phone.Contains(search)
                    )
                )
                .ToList();

            // Binding the new list raises DataBindingComplete, which refills Status and the
            // colours; _allSuppliers itself is left unchanged.
            _bindingSource.DataSource = filtered;
        }

        private void btnAdd_Click(object? sender, EventArgs e)
        {
            // Built without a supplier, so the dialog creates a new one; the using disposes it
            // once it closes.
            using var form =
                new SupplierDetailsForm(_currentUser);

            // Reloads only on OK, so a cancelled dialog leaves the grid and the selection as they
            // were.
            if (form.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            LoadSuppliers();
        }

        private void btnEdit_Click(object? sender, EventArgs e)
        {
            var selectedSupplier = GetSelectedSupplier();

            if (selectedSupplier == null)
            {
                CustomMessageBox.ShowBox(
                    "No Supplier Selected",
                    "Please select a supplier before continuing.",
                    CustomMessageType.Warning);

                return;
            }

            // Same dialog, given the selected supplier so it edits that one instead.
            using var form =
                new SupplierDetailsForm(
                    _currentUser,
                    selectedSupplier);

            if (form.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            LoadSuppliers();
        }

        private void btnDisable_Click(object? sender, EventArgs e)
        {
            var selectedSupplier = GetSelectedSupplier();

            if (selectedSupplier == null)
            {
                CustomMessageBox.ShowBox(
                    "No Supplier Selected",
                    "Please select a supplier before continuing.",
                    CustomMessageType.Warning);

                return;
            }

            // Active suppliers go down the disable path and inactive ones down the enable path.
            // Each path asks for confirmation first and changes nothing unless the answer is Yes.
            if (selectedSupplier.IsActive)
            {
                var confirm = CustomQuestionBox.ShowBox(
                    "Disable Supplier",
                    $"Are you sure you want to disable supplier '{selectedSupplier.Name}'?\n\n" +
                    "This supplier will no longer appear when creating new purchases.");

                if (confirm != DialogResult.Yes)
                {
                    return;
                }

                // The reload runs only after the service call returns. If it throws, the exception
                // message is shown and the grid keeps its old data, including the old status.
                try
                {
                    SupplierService.DisableSupplier(
                        _currentUser,
                        selectedSupplier.Id);

                    CustomMessageBox.ShowBox(
                        "Supplier Disabled",
                        "The supplier has been disabled successfully.",
                        CustomMessageType.Success);

                    LoadSuppliers();
                }
                catch (Exception ex)
                {
                    CustomMessageBox.ShowBox(
                        "Unable to Disable Supplier",
                        ex.Message,
                        CustomMessageType.Error);
                }

                // Stops the disable path from running on into the enable path below.
                return;
            }

            var confirmEnable = CustomQuestionBox.ShowBox(
                "Enable Supplier",
                $"Are you sure you want to enable supplier '{selectedSupplier.Name}'?\n\n" +
                "This supplier will become available when creating new purchases.");

            if (confirmEnable != DialogResult.Yes)
            {
                return;
            }

            // Mirrors the disable path: the reload runs only after EnableSupplier succeeds, and a
            // failure shows the exception message and leaves the grid unchanged.
            try
            {
                SupplierService.EnableSupplier(
                    _currentUser,
                    selectedSupplier.Id);

                CustomMessageBox.ShowBox(
                    "Supplier Enabled",
                    "The supplier has been enabled successfully.",
                    CustomMessageType.Success);

                LoadSuppliers();
            }
            catch (Exception ex)
            {
                CustomMessageBox.ShowBox(
                    "Unable to Enable Supplier",
                    ex.Message,
                    CustomMessageType.Error);
            }
        }

        private void btnClose_Click(object? sender, EventArgs e)
        {
            Close();
        }

        private void btnPurchaseHistory_Click(
            object? sender,
            EventArgs e)
        {
            var selectedSupplier = GetSelectedSupplier();

            if (selectedSupplier == null)
            {
                CustomMessageBox.ShowBox(
                    "No Supplier Selected",
                    "Please select a supplier before continuing.",
                    CustomMessageType.Warning);

                return;
            }

            CustomMessageBox.ShowBox(
                "Feature Not Yet Available",
                "The Purchase History module is currently under development and will be available in a future update.",
                CustomMessageType.Information);
        }

        private void btnSupplierProfile_Click(
            object? sender,
            EventArgs e)
        {
            var selectedSupplier = GetSelectedSupplier();

            if (selectedSupplier == null)
            {
                CustomMessageBox.ShowBox(
                    "No Supplier Selected",
                    "Please select a supplier before continuing.",
                    CustomMessageType.Warning);

                return;
            }

            CustomMessageBox.ShowBox(
                "Feature Not Yet Available",
                "The Supplier Profile module is currently under development and will be available in a future update.",
                CustomMessageType.Information);
        }
    }
}
