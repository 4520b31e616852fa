// Job 1, the start: Form1 loaded against the stand-in (config from the maker's server, the
// application ID, the trial of the built-in one, saved settings and list).
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Resale.Tests
{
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
				h.Server.Log = log;
				h.Start();

				Assert.Empty(h.Errors);
				Assert.True(h.Ui(() => !h.Form.IsDisposed && h.Form.Visible && (bool)TestHost.Get(h.Form, "shown")), string.Join("\n", h.Seen));
				Assert.Equal("f21 - Resale", h.Ui(() => h.Form.Text));
				DataGridView dgv = (DataGridView)TestHost.Get(h.Form, "dgvItem");
				Assert.Equal(new[] { "腕時計", "万年筆" }, h.Ui(() => dgv.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["clmTitle"].Value).ToArray()));
				Assert.Equal("2", h.Ui(() => ((Label)TestHost.Get(h.Form, "lblItemCount")).Text));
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
			SavedF21();
			byte[] saved = File.ReadAllBytes(AppDomain.CurrentDomain.BaseDirectory + "Resale.set");
			using (TestHost h = new TestHost())
			{
				StringWriter log = new StringWriter();
				h.Server.Log = log;
				h.Start();

				Assert.True(h.WaitClosed(), "the window stayed open: " + string.Join("\n", h.Seen));
				Assert.Empty(h.Errors);
				Assert.Contains(h.Seen, s => s.Contains("デフォルトアプリケーションIDの有効期限を過ぎています。"));
				Assert.Contains("POST http://www.vendor.example/dotnet/trial", log.ToString());
				// nothing of the saved state was loaded, asked or written back
				Assert.Equal(0, ((DataGridView)TestHost.Get(h.Form, "dgvItem")).Rows.Count);
				Assert.DoesNotContain(h.Seen, s => s.Contains("終了してよろしいですか"));
				Assert.Equal(saved, File.ReadAllBytes(AppDomain.CurrentDomain.BaseDirectory + "Resale.set"));
			}
		}
	}
}
