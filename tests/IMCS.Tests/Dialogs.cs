using System;
using System.Collections.Generic;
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
			var timer = new Timer { Interval = 50 };
			timer.Tick += (sender, e) =>
			{
				Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => !(f is Form_Main) && f.Visible);
				if (dialog != null)
				{
					FieldInfo message = dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
					seen.Add(message != null ? (string)message.GetValue(dialog) : dialog.Text);
					(seen.Count <= answers.Length ? answers[seen.Count - 1] : Close)(dialog);
				}
			};
			timer.Start();
			try
			{
				action();
			}
			finally
			{
				timer.Dispose();
			}
			return seen;
		}

		public static void Close(Form dialog) => dialog.Close();

		public static Form_Main Online()
		{
			var form = new Form_Main();
			form.Show();
			form.ToolStripStatusLabel_CommsSetting.Text = Port;
			form.ToolStripMenuItem_Online.PerformClick();
			return form;
		}
	}
}
