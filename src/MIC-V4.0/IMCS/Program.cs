/*
 * Starts the program by running the main window until it closes.
 */
using System;
using System.Windows.Forms;

namespace IMCS
{
	internal static class Program
	{
		[STAThread]
		private static void Main()
		{
			Application.EnableVisualStyles();
			Application.Run(new Form_Main());
		}
	}
}
