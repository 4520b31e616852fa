// The help menu and version box, the ads from the maker's configuration on
// their timer, the description viewer (pages, find and replace, header/footer and edit), and the
// trial check of the built-in application ID when the trial server cannot decide.
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace Resale.Tests
{
	public class HelpTests
	{
		static Form1.ItemData Row(string id, string title, string description)
		{
			Form1.ItemData d = new Form1.ItemData();
			d.AuctionID = id;
			d.Title = title;
			d.Description = description;
			d.Resubmit = "0";
			return d;
		}

		// f21 with the user's own application ID (no trial at start) and three saved rows
		static void SavedF21()
		{
			TestHost.SetOwnAppId();
			TestHost.SaveSetting(s => { s.LoginData.Add("f21", "pass21"); s.SelectedLogin = 0; });
			TestHost.SaveList("f21", Row("a1", "時計", "<p>説明1</p>"), Row("a2", "万年筆", "<p>説明2</p>"), Row("a3", "鞄", "<p>説明3</p>"));
		}

		static TestHost Started()
		{
			SavedF21();
			TestHost h = new TestHost();
			h.Start();
			Assert.Empty(h.Errors);
			return h;
		}

		// The stand-in engine runs no script, so UserControl2's CheckJavascript call fails and it
		// raises JavascriptError (which closes the viewer). Here that answer is replaced by what IE
		// does with the viewer page: the script works and DocumentCompleted is raised.
		static void PageScriptWorks(UserControl2 uc)
		{
			TestHost.Set(uc, "JavascriptError", new UserControl2.JavascriptErrorDelegate(() =>
			{
				UserControl2.DocumentCompleteDelegate done = (UserControl2.DocumentCompleteDelegate)TestHost.Get(uc, "DocumentCompleted");
				if (done != null)
					done();
			}));
		}

		// A viewer on three pages, not shown, with the maker's viewer page
		static dlgViewer Viewer(TestHost h, params string[] docs)
		{
			dlgViewer v = new dlgViewer();
			for (int i = 0; i < docs.Length; i++)
				v.pgctrl.doclst.Add(new dlgViewer.DocData(i, "p" + i, docs[i]));
			UserControl2 uc = (UserControl2)TestHost.Get(v, "userControl21");
			uc.Source = ((Form1.HtmlSource)TestHost.Get(h.Form, "viewer")).source;
			PageScriptWorks(uc);
			return v;
		}

		[Fact]
		public void ConfigGivesHelpMenuVersionBoxAndAdList()
		{
			TestHost.Run(ConfigGivesHelpMenuVersionBoxAndAdList_Body);
		}

		static void ConfigGivesHelpMenuVersionBoxAndAdList_Body()
		{
			using (TestHost h = Started())
			{
				ToolStripDropDownItem help = (ToolStripDropDownItem)TestHost.Get(h.Form, "tdbHelp");
				Assert.Equal(new[] { "helpitem0:使い方", "helpitem1:よくある質問", "version:バージョン情報(&A)" },
					h.Ui(() => help.DropDownItems.Cast<ToolStripItem>().Select(i => i.Name + ":" + i.Text).ToArray()));
				IList hlpcol = (IList)TestHost.Get(h.Form, "hlpcol");
				Assert.Equal("http://www.vendor.example/dotnet/help/manual.html", TestHost.Get(hlpcol[0], "url"));
				Assert.Equal("http://www.vendor.example/dotnet/help/faq.html", TestHost.Get(hlpcol[1], "url"));

				string version = null, copyright = null;
				h.OnDialog = f =>
				{
					if (f is dlgVersion)
					{
						version = ((dlgVersion)f).Version;
						copyright = ((dlgVersion)f).Copyright;
					}
					f.DialogResult = DialogResult.Cancel;
				};
				h.Ui(() => TestHost.Call(h.Form, "tmiHelp_Click", help.DropDownItems["version"], EventArgs.Empty));
				Assert.Equal("Resale v.2.0.5", version);
				Assert.Equal("Copyright by Resale", copyright);

				object ads = TestHost.Get(h.Form, "adsctrl");
				Assert.Equal(60, TestHost.Get(ads, "interval"));
				Assert.Equal(3, TestHost.Get(ads, "times"));
				Assert.Equal(false, TestHost.Get(ads, "modal"));
				Assert.Equal(new[] { "http://www.vendor.example/dotnet/ads/ad1.html 300x250", "http://www.vendor.example/dotnet/ads/ad2.html 300x250" },
					((IList)TestHost.Get(ads, "contents")).Cast<Form1.HtmlSource>().Select(s => s.url + " " + s.width + "x" + s.height).ToArray());
				// the ad timer runs every interval minutes
				Timer tmr = (Timer)TestHost.Get(h.Form, "tmrAds");
				Assert.True(h.Ui(() => tmr.Enabled));
				Assert.Equal(60 * 60000, h.Ui(() => tmr.Interval));
			}
		}

		[Fact]
		public void AdsOpenTurnsRoundTheAdList()
		{
			TestHost.Run(AdsOpenTurnsRoundTheAdList_Body);
		}

		static void AdsOpenTurnsRoundTheAdList_Body()
		{
			using (TestHost h = Started())
			{
				StringWriter log = new StringWriter();
				h.Server.Log = log;
				object ads = TestHost.Get(h.Form, "adsctrl");
				int[] index = new int[3];
				string[] docs = new string[3];
				dlgAds[] dlgs = new dlgAds[3];
				for (int i = 0; i < 3; i++)
				{
					h.Ui(() => TestHost.Call(h.Form, "AdsOpen"));
					index[i] = (int)TestHost.Get(ads, "index");
					docs[i] = (string)TestHost.Get(ads, "doc");
					dlgs[i] = (dlgAds)TestHost.Get(ads, "dlg");
				}
				Assert.Equal(new[] { 0, 1, 0 }, index);
				Assert.Contains("ビューワで確認", docs[0]);
				Assert.Contains("コマンドラインで自動出品", docs[1]);
				Assert.Contains("ビューワで確認", docs[2]);
				// the part between the markers is cut out
				Assert.DoesNotContain("<!--BEGIN-->", docs[0]);
				Assert.DoesNotContain("広告ページ", docs[0]);
				// each new ad replaces the open one; the last is shown modeless at the ad's size
				Assert.True(dlgs[0].IsDisposed && dlgs[1].IsDisposed);
				Assert.True(h.Ui(() => dlgs[2].Visible && !dlgs[2].Modal));
				Assert.Equal(new Size(300, 250), h.Ui(() => dlgs[2].ClientSize));
				Assert.Equal(docs[2], dlgs[2].AdsDoc);

				// with one ad the index stays, and the open ad is kept without fetching it again
				((IList)TestHost.Get(ads, "contents")).RemoveAt(1);
				int fetched = Regex.Matches(log.ToString(), "GET http://www.vendor.example/dotnet/ads/ad1.html").Count;
				h.Ui(() => TestHost.Call(h.Form, "AdsOpen"));
				Assert.Equal(0, TestHost.Get(ads, "index"));
				Assert.Same(dlgs[2], TestHost.Get(ads, "dlg"));
				Assert.Equal(fetched, Regex.Matches(log.ToString(), "GET http://www.vendor.example/dotnet/ads/ad1.html").Count);

				// closing the ad tells the main form, which lets it go
				h.Ui(() => dlgs[2].Close());
				Assert.Null(TestHost.Get(ads, "dlg"));
			}
		}

		[Fact]
		public void AdTimerFlagsTheBusyWorkerAndStopsAfterItsTimes()
		{
			TestHost.Run(AdTimerFlagsTheBusyWorkerAndStopsAfterItsTimes_Body);
		}

		static void AdTimerFlagsTheBusyWorkerAndStopsAfterItsTimes_Body()
		{
			using (TestHost h = Started())
			{
				object ads = TestHost.Get(h.Form, "adsctrl");
				object closed = TestHost.Get(h.Form, "closeditem");
				object submit = TestHost.Get(h.Form, "submititem");
				Timer tmr = (Timer)TestHost.Get(h.Form, "tmrAds");
				TestHost.Set(ads, "times", 2);

				// an import is running: its worker is asked to open the ad, none opens now
				h.Ui(() =>
				{
					TestHost.Set(closed, "busy", true);
					TestHost.Call(h.Form, "tmrAds_Tick", tmr, EventArgs.Empty);
					TestHost.Set(closed, "busy", false);
				});
				Assert.Equal(Form1.InterruptType.Ads, TestHost.Get(closed, "interrupt"));
				Assert.Equal(Form1.InterruptType.NA, TestHost.Get(submit, "interrupt"));
				Assert.Null(TestHost.Get(ads, "dlg"));
				Assert.True(h.Ui(() => tmr.Enabled));

				// idle: the ad opens at once, and the second tick is the last
				h.Ui(() => TestHost.Call(h.Form, "tmrAds_Tick", tmr, EventArgs.Empty));
				Assert.IsType<dlgAds>(TestHost.Get(ads, "dlg"));
				Assert.False(h.Ui(() => tmr.Enabled));
				TestHost.Set(closed, "interrupt", Form1.InterruptType.NA);
			}
		}

		[Fact]
		public void ViewerPagesFollowRowOrderWrapAndEditedTextGoesBackOnOk()
		{
			TestHost.Run(ViewerPagesFollowRowOrderWrapAndEditedTextGoesBackOnOk_Body);
		}

		static void ViewerPagesFollowRowOrderWrapAndEditedTextGoesBackOnOk_Body()
		{
			using (TestHost h = Started())
			{
				DataGridView dgv = (DataGridView)TestHost.Get(h.Form, "dgvItem");
				int[] order = null;
				string[] seen = new string[4];
				string editorText = null;
				h.OnDialog = f =>
				{
					dlgViewer v = f as dlgViewer;
					if (v == null)
					{
						f.DialogResult = DialogResult.Cancel;
						return;
					}
					if (order != null)
						return;
					order = v.pgctrl.doclst.Select(d => d.index).ToArray();
					seen[0] = v.Text;
					TestHost.Call(v, "tbtBack_Click", null, EventArgs.Empty);
					seen[1] = v.pgctrl.index + " " + v.Text;
					TestHost.Call(v, "tbtForward_Click", null, EventArgs.Empty);
					seen[2] = v.pgctrl.index + " " + v.Text;

					// edit the first page in HTML input and apply it
					((ToolStripComboBox)TestHost.Get(v, "tcbInputMode")).SelectedIndex = 1;
					TestHost.Call(v, "tbtEdit_Click", null, EventArgs.Empty);
					dlgEditDescription ed = (dlgEditDescription)TestHost.Get(v, "editor");
					TextBox box = (TextBox)TestHost.Get(TestHost.Get(ed, "userControl11"), "textBox1");
					seen[3] = box.Text;
					box.Text = "<p>新しい説明</p>";
					((Button)TestHost.Get(ed, "btnApply")).PerformClick();
					// the Edit editor follows the page
					TestHost.Call(v, "tbtForward_Click", null, EventArgs.Empty);
					editorText = ed.EditText;
					ed.Close();
					v.DialogResult = DialogResult.OK;
				};
				h.Ui(() =>
				{
					dgv.ClearSelection();
					dgv["clmDescription", 2].Selected = true;
					dgv["clmDescription", 0].Selected = true;
					// the viewer page's script runs in IE, not in the stand-in engine, whose pages
					// end in the viewer's scripting message: the viewer's browsers get Mono's
					// engine-less one, which raises no DocumentCompleted
					Environment.SetEnvironmentVariable("MONO_BROWSER_ENGINE", null);
					try
					{
						TestHost.Call(h.Form, "tmiOpenViewer_Click", null, EventArgs.Empty);
					}
					finally
					{
						Environment.SetEnvironmentVariable("MONO_BROWSER_ENGINE", "webkit");
					}
				});
				Assert.Equal(new[] { 0, 2 }, order);
				Assert.Equal("時計 - ビューワ", seen[0]);
				Assert.Equal("1 鞄 - ビューワ", seen[1]);
				Assert.Equal("0 時計 - ビューワ", seen[2]);
				Assert.Equal("<p>\r\n説明1</p>\r\n", seen[3]);
				Assert.Equal("<p>説明3</p>", editorText);
				Assert.Equal(new[] { "<p>新しい説明</p>", "<p>説明2</p>", "<p>説明3</p>" },
					h.Ui(() => Enumerable.Range(0, 3).Select(i => (string)dgv["clmDescription", i].Value).ToArray()));
				Assert.Equal("modified", h.Ui(() => dgv["clmDescription", 0].Tag));
				Assert.Equal("<p>新しい説明</p>", h.Ui(() => ((Form1.ItemData)dgv.Rows[0].Tag).Description));
				Assert.True(h.Ui(() => h.Form.Visible));
			}
		}

		[Fact]
		public void FindAndReplaceInHtmlModeCountAsCommented()
		{
			TestHost.Run(FindAndReplaceInHtmlModeCountAsCommented_Body);
		}

		static void FindAndReplaceInHtmlModeCountAsCommented_Body()
		{
			using (TestHost h = Started())
			{
				h.Ui(() =>
				{
					dlgViewer v = Viewer(h, "<b>Apple</b> apple", "x", "APPLE pie");
					TestHost.Call(v, "tbtReplace_Click", null, EventArgs.Empty);
					object fd = TestHost.Get(v, "fdctrl");
					dlgReplaceDescription rep = (dlgReplaceDescription)TestHost.Get(v, "replace");

					// case-sensitive: the rejected "Apple" still counts, so "apple" is match 2
					v.replace_Find(dlgViewer.FindCtrl.FindMode.Find, true, "apple", "");
					Assert.Equal(2, TestHost.Get(fd, "Number"));

					// replace all goes once round every page and comes back to the first
					v.replace_Find(dlgViewer.FindCtrl.FindMode.ReplaceAll, false, "apple", "pear");
					Assert.Equal(new[] { "<b>pear</b> pear", "x", "pear pie" }, v.pgctrl.doclst.Select(d => d.doc).ToArray());
					Assert.Equal(0, v.pgctrl.index);

					// "a" -> "aa" on match 1 makes number 2, so the next match found is 3
					v.replace_Find(dlgViewer.FindCtrl.FindMode.Find, false, "a", "");
					Assert.Equal(1, TestHost.Get(fd, "Number"));
					v.replace_Find(dlgViewer.FindCtrl.FindMode.ReplaceAndFind, false, "a", "aa");
					Assert.Equal(3, TestHost.Get(fd, "Number"));
					Assert.Equal("<b>peaar</b> pear", v.pgctrl.doclst[0].doc);

					// nothing found on any page: told so, back on the first page, buttons usable
					v.replace_Find(dlgViewer.FindCtrl.FindMode.Find, false, "zzz", "");
					Assert.Contains(h.Seen, s => s.Contains("\"zzz\"が見つかりません。"));
					Assert.Equal(0, v.pgctrl.index);
					Assert.True(((Button)TestHost.Get(rep, "btnFind")).Enabled);

					// closing the replace dialog returns the view to the page
					rep.Close();
					Assert.Equal(UserControl2.ModeType.text, ((UserControl2)TestHost.Get(v, "userControl21")).Mode);
					v.Dispose();
				});
			}
		}

		[Fact]
		public void FooterEditorLeavesNoHandlerAttachedWhenItCloses()
		{
			TestHost.Run(FooterEditorLeavesNoHandlerAttachedWhenItCloses_Body);
		}

		static void FooterEditorLeavesNoHandlerAttachedWhenItCloses_Body()
		{
			using (TestHost h = Started())
			{
				h.Ui(() =>
				{
					dlgViewer v = Viewer(h, "<p>a</p>", "<p>b</p>");
					((ToolStripComboBox)TestHost.Get(v, "tcbInputMode")).SelectedIndex = 1;
					TestHost.Call(v, "tbtAddFooter_Click", null, EventArgs.Empty);
					dlgEditDescription ed = (dlgEditDescription)TestHost.Get(v, "editor");
					Assert.Equal("フッター", ed.Text);
					Assert.True(((Button)TestHost.Get(ed, "btnApplyAll")).Visible);
					Assert.False(((ToolStripButton)TestHost.Get(v, "tbtEdit")).Enabled);
					ed.Close();
					Assert.Null(TestHost.Get(v, "editor"));
					Assert.True(((ToolStripButton)TestHost.Get(v, "tbtEdit")).Enabled);
					foreach (string ev in new[] { "Apply", "ApplyAll", "NoticeResized", "NoticeClose" })
						Assert.True(TestHost.Get(ed, ev) == null, ev + " is still attached");
					v.Dispose();
				});
			}
		}

		[Fact]
		public void ModalEditorOkReturnsTheEditedText()
		{
			TestHost.Run(ModalEditorOkReturnsTheEditedText_Body);
		}

		static void ModalEditorOkReturnsTheEditedText_Body()
		{
			using (TestHost h = Started())
			{
				h.OnDialog = f =>
				{
					if (f is dlgEditDescription)
					{
						((TextBox)TestHost.Get(TestHost.Get(f, "userControl11"), "textBox1")).Text = "<p>新</p>";
						((Button)TestHost.Get(f, "btnOK")).PerformClick();
					}
					else
						f.DialogResult = DialogResult.Cancel;
				};
				DialogResult result = DialogResult.None;
				string text = h.Ui(() =>
				{
					dlgEditDescription ed = new dlgEditDescription(h.Form);
					ed.mode = UserControl1.ModeType.html;
					ed.size = dlgEditDescription.EditorSize.Middle;
					ed.EditText = "<p>旧</p>";
					result = ed.ShowDialog();
					return ed.EditText;
				});
				Assert.Equal(DialogResult.OK, result);
				Assert.Equal("<p>新</p>", text);
			}
		}

		[Fact]
		public void TrialThatServerCannotDecideFollowsLocalClockWithinLimit()
		{
			TestHost.Run(TrialThatServerCannotDecideFollowsLocalClockWithinLimit_Body);
		}

		static void TrialThatServerCannotDecideFollowsLocalClockWithinLimit_Body()
		{
			using (TestHost h = Started())
			{
				// answers in the trial server's place: ERROR0, it cannot decide
				h.Server.Route("trial.test.example", "/", req => StandIn.Response.Xml(
					"<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Expire><result>ERROR0</result></Expire>\n"));
				RegistryKey rk = Registry.LocalMachine.CreateSubKey("Software\\Resale\\Resale\\205");
				rk.SetValue("userid", "u1");
				string msg = null;
				h.OnDialog = f =>
				{
					if (f is dlgLeadWebpage)
						msg = ((dlgLeadWebpage)f).Msg;
					f.DialogResult = DialogResult.Cancel;
				};
				Func<DateTime, bool> check = started =>
				{
					rk.SetValue("expire", started.ToString());
					Expire xpr = new Expire(h.Form);
					xpr.Url = "http://trial.test.example/trial";
					return h.Ui(() => xpr.Check("205", 30, "http://www.vendor.example/"));
				};

				// 1 day 1.5 hours in: 28 days 22.5 hours left (less the seconds the check takes)
				Assert.True(check(DateTime.Now.AddDays(-1).AddHours(-1.5)));
				Assert.StartsWith("デフォルトアプリケーションIDの有効期限は、残り 28日22時間", msg);
				// a clock set back before the start is refused
				h.Seen.Clear();
				Assert.False(check(DateTime.Now.AddDays(1)));
				Assert.Contains(h.Seen, s => s.Contains("デフォルトアプリケーションIDの有効期限を過ぎています。"));
				// so is a trial past its limit
				h.Seen.Clear();
				Assert.False(check(DateTime.Now.AddDays(-31)));
				Assert.Contains(h.Seen, s => s.Contains("デフォルトアプリケーションIDの有効期限を過ぎています。"));
			}
		}
	}
}
