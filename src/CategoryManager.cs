using System;
using System.Collections;
using System.Text;

namespace MyTextIsTreasure
{
	/// <summary>
	/// The categories of the treasure. They are saved as the marker CATEGORIES, the index of the
	/// category shown, then the length and the characters of every name and text, so that any text
	/// comes back exactly.
	/// </summary>
	public class CategoryManager
	{
		private const string CATEGORIES = "\u0001CATEGORIES\u0001";
		public ArrayList Categories = new ArrayList();

		public string buildStringToSave(int currentPos)
		{
			StringBuilder sb = new StringBuilder(Globals.CHECKPASS + CATEGORIES + currentPos + ";");
			foreach(Category c in Categories)
			{
				string text = c.Text == null ? string.Empty : c.Text;
				sb.Append(c.Name.Length + ";" + c.Name + text.Length + ";" + text);
			}
			return sb.ToString();
		}

		/// <summary>
		/// Takes the content after Globals.CHECKPASS. A content without categories, a plain text
		/// treasure, leaves Categories empty.
		/// </summary>
		public void processDecryptedText(string text, out int currentPos)
		{
			Categories.Clear();
			currentPos = 0;
			if(!text.StartsWith(CATEGORIES))
			{
				return;
			}
			int pos = CATEGORIES.Length;
			currentPos = ReadNumber(text, ref pos);
			while(pos < text.Length)
			{
				Category c = new Category(ReadCounted(text, ref pos));
				c.Text = ReadCounted(text, ref pos);
				Categories.Add(c);
			}
		}

		private static int ReadNumber(string text, ref int pos)
		{
			int end = text.IndexOf(';', pos);
			int number = int.Parse(text.Substring(pos, end - pos));
			pos = end + 1;
			return number;
		}

		private static string ReadCounted(string text, ref int pos)
		{
			int length = ReadNumber(text, ref pos);
			pos += length;
			return text.Substring(pos - length, length);
		}
	}
}
