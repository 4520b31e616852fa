// The start: Form1 loaded against the stand-in (config from the maker's server, the
// application ID, the trial of the built-in one, saved settings and list).
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace Resale.Tests
{
	/// <summary>
	/// These tests start Form1 against h.Server under different saved states. They check what is
	/// shown, which posts the server logged, and whether Resale.set changed.
	/// </summary>
	public class StartTests
	{
		static Form1.ItemData Row(string id, string title)
		{
			Form1.ItemData d = new Form1.ItemData();
			d.AuctionID = id;
			d.Title = title;
			d.Resubmit = "0";
			return d;
		}

		/// <summary>
		/// f21 is saved with two rows. No application ID is set here, so each test chooses with or
		/// without SetOwnAppId.
		/// </summary>
		static void SavedF21()
		{
			TestHost.SaveSetting(s => { s.LoginData.Add("f21", "pass21"); s.SelectedLogin = 0; });
			TestHost.SaveList("f21", Row("a100", "腕時計"), Row("a101", "万年筆"));
		}

		[Fact]
		public void OwnIdReachesMainWindowWithSavedList()
		{
			TestHost.Run(OwnIdReachesMainWindowWithSavedList_Body);
		}

		static void OwnIdReachesMainWindowWithSavedList_Body()
		{
			TestHost.SetOwnAppId();
			SavedF21();
			using (TestHost h = new TestHost())
			{
				StringWriter log = new StringWriter();
				// The server's request log, checked below for the trial and licence posts.
				h.Server.Log = log;
				h.Start();

				Assert.Empty(h.Errors);
				// The window is visible, not disposed, and its shown flag is set. On failure the
				// assertion lists all that was seen.
				Assert.True(h.Ui(() => !h.Form.IsDisposed && h.Form.Visible && (bool)TestHost.Get(h.Form, "shown")), string.Join("\n", h.Seen));
				Assert.Equal("f21 - Resale", h.Ui(() => h.Form.Text));
				DataGridView dgv = (DataGridView)TestHost.Get(h.Form, "dgvItem");
				Assert.Equal(new[] { "腕時計", "万年筆" }, h.Ui(() => dgv.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["clmTitle"].Value).ToArray()));
				// The count label agrees with the two saved rows.
				Assert.Equal("2", h.Ui(() => ((Label)TestHost.Get(h.Form, "lblItemCount")).Text));
				// the submit interval's number at the box's designer width, beside its arrows, not under them
				NumericUpDown interval = ((ToolStripNumericUpDownEx)TestHost.Get(h.Form, "tudSubmitInterval")).NumericUpDownControl;
				TextBox number = h.Ui(() => interval.Controls.OfType<TextBox>().Single());
				Assert.Equal(51, h.Ui(() => interval.Width));
				Assert.Equal("300", h.Ui(() => number.Text));
				// Every child other than the number box sits at or to the right of its right edge.
				Assert.True(h.Ui(() => interval.Controls.Cast<Control>().All(c => c == number || c.Left >= number.Right)));
				// the user's own ID: no trial of the built-in one
				Assert.DoesNotContain("/dotnet/trial", log.ToString());
				Assert.DoesNotContain(h.Seen, s => s.Contains("デフォルトアプリケーションID"));
				Assert.True((bool)TestHost.Get(h.Form, "redcfg"));
			}
		}

		[Fact]
		public void BuiltInIdStopsAtExpiredTrial()
		{
			TestHost.Run(BuiltInIdStopsAtExpiredTrial_Body);
		}

		static void BuiltInIdStopsAtExpiredTrial_Body()
		{
			// No SetOwnAppId here, so the built-in ID is used and its trial is posted to the
			// server.
			SavedF21();
			// The bytes are kept to prove that the early exit writes nothing back.
			byte[] saved = File.ReadAllBytes(TestHost.Bin + "Resale.set");
			using (TestHost h = new TestHost())
			{
				StringWriter log = new StringWriter();
				h.Server.Log = log;
				h.Start();

				// The window closes by itself after the trial message.
				Assert.True(h.WaitClosed(), "the window stayed open: " + string.Join("\n", h.Seen));
				Assert.Empty(h.Errors);
				Assert.Contains(h.Seen, s => s.Contains("デフォルトアプリケーションIDの有効期限を過ぎています。"));
				Assert.Contains("POST http://www.vendor.example/dotnet/trial", log.ToString());
				// nothing of the saved state was loaded, asked or written back
				Assert.Equal(0, ((DataGridView)TestHost.Get(h.Form, "dgvItem")).Rows.Count);
				// No exit confirmation was asked.
				Assert.DoesNotContain(h.Seen, s => s.Contains("終了してよろしいですか"));
				Assert.Equal(saved, File.ReadAllBytes(TestHost.Bin + "Resale.set"));
			}
		}

		static void Xdotool(string args)
		{
			// Runs xdotool and waits for it, so the key really is down or up before the next step.
			using (Process p = Process.Start(new ProcessStartInfo("xdotool", args) { UseShellExecute = false }))
				p.WaitForExit();
		}

		[Fact]
		public void F11HeldAtStartAsksForLicenceKeyThatServerRefuses()
		{
			TestHost.Run(F11HeldAtStartAsksForLicenceKeyThatServerRefuses_Body);
		}

		static void F11HeldAtStartAsksForLicenceKeyThatServerRefuses_Body()
		{
			TestHost.SetOwnAppId();
			SavedF21();
			using (TestHost h = new TestHost())
			{
				StringWriter log = new StringWriter();
				h.Server.Log = log;
				string entered = null;
				h.OnDialog = f =>
				{
					if (f is dlgAuthenticate)
					{
						((TextBox)TestHost.Get(f, "txtKey")).Text = " ABCD-1234 ";
						((Button)TestHost.Get(f, "btnOK")).PerformClick();
						// The key is read after OK. The assertion below shows it was trimmed of
						// the surrounding spaces.
						entered = ((dlgAuthenticate)f).key;
					}
					else
						f.DialogResult = DialogResult.Cancel;
				};
				// F11 is held through Start. The finally block releases it even if Start throws,
				// so later tests never run with F11 still held.
				Xdotool("keydown F11");
				try
				{
					h.Start();
				}
				finally
				{
					Xdotool("keyup F11");
				}

				Assert.Empty(h.Errors);
				Assert.Equal("ABCD-1234", entered);
				Assert.Contains(h.Seen, s => s.Contains("ライセンスキーが登録されていません。"));
				Assert.Contains("POST http://www.vendor.example/dotnet/license", log.ToString());
				// the refused key is not kept, and the start goes on to the main window
				Assert.Equal("", Registry.LocalMachine.CreateSubKey("Software\\Resale\\Resale").GetValue("license", ""));
				Assert.Equal("f21 - Resale", h.Ui(() => h.Form.Text));
			}
		}

		[Fact]
		public void NoConfigLeadsToHomepageAndEndsWithoutSaving()
		{
			TestHost.Run(NoConfigLeadsToHomepageAndEndsWithoutSaving_Body);
		}

		static void NoConfigLeadsToHomepageAndEndsWithoutSaving_Body()
		{
			TestHost.SetOwnAppId();
			SavedF21();
			byte[] saved = File.ReadAllBytes(TestHost.Bin + "Resale.set");
			using (TestHost h = new TestHost())
			{
				// With the server's config folder deleted, reading the config at start fails.
				Directory.Delete(Path.Combine(h.DataDir, "maker", "dotnet", "config"), true);
				string url = null, msg = null;
				bool jump = false;
				h.OnDialog = f =>
				{
					dlgLeadWebpage d = f as dlgLeadWebpage;
					if (d != null)
					{
						url = d.Url;
						msg = d.Msg;
						jump = d.JumpClose;
						d.JumpClose = false;    // no browser here
					}
					// Every dialog is answered with OK, whether or not it is the lead dialog.
					f.DialogResult = DialogResult.OK;
				};
				h.Start();

				Assert.True(h.WaitClosed(), string.Join("\n", h.Seen));
				Assert.Empty(h.Errors);
				Assert.Equal("http://www.vendor.example/", url);
				Assert.StartsWith("コンフィグの読み込みに失敗しました。", msg);
				// JumpClose was true as the program set it, before the answer above turned it off.
				Assert.True(jump);
				Assert.DoesNotContain(h.Seen, s => s.Contains("終了してよろしいですか"));
				Assert.Equal(saved, File.ReadAllBytes(TestHost.Bin + "Resale.set"));
			}
		}

		[Fact]
		public void CancelledFirstSettingsEndWithoutSaving()
		{
			TestHost.Run(CancelledFirstSettingsEndWithoutSaving_Body);
		}

		static void CancelledFirstSettingsEndWithoutSaving_Body()
		{
			TestHost.SetOwnAppId();
			using (TestHost h = new TestHost())
			{
				// Yes to every Yes/No question, OK otherwise.
				h.OnMessageBox = (c, t, b) => b == MessageBoxButtons.YesNo ? DialogResult.Yes : DialogResult.OK;
				h.Start();

				Assert.True(h.WaitClosed(), string.Join("\n", h.Seen));
				Assert.Empty(h.Errors);
				Assert.Contains(h.Seen, s => s.StartsWith("dlgSetting"));
				Assert.DoesNotContain(h.Seen, s => s.Contains("終了してよろしいですか"));
				// No Resale.set existed and none was written on the way out.
				Assert.False(File.Exists(TestHost.Bin + "Resale.set"));
			}
		}

		[Fact]
		public void WindowSizeIsRestoredAndTheNewOneSaved()
		{
			TestHost.Run(WindowSizeIsRestoredAndTheNewOneSaved_Body);
		}

		static void WindowSizeIsRestoredAndTheNewOneSaved_Body()
		{
			TestHost.SetOwnAppId();
			SavedF21();
			RegistryKey rk = Registry.CurrentUser.CreateSubKey("Software\\Resale\\Resale");
			// The window's position and size are put under the current user's key before the start
			// reads them.
			rk.SetValue("FormParam", "state=False&l=40&t=30&w=900&h=600");
			using (TestHost h = new TestHost())
			{
				h.Start();
				Assert.Equal(new Size(900, 600), h.Ui(() => h.Form.Size));

				h.Ui(() => h.Form.Size = new Size(1000, 700));
				// The resize is saved when the window closes.
				Assert.True(h.CloseForm());

				string param = (string)rk.GetValue("FormParam");
				Assert.StartsWith("state=False&", param);
				// Only the state, width and height are checked; the position in between is not.
				Assert.EndsWith("&w=1000&h=700", param);
			}
		}
	}
}
