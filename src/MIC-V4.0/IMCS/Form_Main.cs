/*
 * Main window for managing inverters over a serial link. It keeps a table of parameter values for
 * each listed drive, lists and edits those values, reads and writes them through the Modbus
 * object, saves and loads them as files, and polls one drive's status on a timer. The status bar's
 * comms label holds the port settings as text: the comms dialog edits it, and going online parses
 * it into SerialPort. Drive 0 is always present in Drives as a placeholder whose values stay local
 * and are never sent. Selecting in the tree sets CurrentDrive and CurrentGroup, which every list,
 * edit and transfer then uses.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;
using IMCS.My.Resources;

namespace IMCS
{
	public partial class Form_Main : Form
	{
		private IContainer components;
		internal MenuStrip MenuStrip_Main;
		internal ToolStripMenuItem ToolStripMenuItem_File;
		internal ToolStripMenuItem ToolStripMenuItem_Open;
		internal ToolStripSeparator toolStripSeparator2;
		internal ToolStripMenuItem ToolStripMenuItem_Exit;
		internal ToolStripMenuItem ToolStripMenuItem_Tools;
		internal ToolStripMenuItem ToolStripMenuItem_Online;
		internal ToolStripMenuItem ToolStripMenuItem_Offline;
		internal ToolStripSeparator ToolStripSeparator13;
		internal ToolStripMenuItem ToolStripMenuItem_Comms;
		internal ToolStripSeparator ToolStripSeparator12;
		internal ToolStripMenuItem ToolStripMenuItem_AddDrive;
		internal ToolStripMenuItem ToolStripMenuItem_RemoveDrive;
		internal ToolStripSeparator ToolStripSeparator10;
		internal ToolStripMenuItem ToolStripMenuItem_Upload;
		internal ToolStripMenuItem ToolStripMenuItem_Download;
		internal ToolStripSeparator ToolStripSeparator11;
		internal ToolStripMenuItem ToolStripMenuItem_Option;
		internal ToolStripMenuItem ToolStripMenuItem_Monitor;
		internal ToolStripMenuItem ToolStripMenuItem_MonitorPara;
		internal ToolStripMenuItem ToolStripMenuItem_View;
		internal ToolStripMenuItem ToolStripMenuItem_Toolbar;
		internal ToolStripMenuItem ToolStripMenuItem_Statusbar;
		internal ToolStripSeparator toolStripSeparator3;
		internal ToolStripMenuItem ToolStripMenuItem_DriveList;
		internal ToolStripMenuItem ToolStripMenuItem_ParaList;
		internal ToolStripSeparator ToolStripSeparator21;
		internal ToolStripMenuItem ToolStripMenuItem_ControlBar;
		internal ToolStripMenuItem ToolStripMenuItem_RunStatus;
		internal ToolStripSeparator toolStripSeparator4;
		internal ToolStripMenuItem ToolStripMenuItem_Help;
		internal ToolStripSeparator ToolStripSeparator22;
		internal ToolStripMenuItem ToolStripMenuItem_UserGuide;
		internal ToolStripMenuItem ToolStripMenuItem_Web;
		internal ToolStripSeparator toolStripSeparator5;
		internal ToolStripMenuItem ToolStripMenuItem_About;
		internal ToolStrip ToolStrip_Toolbar;
		internal ToolStripButton ToolStripButton_Open;
		internal ToolStripSeparator ToolStripSeparator8;
		internal ToolStripButton ToolStripButton_Upload;
		internal ToolStripButton ToolStripButton_Download;
		internal ToolStripSeparator toolStripSeparator6;
		internal ToolStripButton ToolStripButton_Comms;
		internal ToolStripSeparator ToolStripSeparator16;
		internal ToolStripButton ToolStripButton_AddDrive;
		internal ToolStripButton ToolStripButton_RemoveDrive;
		internal ToolStripSeparator ToolStripSeparator9;
		internal ToolStripButton ToolStripButton_SelectStatusItem;
		internal ToolStripSeparator ToolStripSeparator17;
		internal ToolStripButton ToolStripButton_Online;
		internal ToolStripButton ToolStripButton_Offline;
		internal ToolStripSeparator toolStripSeparator7;
		internal ToolStripButton ToolStripButton_Help;
		internal SplitContainer SplitContainer1;
		internal SplitContainer SplitContainer2;
		internal TreeView TreeView_DriveList;
		internal ContextMenuStrip ContextMenuStrip_DriveList;
		internal ToolStripTextBox ToolStripTextBox1;
		internal ImageList ImageList_MenuAndParaList;
		internal ListView ListView_CurrentDrive;
		internal ColumnHeader ColumnHeader9;
		internal ImageList ImageList_Drive;
		internal SplitContainer SplitContainer3;
		internal ListView ListView_Parameters;
		internal ColumnHeader ColumnHeader1;
		internal ColumnHeader ColumnHeader2;
		internal ColumnHeader ColumnHeader3;
		internal ColumnHeader ColumnHeader4;
		internal ColumnHeader ColumnHeader5;
		internal ContextMenuStrip ContextMenuStrip_ParaList;
		internal ToolStripMenuItem ToolStripMenuItem_Edit;
		internal ToolStripSeparator ToolStripSeparator24;
		internal ToolStripMenuItem ToolStripMenuItem_Refresh;
		internal ToolStripSeparator ToolStripSeparator25;
		internal ToolStripMenuItem ToolStripMenuItem_ShowDifferent;
		internal Panel Panel4;
		internal TabControl TabControl_RunStatus;
		internal TabPage TabPage_RunStatus;
		internal ListView ListView_RunStatus;
		internal ColumnHeader ColumnHeader_StatusIndex;
		internal ColumnHeader ColumnHeader_StatusName;
		internal ColumnHeader ColumnHeader_StatusValue1;
		internal ContextMenuStrip ContextMenuStrip_RunStatus;
		internal ToolStripMenuItem ToolStripMenuItem_DeleteStatusItem;
		internal ToolStripSeparator ToolStripSeparator23;
		internal ToolStripMenuItem ToolStripMenuItem_AddStatusItem;
		internal ToolStripMenuItem ToolStripMenuItem_SetFlashSpeed;
		internal Panel Panel1;
		internal ComboBox ComboBox_MonitorDrive1;
		internal Label Label_SelectMonitorDrive;
		internal TabControl TabControl_CtrlPanel;
		internal TabPage TabPage_ControlPanel;
		internal Panel Panel_Control;
		internal TableLayoutPanel TableLayoutPanel2;
		internal GroupBox GroupBox_RunStopControl;
		internal TableLayoutPanel TableLayoutPanel3;
		internal Button Button_RunREV;
		internal Button Button_StopFree;
		internal Button Button_Reset;
		internal Button Button_StopRamp;
		internal Button Button_JogFWD;
		internal Button Button_JogREV;
		internal Button Button_RunFWD;
		internal GroupBox GroupBox_SetCommsValue;
		internal TableLayoutPanel TableLayoutPanel4;
		internal TextBox TextBox_CommsValueDesc;
		internal TableLayoutPanel TableLayoutPanel5;
		internal Button Button_SetValue;
		internal NumericUpDown NumericUpDown_SetValue;
		internal ComboBox ComboBox_CommsValueName;
		internal GroupBox GroupBox_ControlDrive;
		internal TableLayoutPanel TableLayoutPanel6;
		internal ComboBox ComboBox_ControlDriveAddress;
		internal CheckBox CheckBox2;
		internal Panel Panel_Logo;
		internal ToolTip ToolTip1;
		internal SaveFileDialog SaveFileDialog;
		internal OpenFileDialog OpenFileDialog;
		internal StatusStrip StatusStrip_Statusbar;
		internal ToolStripStatusLabel ToolStripStatusLabel_CurrentDrive;
		internal ToolStripStatusLabel ToolStripStatusLabel_RunStopStatus;
		internal ToolStripStatusLabel ToolStripStatusLabel_AlarmText;
		internal ToolStripStatusLabel ToolStripStatusLabel_OnOffLineImage;
		internal ToolStripStatusLabel ToolStripStatusLabel_CommsSetting;
		internal SerialPort SerialPort;
		internal Timer Timer_ReadStatus;

		/// <summary>
		/// Sends register reads and writes on SerialPort; every drive command in this form goes
		/// through it.
		/// </summary>
		private readonly Modbus Modbus;
		/// <summary>The values each listed drive holds, by code; a parameter not held is at its default.</summary>
		private readonly Dictionary<int, Dictionary<string, int>> Drives = new Dictionary<int, Dictionary<string, int>>();
		/// <summary>
		/// Address of the drive whose values are shown and edited; 0 is the placeholder entry and
		/// is never sent to.
		/// </summary>
		private int CurrentDrive;
		/// <summary>
		/// Name of the tree group whose parameters are listed; null when a drive node itself is
		/// selected.
		/// </summary>
		private string CurrentGroup;

		public Form_Main()
		{
			InitializeComponent();
			Modbus = new Modbus(SerialPort);
			ToolStripStatusLabel_CommsSetting.AutoSize = true;
			// This label's text is the only store of the comms settings. The comms dialog reads
			// and rewrites it, and going online parses it back, so its field order must stay port,
			// baud, data bits, parity, stop bits.
			ToolStripStatusLabel_CommsSetting.Text = string.Join(",", SerialPort.PortName, SerialPort.BaudRate, SerialPort.DataBits, SerialPort.Parity, SerialPort.StopBits);
			ToolStripMenuItem_Comms.Click += ToolStripMenuItem_Comms_Click;
			ToolStripButton_Comms.Click += ToolStripMenuItem_Comms_Click;
			ToolStripMenuItem_Online.Click += ToolStripMenuItem_Online_Click;
			// The Offline button is visible only while offline (see ShowOnline), so clicking it
			// goes online; the Online button likewise takes the form offline.
			ToolStripButton_Offline.Click += ToolStripMenuItem_Online_Click;
			ToolStripMenuItem_Offline.Click += ToolStripMenuItem_Offline_Click;
			ToolStripButton_Online.Click += ToolStripMenuItem_Offline_Click;
			ToolStripMenuItem_AddDrive.Click += ToolStripMenuItem_AddDrive_Click;
			ToolStripButton_AddDrive.Click += ToolStripMenuItem_AddDrive_Click;
			ToolStripMenuItem_RemoveDrive.Click += ToolStripMenuItem_RemoveDrive_Click;
			ToolStripButton_RemoveDrive.Click += ToolStripMenuItem_RemoveDrive_Click;
			TreeView_DriveList.AfterSelect += TreeView_DriveList_AfterSelect;
			ToolStripMenuItem_Edit.Click += ToolStripMenuItem_Edit_Click;
			ListView_Parameters.DoubleClick += ToolStripMenuItem_Edit_Click;
			// Refresh rereads values from the drive, while toggling the show-different filter only
			// redraws from stored values.
			ToolStripMenuItem_Refresh.Click += (sender, e) => ListGroup(true);
			ToolStripMenuItem_ShowDifferent.CheckedChanged += (sender, e) => ListGroup(false);
			ToolStripMenuItem_Open.Click += ToolStripMenuItem_Open_Click;
			ToolStripButton_Open.Click += ToolStripMenuItem_Open_Click;
			ToolStripMenuItem_Upload.Click += ToolStripMenuItem_Upload_Click;
			ToolStripButton_Upload.Click += ToolStripMenuItem_Upload_Click;
			ToolStripMenuItem_Download.Click += ToolStripMenuItem_Download_Click;
			ToolStripButton_Download.Click += ToolStripMenuItem_Download_Click;
			ToolStripMenuItem_MonitorPara.Click += ToolStripMenuItem_MonitorPara_Click;
			ToolStripButton_SelectStatusItem.Click += ToolStripMenuItem_MonitorPara_Click;
			ToolStripMenuItem_AddStatusItem.Click += ToolStripMenuItem_MonitorPara_Click;
			ToolStripMenuItem_DeleteStatusItem.Click += ToolStripMenuItem_DeleteStatusItem_Click;
			ToolStripMenuItem_SetFlashSpeed.Click += ToolStripMenuItem_SetFlashSpeed_Click;
			// Choosing a monitored drive may start or stop the status timer.
			ComboBox_MonitorDrive1.SelectedIndexChanged += (sender, e) => UpdateTimer();
			Timer_ReadStatus.Tick += Timer_ReadStatus_Tick;
			// Button_Control_Click turns each of these buttons into a command code by its position
			// in its own array, not this one.
			foreach (Button button in new[] { Button_JogFWD, Button_JogREV, Button_RunFWD, Button_RunREV, Button_StopFree, Button_StopRamp, Button_Reset })
			{
				button.Click += Button_Control_Click;
			}
			// Writes the spin box value to register 1000H of the controlled inverter.
			Button_SetValue.Click += (sender, e) => WriteControlled(0x1000, (int)NumericUpDown_SetValue.Value);
			foreach (ToolStripMenuItem item in new[] { ToolStripMenuItem_Toolbar, ToolStripMenuItem_Statusbar, ToolStripMenuItem_DriveList, ToolStripMenuItem_ParaList, ToolStripMenuItem_ControlBar, ToolStripMenuItem_RunStatus })
			{
				item.CheckedChanged += View_CheckedChanged;
			}
			ToolStripMenuItem_Exit.Click += (sender, e) => Close();
			ToolStripMenuItem_UserGuide.Click += ToolStripMenuItem_UserGuide_Click;
			ToolStripButton_Help.Click += ToolStripMenuItem_UserGuide_Click;
			ToolStripMenuItem_Web.Click += ToolStripMenuItem_Web_Click;
			Panel_Logo.Click += ToolStripMenuItem_Web_Click;
			// Shows the window title and the assembly version.
			ToolStripMenuItem_About.Click += (sender, e) => Message($"{Text}\r\nVersion {GetType().Assembly.GetName().Version}");
			// Selects the first control address so WriteControlled always has text to parse.
			ComboBox_ControlDriveAddress.SelectedIndex = 0;
			// Address 0 is the placeholder drive: it gets a tree node and a value table but no
			// combo entries, and the drive counts shown leave it out.
			AddDrive(0);
			ShowCurrentDrive();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
				SerialPort.Close();
			}
			base.Dispose(disposing);
		}

		private void ToolStripMenuItem_Comms_Click(object sender, EventArgs e)
		{
			// Passes in the current settings text and replaces it only on OK; an open port keeps
			// its old settings until it goes offline and online again.
			using (Form_Comms form = new Form_Comms(ToolStripStatusLabel_CommsSetting.Text))
			{
				if (form.ShowDialog(this) == DialogResult.OK)
				{
					ToolStripStatusLabel_CommsSetting.Text = form.Setting;
				}
			}
		}

		private void ToolStripMenuItem_Online_Click(object sender, EventArgs e)
		{
			// Already online, so there is nothing to redo.
			if (SerialPort.IsOpen)
			{
				return;
			}
			try
			{
				// Example: "COM3,9600,8,None,One" gives port COM3, 9600 baud, 8 data bits,
				// Parity.None and StopBits.One; the last two texts must match the enum member
				// names, as the comms dialog's lists do.
				string[] setting = ToolStripStatusLabel_CommsSetting.Text.Split(',');
				SerialPort.PortName = setting[0];
				SerialPort.BaudRate = int.Parse(setting[1]);
				SerialPort.DataBits = int.Parse(setting[2]);
				SerialPort.Parity = (Parity)Enum.Parse(typeof(Parity), setting[3]);
				SerialPort.StopBits = (StopBits)Enum.Parse(typeof(StopBits), setting[4]);
				SerialPort.Open();
			}
			catch (Exception ex)
			{
				// A bad field or a port that cannot open is reported, and ShowOnline below still
				// runs so the display matches whether the port actually opened.
				MessageBox.Show(ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			ShowOnline();
		}

		private void ToolStripMenuItem_Offline_Click(object sender, EventArgs e)
		{
			SerialPort.Close();
			ShowOnline();
		}

		/// <summary>
		/// Brings every online indicator, the current drive's connected state and the status timer
		/// in line with SerialPort.IsOpen; call it after any open or close.
		/// </summary>
		private void ShowOnline()
		{
			bool online = SerialPort.IsOpen;
			ToolStripMenuItem_Online.Checked = online;
			ToolStripMenuItem_Offline.Checked = !online;
			ToolStripButton_Online.Visible = online;
			ToolStripButton_Offline.Visible = !online;
			ToolStripButton_SelectStatusItem.Enabled = online;
			ToolStripStatusLabel_OnOffLineImage.Text = online ? "【Online】" : "【Offline】";
			ToolStripStatusLabel_OnOffLineImage.BackColor = online ? Color.Green : Color.Red;
			ToolStripStatusLabel_OnOffLineImage.Image = online ? Resources.Online : Resources.Offline;
			ShowCurrentDrive();
			UpdateTimer();
		}

		private void Message(string text)
		{
			MessageBox.Show(this, text, Text);
		}

		private void ToolStripMenuItem_AddDrive_Click(object sender, EventArgs e)
		{
			if (!SerialPort.IsOpen)
			{
				Message("Please go online first.");
				return;
			}
			// 1 to 247 is the span of unicast Modbus addresses.
			string range = Form_Input.Ask(this, "Search Connected Inverter", "Addresses to search, first-last (1 to 247):", "1-10");
			if (range == null)
			{
				return;
			}
			string[] ends = range.Split('-');
			// Accepts only first-last: "3-8" passes, while "8-3", "0-5", "5" and "-1-5" (three
			// fields after splitting) are rejected.
			if (ends.Length != 2 || !int.TryParse(ends[0], out int first) || !int.TryParse(ends[1], out int last) || first < 1 || last > 247 || first > last)
			{
				Message("Enter the first and last address, 1 to 247, as first-last.");
				return;
			}
			int found = 0;
			// Probes one address at a time; addresses already listed are skipped and not counted.
			for (int address = first; address <= last; address++)
			{
				try
				{
					if (!Drives.ContainsKey(address))
					{
						// Probe read of one register at 3000H. If it throws, the address is taken
						// as empty and the exception is swallowed, so only addresses that answer
						// are added.
						Modbus.Read(address, 0x3000, 1);
						AddDrive(address);
						found++;
					}
				}
				catch (Exception)
				{
				}
			}
			Message($"{found} inverter(s) found.");
		}

		/// <summary>
		/// Creates or replaces the drive's empty value table, so every parameter starts at its
		/// default, and adds a tree node keyed by the address text, which AfterSelect and
		/// RemoveDrive rely on. Each distinct function-code group becomes a child keyed by its
		/// name. The combo entry text must match the one RemoveDrive rebuilds.
		/// </summary>
		private void AddDrive(int address)
		{
			Drives[address] = new Dictionary<string, int>();
			TreeNode node = TreeView_DriveList.Nodes[0].Nodes.Add(address.ToString(), $"[{address:000}]Inverter{address}");
			foreach (string group in Parameter.FunctionCodes.Select(p => p.Group).Distinct())
			{
				node.Nodes.Add(group, group, 0, 1);
			}
			if (address != 0)
			{
				string item = $"【{address:000}】Inverter{address}";
				ComboBox_ControlDriveAddress.Items.Add(item);
				ComboBox_MonitorDrive1.Items.Add(item);
			}
			// Count - 1 leaves out the placeholder drive 0.
			TreeView_DriveList.Nodes[0].Text = $"Connected Inverter【{Drives.Count - 1}】";
			TreeView_DriveList.Nodes[0].Expand();
		}

		private void ToolStripMenuItem_RemoveDrive_Click(object sender, EventArgs e)
		{
			// Rebuilt with AddDrive's exact format so Remove finds the combo entries. The menu
			// item and button are disabled while CurrentDrive is 0, so the placeholder is not
			// removed this way.
			string item = $"【{CurrentDrive:000}】Inverter{CurrentDrive}";
			ComboBox_ControlDriveAddress.Items.Remove(item);
			ComboBox_MonitorDrive1.Items.Remove(item);
			Drives.Remove(CurrentDrive);
			TreeView_DriveList.Nodes[0].Nodes.RemoveByKey(CurrentDrive.ToString());
			TreeView_DriveList.Nodes[0].Text = $"Connected Inverter【{Drives.Count - 1}】";
			// Falls back to the placeholder drive with no group selected.
			CurrentDrive = 0;
			CurrentGroup = null;
			ShowCurrentDrive();
			ListGroup(false);
		}

		private void TreeView_DriveList_AfterSelect(object sender, TreeViewEventArgs e)
		{
			// Level 0 is the root node and changes nothing; level 1 is a drive and level 2 a group
			// under it. Example: a group node under drive 3 sets CurrentDrive to 3 and
			// CurrentGroup to that group's name.
			if (e.Node.Level > 0)
			{
				CurrentDrive = int.Parse((e.Node.Level == 1 ? e.Node : e.Node.Parent).Name);
				CurrentGroup = e.Node.Level == 2 ? e.Node.Name : null;
				ShowCurrentDrive();
				// Reads the group's values from the drive when it can, then lists them.
				ListGroup(true);
			}
		}

		private void ShowCurrentDrive()
		{
			string name = $"[{CurrentDrive:000}]Inverter{CurrentDrive}";
			// Shows Connected only when online with a real drive selected; drive 0 always shows
			// Disconnected.
			ListView_CurrentDrive.Items[0].Text = name + (SerialPort.IsOpen && CurrentDrive != 0 ? ":Connected" : ":Disconnected");
			ToolStripStatusLabel_CurrentDrive.Text = name;
			ToolStripButton_RemoveDrive.Enabled = CurrentDrive != 0;
			ToolStripMenuItem_RemoveDrive.Enabled = CurrentDrive != 0;
		}

		private int Value(Parameter parameter)
		{
			// Returns the stored value if one was read, loaded or edited, else the parameter's
			// default.
			return Drives[CurrentDrive].TryGetValue(parameter.Code, out int value) ? value : parameter.Default;
		}

		/// <summary>Lists the current group with the current drive's values, read from it first when asked and it can be.</summary>
		private void ListGroup(bool read)
		{
			// Parameters keep the table's order, which ReadValues relies on to group nearby
			// addresses.
			List<Parameter> parameters = Parameter.Table.Where(p => p.Group == CurrentGroup).ToList();
			// Offline or on drive 0 the stored or default values are listed. A read failure is
			// shown, but the list is still drawn with whatever blocks were stored before it.
			if (read && SerialPort.IsOpen && CurrentDrive != 0)
			{
				try
				{
					ReadValues(parameters);
				}
				catch (Exception ex)
				{
					Message(ex.Message);
				}
			}
			ListView_Parameters.Items.Clear();
			// With show-different checked, only values that differ from the default are listed.
			// Each row keeps its Parameter in Tag for editing and shows the attribute as its state
			// image.
			foreach (Parameter parameter in parameters.Where(p => !ToolStripMenuItem_ShowDifferent.Checked || Value(p) != p.Default))
			{
				ListView_Parameters.Items.Add(new ListViewItem(new[] { parameter.Code, parameter.Description, parameter.Format(Value(parameter)), parameter.Format(parameter.Default), parameter.Range }) { StateImageIndex = parameter.Attribute, Tag = parameter });
			}
		}

		/// <summary>Reads the parameters' values from the current drive, at most 12 registers a request.</summary>
		private void ReadValues(List<Parameter> parameters)
		{
			// i advances by each block's size; a block always holds at least parameters[i], so the
			// loop ends.
			for (int i = 0; i < parameters.Count; )
			{
				int first = parameters[i].Address;
				// Takes the following parameters whose address lies less than 12 above the block's
				// first; a lower address ends the block. Example: addresses 0, 1, 5 and 12 give a
				// block of 0, 1 and 5 read as 6 registers, and 12 starts the next block.
				List<Parameter> block = parameters.Skip(i).TakeWhile(p => p.Address >= first && p.Address - first < 12).ToList();
				int[] values;
				try
				{
					// Reads the whole span from first to the block's last address, gaps included.
					values = Modbus.Read(CurrentDrive, first, block.Last().Address - first + 1);
				}
				catch (Exception ex)
				{
					// Rethrows with the code of the block's first parameter prefixed; values from
					// earlier blocks stay stored.
					throw new Exception($"{parameters[i].Code}: {ex.Message}");
				}
				foreach (Parameter parameter in block)
				{
					// Each value sits at its address minus first within the span read.
					Drives[CurrentDrive][parameter.Code] = values[parameter.Address - first];
				}
				i += block.Count;
			}
		}

		private void ToolStripMenuItem_Edit_Click(object sender, EventArgs e)
		{
			if (ListView_Parameters.SelectedItems.Count == 0)
			{
				return;
			}
			Parameter parameter = (Parameter)ListView_Parameters.SelectedItems[0].Tag;
			// Read-only parameters are refused before any prompt.
			if (parameter.Attribute == Parameter.ReadOnly)
			{
				Message(parameter.Code + " is read-only.");
				return;
			}
			string text = Form_Input.Ask(this, "Edit Parameter Value", $"{parameter.Code} {parameter.Description}\r\nSetting range: {parameter.Range}", parameter.Format(Value(parameter)));
			if (text == null)
			{
				return;
			}
			try
			{
				// Parse throws on text it rejects; the message is shown and nothing is written.
				int value = parameter.Parse(text);
				// On drive 0 the edit stays local. Otherwise the write must succeed before the
				// local table changes, so the table keeps matching the drive.
				if (CurrentDrive != 0)
				{
					Modbus.Write(CurrentDrive, parameter.Address, value);
				}
				Drives[CurrentDrive][parameter.Code] = value;
			}
			catch (Exception ex)
			{
				Message(ex.Message);
				return;
			}
			// Redraws from stored values without rereading.
			ListGroup(false);
		}

		/// <summary>
		/// Guard for whole-drive transfers: needs an open port and a real drive.
		/// </summary>
		private bool FoundOnline()
		{
			bool found = SerialPort.IsOpen && CurrentDrive != 0;
			if (!found)
			{
				Message("Please go online and select a found inverter first.");
			}
			return found;
		}

		/// <summary>A .KE300 file: one line a parameter, "code,raw value".</summary>
		private void ToolStripMenuItem_Upload_Click(object sender, EventArgs e)
		{
			if (!FoundOnline())
			{
				return;
			}
			try
			{
				// Reads every function code; a failing block stops the upload before any file is
				// asked for.
				ReadValues(Parameter.FunctionCodes.ToList());
			}
			catch (Exception ex)
			{
				Message(ex.Message);
				return;
			}
			// Shows the freshly read values for the current group.
			ListGroup(false);
			if (SaveFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				try
				{
					// Writes each function code with its value in table order, using the default
					// for any not stored.
					File.WriteAllLines(SaveFileDialog.FileName, Parameter.FunctionCodes.Select(p => p.Code + "," + Value(p)));
				}
				catch (Exception ex)
				{
					Message(ex.Message);
				}
			}
		}

		private void ToolStripMenuItem_Open_Click(object sender, EventArgs e)
		{
			if (OpenFileDialog.ShowDialog(this) != DialogResult.OK)
			{
				return;
			}
			// Collected apart from the drive's table so a bad file leaves that table untouched.
			Dictionary<string, int> values = new Dictionary<string, int>();
			try
			{
				foreach (string line in File.ReadAllLines(OpenFileDialog.FileName))
				{
					string[] fields = line.Split(',');
					// Each code must match exactly one function code, or Single throws, and the
					// value must parse as 0 to 65535. A repeated code keeps its last value, and
					// codes absent from the file revert to defaults.
					values[Parameter.FunctionCodes.Single(p => p.Code == fields[0]).Code] = ushort.Parse(fields[1]);
				}
			}
			catch (Exception)
			{
				Message(OpenFileDialog.FileName + " is not a KE300 parameter file.");
				return;
			}
			// Replaces the whole table of the current drive, drive 0 included; nothing is sent
			// until Download.
			Drives[CurrentDrive] = values;
			ListGroup(false);
		}

		private void ToolStripMenuItem_Download_Click(object sender, EventArgs e)
		{
			if (!FoundOnline())
			{
				return;
			}
			List<string> failed = new List<string>();
			// Read-only parameters are never written.
			List<Parameter> parameters = Parameter.FunctionCodes.Where(p => p.Attribute != Parameter.ReadOnly).ToList();
			// Writes one register per call, using the stored value or the default. A failed write
			// is noted and the remaining writes still go out.
			foreach (Parameter parameter in parameters)
			{
				try
				{
					Modbus.Write(CurrentDrive, parameter.Address, Value(parameter));
				}
				catch (Exception)
				{
					failed.Add(parameter.Code);
				}
			}
			Message($"{parameters.Count - failed.Count} parameter(s) written." + (failed.Count > 0 ? " Not written: " + string.Join(", ", failed) : ""));
		}

		private void ToolStripMenuItem_MonitorPara_Click(object sender, EventArgs e)
		{
			// Captured once so the checked indices map back to the same items.
			List<Parameter> items = Parameter.StatusItems.ToList();
			using (Form_MonitorPara form = new Form_MonitorPara())
			{
				foreach (Parameter item in items)
				{
					// Checked when already monitored, found by the row's Name, which is set to the
					// code below.
					form.CheckedListBox_Items.Items.Add(item.Code + " " + item.Description, ListView_RunStatus.Items.ContainsKey(item.Code));
				}
				if (form.ShowDialog(this) != DialogResult.OK)
				{
					return;
				}
				// Rebuilds the monitor list from the checked items; values stay blank until the
				// next timer tick.
				ListView_RunStatus.Items.Clear();
				foreach (int index in form.CheckedListBox_Items.CheckedIndices)
				{
					ListView_RunStatus.Items.Add(new ListViewItem(new[] { items[index].Code, items[index].Description, "" }) { Name = items[index].Code, Tag = items[index] });
				}
			}
		}

		private void ToolStripMenuItem_DeleteStatusItem_Click(object sender, EventArgs e)
		{
			if (ListView_RunStatus.SelectedItems.Count > 0)
			{
				// Removes only the first selected row.
				ListView_RunStatus.SelectedItems[0].Remove();
			}
		}

		private void ToolStripMenuItem_SetFlashSpeed_Click(object sender, EventArgs e)
		{
			string text = Form_Input.Ask(this, "Refresh Rate Setting", "Refresh interval in milliseconds:", Timer_ReadStatus.Interval.ToString());
			if (text == null)
			{
				return;
			}
			// Rejects non-numbers and zero or negative values, since Timer.Interval needs a
			// positive value.
			if (!int.TryParse(text, out int interval) || interval <= 0)
			{
				Message("Enter the interval as a whole number of milliseconds above 0.");
				return;
			}
			Timer_ReadStatus.Interval = interval;
		}

		private void UpdateTimer()
		{
			// Polls only while online and a drive is chosen for monitoring.
			Timer_ReadStatus.Enabled = SerialPort.IsOpen && ComboBox_MonitorDrive1.SelectedIndex >= 0;
		}

		/// <summary>Reads the monitored items, the state (3000H) and the fault code (8000H) of the monitored inverter.</summary>
		private void Timer_ReadStatus_Tick(object sender, EventArgs e)
		{
			// The combo text starts with a bracketed three-digit address, so characters 1 to 3
			// give it; for example, "【012】Inverter12" gives 12.
			int drive = int.Parse(ComboBox_MonitorDrive1.Text.Substring(1, 3));
			try
			{
				foreach (ListViewItem item in ListView_RunStatus.Items)
				{
					Parameter parameter = (Parameter)item.Tag;
					// The cast to short reads each register as signed 16-bit before formatting, so
					// 0xFFFF shows as -1.
					item.SubItems[2].Text = parameter.Format((short)Modbus.Read(drive, parameter.Address, 1)[0]);
				}
				int state = Modbus.Read(drive, 0x3000, 1)[0];
				// States 1, 2 and 3 are named; any other state is shown as its number.
				ToolStripStatusLabel_RunStopStatus.Text = state == 1 ? "Forward running" : state == 2 ? "Reverse running" : state == 3 ? "Stopped" : state.ToString();
				int fault = Modbus.Read(drive, 0x8000, 1)[0];
				// A fault code of 0 clears the alarm text.
				ToolStripStatusLabel_AlarmText.Text = fault == 0 ? "" : $"Fault code: {fault}";
			}
			catch (Exception ex)
			{
				// The first failure stops this tick and its message takes the alarm field; items
				// after it keep their old values.
				ToolStripStatusLabel_AlarmText.Text = ex.Message;
			}
		}

		/// <summary>2000H control command: 1 forward run, 2 reverse run, 3 forward jog, 4 reverse jog, 5 coast to stop, 6 deceleration to stop, 7 fault reset.</summary>
		private void Button_Control_Click(object sender, EventArgs e)
		{
			// The position in this array plus one is the command code, so the order here must
			// match the summary above. Example: Button_StopRamp is at index 5, giving 6.
			WriteControlled(0x2000, Array.IndexOf(new[] { Button_RunFWD, Button_RunREV, Button_JogFWD, Button_JogREV, Button_StopFree, Button_StopRamp, Button_Reset }, sender) + 1);
		}

		/// <summary>Writes to the controlled inverter; "【000】All" is broadcast address 0.</summary>
		private void WriteControlled(int register, int value)
		{
			if (!SerialPort.IsOpen)
			{
				Message("Please go online first.");
				return;
			}
			try
			{
				// Takes the address from the bracketed digits of the selected text, as the timer
				// does with the monitor combo.
				Modbus.Write(int.Parse(ComboBox_ControlDriveAddress.Text.Substring(1, 3)), register, value);
			}
			catch (Exception ex)
			{
				Message(ex.Message);
			}
		}

		private void View_CheckedChanged(object sender, EventArgs e)
		{
			// Recomputes all six panes from the menu checks, so a change to any one item reapplies
			// the whole layout.
			ToolStrip_Toolbar.Visible = ToolStripMenuItem_Toolbar.Checked;
			StatusStrip_Statusbar.Visible = ToolStripMenuItem_Statusbar.Checked;
			SplitContainer2.Panel1Collapsed = !ToolStripMenuItem_DriveList.Checked;
			SplitContainer3.Panel1Collapsed = !ToolStripMenuItem_ParaList.Checked;
			SplitContainer1.Panel2Collapsed = !ToolStripMenuItem_ControlBar.Checked;
			SplitContainer3.Panel2Collapsed = !ToolStripMenuItem_RunStatus.Checked;
		}

		private void ToolStripMenuItem_UserGuide_Click(object sender, EventArgs e)
		{
			// The manual is looked for beside the executable.
			Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "KE300 User Manual.txt"));
		}

		private void ToolStripMenuItem_Web_Click(object sender, EventArgs e)
		{
			// The address comes from the WebSite application setting.
			Start(ConfigurationManager.AppSettings["WebSite"]);
		}

		private void Start(string document)
		{
			try
			{
				// Process.Start opens the file or address with its associated program; a failure
				// is reported in a message rather than thrown.
				Process.Start(document);
			}
			catch (Exception ex)
			{
				Message($"Cannot open {document}: {ex.Message}");
			}
		}
	}
}
