/*
 * Tests searching for inverters, listing and editing parameter values, showing differences only,
 * removing a drive, and Parameter's code and value conversions. Values are read from and written
 * to inverters 1 and 2 through the window. Inverter0 is the offline drive whose values the program
 * holds. Each row lists code, description, current value, default and range.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace IMCS
{
	public class ParameterTests
	{
		[Fact]
		public void Search_AddsTheAnsweringInvertersOnce()
		{
			using (var form = Dialogs.Online())
			{
				// Of addresses 1 to 5, only 1 and 2 answer; the others time out and are skipped.
				Assert.Equal("2 inverter(s) found.", Dialogs.Answer(form.ToolStripMenuItem_AddDrive.PerformClick, Dialogs.Enter("1-5"))[1]);
				Assert.Equal("Connected Inverter【2】", form.TreeView_DriveList.Nodes[0].Text);
				Assert.Equal(new[] { "[000]Inverter0", "[001]Inverter1", "[002]Inverter2" }, form.TreeView_DriveList.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
				// The control box starts with All at address 0. The monitor box holds only found
				// inverters.
				Assert.Equal(new object[] { "【000】All", "【001】Inverter1", "【002】Inverter2" }, form.ComboBox_ControlDriveAddress.Items.Cast<object>());
				Assert.Equal(new object[] { "【001】Inverter1", "【002】Inverter2" }, form.ComboBox_MonitorDrive1.Items.Cast<object>());
				// Addresses already listed are not added again, so a second search of 1-2 finds
				// none and the tree keeps its three nodes.
				Assert.Equal("0 inverter(s) found.", Dialogs.Answer(form.ToolStripButton_AddDrive.PerformClick, Dialogs.Enter("1-2"))[1]);
				Assert.Equal(3, form.TreeView_DriveList.Nodes[0].Nodes.Count);
			}
		}

		[Fact]
		public void Search_OfflineOrWrongRange_SearchesNothing()
		{
			using (var form = new Form_Main())
			{
				form.Show();
				Assert.Equal("Please go online first.", Assert.Single(Dialogs.Answer(form.ToolStripMenuItem_AddDrive.PerformClick)));
				form.ToolStripStatusLabel_CommsSetting.Text = Dialogs.Port;
				form.ToolStripMenuItem_Online.PerformClick();
				// Refused: empty, a start of 0, an end of 248, a start above the end, and text
				// that is not a range.
				foreach (string range in new[] { "", "0-5", "5-248", "3-1", "x" })
				{
					Assert.StartsWith("Enter the first", Dialogs.Answer(form.ToolStripMenuItem_AddDrive.PerformClick, Dialogs.Enter(range))[1]);
				}
				// Only Inverter0 remains under the root.
				Assert.Single(form.TreeView_DriveList.Nodes[0].Nodes);
			}
		}

		[Fact]
		public void SelectGroup_ListsValuesReadFromTheInverter()
		{
			using (var form = Dialogs.Found())
			{
				new Modbus(form.SerialPort).Write(2, 0x0A, 6500);
				Dialogs.Select(form, 2);
				Assert.Equal("[002]Inverter2:Connected", form.ListView_CurrentDrive.Items[0].Text);
				Assert.Contains("[002]Inverter2", form.ToolStripStatusLabel_CurrentDrive.Text);
				Assert.True(form.ToolStripButton_RemoveDrive.Enabled);
				// 6500 written to register 000Ah lists as 65.00 with two decimals.
				Assert.Equal(new[] { "P0-10", "Maximum frequency", "65.00", "50.00", "50.00Hz~600.00Hz" }, Dialogs.Row(form, "P0-10"));
				// The state image is the attribute; 3 means changeable only while stopped.
				Assert.Equal(3, form.ListView_Parameters.Items.Cast<ListViewItem>().First(i => i.Text == "P0-10").StateImageIndex);
				Dialogs.Select(form, 0, "P9 Fault and Protection");
				Assert.Equal("[000]Inverter0:Disconnected", form.ListView_CurrentDrive.Items[0].Text);
				Assert.False(form.ToolStripButton_RemoveDrive.Enabled);
				Assert.Equal("0", Dialogs.Row(form, "P9-14")[2]);
				// The second row of the P9 group, P9-14, has attribute 4, read-only.
				Assert.Equal(4, form.ListView_Parameters.Items[1].StateImageIndex);
			}
		}

		[Fact]
		public void Edit_WritesTheValueToTheInverter()
		{
			using (var form = Dialogs.Found())
			{
				Dialogs.Select(form, 2);
				form.ListView_Parameters.Items.Cast<ListViewItem>().First(i => i.Text == "P0-10").Selected = true;
				// "60.00" parses to 6000, which is written to inverter 2 and then shown in the
				// list.
				Dialogs.Answer(form.ToolStripMenuItem_Edit.PerformClick, Dialogs.Enter("60.00"));
				Assert.Equal(6000, new Modbus(form.SerialPort).Read(2, 0x0A, 1)[0]);
				Assert.Equal("60.00", Dialogs.Row(form, "P0-10")[2]);
			}
		}

		[Fact]
		public void Edit_RefusedEntries_ChangeNothing()
		{
			using (var form = Dialogs.Found())
			{
				new Modbus(form.SerialPort).Write(1, 0x0A, 5500);
				Dialogs.Select(form, 1);
				form.ListView_Parameters.Items.Cast<ListViewItem>().First(i => i.Text == "P0-10").Selected = true;
				foreach (string entry in new[] { "", "fast", "700.00" })
				{
					// Each refusal shows two dialogs, the input box and a message. 700.00 lies
					// outside the listed range 50.00Hz~600.00Hz.
					Assert.Equal(2, Dialogs.Answer(form.ToolStripMenuItem_Edit.PerformClick, Dialogs.Enter(entry)).Count);
				}
				form.ToolStripButton_Online.PerformClick();
				// Offline, the entry is refused the same way and the listed 55.00 stays.
				Assert.Equal(2, Dialogs.Answer(form.ToolStripMenuItem_Edit.PerformClick, Dialogs.Enter("60.00")).Count);
				Assert.Equal("55.00", Dialogs.Row(form, "P0-10")[2]);
				Dialogs.Select(form, 1, "P9 Fault and Protection");
				form.ListView_Parameters.Items.Cast<ListViewItem>().First(i => i.Text == "P9-14").Selected = true;
				// A read-only parameter gets only a message, with no input box.
				Assert.Equal("P9-14 is read-only.", Assert.Single(Dialogs.Answer(form.ToolStripMenuItem_Edit.PerformClick)));
			}
		}

		[Fact]
		public void Edit_Inverter0_ChangesTheHeldValueOnly()
		{
			using (var form = new Form_Main())
			{
				form.Show();
				Dialogs.Select(form, 0);
				form.ListView_Parameters.Items.Cast<ListViewItem>().First(i => i.Text == "P0-17").Selected = true;
				// For Inverter0 only the input box opens. The held value becomes 12.5 (one
				// decimal) while the default 20.0 stays.
				Assert.Single(Dialogs.Answer(form.ToolStripMenuItem_Edit.PerformClick, Dialogs.Enter("12.5")));
				Assert.Equal(new[] { "12.5", "20.0" }, Dialogs.Row(form, "P0-17").Skip(2).Take(2));
			}
		}

		[Fact]
		public void Refresh_ReadsTheGroupAgain()
		{
			using (var form = Dialogs.Found())
			{
				Dialogs.Select(form, 1);
				// Written after the group was listed, so the list shows the new value only once
				// Refresh reads the group again; 1234 lists as 12.34.
				new Modbus(form.SerialPort).Write(1, 0x08, 1234);
				form.ToolStripMenuItem_Refresh.PerformClick();
				Assert.Equal("12.34", Dialogs.Row(form, "P0-08")[2]);
			}
		}

		[Fact]
		public void ShowDifferencesOnly_ListsChangedValues()
		{
			using (var form = new Form_Main())
			{
				form.Show();
				Dialogs.Select(form, 0);
				form.ListView_Parameters.Items.Cast<ListViewItem>().First(i => i.Text == "P0-10").Selected = true;
				// 60.00 now differs from the default 50.00.
				Dialogs.Answer(form.ToolStripMenuItem_Edit.PerformClick, Dialogs.Enter("60"));
				form.ToolStripMenuItem_ShowDifferent.PerformClick();
				Assert.Equal("P0-10", Assert.Single(form.ListView_Parameters.Items.Cast<ListViewItem>()).Text);
				// A second click shows all seven rows of the group again.
				form.ToolStripMenuItem_ShowDifferent.PerformClick();
				Assert.Equal(7, form.ListView_Parameters.Items.Count);
			}
		}

		[Fact]
		public void Remove_TakesTheInverterOutOfTreeAndComboBoxes()
		{
			using (var form = Dialogs.Found())
			{
				// A null group selects the drive node itself, which removal needs.
				Dialogs.Select(form, 1, null);
				form.ToolStripButton_RemoveDrive.PerformClick();
				Assert.Equal("Connected Inverter【1】", form.TreeView_DriveList.Nodes[0].Text);
				Assert.Null(form.TreeView_DriveList.Nodes[0].Nodes["1"]);
				Assert.DoesNotContain("【001】Inverter1", form.ComboBox_ControlDriveAddress.Items.Cast<object>());
				Assert.DoesNotContain("【001】Inverter1", form.ComboBox_MonitorDrive1.Items.Cast<object>());
				Assert.Equal("[000]Inverter0:Disconnected", form.ListView_CurrentDrive.Items[0].Text);
				// Selecting inverter 2 afterwards opens no dialog and lists its group as usual.
				Assert.Empty(Dialogs.Answer(() => Dialogs.Select(form, 2)));
				Assert.Equal(7, form.ListView_Parameters.Items.Count);
			}
		}

		[Fact]
		public void Parameter_CodeToAddressAndDecimals()
		{
			Parameter frequency = Parameter.Table.Single(p => p.Code == "P0-10");
			Assert.Equal(0x000A, frequency.Address);
			// 0x030C is group 3 in the high byte and 12 in the low byte.
			Assert.Equal(0x030C, new Parameter { Code = "P3-12" }.Address);
			Assert.Equal(0x0F0B, new Parameter { Code = "PF-11" }.Address);
			Assert.Equal(0x100A, Parameter.Table.Single(p => p.Description == "AI1 voltage").Address);
			Assert.Equal("50.00", frequency.Format(5000));
			Assert.Equal(6000, frequency.Parse("60"));
			// -1 scales to -100, which ToUInt16 refuses.
			Assert.Throws<OverflowException>(() => frequency.Parse("-1"));
		}
	}
}
