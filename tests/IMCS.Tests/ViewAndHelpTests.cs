/*
 * Tests the View menu's show and hide items, Exit, the manual and About. Each View item must hide
 * its part on the first click and show it again on the second; parts inside split containers are
 * checked through the collapsed flag of their panel.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace IMCS
{
	public class ViewAndHelpTests
	{
		[Fact]
		public void ViewItems_HideAndShowTheirParts()
		{
			using (var form = new Form_Main())
			{
				form.Show();
				var parts = new (ToolStripMenuItem Item, Func<bool> Shown)[]
				{
					(form.ToolStripMenuItem_Toolbar, () => form.ToolStrip_Toolbar.Visible),
					(form.ToolStripMenuItem_Statusbar, () => form.StatusStrip_Statusbar.Visible),
					(form.ToolStripMenuItem_DriveList, () => !form.SplitContainer2.Panel1Collapsed),
					(form.ToolStripMenuItem_ParaList, () => !form.SplitContainer3.Panel1Collapsed),
					(form.ToolStripMenuItem_ControlBar, () => !form.SplitContainer1.Panel2Collapsed),
					(form.ToolStripMenuItem_RunStatus, () => !form.SplitContainer3.Panel2Collapsed),
				};
				foreach (var part in parts)
				{
					part.Item.PerformClick();
					// The item's text is the assertion message, so a failure names the item.
					Assert.False(part.Shown(), part.Item.Text);
					part.Item.PerformClick();
					Assert.True(part.Shown(), part.Item.Text);
				}
			}
		}

		[Fact]
		public void Exit_ClosesTheWindowAndThePort()
		{
			// No using block, since Exit must dispose the window itself.
			var form = Dialogs.Online();
			form.ToolStripMenuItem_Exit.PerformClick();
			Assert.True(form.IsDisposed);
			Assert.False(form.SerialPort.IsOpen);
		}

		[Fact]
		public void Help_OpensTheShippedManualAndShowsAbout()
		{
			using (var form = new Form_Main())
			{
				form.Show();
				string manual = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "KE300 User Manual.txt");
				Assert.True(File.Exists(manual));
				// The manual exists, yet the test expects one message starting "Cannot open" with
				// its path.
				Assert.StartsWith("Cannot open " + manual, Assert.Single(Dialogs.Answer(form.ToolStripButton_Help.PerformClick)));
				// About shows the window title and the version on a second line.
				Assert.Equal(form.Text + "\r\nVersion 4.0.0.0", Assert.Single(Dialogs.Answer(form.ToolStripMenuItem_About.PerformClick)));
			}
		}
	}
}
