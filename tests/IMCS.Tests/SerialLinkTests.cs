/*
 * Tests the comms settings dialog and going online and offline. It also drives Modbus directly
 * against the inverters on /tmp/ttyKE300: a write-read round trip, no answer, and an exception
 * reply.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace IMCS
{
	public class SerialLinkTests
	{
		[Fact]
		public void CommsSettings_AppliedOnOnlineAndShownInStatusBar()
		{
			using (var form = new Form_Main())
			{
				form.Show();
				Dialogs.Answer(form.ToolStripButton_Comms.PerformClick, dialog =>
				{
					var comms = (Form_Comms)dialog;
					comms.ComboBox_PortName.Text = "/tmp/ttyKE300";
					comms.ComboBox_BaudRate.SelectedItem = "19200";
					comms.Button_OK.PerformClick();
				});
				// The status bar keeps the chosen settings as port,baud,data bits,parity,stop
				// bits.
				Assert.Equal("/tmp/ttyKE300,19200,8,None,Two", form.ToolStripStatusLabel_CommsSetting.Text);
				Dialogs.Answer(form.ToolStripMenuItem_Comms.PerformClick, dialog => ((Form_Comms)dialog).Button_Cancel.PerformClick());
				// Cancel leaves the settings unchanged.
				Assert.Equal("/tmp/ttyKE300,19200,8,None,Two", form.ToolStripStatusLabel_CommsSetting.Text);
				form.ToolStripMenuItem_Online.PerformClick();
				// The settings reach the SerialPort only when going online.
				Assert.Equal("/tmp/ttyKE300", form.SerialPort.PortName);
				Assert.Equal(19200, form.SerialPort.BaudRate);
			}
		}

		[Fact]
		public void OnlineThenOffline_OpensAndClosesThePort()
		{
			using (var form = Dialogs.Online())
			{
				Assert.True(form.SerialPort.IsOpen);
				Assert.True(form.ToolStripMenuItem_Online.Checked);
				Assert.True(form.ToolStripButton_Online.Visible);
				Assert.False(form.ToolStripButton_Offline.Visible);
				Assert.True(form.ToolStripButton_SelectStatusItem.Enabled);
				Assert.Equal("【Online】", form.ToolStripStatusLabel_OnOffLineImage.Text);
				// The visible Online button shows the current state; clicking it goes offline.
				form.ToolStripButton_Online.PerformClick();
				Assert.False(form.SerialPort.IsOpen);
				Assert.True(form.ToolStripMenuItem_Offline.Checked);
				Assert.True(form.ToolStripButton_Offline.Visible);
				Assert.False(form.ToolStripButton_SelectStatusItem.Enabled);
				Assert.Equal("【Offline】", form.ToolStripStatusLabel_OnOffLineImage.Text);
			}
		}

		[Fact]
		public void Online_WrongPortName_GivesMessageAndStaysOffline()
		{
			using (var form = new Form_Main())
			{
				form.Show();
				form.ToolStripStatusLabel_CommsSetting.Text = "/tmp/noSuchPort,9600,8,None,Two";
				// Clicking the visible Offline button tries to go online, which fails on a port
				// name that does not exist.
				var messages = Dialogs.Answer(form.ToolStripButton_Offline.PerformClick);
				Assert.NotEmpty(Assert.Single(messages));
				Assert.False(form.SerialPort.IsOpen);
				Assert.Equal("【Offline】", form.ToolStripStatusLabel_OnOffLineImage.Text);
			}
		}

		[Fact]
		public void Modbus_WriteThenReadRoundTrip()
		{
			using (var form = Dialogs.Online())
			{
				var modbus = new Modbus(form.SerialPort);
				modbus.Write(2, 0x000A, 6000);
				modbus.Write(2, 0x000B, 1234);
				// Three registers from 000Ah come back in order, so 000Ch is included.
				Assert.Equal(new[] { 6000, 1234, 0 }, modbus.Read(2, 0x000A, 3));
			}
		}

		[Fact]
		public void Modbus_NoAnswerAndExceptionReply_AreFailures()
		{
			using (var form = Dialogs.Online())
			{
				var modbus = new Modbus(form.SerialPort);
				// Address 9 never answers, so the read times out after 300 ms.
				Assert.Throws<TimeoutException>(() => modbus.Read(9, 0x3000, 1));
				// 13 registers exceed the 12 allowed, so the inverter sends an exception reply
				// instead of data.
				Assert.Contains("refused", Assert.Throws<IOException>(() => modbus.Read(1, 0, 13)).Message);
			}
		}
	}
}
