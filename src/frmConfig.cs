/*
 * A settings dialog that shows the three settings of Program.ConfigProperties. OK stores every
 * setting through setProperty and saves the file. Cancel closes the dialog without storing
 * anything.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MyTextIsTreasure
{
	public class frmConfig : System.Windows.Forms.Form
	{
		private System.Windows.Forms.CheckBox chkExitOnIdleTime;
		private System.Windows.Forms.Label lblIdleTime;
		private System.Windows.Forms.NumericUpDown numIdleTime;
		private System.Windows.Forms.CheckBox chkOpenLastFile;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		public frmConfig()
		{
			InitializeComponent();
			chkExitOnIdleTime.Checked = Program.ConfigProperties.getBooleanProperty("ExitOnIdleTime");
			// The stored number must lie within the control's range, 1 to 86400. The control
			// throws on a value outside that range.
			numIdleTime.Value = decimal.Parse(Program.ConfigProperties.Properties["IdleTime"].ToString());
			chkOpenLastFile.Checked = Program.ConfigProperties.getBooleanProperty("OpenLastFile");
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.chkExitOnIdleTime = new System.Windows.Forms.CheckBox();
			this.lblIdleTime = new System.Windows.Forms.Label();
			this.numIdleTime = new System.Windows.Forms.NumericUpDown();
			this.chkOpenLastFile = new System.Windows.Forms.CheckBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.numIdleTime)).BeginInit();
			this.SuspendLayout();
			// 
			// chkExitOnIdleTime
			// 
			this.chkExitOnIdleTime.Location = new System.Drawing.Point(8, 8);
			this.chkExitOnIdleTime.Name = "chkExitOnIdleTime";
			this.chkExitOnIdleTime.Size = new System.Drawing.Size(224, 20);
			this.chkExitOnIdleTime.TabIndex = 0;
			this.chkExitOnIdleTime.Text = "Exit on idle time";
			// 
			// lblIdleTime
			// 
			this.lblIdleTime.Location = new System.Drawing.Point(8, 36);
			this.lblIdleTime.Name = "lblIdleTime";
			this.lblIdleTime.Size = new System.Drawing.Size(136, 20);
			this.lblIdleTime.Text = "Idle time (seconds)";
			// 
			// numIdleTime
			// 
			this.numIdleTime.Location = new System.Drawing.Point(144, 34);
			this.numIdleTime.Maximum = new decimal(new int[] {86400, 0, 0, 0});
			this.numIdleTime.Minimum = new decimal(new int[] {1, 0, 0, 0});
			this.numIdleTime.Name = "numIdleTime";
			this.numIdleTime.Size = new System.Drawing.Size(88, 21);
			this.numIdleTime.TabIndex = 1;
			this.numIdleTime.Value = new decimal(new int[] {1, 0, 0, 0});
			// 
			// chkOpenLastFile
			// 
			this.chkOpenLastFile.Location = new System.Drawing.Point(8, 64);
			this.chkOpenLastFile.Name = "chkOpenLastFile";
			this.chkOpenLastFile.Size = new System.Drawing.Size(224, 20);
			this.chkOpenLastFile.TabIndex = 2;
			this.chkOpenLastFile.Text = "Open the last file at start";
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(72, 92);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 3;
			this.btnOK.Text = "OK";
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(157, 92);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "Cancel";
			// 
			// frmConfig
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(240, 124);
			this.Controls.Add(this.chkExitOnIdleTime);
			this.Controls.Add(this.lblIdleTime);
			this.Controls.Add(this.numIdleTime);
			this.Controls.Add(this.chkOpenLastFile);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmConfig";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Configuration";
			((System.ComponentModel.ISupportInitialize)(this.numIdleTime)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			// The cast keeps the stored value a whole number of seconds, such as "300".
			Program.ConfigProperties.setProperty("IdleTime", (int) numIdleTime.Value);
			Program.ConfigProperties.setProperty("OpenLastFile", chkOpenLastFile.Checked);
			// Only settings whose value changed raise OnPropertyChanged. Save still rewrites all
			// of them.
			Program.ConfigProperties.setProperty("ExitOnIdleTime", chkExitOnIdleTime.Checked);
			Program.ConfigProperties.Save();
			this.Close();
		}
	}
}
