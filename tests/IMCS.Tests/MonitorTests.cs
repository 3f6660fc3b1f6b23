/*
 * Tests the running-status monitor and the run, stop and reset buttons against inverters 1 and 2.
 * Status polling runs on Timer_ReadStatus, so the tests pump messages with Wait before checking
 * what it shows.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace IMCS
{
	public class MonitorTests
	{
		[Fact]
		public void Monitor_ShowsTheChosenItemsAndStateOfTheInverter()
		{
			using (var form = Dialogs.Found())
			{
				// Ticks the first two status items, which list as addresses 1000 and 1001.
				Dialogs.Answer(form.ToolStripButton_SelectStatusItem.PerformClick, dialog =>
				{
					var monitor = (Form_MonitorPara)dialog;
					monitor.CheckedListBox_Items.SetItemChecked(0, true);
					monitor.CheckedListBox_Items.SetItemChecked(1, true);
					monitor.Button_OK.PerformClick();
				});
				Assert.Equal(new[] { "1000", "1001" }, form.ListView_RunStatus.Items.Cast<ListViewItem>().Select(i => i.Text));
				// The monitor box lists only found inverters, so index 0 is inverter 1. In the
				// control box, index 0 is All, so index 1 is inverter 1.
				form.ComboBox_MonitorDrive1.SelectedIndex = 0;
				form.ComboBox_ControlDriveAddress.SelectedIndex = 1;
				form.NumericUpDown_SetValue.Value = 5000;
				form.Button_SetValue.PerformClick();
				form.Button_RunFWD.PerformClick();
				// 600 ms lets the 100 ms default interval poll several times.
				Dialogs.Wait(600);
				Assert.Equal("50.00", form.ListView_RunStatus.Items[0].SubItems[2].Text);
				Assert.Equal("Forward running", form.ToolStripStatusLabel_RunStopStatus.Text);
				Assert.Equal("", form.ToolStripStatusLabel_AlarmText.Text);
				form.Button_StopRamp.PerformClick();
				Dialogs.Wait(600);
				Assert.Equal("Stopped", form.ToolStripStatusLabel_RunStopStatus.Text);
				form.ListView_RunStatus.Items[0].Selected = true;
				form.ToolStripMenuItem_DeleteStatusItem.PerformClick();
				Assert.Equal("1001", Assert.Single(form.ListView_RunStatus.Items.Cast<ListViewItem>()).Text);
				// No inverter answers at address 9. Each poll times out after 300 ms, and the
				// message of the TimeoutException from Modbus becomes the alarm text.
				form.ComboBox_MonitorDrive1.Items.Add("【009】Inverter9");
				form.ComboBox_MonitorDrive1.SelectedIndex = 2;
				Dialogs.Wait(1000);
				Assert.Equal("Inverter 9 does not answer.", form.ToolStripStatusLabel_AlarmText.Text);
				form.ToolStripButton_Online.PerformClick();
				// Going offline stops the polling.
				Assert.False(form.Timer_ReadStatus.Enabled);
			}
		}

		[Fact]
		public void Control_AllIsBroadcastToEveryInverter()
		{
			using (var form = Dialogs.Found())
			{
				var modbus = new Modbus(form.SerialPort);
				// No control target is chosen, so the command goes to All, address 0, and both
				// inverters change state.
				form.Button_JogREV.PerformClick();
				Assert.Equal(new[] { 2, 2 }, new[] { modbus.Read(1, 0x3000, 1)[0], modbus.Read(2, 0x3000, 1)[0] });
				form.Button_StopFree.PerformClick();
				Assert.Equal(new[] { 3, 3 }, new[] { modbus.Read(1, 0x3000, 1)[0], modbus.Read(2, 0x3000, 1)[0] });
				form.Button_Reset.PerformClick();
				// The reset reaches the control register 2000H of each inverter, seen here on
				// inverter 2.
				Assert.Equal(7, modbus.Read(2, 0x2000, 1)[0]);
				form.ToolStripButton_Online.PerformClick();
				// Offline, a control button only shows a message.
				Assert.Equal("Please go online first.", Assert.Single(Dialogs.Answer(form.Button_RunREV.PerformClick)));
			}
		}

		[Fact]
		public void RefreshRate_SetsTheIntervalAndRefusesOthers()
		{
			using (var form = new Form_Main())
			{
				form.Show();
				foreach (string entry in new[] { "", "0", "-5", "fast" })
				{
					// An empty, zero, negative or non-numeric interval is refused: index 1 is the
					// refusal after the input box, and the interval stays at 100.
					Assert.StartsWith("Enter the interval", Dialogs.Answer(form.ToolStripMenuItem_SetFlashSpeed.PerformClick, Dialogs.Enter(entry))[1]);
				}
				Assert.Equal(100, form.Timer_ReadStatus.Interval);
				Dialogs.Answer(form.ToolStripMenuItem_SetFlashSpeed.PerformClick, Dialogs.Enter("2000"));
				Assert.Equal(2000, form.Timer_ReadStatus.Interval);
			}
		}
	}
}
