/*
 * Drives the main window through its Category menu, the Category Manager and the find box, with
 * the dialog answers passed to Answer before the click that opens each dialog. The tests check
 * that the menu follows the category list, that each category keeps its own text through switching
 * and through an encrypted save and reload, and that find crosses into other categories.
 */
using System;
using System.Windows.Forms;
using MyTextIsTreasure;
using Xunit;

public class CategoryTests : TreasureTest
{
	/// <summary>
	/// Appends "*" to the checked item's text, so one array shows both the items and the current
	/// category. For example, {"A", "B*", "-", "Category Manager"} means B is current.
	/// </summary>
	private static string[] MenuTexts(frmMain f)
	{
		Menu.MenuItemCollection items = Menu(f, "mnuCategory").MenuItems;
		string[] texts = new string[items.Count];
		for(int i = 0; i < items.Count; i++)
		{
			texts[i] = items[i].Text + (items[i].Checked ? "*" : "");
		}
		return texts;
	}

	/// <summary>
	/// Needs two categories. As the first test checks, the first text ends up in the first category
	/// and the second text in the second, which stays current.
	/// </summary>
	private static frmMain WithCategories(string first, string second)
	{
		frmMain f = Program.MainForm;
		Text(f).Text = first;
		Menu(f, "mnuCatManager").PerformClick();
		Menu(f, "mnuCategory").MenuItems[1].PerformClick();
		Text(f).Text = second;
		return f;
	}

	[Fact]
	public void ManagerAddsRenamesAndDeletesAndTheMenuFollows()
	{
		NewMain(false);
		Answer(Fill("Add", "txtName=A"), Fill("Add", "txtName=B"), Fill("Close"));
		frmMain f = WithCategories("first text", "second text");
		Assert.Equal(new string[] { "A", "B*", "-", "Category Manager" }, MenuTexts(f));
		Menu(f, "mnuCategory").MenuItems[0].PerformClick();
		Assert.Equal("first text", Text(f).Text);
		Menu(f, "mnuCategory").MenuItems[1].PerformClick();
		Assert.Equal("second text", Text(f).Text);

		// After the rename the list reads A, C. Deleting A leaves C, and C still holds the second
		// text.
		Answer(Fill("Rename", "lstCategories=B", "txtName=C"), Fill("Delete", "lstCategories=A"), Fill("Close"));
		Menu(f, "mnuCatManager").PerformClick();
		Assert.Equal(new string[] { "C*", "-", "Category Manager" }, MenuTexts(f));
		Assert.Equal("second text", Text(f).Text);
		Assert.False(f.Saved);
	}

	[Fact]
	public void CategoriesComeBackFromTheTreasure()
	{
		string path = NewPath(".mtt");
		NewMain(false);
		// The answers cover the Category Manager, the save file name, and a new password typed
		// twice.
		Answer(Fill("Add", "txtName=A"), Fill("Add", "txtName=B"), Fill("Close"), FileName(path), Fill("OK", "txtPassword=pw", "txtConfirm=pw"));
		// The semicolons and line break in the first text check that the length-counted format
		// brings the text back exactly.
		frmMain f = WithCategories("first\r\n;1;", "2");
		Menu(f, "mnuSave").PerformClick();
		Menu(f, "mnuNew").PerformClick();
		// New leaves no categories, and then the menu has no separator either.
		Assert.Equal(new string[] { "Category Manager" }, MenuTexts(f));

		Answer(Fill("OK", "txtPassword=pw"));
		f.OpenTreasure(path);
		// The saved index makes B current again. After the load the treasure counts as saved.
		Assert.Equal(new string[] { "A", "B*", "-", "Category Manager" }, MenuTexts(f));
		Assert.Equal("2", Text(f).Text);
		Menu(f, "mnuCategory").MenuItems[0].PerformClick();
		Assert.Equal("first\r\n;1;", Text(f).Text);
		Assert.True(f.Saved);
	}

	[Fact]
	public void FindGoesOnIntoTheOtherCategories()
	{
		NewMain(false);
		Answer(Fill("Add", "txtName=A"), Fill("Add", "txtName=B"), Fill("Close"));
		frmMain f = WithCategories("alpha beta", "gamma");
		// The current category is B, which holds "gamma". So "BETA" is found only in A,
		// case-insensitively, at index 6 of "alpha beta".
		Field<TextBox>(f, "txtFind").Text = "BETA";
		Handle(f, "btnNext_Click", EventArgs.Empty);
		Assert.Equal("A*", MenuTexts(f)[0]);
		Assert.Equal(6, Text(f).SelectionStart);
		Field<TextBox>(f, "txtFind").Text = "gam";
		// F2 in the find box searches like the Next button and moves back to B, where "gam" starts
		// at index 0.
		Handle(f, "txtFind_KeyDown", new KeyEventArgs(Keys.F2));
		Assert.Equal("B*", MenuTexts(f)[1]);
		Assert.Equal(0, Text(f).SelectionStart);
		Field<TextBox>(f, "txtFind").Text = "delta";
		Handle(f, "btnNext_Click", EventArgs.Empty);
		// A search that matches in no category shows exactly one message.
		Assert.Equal(new string[] { "Text not found." }, Messages.ToArray());
	}
}
