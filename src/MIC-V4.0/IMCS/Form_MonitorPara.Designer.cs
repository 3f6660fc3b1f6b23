using System.Drawing;
using System.Windows.Forms;

namespace IMCS
{
	public partial class Form_MonitorPara : Form
	{
		private void InitializeComponent()
		{
			CheckedListBox_Items = new CheckedListBox();
			Button_OK = new Button();
			Button_Cancel = new Button();
			SuspendLayout();
			CheckedListBox_Items.CheckOnClick = true;
			CheckedListBox_Items.Location = new Point(12, 12);
			CheckedListBox_Items.Name = "CheckedListBox_Items";
			CheckedListBox_Items.Size = new Size(296, 308);
			Button_OK.DialogResult = DialogResult.OK;
			Button_OK.Location = new Point(152, 332);
			Button_OK.Name = "Button_OK";
			Button_OK.Size = new Size(75, 25);
			Button_OK.Text = "OK";
			Button_Cancel.DialogResult = DialogResult.Cancel;
			Button_Cancel.Location = new Point(233, 332);
			Button_Cancel.Name = "Button_Cancel";
			Button_Cancel.Size = new Size(75, 25);
			Button_Cancel.Text = "Cancel";
			AcceptButton = Button_OK;
			CancelButton = Button_Cancel;
			ClientSize = new Size(320, 369);
			Controls.AddRange(new Control[3] { CheckedListBox_Items, Button_OK, Button_Cancel });
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "Form_MonitorPara";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Select Monitoring Parameters";
			ResumeLayout(false);
		}
	}
}
