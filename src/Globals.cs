using System;
using System.Windows.Forms;

namespace MyTextIsTreasure
{
	public class Globals
	{
		public const string ApplicationName = "My Text is Treasure";
		public const string PERMISSION_ERROR = "You have no permission to access the file {0}.";
		// Begins every content that is encrypted, so that a right password can be told from a wrong one
		public const string CHECKPASS = "MTT-CHECKPASS\n";

		public static void Message(string text)
		{
			MessageBox.Show(text, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		public static void MessageError(string text)
		{
			MessageBox.Show(text, ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		public static void MessageError(Exception ex)
		{
			MessageError(ex.Message);
		}

		public static string CheckExtension(string filename, string ext)
		{
			if(!filename.ToLower().EndsWith("." + ext.ToLower()))
			{
				filename = filename + "." + ext;
			}
			return filename;
		}

		/// <summary>
		/// Runs while the main window closes: the password and the texts are dropped from memory.
		/// </summary>
		public static void closeApplication()
		{
			Program.Password = null;
			Program.CatManager.Categories.Clear();
		}
	}
}
