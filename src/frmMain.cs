/*
 * A Windows Forms editor window that keeps its text encrypted in .mtt files, optionally split into
 * named categories. Text comes in through the plain-text reader, through OpenTreasure (which gets
 * the decrypted text from a password dialog and hands it to Program.CatManager), or through a
 * recent-file entry. It goes out through SaveCryptFile, which builds the content and passes it to
 * CryptWarrior.EncryptToFile. The form shares CurrentFilename, Password and the category list with
 * Program, while catPos marks which category the text box shows and bProcessing hides code-driven
 * text changes from the unsaved flag. The New, Open, Recent and closing paths first go through
 * CheckSaveContext, and a timer closes the window once the configured idle time has passed.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.IO;
using System.Text;

namespace MyTextIsTreasure
{
	public class frmMain : System.Windows.Forms.Form
	{		
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.OpenFileDialog openFileDialog;
		private System.Windows.Forms.MenuItem mnuFile;
		private System.Windows.Forms.MenuItem mnuOpenText;
		private System.Windows.Forms.MenuItem mnuNew;
		private System.Windows.Forms.MenuItem mnuOpenTreasure;
		private System.Windows.Forms.MenuItem menuItem5;
		private System.Windows.Forms.MenuItem mnuExit;
		private System.Windows.Forms.MenuItem mnuEdit;
		private System.Windows.Forms.MenuItem mnuSelectAll;
		private System.Windows.Forms.MenuItem mnuCopyAll;
		private System.Windows.Forms.MenuItem menuItem7;
		private System.Windows.Forms.MenuItem menuItem8;
		private System.Windows.Forms.MenuItem menuItem10;
		private System.Windows.Forms.MenuItem mnuSave;
		private System.Windows.Forms.SaveFileDialog saveFileDialog;
		
		/// <summary>
		/// True when the text matches what was last loaded or saved; it is written only through
		/// setSaved, so the title marker and the Save item stay in step with it.
		/// </summary>
		private bool _bSaved;
		
		private System.Windows.Forms.MenuItem mnuCopy;		
		private System.Windows.Forms.MenuItem mnuPaste;

		/// <summary>
		/// Selects which of the three set-ups in SetInitialConfiguration applies: New, TextLoaded
		/// or TreasureLoaded.
		/// </summary>
		private Program.ContextEnum _Context;
		/// <summary>
		/// Start index of the last match placed by setSearchPosition; while the caret still sits
		/// there, SearchString steps one character so the same match is not found again.
		/// </summary>
		private int LastSearchPos;
		
		/// <summary>
		/// Holds the recent-file entries; Filenames feeds the four menu captions and Paths feeds
		/// OpenRecent.
		/// </summary>
		private RecentFiles recents;
		
		private System.Windows.Forms.Panel panMain;
		private System.Windows.Forms.Panel panSouth;
		private System.Windows.Forms.Button btnNext;
		private System.Windows.Forms.Button btnPrevious;
		private System.Windows.Forms.TextBox txtFind;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Panel panCenter;
		private System.Windows.Forms.TextBox txtText;
		private System.Windows.Forms.MenuItem mnuSettings;
		private System.Windows.Forms.MenuItem mnuChangePassword;
		private System.Windows.Forms.MenuItem mnuConfig;
		private System.Windows.Forms.MenuItem mnuRecent;
		private System.Windows.Forms.MenuItem mnuRecent1;
		private System.Windows.Forms.MenuItem mnuRecent2;
		private System.Windows.Forms.MenuItem mnuRecent3;
		private System.Windows.Forms.MenuItem mnuRecent4;
		private System.Windows.Forms.Timer timeKiller;
		private System.Windows.Forms.MenuItem mnuAbout;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem mnuCategory;
		private System.Windows.Forms.MenuItem mnuCatManager;
		private System.Windows.Forms.MenuItem mnuCatSeparator;
		/// <summary>
		/// Index of the category shown in txtText and checked in the Category menu; -1 means the
		/// text belongs to no category, and saveCategoryContent then does nothing.
		/// </summary>
		private int catPos;
		/// <summary>
		/// Set while the code itself replaces the text (loading or switching category) so that
		/// txtText_TextChanged does not mark the document unsaved.
		/// </summary>
		private bool bProcessing;
		/// <summary>
		/// The password dialog last shown; the idle timer may close it and set this to null, which
		/// OpenTreasure and ChangePassword check after ShowDialog returns.
		/// </summary>
		private frmSenhas fSenhas;
		
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		#region Windows Form Designer generated code
		/// <summary>
		/// Lays out the Find bar along the bottom edge and the multiline text box filling the rest,
		/// and starts the idle timer with a 3000 ms tick.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this.mnuFile = new System.Windows.Forms.MenuItem();
			this.mnuNew = new System.Windows.Forms.MenuItem();
			this.menuItem8 = new System.Windows.Forms.MenuItem();
			this.mnuOpenText = new System.Windows.Forms.MenuItem();
			this.mnuOpenTreasure = new System.Windows.Forms.MenuItem();
			this.mnuRecent = new System.Windows.Forms.MenuItem();
			this.mnuRecent1 = new System.Windows.Forms.MenuItem();
			this.mnuRecent2 = new System.Windows.Forms.MenuItem();
			this.mnuRecent3 = new System.Windows.Forms.MenuItem();
			this.mnuRecent4 = new System.Windows.Forms.MenuItem();
			this.menuItem10 = new System.Windows.Forms.MenuItem();
			this.mnuSave = new System.Windows.Forms.MenuItem();
			this.menuItem5 = new System.Windows.Forms.MenuItem();
			this.mnuAbout = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.mnuExit = new System.Windows.Forms.MenuItem();
			this.mnuCategory = new System.Windows.Forms.MenuItem();
			this.mnuCatManager = new System.Windows.Forms.MenuItem();
			this.mnuCatSeparator = new System.Windows.Forms.MenuItem();
			this.mnuEdit = new System.Windows.Forms.MenuItem();
			this.mnuCopy = new System.Windows.Forms.MenuItem();
			this.mnuPaste = new System.Windows.Forms.MenuItem();
			this.menuItem7 = new System.Windows.Forms.MenuItem();
			this.mnuSelectAll = new System.Windows.Forms.MenuItem();
			this.mnuCopyAll = new System.Windows.Forms.MenuItem();
			this.mnuSettings = new System.Windows.Forms.MenuItem();
			this.mnuChangePassword = new System.Windows.Forms.MenuItem();
			this.mnuConfig = new System.Windows.Forms.MenuItem();
			this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this.panMain = new System.Windows.Forms.Panel();
			this.panSouth = new System.Windows.Forms.Panel();
			this.btnNext = new System.Windows.Forms.Button();
			this.btnPrevious = new System.Windows.Forms.Button();
			this.txtFind = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.panCenter = new System.Windows.Forms.Panel();
			this.txtText = new System.Windows.Forms.TextBox();
			this.timeKiller = new System.Windows.Forms.Timer();
			this.panMain.SuspendLayout();
			this.panSouth.SuspendLayout();
			this.panCenter.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.mnuFile);
			this.mainMenu1.MenuItems.Add(this.mnuCategory);
			this.mainMenu1.MenuItems.Add(this.mnuEdit);
			this.mainMenu1.MenuItems.Add(this.mnuSettings);
			// 
			// mnuFile
			// 
			this.mnuFile.MenuItems.Add(this.mnuNew);
			this.mnuFile.MenuItems.Add(this.menuItem8);
			this.mnuFile.MenuItems.Add(this.mnuOpenText);
			this.mnuFile.MenuItems.Add(this.mnuOpenTreasure);
			this.mnuFile.MenuItems.Add(this.mnuRecent);
			this.mnuFile.MenuItems.Add(this.menuItem10);
			this.mnuFile.MenuItems.Add(this.mnuSave);
			this.mnuFile.MenuItems.Add(this.menuItem5);
			this.mnuFile.MenuItems.Add(this.mnuAbout);
			this.mnuFile.MenuItems.Add(this.menuItem1);
			this.mnuFile.MenuItems.Add(this.mnuExit);
			this.mnuFile.Text = "File";
			// 
			// mnuNew
			// 
			this.mnuNew.Text = "New Text";
			this.mnuNew.Click += new System.EventHandler(this.mnuNew_Click);
			// 
			// menuItem8
			// 
			this.menuItem8.Text = "-";
			// 
			// mnuOpenText
			// 
			this.mnuOpenText.Text = "Open Text File";
			this.mnuOpenText.Click += new System.EventHandler(this.mnuOpenText_Click);
			// 
			// mnuOpenTreasure
			// 
			this.mnuOpenTreasure.Text = "Open my Treasure";
			this.mnuOpenTreasure.Click += new System.EventHandler(this.mnuOpenTreasure_Click);
			// 
			// mnuRecent
			// 
			this.mnuRecent.MenuItems.Add(this.mnuRecent1);
			this.mnuRecent.MenuItems.Add(this.mnuRecent2);
			this.mnuRecent.MenuItems.Add(this.mnuRecent3);
			this.mnuRecent.MenuItems.Add(this.mnuRecent4);
			this.mnuRecent.Text = "Recent Files";
			// 
			// mnuRecent1
			// 
			this.mnuRecent1.Text = "mnuRecent1";
			this.mnuRecent1.Click += new System.EventHandler(this.mnuRecent1_Click);
			// 
			// mnuRecent2
			// 
			this.mnuRecent2.Text = "mnuRecent2";
			this.mnuRecent2.Click += new System.EventHandler(this.mnuRecent1_Click);
			// 
			// mnuRecent3
			// 
			this.mnuRecent3.Text = "mnuRecent3";
			this.mnuRecent3.Click += new System.EventHandler(this.mnuRecent1_Click);
			// 
			// mnuRecent4
			// 
			this.mnuRecent4.Text = "mnuRecent4";
			this.mnuRecent4.Click += new System.EventHandler(this.mnuRecent1_Click);
			// 
			// menuItem10
			// 
			this.menuItem10.Text = "-";
			// 
			// mnuSave
			// 
			this.mnuSave.Text = "Save";
			this.mnuSave.Click += new System.EventHandler(this.mnuSave_Click);
			// 
			// menuItem5
			// 
			this.menuItem5.Text = "-";
			// 
			// mnuAbout
			// 
			this.mnuAbout.Text = "About";
			this.mnuAbout.Click += new System.EventHandler(this.mnuAbout_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Text = "-";
			// 
			// mnuExit
			// 
			this.mnuExit.Text = "Exit";
			this.mnuExit.Click += new System.EventHandler(this.mnuExit_Click);
			// 
			// mnuCategory
			// 
			this.mnuCategory.MenuItems.Add(this.mnuCatManager);
			this.mnuCategory.MenuItems.Add(this.mnuCatSeparator);
			this.mnuCategory.Text = "Category";
			// 
			// mnuCatManager
			// 
			this.mnuCatManager.Text = "Category Manager";
			this.mnuCatManager.Click += new System.EventHandler(this.mnuCatManager_Click);
			// 
			// mnuCatSeparator
			// 
			this.mnuCatSeparator.Text = "-";
			// 
			// mnuEdit
			// 
			this.mnuEdit.MenuItems.Add(this.mnuCopy);
			this.mnuEdit.MenuItems.Add(this.mnuPaste);
			this.mnuEdit.MenuItems.Add(this.menuItem7);
			this.mnuEdit.MenuItems.Add(this.mnuSelectAll);
			this.mnuEdit.MenuItems.Add(this.mnuCopyAll);
			this.mnuEdit.Text = "Edit";
			this.mnuEdit.Popup += new System.EventHandler(this.mnuEdit_Popup);
			// 
			// mnuCopy
			// 
			this.mnuCopy.Text = "Copy";
			this.mnuCopy.Click += new System.EventHandler(this.mnuCopy_Click);
			// 
			// mnuPaste
			// 
			this.mnuPaste.Text = "Paste";
			this.mnuPaste.Click += new System.EventHandler(this.mnuPaste_Click);
			// 
			// menuItem7
			// 
			this.menuItem7.Text = "-";
			// 
			// mnuSelectAll
			// 
			this.mnuSelectAll.Text = "Select All";
			this.mnuSelectAll.Click += new System.EventHandler(this.mnuSelectAll_Click);
			// 
			// mnuCopyAll
			// 
			this.mnuCopyAll.Text = "Copy All Text";
			this.mnuCopyAll.Click += new System.EventHandler(this.mnuCopyAll_Click);
			// 
			// mnuSettings
			// 
			this.mnuSettings.MenuItems.Add(this.mnuChangePassword);
			this.mnuSettings.MenuItems.Add(this.mnuConfig);
			this.mnuSettings.Text = "Settings";
			// 
			// mnuChangePassword
			// 
			this.mnuChangePassword.Text = "Change Password";
			this.mnuChangePassword.Click += new System.EventHandler(this.mnuChangePassword_Click);
			// 
			// mnuConfig
			// 
			this.mnuConfig.Text = "Configuration";
			this.mnuConfig.Click += new System.EventHandler(this.mnuConfig_Click);
			// 
			// openFileDialog
			// 
			this.openFileDialog.FileName = "openFileDialog1";
			// 
			// panMain
			// 
			this.panMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.panMain.Controls.Add(this.panSouth);
			this.panMain.Controls.Add(this.panCenter);
			this.panMain.Location = new System.Drawing.Point(0, 0);
			this.panMain.Name = "panMain";
			this.panMain.Size = new System.Drawing.Size(240, 268);
			// 
			// panSouth
			// 
			this.panSouth.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.panSouth.Controls.Add(this.btnNext);
			this.panSouth.Controls.Add(this.btnPrevious);
			this.panSouth.Controls.Add(this.txtFind);
			this.panSouth.Controls.Add(this.label1);
			this.panSouth.Location = new System.Drawing.Point(0, 246);
			this.panSouth.Name = "panSouth";
			this.panSouth.Size = new System.Drawing.Size(240, 21);
			// 
			// btnNext
			// 
			this.btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnNext.ForeColor = System.Drawing.Color.DarkOrange;
			this.btnNext.Location = new System.Drawing.Point(217, 1);
			this.btnNext.Name = "btnNext";
			this.btnNext.Size = new System.Drawing.Size(21, 20);
			this.btnNext.TabIndex = 2;
			this.btnNext.Text = "N";
			this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
			// 
			// btnPrevious
			// 
			this.btnPrevious.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnPrevious.ForeColor = System.Drawing.Color.ForestGreen;
			this.btnPrevious.Location = new System.Drawing.Point(198, 1);
			this.btnPrevious.Name = "btnPrevious";
			this.btnPrevious.Size = new System.Drawing.Size(21, 20);
			this.btnPrevious.TabIndex = 2;
			this.btnPrevious.Text = "P";
			this.btnPrevious.Click += new System.EventHandler(this.btnPrevious_Click);
			// 
			// txtFind
			// 
			this.txtFind.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.txtFind.Location = new System.Drawing.Point(25, 1);
			this.txtFind.Name = "txtFind";
			this.txtFind.Size = new System.Drawing.Size(173, 21);
			this.txtFind.TabIndex = 1;
			this.txtFind.GotFocus += new System.EventHandler(this.txtFind_GotFocus);
			this.txtFind.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtFind_KeyDown);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(0, 4);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(33, 19);
			this.label1.Text = "Find";
			// 
			// panCenter
			// 
			this.panCenter.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.panCenter.Controls.Add(this.txtText);
			this.panCenter.Location = new System.Drawing.Point(0, 0);
			this.panCenter.Name = "panCenter";
			this.panCenter.Size = new System.Drawing.Size(240, 246);
			// 
			// txtText
			// 
			this.txtText.Dock = System.Windows.Forms.DockStyle.Fill;
			this.txtText.Font = new System.Drawing.Font("Courier New", 10F, System.Drawing.FontStyle.Regular);
			this.txtText.Location = new System.Drawing.Point(0, 0);
			this.txtText.MaxLength = Int32.MaxValue;
			this.txtText.Multiline = true;
			this.txtText.Name = "txtText";
			this.txtText.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtText.Size = new System.Drawing.Size(240, 246);
			this.txtText.TabIndex = 2;
			this.txtText.TextChanged += new System.EventHandler(this.txtText_TextChanged);
			this.txtText.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtText_KeyDown);
			// 
			// timeKiller
			// 
			this.timeKiller.Enabled = true;
			this.timeKiller.Interval = 3000;
			this.timeKiller.Tick += new System.EventHandler(this.timeKiller_Tick);
			// 
			// frmMain
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.panMain);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu1;
			this.Name = "frmMain";
			this.Text = "My Text is Treasure";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmMain_Closing);
			this.panMain.ResumeLayout(false);
			this.panSouth.ResumeLayout(false);
			this.panCenter.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// InitializeComponent must run first because every later step touches the controls; the
		/// recent list is read before OpenLastRecentFile because OpenRecent indexes recents.Paths.
		/// </summary>
		public frmMain(bool openLastRecentFile)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
			// Manual start position makes the Location take effect, and the 800x640 size replaces
			// the 240x268 client size set by the layout code.
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Location = new System.Drawing.Point(0, 0);
			this.Size = new System.Drawing.Size(800, 640);
			catPos = -1;
			bProcessing = false;
			_Context = Program.ContextEnum.New;
			// With the New context this clears the text, categories, password and file name.
			SetInitialConfiguration();
			Program.ConfigProperties.OnPropertyChanged += new Config.PropertyChanged(ConfigProperties_OnPropertyChanged);
			ReadRecentFiles();
			if(openLastRecentFile)
			{
				OpenLastRecentFile();
			}
			
			// Runs after any startup open so that the idle time is counted from here and not from
			// before a long password prompt.
			CheckIdleTimer();
			builCategoriesMenu();
		}				

		public bool Saved
		{
			get { return _bSaved; }
			set { setSaved(value); }
		}
		
		private void ConfigProperties_OnPropertyChanged(string propertyName)
		{
			// Watch for config changes
			if(propertyName.Equals("ExitOnIdleTime"))
			{
				CheckIdleTimer();
			}

		}
		
		/// <summary>
		/// Enables the timer as configured and resets the idle counter; CheckSaveContext calls this
		/// to turn the timer back on after disabling it.
		/// </summary>
		private void CheckIdleTimer()
		{
			timeKiller.Enabled = Program.ConfigProperties.getBooleanProperty("ExitOnIdleTime");
			Program.IdleTime().resetIdleTime();
		}
		
		private void OpenLastRecentFile()
		{
			// Opens entry 0 in silent mode, so a missing file is neither reported nor removed from
			// the list.
			if(Program.ConfigProperties.getBooleanProperty("OpenLastFile"))
			{
				// Open the first recent file
				OpenRecent(0, true);
			}
		}

		private void ReadRecentFiles()
		{
			recents = new RecentFiles();
			recents.Read();
			UpdateRecentFiles();
		}

		/// <summary>
		/// Needs at least four entries in recents.Filenames; it is called after every change to the
		/// list.
		/// </summary>
		private void UpdateRecentFiles()
		{
			mnuRecent1.Text = recents.Filenames[0].ToString();
			mnuRecent2.Text = recents.Filenames[1].ToString();
			mnuRecent3.Text = recents.Filenames[2].ToString();
			mnuRecent4.Text = recents.Filenames[3].ToString();
		}
		
		#region General Methods
		private void mnuExit_Click(object sender, System.EventArgs e)
		{
			this.Close();			
		}

		private void mnuSelectAll_Click(object sender, System.EventArgs e)
		{
			txtText.SelectAll();
		}

		/// <summary>
		/// Copies the whole text, not just the selection; the select-all only shows the user what
		/// was copied, and clipboard errors are reported instead of thrown.
		/// </summary>
		private void mnuCopyAll_Click(object sender, System.EventArgs e)
		{
			try
			{
				txtText.SelectAll();
				Clipboard.SetDataObject(txtText.Text);
			}
			catch(Exception ex)
			{
				Globals.MessageError(ex);
			}
		}

		private void txtFind_GotFocus(object sender, System.EventArgs e)
		{
			
		}

		private void mnuNew_Click(object sender, System.EventArgs e)
		{
			// Cancel from the save prompt keeps the current text untouched.
			if(CheckSaveContext() == DialogResult.Cancel)
			{
				return;
			}
			_Context = Program.ContextEnum.New;
			SetInitialConfiguration();
		}

		/// <summary>
		/// New empties everything and marks the text saved. TextLoaded keeps the loaded text but
		/// clears the password and file name, so the next save asks for both, and marks it unsaved.
		/// TreasureLoaded only moves focus to the Find box, because OpenTreasure has already set
		/// the rest.
		/// </summary>
		private void SetInitialConfiguration()
		{
			switch (_Context)
			{
				case Program.ContextEnum.New :
				{
					// New text, opened only in memory				
					txtText.Text = "";
					Program.CatManager.Categories.Clear();
					builCategoriesMenu();
					this.Text = "New - " + Globals.ApplicationName;
					Program.Password = null;
					Program.CurrentFilename = null;
					txtText.SelectionStart = 0;
					txtText.Focus();
					// Comes last so that the TextChanged event fired by clearing the box cannot
					// leave the form marked unsaved.
					this.setSaved(true);
					break;
				}

				case Program.ContextEnum.TextLoaded :
				{
					// New text loaded from a text file
					Program.CatManager.Categories.Clear();
					builCategoriesMenu();
					Program.Password = null;
					// Clears the name ReadTextFile just stored, so the first save asks for a .mtt
					// name and the plain text file is not overwritten.
					Program.CurrentFilename = null;
					this.Text = "New - " + Globals.ApplicationName;
					txtText.SelectionStart = 0;
					txtText.Focus();
					this.setSaved(false);
					break;
				}

				case Program.ContextEnum.TreasureLoaded :
				{
					// A treasure file loaded					
					txtFind.SelectionStart = 0;
					txtFind.Focus();
					this.setSaved(true);
					break;
				}
			}
		}
		
		/// <summary>
		/// The unsaved state is a "* " prefix on the title; checking for the prefix first keeps it
		/// from being doubled or from cutting real title text, e.g. "notes.mtt - X" becomes "*
		/// notes.mtt - X" and back. Save is enabled only while unsaved.
		/// </summary>
		public void setSaved(bool saved)			
		{
			string modChar = "* ";
			_bSaved = saved;
			if(saved == true)
			{
				this.mnuSave.Enabled = false;
				
				if(this.Text.StartsWith(modChar))
				{
					this.Text = this.Text.Substring(modChar.Length);
				}	
			}
			else
			{
				this.mnuSave.Enabled = true;
				
				if(this.Text.StartsWith(modChar) == false)
				{
					this.Text = modChar + this.Text;
				}					
			}
		}
		
		/// <summary>
		/// Copy is enabled only when text is selected, and Paste only when the clipboard holds
		/// string data.
		/// </summary>
		private void mnuEdit_Popup(object sender, System.EventArgs e)
		{
			if(txtText.SelectionLength > 0)
			{
				mnuCopy.Enabled = true;
			}
			else
			{
				mnuCopy.Enabled = false;
			}
			
			// Test if we have something to paste
			// Retrieves the data from the clipboard.
			IDataObject iData = System.Windows.Forms.Clipboard.GetDataObject();
			// Checks if data is in Text format
			if (iData != null && iData.GetData(DataFormats.StringFormat) != null) 
			{
				this.mnuPaste.Enabled = true;
			}
			else
			{
				this.mnuPaste.Enabled = false;
			}
		}

		/// <summary>
		/// Rebuilds the whole text rather than editing the selection, e.g. "abcdef" with the
		/// selection at 2 of length 2 and "XY" on the clipboard gives "abXYef" with the caret at 4;
		/// assigning Text fires TextChanged, so the document becomes unsaved.
		/// </summary>
		private void mnuPaste_Click(object sender, System.EventArgs e)
		{
			IDataObject iData = System.Windows.Forms.Clipboard.GetDataObject();
			string txtCopied = iData.GetData(DataFormats.StringFormat).ToString();
			string txt = null;
			int pos = txtText.SelectionStart;
			
			if(txtText.SelectionLength > 0)
			{
				txt = txtText.Text.Remove(pos, txtText.SelectionLength);
			}
			else
			{
				txt = txtText.Text;
			}

			txt = txt.Insert(pos, txtCopied);
			txtText.Text = txt;
			txtText.SelectionStart = pos + txtCopied.Length;
		}

		private void mnuCopy_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.Clipboard.SetDataObject(txtText.SelectedText);
		}
		#endregion
		#region Open and Save files
		private void mnuOpenText_Click(object sender, System.EventArgs e)
		{
			if(CheckSaveContext() == DialogResult.Cancel)
			{
				return;
			}
			
			string filename = OpenDialog("Text files (*.txt)|*.txt|All Files (*.*)|*.*");
			if(filename.Equals(string.Empty))
			{
				return;
			}
			ReadTextFile(filename);
		}

		private void mnuOpenTreasure_Click(object sender, System.EventArgs e)
		{
			if(CheckSaveContext() == DialogResult.Cancel)
			{
				return;
			}
			
			string filename = OpenDialog("My Text Treasure (*.mtt)|*.mtt|All Files (*.*)|*.*");
			if(filename.Equals(string.Empty))
			{
				return;
			}
			OpenTreasure(filename);			
		}
		/// <summary>
		/// The password dialog in Load mode produces DecryptedText and Password. bProcessing stays
		/// true for the whole load so that filling the text box does not mark the document unsaved,
		/// and it is cleared again on each way out.
		/// </summary>
		public void OpenTreasure(string filename)
		{
			bProcessing = true;
			try
			{
				fSenhas = new frmSenhas();
				fSenhas.SenhaContext = Program.SenhaContextEnum.Load;
				fSenhas.Filename = filename;
				fSenhas.ShowDialog();
				if(fSenhas == null || fSenhas.isOK == false)
				{
					bProcessing = false;
					return;
				}
				
				// Reset before the categories are replaced so that no step below writes the box
				// text into an index from the old list.
				catPos = -1;
				int cpos;
				// Fills Program.CatManager.Categories from the decrypted text and returns in cpos
				// the category to show first.
				Program.CatManager.processDecryptedText(fSenhas.DecryptedText, out cpos);
				Program.Password = fSenhas.Password;
				Program.CurrentFilename = filename;
				this.Text = Path.GetFileName(filename) + " - " + Globals.ApplicationName;
				_Context = Program.ContextEnum.TreasureLoaded;
				this.recents.AddRecent(filename);
				UpdateRecentFiles();
				SetInitialConfiguration();				
				// With catPos at -1 and bProcessing set, this only rebuilds the menu items;
				// changeCategory(cpos) below chooses what the box shows.
				builCategoriesMenu();
				
				if(Program.CatManager.Categories.Count > 0)
				{
					changeCategory(cpos);
				}
				else
				{
					// A file without categories is shown exactly as decrypted.
					txtText.Text = fSenhas.DecryptedText;
				}
				
				this.setSaved(true);
			}
			catch(UnauthorizedAccessException)
			{
				Globals.MessageError(string.Format(Globals.PERMISSION_ERROR, filename));
			}
			catch(Exception ex)
			{
				Globals.MessageError(ex);
			}
			bProcessing = false;
		}
		
		/// <summary>
		/// FileName is cleared before showing the dialog, so an empty result means the user chose
		/// nothing.
		/// </summary>
		private string OpenDialog(string filter)
		{
			openFileDialog.FileName = "";
			openFileDialog.Filter = filter;
			openFileDialog.ShowDialog();
			return openFileDialog.FileName;
		}
		
		/// <summary>
		/// Returns Yes straight away when nothing is unsaved. Otherwise the countdown dialog's
		/// result is returned, except that a chosen save which fails or is cancelled becomes
		/// Cancel, so callers keep the text; any other answer lets the caller discard it.
		/// </summary>
		private DialogResult CheckSaveContext()
		{
			// Check if the user haven't saved the actual content
			DialogResult ret = DialogResult.Yes;
            if (!_bSaved)
            {
                // The idle timer is off while the countdown dialog is up so that it cannot close
                // the form underneath it.
                timeKiller.Enabled = false;
                frmSaveCountdown f = new frmSaveCountdown();
                f.TopMost = true;
                f.ShowDialog();
                ret = f.getResult();

                if (ret == DialogResult.Yes)
				{
                    if (!SaveCryptFile())
                    {
                        ret = DialogResult.Cancel;
                    }
                }
                CheckIdleTimer();
            }
			return ret;
        }

        /// <summary>
        /// Reads with Encoding.Default, line by line while Peek returns a positive value, and puts
        /// CRLF after each line so the multiline box shows the breaks, e.g. "a\nb" becomes
        /// "a\r\nb\r\n".
        /// </summary>
        private void ReadTextFile(string filename)
		{
			try
			{
                string stringFile = "";
                using(StreamReader reader = new StreamReader(filename, Encoding.Default))
                {
                    while(reader.Peek() > 0)
                    {
                        stringFile = stringFile + reader.ReadLine() + "\r\n";
                    }
                }
                txtText.Text = stringFile;
                Program.CurrentFilename = filename;
                _Context = Program.ContextEnum.TextLoaded;
                SetInitialConfiguration();
            }
			catch(UnauthorizedAccessException)
			{
                Globals.MessageError(string.Format(Globals.PERMISSION_ERROR, filename));
			}
			catch(Exception ex)
			{
				Globals.MessageError(ex);
			}
		}

		private void mnuSave_Click(object sender, System.EventArgs e)
		{
			SaveCryptFile();
		}

		/// <summary>
		/// Returns false when nothing was saved: empty text, a cancelled file dialog, a cancelled
		/// password prompt, or a write error, which is shown to the user.
		/// </summary>
		private bool SaveCryptFile()
		{
			// Returns true if save the file and false if user cancels the save operation or it fails
			bool needPWD = false;
			if(txtText.Text.Equals(string.Empty))
			{
				// There is no text
				Globals.Message("The text is empty.");
				txtText.Focus();
				return false;
			}
			
			// Stores the box text into the shown category so that buildStringToSave sees the
			// latest edits.
			saveCategoryContent();
			
			if(Program.CurrentFilename == null)
			{
				// Records that this call chose the file name, so that a cancelled password prompt
				// can undo it.
				needPWD = true;
				// Is a new text, need save
				saveFileDialog.Filter = "My Text Treasure (*.mtt)|*.mtt";
				DialogResult r = saveFileDialog.ShowDialog();
				if(r.Equals(DialogResult.Cancel))
				{
					return false;
				}
				// Globals.CheckExtension adjusts the chosen name for the "mtt" extension before it
				// becomes the current file.
				saveFileDialog.FileName = Globals.CheckExtension(saveFileDialog.FileName, "mtt");
				Program.CurrentFilename = saveFileDialog.FileName;
			}
			
			// A password is asked for only when none is held; a loaded treasure reuses the one it
			// was opened with.
			if(Program.Password == null)
			{
				if(ChangePassword() == false)
				{
					if(needPWD == true)
					{
						// The user canceled the a new save operation
						Program.CurrentFilename = null;
					}
					return false;					
				}
			}
			
			
			try
			{
				string content;				
				if(Program.CatManager.Categories.Count > 0)
				{
					// With categories the content is built by the category manager from all
					// categories, given the shown index.
					content = Program.CatManager.buildStringToSave(catPos);
				}
				else
				{
					// Unique content with no categories
					content = Globals.CHECKPASS + txtText.Text;
				}
				CryptWarrior.EncryptToFile(content, Program.CurrentFilename, Program.Password);
				this.Text = Path.GetFileName(Program.CurrentFilename) + " - " + Globals.ApplicationName;
				this.recents.AddRecent(Program.CurrentFilename);
				UpdateRecentFiles();
				this.setSaved(true);
				// After a first save, an imported text file counts as a loaded treasure.
				_Context = Program.ContextEnum.TreasureLoaded;
			}
			catch(UnauthorizedAccessException)
			{
				Globals.MessageError(string.Format(Globals.PERMISSION_ERROR, Program.CurrentFilename));
				return false;
			}
			catch(Exception ex)
			{
				Globals.MessageError(ex);
				return false;
			}
			return true;
		}
		/// <summary>
		/// The dialog runs in Save mode with only the file's bare name; Program.Password changes
		/// only when the dialog ends with isOK.
		/// </summary>
		private bool ChangePassword()
		{
			// Returns false if the user cancelled the operation
			fSenhas = new frmSenhas();
			fSenhas.Filename = System.IO.Path.GetFileName(Program.CurrentFilename);
			fSenhas.SenhaContext = Program.SenhaContextEnum.Save;
			fSenhas.ShowDialog();
			// The idle exit may have closed the dialog and dropped fSenhas
			if(fSenhas == null || fSenhas.isOK == false)
			{
				return false;
			}
			Program.Password = fSenhas.Password;
			
			return true;
		}
		
		private void txtText_TextChanged(object sender, System.EventArgs e)
		{
			// Only the first edit after a save changes the flag, and code-driven changes under
			// bProcessing never do.
			if(this._bSaved == true && bProcessing == false)
			{
				this.setSaved(false);
			}
		}
		#endregion
		private void frmMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Closing is cancelled when the save prompt is cancelled or the chosen save fails;
			// otherwise Globals.closeApplication runs.
			if(CheckSaveContext() == DialogResult.Cancel)
			{
				e.Cancel = true;
			}
			else
			{
				Globals.closeApplication();
			}
		}

		private void mnuConfig_Click(object sender, System.EventArgs e)
		{
			frmConfig f = new frmConfig();
			f.ShowDialog();
		}

		private void mnuChangePassword_Click(object sender, System.EventArgs e)
		{
			// The treasure on disk keeps the old password until it is saved again
			if(ChangePassword() && Program.CurrentFilename != null)
			{
				this.setSaved(false);
			}
		}

		private void btnPrevious_Click(object sender, System.EventArgs e)
		{
			SearchString(false);
		}

		private void btnNext_Click(object sender, System.EventArgs e)
		{
			SearchString(true);
		}

		/// <summary>
		/// Case-insensitive search in the current culture, starting at the caret. Before wrapping
		/// around within the shown text, the other categories are tried, so a match earlier in this
		/// text is reached only when no other category has one. E.g. in "abcabc" for "bc" with
		/// LastSearchPos 1 and the caret at 1, the start moves to 2 and finds 4; the next call
		/// finds nothing after 5, so posVal1 is 1.
		/// </summary>
		private void SearchString(bool bForward)
		{
			if(txtText.Text.Length == 0)
			{
				// There is no text
				Globals.Message("There is no text. Create or open a file.");
				txtText.Focus();
				return;
			}
			
			if(txtFind.Text.Equals(string.Empty))
			{
				Globals.Message("Enter a search string first.");
				txtFind.Focus();
				return;
			}

			string sStr = txtFind.Text;
			
			int ncpos = txtText.SelectionStart;
			int posVal = -1;
			int posVal1 = -1;
			if(bForward)
			{

				// Pesquisa para baixo
				if(LastSearchPos == ncpos)
				{
					ncpos++;
				}
				// Guards IndexOf, which throws when the start index is past the end of the text.
				if(ncpos <= txtText.Text.Length)
				{
					posVal = txtText.Text.IndexOf(sStr, ncpos, StringComparison.CurrentCultureIgnoreCase);
				}
				if(posVal == -1)
				{
					posVal1 = txtText.Text.IndexOf(sStr, 0, StringComparison.CurrentCultureIgnoreCase);
				}
			}
			else
			{
				// Pesquisa para cima
				if(LastSearchPos == ncpos)
				{
					ncpos--;
				}
				// Guards the backward search when the caret was at 0 and was stepped to -1.
				if(ncpos > -1)
				{
					posVal = txtText.Text.LastIndexOf(sStr, ncpos, StringComparison.CurrentCultureIgnoreCase);
				}
				if(posVal == -1)
				{
					posVal1 = txtText.Text.LastIndexOf(sStr, txtText.Text.Length, StringComparison.CurrentCultureIgnoreCase);
				}
			}
            if (posVal >= 0)
            {
                setSearchPosition(posVal);		// targ encontrado
                return;
            }
            else
            {
                // Não encontrado no começo nem no fim. Procurar nas categorias
                if (searchInCategories(bForward))
                {
                    // O texto foi encontrado em outra categoria
                    return;
                }
                else
                {
                    if (posVal1 >= 0)
                    {
                        // targ encontrado ao "dar a volta"
                        setSearchPosition(posVal1);
                    }
                    else
                    {
                        // targ não encontrado aonde quer que seja
                        Globals.Message("Text not found.");
                        txtFind.SelectionStart = 0;
                        txtFind.SelectionLength = txtFind.Text.Length;
                        txtFind.Focus();
                    }
                }

			}
		}

		/// <summary>
		/// Selects as many characters as the search string has, remembers the position for the
		/// step-over rule, and scrolls the match into view.
		/// </summary>
		private void setSearchPosition(int pos)
		{
			txtText.SelectionStart = pos;
			txtText.SelectionLength = txtFind.Text.Length;
			LastSearchPos = pos;
			txtText.ScrollToCaret();
			txtText.Focus();
		}

		private bool searchInCategories(bool bForward)
		{
			// With fewer than two categories there is no other category to look in.
			if(Program.CatManager.Categories.Count < 2)
			{
				// Ony has one category, so no search needed
				return false;
			}
			
			if(bForward)
			{
				return searchForward(catPos + 1);
			}
			else
			{
				return searchBackward(catPos - 1);
			}
		}

		/// <summary>
		/// Tries categories from cpos to the end, then wraps from 0 up to catPos - 1, so the shown
		/// one is skipped; e.g. with four categories and catPos 2 the order is 3, 0, 1. The first
		/// occurrence in the first matching category is selected after changeCategory has stored
		/// the current edits.
		/// </summary>
		private bool searchForward(int cpos)
		{
			int posVal = 0;
			string findStr = txtFind.Text;
			for(int i = cpos; i < Program.CatManager.Categories.Count; i++)
			{
				Category c = (Category) Program.CatManager.Categories[i];
				if(c.Text != null && c.Text.Length > 0)
				{
					posVal = c.Text.IndexOf(findStr, 0, StringComparison.CurrentCultureIgnoreCase);
					if(posVal >= 0)
					{
						this.changeCategory(i);
						setSearchPosition(posVal);
						return true;
					}
				}
			}
			// I get out of iterator, im want to return the search starting on the first category
			
			for(int i = 0; i < catPos; i++)
			{
				Category c = (Category) Program.CatManager.Categories[i];
				if(c.Text != null && c.Text.Length > 0)
				{
					posVal = c.Text.IndexOf(findStr, 0, StringComparison.CurrentCultureIgnoreCase);
					if(posVal >= 0)
					{
						this.changeCategory(i);
						setSearchPosition(posVal);
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// The mirror of searchForward: from cpos down to 0, then from the last category down to
		/// catPos + 1, e.g. with four categories and catPos 1 the order is 0, 3, 2, and the last
		/// occurrence in the matching category is selected.
		/// </summary>
		private bool searchBackward(int cpos)
		{
			int posVal = 0;
			string findStr = txtFind.Text;
			for(int i = cpos; i >= 0; i--)
			{
				Category c = (Category) Program.CatManager.Categories[i];
				if(c.Text != null && c.Text.Length > 0)
				{
					posVal = c.Text.LastIndexOf(findStr, c.Text.Length - 1, StringComparison.CurrentCultureIgnoreCase);
					if(posVal >= 0)
					{
						this.changeCategory(i);
						setSearchPosition(posVal);
						return true;
					}
				}
			}
			
			// I get out of iterator, im want to return the search starting on the last category
			for(int i = Program.CatManager.Categories.Count - 1; i > this.catPos; i--)
			{
				Category c = (Category) Program.CatManager.Categories[i];
				if(c.Text != null && c.Text.Length > 0)
				{
					posVal = c.Text.LastIndexOf(findStr, c.Text.Length - 1, StringComparison.CurrentCultureIgnoreCase);
					if(posVal >= 0)
					{
						this.changeCategory(i);
						setSearchPosition(posVal);
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// IdleTime is read from config as seconds on every tick. An open password dialog is closed
		/// on one tick and the form on the next, from the main loop, so that the app ends.
		/// </summary>
		private void timeKiller_Tick(object sender, System.EventArgs e)
		{
			// The configured value is parsed as a double on every tick, so a change to it takes
			// effect without a restart.
			double seg = double.Parse(Program.ConfigProperties.Properties["IdleTime"].ToString());
			if(Program.IdleTime().IdleInSeconds > seg)
			{
                if (fSenhas != null)
                {
                    fSenhas.Close();
                    fSenhas = null;
                    return;
                }
                // Closing goes through frmMain_Closing, so unsaved text still gets the save
                // countdown, during which CheckSaveContext stops this timer.
                this.Close();
			}
		}
		/// <summary>
		/// The four recent items share this handler, and the sender decides which entry, 0 to 3, is
		/// opened.
		/// </summary>
		private void mnuRecent1_Click(object sender, System.EventArgs e)
		{
			if(sender.Equals(this.mnuRecent1))
			{
				OpenRecent(0, false);
			} 
			else if(sender.Equals(this.mnuRecent2))
			{
				OpenRecent(1, false);
			}
			else if(sender.Equals(this.mnuRecent3))
			{
				OpenRecent(2, false);
			}
			else if(sender.Equals(this.mnuRecent4))
			{
				OpenRecent(3, false);
			}
		}
		/// <summary>
		/// An empty entry or a missing file counts as nonexistent. Only outside silent mode is the
		/// user told and the entry removed from the list. The save prompt is shown only after the
		/// file has been found.
		/// </summary>
		private void OpenRecent(int index, bool silentmode)
		{
			bool nonexists = false;
			if(!recents.Paths[index].Equals(string.Empty))
			{
				string fname = recents.Paths[index].ToString();
				if(!File.Exists(fname))
				{
					nonexists = true;
				}
				else
				{
					if(CheckSaveContext() == DialogResult.Cancel)
					{
						// Cancelled by the user
						return;
					}
					OpenTreasure(fname);
				}
			}
			else
			{
				nonexists = true;
			}
			
			if(!silentmode)
			{
				if(nonexists)
				{
					Globals.Message("This file doesn't exist.");
					this.recents.RemoveRecentItem(index);
					UpdateRecentFiles();
				}
			}
		}

		/// <summary>
		/// Modifiers must equal Control exactly, so Ctrl+Shift+F and similar combinations are
		/// ignored; F2 and F3 search backward and forward as the P and N buttons do.
		/// </summary>
		private void txtText_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.Modifiers.Equals(Keys.Control) && e.KeyCode.Equals(Keys.F))
			{
				txtFind.SelectionStart = 0;
				txtFind.SelectionLength = txtFind.Text.Length;
				txtFind.Focus();
			}
			else if(e.KeyCode.Equals(Keys.F2))
			{
				SearchString(false);
			}
			else if(e.KeyCode.Equals(Keys.F3))
			{
				SearchString(true);
			}
			else if(e.Modifiers.Equals(Keys.Control) && e.KeyCode.Equals(Keys.A))
			{
				this.txtText.SelectAll();
			}
			else if(e.Modifiers.Equals(Keys.Control) && e.KeyCode.Equals(Keys.S))
			{
				this.SaveCryptFile();
			}
		}

		private void txtFind_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyCode.Equals(Keys.F2))
			{
				// Find up
				SearchString(false);
			}
			else if(e.KeyCode.Equals(Keys.F3) || e.KeyCode.Equals(Keys.Enter))
			{
				// Find down
				SearchString(true);
			}
		}

		private void mnuAbout_Click(object sender, System.EventArgs e)
		{
			frmAbout f = new frmAbout();
			f.ShowDialog();
		}

		private void mnuCatManager_Click(object sender, System.EventArgs e)
		{
			// Show the Cat Manager
			try
			{
				// Stores the box text into the shown category first, so the manager dialog works
				// with the current edits.
				saveCategoryContent();
				frmCategory f = new frmCategory();
				f.ShowDialog();
			}
			catch(Exception ex)
			{
				Globals.MessageError(ex);
			}			
		}

		/// <summary>
		/// Rebuilds the Category menu with one item per category in list order, then the separator
		/// and finally the manager item, so a category's menu index equals its list index, which
		/// changeCategory relies on. The shown category is then chosen again: the first category,
		/// the last one shown, or none.
		/// </summary>
		public void builCategoriesMenu()
		{
			// Build the update categories menu structure
			bool isFirstOpen = false;
			// The menu holds only the manager item when the text had no categories; outside a
			// load, categories now appearing means the box text belongs to the first one.
			if(bProcessing == false && this.mnuCategory.MenuItems.Count == 1)
			{
				isFirstOpen = true;
			}

			mnuCategory.MenuItems.Clear();			
			try
			{
				foreach(Category c in Program.CatManager.Categories)
				{
					MenuItem mItem = new MenuItem();
					mItem.Click += new System.EventHandler(this.mnuCategoryChanger_Click);
					mItem.Text = c.Name;
					mnuCategory.MenuItems.Add(mItem);
				}
				
				// Change the context for general text or the first category
				if(Program.CatManager.Categories.Count > 0)
				{
					if(isFirstOpen)
					{
						// catPos is set to 0 just long enough for saveCategoryContent to copy the
						// box text into category 0, then reset so changeCategory(0) does not
						// return early.
						catPos = 0;
						saveCategoryContent();
						catPos = -1;
						changeCategory(0);						
					}
					else if(catPos > Program.CatManager.Categories.Count - 1)
					{
						catPos = -1;
						changeCategory(0);
					}
					else
					{
						int oldpos = this.catPos;
						// Cleared so that changeCategory reloads the text and checks the newly
						// built menu item instead of returning early.
						this.catPos = -1;
						changeCategory(oldpos);
					}
					mnuCategory.MenuItems.Add(this.mnuCatSeparator);
				}
				else
				{
					this.catPos = -1;
				}

			}
			catch(Exception ex)
			{
				Globals.MessageError(ex);
			}
			mnuCategory.MenuItems.Add(this.mnuCatManager);
		}

		/// <summary>
		/// Works because the category items come first in the menu, so the clicked item's index is
		/// the category index.
		/// </summary>
		private void mnuCategoryChanger_Click(object sender, System.EventArgs e)
		{
			System.Windows.Forms.MenuItem mItem = (System.Windows.Forms.MenuItem) sender;
			int i = mnuCategory.MenuItems.IndexOf(mItem);
			this.changeCategory(i);
		}

		/// <summary>
		/// Writes the box text back into the shown category; does nothing while catPos is -1.
		/// </summary>
		private void saveCategoryContent()
		{
			if(catPos >= 0)
			{
				Category c = (Category) Program.CatManager.Categories[catPos];				
				c.Text = txtText.Text;
			}
		}
		/// <summary>
		/// menuPosition must be a valid category index. bProcessing keeps the text swap from
		/// marking the document unsaved, and the old category's text is stored and its item
		/// unchecked before the new one is loaded and checked.
		/// </summary>
		private void changeCategory(int menuPosition)
		{
			// Change the category to the menuPosition
			this.bProcessing = true;
			if(catPos == menuPosition)
			{
				this.bProcessing = false;
				return;
			}
				
			if(catPos > -1)
			{
				saveCategoryContent();		
				mnuCategory.MenuItems[catPos].Checked = false;				
			}
			Category c = (Category) Program.CatManager.Categories[menuPosition];

			txtText.Text = c.Text;
			mnuCategory.MenuItems[menuPosition].Checked = true;
			catPos = menuPosition;

			txtFind.Focus();
			this.bProcessing = false;
		}
	
	}
	
}
