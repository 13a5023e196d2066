/*
 * Records one expense through ExpenseService.AddExpense: its date, amount, description and
 * category. The categories come from ExpenseCategoryService; a name typed that is not yet among
 * them is added as a new category when the expense is saved.
 */
using DalriZo.Models;
using DalriZo.Services;

namespace DalriZo.Forms
{
    public class ExpenseForm : Form
    {
        /// <summary>
        /// Only its Id is used, as the last argument to AddExpense.
        /// </summary>
        private readonly User _user;

        private DateTimePicker dtpDate;
        private TextBox txtAmount;
        private TextBox txtDescription;
        private ComboBox cmbCategory;
        private Button btnSave;
        private Button btnCancel;

        public ExpenseForm(User user)
        {
            _user = user;
            InitializeComponent();
            // The items are plain name strings, so the Items.Contains test in btnSave_Click
            // compares the typed text with them exactly, case included.
            cmbCategory.Items.AddRange(ExpenseCategoryService.GetActiveCategories().Select(c => (object)c.Name).ToArray());
        }

        private void btnSave_Click(object? sender, EventArgs e)
        {
            string category = cmbCategory.Text.Trim();

            // Zero, negative and unparsable amounts are all refused here, before any service call.
            if (!decimal.TryParse(txtAmount.Text.Trim(), out decimal amount) || amount <= 0)
            {
                CustomMessageBox.ShowBox("Invalid Amount", "Please enter an amount greater than zero.", CustomMessageType.Warning);
                txtAmount.Focus();
                return;
            }

            if (string.IsNullOrWhiteSpace(txtDescription.Text) || category.Length == 0)
            {
                CustomMessageBox.ShowBox("Details Required", "Please enter a description and a category.", CustomMessageType.Warning);
                return;
            }

            try
            {
                // A new category is saved before the expense, so it stays added even if AddExpense
                // then fails.
                if (!cmbCategory.Items.Contains(category))
                {
                    ExpenseCategoryService.AddCategory(category);
                }

                // .Date drops the picker's time of day, so only the calendar day is stored.
                ExpenseService.AddExpense(dtpDate.Value.Date, amount, txtDescription.Text.Trim(), category, _user.Id);
            }
            catch (Exception ex)
            {
                // Returning leaves the dialog open with its input, so the user can correct it and
                // save again.
                CustomMessageBox.ShowBox("Expense Not Saved", ex.Message, CustomMessageType.Error);
                return;
            }

            CustomMessageBox.ShowBox("Expense Saved", $"The expense of KES {amount:N2} has been recorded.", CustomMessageType.Success);
            // OK is set only after a successful save, for the caller to act on.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            DialogLayout.Frame(this, "Record Expense", 480, 330);

            dtpDate = new DateTimePicker { Format = DateTimePickerFormat.Short };
            txtAmount = new TextBox();
            txtDescription = new TextBox { Multiline = true, Height = 60 };
            cmbCategory = new ComboBox { DropDownStyle = ComboBoxStyle.DropDown };

            int top = DialogLayout.Field(this, 70, "Date", dtpDate, 160);
            top = DialogLayout.Field(this, top, "Amount (KES)", txtAmount, 160);
            top = DialogLayout.Field(this, top, "Description", txtDescription, 260);
            DialogLayout.Field(this, top, "Category", cmbCategory, 260);

            btnSave = DialogLayout.Button(this, "Save", 346, 276, true, btnSave_Click);
            btnCancel = DialogLayout.Button(this, "Cancel", 226, 276, false, (_, _) => Close());
            btnCancel.DialogResult = DialogResult.Cancel;
            DialogLayout.Header(this, "Record an expense", 46);
            CancelButton = btnCancel;
            ResumeLayout(false);
        }
    }
}
