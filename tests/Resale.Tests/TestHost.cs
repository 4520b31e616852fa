// Shared helper of the tests: runs the program's own Form1 against the stand-in server
// (stubs/StandIn, in-process) under Mono.
//
// TestHost.Run(body, args) runs a static test body in a fresh AppDomain: there Mono's
// Application.ProductName and CompanyName are the program's ("Resale"), as when Resale.exe is
// started (the entry assembly of the test process is the test host's), and every static of the
// program starts anew. Run also sets the process's command line to "Resale.exe args" (FinishLoad reads
// Environment.GetCommandLineArgs()), empties the program's files and Mono's registry of the
// previous test and makes Mono trust the stand-in's certificate once.
// HOME, XDG_CONFIG_HOME and MONO_REGISTRY_PATH come from test.runsettings (Mono reads HOME only
// when the process starts), so nothing of the user's own registry or files is touched.
//
// Inside the body, `new TestHost()` copies stubs/StandIn/data to a temp folder, starts
// StandIn.Server on a free loopback port and points WebRequest.DefaultWebProxy at it. Start()
// creates and shows Form1 on its own STA thread; a timer on that thread answers every modal
// MessageBox (OnMessageBox) and closes every other modal dialog (OnDialog) and records them in
// Seen. Get/Set/Call reach private members by reflection; Ui runs code on the form's thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Resale.Tests
{
	public sealed class TestHost : IDisposable
	{
		#region process side (default AppDomain)

		[DllImport("__Internal")]
		static extern int mono_runtime_set_main_args(int argc, string[] argv);

		static bool trusted;
		public const int TimeLimitSeconds = 300;

		/// <summary>
		/// Runs a static test body in a fresh AppDomain, with the command line "Resale.exe args".
		/// A failure inside is thrown again here with its full text.
		/// </summary>
		public static void Run(Action body, params string[] args)
		{
			if (body.Target != null || !body.Method.IsStatic)
				throw new ArgumentException("body must be a static method");
			if (Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH") == null)
				throw new InvalidOperationException("run the tests with test.runsettings (dotnet test), which gives them their own HOME");
			if (!trusted)
			{
				StandIn.Cert.Trust(StandIn.Cert.DefaultDir);
				trusted = true;
			}
			CleanUp();
			string[] saved = Environment.GetCommandLineArgs();
			string[] argv = new[] { typeof(Form1).Assembly.Location }.Concat(args).ToArray();
			mono_runtime_set_main_args(argv.Length, argv);
			string cwd = Environment.CurrentDirectory;
			string work = Path.Combine(Path.GetTempPath(), "resale-test-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(work);
			Environment.CurrentDirectory = work;   // columns.txt
			AppDomainSetup setup = new AppDomainSetup();
			setup.ApplicationBase = Bin;
			setup.ConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
			AppDomain domain = AppDomain.CreateDomain("Resale test", null, setup);
			bool done = false;
			try
			{
				domain.SetData("body.type", body.Method.DeclaringType.AssemblyQualifiedName);
				domain.SetData("body.method", body.Method.Name);
				// A body that hangs fails its test after the time limit instead of stopping the run.
				Thread t = new Thread(() => domain.DoCallBack(Trampoline));
				t.IsBackground = true;
				t.Start();
				if (!t.Join(TimeSpan.FromSeconds(TimeLimitSeconds)))
					throw new Xunit.Sdk.XunitException("the test did not end within " + TimeLimitSeconds.ToString() + " s");
				done = true;
				string error = (string)domain.GetData("body.error");
				if (error != null)
					throw new Xunit.Sdk.XunitException(error);
			}
			finally
			{
				if (done)
				{
					try { AppDomain.Unload(domain); } catch (Exception) { }
				}
				mono_runtime_set_main_args(saved.Length, saved);
				Environment.CurrentDirectory = cwd;
				try { Directory.Delete(work, true); } catch (Exception) { }
			}
		}

		static void Trampoline()
		{
			AppDomain d = AppDomain.CurrentDomain;
			try
			{
				Type t = Type.GetType((string)d.GetData("body.type"), true);
				t.GetMethod((string)d.GetData("body.method"), BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
					.Invoke(null, null);
			}
			catch (TargetInvocationException e)
			{
				d.SetData("body.error", e.InnerException.ToString());
			}
			catch (Exception e)
			{
				d.SetData("body.error", e.ToString());
			}
		}

		// The program's files and registry of an earlier test: Resale.set and <ID>.dat beside
		// Resale.exe, ApplicationData\Resale, HKCU\Software\Resale, HKLM (MONO_REGISTRY_PATH).
		/// <summary>The program's folder with its closing slash (vstest gives it without one).</summary>
		public static string Bin { get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/"; } }

		static void CleanUp()
		{
			string bin = Bin;
			foreach (string f in Directory.GetFiles(bin, "*.dat").Concat(Directory.GetFiles(bin, "Resale.set")))
				File.Delete(f);
			DeleteDir(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Resale"));
			DeleteDir(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), ".mono", "registry", "CurrentUser", "software", "resale"));
			DeleteDir(Path.Combine(Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH"), "LocalMachine", "software", "resale"));
		}

		static void DeleteDir(string dir)
		{
			if (Directory.Exists(dir))
				Directory.Delete(dir, true);
		}

		#endregion

		#region test side (inside the AppDomain)

		public readonly StandIn.Server Server;
		public readonly string DataDir;
		public Form1 Form;
		public Thread UiThread;
		public readonly List<string> Seen = new List<string>();
		public readonly List<Exception> Errors = new List<Exception>();
		/// <summary>Answer to a MessageBox (caption, text, buttons); by default OK, No or Cancel.</summary>
		public Func<string, string, MessageBoxButtons, DialogResult> OnMessageBox = DefaultAnswer;
		/// <summary>Handles another modal dialog (already shown); by default it is cancelled.</summary>
		public Action<Form> OnDialog = f => f.DialogResult = DialogResult.Cancel;

		Control marshal;
		readonly ManualResetEvent created = new ManualResetEvent(false);

		public TestHost()
		{
			string src = FindData();
			DataDir = Path.Combine(Path.GetTempPath(), "resale-standin-" + Guid.NewGuid().ToString("N"));
			CopyDir(src, DataDir);
			Server = new StandIn.Server(DataDir);
			Server.Start(0);
			WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + Server.Port.ToString());
		}

		static string FindData()
		{
			for (DirectoryInfo d = new DirectoryInfo(Bin); d != null; d = d.Parent)
			{
				string p = Path.Combine(d.FullName, "stubs", "StandIn", "data");
				if (Directory.Exists(p))
					return p;
			}
			throw new DirectoryNotFoundException("stubs/StandIn/data");
		}

		static void CopyDir(string from, string to)
		{
			Directory.CreateDirectory(to);
			foreach (string f in Directory.GetFiles(from))
				File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
			foreach (string d in Directory.GetDirectories(from))
				CopyDir(d, Path.Combine(to, Path.GetFileName(d)));
		}

		static DialogResult DefaultAnswer(string caption, string text, MessageBoxButtons buttons)
		{
			switch (buttons)
			{
				case MessageBoxButtons.YesNo:
				case MessageBoxButtons.YesNoCancel:
					return DialogResult.No;
				case MessageBoxButtons.OKCancel:
				case MessageBoxButtons.RetryCancel:
					return DialogResult.Cancel;
				default:
					return DialogResult.OK;
			}
		}

		// ---- the program's saved state ----

		/// <summary>A user's own Yahoo application ID (HKCU\Software\Resale\config, GetYDN).</summary>
		public static void SetOwnAppId(string appid = "standin-app", string key = "standin-key", string secret = "standin-secret")
		{
			RegistryKey rk = Registry.CurrentUser.CreateSubKey("Software\\Resale\\config");
			rk.SetValue("appid", appid);
			rk.SetValue("consumerKey", key);
			rk.SetValue("consumerSecret", secret);
		}

		/// <summary>Resale.set beside Resale.exe, written by the program's own Setting.</summary>
		public static void SaveSetting(Action<Form1.Setting> fill)
		{
			Form1.Setting s = new Form1.Setting();
			fill(s);
			using (FileStream fs = new FileStream(Bin + "Resale.set", FileMode.Create))
				s.Serialize(fs, new BinaryFormatter());
		}

		/// <summary>The saved list of a Yahoo ID (&lt;ID&gt;.dat) in the form SaveData writes.</summary>
		public static void SaveList(string id, params Form1.ItemData[] rows)
		{
			using (FileStream fs = new FileStream(Bin + id + ".dat", FileMode.Create))
			{
				BinaryFormatter brf = new BinaryFormatter();
				brf.Serialize(fs, (string)typeof(Form1).GetField("dataver", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null));
				brf.Serialize(fs, rows.Length);
				foreach (Form1.ItemData d in rows)
				{
					brf.Serialize(fs, false);
					d.Serialize(fs, brf);
				}
			}
		}

		// ---- the form ----

		/// <summary>
		/// Creates Form1 on a new STA thread and runs it; returns when it has been shown (Shown)
		/// or has closed, or after the timeout.
		/// </summary>
		public void Start(int timeoutSeconds = 60)
		{
			UiThread = new Thread(UiMain);
			UiThread.SetApartmentState(ApartmentState.STA);
			UiThread.IsBackground = true;
			UiThread.Start();
			created.WaitOne(TimeSpan.FromSeconds(timeoutSeconds));
			WaitFor(() => Form == null || Form.IsDisposed || (bool)Get(Form, "shown"), timeoutSeconds);
		}

		void UiMain()
		{
			Application.ThreadException += (s, e) => Errors.Add(e.Exception);
			marshal = new Control();
			marshal.CreateControl();
			IntPtr h = marshal.Handle;
			System.Windows.Forms.Timer tmr = new System.Windows.Forms.Timer();
			tmr.Interval = 100;
			tmr.Tick += (s, e) => Dismiss();
			tmr.Start();
			try
			{
				Form = new Form1();
			}
			catch (Exception e)
			{
				Errors.Add(e);
			}
			created.Set();
			if (Form != null)
			{
				try
				{
					Application.Run(Form);
				}
				catch (Exception e)
				{
					Errors.Add(e);
				}
			}
			tmr.Stop();
		}

		// Answers the modal MessageBox or dialog on top; runs on the UI thread (in their loops).
		void Dismiss()
		{
			Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && !f.IsDisposed);
			if (top == null)
				return;
			FieldInfo text = top.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
			if (text != null)
			{
				string msg = (string)text.GetValue(top);
				MessageBoxButtons buttons = (MessageBoxButtons)top.GetType()
					.GetField("msgbox_buttons", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(top);
				Seen.Add(top.Text + ": " + msg);
				top.DialogResult = OnMessageBox(top.Text, msg, buttons);
			}
			else
			{
				Seen.Add(top.GetType().Name + ": " + top.Text);
				OnDialog(top);
			}
		}

		/// <summary>Runs f on the form's thread and answers its result.</summary>
		public T Ui<T>(Func<T> f)
		{
			return (T)OnUi(f);
		}

		public void Ui(Action a)
		{
			OnUi(a);
		}

		object OnUi(Delegate d)
		{
			IAsyncResult ar = marshal.BeginInvoke(d);
			while (!ar.AsyncWaitHandle.WaitOne(100))
			{
				if (!UiThread.IsAlive)
					throw new InvalidOperationException("the form's thread has ended");
			}
			return marshal.EndInvoke(ar);
		}

		/// <summary>Waits until cond (run on the form's thread) holds; false after the timeout.</summary>
		public bool WaitFor(Func<bool> cond, int timeoutSeconds = 60)
		{
			DateTime end = DateTime.Now.AddSeconds(timeoutSeconds);
			while (DateTime.Now < end)
			{
				try
				{
					if (!UiThread.IsAlive || Ui(cond))
						return true;
				}
				catch (InvalidOperationException)
				{
					if (!UiThread.IsAlive)
						return true;
					throw;
				}
				Thread.Sleep(100);
			}
			return false;
		}

		/// <summary>True once the form has closed and its message loop has ended.</summary>
		public bool WaitClosed(int timeoutSeconds = 60)
		{
			return UiThread.Join(TimeSpan.FromSeconds(timeoutSeconds));
		}

		/// <summary>
		/// The program's own GetRequestToken; tmrOAuth opens Yahoo's authorisation page in
		/// webBrowser1, whose DocumentCompleted (AutoAccept) logs in with the selected ID, accepts
		/// and reads the verifier; answers the message that ends it.
		/// </summary>
		public string GetSessionHandle()
		{
			Func<string, bool> end = s => s.Contains("Session Handle を取得しました") || s.Contains("Session Handle を取得できませんでした");
			Ui(() => Call(Form, "GetRequestToken"));
			Assert.True(WaitFor(() => Seen.Any(end), 30), string.Join("\n", Seen));
			return Seen.Last(end);
		}

		// ---- reflection ----

		const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

		static MemberInfo Find(Type t, string name)
		{
			for (; t != null; t = t.BaseType)
			{
				MemberInfo m = (MemberInfo)t.GetField(name, All | BindingFlags.DeclaredOnly)
					?? t.GetProperty(name, All | BindingFlags.DeclaredOnly);
				if (m != null)
					return m;
			}
			throw new MissingMemberException(name);
		}

		/// <summary>A field or property, private or not, of an object (or of a type, for statics).</summary>
		public static object Get(object o, string name)
		{
			Type t = o as Type ?? o.GetType();
			MemberInfo m = Find(t, name);
			object target = o is Type ? null : o;
			return m is FieldInfo ? ((FieldInfo)m).GetValue(target) : ((PropertyInfo)m).GetValue(target, null);
		}

		public static void Set(object o, string name, object value)
		{
			Type t = o as Type ?? o.GetType();
			MemberInfo m = Find(t, name);
			object target = o is Type ? null : o;
			if (m is FieldInfo)
				((FieldInfo)m).SetValue(target, value);
			else
				((PropertyInfo)m).SetValue(target, value, null);
		}

		/// <summary>Calls a method, private or not, chosen by name and argument count.</summary>
		public static object Call(object o, string name, params object[] args)
		{
			Type t = o as Type ?? o.GetType();
			object target = o is Type ? null : o;
			for (; t != null; t = t.BaseType)
			{
				MethodInfo m = t.GetMethods(All | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
				if (m != null)
				{
					try
					{
						return m.Invoke(target, args);
					}
					catch (TargetInvocationException e)
					{
						System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
					}
				}
			}
			throw new MissingMethodException(name);
		}

		/// <summary>
		/// Closes the form if it is still open, answering Yes to the exit question, and waits for
		/// its thread; true once it has ended.
		/// </summary>
		public bool CloseForm()
		{
			if (UiThread == null || !UiThread.IsAlive)
				return true;
			OnMessageBox = (c, t, b) => b == MessageBoxButtons.YesNo ? DialogResult.Yes : DefaultAnswer(c, t, b);
			try
			{
				marshal.BeginInvoke((Action)(() =>
				{
					if (Form != null && !Form.IsDisposed)
						Form.Close();
				}));
			}
			catch (Exception) { }
			if (UiThread.Join(TimeSpan.FromSeconds(30)))
				return true;
			try { marshal.BeginInvoke((Action)Application.ExitThread); } catch (Exception) { }
			return UiThread.Join(TimeSpan.FromSeconds(10));
		}

		/// <summary>Closes the form (CloseForm) and stops the stand-in.</summary>
		public void Dispose()
		{
			CloseForm();
			Server.Stop();
			try { Directory.Delete(DataDir, true); } catch (Exception) { }
		}

		#endregion
	}
}
