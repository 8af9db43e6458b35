using System;

namespace MyTextIsTreasure
{
	public class Category
	{
		public string Name;
		// Null for a category that has had no text yet
		public string Text;

		public Category(string name)
		{
			Name = name;
		}
	}
}
