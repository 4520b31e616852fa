// Submitting listings, by hand and from the command line, through Form1 against
// the stand-in (its login and its listing form, stubs/StandIn/SubmitForm.cs): the required
// fields, the closing date and hour in fixed and move mode, the debug-mode error dialog
// (dlgErrorInfo), Stop, the upload of a local image, and the command line with its log file.
// The listing form and the preview are read by the program's GetFormElement through the embedded
// browser (the stand-in engine, stubs/mono-webkit); the stand-in records what is listed.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace Resale.Tests
{
	public class SubmitTests
	{
		const string FormUrl = "GET http://auctions.yahoo.co.jp/jp/show/submit?category=21601&cc=jp";

		// A listing that CheckItemData lets through.
		static Form1.ItemData Listing(string title)
		{
			Form1.ItemData d = new Form1.ItemData();
			d.Title = title;
			d.CategoryID = "21601";
			d.Initprice = "100";
			d.Quantity = "1";
			d.Duration = "3";
			d.Description = "説明";
			d.LocationCode = "13";
			d.ChargeForShipping = "buyer";
			d.ShipTime = "payment";
			d.Bank = "yes";
			d.Condition = "used";
			d.Allowed = "0";
			d.Resubmit = "0";
			return d;
		}

		// f21 (and m9) with its own application ID, short page time-out and retries, the submit
		// interval of the toolbar, and its saved list with every row checked.
		static void Prepare(int interval, Action<Form1.Setting> more, params Form1.ItemData[] rows)
		{
			TestHost.SetOwnAppId();
			Registry.CurrentUser.CreateSubKey("Software\\Resale\\Resale").SetValue("SubmitInterval", interval);
			TestHost.SaveSetting(s =>
			{
				s.LoginData.Add("f21", "pass21");
				s.LoginData.Add("m9", "pass9");
				s.SelectedLogin = 0;
				s.DoccmpTimeout = 1;
				s.Retry.maximum = 1;
				s.Retry.interval = 1;
				if (more != null)
					more(s);
			});
			using (FileStream fs = new FileStream(TestHost.Bin + "f21.dat", FileMode.Create))
			{
				BinaryFormatter brf = new BinaryFormatter();
				brf.Serialize(fs, (string)TestHost.Get(typeof(Form1), "dataver"));
				brf.Serialize(fs, rows.Length);
				foreach (Form1.ItemData d in rows)
				{
					brf.Serialize(fs, true);
					d.Serialize(fs, brf);
				}
			}
		}

		static TestHost Start(StringWriter log)
		{
			TestHost h = new TestHost();
			h.Server.Log = log;
			h.Start();
			Assert.Empty(h.Errors);
			return h;
		}

		static DataGridView Grid(TestHost h)
		{
			return (DataGridView)TestHost.Get(h.Form, "dgvItem");
		}

		static object Submit(TestHost h)
		{
			return TestHost.Get(h.Form, "submititem");
		}

		static object Mode(string name)
		{
			return Enum.Parse(typeof(Form1).GetNestedType("ClosingMode", BindingFlags.NonPublic), name);
		}

		static string LogPath()
		{
			return Path.Combine(Path.GetTempPath(), "resale-submit-" + Guid.NewGuid().ToString("N") + ".html");
		}

		static string ReadLog(string path)
		{
			string text = File.ReadAllText(path, Encoding.GetEncoding("Shift-Jis"));
			File.Delete(path);
			return text.Replace("\r", "");
		}

		// the one listing the stand-in recorded (SubmitForm's auctions.submitted)
		static NameValueCollection Listed(TestHost h)
		{
			return ((List<NameValueCollection>)h.Server.State["auctions.submitted"]).Single();
		}

		static int Count(string text, string part)
		{
			int n = 0;
			for (int i = text.IndexOf(part); i >= 0; i = text.IndexOf(part, i + 1))
				n++;
			return n;
		}

		[Fact]
		public void CompleteListingPassesAndEachMissingGroupIsNamed()
		{
			TestHost.Run(CompleteListingPassesAndEachMissingGroupIsNamed_Body);
		}

		static void CompleteListingPassesAndEachMissingGroupIsNamed_Body()
		{
			Prepare(0, null);
			using (TestHost h = Start(new StringWriter()))
			{
				Func<Action<Form1.ItemData>, string> check = change =>
				{
					Form1.ItemData d = Listing("本");
					change(d);
					return h.Ui(() => (string)TestHost.Call(h.Form, "CheckItemData", d));
				};
				Assert.Equal("", check(d => { }));
				// a buy-now price alone, or any one way of payment, is enough
				Assert.Equal("", check(d => { d.Initprice = ""; d.Bidorbuy = "500"; }));
				Assert.Equal("", check(d => { d.Bank = ""; d.CashOnDelivery = "yes"; }));

				Assert.Equal("カテゴリID", check(d => d.CategoryID = ""));
				Assert.Equal("タイトル", check(d => d.Title = ""));
				Assert.Equal("説明", check(d => d.Description = ""));
				Assert.Equal("価格", check(d => d.Initprice = ""));
				Assert.Equal("個数", check(d => d.Quantity = ""));
				Assert.Equal("期間", check(d => d.Duration = ""));
				Assert.Equal("商品発送元の地域", check(d => d.LocationCode = ""));
				Assert.Equal("送料負担", check(d => d.ChargeForShipping = ""));
				Assert.Equal("代金先払い、後払い", check(d => d.ShipTime = ""));
				Assert.Equal("決済方法", check(d => d.Bank = ""));
				Assert.Equal("商品の状態", check(d => d.Condition = ""));
				Assert.Equal("返品の可否", check(d => d.Allowed = ""));
			}
		}

		[Fact]
		public void RowsMissingAFieldOrOutOfRangeAreMarkedAndSkipped()
		{
			TestHost.Run(RowsMissingAFieldOrOutOfRangeAreMarkedAndSkipped_Body);
		}

		static void RowsMissingAFieldOrOutOfRangeAreMarkedAndSkipped_Body()
		{
			Form1.ItemData untitled = Listing("");
			Form1.ItemData tooLong = Listing("長すぎ");
			tooLong.Duration = "8";
			Prepare(0, s => s.CorrectClosing = false, untitled, tooLong, Listing("辞書"));
			using (TestHost h = Start(new StringWriter()))
			{
				object item = Activator.CreateInstance(typeof(Form1).GetNestedType("SubmitItem", BindingFlags.NonPublic).GetNestedType("RowData"));
				bool found = h.Ui(() =>
				{
					TestHost.Set(Submit(h), "closingmode", Mode("Fix"));
					((ToolStripComboBox)TestHost.Get(h.Form, "tcbClosingTime")).SelectedIndex = 20;
					return (bool)TestHost.Call(h.Form, "submititem_GetItemData", item);
				});

				Assert.True(found);
				Assert.Equal(2, (int)TestHost.Get(item, "RowIndex"));
				Form1.ItemData d = (Form1.ItemData)TestHost.Get(item, "data");
				Assert.Equal("辞書", d.Title);
				Assert.Equal("3", d.ClosingDate);
				Assert.Equal("20", d.ClosingTime);
				DataGridView g = Grid(h);
				Assert.Equal(new object[] { false, false, true }, h.Ui(() => g.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["clmCheck"].Value).ToArray()));
				Assert.Equal(new[] { "タイトル・未設定", "終了日時・範囲外", "" },
					h.Ui(() => g.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["clmTitle"].ErrorText).ToArray()));
			}
		}

		[Fact]
		public void ClosingInFixedAndMoveModeWithCorrectionOnAndOff()
		{
			TestHost.Run(ClosingInFixedAndMoveModeWithCorrectionOnAndOff_Body);
		}

		static void ClosingInFixedAndMoveModeWithCorrectionOnAndOff_Body()
		{
			Prepare(0, null);
			using (TestHost h = Start(new StringWriter()))
			{
				Form1.Setting setting = (Form1.Setting)TestHost.Get(h.Form, "setting");
				ToolStripComboBox hour = (ToolStripComboBox)TestHost.Get(h.Form, "tcbClosingTime");
				// mode, the hour chosen at the start (move mode), the hour now chosen, the duration;
				// answers SetClosing's result, ClosingDate, ClosingTime and the hour of the call
				Func<string, int, int, int, Tuple<bool, string, string, int>> closing = (mode, initend, end, duration) => h.Ui(() =>
				{
					TestHost.Set(Submit(h), "closingmode", Mode(mode));
					TestHost.Set(Submit(h), "initendhour", initend);
					hour.SelectedIndex = end;
					Form1.ItemData d = Listing("本");
					int now = DateTime.Now.Hour;
					bool ok = (bool)TestHost.Call(h.Form, "SetClosing", duration, d);
					return Tuple.Create(ok, d.ClosingDate, d.ClosingTime, now);
				});

				// fixed: the chosen hour and duration as they are, whatever the start hour was
				Assert.Equal(Tuple.Create(true, "3", "5"), Part(closing("Fix", 10, 5, 3)));
				// move: an hour moved back before the one chosen at the start adds a day
				Assert.Equal(Tuple.Create(true, "4", "9"), Part(closing("Move", 10, 9, 3)));
				Assert.Equal(Tuple.Create(true, "3", "11"), Part(closing("Move", 10, 11, 3)));
				// past 7 days: corrected to 7 days, 12 hours from now (at most hour 23), or refused
				setting.CorrectClosing = true;
				Tuple<bool, string, string, int> r = closing("Move", 10, 9, 7);
				Assert.Equal(Tuple.Create(true, "7", Math.Min(r.Item4 + 12, 23).ToString()), Part(r));
				setting.CorrectClosing = false;
				Assert.Equal(Tuple.Create(false, "", ""), Part(closing("Move", 10, 9, 7)));
				Assert.Equal(Tuple.Create(false, "", ""), Part(closing("Fix", 10, 9, 8)));
			}
		}

		static Tuple<bool, string, string> Part(Tuple<bool, string, string, int> r)
		{
			return Tuple.Create(r.Item1, r.Item2, r.Item3);
		}

		[Fact]
		public void MoveModeEndHourWrapsPastMidnight()
		{
			TestHost.Run(MoveModeEndHourWrapsPastMidnight_Body);
		}

		static void MoveModeEndHourWrapsPastMidnight_Body()
		{
			Prepare(0, null);
			using (TestHost h = Start(new StringWriter()))
			{
				ToolStripComboBox hour = (ToolStripComboBox)TestHost.Get(h.Form, "tcbClosingTime");
				int end = h.Ui(() =>
				{
					// started at the hour five after now's (the day before, so past midnight since),
					// with the end hour 3: moved with the clock, the end hour is 22 now
					TestHost.Set(Submit(h), "starthour", (DateTime.Now.Hour + 5) % 24);
					TestHost.Set(Submit(h), "initendhour", 3);
					hour.SelectedIndex = 3;
					TestHost.Call(h.Form, "tmrElapsed_Tick", null, EventArgs.Empty);
					return hour.SelectedIndex;
				});
				Assert.Equal(22, end);
			}
		}

		[Fact]
		public void FormPageWithUnclosedScriptOrButtonOutsideAFormIsAnswered()
		{
			TestHost.Run(FormPageWithUnclosedScriptOrButtonOutsideAFormIsAnswered_Body);
		}

		static void FormPageWithUnclosedScriptOrButtonOutsideAFormIsAnswered_Body()
		{
			Prepare(0, s => s.DoccmpTimeout = 30);
			using (TestHost h = Start(new StringWriter()))
			{
				// GetFEParam as the submit thread calls it, for the 確認画面へ button
				TestHost.Set(Submit(h), "manualEvent", new System.Threading.ManualResetEvent(false));
				Func<string, string> read = page =>
				{
					string answer = null;
					System.Threading.Thread t = new System.Threading.Thread(() => answer = (string)TestHost.Call(Submit(h), "GetFEParam", "確認画面へ", page));
					t.Start();
					Assert.True(t.Join(60000), "no answer for " + page + "\n" + string.Join("\n", h.Errors));
					return answer;
				};
				const string button = "<input type=\"submit\" value=\"確認画面へ\">";
				// a script that is never closed runs to the end of the page
				Assert.Equal("", read("<html><body><form>" + button + "</form><script>var a;</body></html>"));
				// a button outside any form is not found
				Assert.Equal("キーワードが見つかりません (確認画面へ)", read("<html><body>" + button + "</body></html>"));
			}
		}

		static void Xdotool(string args)
		{
			using (Process p = Process.Start(new ProcessStartInfo("xdotool", args) { UseShellExecute = false }))
				p.WaitForExit();
		}

		[Fact]
		public void CtrlShowsErrorDialogWhoseOkGoesOnAndOtherAnswerStops()
		{
			TestHost.Run(CtrlShowsErrorDialogWhoseOkGoesOnAndOtherAnswerStops_Body);
		}

		static void CtrlShowsErrorDialogWhoseOkGoesOnAndOtherAnswerStops_Body()
		{
			// the first in a category that is not a leaf, the second an unsold listing whose relist
			// link is another seller's: neither form has the 確認画面へ button
			Form1.ItemData branch = Listing("辞書");
			branch.CategoryID = "2084039759";
			Form1.ItemData unsold = Listing("図鑑");
			unsold.state = (int)Form1.ItemData.StateType.Unsold;
			unsold.ItemUrl = "http://auctions.yahoo.co.jp/jp/show/resubmit?aID=m200000001";
			Prepare(0, null, branch, unsold, Listing("地図"));
			StringWriter log = new StringWriter();
			using (TestHost h = Start(log))
			{
				var shown = new System.Collections.Generic.List<string[]>();
				h.OnDialog = f =>
				{
					dlgErrorInfo d = f as dlgErrorInfo;
					if (d != null)
					{
						shown.Add(new[] { d.Title, d.Header, d.Detail, d.Page });
						f.DialogResult = shown.Count == 1 ? DialogResult.OK : DialogResult.Cancel;
					}
					else
						f.DialogResult = DialogResult.Cancel;
				};
				Xdotool("keydown ctrl");
				try
				{
					h.Ui(() => TestHost.Call(h.Form, "tbtSubmit_Click", null, EventArgs.Empty));
				}
				finally
				{
					Xdotool("keyup ctrl");
				}
				Assert.True(h.WaitFor(() => !(bool)TestHost.Get(Submit(h), "busy"), 60), string.Join("\n", h.Seen));

				Assert.Empty(h.Errors);
				Assert.Equal(new[] { "辞書", "図鑑" }, shown.Select(s => s[0]).ToArray());
				Assert.Equal("商品・取得失敗", shown[0][1]);
				Assert.Equal("キーワードが見つかりません (確認画面へ)", shown[0][2]);
				// the pages it got, reached with the login
				Assert.Contains("このカテゴリには出品できません。", shown[0][3]);
				Assert.Contains("この商品は再出品できません。", shown[1][3]);
				Assert.Equal(1, Count(log.ToString(), "200 GET " + unsold.ItemUrl));
				Assert.Contains(h.Seen, s => s.EndsWith("停止しました。"));
				DataGridView g = Grid(h);
				Assert.Equal(new object[] { false, false, true }, h.Ui(() => g.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["clmCheck"].Value).ToArray()));
				Assert.Equal(new[] { "商品・取得失敗", "商品・取得失敗", "" },
					h.Ui(() => g.Rows.Cast<DataGridViewRow>().Select(r => r.Cells["clmTitle"].ErrorText).ToArray()));
			}
		}

		[Fact]
		public void FirstListingIsListedAndStopDuringTheIntervalKeepsTheNext()
		{
			TestHost.Run(FirstListingIsListedAndStopDuringTheIntervalKeepsTheNext_Body);
		}

		static void FirstListingIsListedAndStopDuringTheIntervalKeepsTheNext_Body()
		{
			Prepare(300, null, Listing("辞書"), Listing("図鑑"));
			StringWriter log = new StringWriter();
			using (TestHost h = Start(log))
			{
				DataGridView g = Grid(h);
				h.Ui(() => TestHost.Call(h.Form, "tbtSubmit_Click", null, EventArgs.Empty));
				// the first listing goes through the form, the preview and the submit, and its row
				// leaves the grid; then the 300 s interval runs
				Assert.True(h.WaitFor(() => g.Rows.Count == 1, 30), string.Join("\n", h.Seen));
				NameValueCollection listed = Listed(h);
				Assert.Equal(new[] { "f21", "辞書", "21601", "100", "3", "13" },
					new[] { listed["YahooID"], listed["Title"], listed["category"], listed["StartPrice"], listed["Duration"], listed["loc_cd"] });
				Assert.True(h.Ui(() => (bool)TestHost.Get(Submit(h), "busy")));
				h.Ui(() => TestHost.Call(h.Form, "tbtStop_Click", null, EventArgs.Empty));
				Assert.True(h.WaitFor(() => !(bool)TestHost.Get(Submit(h), "busy"), 30), string.Join("\n", h.Seen));

				Assert.Empty(h.Errors);
				Assert.Contains(h.Seen, s => s.EndsWith("停止しました。"));
				Assert.DoesNotContain(h.Seen, s => s.StartsWith("dlgErrorInfo"));
				Assert.Equal(1, Count(log.ToString(), FormUrl));
				Assert.Equal("図鑑", h.Ui(() => g.Rows[0].Cells["clmTitle"].Value));
				Assert.Equal(true, h.Ui(() => g.Rows[0].Cells["clmCheck"].Value));
				Assert.Equal("", h.Ui(() => g.Rows[0].Cells["clmTitle"].ErrorText));
			}
		}

		[Fact]
		public void NewListingUploadsItsLocalImage()
		{
			TestHost.Run(NewListingUploadsItsLocalImage_Body);
		}

		static void NewListingUploadsItsLocalImage_Body()
		{
			// as Import and 新規 leave it: the image downloaded into the ID's folder, as a file URI
			string local = TestHost.Bin + "f21/x100000004-1.jpg";
			Form1.ItemData d = Listing("ゲームソフト");
			d.Image1.path = new Uri(local).AbsoluteUri;
			Prepare(0, null, d);
			using (TestHost h = Start(new StringWriter()))
			{
				Directory.CreateDirectory(TestHost.Bin + "f21");
				File.Copy(Path.Combine(h.DataDir, "auctions", "f21", "images", "x100000004-1.jpg"), local, true);
				DataGridView g = Grid(h);
				h.Ui(() => TestHost.Call(h.Form, "tbtSubmit_Click", null, EventArgs.Empty));
				Assert.True(h.WaitFor(() => g.Rows.Count == 0, 30), string.Join("\n", h.Seen));
				NameValueCollection listed = Listed(h);
				Assert.Equal("80x60", listed["ImageWidth1"] + "x" + listed["ImageHeight1"]);
				Assert.Equal(File.ReadAllBytes(local), new System.Net.WebClient().DownloadData(listed["ImageFullPath1"]));
			}
		}

		[Fact]
		public void CommandLineEntriesWithBadModeOrHourAreLoggedAndSkipped()
		{
			TestHost.Run(CommandLineEntriesWithBadModeOrHourAreLoggedAndSkipped_Body, "f21=x21& m9=F24", "test");
		}

		static void CommandLineEntriesWithBadModeOrHourAreLoggedAndSkipped_Body()
		{
			string path = LogPath();
			Prepare(0, s => s.LogFile = path, Listing("辞書"));
			StringWriter log = new StringWriter();
			using (TestHost h = Start(log))
			{
				Assert.True(h.WaitClosed(), string.Join("\n", h.Seen));
				Assert.Empty(h.Errors);
				Assert.Empty(h.Seen);
				// neither entry logged in or fetched anything
				Assert.DoesNotContain("login.yahoo.co.jp", log.ToString());
				Assert.DoesNotContain("auctions.yahoo.co.jp", log.ToString());
				string text = ReadLog(path);
				Assert.Contains("f21\n</font></th>", text);
				Assert.Contains("テストモード<br>終了日時方式の指定に誤りがあります。", text);
				Assert.Contains("m9\n</font></th>", text);
				Assert.Contains("テストモード<br>終了時間の指定に誤りがあります。", text);
				Assert.DoesNotContain("正常に出品されました。", text);
			}
		}

		[Fact]
		public void CommandLineRunLogsUnknownIdAndListsForTheGoodOne()
		{
			TestHost.Run(CommandLineRunLogsUnknownIdAndListsForTheGoodOne_Body, "nobody=f5&f21=M7");
		}

		static void CommandLineRunLogsUnknownIdAndListsForTheGoodOne_Body()
		{
			string path = LogPath();
			Prepare(0, s => { s.LogFile = path; s.SelectedLogin = 1; }, Listing("辞書"));
			StringWriter log = new StringWriter();
			using (TestHost h = new TestHost())
			{
				h.Server.Log = log;
				int mode = -1, hour = -1;
				h.Start();
				// f21's settings from its entry, while its listing is under way
				if (h.WaitFor(() => h.Form.IsDisposed || (bool)TestHost.Get(Submit(h), "busy"), 30) && h.UiThread.IsAlive)
				{
					mode = h.Ui(() => ((ToolStripComboBox)TestHost.Get(h.Form, "tcbClosingMode")).SelectedIndex);
					hour = h.Ui(() => ((ToolStripComboBox)TestHost.Get(h.Form, "tcbClosingTime")).SelectedIndex);
				}
				Assert.True(h.WaitClosed(), string.Join("\n", h.Seen));

				Assert.Empty(h.Errors);
				Assert.Empty(h.Seen);
				Assert.Equal(1, mode);
				Assert.Equal(7, hour);
				Assert.Contains("POST https://login.yahoo.co.jp/config/login", log.ToString());
				Assert.Contains("200 " + FormUrl, log.ToString());
				string text = ReadLog(path);
				int nobody = text.IndexOf("nobody\n</font></th>"), f21 = text.IndexOf("f21\n</font></th>");
				Assert.True(nobody >= 0 && f21 > nobody, text);
				Assert.Contains("登録されている Yahoo JAPAN ID の中に一致するものがありませんでした。", text.Substring(nobody, f21 - nobody));
				Assert.Contains("正常に出品されました。", text.Substring(f21));
				Assert.Equal("辞書", Listed(h)["Title"]);
			}
		}
	}
}
