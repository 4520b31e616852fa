// Closed listings: import of sold and not-sold listings, change of state
// (images saved locally, closed listing deleted), copy, and the deletion of unused images, all
// through Form1 against the stand-in's Auctions module (data/auctions/f21).
// The status page reaches the program's SetItemUrl, and the property page's options its GetOption,
// through the embedded browser (the stand-in engine, stubs/mono-webkit).
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Resale.Tests
{
	/// <summary>
	/// Each test hands a static _Body method to TestHost.Run. Prepare saves the settings and the
	/// list before the form starts, so the started form finds them. Each grid row carries its
	/// Form1.ItemData in Tag, which the helpers below read back.
	/// </summary>
	public class ImportTests
	{
		const string Img = "http://auctions.c.yimg.jp/images.auctions.yahoo.co.jp/image/f21/";

		/// <summary>
		/// Local copies of f21's images are expected in this folder beside the test binaries.
		/// Prepare and ExitDeletesOnlyUnusedImages delete it first, so a file left by an earlier
		/// test can't satisfy an assertion.
		/// </summary>
		static string ImageDir
		{
			get { return Path.Combine(TestHost.Bin, "f21"); }
		}

		// Saved settings of f21 (no wait between Web API calls) and its saved list.
		static void Prepare(Action<Form1.Setting> more, params Form1.ItemData[] rows)
		{
			if (Directory.Exists(ImageDir))
				Directory.Delete(ImageDir, true);
			TestHost.SetOwnAppId();
			TestHost.SaveSetting(s =>
			{
				s.LoginData.Add("f21", "pass21");
				s.SelectedLogin = 0;
				s.WaitYDNApi = 0;
				// more runs last, so a test's own settings override the ones set above; null adds
				// nothing.
				if (more != null)
					more(s);
			});
			// With no rows, f21's saved list is empty and the grid starts empty.
			TestHost.SaveList("f21", rows);
		}

		static Form1.ItemData Row(int state, string id, string title, params string[] images)
		{
			Form1.ItemData d = new Form1.ItemData();
			d.state = state;
			d.AuctionID = id;
			d.Title = title;
			d.Resubmit = "0";
			// The three slots are taken in order, so images[0], [1] and [2] go to Image1, Image2
			// and Image3. A fourth image would run past the array and throw
			// IndexOutOfRangeException.
			Form1.ItemData.ImageData[] slots = { d.Image1, d.Image2, d.Image3 };
			for (int i = 0; i < images.Length; i++)
				slots[i].path = images[i];
			return d;
		}

		// Starts the form, waits for the property page's options (GetOption) and gets f21's
		// session handle (AutoAccept).
		static TestHost StartWithToken()
		{
			TestHost h = new TestHost();
			h.Start();
			Assert.Empty(h.Errors);
			// optmems holds one option list per Form1.OptionType. A non-empty Size list shows that
			// the property page's options have been read.
			NameValueCollection[] opt = (NameValueCollection[])TestHost.Get(h.Form, "optmems");
			Assert.True(h.WaitFor(() => opt[(int)Form1.OptionType.Size].Count > 0, 30));
			// The test goes on only if the session handle was reported as obtained.
			Assert.EndsWith("を取得しました。", h.GetSessionHandle());
			return h;
		}

		static DataGridView Grid(TestHost h)
		{
			return (DataGridView)TestHost.Get(h.Form, "dgvItem");
		}

		static Form1.ItemData Data(TestHost h, string auctionId)
		{
			// Single throws when no row, or more than one row, has the ID. So each lookup also
			// checks that the listing appears exactly once.
			return h.Ui(() => Grid(h).Rows.Cast<DataGridViewRow>().Select(r => (Form1.ItemData)r.Tag).Single(d => d.AuctionID == auctionId));
		}

		static bool Busy(TestHost h, string worker)
		{
			// Reads the private busy flag of one of the form's workers by field name (closeditem,
			// changestate, copyitem, imageobj). The tests poll it to learn when a job has ended.
			return (bool)TestHost.Get(TestHost.Get(h.Form, worker), "busy");
		}

		// Runs tbtImport (combo index 0 = sold, 1 = not sold) and waits for it to end.
		internal static void Import(TestHost h, int kind)
		{
			// The combo is set on the UI thread before the handler runs, so the import runs for
			// the chosen kind.
			h.Ui(() => ((ToolStripComboBox)TestHost.Get(h.Form, "tcbClosedItem")).SelectedIndex = kind);
			h.Ui(() => TestHost.Call(h.Form, "tbtImport_Click", null, EventArgs.Empty));
			// On timeout the message lists every status line seen, to show where the import
			// stopped.
			Assert.True(h.WaitFor(() => !Busy(h, "closeditem"), 30), string.Join("\n", h.Seen));
		}

		[Fact]
		public void ImportOfSoldAndNotSoldFillsRows()
		{
			TestHost.Run(ImportOfSoldAndNotSoldFillsRows_Body);
		}

		static void ImportOfSoldAndNotSoldFillsRows_Body()
		{
			// DefaultResubmit 2 is checked below as the Resubmit of an imported row.
			Prepare(s => s.DefaultResubmit = 2);
			using (TestHost h = StartWithToken())
			{
				Import(h, 0);
				Assert.Contains(h.Seen, s => s.EndsWith("完了しました。"));
				// The first import brings in only f21's two sold listings.
				Assert.Equal(2, h.Ui(() => Grid(h).Rows.Count));

				Form1.ItemData a = Data(h, "x100000001");
				// state 2 marks an imported closed listing; the state-change tests below use 0 for
				// new and 1 for a template.
				Assert.Equal(2, a.state);
				Assert.Equal("ノートパソコン Windows 15インチ 中古", a.Title);
				Assert.Equal("2084039760", a.CategoryID);
				Assert.Equal(new[] { "15000", "30000", "18000" }, new[] { a.Initprice, a.Bidorbuy, a.Reserved });
				// 4 days 1.5 hours
				Assert.Equal("4", a.Duration);
				// This is the DefaultResubmit of 2 set in Prepare; the Row helper's "0" plays no
				// part because this row was imported.
				Assert.Equal("2", a.Resubmit);
				Assert.Equal(new[] { "13", "渋谷区" }, new[] { a.LocationCode, a.City });
				// ～100cm and ～5kg are the third options of itemsize and itemweight
				Assert.Equal(new[] { "3", "3" }, new[] { a.Size, a.Weight });
				Assert.Equal(new[] { "buyer", "payment", "yes", "1", "yes" }, new[] { a.ChargeForShipping, a.ShipTime, a.YBankIcon, a.EasyPaymentIcon, a.Bank });
				// Only the first three bank slots are compared, and the third is empty, so exactly
				// two banks were read.
				Assert.Equal(new[] { "ジャパンネット銀行", "ゆうちょ銀行", "" }, a.BankMethod.Take(3).ToArray());
				Assert.Equal(new[] { "used", "動作確認済み", "0", "ノークレームでお願いします" }, new[] { a.Condition, a.ConditionComment, a.Allowed, a.AllowedComment });
				Assert.Equal(new[] { "0", "yes", "", "2" }, new[] { a.IsBidderRestrictions, a.IsAutomaticExtension, a.IsEarlyClosing, a.BlindBusiness });
				Assert.Equal(new[] { "ゆうパック", "1200", "宅急便", "1500" }, new[] { a.ShippingMethod[0].Name, a.ShippingMethod[0].SinglePrice, a.ShippingMethod[1].Name, a.ShippingMethod[1].SinglePrice });
				Assert.Equal(Img + "x100000001-2.jpg", a.Image2.path);
				// the relist link of the status page (SetItemUrl)
				Assert.Equal("http://auctions.yahoo.co.jp/jp/show/resubmit?aID=x100000001", a.ItemUrl);
				// The grid shows text built from the row: size and weight labels instead of their
				// option numbers, and the start price followed by 円.
				Assert.Equal("サイズ：～100cm 重量：～5kg", h.Ui(() => (string)Grid(h).Rows.Cast<DataGridViewRow>().First(r => r.Tag == a).Cells["clmBaggageInfo"].Value));
				Assert.Equal("15000 円", h.Ui(() => (string)Grid(h).Rows.Cast<DataGridViewRow>().First(r => r.Tag == a).Cells["clmInitprice"].Value));
				// exactly 2 days stays 2
				Assert.Equal(new[] { "2", "yes" }, new[] { Data(h, "x100000002").Duration, Data(h, "x100000002").IsEarlyClosing });

				// The not-sold import adds to the rows already there: 2 sold plus 3 not sold gives
				// 5, and the count label follows.
				Import(h, 1);
				Assert.Equal(5, h.Ui(() => Grid(h).Rows.Count));
				Assert.Equal("5", h.Ui(() => ((Label)TestHost.Get(h.Form, "lblItemCount")).Text));
				Assert.Equal("http://auctions.yahoo.co.jp/jp/show/resubmit?aID=x100000005", Data(h, "x100000005").ItemUrl);
				// 4 days 1.5 hours gives 4, exactly 2 days gives 2, and 2 days 13 hours gives 3.
				// So Duration is the nearest whole day: 2 + 13/24 ≈ 2.54 becomes 3.
				Form1.ItemData b = Data(h, "x100000003");
				// 2 days 13 hours
				Assert.Equal(new[] { "500", "", "3", "close", "seller", "yes", "現金手渡し" }, new[] { b.Initprice, b.Bidorbuy, b.Duration, b.ShipTime, b.ChargeForShipping, b.CashOnDelivery, b.OtherMethod[0] });
				// Option number 1 is the first entry of each list, just as 3 above is the third.
				Assert.Equal(new[] { "1", "1", "1" }, new[] { b.Size, b.Weight, b.Allowed });
				Form1.ItemData c = Data(h, "x100000004");
				// an offer listing loses its start price; はこBOON becomes YpkOK and frees its slot
				Assert.Equal(new[] { "true", "", "5000", "1", "ゆうパック", "1" }, new[] { c.IsOffer, c.Initprice, c.Bidorbuy, c.YpkOK, c.ShippingMethod[0].Name, c.EscrowIcon });
				Assert.Equal(Img + "x100000004-3.jpg", c.Image3.path);
				Assert.Empty(h.Errors);
			}
		}

		[Fact]
		public void ImportDoesNotAddListingAlreadyInGrid()
		{
			TestHost.Run(ImportDoesNotAddListingAlreadyInGrid_Body);
		}

		static void ImportDoesNotAddListingAlreadyInGrid_Body()
		{
			// The saved row has the same AuctionID as a sold listing but another title and state
			// 0. Afterwards the IDs keep their order and the title is the saved one, so the import
			// skipped the listing it already had.
			Prepare(null, Row(0, "x100000001", "編集済みのノートパソコン"));
			using (TestHost h = StartWithToken())
			{
				Import(h, 0);
				string[] ids = h.Ui(() => Grid(h).Rows.Cast<DataGridViewRow>().Select(r => ((Form1.ItemData)r.Tag).AuctionID).ToArray());
				Assert.Equal(new[] { "x100000001", "x100000002" }, ids);
				Assert.Equal("編集済みのノートパソコン", Data(h, "x100000001").Title);
			}
		}

		[Fact]
		public void ImportServerErrorIsRetriedThenReported()
		{
			TestHost.Run(ImportServerErrorIsRetriedThenReported_Body);
		}

		static void ImportServerErrorIsRetriedThenReported_Body()
		{
			// Retry.maximum 2 with interval 0 makes the retries follow at once, so all three
			// requests fit inside the 30 wait.
			Prepare(s => { s.Retry.maximum = 2; s.Retry.interval = 0; });
			using (TestHost h = StartWithToken())
			{
				// a listing without its details: the stand-in answers 500 for the whole list
				File.Delete(Path.Combine(h.DataDir, "auctions", "f21", "items", "x100000002.xml"));
				// The log is attached only after the form has started, so it records only the
				// import's requests.
				StringWriter log = new StringWriter();
				h.Server.Log = log;
				h.Ui(() => ((ToolStripComboBox)TestHost.Get(h.Form, "tcbClosedItem")).SelectedIndex = 0);
				// This repeats Import inline so that a timeout message can show the server log
				// instead of the status lines.
				h.Ui(() => TestHost.Call(h.Form, "tbtImport_Click", null, EventArgs.Empty));

				Assert.True(h.WaitFor(() => !Busy(h, "closeditem"), 30), "still retrying: " + log);
				// Only lines for the list endpoint count. Each log line starts with the status and
				// method, as the next assertion checks.
				string[] calls = log.ToString().Split('\n').Where(l => l.Contains("/V1/myCloseList")).ToArray();
				// the first request and two retries, all of page 1
				Assert.Equal(3, calls.Length);
				Assert.All(calls, l => Assert.StartsWith("500 GET", l));
				Assert.Contains(h.Seen, s => s.Contains("500"));
				// The failed import adds no rows and enables the import button again, so the form
				// stays usable.
				Assert.Equal(0, h.Ui(() => Grid(h).Rows.Count));
				Assert.True(h.Ui(() => ((ToolStripButton)TestHost.Get(h.Form, "tbtImport")).Enabled));
			}
		}

		[Fact]
		public void ListingWithoutDetailsIsSkippedAndErrorInPlaceOfTheListEndsTheImport()
		{
			TestHost.Run(ListingWithoutDetailsIsSkippedAndErrorInPlaceOfTheListEndsTheImport_Body);
		}

		static void ListingWithoutDetailsIsSkippedAndErrorInPlaceOfTheListEndsTheImport_Body()
		{
			// With Retry.maximum 0 a refused request is not repeated; the previous test shows
			// maximum 2 giving three calls.
			Prepare(s => { s.Retry.maximum = 0; s.Retry.interval = 0; });
			// an application ID that Yahoo does not know: the details of every listing are refused
			TestHost.SetOwnAppId("unknown-app");
			using (TestHost h = StartWithToken())
			{
				Import(h, 0);
				// The import still completes, with no rows: a listing whose details are refused is
				// skipped rather than ending the run.
				Assert.Contains(h.Seen, s => s.EndsWith("完了しました。"));
				Assert.Equal(0, h.Ui(() => Grid(h).Rows.Count));

				// From here on the list request answers with an XML Error body. Its message must
				// appear among the status lines.
				h.Server.Route("auctions.yahooapis.jp", "/AuctionWebService/V1/myCloseList", req => StandIn.Response.Xml("<Error><Message>メンテナンス中です。</Message></Error>"));
				Import(h, 0);
				Assert.Contains(h.Seen, s => s.Contains("メンテナンス中です。"));
			}
		}

		[Fact]
		public void ChangeToNewSavesImagesAndDeletesClosedListing()
		{
			TestHost.Run(ChangeToNewSavesImagesAndDeletesClosedListing_Body);
		}

		static void ChangeToNewSavesImagesAndDeletesClosedListing_Body()
		{
			// DelCloseOnChangeNew asks for the closed listing to be deleted from the seller's list
			// when it becomes new. The template row (state 1, no ID) is there to show that
			// templates are not counted.
			Prepare(s => s.DelCloseOnChangeNew = true,
				Row(2, "x100000004", "ゲームソフト 3本セット", Img + "x100000004-1.jpg", Img + "x100000004-2.jpg"),
				Row(1, "", "テンプレート"));
			using (TestHost h = StartWithToken())
			{
				// The selection decides which rows the state change acts on; only row 0, the
				// closed listing, is selected.
				h.Ui(() => { Grid(h).ClearSelection(); Grid(h).Rows[0].Selected = true; });
				h.Ui(() => TestHost.Call(h.Form, "tmiNewState_Click", null, EventArgs.Empty));
				Assert.True(h.WaitFor(() => !Busy(h, "changestate"), 30), string.Join("\n", h.Seen));

				Form1.ItemData d = Data(h, "x100000004");
				Assert.Equal(0, d.state);
				// An empty ErrorText on the title cell means no deletion failure was marked;
				// FailedDeletionMarksRowAndKeepsState shows the failing case.
				Assert.Equal("", h.Ui(() => Grid(h).Rows[0].Cells["clmTitle"].ErrorText));
				string local = new Uri(d.Image2.path).LocalPath;
				Assert.Equal(Path.Combine(ImageDir, "x100000004-2.jpg"), local);
				Assert.Equal(File.ReadAllBytes(Path.Combine(h.DataDir, "auctions", "f21", "images", "x100000004-2.jpg")), File.ReadAllBytes(local));
				Assert.True(new Uri(d.Image1.path).IsFile);
				// the closed listing is gone from the seller's list
				Assert.Contains("f21/x100000004", (System.Collections.Generic.HashSet<string>)h.Server.State["auctions.deleted"]);
				// the template is not counted
				Assert.Equal("1", h.Ui(() => ((Label)TestHost.Get(h.Form, "lblItemCount")).Text));
			}
		}

		[Fact]
		public void FailedDeletionMarksRowAndKeepsState()
		{
			TestHost.Run(FailedDeletionMarksRowAndKeepsState_Body);
		}

		static void FailedDeletionMarksRowAndKeepsState_Body()
		{
			// x100000009 is not one of f21's listings used in the other tests, and deleting it is
			// expected to fail when the row becomes a template.
			Prepare(s => s.DelCloseOnChangeTemplate = true,
				Row(2, "x100000009", "すでに削除された終了分", Img + "x100000003-1.jpg"));
			using (TestHost h = StartWithToken())
			{
				h.Ui(() => { Grid(h).ClearSelection(); Grid(h).Rows[0].Selected = true; });
				h.Ui(() => TestHost.Call(h.Form, "tmiTemplateState_Click", null, EventArgs.Empty));
				Assert.True(h.WaitFor(() => !Busy(h, "changestate"), 30), string.Join("\n", h.Seen));

				// On failure the title cell shows the error text, the state stays 2 and the image
				// keeps its remote address, so none of the change is applied.
				Assert.Equal("商品削除失敗", h.Ui(() => Grid(h).Rows[0].Cells["clmTitle"].ErrorText));
				Form1.ItemData d = Data(h, "x100000009");
				Assert.Equal(2, d.state);
				Assert.Equal(Img + "x100000003-1.jpg", d.Image1.path);
			}
		}

		[Fact]
		public void CopyAddsCopiesWithPrefix()
		{
			TestHost.Run(CopyAddsCopiesWithPrefix_Body);
		}

		static void CopyAddsCopiesWithPrefix_Body()
		{
			// An Initprice set on the source shows that the copies keep fields other than the
			// title.
			Form1.ItemData src = Row(2, "x100000003", "ワイヤレスマウス", Img + "x100000003-1.jpg");
			src.Initprice = "500";
			Prepare(null, src);
			using (TestHost h = StartWithToken())
			{
				h.Ui(() =>
				{
					// tudCopyCount is set by property name through TestHost.Set. Value takes a
					// decimal (2m), here the number of copies to make.
					TestHost.Set(TestHost.Get(h.Form, "tudCopyCount"), "Value", 2m);
					((ToolStripTextBox)TestHost.Get(h.Form, "ttxCopyPrefix")).Text = "【再】";
					Grid(h).ClearSelection();
					Grid(h).Rows[0].Selected = true;
				});
				h.Ui(() => TestHost.Call(h.Form, "tsbCopy_ButtonClick", null, EventArgs.Empty));
				Assert.True(h.WaitFor(() => !Busy(h, "copyitem"), 30), string.Join("\n", h.Seen));

				Form1.ItemData[] rows = h.Ui(() => Grid(h).Rows.Cast<DataGridViewRow>().Select(r => (Form1.ItemData)r.Tag).ToArray());
				Assert.Equal(3, rows.Length);
				// The source row keeps its remote image. The two copies both point at one local
				// file, which the next lines check.
				Assert.Equal(Img + "x100000003-1.jpg", rows[0].Image1.path);
				foreach (Form1.ItemData c in rows.Skip(1))
				{
					Assert.Equal("【再】ワイヤレスマウス", c.Title);
					Assert.Equal(0, c.state);
					Assert.Equal("", c.AuctionID);
					Assert.Equal("500", c.Initprice);
					Assert.Equal(Path.Combine(ImageDir, "x100000003-1.jpg"), new Uri(c.Image1.path).LocalPath);
				}
				Assert.True(File.Exists(Path.Combine(ImageDir, "x100000003-1.jpg")));
				Assert.Equal("3", h.Ui(() => ((Label)TestHost.Get(h.Form, "lblItemCount")).Text));
			}
		}

		[Fact]
		public void ExitDeletesOnlyUnusedImages()
		{
			TestHost.Run(ExitDeletesOnlyUnusedImages_Body);
		}

		static void ExitDeletesOnlyUnusedImages_Body()
		{
			// This test fills ImageDir itself: the saved row refers to used.jpg by its file URI,
			// and nothing refers to unused.jpg.
			if (Directory.Exists(ImageDir))
				Directory.Delete(ImageDir, true);
			Directory.CreateDirectory(ImageDir);
			string used = Path.Combine(ImageDir, "used.jpg");
			string unused = Path.Combine(ImageDir, "unused.jpg");
			File.WriteAllText(used, "1");
			File.WriteAllText(unused, "2");
			TestHost.SetOwnAppId();
			TestHost.SaveSetting(s => { s.LoginData.Add("f21", "pass21"); s.SelectedLogin = 0; s.DelDisuseImage = true; });
			TestHost.SaveList("f21", Row(0, "", "新規", new Uri(used).AbsoluteUri));
			// The host is started and disposed with no other action; with DelDisuseImage set, the
			// checks after the using block expect only the unreferenced file to be gone.
			using (TestHost h = new TestHost())
			{
				h.Start();
				Assert.Empty(h.Errors);
			}
			Assert.True(File.Exists(used));
			Assert.False(File.Exists(unused));
			Directory.Delete(ImageDir, true);
		}

		[Fact]
		public void ImageMenuShowsReordersDeletesAndComments()
		{
			TestHost.Run(ImageMenuShowsReordersDeletesAndComments_Body);
		}

		static void ImageMenuShowsReordersDeletesAndComments_Body()
		{
			// A unique temp folder holds three real 80×60 PNGs that can be loaded and shown. Their
			// file URIs become the row's three image paths.
			string dir = Path.Combine(Path.GetTempPath(), "resale-images-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			string[] uri = new string[3];
			for (int i = 0; i < 3; i++)
			{
				string path = Path.Combine(dir, "p" + i.ToString() + ".png");
				using (System.Drawing.Bitmap b = new System.Drawing.Bitmap(80, 60))
					b.Save(path, System.Drawing.Imaging.ImageFormat.Png);
				uri[i] = new Uri(path).AbsoluteUri;
			}
			Form1.ItemData d = Row(0, "", "画像", uri);
			d.Image2.comment = "二";
			Prepare(null, d, Row(2, "x100000003", "終了分", Img + "x100000003-1.jpg"));
			using (TestHost h = new TestHost())
			{
				h.Start();
				Form1 f = h.Form;
				// d is replaced by the row's Tag, which is the object the menu actions below
				// change.
				d = h.Ui(() => (Form1.ItemData)Grid(h).Rows[0].Tag);
				Func<string, ToolStripItem> item = n => (ToolStripItem)TestHost.Get(f, n);
				// opens the image menu on one cell, as dgvItem_MouseClick does
				Action<string, int> open = (col, row) => h.Ui(() =>
				{
					// The column is made visible and only one cell is selected before PresetImage
					// sets up the menu. cmsImage.Tag then gets the (column index, row) point of
					// that cell.
					DataGridView g = Grid(h);
					g.Columns[col].Visible = true;
					g.ClearSelection();
					g[col, row].Selected = true;
					TestHost.Call(f, "PresetImage", col);
					TestHost.Set(TestHost.Get(f, "cmsImage"), "Tag", new System.Drawing.Point(g.Columns[col].Index, row));
				});

				open("clmImage1", 1);
				// the images of an unsold listing are only shown
				Assert.Equal(new[] { true, false, false }, h.Ui(() => new[] { item("tmiDispImage").Enabled, item("tmiReferImage").Enabled, item("tmiDeleteImage").Enabled }));

				open("clmImage1", 0);
				// On the new listing, choosing a file for slot 1 and moving slot 1 to slot 1 are
				// both disabled, while moving it to slot 3 is enabled.
				Assert.Equal(new[] { true, false, true }, h.Ui(() => new[] { item("tmiReferImage").Enabled, item("tmiReorderImage1").Enabled, item("tmiReorderImage3").Enabled }));
				h.Ui(() => TestHost.Call(f, "tmiDispImage_Click", null, EventArgs.Empty));
				Assert.True(h.WaitFor(() => !Busy(h, "imageobj"), 30));
				// The cell's picture is 128 wide, not the 80 of the source file.
				Assert.Equal(128, h.Ui(() => ((System.Drawing.Image)Grid(h)["clmImage1", 0].Value).Width));

				open("clmImage1", 0);
				// Moving slot 1 to slot 3 swaps those two slots: p0 and p2 trade places and p1
				// stays in slot 2.
				h.Ui(() => TestHost.Call(f, "tmiReorderImage3_Click", null, EventArgs.Empty));
				Assert.Equal(new[] { uri[2], uri[1], uri[0] }, new[] { d.Image1.path, d.Image2.path, d.Image3.path });

				open("clmImage2", 0);
				h.Ui(() => TestHost.Call(f, "tmiDeleteImage_Click", null, EventArgs.Empty));
				// the later image moves up
				Assert.Equal(new[] { uri[2], uri[0], "" }, new[] { d.Image1.path, d.Image2.path, d.Image3.path });
				// Image2's comment, "二" before, is empty once the image in that slot has been
				// deleted.
				Assert.Equal("", d.Image2.comment);

				open("clmImage3", 0);
				// Slot 3 is empty after the delete, so its delete item is disabled.
				Assert.False(h.Ui(() => item("tmiDeleteImage").Enabled));
				open("clmImage1", 0);
				h.Ui(() => ((ToolStripTextBox)TestHost.Get(f, "ttxImageComment")).Text = "表");
				h.Ui(() => TestHost.Call(f, "tmiImageComment_Click", null, EventArgs.Empty));
				Assert.Equal("表", d.Image1.comment);
				// The comment is also shown as the cell's tooltip.
				Assert.Equal("表", h.Ui(() => Grid(h)["clmImage1", 0].ToolTipText));
				Assert.Empty(h.Errors);
			}
			Directory.Delete(dir, true);
		}
	}
}
