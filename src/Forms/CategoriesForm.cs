/*
 * Shows every category in a read-only grid and adds new ones from a text box. The constructor
 * builds the controls and fills the grid. Each successful add clears the box and reloads the grid
 * from CategoryService, so the new row appears.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using DalriZo.Models;
using DalriZo.Services;

namespace DalriZo.Forms
{
    public class CategoriesForm : Form
    {
        private IContainer components;
        private TextBox txtCategoryName;
        private Button btnAddCategory;
        private DataGridView dgvCategories;

        public CategoriesForm()
        {
            InitializeComponent();
            LoadCategories();
        }

        private void LoadCategories()
        {
            dgvCategories.DataSource = CategoryService.GetAllCategories();
        }

        private void btnAddCategory_Click(object sender, EventArgs e)
        {
            string categoryName = txtCategoryName.Text.Trim();

            // The name is trimmed first, so input made only of spaces is caught here and never
            // reaches the service.
            if (categoryName == "")
            {
                CustomMessageBox.ShowBox(
                    "Category Required",
                    "Please enter a category name.",
                    CustomMessageType.Warning);

                return;
            }

            // A unique-constraint failure shows the duplicate warning, any other failure its own
            // message; both leave the typed name in the box.
            try
            {
                CategoryService.AddCategory(categoryName);

                txtCategoryName.Clear();
                LoadCategories();
            }
            catch (Microsoft.Data.Sqlite.SqliteException ex) when (ex.SqliteErrorCode == SQLitePCL.raw.SQLITE_CONSTRAINT)
            {
                CustomMessageBox.ShowBox(
                    "Duplicate Category",
                    "Category already exists.",
                    CustomMessageType.Warning);
            }
            catch (Exception ex)
            {
                CustomMessageBox.ShowBox("Category Not Added", ex.Message, CustomMessageType.Error);
            }
        }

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
            txtCategoryName = new TextBox();
            btnAddCategory = new Button();
            dgvCategories = new DataGridView();
            ((ISupportInitialize)dgvCategories).BeginInit();
            SuspendLayout();

            // txtCategoryName
            txtCategoryName.Location = new Point(142, 46);
            txtCategoryName.Name = "txtCategoryName";
            txtCategoryName.Size = new Size(159, 23);
            txtCategoryName.TabIndex = 0;

            // btnAddCategory
            btnAddCategory.Location = new Point(512, 45);
            btnAddCategory.Name = "btnAddCategory";
            btnAddCategory.Size = new Size(96, 23);
            btnAddCategory.TabIndex = 1;
            btnAddCategory.Text = "Add Category";
            btnAddCategory.UseVisualStyleBackColor = true;
            btnAddCategory.Click += btnAddCategory_Click;

            // dgvCategories
            dgvCategories.AllowUserToAddRows = false;
            dgvCategories.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgvCategories.BackgroundColor = Color.White;
            dgvCategories.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvCategories.Location = new Point(142, 92);
            dgvCategories.Name = "dgvCategories";
            dgvCategories.ReadOnly = true;
            dgvCategories.Size = new Size(466, 244);
            dgvCategories.TabIndex = 2;

            // CategoriesForm
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Aqua;
            ClientSize = new Size(800, 450);
            Controls.Add(dgvCategories);
            Controls.Add(btnAddCategory);
            Controls.Add(txtCategoryName);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            Name = "CategoriesForm";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Categories";
            ((ISupportInitialize)dgvCategories).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
