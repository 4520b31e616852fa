/*
 * Runs a time-limited default ID check for one version, keeping its state in the local-machine
 * registry under Software\CompanyName\ProductName\ver. Check first reads the stored ID, then asks
 * a server through the main form's PostData for a status, and either shows a remaining-time dialog
 * or a warning box. GetExpireInfo builds the post body and turns the reply's result tag into an
 * ExpireState, with GetResponseElement pulling tag text out by plain string search. When the
 * server answers ERROR0 for a stored ID, Check falls back to the stored start time and the limit
 * in days. ResetExpire clears the stored ID, so the next Check requests a new one.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Resale {
	public class Expire {
		#region Enumerations

		/// <summary>
		/// Within and Overdue come from the replies OK and ERROR1, and Fault1 from ERROR0. Fault2
		/// covers any other reply, a missing result tag, or an exception.
		/// </summary>
		private enum ExpireState {
			Within,
			Overdue,
			Fault1,
			Fault2
		}

		#endregion

		#region Structures

		/// <summary>
		/// The userid field is set only by a mode 0 OK reply, and remainder (in seconds) only by a
		/// mode 1 OK reply.
		/// </summary>
		private class ExpireInfo {
			public ExpireState state;
			public string userid;
			public int remainder;
			public string errmsg;
		}

		#endregion

		#region Delegates

		#endregion

		#region Field Region

		private Form1 _mainform;
		private string _url;
		public string Url {
			get { return _url; }
			set { _url = value; }
		}
		/// <summary>
		/// When false, DispMyMsg gives the dialog a null owner instead of the main form.
		/// </summary>
		private bool _centerparent = true;
		public bool CenterParent {
			get { return _centerparent; }
			set { _centerparent = value; }
		}

		#endregion

		#region Constructor

		public Expire(Form1 value) {
			_mainform = value;
		}

		#endregion

		#region Property Handler

		/// <summary>
		/// CreateSubKey opens or creates the key, so on a first run this returns the empty default.
		/// </summary>
		public string ReadUserId(string ver) {
			RegistryKey rkey = Registry.LocalMachine.CreateSubKey(
				"Software\\" + Application.CompanyName + "\\" + Application.ProductName + "\\" + ver);
			return rkey.GetValue("userid", "").ToString();
		}

		private void WriteUserId(string ver, string id) {
			RegistryKey rkey = Registry.LocalMachine.CreateSubKey(
				"Software\\" + Application.CompanyName + "\\" + Application.ProductName + "\\" + ver);
			rkey.SetValue("userid", id);
		}

		/// <summary>
		/// The value is written with DateTime.ToString and read back with DateTime.Parse. A missing
		/// value parses to the 1970 default.
		/// </summary>
		public DateTime ReadExpire(string ver) {
			RegistryKey rkey = Registry.LocalMachine.CreateSubKey(
				"Software\\" + Application.CompanyName + "\\" + Application.ProductName + "\\" + ver);
			return DateTime.Parse(rkey.GetValue("expire", "1970/01/01 0:00:00").ToString());
		}

		private void WriteExpire(string ver, DateTime value) {
			RegistryKey rkey = Registry.LocalMachine.CreateSubKey(
				"Software\\" + Application.CompanyName + "\\" + Application.ProductName + "\\" + ver);
			rkey.SetValue("expire", value.ToString());
		}

		public DateTime ReadReset(string ver) {
			RegistryKey rkey = Registry.LocalMachine.CreateSubKey(
				"Software\\" + Application.CompanyName + "\\" + Application.ProductName + "\\" + ver);
			return DateTime.Parse(rkey.GetValue("reset", "1970/01/01 0:00:00").ToString());
		}

		private void WriteReset(string ver, DateTime value) {
			RegistryKey rkey = Registry.LocalMachine.CreateSubKey(
				"Software\\" + Application.CompanyName + "\\" + Application.ProductName + "\\" + ver);
			rkey.SetValue("reset", value.ToString());
		}

		/// <summary>
		/// Returns true when the program may run. With no stored ID it registers in mode 0, and on
		/// success it stores the new ID and the current time as the start. With a stored ID it
		/// checks in mode 1.
		/// </summary>
		public bool Check(string ver, int limit, string home) {
			string passwd;
			ExpireInfo info;
			if ((passwd = ReadUserId(ver)) == "") {
				info = GetExpireInfo(0, "", ver, limit);
				if (info.state == ExpireState.Within) {
					WriteUserId(ver, info.userid);
					WriteExpire(ver, DateTime.Now);
					DispMyMsg(GetNewMsg(limit), home);
					return true;
				}
			} else {
				info = GetExpireInfo(1, passwd, ver, limit);
				if (info.state == ExpireState.Within) {
					DispMyMsg(GetRemainderMsg(info.remainder), home);
					return true;
				} else if (info.state == ExpireState.Fault1) {
					DateTime expire = ReadExpire(ver);
					DateTime now = DateTime.Now;
					TimeSpan span = now.Subtract(expire);
					// A negative span means the clock reads earlier than the stored start, and
					// that is rejected, as is a span past limit days. Example: limit 30 with one
					// day elapsed leaves 2592000 - 86400 = 2505600 s, or 29 days.
					if (span.TotalSeconds >= 0 && span.TotalDays <= limit) {
						DispMyMsg(GetRemainderMsg(limit * 24 * 3600 - (int)span.TotalSeconds), home);
						return true;
					}
					info.errmsg = "デフォルトアプリケーションIDの有効期限を過ぎています。";
				}
			}
			// Reached for Overdue, Fault2, any mode 0 failure, and a local fallback past its
			// limit.
			MessageBox.Show(info.errmsg, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return false;
		}

		private ExpireInfo GetExpireInfo(int mode, string userid, string ver, int limit) {
			ExpireInfo info = new ExpireInfo();
			string post, rss;
			// Example: product App, ver 2, limit 30, mode 0 gives
			// "ver=App_2&userid=&limit=30&mode=0".
			post = "ver=" + Application.ProductName + "_" + ver + "&userid=" + userid
				+ "&limit=" + limit.ToString() + "&mode=" + mode.ToString();
			try {
				rss = _mainform.PostData(_url, post, false);
				string s;
				// A missing result tag comes back as an empty string and lands in the default
				// case.
				if ((s = GetResponseElement(rss, "result")) != null)
					switch(s) {
					case "OK":
						info.state = ExpireState.Within;
						if (mode == 0)
							info.userid = GetResponseElement(rss, "userid");
						else
							info.remainder = int.Parse(GetResponseElement(rss, "remainder"));
						break;
					case "ERROR1":
						info.state = ExpireState.Overdue;
						info.errmsg = "デフォルトアプリケーションIDの有効期限を過ぎています。";
						break;
					case "ERROR0":
						info.state = ExpireState.Fault1;
						if (mode == 0) info.errmsg = "リプライが無効です(mode=0)。";
						break;
					default:
						info.state = ExpireState.Fault2;
						info.errmsg = "リプライが無効です。";
						break;
					}
				else {
					info.state = ExpireState.Fault2;
					info.errmsg = "リプライが無効です。";
				}
			} catch (Exception err) {
				info.state = ExpireState.Fault2;
				// Frame 0 of a trace built here is GetExpireInfo itself, so its signature is
				// appended to the message.
				System.Diagnostics.StackTrace trace = new System.Diagnostics.StackTrace();
				info.errmsg = err.Message + "\n" + trace.GetFrame(0).GetMethod().ToString();
			}
			return info;
		}

		/// <summary>
		/// Takes the text between the first opening tag and the next closing tag, for example "OK"
		/// from "&lt;result&gt;OK&lt;/result&gt;". Returns "" when either tag is missing.
		/// </summary>
		private string GetResponseElement(string rss, string name) {
			string sta = "<" + name + ">";
			string end = "</" + name + ">";
			int pos;
			if ((pos = rss.IndexOf(sta)) >= 0) {
				rss = rss.Substring(pos + sta.Length);
				if ((pos = rss.IndexOf(end)) >= 0) {
					return rss.Substring(0, pos);
				}
			}
			return "";
		}

		private string GetNewMsg(int limit) {
			return "デフォルトアプリケーションIDで動作しています。\n"
				+ "このIDの有効期限は " + limit.ToString() + "日間 です。\n"
				+ "ユーザーは有効期限内に独自アプリケーションIDに切り替える必要があります。\n"
				+ "詳細はホームページをご覧下さい。";
		}

		/// <summary>
		/// The value is in seconds. Example: 90061 gives day 1, then a remainder of 3661, which
		/// yields hour 1 and minute 1.
		/// </summary>
		private string GetRemainderMsg(int value) {
			int day = value / (24 * 3600);
			int hour = value % (24 * 3600);
			int minute = hour % 3600;
			hour /= 3600;
			minute /= 60;
			return "デフォルトアプリケーションIDの有効期限は、残り "
				+ day.ToString() + "日" + hour.ToString() + "時間" + minute.ToString() + "分 です。";
		}

		/// <summary>
		/// ShowDialog is modal, so Check does not return until the user closes this dialog.
		/// </summary>
		private void DispMyMsg(string msg, string home) {
			dlgLeadWebpage dlg = new dlgLeadWebpage(_centerparent ? _mainform : null);
			dlg.Text = Application.ProductName;
			dlg.Msg = msg;
			dlg.Url = home;
			dlg.ShowDialog();
		}

		/// <summary>
		/// Acts only when an ID is stored and the stored reset date is earlier than date. It then
		/// clears the ID and records date, so calling again with the same date changes nothing.
		/// </summary>
		public void ResetExpire(string ver, DateTime date) {
			ReadUserId(ver);
			if (ReadUserId(ver) != "") {
				if (ReadReset(ver).CompareTo(date) < 0) {
					WriteUserId(ver, "");
					WriteReset(ver, date);
				}
			}
		}

		#endregion
	}
}
