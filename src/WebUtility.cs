/*
 * Retries main's page, post and image download calls when they throw. Each wrapper resets the
 * shared retryctrl, then loops: on an exception, Retry raises StartRetry, waits while
 * retryctrl.wtctrl is in Wait, raises EndRetry and counts the attempt. When Retry returns false,
 * the wrapper throws a new exception with the original message. main, retryctrl, stpreq and
 * retryparam must be set before use.
 */
namespace Resale {
	using System;
	using System.Diagnostics;
	// ページが壊れている場合にリトライを行う
	// リトライしても壊れている場合には例外を吐く
	class WebUtility {
		public delegate void StartRetryDelegate(string msg);
		public delegate void EndRetryDelegate();
		StartRetryDelegate startRetryHandler;
		EndRetryDelegate endRetryHandler;
		public event StartRetryDelegate StartRetry {
			add {
				startRetryHandler += value;
			} remove {
				startRetryHandler -= value;
			}
		}
		public event EndRetryDelegate EndRetry {
			add {
				endRetryHandler += value;
			} remove {
				endRetryHandler -= value;
			}
		}
		public Resale.Form1 main;
		public Resale.Form1.RetryCtrl retryctrl;
		public Resale.Form1.StopRequest stpreq;
		public Resale.Form1.Setting.RetryParam retryparam;
		public WebUtility() {
		}
		public void InitRetry() {
			retryctrl.Reset();
		}
		// リトライカウントを+1して、リトライする
		// リトライの限界を超えているか、停止要求があったら、falseを返す
		public bool Retry(string msg) {
			// The check comes before the increment, so a retry is still allowed when count equals
			// maximum; only a count above it stops.
			if (retryctrl.count > retryparam.maximum) {
				return false;
			}
			startRetryHandler(msg);
			bool ok = true;
			// A stop request ends the wait early and makes Retry return false; the count still
			// increases.
			while (retryctrl.wtctrl.state == Resale.Form1.WaitCtrl.StateType.Wait) {
				if (stpreq.stop) {
					ok = false;
					break;
				}
			}
			endRetryHandler();
			retryctrl.count += 1;
			return ok;
		}
		public string GetPage(string url) {
			InitRetry();
			while (true) {
				try {
					return main.GetPage(url, true);
				} catch (Exception ex) {
					if (!Retry(ex.Message)) {
						var st = new StackTrace();
						// Frame 0 is this wrapper method itself, so its signature is appended to
						// the message after 場所.
						throw new Exception(ex.Message + "\n場所 " + st.GetFrame(0).GetMethod().ToString());
					}
				}
			}
		}
		public string PostData(string url, string data) { // GetPageのPost版
			InitRetry();
			while (true) {
				try {
					return main.PostData(url, data, true);
				} catch (Exception ex) {
					if (!Retry(ex.Message)) {
						var st = new StackTrace();
						throw new Exception(ex.Message + "\n場所 " + st.GetFrame(0).GetMethod().ToString());
					}
				}
			}
		}
		public void DownloadImage(string url, string path) {
			InitRetry();
			while (true) {
				try {
					main.DownloadImage(url, path, true);
					break;
				} catch (Exception ex) {
					if (!Retry(ex.Message)) {
						var st = new StackTrace();
						throw new Exception(ex.Message + "\n場所 " + st.GetFrame(0).GetMethod().ToString());
					}
				}
			}
		}
	}
}
