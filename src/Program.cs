using System;
using System.Windows.Forms;

namespace MyTextIsTreasure
{
	public class Program
	{
		public enum ContextEnum { New, TextLoaded, TreasureLoaded }
		public enum SenhaContextEnum { Load, Save }

		public static Config ConfigProperties = new Config();
		public static CategoryManager CatManager = new CategoryManager();
		public static string Password;
		public static string CurrentFilename;
		// The window that Main runs, for the dialogs that rebuild its menus
		public static frmMain MainForm;
		private static IdleMonitor idleMonitor = new IdleMonitor();

		public static IdleMonitor IdleTime()
		{
			return idleMonitor;
		}

		[STAThread]
		public static void Main(string[] args)
		{
			Application.AddMessageFilter(idleMonitor);
			// A file named on the command line is opened instead of the last recent one
			MainForm = new frmMain(args.Length == 0);
			if(args.Length > 0)
			{
				MainForm.OpenTreasure(args[0]);
			}
			Application.Run(MainForm);
		}
	}
}
