/*
 * Keeps every setting as a string in Properties. The constructor first sets three defaults and
 * then overwrites them from the file. setProperty changes a single value and raises
 * OnPropertyChanged, and only when the value really differs. Save writes every entry back. A
 * line's key must already be in the table to be read, so a default has to exist for any setting
 * the file may hold.
 */
using System;
using System.Collections;
using System.IO;

namespace MyTextIsTreasure
{
	/// <summary>
	/// The settings, one "name=value" line each in a file in the user's application data folder.
	/// </summary>
	public class Config
	{
		public delegate void PropertyChanged(string propertyName);
		public event PropertyChanged OnPropertyChanged;
		public Hashtable Properties = new Hashtable();

		public static string DataFolder
		{
			get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MyTextIsTreasure"); }
		}

		private static string FileName
		{
			get { return Path.Combine(DataFolder, "config.txt"); }
		}

		public Config()
		{
			Properties["ExitOnIdleTime"] = "False";
			Properties["IdleTime"] = "300";
			Properties["OpenLastFile"] = "False";
			if(File.Exists(FileName))
			{
				foreach(string line in File.ReadAllLines(FileName))
				{
					int pos = line.IndexOf('=');
					// The line is split at its first '=', so "IdleTime=300" gives key "IdleTime"
					// and value "300". A line with no '=', or one that begins with '=', is
					// skipped, and so is an unknown key.
					if(pos > 0 && Properties.ContainsKey(line.Substring(0, pos)))
					{
						Properties[line.Substring(0, pos)] = line.Substring(pos + 1);
					}
				}
			}
		}

		public bool getBooleanProperty(string name)
		{
			// bool.Parse accepts only "True" or "False", in any case, and throws on any other
			// stored value.
			return bool.Parse(Properties[name].ToString());
		}

		public void setProperty(string name, object value)
		{
			// The value is compared by its string form, so setting a bool true against a stored
			// "True" changes nothing and raises no event. The name must be one of the keys the
			// constructor set.
			if(Properties[name].Equals(value.ToString()))
			{
				return;
			}
			Properties[name] = value.ToString();
			if(OnPropertyChanged != null)
			{
				OnPropertyChanged(name);
			}
		}

		public void Save()
		{
			Directory.CreateDirectory(DataFolder);
			using(StreamWriter writer = new StreamWriter(FileName))
			{
				foreach(DictionaryEntry entry in Properties)
				{
					writer.WriteLine(entry.Key + "=" + entry.Value);
				}
			}
		}
	}
}
