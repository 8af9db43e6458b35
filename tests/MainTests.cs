/*
 * Checks frmMain's start and exit through Program.Main, its find commands and their messages, the
 * Edit menu's enabling and clipboard commands, and the About dialog. Handlers are called directly
 * through reflection, since the buttons of a window that is not shown do not click.
 */
using System;
using System.Windows.Forms;
using MyTextIsTreasure;
using Xunit;

public class MainTests : TreasureTest
{
	[Fact]
	public void StartOpensTheWindowAndExitClosesIt()
	{
		string shown = null;
		// Program.Main runs the message loop and returns only once the window closes, so this
		// Windows Forms timer runs inside that loop to read the window and click Exit.
		Timer exit = new Timer();
		exit.Tick += delegate
		{
			exit.Stop();
			shown = Program.MainForm.Text + "|" + Text(Program.MainForm).Text + "|" + Program.MainForm.Visible;
			Menu(Program.MainForm, "mnuExit").PerformClick();
		};
		exit.Start();
		Program.Main(new string[0]);
		Assert.Equal("New - My Text is Treasure||True", shown);
		// Exit disposes the main window, which ends the loop.
		Assert.True(Program.MainForm.IsDisposed);
	}

	[Fact]
	public void FindWrapsAroundAndSaysWhyItCannot()
	{
		frmMain f = NewMain(false);
		TextBox txtFind = Field<TextBox>(f, "txtFind");
		// With no text at all the first message is shown; with text but an empty search string,
		// the second.
		Handle(f, "btnNext_Click", EventArgs.Empty);
		Text(f).Text = "abc x ABC";
		Handle(f, "btnNext_Click", EventArgs.Empty);
		txtFind.Text = "abc";
		// The caret sits at 0, and the match found is "ABC" at 6, so the search is
		// case-insensitive and skips a match at the caret.
		Handle(f, "txtFind_KeyDown", new KeyEventArgs(Keys.Enter));
		Assert.Equal(6, Text(f).SelectionStart);
		// From 6 the next search finds no later match and wraps to 0; searching back from 0 wraps
		// to 6.
		Handle(f, "txtText_KeyDown", new KeyEventArgs(Keys.F3));
		Assert.Equal(0, Text(f).SelectionStart);
		Handle(f, "btnPrevious_Click", EventArgs.Empty);
		Assert.Equal(6, Text(f).SelectionStart);
		Assert.Equal(3, Text(f).SelectionLength);
		txtFind.Text = "zzz";
		Handle(f, "txtText_KeyDown", new KeyEventArgs(Keys.F2));
		Assert.Equal(new string[] { "There is no text. Create or open a file.", "Enter a search string first.", "Text not found." }, Messages.ToArray());
	}

	[Fact]
	public void EditCopiesAndPastesOnlyWhenItCan()
	{
		frmMain f = NewMain(false);
		Clipboard.Clear();
		Text(f).Text = "hello world";
		// The popup handler sets Enabled: with no selection Copy is off, and with the clipboard
		// cleared Paste is off.
		Handle(f, "mnuEdit_Popup", EventArgs.Empty);
		Assert.False(Menu(f, "mnuCopy").Enabled);
		Assert.False(Menu(f, "mnuPaste").Enabled);

		Text(f).Select(0, 5);
		Handle(f, "mnuEdit_Popup", EventArgs.Empty);
		Assert.True(Menu(f, "mnuCopy").Enabled);
		Menu(f, "mnuCopy").PerformClick();
		Handle(f, "mnuEdit_Popup", EventArgs.Empty);
		Assert.True(Menu(f, "mnuPaste").Enabled);
		Text(f).Select(6, 5);
		// Paste replaces the selected "world" and leaves the caret after the pasted text, at 11.
		Menu(f, "mnuPaste").PerformClick();
		Assert.Equal("hello hello", Text(f).Text);
		Assert.Equal(11, Text(f).SelectionStart);

		Menu(f, "mnuSelectAll").PerformClick();
		Assert.Equal(11, Text(f).SelectionLength);
		Text(f).Text = "all of it";
		// Copy All copies the whole text without any selection.
		Menu(f, "mnuCopyAll").PerformClick();
		Assert.Equal("all of it", Clipboard.GetText());
	}

	[Fact]
	public void AboutShowsTheNameAndVersion()
	{
		frmMain f = NewMain(false);
		string shown = null;
		// The reply reads the label before closing the dialog with OK.
		Answer(delegate(Form d)
		{
			shown = d.Controls.Find("lblAbout", true)[0].Text;
			Fill("OK")(d);
		});
		Menu(f, "mnuAbout").PerformClick();
		Assert.Equal("My Text is Treasure\r\nVersion 1.0.0", shown);
	}
}
