using System;
using System.Windows.Forms;

namespace Resale {
	static class Program {
		/// <summary>
		/// アプリケーションのメイン エントリ ポイントです。
		/// </summary>
		[STAThread]
		static void Main() {
			// The named mutex lets only one copy run. A second start finds it held and exits
			// without a window.
			System.Threading.Mutex mtx = new System.Threading.Mutex(false, Application.ProductName);
			if (mtx.WaitOne(0, false)) {
				Application.EnableVisualStyles();
				Application.SetCompatibleTextRenderingDefault(false);
				try {
					Application.Run(new Form1());
				}catch (Exception ex) {
					MessageBox.Show(ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				// Held until here, so the mutex is not collected while the form runs.
				mtx.ReleaseMutex();
			}
		}
	}
}
