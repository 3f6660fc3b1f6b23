/*
 * Modal prompt for one line of text, shown through Ask, which fills in the title, prompt and
 * starting value and disposes the form once it closes.
 */
using System.Windows.Forms;

namespace IMCS
{
	/// <summary>Asks for one value: the search range, a parameter's new value, the refresh rate.</summary>
	public partial class Form_Input : Form
	{
		internal Label Label_Prompt;
		internal TextBox TextBox_Value;
		internal Button Button_OK;
		internal Button Button_Cancel;

		public Form_Input()
		{
			InitializeComponent();
		}

		/// <summary>The entered text, or null when cancelled.</summary>
		public static string Ask(IWin32Window owner, string title, string prompt, string value)
		{
			using (Form_Input form = new Form_Input())
			{
				form.Text = title;
				form.Label_Prompt.Text = prompt;
				form.TextBox_Value.Text = value;
				// Enter and Esc map to OK and Cancel, so only OK returns the text, even when it is
				// empty.
				return form.ShowDialog(owner) == DialogResult.OK ? form.TextBox_Value.Text : null;
			}
		}
	}
}
