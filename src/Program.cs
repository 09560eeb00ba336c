using System;
using System.Windows.Forms;

namespace EQ2GuildChat
{
	static class Program
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			// Has to run before any window is created.
			Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FormEQ2GuildChat());
		}
	}
}
