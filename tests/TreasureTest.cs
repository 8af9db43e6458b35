using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using MyTextIsTreasure;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts frmMain as Program does, with the settings in a folder of the test's own, and answers
/// the modal dialogs that the program opens, in order, from a timer on the test's thread.
/// Message boxes are closed and their texts kept in Messages.
/// </summary>
public abstract class TreasureTest : IDisposable
{
	protected static readonly string Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "mtt-tests-" + Guid.NewGuid())).FullName;
	protected readonly List<string> Messages = new List<string>();
	private readonly Queue<Action<Form>> answers = new Queue<Action<Form>>();
	private readonly Timer timer = new Timer();
	private Form answering;

	protected TreasureTest()
	{
		Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Folder);
		if(Directory.Exists(Config.DataFolder))
		{
			Directory.Delete(Config.DataFolder, true);
		}
		Program.ConfigProperties = new Config();
		timer.Interval = 50;
		timer.Tick += new EventHandler(timer_Tick);
		timer.Start();
	}

	public void Dispose()
	{
		timer.Stop();
	}

	protected static string NewPath(string name)
	{
		return Path.Combine(Folder, Guid.NewGuid().ToString("N") + name);
	}

	/// <summary>A treasure written with the password "pw".</summary>
	protected static string NewTreasure(string text)
	{
		string path = NewPath(".mtt");
		CryptWarrior.EncryptToFile(Globals.CHECKPASS + text, path, "pw");
		return path;
	}

	protected frmMain NewMain(bool openLastRecentFile)
	{
		Program.MainForm = new frmMain(openLastRecentFile);
		return Program.MainForm;
	}

	protected void Answer(params Action<Form>[] dialogAnswers)
	{
		foreach(Action<Form> a in dialogAnswers)
		{
			answers.Enqueue(a);
		}
	}

	private void timer_Tick(object sender, EventArgs e)
	{
		Form top = null;
		foreach(Form f in Application.OpenForms)
		{
			if(f.Modal && f.Visible)
			{
				top = f;
			}
		}
		if(top == null || top == answering)
		{
			return;
		}
		FieldInfo msg = top.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
		if(msg != null)
		{
			Messages.Add((string) msg.GetValue(top));
			top.Close();
		}
		else if(answers.Count == 0)
		{
			top.Close();
		}
		else
		{
			// Answered outside the tick, so that a dialog it opens gets ticks too
			Action<Form> a = answers.Dequeue();
			answering = top;
			top.BeginInvoke(new MethodInvoker(delegate { a(top); answering = null; }));
		}
	}

	/// <summary>Sets the named controls ("txtPassword=pw", a CheckBox or NumericUpDown too), then clicks the button.</summary>
	protected static Action<Form> Fill(string button, params string[] values)
	{
		return delegate(Form f)
		{
			foreach(string v in values)
			{
				string[] nv = v.Split('=');
				Control c = f.Controls.Find(nv[0], true)[0];
				if(c is CheckBox)
				{
					((CheckBox) c).Checked = bool.Parse(nv[1]);
				}
				else if(c is NumericUpDown)
				{
					((NumericUpDown) c).Value = decimal.Parse(nv[1]);
				}
				else
				{
					c.Text = nv[1];
				}
			}
			Click(f, button);
		};
	}

	/// <summary>Leaves the dialog to itself until it closes.</summary>
	protected static void Wait(Form f)
	{
		while(f.Visible)
		{
			Application.DoEvents();
			System.Threading.Thread.Sleep(10);
		}
	}

	/// <summary>Runs one of frmMain's handlers: the buttons of a window that is not shown do not click.</summary>
	protected static void Handle(frmMain f, string handler, EventArgs e)
	{
		f.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, new object[] { null, e });
	}

	/// <summary>Types a path into the file dialog and opens or saves it.</summary>
	protected static Action<Form> FileName(string path)
	{
		return delegate(Form f)
		{
			foreach(Control c in f.Controls)
			{
				if(c is ComboBox && ((ComboBox) c).DropDownStyle == ComboBoxStyle.DropDown)
				{
					c.Text = path;
				}
			}
			Click(f, "Open");
			Click(f, "Save");
		};
	}

	private static void Click(Control parent, string text)
	{
		foreach(Control c in parent.Controls)
		{
			if(c is Button && c.Text == text)
			{
				((Button) c).PerformClick();
				return;
			}
			Click(c, text);
		}
	}

	protected static T Field<T>(object o, string name)
	{
		return (T) o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
	}

	protected static MenuItem Menu(frmMain f, string name)
	{
		return Field<MenuItem>(f, name);
	}

	protected static TextBox Text(frmMain f)
	{
		return Field<TextBox>(f, "txtText");
	}
}
