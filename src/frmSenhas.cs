/*
 * A password dialog. The caller sets SenhaContext and Filename before showing it, and afterwards
 * reads isOK, Password and, when loading, DecryptedText. Load tries the password on the file and
 * keeps the dialog open after a wrong one. Save only checks that the password is not empty and
 * that both entries match.
 */
using System;
using System.Drawing;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace MyTextIsTreasure
{
	/// <summary>
	/// The password dialog. Load decrypts Filename with the password typed; Save asks a new
	/// password twice.
	/// </summary>
	public class frmSenhas : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblFile;
		private System.Windows.Forms.Label lblPassword;
		private System.Windows.Forms.TextBox txtPassword;
		private System.Windows.Forms.Label lblConfirm;
		private System.Windows.Forms.TextBox txtConfirm;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		public Program.SenhaContextEnum SenhaContext;
		public string Filename;
		/// <summary>
		/// This becomes true only after OK has passed every check. Cancel and a read error leave it
		/// false.
		/// </summary>
		public bool isOK;
		public string Password;
		public string DecryptedText;

		public frmSenhas()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lblFile = new System.Windows.Forms.Label();
			this.lblPassword = new System.Windows.Forms.Label();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.lblConfirm = new System.Windows.Forms.Label();
			this.txtConfirm = new System.Windows.Forms.TextBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lblFile
			// 
			this.lblFile.Location = new System.Drawing.Point(8, 8);
			this.lblFile.Name = "lblFile";
			this.lblFile.Size = new System.Drawing.Size(224, 20);
			// 
			// lblPassword
			// 
			this.lblPassword.Location = new System.Drawing.Point(8, 36);
			this.lblPassword.Name = "lblPassword";
			this.lblPassword.Size = new System.Drawing.Size(64, 20);
			this.lblPassword.Text = "Password";
			// 
			// txtPassword
			// 
			this.txtPassword.Location = new System.Drawing.Point(72, 34);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Size = new System.Drawing.Size(160, 21);
			this.txtPassword.TabIndex = 0;
			// 
			// lblConfirm
			// 
			this.lblConfirm.Location = new System.Drawing.Point(8, 64);
			this.lblConfirm.Name = "lblConfirm";
			this.lblConfirm.Size = new System.Drawing.Size(64, 20);
			this.lblConfirm.Text = "Confirm";
			// 
			// txtConfirm
			// 
			this.txtConfirm.Location = new System.Drawing.Point(72, 62);
			this.txtConfirm.Name = "txtConfirm";
			this.txtConfirm.PasswordChar = '*';
			this.txtConfirm.Size = new System.Drawing.Size(160, 21);
			this.txtConfirm.TabIndex = 1;
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(72, 92);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(157, 92);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "Cancel";
			// 
			// frmSenhas
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(240, 124);
			this.Controls.Add(this.lblFile);
			this.Controls.Add(this.lblPassword);
			this.Controls.Add(this.txtPassword);
			this.Controls.Add(this.lblConfirm);
			this.Controls.Add(this.txtConfirm);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmSenhas";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Password";
			this.Load += new System.EventHandler(this.frmSenhas_Load);
			this.ResumeLayout(false);
		}
		#endregion

		private void frmSenhas_Load(object sender, System.EventArgs e)
		{
			lblFile.Text = System.IO.Path.GetFileName(Filename);
			// The password is typed twice only when a new one is chosen
			lblConfirm.Visible = SenhaContext == Program.SenhaContextEnum.Save;
			// In Load the confirm box is hidden, and btnOK_Click never reads it.
			txtConfirm.Visible = lblConfirm.Visible;
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			if(SenhaContext == Program.SenhaContextEnum.Load)
			{
				string content = null;
				// A CryptographicException means a wrong password. It leaves content null, which
				// is handled below as a wrong password.
				try
				{
					content = CryptWarrior.DecryptFromFile(Filename, txtPassword.Text);
				}
				catch(CryptographicException)
				{
				}
				catch(Exception ex)
				{
					// Any other failure, such as a missing or unreadable file, shows its message
					// and closes the dialog with isOK false.
					Globals.MessageError(ex);
					this.Close();
					return;
				}
				// A wrong key can still decrypt into garbage without throwing. Only text that
				// begins with Globals.CHECKPASS is taken as correct. The dialog stays open so the
				// password can be typed again.
				if(content == null || !content.StartsWith(Globals.CHECKPASS))
				{
					Globals.Message("Wrong password.");
					txtPassword.SelectAll();
					return;
				}
				// Stripping the marker leaves the content in the form
				// CategoryManager.processDecryptedText expects.
				DecryptedText = content.Substring(Globals.CHECKPASS.Length);
			}
			else if(txtPassword.Text.Length == 0)
			{
				Globals.Message("Enter a password.");
				return;
			}
			else if(!txtPassword.Text.Equals(txtConfirm.Text))
			{
				Globals.Message("The passwords differ.");
				return;
			}
			// In Load the password is kept, so the treasure can be saved again under the same
			// password.
			Password = txtPassword.Text;
			isOK = true;
			this.Close();
		}
	}
}
