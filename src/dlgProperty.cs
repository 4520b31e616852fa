/*
 * Shows an HTML form from Source inside a WebBrowser and links it to the host through page script
 * calls and events. After DocumentCompleted it checks that scripting works, hooks the page's
 * "loaded" element, and polls IsDomReady every 10 ms. Whichever of the two comes first runs
 * loaded_onclick, which wires the three image buttons and raises DomReady so subscribers can fill
 * the page from Page and Data. Image clicks raise AppendImage or RemoveImage, and OK raises
 * OkClick before closing. The public helpers let subscribers read and write image slots "1" to
 * "3".
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.IO;

namespace Resale {
	public partial class dlgProperty : Form {
		#region Structures

		/// <summary>
		/// This class reads none of these fields. It only passes them to the DomReady and OkClick
		/// handlers.
		/// </summary>
		public class PageInfo {
			public string name;
			public string type;
			public int cwd;
			public int wwd;
			public int wht;
			public string row = "";
			public Element element = new Element();

			public class Element {
				public string extract = "";
				public string purge = "";
			}
		}

		#endregion

		#region Constants

		#endregion

		#region Field Region

		private Form1 _mainform;
		private string _source;
		private PageInfo _page;
		private Form1.ItemData _data;
		/// <summary>
		/// When false, loaded_onclick calls the page's EnableDescriptionRTE(false).
		/// </summary>
		private bool _rte = true;
		public bool RTE {
			get { return _rte; }
			set { _rte = value; }
		}

		#endregion

		#region Events/Delegates

		public delegate void DomReadyDelegate(object sender, PageInfo page, HtmlDocument doc, Form1.ItemData data);
		public event DomReadyDelegate DomReady;
		public delegate void OkClickDelegate(object sender, PageInfo page, HtmlDocument doc, Form1.ItemData data);
		public event OkClickDelegate OkClick;
		public delegate void AppendImageDelegate(object sender, string no, HtmlDocument doc, Form1.ItemData data);
		public event AppendImageDelegate AppendImage;
		public delegate void RemoveImageDelegate(object sender, string no, HtmlDocument doc, Form1.ItemData data);
		public event RemoveImageDelegate RemoveImage;

		#endregion

		#region Properties

		public string Source {
			get { return _source; }
			set { _source = value; }
		}

		public PageInfo Page {
			get { return _page; }
			set { _page = value; }
		}

		public Form1.ItemData Data {
			get { return _data; }
			set { _data = value; }
		}

		public bool WebVsb {
			get { return webBrowser1.Visible; }
			set { webBrowser1.Visible = value; }
		}

		#endregion

		#region Constructor

		public dlgProperty(Form1 value) {
			InitializeComponent();
			_mainform = value;
		}

		#endregion

		#region Event Handler

		private void dlgProperty_Load(object sender, EventArgs e) {
			// Assigning DocumentText starts loading the page, and DocumentCompleted follows.
			webBrowser1.DocumentText = _source;
		}

		private void webBrowser1_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e) {
			try {
				// The result is only a probe. If scripting is off or the function is missing, the
				// call or the bool cast throws, and the catch warns and closes the dialog.
				bool b = (bool)webBrowser1.Document.InvokeScript("CheckJavascript", null);
				HtmlElement item = webBrowser1.Document.GetElementById("loaded");
				item.AttachEventHandler("onclick", loaded_onclick);
				// Polling gives a second way to reach loaded_onclick if the page never clicks
				// "loaded".
				timer1.Interval = 10;
				timer1.Enabled = true;
				timer1.Start();
			} catch (Exception) {
				MessageBox.Show("Internet Explorer のアクティブ スクリプトが有効ではありません。", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				Close();
			}
		}

		private void loaded_onclick(object sender, EventArgs e) {
			// The timer stops first so that a later tick cannot run this setup again.
			timer1.Stop();
			timer1.Enabled = false;
			if (!_rte) {
				webBrowser1.Document.InvokeScript("EnableDescriptionRTE", new object[] {false});
			}

			HtmlElement item = webBrowser1.Document.GetElementById("image_button1");
			item.AttachEventHandler("onclick", image1_onclick);
			item = webBrowser1.Document.GetElementById("image_button2");
			item.AttachEventHandler("onclick", image2_onclick);
			item = webBrowser1.Document.GetElementById("image_button3");
			item.AttachEventHandler("onclick", image3_onclick);

			DomReady(this, _page, webBrowser1.Document, _data);
		}

		/// <summary>
		/// The order of the argument array must match the parameters of the page's setImage
		/// function.
		/// </summary>
		public void SetImage(HtmlDocument doc, string no, Form1.ItemData.ImageData data, bool stbtn, bool last, string noimg) {
			doc.InvokeScript("setImage", new object[] {no
				, data.path
				, data.width
				, data.height
				, stbtn
				, data.comment
				, last
				, noimg});
		}

		public void SetImageButton(HtmlDocument doc, string no, int mode, bool state) {
			doc.InvokeScript("setImageButton", new object[] {no, mode, state});
		}

		public void SetDD(HtmlDocument doc, string noimg) {
			FileInfo info = new FileInfo(noimg);
			doc.InvokeScript("setDD", new object[] {info.Name});
		}

		public void GetImage(HtmlDocument doc, string no, Form1.ItemData.ImageData img) {
			// The returned script object is read through late-bound property gets, because its
			// members are known only to the page.
			object o = doc.InvokeScript("getImage", new object[]{no, "noimage.jpg"});
			img.path = o.GetType().InvokeMember("path", BindingFlags.GetProperty, null, o, null).ToString();
			img.width = o.GetType().InvokeMember("width", BindingFlags.GetProperty, null, o, null).ToString();
			img.height = o.GetType().InvokeMember("height", BindingFlags.GetProperty, null, o, null).ToString();
			img.comment = o.GetType().InvokeMember("comment", BindingFlags.GetProperty, null, o, null).ToString();
		}

		/// <summary>
		/// Opens the category picker with the hidden field's current ID preselected. On OK it
		/// writes both the shown path and the new ID back to the page.
		/// </summary>
		public void category_onclick(object sender, EventArgs e) {
			HtmlElement item = webBrowser1.Document.GetElementById("category");
			dlgCategory dlg = new dlgCategory(_mainform);
			dlg.selectedid = item.GetAttribute("value");
			if (dlg.ShowDialog() == DialogResult.OK) {
				HtmlElement item1 = webBrowser1.Document.GetElementById("category_path");
				item1.InnerText = dlg.selectedpath;
				item.SetAttribute("value", dlg.selectedid);
			}
			dlg.Dispose();
		}

		public void DescriptionRTE_onclick(object sender, EventArgs e) {
			description_onclick(UserControl1.ModeType.text);
		}

		public void DescriptionHTML_onclick(object sender, EventArgs e) {
			description_onclick(UserControl1.ModeType.html);
		}

		/// <summary>
		/// The editor starts from the hidden Description value and writes its text back only on OK.
		/// It is disposed either way.
		/// </summary>
		private void description_onclick(UserControl1.ModeType mode) {
			HtmlElement item = webBrowser1.Document.GetElementById("Description");
			dlgEditDescription dlg = new dlgEditDescription(this);
			dlg.mode = mode;
			dlg.size = dlgEditDescription.EditorSize.Middle;
			dlg.RTE = _mainform.EmbedRTEFont(_mainform.rteedit.source);
			dlg.EditText = item.GetAttribute("value");
			if (dlg.ShowDialog() == DialogResult.OK) {
				item.SetAttribute("value", dlg.EditText);
			}
			dlg.Dispose();
		}

		public void image1_onclick(object sender, EventArgs e) {
			image_onclick("1");
		}

		public void image2_onclick(object sender, EventArgs e) {
			image_onclick("2");
		}

		public void image3_onclick(object sender, EventArgs e) {
			image_onclick("3");
		}

		private void image_onclick(string no) {
			// The page script reports the button mode. A mode above zero means append, and
			// anything else means remove.
			if (GetImageButtonMode(webBrowser1.Document, no) > 0) {
				if (AppendImage != null)
					AppendImage(this, no, webBrowser1.Document, _data);
			} else if (RemoveImage != null) {
				RemoveImage(this, no, webBrowser1.Document, _data);
			}
		}

		private int GetImageButtonMode(HtmlDocument doc, string no) {
			return (int)doc.InvokeScript("getImageButtonMode", new object[] {no});
		}

		private bool GetImageButtonState(HtmlDocument doc, string no) {
			return (bool)doc.InvokeScript("getImageButtonState", new object[] {no});
		}

		/// <summary>
		/// Reads all three slots, moves every slot after no one place down, and blanks the last
		/// slot. Example: no=2 copies slot 3 into slot 2 and empties slot 3, leaving slot 1
		/// unchanged.
		/// </summary>
		public void ShiftImages(HtmlDocument doc, int no) {
			Form1.ItemData.ImageData[] images = new Form1.ItemData.ImageData[3];
			for (int i = 0; i < images.Length; i++) {
				images[i] = new Form1.ItemData.ImageData();
				GetImage(doc, (i + 1).ToString(), images[i]);
			}
			for (int i = no - 1; i < (images.Length - 1); i++) {
				images[i].path = images[i + 1].path;
				images[i].width = images[i + 1].width;
				images[i].height = images[i + 1].height;
				images[i].comment = images[i + 1].comment;
			}
			images[images.Length - 1].path = "";
			images[images.Length - 1].width = "";
			images[images.Length - 1].height = "";
			images[images.Length - 1].comment = "";

			SetImage(doc, "1", images[0], true, true, _mainform.noimg);
			// The flag passed as last is true only when the slot before holds an image. So after a
			// shift that leaves only slot 1 filled, slot 2 gets true and slot 3 gets false.
			SetImage(doc, "2", images[1], true, images[0].path != "", _mainform.noimg);
			SetImage(doc, "3", images[2], true, images[1].path != "", _mainform.noimg);
		}

		private void tbtOK_Click(object sender, EventArgs e) {
			// OkClick is raised before Close, so handlers can still read the live document.
			OkClick(this, _page, webBrowser1.Document, _data);
			DialogResult = DialogResult.OK;
			Close();
		}

		private void tbtCancel_Click(object sender, EventArgs e) {
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void timer1_Tick(object sender, EventArgs e) {
			// Runs every 10 ms until the page reports its DOM as ready.
			if ((bool)webBrowser1.Document.InvokeScript("IsDomReady")) {
				loaded_onclick(null, null);
			}
		}

		#endregion

		#region Subroutine

		#endregion
	}
}
