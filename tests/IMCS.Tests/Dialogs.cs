/*
 * Drives the main window's modal dialogs for the tests. Answer starts a 50 ms WinForms timer
 * before running the action. Because a modal dialog keeps pumping messages, the timer ticks while
 * the action is blocked, records each new dialog's text and posts that dialog's answer. The other
 * helpers bring the window online at Port (the inverters at addresses 1 and 2 answer there),
 * select tree nodes and read rows of the parameter list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace IMCS
{
	/// <summary>Answers the dialogs that a handler opens, as a user would, through Application.OpenForms.</summary>
	internal static class Dialogs
	{
		public const string Port = "/tmp/ttyKE300,9600,8,None,Two";

		/// <summary>Runs action; each dialog it opens goes to the next answer. Returns each dialog's text (a message box's message).</summary>
		public static List<string> Answer(Action action, params Action<Form>[] answers)
		{
			var seen = new List<string>();
			var answered = new HashSet<Form>();
			var timer = new Timer { Interval = 50 };
			timer.Tick += (sender, e) =>
			{
				// answered.Add returns false for a form already handled, so each dialog is picked
				// once; the main window is never picked.
				Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => !(f is Form_Main) && f.Visible && answered.Add(f));
				if (dialog != null)
				{
					// A form with a private msgbox_text field reports that message; any other
					// dialog reports its title.
					FieldInfo message = dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
					seen.Add(message != null ? (string)message.GetValue(dialog) : dialog.Text);
					// Dialogs beyond the given answers are closed. For example, with one Enter
					// answer, the result message that follows the input box is closed and appears
					// at index 1.
					Action<Form> answer = seen.Count <= answers.Length ? answers[seen.Count - 1] : Close;
					// Posted so the answer runs after this tick returns rather than inside it.
					dialog.BeginInvoke(new Action(() => answer(dialog)));
				}
			};
			timer.Start();
			try
			{
				action();
			}
			finally
			{
				// Disposed even when the action throws, so the timer cannot answer a later test's
				// dialogs.
				timer.Dispose();
			}
			return seen;
		}

		public static void Close(Form dialog) => dialog.Close();

		/// <summary>The dialog's default button: Open or Save on a file dialog, Yes on its question.</summary>
		public static void Accept(Form dialog) => ((Button)dialog.AcceptButton).PerformClick();

		/// <summary>Lets the program's timers run for a while.</summary>
		public static void Wait(int milliseconds)
		{
			// Pumps messages every 10 ms so the window's timers tick on this thread; Thread.Sleep
			// alone would starve them.
			for (DateTime end = DateTime.Now.AddMilliseconds(milliseconds); DateTime.Now < end; System.Threading.Thread.Sleep(10))
			{
				Application.DoEvents();
			}
		}

		/// <summary>
		/// The path is unique and the file is not created here.
		/// </summary>
		public static string NewFile() => Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".KE300");

		public static Form_Main Online()
		{
			var form = new Form_Main();
			form.Show();
			// The online click takes its port settings from this label, in the form port,baud,data
			// bits,parity,stop bits.
			form.ToolStripStatusLabel_CommsSetting.Text = Port;
			form.ToolStripMenuItem_Online.PerformClick();
			return form;
		}

		/// <summary>Online, with the stand-in's inverters 1 and 2 found.</summary>
		public static Form_Main Found()
		{
			Form_Main form = Online();
			Answer(form.ToolStripButton_AddDrive.PerformClick, Enter("1-2"));
			return form;
		}

		public static Action<Form> Enter(string text) => dialog =>
		{
			((Form_Input)dialog).TextBox_Value.Text = text;
			((Form_Input)dialog).Button_OK.PerformClick();
		};

		/// <summary>Selects the group node of the drive, as a click in the tree does.</summary>
		public static void Select(Form_Main form, int drive, string group = "P0 Basic Function Group")
		{
			// Tree nodes are keyed by address. A missing drive gives a null node, so picking a
			// group of it then throws.
			TreeNode node = form.TreeView_DriveList.Nodes[0].Nodes[drive.ToString()];
			form.TreeView_DriveList.SelectedNode = group == null ? node : node.Nodes[group];
		}

		/// <summary>The listed row of the parameter: code, description, current, default, range.</summary>
		public static string[] Row(Form_Main form, string code)
		{
			// Returns null when no listed row has that code.
			ListViewItem item = form.ListView_Parameters.Items.Cast<ListViewItem>().FirstOrDefault(i => i.Text == code);
			return item?.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray();
		}
	}
}
