/*
 * A save question with a ten-second countdown. The answer is kept in result and read through
 * getResult, because no button sets DialogResult. Yes, No and Cancel all go through one handler.
 * The timer ticks once a second and, at zero, clicks Yes itself.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MyTextIsTreasure
{
	/// <summary>
	/// Asks whether the changes are saved. Left unanswered, it answers Yes when the countdown
	/// reaches zero, so that the exit after idle time can finish.
	/// </summary>
	public class frmSaveCountdown : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lblQuestion;
		private System.Windows.Forms.Button btnYes;
		private System.Windows.Forms.Button btnNo;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Timer timeCountdown;
		private int secondsLeft = 10;
		/// <summary>
		/// This stays Cancel when the window is closed without Yes or No, for example by Escape,
		/// which clicks btnCancel.
		/// </summary>
		private DialogResult result = DialogResult.Cancel;

		public frmSaveCountdown()
		{
			InitializeComponent();
			ShowQuestion();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// components holds the timer, so disposing it here stops the countdown.
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.lblQuestion = new System.Windows.Forms.Label();
			this.btnYes = new System.Windows.Forms.Button();
			this.btnNo = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.timeCountdown = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// lblQuestion
			// 
			this.lblQuestion.Location = new System.Drawing.Point(8, 8);
			this.lblQuestion.Name = "lblQuestion";
			this.lblQuestion.Size = new System.Drawing.Size(248, 36);
			// 
			// btnYes
			// 
			this.btnYes.Location = new System.Drawing.Point(8, 52);
			this.btnYes.Name = "btnYes";
			this.btnYes.Size = new System.Drawing.Size(75, 23);
			this.btnYes.TabIndex = 0;
			this.btnYes.Text = "Yes";
			this.btnYes.Click += new System.EventHandler(this.btnAnswer_Click);
			// 
			// btnNo
			// 
			this.btnNo.Location = new System.Drawing.Point(95, 52);
			this.btnNo.Name = "btnNo";
			this.btnNo.Size = new System.Drawing.Size(75, 23);
			this.btnNo.TabIndex = 1;
			this.btnNo.Text = "No";
			this.btnNo.Click += new System.EventHandler(this.btnAnswer_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(182, 52);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnAnswer_Click);
			// 
			// timeCountdown
			// 
			this.timeCountdown.Enabled = true;
			this.timeCountdown.Interval = 1000;
			this.timeCountdown.Tick += new System.EventHandler(this.timeCountdown_Tick);
			// 
			// frmSaveCountdown
			// 
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(264, 84);
			this.Controls.Add(this.lblQuestion);
			this.Controls.Add(this.btnYes);
			this.Controls.Add(this.btnNo);
			this.Controls.Add(this.btnCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmSaveCountdown";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = Globals.ApplicationName;
			this.ResumeLayout(false);
		}
		#endregion

		public DialogResult getResult()
		{
			return result;
		}

		private void ShowQuestion()
		{
			lblQuestion.Text = "Save the changes? Yes in " + secondsLeft + " seconds.";
		}

		private void btnAnswer_Click(object sender, System.EventArgs e)
		{
			if(sender.Equals(btnYes))
			{
				result = DialogResult.Yes;
			}
			else if(sender.Equals(btnNo))
			{
				result = DialogResult.No;
			}
			// Cancel leaves result as Cancel.
			this.Close();
		}

		private void timeCountdown_Tick(object sender, System.EventArgs e)
		{
			// Each tick lowers the count by one: 10, 9, and so on, down to 0 on the tenth tick,
			// about ten seconds after the first.
			secondsLeft--;
			ShowQuestion();
			if(secondsLeft <= 0)
			{
				// The timer is stopped before the click, so no further tick can click Yes a second
				// time.
				timeCountdown.Enabled = false;
				btnYes.PerformClick();
			}
		}
	}
}
