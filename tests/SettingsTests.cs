/*
 * Checks that the settings dialog stores its values and drives the idle timer, that the idle exit
 * closes open dialogs, and that the recent-file list and the open-last-file start work. Each test
 * begins with its settings folder deleted and Program.ConfigProperties made new, so a fresh Config
 * reads only what that test stored.
 */
using System;
using System.IO;
using System.Windows.Forms;
using MyTextIsTreasure;
using Xunit;

public class SettingsTests : TreasureTest
{
	[Fact]
	public void ConfigurationIsKeptAndTheIdleTimerFollowsIt()
	{
		frmMain f = NewMain(false);
		// timeKiller is the idle timer; it stays off until the idle exit is enabled.
		Timer timeKiller = Field<Timer>(f, "timeKiller");
		Assert.False(timeKiller.Enabled);
		Answer(Fill("OK", "chkExitOnIdleTime=True", "numIdleTime=10", "chkOpenLastFile=True"));
		Menu(f, "mnuConfig").PerformClick();
		Assert.True(timeKiller.Enabled);
		// Cancel discards the unchecked box, so the timer stays on.
		Answer(Fill("Cancel", "chkExitOnIdleTime=False"));
		Menu(f, "mnuConfig").PerformClick();
		Assert.True(timeKiller.Enabled);

		// A new Config reads the stored values back, the idle time as the string "10".
		Config kept = new Config();
		Assert.True(kept.getBooleanProperty("ExitOnIdleTime"));
		Assert.True(kept.getBooleanProperty("OpenLastFile"));
		Assert.Equal("10", kept.Properties["IdleTime"]);
	}

	[Fact]
	public void IdleExitClosesThePasswordDialogAndTheCountdownSaves()
	{
		string path = NewTreasure("old");
		string other = NewTreasure("other");
		Program.ConfigProperties.setProperty("ExitOnIdleTime", true);
		Program.ConfigProperties.setProperty("IdleTime", 1);
		// The password dialog of a first save, closed by the idle exit, saves nothing
		frmMain f = NewMain(false);
		Text(f).Text = "edited";
		// Wait leaves the password dialog of the first save open until the idle exit closes it.
		Answer(FileName(NewPath(".mtt")), Wait);
		Menu(f, "mnuSave").PerformClick();
		Assert.Null(Program.CurrentFilename);
		// Stopped so this window's idle exit does not fire again during the next part.
		Field<Timer>(f, "timeKiller").Enabled = false;
		// Started with a treasure named, as from the command line; once the window shows, it is
		// edited and the password dialog of another treasure is left open, and so is the countdown
		Answer(delegate(Form d)
		{
			Program.MainForm.Load += delegate
			{
				Text(Program.MainForm).Text = "edited";
				Program.MainForm.BeginInvoke(new MethodInvoker(delegate { Program.MainForm.OpenTreasure(other); }));
			};
			Fill("OK", "txtPassword=pw")(d);
		}, Wait, Wait);
		Program.Main(new string[] { path });
		Assert.True(Program.MainForm.IsDisposed);
		// The edited text was saved with "pw" under the command-line path, not the other
		// treasure's.
		Assert.Equal(Globals.CHECKPASS + "edited", CryptWarrior.DecryptFromFile(path, "pw"));
	}

	[Fact]
	public void RecentFilesListTheNewestAndDropAMissingOne()
	{
		string first = NewTreasure("first");
		string second = NewTreasure("second");
		frmMain f = NewMain(false);
		Answer(Fill("OK", "txtPassword=pw"), Fill("OK", "txtPassword=pw"));
		f.OpenTreasure(first);
		f.OpenTreasure(second);
		// A new window reads the list again, as at the next start
		f = NewMain(false);
		Assert.Equal(Path.GetFileName(second), Menu(f, "mnuRecent1").Text);
		Assert.Equal(Path.GetFileName(first), Menu(f, "mnuRecent2").Text);
		Assert.Equal("", Menu(f, "mnuRecent3").Text);

		File.Delete(second);
		// Clicking a deleted file shows a message and drops it, so the older entry moves to the
		// first slot.
		Menu(f, "mnuRecent1").PerformClick();
		Assert.Equal(new string[] { "This file doesn't exist." }, Messages.ToArray());
		Assert.Equal(Path.GetFileName(first), Menu(f, "mnuRecent1").Text);
		Answer(Fill("OK", "txtPassword=pw"));
		Menu(f, "mnuRecent1").PerformClick();
		Assert.Equal("first", Text(f).Text);
	}

	[Fact]
	public void OpenLastFileAtStartAsksItsPasswordAndSkipsAMissingOne()
	{
		string path = NewTreasure("last");
		Answer(Fill("OK", "txtPassword=pw"));
		// Opening the treasure makes it the last file opened.
		NewMain(false).OpenTreasure(path);
		Program.ConfigProperties.setProperty("OpenLastFile", true);
		Answer(Fill("OK", "txtPassword=pw"));
		Assert.Equal("last", Text(NewMain(true)).Text);

		File.Delete(path);
		// A missing last file is skipped without any message.
		Assert.Equal("", Text(NewMain(true)).Text);
		Assert.Empty(Messages);
	}
}
