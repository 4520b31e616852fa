// The settings (dlgSetting, Resale.set), switching the Yahoo ID, and the Yahoo
// session (login, OAuth 1.0 session handle per ID, its refresh on token_expired and
// PermissionDenied), all through Form1 against the stand-in's YahooLogin and OAuthService.
// The session handle is got as the program gets it: its embedded browser (the stand-in engine,
// stubs/mono-webkit) opens Yahoo's authorisation page and AutoAccept logs in, accepts and reads
// the verifier.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Resale.Tests
{
	/// <summary>
	/// Each Fact hands its _Body to TestHost.Run. Each body builds a TestHost in a using block, so
	/// the window it starts is disposed when the body ends.
	/// </summary>
	public class SessionTests
	{
		/// <summary>
		/// Only the auction ID and title are set, with Resubmit "0"; every other field of the row
		/// keeps its default.
		/// </summary>
		static Form1.ItemData Row(string id, string title)
		{
			Form1.ItemData d = new Form1.ItemData();
			d.AuctionID = id;
			d.Title = title;
			d.Resubmit = "0";
			return d;
		}

		// f21 (selected) and m9 saved, each with a list of one row
		static void SavedTwoIds(Action<Form1.Setting> more = null)
		{
			// The own application ID is set first. StartTests shows that without it the start
			// posts the built-in ID's trial and can stop there.
			TestHost.SetOwnAppId();
			TestHost.SaveSetting(s =>
			{
				s.LoginData.Add("f21", "pass21");
				s.LoginData.Add("m9", "pass9");
				s.SelectedLogin = 0;
				s.WaitYDNApi = 0;
				// more runs after the defaults above, so a caller can override them. For example,
				// SavedSettingsReachTheWorkersRetry sets SelectedLogin to 1, and the window then
				// starts as m9.
				if (more != null)
					more(s);
			});
			// Each list is saved under its ID. The switch test later reads f21's back from f21.dat
			// in the bin folder.
			TestHost.SaveList("f21", Row("f100", "腕時計"));
			TestHost.SaveList("m9", Row("m200", "掛け時計"));
		}

		static Form1.Setting Setting(TestHost h)
		{
			// The form's live settings object: the one the setting dialog changes and the exit
			// writes to Resale.set.
			return (Form1.Setting)TestHost.Get(h.Form, "setting");
		}

		static NameValueCollection Token(TestHost h)
		{
			// The form's OAuth response, holding oauth_token, oauth_session_handle and
			// xoauth_yahoo_guid. It is empty until a handle has been got or loaded.
			return (NameValueCollection)TestHost.Get(h.Form, "response");
		}

		static string SavedTokenFile(string id)
		{
			// The program writes one token file per ID, named after the ID, under
			// ApplicationData\Resale.
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Resale", id + ".txt");
		}

		static string[] Titles(TestHost h)
		{
			DataGridView dgv = (DataGridView)TestHost.Get(h.Form, "dgvItem");
			// Each title is read from the row's Tag, the ItemData behind the row, on the UI thread
			// through h.Ui.
			return h.Ui(() => dgv.Rows.Cast<DataGridViewRow>().Select(r => ((Form1.ItemData)r.Tag).Title).ToArray());
		}

		// The Yahoo ID that the stand-in's login session of the program's cookie belongs to.
		static string SessionUser(TestHost h)
		{
			CookieContainer jar = (CookieContainer)TestHost.Get(h.Form, "Cookies");
			Cookie y = jar.GetCookies(new Uri("https://login.yahoo.co.jp/"))["Y"];
			Dictionary<string, string> ses = (Dictionary<string, string>)h.Server.State["yahoo.sessions"];
			string id;
			// Null when the form's jar has no Y cookie for the login host, or when the server no
			// longer knows that value (for example after the logout checked in the switch test).
			return y != null && ses.TryGetValue(y.Value, out id) ? id : null;
		}

		// the session handle of the selected ID, through the program's AutoAccept (TestHost)
		static void GetSessionHandle(TestHost h)
		{
			// h.GetSessionHandle returns the last message shown. The expected text names f21, so
			// this helper only fits while f21 is the selected ID.
			Assert.EndsWith("'f21' の Session Handle を取得しました。", h.GetSessionHandle());
		}

		[Fact]
		public void FirstStartTakesIdFromSettingDialogAndExitSavesIt()
		{
			TestHost.Run(FirstStartTakesIdFromSettingDialogAndExitSavesIt_Body);
		}

		static void FirstStartTakesIdFromSettingDialogAndExitSavesIt_Body()
		{
			// a first start: no settings file where the program keeps it
			File.Delete(TestHost.Bin + "Resale.set");
			TestHost.SetOwnAppId();
			using (TestHost h = new TestHost())
			{
				// Every modal dialog is answered here. Anything but dlgSetting is cancelled, and
				// dlgSetting is filled in the way a user would fill it.
				h.OnDialog = d =>
				{
					if (!(d is dlgSetting))
					{
						d.DialogResult = DialogResult.Cancel;
						return;
					}
					((TextBox)TestHost.Get(d, "txtID")).Text = "f21";
					((TextBox)TestHost.Get(d, "txtPassword")).Text = "pass21";
					// The ID and password are added to the dialog's list through its Add handler
					// before the retry and close options are set.
					TestHost.Call(d, "btnAdd_Click", null, EventArgs.Empty);
					((NumericUpDown)TestHost.Get(d, "nudRetryMax")).Value = 5;
					((CheckBox)TestHost.Get(d, "chkDelCloseOnChangeNew")).Checked = true;
					// OK ends the dialog with these values, and the start goes on with f21 as the
					// selected ID.
					TestHost.Call(d, "btnOK_Click", null, EventArgs.Empty);
				};
				h.Start();
				Assert.Empty(h.Errors);
				// Seen records the dialogs and messages shown. Here it proves that the missing
				// Resale.set led to the setting dialog.
				Assert.Contains(h.Seen, s => s.StartsWith("dlgSetting"));
				Assert.Equal("f21 - Resale", h.Ui(() => h.Form.Text));
				// The start logged in as f21 straight after the dialog, using the password that
				// was just entered.
				Assert.Equal("f21", SessionUser(h));
				// CloseForm is true only when the window really closed. The settings are written
				// on that exit and read back below.
				Assert.True(h.CloseForm());
			}
			Form1.Setting saved = new Form1.Setting();
			// The file is read with the same Setting.Deserialize the program uses, so these checks
			// cover the saved format.
			using (FileStream fs = new FileStream(TestHost.Bin + "Resale.set", FileMode.Open))
				saved.Deserialize(fs, new BinaryFormatter());
			Assert.Equal("f21", saved.YahooJapanID);
			Assert.Equal("pass21", saved.Password);
			Assert.Equal(5, saved.Retry.maximum);
			Assert.True(saved.DelCloseOnChangeNew);
			// No answer above set RTEFont, yet it is saved non-empty.
			Assert.NotEmpty(saved.RTEFont);
		}

		[Fact]
		public void SavedSettingsReachTheWorkersRetry()
		{
			TestHost.Run(SavedSettingsReachTheWorkersRetry_Body);
		}

		static void SavedSettingsReachTheWorkersRetry_Body()
		{
			// m9 (index 1) becomes the start ID, and 7 and 2 are the values the workers' copies
			// are compared against.
			SavedTwoIds(s => { s.Retry.maximum = 7; s.Retry.interval = 2; s.SelectedLogin = 1; });
			using (TestHost h = new TestHost())
			{
				h.Start();
				Assert.Empty(h.Errors);
				Assert.Equal("m9", Setting(h).YahooJapanID);
				// Only m9's list was loaded; f21's row is absent.
				Assert.Equal(new[] { "掛け時計" }, Titles(h));
				// each worker's WebUtility keeps the setting's RetryParam from the constructor
				foreach (string w in new[] { "closeditem", "submititem", "changestate" })
				{
					// The path runs from the form's worker field, to its webutl, to retryparam.
					// Matching values show that each worker received the setting's values when it
					// was built.
					Form1.Setting.RetryParam rp = (Form1.Setting.RetryParam)TestHost.Get(TestHost.Get(TestHost.Get(h.Form, w), "webutl"), "retryparam");
					Assert.Equal(7, rp.maximum);
					Assert.Equal(2, rp.interval);
				}
			}
		}

		[Fact]
		public void SwitchingIdSavesListLoadsTheOtherAndLogsInAgain()
		{
			TestHost.Run(SwitchingIdSavesListLoadsTheOtherAndLogsInAgain_Body);
		}

		static void SwitchingIdSavesListLoadsTheOtherAndLogsInAgain_Body()
		{
			SavedTwoIds();
			using (TestHost h = new TestHost())
			{
				h.Start();
				Assert.Empty(h.Errors);
				Assert.Equal("f21", SessionUser(h));
				CookieContainer old = (CookieContainer)TestHost.Get(h.Form, "Cookies");
				// The old session's cookie value is kept so that the server's session table can be
				// checked for the logout afterwards.
				string oldkey = old.GetCookies(new Uri("https://login.yahoo.co.jp/"))["Y"].Value;
				DataGridView dgv = (DataGridView)TestHost.Get(h.Form, "dgvItem");
				// f21's row is changed only in memory. The value later read from f21.dat therefore
				// proves that the switch saved the list.
				h.Ui(() => ((Form1.ItemData)dgv.Rows[0].Tag).Title = "腕時計(改)");

				// The dialog's answer selects the second ID, m9, and confirms with OK.
				h.OnDialog = d =>
				{
					((ListBox)TestHost.Get(d, "lstID")).SelectedIndex = 1;
					TestHost.Call(d, "btnOK_Click", null, EventArgs.Empty);
				};
				// The toolbar's Setting handler opens dlgSetting modally; OnDialog above answers
				// it.
				h.Ui(() => TestHost.Call(h.Form, "tbtSetting_Click", null, EventArgs.Empty));

				Assert.Equal("m9 - Resale", h.Ui(() => h.Form.Text));
				Assert.Equal(new[] { "掛け時計" }, Titles(h));
				// After the switch the form's cookie belongs to a new login as m9.
				Assert.Equal("m9", SessionUser(h));
				// the old session was logged out
				Assert.False(((Dictionary<string, string>)h.Server.State["yahoo.sessions"]).ContainsKey(oldkey));
				// m9 has no session handle yet: the program asked
				Assert.Contains(h.Seen, s => s.Contains("'m9' は Session Handle を取得していません"));
			}
			// f21's list was saved with its change before the switch
			using (FileStream fs = new FileStream(TestHost.Bin + "f21.dat", FileMode.Open))
			{
				BinaryFormatter brf = new BinaryFormatter();
				brf.Deserialize(fs);
				Assert.Equal(1, (int)brf.Deserialize(fs));
				brf.Deserialize(fs);
				Form1.ItemData d = new Form1.ItemData();
				d.Deserialize(fs, brf);
				Assert.Equal("腕時計(改)", d.Title);
			}
		}

		[Fact]
		public void SwitchedIdGetsItsOwnSessionHandleAndListings()
		{
			TestHost.Run(SwitchedIdGetsItsOwnSessionHandleAndListings_Body);
		}

		static void SwitchedIdGetsItsOwnSessionHandleAndListings_Body()
		{
			SavedTwoIds();
			using (TestHost h = new TestHost())
			{
				h.Start();
				Assert.Empty(h.Errors);
				// the browser logs in as f21 for its handle
				GetSessionHandle(h);

				// Yes answers every Yes/No question, so after the switch the program goes on to
				// get m9's handle; every other message gets OK.
				h.OnMessageBox = (c, t, b) => b == MessageBoxButtons.YesNo ? DialogResult.Yes : DialogResult.OK;
				h.OnDialog = d =>
				{
					((ListBox)TestHost.Get(d, "lstID")).SelectedIndex = 1;
					TestHost.Call(d, "btnOK_Click", null, EventArgs.Empty);
				};
				h.Ui(() => TestHost.Call(h.Form, "tbtSetting_Click", null, EventArgs.Empty));
				// WaitFor polls until the message about m9's handle appears or the limit passes.
				// On failure the assertion prints all that was seen.
				Assert.True(h.WaitFor(() => h.Seen.Any(s => s.Contains("'m9' の Session Handle を取得")), 30), string.Join("\n", h.Seen));
				Assert.Contains(h.Seen, s => s.EndsWith("'m9' の Session Handle を取得しました。"));
				// The guid m9 shows the browser logged in as m9 for this handle and did not reuse
				// f21's.
				Assert.Equal("m9", Token(h)["xoauth_yahoo_guid"]);
				// The handle is written to m9's own file, and f21's file is left as it was.
				Assert.Contains("xoauth_yahoo_guid=m9", File.ReadAllText(SavedTokenFile("m9")));

				// Import of not-sold listings asks for m9's
				ImportTests.Import(h, 1);
				Assert.Contains(h.Seen, s => s.EndsWith("完了しました。"));
				// The two new titles come from m9's listings on the server, beside m9's saved row.
				// The ordinal sort keeps the check independent of row order.
				Assert.Equal(new[] { "USBキーボード 英語配列", "単行本 初版", "掛け時計" }, Titles(h).OrderBy(t => t, StringComparer.Ordinal));
			}
		}

		[Fact]
		public void SettingDialogOpensArgumentBuilderWithTheIds()
		{
			TestHost.Run(SettingDialogOpensArgumentBuilderWithTheIds_Body);
		}

		static void SettingDialogOpensArgumentBuilderWithTheIds_Body()
		{
			SavedTwoIds();
			using (TestHost h = new TestHost())
			{
				h.Start();
				Assert.Empty(h.Errors);
				string[] ids = null;
				string argument = null;
				// The first time dlgSetting shows, the Command button's click is queued with
				// BeginInvoke, so it runs inside the dialog's own loop once this answer returns.
				// When dlgSetting shows again, it is cancelled.
				bool opened = false;
				h.OnDialog = d =>
				{
					if (d is dlgSetting)
					{
						// the button opens dlgCommandArgument modally (answered below); then Cancel
						if (!opened)
							d.BeginInvoke((Action)(() => TestHost.Call(d, "btnCommand_Click", null, EventArgs.Empty)));
						else
							d.DialogResult = DialogResult.Cancel;
						opened = true;
						return;
					}
					// Only the first dlgCommandArgument is filled in. Anything shown later, such
					// as a message from Make, is passed over.
					if (ids != null)
						return;
					// The IDs the setting dialog handed to the argument builder, expected in saved
					// order.
					ids = (string[])TestHost.Get(d, "id");
					DataGridView dgv = (DataGridView)TestHost.Get(d, "dgvParam");
					DataGridViewRow r = dgv.Rows[dgv.Rows.Add()];
					// each value picked from its cell's list; the last cell is not left. Mono ends the
					// edit in which it first makes the grid's BindingContext (README), so it is made first.
					_ = dgv.BindingContext;
					// One row is filled with ID m9, mode 移動 and time 21. Each value is chosen in
					// the cell's combo box, as the comment above requires.
					foreach (string[] v in new[] { new[] { "clmYahooJapanID", "m9" }, new[] { "clmClosingMode", "移動" }, new[] { "clmClosingTime", "21" } })
					{
						dgv.CurrentCell = r.Cells[v[0]];
						dgv.BeginEdit(false);
						((ComboBox)dgv.EditingControl).SelectedItem = v[1];
					}
					// after this answer, so that a message it shows is answered too
					d.BeginInvoke((Action)(() =>
					{
						// Make builds the argument from the grid into ttxArgument, which is read
						// before the dialog is cancelled.
						TestHost.Call(d, "tbtMake_Click", null, EventArgs.Empty);
						argument = ((ToolStripTextBox)TestHost.Get(d, "ttxArgument")).Text;
						d.DialogResult = DialogResult.Cancel;
					}));
				};
				h.Ui(() => TestHost.Call(h.Form, "tbtSetting_Click", null, EventArgs.Empty));
				Assert.Equal(new[] { "f21", "m9" }, ids);
				// The program's own argument text for that single row.
				Assert.Equal("m9=m21", argument);
				// cancelled: nothing changed
				Assert.Equal("f21", Setting(h).YahooJapanID);
			}
		}

		[Fact]
		public void LoginSetsSessionOnlyWithTheRightPassword()
		{
			TestHost.Run(LoginSetsSessionOnlyWithTheRightPassword_Body);
		}

		static void LoginSetsSessionOnlyWithTheRightPassword_Body()
		{
			SavedTwoIds();
			using (TestHost h = new TestHost())
			{
				h.Start();
				Assert.Empty(h.Errors);
				// LoginRaw returns an empty string on success and an error text otherwise.
				Assert.Equal("", h.Ui(() => (string)TestHost.Call(h.Form, "LoginRaw", "m9", "pass9")));
				Assert.Equal("m9", SessionUser(h));

				// With f21's password the login as m9 fails. The text names m9, and IsLogin is
				// false afterwards, so the earlier m9 session does not outlast a failed login.
				string err = h.Ui(() => (string)TestHost.Call(h.Form, "LoginRaw", "m9", "pass21"));
				Assert.Contains("m9", err);
				Assert.False(h.Ui(() => (bool)TestHost.Call(h.Form, "IsLogin")));

				// the window's Login shows the same text
				Assert.False(h.Ui(() => (bool)TestHost.Call(h.Form, "Login", "f21", "wrong")));
				Assert.Contains(h.Seen, s => s.Contains("'f21' でログインできませんでした"));
			}
		}

		[Fact]
		public void SessionHandleIsObtainedSavedPerIdAndLoadedAgain()
		{
			TestHost.Run(SessionHandleIsObtainedSavedPerIdAndLoadedAgain_Body);
		}

		static void SessionHandleIsObtainedSavedPerIdAndLoadedAgain_Body()
		{
			SavedTwoIds();
			using (TestHost h = new TestHost())
			{
				h.Start();
				Assert.Empty(h.Errors);
				// No token file was saved for either ID, so the form starts without a response.
				Assert.Empty(Token(h));
				GetSessionHandle(h);

				NameValueCollection tok = Token(h);
				Assert.NotNull(tok["oauth_token"]);
				Assert.NotNull(tok["oauth_session_handle"]);
				Assert.Equal("f21", tok["xoauth_yahoo_guid"]);
				// The saved file holds the same token that the form holds in memory.
				Assert.Contains("oauth_token=" + tok["oauth_token"], File.ReadAllText(SavedTokenFile("f21")));
				// Only the selected ID's file is written.
				Assert.False(File.Exists(SavedTokenFile("m9")));

				string token = tok["oauth_token"];
				// The in-memory copy is cleared on the UI thread, so the token seen next can only
				// have come from f21's file through LoadResponse.
				h.Ui(() => tok.Clear());
				Assert.True(h.Ui(() => (bool)TestHost.Call(h.Form, "LoadResponse")));
				Assert.Equal(token, Token(h)["oauth_token"]);
				// import is ready: handle and login
				Assert.True(h.Ui(() => (bool)TestHost.Call(h.Form, "ReadyOAuth")));
			}
		}

		[Fact]
		public void AutoAcceptWithWrongPasswordAsksToCheckThem()
		{
			TestHost.Run(AutoAcceptWithWrongPasswordAsksToCheckThem_Body);
		}

		static void AutoAcceptWithWrongPasswordAsksToCheckThem_Body()
		{
			// The indexer replaces the password that SavedTwoIds added for f21.
			SavedTwoIds(s => s.LoginData["f21"] = "wrong");
			using (TestHost h = new TestHost())
			{
				h.Start();
				Assert.Empty(h.Errors);
				// the login page comes back with its error: neither accepted nor a verifier
				Assert.EndsWith("'f21' の Session Handle を取得できませんでした。\nIDとパスワードを確認してください。", h.GetSessionHandle());
				// A failed authorisation leaves nothing behind, in memory or on disk.
				Assert.Empty(Token(h));
				Assert.False(File.Exists(SavedTokenFile("f21")));
			}
		}

		[Fact]
		public void WrongConsumerSecretIsRefusedAndNoAuthorisationStarts()
		{
			TestHost.Run(WrongConsumerSecretIsRefusedAndNoAuthorisationStarts_Body);
		}

		static void WrongConsumerSecretIsRefusedAndNoAuthorisationStarts_Body()
		{
			SavedTwoIds();
			// This runs after SavedTwoIds, so the wrong secret replaces the one just set.
			TestHost.SetOwnAppId(secret: "not-the-secret");
			using (TestHost h = new TestHost())
			{
				h.Start();
				Assert.Empty(h.Errors);
				// GetRequestToken is the first OAuth step. The server rejects the signature, and
				// the message carries its 401.
				h.Ui(() => TestHost.Call(h.Form, "GetRequestToken"));
				Assert.Contains(h.Seen, s => s.Contains("Session Handle を取得できませんでした") && s.Contains("401"));
				Assert.Empty((NameValueCollection)TestHost.Get(h.Form, "reqtoken"));
				// With no request token, tmrOAuth is left disabled.
				Assert.False((bool)TestHost.Get(TestHost.Get(h.Form, "tmrOAuth"), "Enabled"));
			}
		}

		[Fact]
		public void ExpiredTokenIsRefreshedThroughSessionHandle()
		{
			TestHost.Run(ExpiredTokenIsRefreshedThroughSessionHandle_Body);
		}

		static void ExpiredTokenIsRefreshedThroughSessionHandle_Body()
		{
			SavedTwoIds();
			using (TestHost h = new TestHost())
			{
				// token_lifetime=2 is written to the server's settings before Start. The 2500 ms
				// sleep below then lets the token issued for f21 lapse.
				File.WriteAllText(Path.Combine(h.DataDir, "yahoo", "settings.txt"), "token_lifetime=2\n");
				h.Start();
				Assert.Empty(h.Errors);
				GetSessionHandle(h);
				string old = Token(h)["oauth_token"];
				string handle = Token(h)["oauth_session_handle"];
				Thread.Sleep(2500);

				// a signed Web API call of the program: 401 token_expired, GetRefreshToken, again
				object cs = TestHost.Get(h.Form, "changestate");
				// The call returns 0 here, meaning it went through after the token was refreshed.
				Assert.Equal(0, (int)TestHost.Call(cs, "DeleteMyCloseList", "x999"));

				Assert.NotEqual(old, Token(h)["oauth_token"]);
				// The token is new but the handle is the same, so the token was renewed through
				// the session handle and not by a fresh authorisation.
				Assert.Equal(handle, Token(h)["oauth_session_handle"]);
				Assert.Contains("oauth_token=" + Token(h)["oauth_token"], File.ReadAllText(SavedTokenFile("f21")));
				// The refresh is silent: no expiry message is shown to the user.
				Assert.DoesNotContain(h.Seen, s => s.Contains("有効期限を過ぎています"));
			}
		}

		[Fact]
		public void RevokedPermissionReachesPermissionDenied()
		{
			TestHost.Run(RevokedPermissionReachesPermissionDenied_Body);
		}

		static void RevokedPermissionReachesPermissionDenied_Body()
		{
			SavedTwoIds();
			using (TestHost h = new TestHost())
			{
				h.Start();
				Assert.Empty(h.Errors);
				GetSessionHandle(h);
				Assert.True(File.Exists(SavedTokenFile("f21")));
				// The server withdraws f21's permission for this key, so even a refresh is
				// refused.
				StandIn.OAuthService.Revoke(h.Server, "f21", "standin-key");

				object cs = TestHost.Get(h.Form, "changestate");
				// The call fails with -1 once the permission is gone.
				Assert.Equal(-1, (int)TestHost.Call(cs, "DeleteMyCloseList", "x999"));

				// PermissionDenied: the saved handle is deleted, and answering No forgets it
				Assert.True(h.WaitFor(() => h.Seen.Any(s => s.Contains("'f21' の Session Handle は有効期限を過ぎています")), 30));
				// The response is cleared after the message is answered, so it is polled instead
				// of checked at once.
				Assert.True(h.WaitFor(() => Token(h).Count == 0, 30));
				Assert.False(File.Exists(SavedTokenFile("f21")));
			}
		}
	}
}
