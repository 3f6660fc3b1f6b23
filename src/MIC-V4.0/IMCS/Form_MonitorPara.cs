/*
 * Dialog for ticking the running-status items to monitor; its controls are internal so the main
 * window and tests can reach them.
 */
using System.Windows.Forms;

namespace IMCS
{
	/// <summary>Select Monitoring Parameters: one check box a running-status item.</summary>
	public partial class Form_MonitorPara : Form
	{
		internal CheckedListBox CheckedListBox_Items;
		internal Button Button_OK;
		internal Button Button_Cancel;

		public Form_MonitorPara()
		{
			InitializeComponent();
		}
	}
}
