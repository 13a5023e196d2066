/*
 * Manages the services the shop sells and their categories. The grid lists every service,
 * active or not (ServiceService.GetAllServices); selecting one reloads it with GetById into the
 * editor, where it can be saved (AddService or UpdateService) or activated and deactivated
 * (SetActiveStatus). Below the editor, service categories are added, renamed and deleted through
 * ServiceCategoryService. The services answer false instead of saying why, so the form names the
 * rules they apply; a category still in use is refused with the service's own message.
 */
using DalriZo.Models;
using DalriZo.Services;
using DalriZo.UI;

namespace DalriZo.Forms
{
    /// <summary>
    /// Service saves, status toggles and category renames all end in LoadServices, which rebinds
    /// the grid and then empties the editor, so the form returns to a new service.
    /// </summary>
    public class ServiceManagementForm : Form
    {
        /// <summary>The service loaded in the editor, or null while it holds a new service.</summary>
        private Service? _editing;

        /// <summary>
        /// InitializeComponent builds every control, and the constructor runs it first; null! only
        /// quiets the nullable warnings until then.
        /// </summary>
        private DataGridView dgvServices = null!;
        private Label lblEditor = null!;
        private TextBox txtName = null!;
        private ComboBox cmbCategory = null!;
        private TextBox txtPrice = null!;
        private Button btnSave = null!;
        private Button btnNew = null!;
        private Button btnToggleActive = null!;
        private ListBox lstCategories = null!;
        private TextBox txtCategory = null!;
        private Button btnAddCategory = null!;
        private Button btnRenameCategory = null!;
        private Button btnDeleteCategory = null!;

        /// <summary>
        /// Takes the signed-in user as ManagementForm passes it; the service methods take none.
        /// </summary>
        public ServiceManagementForm(User currentUser)
        {
            InitializeComponent();
            DataGridViewTheme.Apply(dgvServices);

            // This is subscribed before the first LoadServices, so that binding already gets its
            // columns set up; ConfigureGrid looks up columns by the Service property names.
            dgvServices.DataBindingComplete += (s, e) => ConfigureGrid();
            // Categories load first so the category choice has its items before a service's
            // CategoryId is selected in it.
            LoadCategories();
            LoadServices();

            dgvServices.SelectionChanged += (s, e) =>
            {
                // When no row is selected, as after ClearSelection, the editor is left as it is.
                if (dgvServices.SelectedRows.Count == 1 && dgvServices.SelectedRows[0].DataBoundItem is Service row)
                {
                    // The service is reloaded by Id instead of taking the grid's row object, so
                    // the editor and _editing hold the stored values.
                    ShowInEditor(ServiceService.GetById(row.Id));
                }
            };
            // Showing the form selects the first row; the editor starts on a new service instead.
            Shown += (s, e) => btnNew_Click(s, e);
            // The chosen category's name is copied into the box so Rename starts from the current
            // name; with nothing selected the box is emptied.
            lstCategories.SelectedIndexChanged += (s, e) =>
                txtCategory.Text = (lstCategories.SelectedItem as ServiceCategory)?.Name ?? "";
        }

        /// <summary>Fills the category list and the editor's category choice, each its own copy.</summary>
        private void LoadCategories()
        {
            var categories = ServiceCategoryService.GetAllCategoryRecords();

            lstCategories.DataSource = categories;
            lstCategories.DisplayMember = "Name";
            // Two controls bound to the same list share one position through the form's
            // BindingContext, so the combo gets a new list to keep its choice apart from the
            // category list's selection.
            cmbCategory.DataSource = new List<ServiceCategory>(categories);
            cmbCategory.DisplayMember = "Name";
            // With Id as ValueMember, SelectedValue is the category's int Id, which ShowInEditor
            // sets and btnSave_Click reads.
            cmbCategory.ValueMember = "Id";
        }

        private void LoadServices()
        {
            // Setting DataSource raises DataBindingComplete, so ConfigureGrid runs and clears the
            // grid's selection.
            dgvServices.DataSource = ServiceService.GetAllServices();
            // Every reload ends on a new service, so _editing never keeps an object from the
            // previous binding.
            ShowInEditor(null);
        }

        /// <summary>Hides the ids and names the columns after each binding.</summary>
        private void ConfigureGrid()
        {
            dgvServices.Columns["Id"].Visible = false;
            dgvServices.Columns["CategoryId"].Visible = false;
            dgvServices.Columns["CategoryName"].HeaderText = "Category";
            dgvServices.Columns["IsActive"].HeaderText = "Active";
            dgvServices.Columns["Price"].DefaultCellStyle.Format = "N2";
            // Binding selects the first row; clearing the selection keeps that row out of the
            // editor, and the handler skips the empty selection that results.
            dgvServices.ClearSelection();
        }

        private void ShowInEditor(Service? service)
        {
            _editing = service;

            lblEditor.Text = service == null ? "New Service" : "Edit Service";
            txtName.Text = service?.Name ?? "";
            // A price of 1250 shows as 1250.00 in the current culture's decimal separator, which
            // decimal.TryParse reads back on save.
            txtPrice.Text = service?.Price.ToString("0.00") ?? "";

            // For a new service the category choice keeps whatever was last selected.
            if (service != null)
            {
                cmbCategory.SelectedValue = service.CategoryId;
            }

            btnToggleActive.Enabled = service != null;
            // Only an inactive service shows Activate; with no service the text falls back to
            // Deactivate while the button is disabled.
            btnToggleActive.Text = service?.IsActive == false ? "Activate" : "Deactivate";
        }

        private void btnNew_Click(object? sender, EventArgs e)
        {
            // Clearing the selection raises SelectionChanged with no rows, which the handler
            // skips, so it does not overwrite the editor set below.
            dgvServices.ClearSelection();
            ShowInEditor(null);
        }

        private void btnSave_Click(object? sender, EventArgs e)
        {
            // SelectedValue is an int only while a category is chosen; with no categories it is
            // null and the warning asks for one.
            if (cmbCategory.SelectedValue is not int categoryId)
            {
                CustomMessageBox.ShowBox("Category Required", "Please add a service category first, then choose it.", CustomMessageType.Warning);
                return;
            }

            // This step checks only the number format; whether the amount is allowed is left to
            // the service, whose rules the message below spells out.
            if (!decimal.TryParse(txtPrice.Text.Trim(), out decimal price))
            {
                CustomMessageBox.ShowBox("Invalid Price", "Please enter the service's price.", CustomMessageType.Warning);
                return;
            }

            bool saved = _editing == null
                ? ServiceService.AddService(txtName.Text, categoryId, price)
                : ServiceService.UpdateService(_editing.Id, txtName.Text, categoryId, price);

            if (!saved)
            {
                CustomMessageBox.ShowBox(
                    "Service Not Saved",
                    "A service needs a name and a price of zero or more, and its name must not already be used in the same category.",
                    CustomMessageType.Warning);
                return;
            }

            LoadServices();
        }

        private void btnToggleActive_Click(object? sender, EventArgs e)
        {
            if (_editing != null)
            {
                // The state that GetById loaded is flipped, and the grid is reloaded whatever
                // SetActiveStatus returns.
                ServiceService.SetActiveStatus(_editing.Id, !_editing.IsActive);
                LoadServices();
            }
        }

        private void btnAddCategory_Click(object? sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(txtCategory.Text))
            {
                CustomMessageBox.ShowBox("Category Name Required", "Please enter a category name.", CustomMessageType.Warning);
                return;
            }

            // A false result is taken to mean the name is already in use.
            if (!ServiceCategoryService.AddCategory(txtCategory.Text))
            {
                CustomMessageBox.ShowBox("Duplicate Category", "This category already exists.", CustomMessageType.Warning);
                return;
            }

            LoadCategories();
        }

        /// <summary>Renames the selected category to the text in the box.</summary>
        private void btnRenameCategory_Click(object? sender, EventArgs e)
        {
            if (lstCategories.SelectedItem is not ServiceCategory category || string.IsNullOrWhiteSpace(txtCategory.Text))
            {
                CustomMessageBox.ShowBox("Rename Category", "Please select a category and type its new name.", CustomMessageType.Warning);
                return;
            }

            // The category is passed by its current name, not its Id.
            if (!ServiceCategoryService.RenameCategory(category.Name, txtCategory.Text))
            {
                CustomMessageBox.ShowBox("Duplicate Category", "Another category already has this name.", CustomMessageType.Warning);
                return;
            }

            LoadCategories();
            // Services are reloaded too because the grid shows each service's category name.
            LoadServices();
        }

        private void btnDeleteCategory_Click(object? sender, EventArgs e)
        {
            // The question is asked only when a category is selected, since the || stops at the
            // first true condition.
            if (lstCategories.SelectedItem is not ServiceCategory category
                || CustomQuestionBox.ShowBox("Delete Category", $"Delete the category '{category.Name}'?") != DialogResult.Yes)
            {
                return;
            }

            try
            {
                // The service reports a category still in use by throwing
                // InvalidOperationException, and only that exception type is caught here.
                ServiceCategoryService.DeleteCategory(category.Name);
            }
            catch (InvalidOperationException ex)
            {
                CustomMessageBox.ShowBox("Unable to Delete Category", ex.Message, CustomMessageType.Warning);
                return;
            }

            // Only the category lists are rebound; the services grid is not reloaded.
            LoadCategories();
        }

        /// <summary>
        /// Builds the services grid filling the form and, docked right, the service editor above
        /// the category list with its box and buttons.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();

            var side = new Panel { Dock = DockStyle.Right, Width = 320 };
            int y = 8;

            T Add<T>(T control, int x, int width, int height = 25) where T : Control
            {
                control.Location = new Point(x, y);
                control.Size = new Size(width, height);
                side.Controls.Add(control);
                return control;
            }

            Button AddButton(string text, int x, int width, EventHandler onClick)
            {
                var button = Add(new Button { Text = text }, x, width, 30);
                button.Click += onClick;
                return button;
            }

            lblEditor = Add(new Label { Font = new Font("Segoe UI", 12F, FontStyle.Bold) }, 12, 290, 28);
            y += 34; Add(new Label { Text = "Name" }, 12, 290, 18);
            y += 18; txtName = Add(new TextBox(), 12, 290);
            y += 32; Add(new Label { Text = "Category" }, 12, 290, 18);
            y += 18; cmbCategory = Add(new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList }, 12, 290);
            y += 32; Add(new Label { Text = "Price" }, 12, 290, 18);
            y += 18; txtPrice = Add(new TextBox(), 12, 290);
            y += 36;
            btnSave = AddButton("Save", 12, 90, btnSave_Click);
            btnNew = AddButton("New", 112, 80, btnNew_Click);
            btnToggleActive = AddButton("Deactivate", 202, 100, btnToggleActive_Click);

            y += 48; Add(new Label { Text = "Service Categories", Font = new Font("Segoe UI", 12F, FontStyle.Bold) }, 12, 290, 28);
            y += 32; lstCategories = Add(new ListBox(), 12, 290, 150);
            y += 156; txtCategory = Add(new TextBox(), 12, 290);
            y += 32;
            btnAddCategory = AddButton("Add", 12, 90, btnAddCategory_Click);
            btnRenameCategory = AddButton("Rename", 112, 90, btnRenameCategory_Click);
            btnDeleteCategory = AddButton("Delete", 212, 90, btnDeleteCategory_Click);

            dgvServices = new DataGridView
            {
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                MultiSelect = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
            };

            Controls.Add(dgvServices);
            Controls.Add(side);

            BackColor = Color.White;
            ClientSize = new Size(1000, 600);
            StartPosition = FormStartPosition.CenterParent;
            Text = "Service Management";

            ResumeLayout(false);
            PerformLayout();
        }
    }
}
