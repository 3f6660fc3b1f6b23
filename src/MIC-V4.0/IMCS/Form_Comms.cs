/*
 * Dialog that edits the serial settings string. The constructor splits the comma-separated text
 * and preselects port, baud rate, data bits, parity and stop bits. Setting joins the chosen texts
 * back in that same order. The port box lists the ports present, but since it is not a drop-down
 * list it also accepts a typed name.
 */
using System.IO.Ports;
using System.Windows.Forms;

namespace IMCS
{
	/// <summary>Communication Settings: the serial port's settings as "port,baud,data bits,parity,stop bits".</summary>
	public partial class Form_Comms : Form
	{
		internal Label Label_PortName;
		internal Label Label_BaudRate;
		internal Label Label_DataBits;
		internal Label Label_Parity;
		internal Label Label_StopBits;
		internal ComboBox ComboBox_PortName;
		internal ComboBox ComboBox_BaudRate;
		internal ComboBox ComboBox_DataBits;
		internal ComboBox ComboBox_Parity;
		internal ComboBox ComboBox_StopBits;
		internal Button Button_OK;
		internal Button Button_Cancel;

		public Form_Comms(string setting)
		{
			InitializeComponent();
			ComboBox_PortName.Items.AddRange(SerialPort.GetPortNames());
			// Needs at least five fields; fewer throws IndexOutOfRangeException.
			string[] values = setting.Split(',');
			ComboBox_PortName.Text = values[0];
			ComboBox_BaudRate.SelectedItem = values[1];
			ComboBox_DataBits.SelectedItem = values[2];
			ComboBox_Parity.SelectedItem = values[3];
			ComboBox_StopBits.SelectedItem = values[4];
		}

		public string Setting => string.Join(",", ComboBox_PortName.Text, ComboBox_BaudRate.Text, ComboBox_DataBits.Text, ComboBox_Parity.Text, ComboBox_StopBits.Text);
	}
}
