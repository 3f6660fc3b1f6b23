/*
 * Tests opening, uploading and downloading parameter files. Upload and download run against
 * inverters 1 and 2 after the test sets their registers directly through Modbus. Open writes the
 * given lines to a new temporary file and accepts the open dialog.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace IMCS
{
	public class FileTests
	{
		private static string Open(Form_Main form, params string[] lines)
		{
			form.OpenFileDialog.FileName = Dialogs.NewFile();
			File.WriteAllLines(form.OpenFileDialog.FileName, lines);
			// Index 0 is the open dialog; index 1 is a message that follows it, or null when the
			// file was taken without one.
			return Dialogs.Answer(form.ToolStripButton_Open.PerformClick, Dialogs.Accept).ElementAtOrDefault(1);
		}

		[Fact]
		public void Upload_ReadsEveryParameterAndSavesTheFile()
		{
			using (var form = Dialogs.Found())
			{
				// P0-10 is register 000Ah and P1-05 is 0105h. With two decimals, 6000 lists as
				// 60.00.
				new Modbus(form.SerialPort).Write(1, 0x0A, 6000);
				new Modbus(form.SerialPort).Write(1, 0x0105, 1450);
				Dialogs.Select(form, 1);
				// No regular file can be created under /proc, so this upload fails. Its last
				// message must name the file.
				form.SaveFileDialog.FileName = "/proc/" + Path.GetFileName(Dialogs.NewFile());
				Assert.Contains(form.SaveFileDialog.FileName, Dialogs.Answer(form.ToolStripButton_Upload.PerformClick, Dialogs.Accept, Dialogs.Accept).Last());
				form.SaveFileDialog.FileName = Dialogs.NewFile();
				Dialogs.Answer(form.ToolStripButton_Upload.PerformClick, Dialogs.Accept, Dialogs.Accept);
				// The file stores raw register values as code,value, for example "P0-10,6000"
				// rather than 60.00.
				string[] lines = File.ReadAllLines(form.SaveFileDialog.FileName);
				Assert.Equal(15, lines.Length);
				Assert.Contains("P0-10,6000", lines);
				Assert.Contains("P1-05,1450", lines);
				Assert.Equal("60.00", Dialogs.Row(form, "P0-10")[2]);
			}
		}

		[Fact]
		public void UploadAndDownload_NeedAFoundInverterOnline()
		{
			using (var form = Dialogs.Online())
			{
				Assert.StartsWith("Please go online", Assert.Single(Dialogs.Answer(form.ToolStripMenuItem_Upload.PerformClick)));
				Assert.StartsWith("Please go online", Assert.Single(Dialogs.Answer(form.ToolStripMenuItem_Download.PerformClick)));
			}
		}

		[Fact]
		public void Open_ListsTheFileValues()
		{
			using (var form = new Form_Main())
			{
				form.Show();
				// Drive 0 is the offline Inverter0, whose values the program holds itself.
				Dialogs.Select(form, 0);
				Assert.Null(Open(form, "P0-10,6000"));
				Assert.Equal("60.00", Dialogs.Row(form, "P0-10")[2]);
				// P0-17, absent from the file, keeps its listed value.
				Assert.Equal("20.0", Dialogs.Row(form, "P0-17")[2]);
			}
		}

		[Fact]
		public void Open_NotAParameterFile_ChangesNothing()
		{
			using (var form = new Form_Main())
			{
				form.Show();
				Dialogs.Select(form, 0);
				// One bad line or an unknown code such as P0-99 refuses the whole file, so even
				// the valid P0-10 line is not applied.
				Assert.EndsWith("is not a KE300 parameter file.", Open(form, "P0-10,6000", "Hello"));
				Assert.EndsWith("is not a KE300 parameter file.", Open(form, "P0-99,6000"));
				Assert.Equal("50.00", Dialogs.Row(form, "P0-10")[2]);
			}
		}

		[Fact]
		public void Download_WritesAllButReadOnlyParameters()
		{
			using (var form = Dialogs.Found())
			{
				var modbus = new Modbus(form.SerialPort);
				// P9-14 (090Eh) is set to 0 so the check after the download shows that the file's
				// 7 was not written to this read-only parameter.
				modbus.Write(2, 0x090E, 0);
				Dialogs.Select(form, 2);
				Open(form, "P0-10,6100", "P9-14,7");
				Assert.Equal("12 parameter(s) written.", Assert.Single(Dialogs.Answer(form.ToolStripButton_Download.PerformClick)));
				Assert.Equal(6100, modbus.Read(2, 0x0A, 1)[0]);
				// P1-05 is not in the file yet holds 1460 afterwards, so the download sends listed
				// values beyond the file's own lines.
				Assert.Equal(1460, modbus.Read(2, 0x0105, 1)[0]);
				Assert.Equal(0, modbus.Read(2, 0x090E, 1)[0]);
			}
		}
	}
}
