using System;
using System.Windows.Forms;

namespace MyTextIsTreasure
{
	/// <summary>
	/// Counts the time since the last keyboard or mouse input in any window of the program.
	/// </summary>
	public class IdleMonitor : IMessageFilter
	{
		private const int WM_KEYFIRST = 0x0100;
		private const int WM_KEYLAST = 0x0109;
		private const int WM_MOUSEFIRST = 0x0200;
		private const int WM_MOUSELAST = 0x020E;
		private DateTime lastInput = DateTime.Now;

		public double IdleInSeconds
		{
			get { return (DateTime.Now - lastInput).TotalSeconds; }
		}

		public void resetIdleTime()
		{
			lastInput = DateTime.Now;
		}

		public bool PreFilterMessage(ref Message m)
		{
			if((m.Msg >= WM_KEYFIRST && m.Msg <= WM_KEYLAST) || (m.Msg >= WM_MOUSEFIRST && m.Msg <= WM_MOUSELAST))
			{
				resetIdleTime();
			}
			return false;
		}
	}
}
