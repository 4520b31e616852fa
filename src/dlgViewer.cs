/*
 * Shows one page at a time from pgctrl's list in userControl21 and lets the user step through the
 * pages in a wrap-around cycle, edit the current page, add a header or footer to the current page
 * or to every page, and search or replace across pages. The editor and replace dialogs are
 * modeless: opening one disables the toolbar through EnableButtons(false), and its close
 * notification unhooks the handlers and enables the toolbar again. Operations that span pages run
 * asynchronously: they subscribe a handler to DocumentCompleted, call MovePage, and continue in
 * that handler, which unsubscribes itself first so it runs once per page load. The caller must
 * fill pgctrl, Source and RTE before the form loads, because dlgViewer_Load reads them; dialog
 * offsets, input mode and window size are kept in Form1.regkey.
 */
using SourceViewer2 = Resale;
using System;
using System.Data;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Resale
{
	public partial class dlgViewer : Form
	{
		/// <summary>
		/// One page: index is the sort key, title goes into the caption, and doc is the page body,
		/// which edits, replacements and header/footer additions overwrite in place.
		/// </summary>
		public class DocData{
			public int		index;
			public string	title;
			public string	doc;
			public DocData(int value1,string value2,string value3)
			{
				index = value1;
				title = value2;
				doc = value3;
			}
		}
		/// <summary>
		/// index here is the position of the current page in doclst, not a DocData.index value;
		/// Sort orders the list by DocData.index.
		/// </summary>
		public class PageCtrl {
			public int		index;
			public List<DocData> doclst = new List<DocData>();
			public void Sort()
			{
				doclst.Sort(new PageComparer());
			}
			public class PageComparer : IComparer<dlgViewer.DocData>
			{
				public int Compare(dlgViewer.DocData x, dlgViewer.DocData y)
				{
					// Sorts ascending by index; for example, 2 against 5 gives -3, so 2 comes
					// first.
					return x.index - y.index;
				}
			}
		}
		public PageCtrl	pgctrl = new PageCtrl();

		public enum EditMode{
			Edit,
			Header,
			Footer,
		};

		private string	_source="";
		private string _rte;
		private dlgEditDescription editor;
		private dlgReplaceDescription replace;

		public string Source{
			get {
				return _source;
			}
			set {
				_source = value;
			}
		}

		public string RTE{
			get{
				return _rte;
			}

			set{
				_rte = value;
			}
		}

		public dlgViewer()
		{
			InitializeComponent();
		}

		/// <summary>
		/// If the list is empty, a blank placeholder page is shown so the title and text can still
		/// be set.
		/// </summary>
		private void dlgViewer_Load(object sender, EventArgs e)
		{

			userControl21.Mode = SourceViewer2.UserControl2.ModeType.text;
			userControl21.Source = _source;
			DocData doc = GetCurDoc();
			if(doc == null){
				doc = new DocData(-1,"","");
			}
			userControl21.Text = doc.doc;
			SetTitle(doc.title);
			// With a single page, wrapping would land on the same page, so navigation stays off.
			bool state = (pgctrl.doclst.Count > 1)?true:false;
			tbtForward.Enabled = state;
			tbtBack.Enabled = state;

			// With an RTE value the saved input mode from "inpmode" is restored; otherwise HTML
			// input (index 1) is forced and the choice is locked.
			if(_rte != ""){
				tcbInputMode.SelectedIndex = int.Parse((string)Form1.regkey.GetValue("inpmode","0"));
				
			}else{
				tcbInputMode.SelectedIndex = 1;
				tcbInputMode.Enabled = false;
			}
		}

		/// <summary>
		/// Closes any open child dialog, then saves the input mode and the size as
		/// "w=...&amp;h=...".
		/// </summary>
		private void dlgViewer_FormClosing(object sender, FormClosingEventArgs e)
		{
			if(editor != null)
				editor.Close();

			if(replace != null)
				replace.Close();

			Form1.regkey.SetValue("inpmode",tcbInputMode.SelectedIndex.ToString());
			Form1.regkey.SetValue("szviewer","w="+Width.ToString()+"&h="+Height.ToString());
		}

		/// <summary>
		/// Returns null only for an empty list; otherwise pgctrl.index must already be in range.
		/// </summary>
		private DocData GetCurDoc()
		{
			if(pgctrl.doclst.Count <= 0)
				return null;

			return pgctrl.doclst[pgctrl.index];
		}

		/// <summary>
		/// "Page1" gives "Page1 - ビューワ"; an empty title gives just "ビューワ".
		/// </summary>
		private void SetTitle(string text)
		{
			if(text != "")
				text += " - ";

			Text = text+"ビューワ";
		}

		void userControl21_FindNextPageCompleted()
		{
			userControl21.DocumentCompleted -= userControl21_FindNextPageCompleted;
			FindOperate();
		}

		void userControl21_FindStartPageCompleted()
		{
			userControl21.DocumentCompleted -= userControl21_FindStartPageCompleted;
			FindComplete( fdctrl.Mode, fdctrl.Key , false );
		}

		private void tbtBack_Click(object sender, EventArgs e)
		{
			MovePage( pgctrl.index-1 );
		}

		private void tbtForward_Click(object sender, EventArgs e)
		{
			MovePage( pgctrl.index+1 );
		}

		/// <summary>
		/// Wraps at both ends: with 3 pages, -1 becomes 2 and 3 becomes 0. Setting fdctrl.Page
		/// resets the match number when the page changes, and Number is then cleared anyway so each
		/// page is searched from its top.
		/// </summary>
		private void MovePage( int index )
		{
			index = ( index >= 0)?index:pgctrl.doclst.Count-1;
			index = ( index < pgctrl.doclst.Count)?index:0;
			pgctrl.index = index;

			fdctrl.Page = pgctrl.index;
			fdctrl.Number = 0;
			DocData doc = GetCurDoc();
			SetTitle(doc.title);
			userControl21.Text = doc.doc;

			// Only the plain edit editor follows page changes; header and footer editors keep
			// their text.
			if(editor != null && editor.command == tbtEdit.ToolTipText)
				editor.EditText = doc.doc;
		}


		/// <summary>
		/// Search state shared across pages: mode, case flag, key, replacement text, the current
		/// position (page and match number) and the position where the search started. A number of
		/// 0 means nothing is matched yet on the page.
		/// </summary>
		public class FindCtrl
		{
			public enum FindMode{
				Find,
				ReplaceAndFind,
				ReplaceAll,
			};
			private FindMode	_mode;
			private bool		_enbcase;
			private string		_key = "";

			private bool		_second;
			private string		_text;

			public FindMode Mode{
				get{
					return _mode;
				}
				// Replacing needs an existing match, so ReplaceAndFind with number 0 becomes Find;
				// ReplaceAll restarts the page from the top.
				set{
					if(value == FindMode.ReplaceAndFind && _curpos.number == 0)
						_mode = FindMode.Find;
					else
						_mode = value;
					if(_mode == FindMode.ReplaceAll)
						_curpos.number = 0;
				}
			}

			public bool EnbCase{
				get{
					return _enbcase;
				}
				set{
					_enbcase = value;
				}
			}

			public string Key{
				get{
					return _key;
				}
				set{
					// A new key restarts match counting on the page.
					if(_key != value){
						_key = value;
						_curpos.number = 0;
					}
				}
			}

			private class Position
			{
				public int page;
				public int number;
			}

			private Position _curpos = new Position();
			private Position _savpos = new Position();

			public int Page{
				get{
					return _curpos.page;
				}
				set{
					if(_curpos.page != value){
						_curpos.page = value;
						_curpos.number = 0;
					}
				}
			}
			public int Number{
				get{
					return _curpos.number;
				}
				set{
					_curpos.number = value;
				}
			}

			/// <summary>
			/// For ReplaceAll the first call on a page only finds, and later calls replace the
			/// previous match and then find the next one.
			/// </summary>
			public FindMode GetMode(){
				return (_mode == FindMode.ReplaceAll)?((Number != 0)?FindMode.ReplaceAndFind:FindMode.Find):_mode;
			}

			public void SavePosition(){
				_savpos.page = _curpos.page;
				_savpos.number = _curpos.number;
				_second = false;
			}

			/// <summary>
			/// Decides whether to go on to page nxtpg. With 3 pages and a start at page 0, match 2,
			/// pages 1 and 2 are allowed. The wrap back to page 0 is allowed once, since the first
			/// part of that page is unsearched, and sets _second. The next step, to page 1, returns
			/// false. If the start number was 0, reaching the start page ends at once.
			/// </summary>
			public bool CheckAround( int nxtpg ){
				if(nxtpg == _savpos.page){
					if(_savpos.number > 0 && _second == false)
					{
						_second = true;
						return true;
					}
					return false;
				}
				if(_second == true)
					return false;
				return true;
			}

			public bool CheckSavePage()
			{
				return (_curpos.page == _savpos.page)?true:false;
			}

			public int GetSavePage()
			{
				return _savpos.page;
			}

			public string Text{
				get{
					return _text;
				}
				set{
					_text = value;
				}
			}
		}
		private FindCtrl fdctrl = new FindCtrl();

		/// <summary>
		/// Runs when the replace dialog raises Find. SavePosition comes last so the saved start
		/// reflects any reset made by the Mode and Key setters; a new key saves number 0.
		/// </summary>
		public void replace_Find( FindCtrl.FindMode mode , bool enbcase , string key , string text )
		{
			Activate();
			replace.EnableButtons( false);
			fdctrl.Mode = mode;
			fdctrl.EnbCase = enbcase;
			fdctrl.Key = key;
			fdctrl.Text = text;
			fdctrl.SavePosition();
			FindOperate();
		}

		/// <summary>
		/// param holds mode, case flag, key, current number, replacement text, and 0 for ReplaceAll
		/// or 1 otherwise. Find returns the next number, and 0 when the page has no further match.
		/// </summary>
		private void FindOperate()
		{
			object[] param = new object[6];
			do{
				param[0] = fdctrl.GetMode();
				param[1] = fdctrl.EnbCase;
				param[2] = fdctrl.Key;
				param[3] = fdctrl.Number;
				param[4] = fdctrl.Text;
				param[5] = (fdctrl.Mode == FindCtrl.FindMode.ReplaceAll)?0:1;
				fdctrl.Number = userControl21.Find(param);
				// When the last slot, read after the call, equals ReplaceAndFind, the control's
				// text is copied into the page so the replacement survives a page change.
				if((FindCtrl.FindMode)param[param.Length-1] == FindCtrl.FindMode.ReplaceAndFind)
					pgctrl.doclst[pgctrl.index].doc = userControl21.Text;
				// The page is exhausted. The search moves on to the next page (wrapping, with the
				// control hidden during the hop), or searches the same page again from the top
				// when only one page exists. Once the lap is done it goes back to the start page
				// if needed and then reports not found.
				if(fdctrl.Number == 0){
					if(fdctrl.Mode == FindCtrl.FindMode.ReplaceAndFind)
						fdctrl.Mode = FindCtrl.FindMode.Find;
					int pagenumber = (fdctrl.Page == pgctrl.doclst.Count-1)?0:fdctrl.Page+1;
					if(fdctrl.CheckAround(pagenumber)){
						if(pagenumber != fdctrl.Page){
							userControl21.Visible = false;
							userControl21.DocumentCompleted += userControl21_FindNextPageCompleted;
							MovePage(pagenumber);
						}else{
							fdctrl.Number = 0;
							FindOperate();
						}
					}else{
						if(fdctrl.CheckSavePage() == false)
						{
							userControl21.DocumentCompleted += userControl21_FindStartPageCompleted;
							MovePage( fdctrl.GetSavePage() );
						}else{
							FindComplete( fdctrl.Mode , fdctrl.Key , false );
						}
						userControl21.Visible = true;
					}
					return;
				}
			}while(fdctrl.Mode == FindCtrl.FindMode.ReplaceAll);
			if(fdctrl.Mode != FindCtrl.FindMode.ReplaceAll){
				FindComplete( fdctrl.Mode , fdctrl.Key , true );
				userControl21.Visible = true;
			}
		}

		/// <summary>
		/// The replace dialog is hidden while the message box is up. Its buttons are enabled again
		/// in every case, since replace_Find disabled them.
		/// </summary>
		private void FindComplete(FindCtrl.FindMode mode,string key,bool result)
		{
			if(mode != FindCtrl.FindMode.ReplaceAll && result == false)
			{
				replace.Visible = false;
				MessageBox.Show("\""+key+"\"が見つかりません。", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				replace.Visible = true;
			}
			replace.EnableButtons( true);
		}
		/// <summary>
		/// The combo index is cast straight to UserControl1.ModeType, so the item order must match
		/// that enum. Edits apply to the current page only.
		/// </summary>
		private void tbtEdit_Click(object sender, EventArgs e)
		{
			editor = new dlgEditDescription(this);
			editor.mode = (SourceViewer2.UserControl1.ModeType)tcbInputMode.SelectedIndex;
			editor.diff = GetDiff((string)Form1.regkey.GetValue("editpos",""));
			editor.size = dlgEditDescription.EditorSize.Middle;
			editor.command = tbtEdit.ToolTipText;
			editor.RTE = RTE;
			editor.EditText = pgctrl.doclst[pgctrl.index].doc;
			editor.EnableApplyAll = false;
			editor.Apply += ED_Apply;
			editor.NoticeResized += ED_NoticeResized;
			editor.NoticeClose +=ED_NoticeClose;
			EnableButtons(false);
			editor.Show();
		}
		void ED_NoticeResized()
		{
			Form1.regkey.SetValue("editpos",SetDiff(editor,this));
		}

		/// <summary>
		/// Offset of src from dst. With the viewer at (100,100) and the editor at (400,150), this
		/// gives "x=-300&amp;y=-50".
		/// </summary>
		private string SetDiff(Form dst , Form src )
		{
			Point pt = src.Location;
			Size diff = new Size(pt.X - dst.Location.X , pt.Y - dst.Location.Y );
			return "x="+diff.Width.ToString()+"&y="+diff.Height.ToString();
		}

		/// <summary>
		/// Parses the SetDiff format, which must have x first and y second: "x=-300&amp;y=-50"
		/// becomes Size(-300,-50). Returns null when nothing is stored.
		/// </summary>
		private object GetDiff(string str)
		{
			if(str != ""){
				string[] pairs=str.Split(new char[]{'&'});
				string[] pair=pairs[0].Split(new char[]{'='});
				int x = int.Parse(pair[1]);
				pair=pairs[1].Split(new char[]{'='});
				int y = int.Parse(pair[1]);
				return new Size(x,y);
			}
			return null;
		}
		/// <summary>
		/// Back and Forward are left out, so pages can still be changed while a dialog is open.
		/// </summary>
		private void EnableButtons( bool state )
		{
			tbtEdit.Enabled = state;
			tbtAddHeader.Enabled = state;
			tbtAddFooter.Enabled = state;
			// The mode stays fixed when there is no RTE (see the load).
			tcbInputMode.Enabled = state && _rte != "";
			tbtReplace.Enabled = state;
		}

		/// <summary>
		/// Unhooks the events and nulls editor; MovePage, ResizeEnd and FormClosing treat null as
		/// no open editor.
		/// </summary>
		void ED_NoticeClose()
		{
			EnableButtons(true);
			editor.Apply -= ED_Apply;
			editor.NoticeResized -= ED_NoticeResized;
			editor.NoticeClose -= ED_NoticeClose;
			editor = null;
		}

		void ED_Apply(string text)
		{
			pgctrl.doclst[pgctrl.index].doc = text;
			userControl21.Text = pgctrl.doclst[pgctrl.index].doc;
		}

		/// <summary>
		/// Header and footer editors share "hdftpos"; Tag carries the type that HF_Apply and
		/// HF_ApplyAll read back.
		/// </summary>
		private void tbtAddHeader_Click(object sender, EventArgs e)
		{
			editor = new dlgEditDescription(this);
			editor.mode = (SourceViewer2.UserControl1.ModeType)tcbInputMode.SelectedIndex;
			editor.diff = GetDiff((string)Form1.regkey.GetValue("hdftpos",""));
			editor.size = dlgEditDescription.EditorSize.Small;
			editor.command = tbtAddHeader.ToolTipText;
			editor.RTE = RTE;
			editor.EnableApplyAll = true;
			editor.Tag = AddCtrl.AddType.Header;
			editor.Apply += HF_Apply;
			editor.ApplyAll += HF_ApplyAll;
			editor.NoticeResized += HF_NoticeResized;
			editor.NoticeClose += HF_NoticeClose;
			EnableButtons(false);
			editor.Show();
		}

		private void tbtAddFooter_Click(object sender, EventArgs e)
		{
			editor = new dlgEditDescription(this);
			editor.mode = (SourceViewer2.UserControl1.ModeType)tcbInputMode.SelectedIndex;
			editor.diff = GetDiff((string)Form1.regkey.GetValue("hdftpos",""));
			editor.size = dlgEditDescription.EditorSize.Small;
			editor.command = tbtAddFooter.ToolTipText;
			editor.RTE = RTE;
			editor.EnableApplyAll = true;
			editor.Tag = AddCtrl.AddType.Footer;
			editor.Apply += HF_Apply;
			editor.ApplyAll += HF_ApplyAll;
			editor.NoticeResized += HF_NoticeResized;
			editor.NoticeClose += HF_NoticeClose;
			EnableButtons(false);
			editor.Show();
		}

		void HF_NoticeResized()
		{
			Form1.regkey.SetValue("hdftpos",SetDiff(editor,this));
		}

		void HF_NoticeClose()
		{
			EnableButtons(true);
			editor.Apply -= HF_Apply;
			editor.ApplyAll -= HF_ApplyAll;
			editor.NoticeResized -= HF_NoticeResized;
			editor.NoticeClose -= HF_NoticeClose;
			editor = null;
		}

		/// <summary>
		/// State of a header or footer addition; SavePage is the page where an all-pages run
		/// started.
		/// </summary>
		public class AddCtrl
		{
			public enum AddMode{
				Current,
				All,
			};
			public enum AddType{
				Header,
				Footer,
			};
			AddType	_type;
			public AddType Type{
				get{
					return _type;
				}
				set{
					_type = value;
				}
			}
			AddMode	_mode;
			public AddMode Mode{
				get{
					return _mode;
				}
				set{
					_mode = value;
				}
			}

			string _text;
			public string Text{
				get{
					return _text;
				}
				set{
					_text = value;
				}
			}
			int	_savepage;
			public int SavePage{
				get{
					return _savepage;
				}
				set{
					_savepage = value;
				}
			}
		}

		private AddCtrl	adctrl = new AddCtrl();

		void HF_Apply(string text)
		{
			adctrl.Type = (AddCtrl.AddType)editor.Tag;
			adctrl.Mode = AddCtrl.AddMode.Current;
			adctrl.Text = AddDefaultFont(text);

			AddOperation();
		}

		/// <summary>
		/// Hides the control during the run; AddOperation shows it again at the end.
		/// </summary>
		void HF_ApplyAll(string text)
		{
			userControl21.Visible = false;
			adctrl.Type = (AddCtrl.AddType)editor.Tag;
			adctrl.Mode = AddCtrl.AddMode.All;
			adctrl.Text = AddDefaultFont(text);
			adctrl.SavePage= pgctrl.index;

			AddOperation();
		}

		/// <summary>
		/// Wraps non-empty text in a FONT tag with the default face, size 3 and black; empty text
		/// stays empty.
		/// </summary>
		private string AddDefaultFont(string text)
		{
			return (text != "")?"<FONT face='"+Form1.DEFAULT_RTEFONT+"' size=3 color=#000000>"+text+"</FONT>":"";
		}

		/// <summary>
		/// Add returns the new page text, which is stored. In All mode it steps to the next page
		/// (wrapping) and repeats from AddNextPageCompleted. For example, 3 pages starting at 1 are
		/// done in the order 1, 2, 0, and the run stops when the next page would be 1 again.
		/// </summary>
		private void AddOperation()
		{
			object[] param = new object[]{adctrl.Type,adctrl.Text};
			pgctrl.doclst[pgctrl.index].doc = (string)userControl21.Add(param);
			if(adctrl.Mode == AddCtrl.AddMode.All){
				int pagenum = (pgctrl.index +1 < pgctrl.doclst.Count)?pgctrl.index+1:0;
				if(pagenum != adctrl.SavePage){
					userControl21.DocumentCompleted += userControl21_AddNextPageCompleted;
					MovePage(pagenum);
				}else{
					// Returns to the start page unless the run never left it, which is the case
					// with a single page.
					if(pgctrl.index != pagenum)
						MovePage( adctrl.SavePage );
					userControl21.Visible = true;
				}
			}
		}

		void userControl21_AddNextPageCompleted()
		{
			userControl21.DocumentCompleted -= userControl21_AddNextPageCompleted;
			AddOperation();
		}

		/// <summary>
		/// Searching runs with the control in html mode; replace_NoticeClose restores text mode and
		/// reloads the page.
		/// </summary>
		private void tbtReplace_Click(object sender, EventArgs e)
		{
			userControl21.Mode = SourceViewer2.UserControl2.ModeType.html;
			userControl21.Text = pgctrl.doclst[pgctrl.index].doc;
			replace = new dlgReplaceDescription(this);
			replace.diff = GetDiff((string)Form1.regkey.GetValue("reppos",""));
			replace.Find += replace_Find;
			replace.NoticeResized += replace_NoticeResized;
			replace.NoticeClose += replace_NoticeClose;
			EnableButtons(false);
			replace.Show();
		}

		void replace_NoticeResized()
		{
			Form1.regkey.SetValue("reppos",SetDiff(replace,this));
		}

		void replace_NoticeClose()
		{
			if(userControl21.Mode == SourceViewer2.UserControl2.ModeType.html){
				userControl21.Mode = SourceViewer2.UserControl2.ModeType.text;
				userControl21.Text = pgctrl.doclst[pgctrl.index].doc;
			}
			EnableButtons(true);
			replace.Find -= replace_Find;
			replace.NoticeResized -= replace_NoticeResized;
			replace.NoticeClose -= replace_NoticeClose;
			replace = null;
		}

		/// <summary>
		/// DialogResult is set before Close, so it is already set when FormClosing saves settings.
		/// </summary>
		private void tbtCancel_Click(object sender, EventArgs e)
		{
			DialogResult = System.Windows.Forms.DialogResult.Cancel;
			Close();
		}

		private void tbtOK_Click(object sender, EventArgs e)
		{
			DialogResult = System.Windows.Forms.DialogResult.OK;
			Close();
		}

		/// <summary>
		/// Moving or resizing the viewer changes the dialogs' relative offsets, so the offsets are
		/// stored again. An editor opened by the edit button uses "editpos"; header and footer
		/// editors use "hdftpos".
		/// </summary>
		private void dlgViewer_ResizeEnd(object sender, EventArgs e)
		{
			if(editor != null){
				string param;
				if(editor.command == tbtEdit.ToolTipText){
					param = "editpos";
				}else{
					param = "hdftpos";
				}
				Form1.regkey.SetValue(param ,SetDiff( editor , this) );
			}
			if(replace != null){
				Form1.regkey.SetValue("reppos" ,SetDiff( replace , this) );
			}
		}

		/// <summary>
		/// Reports that Internet Explorer active scripting is not enabled and closes the viewer.
		/// </summary>
		void userControl21_JavascriptError()
		{
			MessageBox.Show("Internet Explorer のアクティブ スクリプトが有効ではありません。" , Application.ProductName , MessageBoxButtons.OK , MessageBoxIcon.Exclamation );
			Close();
		}
	}
}
