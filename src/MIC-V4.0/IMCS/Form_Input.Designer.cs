using System.Drawing;
using System.Windows.Forms;

namespace IMCS
{
	public partial class Form_Input : Form
	{
		private void InitializeComponent()
		{
			Label_Prompt = new Label();
			TextBox_Value = new TextBox();
			Button_OK = new Button();
			Button_Cancel = new Button();
			SuspendLayout();
			Label_Prompt.Location = new Point(12, 12);
			Label_Prompt.Name = "Label_Prompt";
			Label_Prompt.Size = new Size(336, 48);
			TextBox_Value.Location = new Point(12, 66);
			TextBox_Value.Name = "TextBox_Value";
			TextBox_Value.Size = new Size(336, 21);
			Button_OK.DialogResult = DialogResult.OK;
			Button_OK.Location = new Point(192, 100);
			Button_OK.Name = "Button_OK";
			Button_OK.Size = new Size(75, 25);
			Button_OK.Text = "OK";
			Button_Cancel.DialogResult = DialogResult.Cancel;
			Button_Cancel.Location = new Point(273, 100);
			Button_Cancel.Name = "Button_Cancel";
			Button_Cancel.Size = new Size(75, 25);
			Button_Cancel.Text = "Cancel";
			AcceptButton = Button_OK;
			CancelButton = Button_Cancel;
			ClientSize = new Size(360, 137);
			Controls.AddRange(new Control[4] { Label_Prompt, TextBox_Value, Button_OK, Button_Cancel });
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "Form_Input";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
