/*
 * Exercises frmMain's save, open, new and change-password commands by clicking its menu items or
 * calling its handlers, after queuing with Answer the replies to the dialogs each command opens,
 * in the order they appear. Message boxes take no reply: their texts pile up in Messages, so
 * indexes into it count every message shown since the window was made. What lands on disk is
 * checked by decrypting it with CryptWarrior, whose plain text for a treasure begins with
 * Globals.CHECKPASS.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using MyTextIsTreasure;
using Xunit;

public class FileTests : TreasureTest
{
	[Fact]
	public void SaveAsksNameAndPasswordThenOpenRefusesAWrongPassword()
	{
		frmMain f = NewMain(false);
		string path = NewPath("x");
		Menu(f, "mnuSave").PerformClick();
		// With empty text the save stops at this message and opens no dialog.
		Assert.Equal(new string[] { "The text is empty." }, Messages.ToArray());

		Text(f).Text = "my secret text";
		// The replies go to the file dialog, then a password dialog whose confirmation differs,
		// then a dialog where only txtConfirm is set; the later open with "pw" shows txtPassword
		// still held "pw" there.
		Answer(FileName(path), Fill("OK", "txtPassword=pw", "txtConfirm=other"), Fill("OK", "txtConfirm=pw"));
		Menu(f, "mnuSave").PerformClick();
		Assert.Equal("The passwords differ.", Messages[1]);
		// NewPath("x") has no extension, so the saved file, and the title, get ".mtt" added.
		Assert.Equal(Path.GetFileName(path) + ".mtt - My Text is Treasure", f.Text);
		// Only ciphertext is written, so the plain words never show in the file's bytes.
		Assert.DoesNotContain("secret", Encoding.UTF8.GetString(File.ReadAllBytes(path + ".mtt")));

		// An opened treasure saves again with its password, without asking
		Text(f).Text = "my secret text, edited";
		// No reply is queued, so any dialog would just be closed; Saved turning true shows Ctrl+S
		// reused the held name and password.
		Handle(f, "txtText_KeyDown", new KeyEventArgs(Keys.Control | Keys.S));
		Assert.True(f.Saved);

		Menu(f, "mnuNew").PerformClick();
		Assert.Equal("", Text(f).Text);
		// Cancelling the password dialog leaves the new, empty document in place.
		Answer(FileName(path + ".mtt"), Fill("Cancel"));
		Menu(f, "mnuOpenTreasure").PerformClick();
		Assert.Equal("New - My Text is Treasure", f.Text);
		// After a wrong password only the password dialog opens again, not the file dialog, so two
		// password replies follow one file name.
		Answer(FileName(path + ".mtt"), Fill("OK", "txtPassword=bad"), Fill("OK", "txtPassword=pw"));
		Menu(f, "mnuOpenTreasure").PerformClick();
		Assert.Equal("Wrong password.", Messages[2]);
		Assert.Equal("my secret text, edited", Text(f).Text);
		Assert.True(f.Saved);
	}

	[Fact]
	public void OpenTextFileShowsItsLinesUnsavedAndSavesAsANewTreasure()
	{
		string txt = NewPath(".txt");
		File.WriteAllText(txt, "line one\nline two");
		frmMain f = NewMain(false);
		// The categories of the text before are not carried into the file opened
		Answer(Fill("Add", "txtName=A"), Fill("Close"), Fill("No"), FileName(txt));
		Menu(f, "mnuCatManager").PerformClick();
		Menu(f, "mnuOpenText").PerformClick();
		// Line breaks become "\r\n" and one is added after the last line.
		Assert.Equal("line one\r\nline two\r\n", Text(f).Text);
		// The asterisk marks the text as unsaved, and no file name is kept, so the next save asks
		// for one.
		Assert.Equal("* New - My Text is Treasure", f.Text);
		Assert.Null(Program.CurrentFilename);

		Answer(FileName(txt + ".mtt"), Fill("OK", "txtPassword=pw", "txtConfirm=pw"));
		Menu(f, "mnuSave").PerformClick();
		Assert.Equal(Globals.CHECKPASS + "line one\r\nline two\r\n", CryptWarrior.DecryptFromFile(txt + ".mtt", "pw"));
	}

	[Fact]
	public void ChangePasswordEncryptsTheNextSaveWithTheNewOne()
	{
		string path = NewTreasure("text");
		frmMain f = NewMain(false);
		Answer(Fill("OK", "txtPassword=pw"));
		// OpenTreasure is called directly with the path, so only the password dialog needs a
		// reply.
		f.OpenTreasure(path);
		Answer(Fill("OK", "txtPassword=new", "txtConfirm=new"));
		Menu(f, "mnuChangePassword").PerformClick();
		Assert.False(f.Saved);
		Text(f).Text = "changed";
		Menu(f, "mnuSave").PerformClick();
		Assert.Equal(Globals.CHECKPASS + "changed", CryptWarrior.DecryptFromFile(path, "new"));
		// ThrowsAny accepts either a decrypt error or the failed StartsWith, so the old password
		// must no longer give text beginning with CHECKPASS.
		Assert.ThrowsAny<Exception>(delegate { Assert.StartsWith(Globals.CHECKPASS, CryptWarrior.DecryptFromFile(path, "pw")); });
	}

	[Fact]
	public void NewAsksToSaveUnsavedChanges()
	{
		frmMain f = NewMain(false);
		Text(f).Text = "unsaved";
		// Cancel on the save question keeps the unsaved text.
		Answer(Fill("Cancel"));
		Menu(f, "mnuNew").PerformClick();
		Assert.Equal("unsaved", Text(f).Text);

		Answer(Fill("No"));
		Menu(f, "mnuNew").PerformClick();
		Assert.Equal("", Text(f).Text);
		Assert.Equal("New - My Text is Treasure", f.Text);

		string path = NewPath(".mtt");
		Text(f).Text = "keep me";
		// "Yes" leads to the file dialog and then a password dialog with a matching confirmation.
		Answer(Fill("Yes"), FileName(path), Fill("OK", "txtPassword=pw", "txtConfirm=pw"));
		Menu(f, "mnuNew").PerformClick();
		Assert.Equal("", Text(f).Text);
		// Starting a new document forgets the password.
		Assert.Null(Program.Password);
		Assert.Equal(Globals.CHECKPASS + "keep me", CryptWarrior.DecryptFromFile(path, "pw"));

		// A save that fails keeps the text
		Answer(Fill("OK", "txtPassword=pw"));
		f.OpenTreasure(path);
		File.Delete(path);
		// A folder now stands at the treasure's path, so writing the file fails.
		Directory.CreateDirectory(path);
		Text(f).Text = "not saved";
		// The treasure is already named, so "Yes" saves without further dialogs, and the failed
		// save must stop the text from being cleared.
		Answer(Fill("Yes"));
		Menu(f, "mnuNew").PerformClick();
		Assert.Equal("not saved", Text(f).Text);
	}
}
