using System;
using System.Collections;
using System.IO;

namespace MyTextIsTreasure
{
	/// <summary>
	/// The last four treasures opened or saved, newest first, kept beside the settings.
	/// </summary>
	public class RecentFiles
	{
		private const int MAX = 4;
		/// <summary>
		/// Read, AddRecent and RemoveRecentItem each end with Fill, so Paths holds exactly four
		/// strings, with "" in the empty places.
		/// </summary>
		public ArrayList Paths = new ArrayList();

		private static string FileName
		{
			get { return Path.Combine(Config.DataFolder, "recent.txt"); }
		}

		public ArrayList Filenames
		{
			get
			{
				ArrayList names = new ArrayList();
				foreach(string p in Paths)
				{
					names.Add(Path.GetFileName(p));
				}
				return names;
			}
		}

		public void Read()
		{
			Paths.Clear();
			if(File.Exists(FileName))
			{
				Paths.AddRange(File.ReadAllLines(FileName));
			}
			Fill();
		}

		public void AddRecent(string path)
		{
			// The full path makes a file opened by a relative path and by an absolute path count
			// as one entry. Example: [a, b, c, ""] with c added again gives [c, a, b, ""].
			path = Path.GetFullPath(path);
			Paths.Remove(path);
			Paths.Insert(0, path);
			Fill();
			Write();
		}

		public void RemoveRecentItem(int index)
		{
			Paths.RemoveAt(index);
			Fill();
			Write();
		}

		private void Fill()
		{
			// Always four entries, "" where empty, and the empty ones last
			while(Paths.Contains(string.Empty))
			{
				Paths.Remove(string.Empty);
			}
			while(Paths.Count > MAX)
			{
				// Entries past the fourth, the oldest ones, are dropped.
				Paths.RemoveAt(MAX);
			}
			while(Paths.Count < MAX)
			{
				Paths.Add(string.Empty);
			}
		}

		private void Write()
		{
			Directory.CreateDirectory(Config.DataFolder);
			// All four lines are written, empty ones included, so Read gets them back in the same
			// order.
			File.WriteAllLines(FileName, (string[]) Paths.ToArray(typeof(string)));
		}
	}
}
