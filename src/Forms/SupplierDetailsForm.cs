/*
 * Modal dialog that adds a supplier, or edits the one it was given, through SupplierService. The
 * service generates the code, checks the role and the name, and normalises the phone; any refusal
 * it throws is shown and the dialog stays open for a correction. Only a successful save sets
 * DialogResult to OK, which is what SuppliersForm and SupplierPurchaseForm check before reloading.
 */
using DalriZo.Models;
using DalriZo.Services;

namespace DalriZo.Forms
{
    public class SupplierDetailsForm : Form
    {
        private readonly User _currentUser;

        /// <summary>The supplier being edited, or null when adding.</summary>
        private readonly Supplier? _supplier;

        private Label lblTitle = null!;
        private TextBox txtName = null!;
        private TextBox txtContactPerson = null!;
        private TextBox txtPhone = null!;
        private TextBox txtEmail = null!;
        private TextBox txtAddress = null!;
        private TextBox txtNotes = null!;
        private Button btnSave = null!;
        private Button btnCancel = null!;

        /// <summary>Opens the dialog for a new supplier.</summary>
        public SupplierDetailsForm(User currentUser)
        {
            InitializeComponent();
            _currentUser = currentUser;
        }

        /// <summary>Opens the dialog pre-filled with an existing supplier for editing.</summary>
        public SupplierDetailsForm(User currentUser, Supplier supplier) : this(currentUser)
        {
            _supplier = supplier;

            lblTitle.Text = $"Edit Supplier {supplier.SupplierCode}";
            txtName.Text = supplier.Name;
            txtContactPerson.Text = supplier.ContactPerson;
            txtPhone.Text = supplier.Phone;
            txtEmail.Text = supplier.Email;
            txtAddress.Text = supplier.Address;
            txtNotes.Text = supplier.Notes;
        }

        /// <summary>
        /// Saves into a fresh Supplier, so a refused edit leaves the caller's object as it was.
        /// Blank optional fields are stored as null.
        /// </summary>
        private void btnSave_Click(object? sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(txtName.Text))
            {
                CustomMessageBox.ShowBox("Supplier Name Required", "Please enter the supplier's name.", CustomMessageType.Warning);
                txtName.Focus();
                return;
            }

            var supplier = new Supplier
            {
                Id = _supplier?.Id ?? 0,
                Name = txtName.Text.Trim(),
                ContactPerson = Optional(txtContactPerson),
                Phone = Optional(txtPhone),
                Email = Optional(txtEmail),
                Address = Optional(txtAddress),
                Notes = Optional(txtNotes)
            };

            try
            {
                if (_supplier == null)
                {
                    SupplierService.AddSupplier(_currentUser, supplier);
                }
                else
                {
                    SupplierService.UpdateSupplier(_currentUser, supplier);
                }
            }
            catch (Exception ex)
            {
                CustomMessageBox.ShowBox("Unable to Save Supplier", ex.Message, CustomMessageType.Error);
                return;
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>The trimmed text of a box, or null when it is blank.</summary>
        private static string? Optional(TextBox box)
        {
            return string.IsNullOrWhiteSpace(box.Text) ? null : box.Text.Trim();
        }

        /// <summary>
        /// Builds a title, six captioned text boxes stacked in one column, and Save and Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();

            lblTitle = new Label
            {
                Text = "Add Supplier",
                Font = new Font("Segoe UI", 12F, FontStyle.Bold),
                Location = new Point(20, 12),
                Size = new Size(380, 30)
            };
            Controls.Add(lblTitle);

            int y = 50;
            TextBox AddField(string caption, int height = 23)
            {
                Controls.Add(new Label { Text = caption, AutoSize = true, Location = new Point(20, y) });
                var box = new TextBox { Location = new Point(20, y + 18), Size = new Size(380, height), Multiline = height > 23 };
                Controls.Add(box);
                y += height + 26;
                return box;
            }

            txtName = AddField("Supplier Name *");
            txtContactPerson = AddField("Contact Person");
            txtPhone = AddField("Phone (07XXXXXXXX or 2547XXXXXXXX)");
            txtEmail = AddField("Email");
            txtAddress = AddField("Address");
            txtNotes = AddField("Notes", 50);

            btnSave = new Button { Text = "Save", Location = new Point(210, y + 6), Size = new Size(90, 34), BackColor = Color.ForestGreen, ForeColor = Color.White, FlatStyle = FlatStyle.Flat };
            btnSave.Click += btnSave_Click;
            btnCancel = new Button { Text = "Cancel", Location = new Point(310, y + 6), Size = new Size(90, 34), DialogResult = DialogResult.Cancel };
            Controls.Add(btnSave);
            Controls.Add(btnCancel);

            AcceptButton = btnSave;
            CancelButton = btnCancel;
            BackColor = Color.White;
            ClientSize = new Size(420, y + 56);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Supplier Details";

            ResumeLayout(false);
            PerformLayout();
        }
    }
}
