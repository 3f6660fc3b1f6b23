/*
 * Checks the window's state at start: title, a tree root counting zero inverters, and the offline
 * Inverter0 as the current drive. The attribute runs test classes one at a time because they share
 * the serial device and Application.OpenForms.
 */
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IMCS
{
	public class Form_MainTests
	{
		[Fact]
		public void Start_ShowsTitleTreeRootAndCurrentDrive()
		{
			using (var form = new Form_Main())
			{
				form.Show();
				Assert.Equal("IMCS V4.0 - Inverter Monitor & Control System", form.Text);
				Assert.Equal("Connected Inverter【0】", form.TreeView_DriveList.Nodes[0].Text);
				Assert.Equal("[000]Inverter0:Disconnected", form.ListView_CurrentDrive.Items[0].Text);
			}
		}
	}
}
