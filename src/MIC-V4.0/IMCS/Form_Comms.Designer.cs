using System.Drawing;
using System.Windows.Forms;

namespace IMCS
{
	public partial class Form_Comms : Form
	{
		private void InitializeComponent()
		{
			Label_PortName = new Label();
			Label_BaudRate = new Label();
			Label_DataBits = new Label();
			Label_Parity = new Label();
			Label_StopBits = new Label();
			ComboBox_PortName = new ComboBox();
			ComboBox_BaudRate = new ComboBox();
			ComboBox_DataBits = new ComboBox();
			ComboBox_Parity = new ComboBox();
			ComboBox_StopBits = new ComboBox();
			Button_OK = new Button();
			Button_Cancel = new Button();
			SuspendLayout();
			Label_PortName.Location = new Point(12, 15);
			Label_PortName.Size = new Size(80, 20);
			Label_PortName.Text = "Port Name:";
			Label_BaudRate.Location = new Point(12, 45);
			Label_BaudRate.Size = new Size(80, 20);
			Label_BaudRate.Text = "Baud Rate:";
			Label_DataBits.Location = new Point(12, 75);
			Label_DataBits.Size = new Size(80, 20);
			Label_DataBits.Text = "Data Bits:";
			Label_Parity.Location = new Point(12, 105);
			Label_Parity.Size = new Size(80, 20);
			Label_Parity.Text = "Parity:";
			Label_StopBits.Location = new Point(12, 135);
			Label_StopBits.Size = new Size(80, 20);
			Label_StopBits.Text = "Stop Bits:";
			ComboBox_PortName.Location = new Point(100, 12);
			ComboBox_PortName.Name = "ComboBox_PortName";
			ComboBox_PortName.Size = new Size(160, 20);
			ComboBox_BaudRate.DropDownStyle = ComboBoxStyle.DropDownList;
			ComboBox_BaudRate.Items.AddRange(new object[8] { "1200", "2400", "4800", "9600", "19200", "38400", "57600", "115200" });
			ComboBox_BaudRate.Location = new Point(100, 42);
			ComboBox_BaudRate.Name = "ComboBox_BaudRate";
			ComboBox_BaudRate.Size = new Size(160, 20);
			ComboBox_DataBits.DropDownStyle = ComboBoxStyle.DropDownList;
			ComboBox_DataBits.Items.AddRange(new object[4] { "5", "6", "7", "8" });
			ComboBox_DataBits.Location = new Point(100, 72);
			ComboBox_DataBits.Name = "ComboBox_DataBits";
			ComboBox_DataBits.Size = new Size(160, 20);
			ComboBox_Parity.DropDownStyle = ComboBoxStyle.DropDownList;
			ComboBox_Parity.Items.AddRange(new object[5] { "None", "Odd", "Even", "Mark", "Space" });
			ComboBox_Parity.Location = new Point(100, 102);
			ComboBox_Parity.Name = "ComboBox_Parity";
			ComboBox_Parity.Size = new Size(160, 20);
			ComboBox_StopBits.DropDownStyle = ComboBoxStyle.DropDownList;
			ComboBox_StopBits.Items.AddRange(new object[3] { "One", "Two", "OnePointFive" });
			ComboBox_StopBits.Location = new Point(100, 132);
			ComboBox_StopBits.Name = "ComboBox_StopBits";
			ComboBox_StopBits.Size = new Size(160, 20);
			Button_OK.DialogResult = DialogResult.OK;
			Button_OK.Location = new Point(100, 170);
			Button_OK.Name = "Button_OK";
			Button_OK.Size = new Size(75, 25);
			Button_OK.Text = "OK";
			Button_Cancel.DialogResult = DialogResult.Cancel;
			Button_Cancel.Location = new Point(185, 170);
			Button_Cancel.Name = "Button_Cancel";
			Button_Cancel.Size = new Size(75, 25);
			Button_Cancel.Text = "Cancel";
			AcceptButton = Button_OK;
			CancelButton = Button_Cancel;
			ClientSize = new Size(280, 210);
			Controls.AddRange(new Control[12] { Label_PortName, Label_BaudRate, Label_DataBits, Label_Parity, Label_StopBits, ComboBox_PortName, ComboBox_BaudRate, ComboBox_DataBits, ComboBox_Parity, ComboBox_StopBits, Button_OK, Button_Cancel });
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "Form_Comms";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Communication Settings";
			ResumeLayout(false);
		}
	}
}
