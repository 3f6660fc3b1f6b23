using System;
using System.ComponentModel;
using System.Drawing;
using System.IO.Ports;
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

		private readonly Modbus Modbus;

		public Form_Main()
		{
			InitializeComponent();
			Modbus = new Modbus(SerialPort);
			ToolStripStatusLabel_CommsSetting.Text = string.Join(",", SerialPort.PortName, SerialPort.BaudRate, SerialPort.DataBits, SerialPort.Parity, SerialPort.StopBits);
			ToolStripMenuItem_Comms.Click += ToolStripMenuItem_Comms_Click;
			ToolStripButton_Comms.Click += ToolStripMenuItem_Comms_Click;
			ToolStripMenuItem_Online.Click += ToolStripMenuItem_Online_Click;
			ToolStripButton_Offline.Click += ToolStripMenuItem_Online_Click;
			ToolStripMenuItem_Offline.Click += ToolStripMenuItem_Offline_Click;
			ToolStripButton_Online.Click += ToolStripMenuItem_Offline_Click;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void ToolStripMenuItem_Comms_Click(object sender, EventArgs e)
		{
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
			if (SerialPort.IsOpen)
			{
				return;
			}
			try
			{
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
				MessageBox.Show(ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			ShowOnline();
		}

		private void ToolStripMenuItem_Offline_Click(object sender, EventArgs e)
		{
			SerialPort.Close();
			ShowOnline();
		}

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
		}
	}
}
