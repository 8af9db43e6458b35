/*
 * The list box and Program.CatManager.Categories are kept in the same order, so SelectedIndex
 * addresses the category directly in Rename and Delete. Each change goes through
 * CategoriesChanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MyTextIsTreasure
{
	/// <summary>
	/// The Category Manager: adds, renames and deletes the categories of Program.CatManager, then
	/// rebuilds the Category menu of the main window.
	/// </summary>
	public class frmCategory : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListBox lstCategories;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.Button btnAdd;
		private System.Windows.Forms.Button btnRename;
		private System.Windows.Forms.Button btnDelete;
		private System.Windows.Forms.Button btnClose;

		public frmCategory()
		{
			InitializeComponent();
			FillList();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lstCategories = new System.Windows.Forms.ListBox();
			this.txtName = new System.Windows.Forms.TextBox();
			this.btnAdd = new System.Windows.Forms.Button();
			this.btnRename = new System.Windows.Forms.Button();
			this.btnDelete = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lstCategories
			// 
			this.lstCategories.Location = new System.Drawing.Point(8, 8);
			this.lstCategories.Name = "lstCategories";
			this.lstCategories.Size = new System.Drawing.Size(160, 134);
			this.lstCategories.TabIndex = 0;
			this.lstCategories.SelectedIndexChanged += new System.EventHandler(this.lstCategories_SelectedIndexChanged);
			// 
			// txtName
			// 
			this.txtName.Location = new System.Drawing.Point(8, 148);
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(160, 21);
			this.txtName.TabIndex = 1;
			// 
			// btnAdd
			// 
			this.btnAdd.Location = new System.Drawing.Point(176, 8);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(75, 23);
			this.btnAdd.TabIndex = 2;
			this.btnAdd.Text = "Add";
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// btnRename
			// 
			this.btnRename.Location = new System.Drawing.Point(176, 37);
			this.btnRename.Name = "btnRename";
			this.btnRename.Size = new System.Drawing.Size(75, 23);
			this.btnRename.TabIndex = 3;
			this.btnRename.Text = "Rename";
			this.btnRename.Click += new System.EventHandler(this.btnRename_Click);
			// 
			// btnDelete
			// 
			this.btnDelete.Location = new System.Drawing.Point(176, 66);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.Size = new System.Drawing.Size(75, 23);
			this.btnDelete.TabIndex = 4;
			this.btnDelete.Text = "Delete";
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			// 
			// btnClose
			// 
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Location = new System.Drawing.Point(176, 146);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(75, 23);
			this.btnClose.TabIndex = 5;
			this.btnClose.Text = "Close";
			// 
			// frmCategory
			// 
			this.CancelButton = this.btnClose;
			this.ClientSize = new System.Drawing.Size(260, 178);
			this.Controls.Add(this.lstCategories);
			this.Controls.Add(this.txtName);
			this.Controls.Add(this.btnAdd);
			this.Controls.Add(this.btnRename);
			this.Controls.Add(this.btnDelete);
			this.Controls.Add(this.btnClose);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmCategory";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Category Manager";
			this.ResumeLayout(false);
		}
		#endregion

		private void FillList()
		{
			// The list is rebuilt from scratch, so it never drifts from the category list's
			// indexes.
			lstCategories.Items.Clear();
			foreach(Category c in Program.CatManager.Categories)
			{
				lstCategories.Items.Add(c.Name);
			}
		}

		private void CategoriesChanged()
		{
			FillList();
			txtName.Text = "";
			Program.MainForm.builCategoriesMenu();
			// A change to the categories counts as an unsaved change of the treasure.
			Program.MainForm.setSaved(false);
		}

		private void lstCategories_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(lstCategories.SelectedIndex >= 0)
			{
				txtName.Text = lstCategories.SelectedItem.ToString();
			}
		}

		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			// An empty name is refused. A duplicate name is accepted. A new category starts with a
			// null Text.
			if(txtName.Text.Length > 0)
			{
				Program.CatManager.Categories.Add(new Category(txtName.Text));
				CategoriesChanged();
			}
		}

		private void btnRename_Click(object sender, System.EventArgs e)
		{
			// Renaming needs both a selected item and a non-empty name, and it keeps the
			// category's text.
			if(lstCategories.SelectedIndex >= 0 && txtName.Text.Length > 0)
			{
				((Category) Program.CatManager.Categories[lstCategories.SelectedIndex]).Name = txtName.Text;
				CategoriesChanged();
			}
		}

		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			if(lstCategories.SelectedIndex >= 0)
			{
				// Removing the entry also drops that category's text from the treasure.
				Program.CatManager.Categories.RemoveAt(lstCategories.SelectedIndex);
				CategoriesChanged();
			}
		}
	}
}
