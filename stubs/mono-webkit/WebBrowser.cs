// Stand-in for the embedded browser's engine (Internet Explorer's on Windows) under Mono: the
// assembly mono-webkit, which Mono's WebBrowser control loads (Mono.WebKit.WebBrowser) when
// MONO_BROWSER_ENGINE=webkit. It renders nothing and runs no script. It fetches pages with
// HttpWebRequest (so through http_proxy, one cookie jar for all its loads, redirects followed),
// parses them with HtmlAgilityPack into the DOM that Mono's HtmlDocument and HtmlElement read
// (Dom.cs), submits forms for HtmlElement.InvokeMember("submit") and ("click"), and raises
// LoadStarted, LoadCommited and LoadFinished, from which Mono's WebBrowser raises
// DocumentCompleted. Any other script call answers null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using HtmlAgilityPack;
using Mono.WebBrowser;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
	public class WebBrowser : IWebBrowser
	{
		readonly SynchronizationContext ui;
		readonly CookieContainer cookies = new CookieContainer();
		readonly Navigation navigation;
		Document document;
		int loads;

		public WebBrowser()
		{
			// the UI thread's context (Mono's Control installs it before the engine is made)
			ui = SynchronizationContext.Current ?? new SynchronizationContext();
			document = new Document(this, "about:blank", "", Encoding.UTF8);
			navigation = new Navigation(this);
		}

		public bool Load(IntPtr handle, int width, int height) { return true; }
		public bool Initialized { get { return true; } }
		public IDocument Document { get { return document; } }
		public INavigation Navigation { get { return navigation; } }
		public bool Offline { get; set; }

		// Mono's control calls these as it is shown, resized, focused and disposed: nothing to draw.
		public void Activate() { }
		public void Deactivate() { }
		public void FocusIn(FocusOption focus) { }
		public void FocusOut() { }
		public void Resize(int width, int height) { }
		public void Shutdown() { }

		public IWindow Window { get { throw new NotSupportedException(); } }
		public void ExecuteScript(string script) { throw new NotSupportedException(); }
		public void Render(byte[] data) { throw new NotSupportedException(); }
		public void Render(string html) { throw new NotSupportedException(); }
		public void Render(string html, string uri, string contentType) { throw new NotSupportedException(); }

#pragma warning disable 67
		public event AlertEventHandler Alert;
		public event ContextMenuEventHandler ContextMenuShown;
		public event CreateNewWindowEventHandler CreateNewWindow;
		public event EventHandler Focus;
		public event NodeEventHandler KeyDown;
		public event NodeEventHandler KeyPress;
		public event NodeEventHandler KeyUp;
		public event LoadCommitedEventHandler LoadCommited;
		public event LoadFinishedEventHandler LoadFinished;
		public event LoadStartedEventHandler LoadStarted;
		public event NodeEventHandler MouseClick;
		public event NodeEventHandler MouseDoubleClick;
		public event NodeEventHandler MouseDown;
		public event NodeEventHandler MouseEnter;
		public event NodeEventHandler MouseLeave;
		public event NodeEventHandler MouseMove;
		public event NodeEventHandler MouseUp;
		public event NavigationRequestedEventHandler NavigationRequested;
		public event ProgressChangedEventHandler ProgressChanged;
		public event SecurityChangedEventHandler SecurityChanged;
		public event StatusChangedEventHandler StatusChanged;
#pragma warning restore 67

		// Mono's DocumentText: the text becomes a new document at about:blank.
		internal void LoadText(string text)
		{
			Start("about:blank", () => new Document(this, "about:blank", text ?? "", Encoding.UTF8));
		}

		// Navigation.Go and form submission: the page at url (relative to the current page),
		// posted with body when it is not null.
		internal void Go(string url, byte[] body = null)
		{
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
				uri = new Uri(new Uri(document.Url), url);
			Start(uri.AbsoluteUri, () => Fetch(uri.AbsoluteUri, body));
		}

		// LoadStarted now; the page made on another thread; LoadCommited and LoadFinished on the
		// UI thread, unless a newer load has started meanwhile.
		void Start(string uri, Func<Document> make)
		{
			int load = Interlocked.Increment(ref loads);
			if (LoadStarted != null)
				LoadStarted(this, new LoadStartedEventArgs(uri, ""));
			ThreadPool.QueueUserWorkItem(state =>
			{
				Document doc = make();
				ui.Post(s =>
				{
					if (load != loads)
						return;
					document = doc;
					if (LoadCommited != null)
						LoadCommited(this, new LoadCommitedEventArgs(doc.Url));
					if (LoadFinished != null)
						LoadFinished(this, new LoadFinishedEventArgs(doc.Url));
				}, null);
			});
		}

		// The page, decoded by the response's charset, else its meta charset; an error status
		// shows the server's page, a failed request an empty one, as a browser would.
		Document Fetch(string url, byte[] body)
		{
			try
			{
				HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
				req.CookieContainer = cookies;
				if (body != null)
				{
					req.Method = "POST";
					req.ContentType = "application/x-www-form-urlencoded";
					req.ContentLength = body.Length;
					using (Stream st = req.GetRequestStream())
						st.Write(body, 0, body.Length);
				}
				HttpWebResponse res;
				try
				{
					res = (HttpWebResponse)req.GetResponse();
				}
				catch (WebException e) when (e.Response != null)
				{
					res = (HttpWebResponse)e.Response;
				}
				using (res)
				using (MemoryStream ms = new MemoryStream())
				{
					res.GetResponseStream().CopyTo(ms);
					byte[] bytes = ms.ToArray();
					Encoding enc = Charset(res.ContentType, bytes);
					return new Document(this, res.ResponseUri.AbsoluteUri, enc.GetString(bytes), enc);
				}
			}
			catch (System.Exception)
			{
				return new Document(this, url, "", Encoding.UTF8);
			}
		}

		static Encoding Charset(string contentType, byte[] bytes)
		{
			Match m = Regex.Match(contentType ?? "", "charset=\"?([\\w-]+)", RegexOptions.IgnoreCase);
			if (!m.Success)
				m = Regex.Match(Encoding.ASCII.GetString(bytes, 0, Math.Min(bytes.Length, 4096)), "<meta[^>]+charset=[\"']?([\\w-]+)", RegexOptions.IgnoreCase);
			try
			{
				return m.Success ? Encoding.GetEncoding(m.Groups[1].Value) : Encoding.UTF8;
			}
			catch (ArgumentException)
			{
				return Encoding.UTF8;
			}
		}

		// Submits form as a browser does: its text, hidden and password inputs, checked checkboxes
		// and radios, the selected option of each select, its textareas and the button pressed,
		// urlencoded in the page's charset, to its action by its method.
		internal void Submit(Document page, HtmlNode form, HtmlNode button)
		{
			List<string> fields = new List<string>();
			foreach (HtmlNode n in form.Descendants())
			{
				string name = Dom.Attr(n, "name"), value = null;
				if (name == "")
					continue;
				switch (n.Name)
				{
					case "input":
						switch (Dom.Attr(n, "type").ToLowerInvariant())
						{
							case "":
							case "text":
							case "hidden":
							case "password":
								value = Dom.Attr(n, "value");
								break;
							case "checkbox":
							case "radio":
								if (n.Attributes["checked"] != null)
									value = n.Attributes["value"] != null ? Dom.Attr(n, "value") : "on";
								break;
							default:
								if (n == button)
									value = Dom.Attr(n, "value");
								break;
						}
						break;
					case "button":
						if (n == button)
							value = Dom.Attr(n, "value");
						break;
					case "select":
						value = Dom.SelectedValue(n);
						break;
					case "textarea":
						value = WebUtility.HtmlDecode(n.InnerText);
						break;
				}
				if (value != null)
					fields.Add(HttpUtility.UrlEncode(name, page.Encoding) + "=" + HttpUtility.UrlEncode(value, page.Encoding));
			}
			string data = string.Join("&", fields);
			string action = new Uri(new Uri(page.Url), Dom.Attr(form, "action")).AbsoluteUri;
			if (Dom.Attr(form, "method").ToLowerInvariant() == "post")
				Go(action, Encoding.ASCII.GetBytes(data));
			else
				Go(action.Split('?')[0] + "?" + data);
		}
	}

	class Navigation : INavigation
	{
		readonly WebBrowser browser;

		public Navigation(WebBrowser browser)
		{
			this.browser = browser;
		}

		public void Go(string url) { browser.Go(url); }
		public void Go(string url, LoadFlags flags) { browser.Go(url); }

		// Mono's control refreshes as it is shown: the page stays, and as with IE's Refresh no
		// DocumentCompleted follows.
		public void Reload() { }
		public void Reload(ReloadOption option) { }

		public bool Back() { throw new NotSupportedException(); }
		public bool Forward() { throw new NotSupportedException(); }
		public void Go(int index) { throw new NotSupportedException(); }
		public void Go(int index, bool relative) { throw new NotSupportedException(); }
		public void Home() { throw new NotSupportedException(); }
		public void Stop() { throw new NotSupportedException(); }
		public bool CanGoBack { get { throw new NotSupportedException(); } }
		public bool CanGoForward { get { throw new NotSupportedException(); } }
		public int HistoryCount { get { throw new NotSupportedException(); } }
	}
}
