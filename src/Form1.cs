/*
 * Drives the main form's lifecycle and item grid: FinishLoad restores settings and registry
 * values, then either runs a command-line job or logs in, fetches the viewer and editor sources
 * and loads the item list. ReadConfig downloads an XML config and fills shared state (help menu,
 * HTML sources, property pages, ads, user agent) that later methods rely on, retrying once with
 * the default URL. SetItemData renders one ItemData into a grid row and stores the object in the
 * row's Tag, which the image and URL routines read back. Image loading runs on the imageobj
 * worker: PreImageObject locks the UI, worker callbacks marshal onto the UI thread, and
 * PostImageObject unlocks it. Form1_FormClosing saves everything in interactive mode, or writes
 * the log and may shut down the PC in command-line mode.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Web;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;

namespace Resale
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Must run after settings and the config are in place; the order is settings, grid setup,
        /// registry values, command line, then either the interactive startup or the command-line
        /// step.
        /// </summary>
        private void FinishLoad()
        {
            // When no saved setting can be loaded, the user must fill in the settings dialog; the
            // dialog edits a copy so a cancel leaves this.setting untouched.
            if (!LoadSetting())
            {
                dlgSetting f = new dlgSetting();
                f.setting.Copy(this.setting);
                if (f.ShowDialog() == DialogResult.OK)
                {
                    this.setting.Copy(f.setting);
                }
                else
                {
                    redcfg = false;     // ends without asking or saving, as when the config is not read
                    this.Close();
                    return;
                }
            }
            // Builds one Icon per state image so icoState[i] lines up with imageList2 index i, the
            // same index SetItemData uses for data.state.
            icoState = new Icon[imageList2.Images.Count];
            for (int i = 0; i < imageList2.Images.Count; i++)
            {
                icoState[i] = MakeIcon(imageList2.Images[i], imageList2.Images[i].Width, true);
            }
            //filter to thumbnail
            foreach (DataGridViewColumn col in dgvItem.Columns)
            {
                if (col.GetType() == typeof(DataGridViewImageColumn))
                {
                    // A null NullValue makes empty image cells draw nothing instead of the grid's
                    // default placeholder image.
                    col.DefaultCellStyle.NullValue = null;
                }
            }
            FileInfo fi = new FileInfo(Assembly.GetExecutingAssembly().Location);
            // The placeholder image is expected beside the executable; GetImageValue loads it for
            // rows with no image path.
            noimg = fi.Directory.FullName + "\\noimage.jpg";

            this.Text = this.setting.YahooJapanID + " - " + Application.ProductName;

            // Each registry read falls back to a default when the value is absent; the casts
            // assume the types that Form1_FormClosing writes back (ints, and strings for
            // TemplateVisible).
            tcbClosedItem.SelectedIndex = (int)regkey.GetValue("ClosedItem", 1);
            tudSubmitInterval.Value = (int)regkey.GetValue("SubmitInterval", 300);
            tcbClosingMode.SelectedIndex = (int)regkey.GetValue("ClosingMode", 0);
            // The closing-time combo is preselected by the current hour, so index 0 to 23 must map
            // to hours.
            tcbClosingTime.SelectedIndex = DateTime.Now.Hour;
            // TemplateVisible is kept as the string form of a bool ("True"/"False"), matching the
            // ToString call used when saving.
            tmiTemplateVisible.Checked = bool.Parse((string)regkey.GetValue("TemplateVisible", "True"));
            tudCopyCount.Value = (int)regkey.GetValue("CopyCount", 1);
            ttxCopyPrefix.Text = (string)regkey.GetValue("CopyPrefix", "");

            ReadColumns();
            SetRowHeight();

            GetCommandArg(Environment.GetCommandLineArgs());

            // Interactive startup; the command-line branch skips login prompts, viewer download
            // and data loading and hands control to CmdlinStep.
            if (!this.cmdlin.IsCommandLine)
            {
                // With no stored response the user is offered a token request; login runs either
                // way.
                if (!LoadResponse())
                {
                    if (MessageBox.Show(
                        "Yahoo JAPAN ID '" + this.setting.YahooJapanID + "' は Session Handle を取得していません。取得しますか？",
                        Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        GetRequestToken();
                    }
                }
                Login(this.setting.YahooJapanID, this.setting.Password);
                // The RTE source is only fetched when the viewer source succeeded; a failed viewer
                // disables the menu item that opens it.
                if (viewer.GetSource(this))
                {
                    if (!rteedit.GetSource(this))
                    {
                        MessageBox.Show("RTE取得に失敗しました。",
                            Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
                else
                {
                    MessageBox.Show("ビューワ取得に失敗しました。",
                        Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    tmiOpenViewer.Enabled = false;
                }
                LoadData();
                if (setting.DispImageOnStartup)
                {
                    // -1 asks GetImageObject for every row rather than the selected ones.
                    GetImageObject(-1);
                }

                TemplateCount = GetTemplateCount();
                lblItemCount.Text = GetItemCount().ToString();

                if (adsctrl.HasAds)
                {
                    // The ads interval is in minutes; for example 5 becomes 5 * 60000 = 300000 ms
                    // for the timer.
                    tmrAds.Interval = adsctrl.interval * 60000;
                    tmrAds.Enabled = true;
                    tmrAds.Start();
                }
            }
            else
            {
                // The test flag is copied before CmdlinStep starts so the submitter sees it from
                // the first step.
                submititem.test = this.cmdlin.test;
                this.CmdlinStep();
            }
        }
        /// <summary>
        /// Deletes every file directly inside the per-user application data folder named by
        /// Application.CompanyName; subfolders are left alone.
        /// </summary>
        private void RemoveAllResponse()
        {
            string app = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + Application.CompanyName;
            DirectoryInfo dir = new DirectoryInfo(app);
            if (dir.Exists)
            {
                FileInfo[] fiarr = dir.GetFiles();

                for (int i = 0; i < fiarr.Length; i++)
                {
                    // A file that cannot be deleted is skipped so the rest are still removed.
                    try
                    {
                        File.Delete(fiarr[i].FullName);
                    }
                    catch (Exception) { }
                }
            }
        }
        private bool IsLogin()
        {
            // Login state is inferred purely from holding at least one cookie.
            return (Cookies.Count > 0);
        }
        #region コンフィグ
        /// <summary>
        /// Builds execYDN from the registry config key, falling back to defaultYDN field by field;
        /// the fallbacks are whatever defaultYDN holds at call time, so values from GetDefaultYDN
        /// only apply if it ran first.
        /// </summary>
        private void GetYDN()
        {
            RegistryKey rk = Registry.CurrentUser.CreateSubKey("Software\\" + Application.CompanyName + "\\config");
            execYDN = new YDNParam(
                (string)rk.GetValue("appid", defaultYDN.appid),
                (string)rk.GetValue("consumerKey", defaultYDN.consumerKey),
                (string)rk.GetValue("consumerSecret", defaultYDN.consumerSecret));

        }
        /// <summary>
        /// Returns 1 when the running appid differs from the embedded one and 0 when they match;
        /// the consumer key and secret are not compared.
        /// </summary>
        private int CheckEmbedYDN()
        {
            if (execYDN.appid != embedYDN.appid)
            {
                return 1;
            }
            return 0;
        }
        /// <summary>
        /// Reads the remote XML config element by element into shared fields and returns true on
        /// success; it returns false when the property source cannot be fetched or when the config
        /// still fails after one retry.
        /// </summary>
        private bool ReadConfig()
        {
            Authentication auth = new Authentication(this);
            string licensekey;
            // The license version string is the product name plus the version with dots removed,
            // e.g. version 1.2.3 gives "<ProductName>_123".
            string licensever = Application.ProductName + "_" + version.Replace(".", "");
            dlgProperty.PageInfo page;
            int retry = 0;
            while (true)
            {
                // The config URL is the registry "url" value (or the built-in default) followed by
                // product name, dotless version and ".xml".
                RegistryKey rk = Registry.CurrentUser.CreateSubKey("Software\\" + Application.CompanyName + "\\config");
                string url = (string)rk.GetValue("url", "http://www.vendor.example/dotnet/config/")
                    + Application.ProductName + version.Replace(".", "") + ".xml";
                bool flag = false;
                XmlReader xr = null;
                try
                {
                    xr = XmlReader.Create(url);
                    // Read() leaves NodeType at None once the end of the stream is reached, which
                    // is what ends this loop.
                    while (!flag)
                    {
                        xr.Read();
                        switch (xr.NodeType)
                        {
                            case XmlNodeType.Element:
                                switch (xr.LocalName)
                                {
                                    case "AccessStatistics":
                                        // accspt is filled positionally: index 0 gets "def", index
                                        // 1 gets "org".
                                        accspt[0] = xr.GetAttribute("def");
                                        accspt[1] = xr.GetAttribute("org");
                                        break;
                                    case "HelpItem":
                                        HelpItem hi = new HelpItem();
                                        // The help text is URL-encoded in the config and decoded
                                        // as UTF-8 before it becomes a menu caption.
                                        hi.text = HttpUtility.UrlDecode(xr.GetAttribute("text"), UnicodeEncoding.UTF8);
                                        hi.url = xr.GetAttribute("url");
                                        hlpcol.Add(hi);
                                        break;
                                    case "RTEEditor":
                                        rteedit.url = xr.GetAttribute("url");
                                        rteedit.spurge = xr.GetAttribute("spurge");
                                        rteedit.epurge = xr.GetAttribute("epurge");
                                        break;
                                    case "Viewer":
                                        viewer.url = xr.GetAttribute("url");
                                        viewer.spurge = xr.GetAttribute("spurge");
                                        viewer.epurge = xr.GetAttribute("epurge");
                                        break;
                                    case "ExpDefId":
                                        expdefid.url = xr.GetAttribute("url");
                                        // int.Parse throws on a missing or non-numeric limit; that
                                        // exception lands in the catch below and counts as a
                                        // config failure.
                                        expdefid.limit = int.Parse(xr.GetAttribute("limit"));
                                        break;
                                    case "ResetExpire":
                                        {
                                            Expire xpr = new Expire(this);
                                            // This reset runs while the config is being parsed, so
                                            // on a retry it may run a second time.
                                            xpr.ResetExpire(version.Replace(".", ""), DateTime.Parse(xr.GetAttribute("date")));
                                        }
                                        break;
                                    case "Authentication":
                                        auth.Url = xr.GetAttribute("url");
                                        // GetAsyncKeyState sets the high bit (0x8000) while the
                                        // key is held, so holding F11 during startup triggers
                                        // activation with an empty key.
                                        if ((GetAsyncKeyState(Keys.F11) & 0x8000) != 0)
                                        {
                                            auth.Activation("", licensever);
                                        }
                                        break;
                                    case "YDNParams":
                                        // Default YDN values are only requested when a license key
                                        // is stored; an empty key leaves defaultYDN unchanged.
                                        licensekey = auth.ReadLicensekey();
                                        if (licensekey != "")
                                        {
                                            GetDefaultYDN(xr.GetAttribute("url"), licensekey, licensever);
                                        }
                                        break;
                                    case "Property":
                                        property.url = xr.GetAttribute("url");
                                        property.spurge = xr.GetAttribute("spurge");
                                        property.epurge = xr.GetAttribute("epurge");
                                        property.width = int.Parse(xr.GetAttribute("width"));
                                        property.height = int.Parse(xr.GetAttribute("height"));
                                        // A failed property source ends ReadConfig at once with
                                        // false, without the retry used for other errors.
                                        if (!property.GetSource(this))
                                        {
                                            MessageBox.Show("プロパティソースの取得に失敗しました。",
                                                Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                            xr.Close();
                                            return false;
                                        }
                                        break;
                                    case "Page":
                                        page = new dlgProperty.PageInfo();
                                        page.name = xr.GetAttribute("name");
                                        page.type = xr.GetAttribute("type");
                                        page.cwd = int.Parse(xr.GetAttribute("cwd"));
                                        page.wwd = int.Parse(xr.GetAttribute("wwd"));
                                        page.wht = int.Parse(xr.GetAttribute("wht"));
                                        // "row" pages take a single row attribute; every other
                                        // type uses an extract/purge pair.
                                        if (page.type == "row")
                                        {
                                            page.row = xr.GetAttribute("row");
                                        }
                                        else
                                        {
                                            page.element.extract = xr.GetAttribute("extract");
                                            page.element.purge = xr.GetAttribute("purge");
                                        }
                                        proppages.Add(page);
                                        break;
                                    case "UserAgent":
                                        MyUserAgent = xr.GetAttribute("code");
                                        break;
                                    case "CfgUrl":
                                        // A CfgUrl element replaces the stored config URL, so it
                                        // takes effect on the next read, not this one.
                                        rk.SetValue("url", xr.GetAttribute("url"));
                                        break;
                                    case "Homepage":
                                        SetHomepage(xr.GetAttribute("url"));
                                        break;
                                    case "AdsCtrl":
                                        adsctrl.interval = int.Parse(xr.GetAttribute("interval"));
                                        adsctrl.times = int.Parse(xr.GetAttribute("times"));
                                        // Only the text "true", in any case, counts as modal; a
                                        // missing attribute throws and is treated as a config
                                        // failure.
                                        adsctrl.modal = xr.GetAttribute("modal").ToLower() == "true";
                                        break;
                                    case "AdsItem":
                                        HtmlSource source = new HtmlSource();
                                        source.width = int.Parse(xr.GetAttribute("width"));
                                        source.height = int.Parse(xr.GetAttribute("height"));
                                        source.spurge = xr.GetAttribute("spurge");
                                        source.epurge = xr.GetAttribute("epurge");
                                        source.url = xr.GetAttribute("url");
                                        // The contents list is created lazily, so it stays null
                                        // when the config has no AdsItem.
                                        if (adsctrl.contents == null)
                                        {
                                            adsctrl.contents = new List<HtmlSource>();
                                        }
                                        adsctrl.contents.Add(source);
                                        break;
                                }
                                break;
                            case XmlNodeType.None:
                                flag = true;
                                break;
                        }
                    }
                    xr.Close();

                    // Help entries are named "helpitem" + index so tmiHelp_Click can map a menu
                    // item back to hlpcol; they are added only after a full successful read, so a
                    // retry cannot duplicate them.
                    if (hlpcol.Count > 0)
                    {
                        for (int i = 0; i < hlpcol.Count; i++)
                        {
                            tdbHelp.DropDownItems.Add(new ToolStripMenuItem(hlpcol[i].text, null, tmiHelp_Click, "helpitem" + i.ToString()));
                        }
                    }
                    // The version-information entry is always appended last, after the
                    // config-supplied help items.
                    tdbHelp.DropDownItems.Add(new ToolStripMenuItem("バージョン情報(&A)", null, tmiHelp_Click, "version"));
                    return true;
                }
                catch (Exception)
                {
                    if (xr != null) xr.Close();
                    // The first failure drops the stored URL so the retry uses the built-in
                    // default, and clears the lists that parsing appends to; a second failure ends
                    // the loop.
                    if (retry == 0)
                    {
                        rk.DeleteValue("url", false);
                        // The lists are read again, whole, by the retry.
                        hlpcol.Clear();
                        proppages.Clear();
                        adsctrl.contents = null;
                        retry++;
                    }
                    else
                    {
                        // The final failure shows a dialog pointing at the stored homepage and
                        // returns false, which leaves redcfg-dependent shutdown logic to the
                        // caller.
                        dlgLeadWebpage leadpage = new dlgLeadWebpage(this);
                        leadpage.Text = Application.ProductName;
                        leadpage.Msg = "コンフィグの読み込みに失敗しました。\n新しいバージョンがリリースされている可能性があります。";
                        leadpage.Url = GetHomepage();
                        leadpage.JumpClose = true;
                        leadpage.ShowDialog();
                        return false;
                    }
                }
            }
        }
        /// <summary>
        /// Posts the version and license key to the given URL and copies the three values out of
        /// the response; it is all-or-nothing, so defaultYDN only changes when all three tags are
        /// present and non-empty.
        /// </summary>
        private void GetDefaultYDN(string url, string key, string ver)
        {
            string query = "ver=" + ver + "&key=" + key;
            try
            {
                string response = PostData(url, query, false);
                NameValueCollection data = new NameValueCollection();

                string[] tag = { "ApplicationId", "ConsumerKey", "ConsumerSecret" };
                string[] vals = new string[tag.Length];
                for (int i = 0; i < tag.Length; i++)
                {
                    if ((vals[i] = GetYDNParam(response, tag[i])) == "")
                    {
                        return;
                    }
                }
                defaultYDN.appid = vals[0];
                defaultYDN.consumerKey = vals[1];
                defaultYDN.consumerSecret = vals[2];
            }
            catch (Exception) { }
        }
        /// <summary>
        /// Returns the text between the first &lt;name&gt; and the next &lt;/name&gt; after it,
        /// e.g. "&lt;ConsumerKey&gt;abc&lt;/ConsumerKey&gt;" with name "ConsumerKey" gives "abc"; a
        /// missing tag gives "".
        /// </summary>
        private string GetYDNParam(string rss, string name)
        {
            string btag = "<" + name + ">";
            string etag = "</" + name + ">";
            int iStr;
            if ((iStr = rss.IndexOf(btag)) >= 0)
            {
                rss = rss.Substring(iStr + btag.Length);
                if ((iStr = rss.IndexOf(etag)) >= 0)
                {
                    return rss.Substring(0, iStr);
                }
            }
            return "";
        }
        /// <summary>
        /// The homepage comes from the registry "home" value, written by SetHomepage when the
        /// config has a Homepage element, with a built-in fallback.
        /// </summary>
        private string GetHomepage()
        {
            RegistryKey rk = Registry.CurrentUser.CreateSubKey("Software\\" + Application.CompanyName + "\\config");
            return (string)rk.GetValue("home", "http://www.vendor.example/");
        }
        private void SetHomepage(string url)
        {
            RegistryKey rk = Registry.CurrentUser.CreateSubKey("Software\\" + Application.CompanyName + "\\config");
            rk.SetValue("home", url);
        }
        #endregion
        private void Form1_Shown(object sender, EventArgs e)
        {
            // Clearing the current cell after the first paint leaves no cell selected or
            // highlighted at startup.
            dgvItem.CurrentCell = null;
            this.shown = true;
        }
        /// <summary>
        /// When redcfg is false the form closes with no prompt and nothing saved, which FinishLoad
        /// relies on when settings are cancelled.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!redcfg)
            {
                return;
            }
            if (!this.cmdlin.IsCommandLine)
            {
                // IsBusy is checked first, so while work is running the prompt is never shown and
                // the close is simply cancelled.
                if (!IsBusy() &&
                    MessageBox.Show("終了してよろしいですか？",
                    Application.ProductName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // Settings and items are saved before the toolbar values and layout are
                    // written to the registry.
                    SaveSetting();
                    SaveData();

                    regkey.SetValue("ClosedItem", tcbClosedItem.SelectedIndex);
                    regkey.SetValue("SubmitInterval", (int)tudSubmitInterval.Value);
                    regkey.SetValue("ClosingMode", tcbClosingMode.SelectedIndex);
                    regkey.SetValue("TemplateVisible", tmiTemplateVisible.Checked.ToString());
                    regkey.SetValue("CopyCount", (int)tudCopyCount.Value);
                    regkey.SetValue("CopyPrefix", ttxCopyPrefix.Text);

                    WriteFormParam();
                    WriteColumns();

                    // Unused image cleanup needs a non-empty ID, because images are looked up per
                    // ID.
                    if (setting.DelDisuseImage && setting.YahooJapanID != "")
                    {
                        DelDisuseImage(setting.YahooJapanID);
                    }
                    // Mono's finalizer may dispose an opened drop-down's text box (the copy drop-down's,
                    // or ttxImageComment in the image menu) after its font and end the process before
                    // the registry is saved.
                    tsbCopy.DropDown.Dispose();
                    cmsImage.Dispose();
                }
                else
                {
                    e.Cancel = true;
                }
            }
            else
            {
                #region cmdline
                string cmsg;
                // While a command-line job is running, the close reason is logged so the log
                // records why the run ended early.
                if (this.cmdlin.IsExec)
                {
                    cmsg = "";
                    if (e.CloseReason == CloseReason.WindowsShutDown)
                    {
                        cmsg = "OSの終了により強制終了します。";
                    }
                    else if (e.CloseReason == CloseReason.UserClosing)
                    {
                        cmsg = "ユーザーがフォームを閉じることにより強制終了します。";
                    }
                    if (cmsg != "")
                    {
                        this.cmdlin.SetLog(cmsg);
                    }
                    // A running submission is stopped instead of closed over: the index jumps to
                    // the last parameter so no further step starts, the stop request is signalled,
                    // and this close is cancelled.
                    if (this.submititem.busy)
                    {
                        this.cmdlin.index = this.cmdlin.prmlst.Count - 1;
                        this.submititem.stpreq.Set(-1);
                        e.Cancel = true;
                        return;
                    }
                }
                // The log is written only when a log file is configured.
                if (this.setting.LogFile != "")
                {
                    this.cmdlin.WriteLog(this.setting.LogFile);
                }
                if (setting.DelDisuseImage && setting.YahooJapanID != "")
                {
                    DelDisuseImage(setting.YahooJapanID);
                }
                // Starts the system shutdown command with "-s" after everything else in this
                // handler has run.
                if (setting.Shutdown)
                {
                    ProcessStartInfo pi = new ProcessStartInfo();
                    pi.FileName = "shutdown.exe";
                    pi.Arguments = "-s";
                    pi.CreateNoWindow = true;
                    Process.Start(pi);
                }
                #endregion
            }
        }
        /// <summary>
        /// Marks the browser's Tag parameter with GetOption mode before loading property.source, so
        /// whatever handles document completion reads the right mode; setting DocumentText first
        /// could let completion see the old mode.
        /// </summary>
        private void InitProperty()
        {
            DocumentCompletedParam param = (DocumentCompletedParam)webBrowser1.Tag;
            param.SetMember(DocumentCompletedMode.GetOption, null);
            webBrowser1.DocumentText = property.source;
        }
        /// <summary>
        /// Turns the children of the element with the given id into a collection of visible text to
        /// value attribute, e.g. &lt;option value="1"&gt;A&lt;/option&gt; gives key "A", value "1";
        /// an unknown id gives a null element and a NullReferenceException.
        /// </summary>
        private NameValueCollection GetOption(string id)
        {
            NameValueCollection data = new NameValueCollection();
            HtmlElement ele = webBrowser1.Document.GetElementById(id);
            for (int i = 0; i < ele.Children.Count; i++)
            {
                data.Add(ele.Children[i].InnerText, ele.Children[i].GetAttribute("value"));
            }
            return data;
        }

        /// <summary>
        /// For nitem rows starting at idx, finds the table cell whose text equals the row's
        /// AuctionID, then in that table row finds the cell holding an image with alt text 再出品 and
        /// takes the first link's href as ItemUrl; rows with no match keep their old ItemUrl, and
        /// the result is always true.
        /// </summary>
        private bool SetItemUrl(HtmlDocument doc, int idx, int nitem)
        {
            int i;
            int rowidx = idx;
            HtmlElementCollection tds, rowCells, imgs;
            ItemData data;
            string url;
            for (i = 0; i < nitem; i++)
            {
                data = (ItemData)dgvItem.Rows[rowidx].Tag;
                // The cell list is fetched again for every row, so each row searches the whole
                // document.
                tds = doc.GetElementsByTagName("td");
                url = "";
                foreach (HtmlElement td in tds)
                {
                    if (td.InnerText == data.AuctionID)
                    {
                        rowCells = td.Parent.GetElementsByTagName("td");
                        foreach (HtmlElement cell in rowCells)
                        {
                            imgs = cell.GetElementsByTagName("img");
                            bool resubmit = false;
                            foreach (HtmlElement img in imgs)
                            {
                                if (img.GetAttribute("alt") == "再出品")
                                {
                                    resubmit = true;
                                    break;
                                }
                            }
                            if (resubmit)
                            {
                                imgs = cell.GetElementsByTagName("a");
                                foreach (HtmlElement a in imgs)
                                {
                                    url = a.GetAttribute("href");
                                    data.ItemUrl = url;
                                    break;
                                }
                            }
                            // Stops at the first cell that yielded a URL, so only one URL is taken
                            // per auction.
                            if (url != "")
                            {
                                break;
                            }
                        }
                        if (url != "")
                        {
                            break;
                        }
                    }
                }
                // Rows are taken consecutively from idx, so the caller must pass a range of grid
                // rows in document order it wants updated.
                rowidx++;
            }
            return true;
        }

        private void closeditem_WaitClosed()
        {
            this.wtctclosed.Wait(this.setting.WaitYDNApi, 1, null);
        }
        /// <summary>
        /// Sets the wait state at once on the calling thread, then queues the actual Wait onto the
        /// UI thread with BeginInvoke, so the caller does not block.
        /// </summary>
        private void closeditem_WaitClosedHandler()
        {
            this.wtctclosed.state = WaitCtrl.StateType.Wait;
            this.BeginInvoke(new WaitClosedDelegate(this.closeditem_WaitClosed));
        }

        /// <summary>
        /// Renders one ItemData into grid row idx and finally stores it in the row's Tag, which
        /// SetItemUrl, PreImageObject and other readers take as the row's data.
        /// </summary>
        private void SetItemData(bool mode, bool check, int idx, ItemData data)
        {
            dgvItem["clmCheck", idx].Value = check;
            // Unsold rows keep whatever state image the cell already shows; template rows follow
            // the template-visible menu check.
            if (data.state != (int)ItemData.StateType.Unsold)
            {
                if (data.state == (int)ItemData.StateType.Template)
                {
                    dgvItem.Rows[idx].Visible = tmiTemplateVisible.Checked;
                }
                dgvItem["clmState", idx].Value = imageList2.Images[data.state];
            }

            dgvItem["clmTitle", idx].Value = data.Title;
            dgvItem["clmCategory", idx].Value = data.CategoryID;
            dgvItem["clmCategory", idx].ToolTipText = data.CategoryPath;
            // Numeric columns pair a display string with an int Tag, e.g. Initprice "1000" shows
            // "1000 円" with Tag 1000, while an empty value shows "" with Tag -1; a non-numeric
            // value makes int.Parse throw.
            if (data.Initprice != "")
            {
                dgvItem["clmInitprice", idx].Value = data.Initprice + " 円";
                dgvItem["clmInitprice", idx].Tag = int.Parse(data.Initprice);
            }
            else
            {
                dgvItem["clmInitprice", idx].Value = "";
                dgvItem["clmInitprice", idx].Tag = -1;
            }
            if (data.Bidorbuy != "")
            {
                dgvItem["clmBidorbuy", idx].Value = data.Bidorbuy + " 円";
                dgvItem["clmBidorbuy", idx].Tag = int.Parse(data.Bidorbuy);
            }
            else
            {
                dgvItem["clmBidorbuy", idx].Value = "";
                dgvItem["clmBidorbuy", idx].Tag = -1;
            }
            // Each SetCheckImage call passes the value that counts as set for that field, which
            // differs per field ("true", "yes", "1" or "0").
            SetCheckImage("clmOffer", idx, data.IsOffer, "true");
            if (data.Quantity != "")
            {
                dgvItem["clmQuantity", idx].Value = data.Quantity + " 個";
                dgvItem["clmQuantity", idx].Tag = int.Parse(data.Quantity);
            }
            else
            {
                dgvItem["clmQuantity", idx].Value = "";
                dgvItem["clmQuantity", idx].Tag = -1;
            }
            if (data.Duration != "")
            {
                dgvItem["clmDuration", idx].Value = data.Duration + " 日間";
                dgvItem["clmDuration", idx].Tag = int.Parse(data.Duration);
            }
            else
            {
                dgvItem["clmDuration", idx].Value = "";
                dgvItem["clmDuration", idx].Tag = -1;
            }
            if (data.Description != null)
            {
                dgvItem["clmDescription", idx].Value = data.Description;
            }
            else
            {
                dgvItem["clmDescription", idx].Value = "";
            }
            // The description Tag is reset to an empty string every time the row is rendered.
            dgvItem["clmDescription", idx].Tag = "";
            // Option codes are turned into display text through GetOptionText, and a non-empty
            // free-text comment is appended after a space.
            dgvItem["clmLocation", idx].Value = GetOptionText((int)OptionType.LocationCode, data.LocationCode) + (data.City != "" ? (" " + data.City) : "");
            dgvItem["clmChargeForShipping", idx].Value = GetOptionText((int)OptionType.ChargeForShipping, data.ChargeForShipping);
            dgvItem["clmShipTime", idx].Value = GetOptionText((int)OptionType.ShipTime, data.ShipTime);
            SetCheckImage("clmYBank", idx, data.YBankIcon, "yes");
            SetCheckImage("clmEasyPayment", idx, data.EasyPaymentIcon, "1");
            SetCheckImage("clmBank", idx, data.Bank, "yes");
            dgvItem["clmBankMethod", idx].Value = GetMultiInputValue(data.BankMethod);
            dgvItem["clmBankMethod", idx].ToolTipText = GetMultiInputToolTipText(data.BankMethod);
            SetCheckImage("clmCashRegistration", idx, data.CashRegistration, "yes");
            SetCheckImage("clmCashOnDelivery", idx, data.CashOnDelivery, "yes");
            dgvItem["clmOtherMethod", idx].Value = GetMultiInputValue(data.OtherMethod);
            dgvItem["clmOtherMethod", idx].ToolTipText = GetMultiInputToolTipText(data.OtherMethod);
            dgvItem["clmCondition", idx].Value = GetOptionText((int)OptionType.Condition, data.Condition) + (data.ConditionComment != "" ? (" " + data.ConditionComment) : "");
            dgvItem["clmAllowed", idx].Value = GetOptionText((int)OptionType.Allowed, data.Allowed) + (data.AllowedComment != "" ? (" " + data.AllowedComment) : "");
            // Image cells get a thumbnail, the placeholder or null depending on mode and column
            // visibility, as decided by GetImageValue.
            dgvItem["clmImage1", idx].Value = GetImageValue(mode, dgvItem.Columns["clmImage1"].Visible, data.Image1.path);
            dgvItem["clmImage1", idx].ToolTipText = data.Image1.comment;
            dgvItem["clmImage2", idx].Value = GetImageValue(mode, dgvItem.Columns["clmImage2"].Visible, data.Image2.path);
            dgvItem["clmImage2", idx].ToolTipText = data.Image2.comment;
            dgvItem["clmImage3", idx].Value = GetImageValue(mode, dgvItem.Columns["clmImage3"].Visible, data.Image3.path);
            dgvItem["clmImage3", idx].ToolTipText = data.Image3.comment;
            SetCheckImage("clmBidderRestrictions", idx, data.IsBidderRestrictions, "0");
            SetCheckImage("clmAutomaticExtension", idx, data.IsAutomaticExtension, "yes");
            SetCheckImage("clmEarlyClosing", idx, data.IsEarlyClosing, "yes");
            dgvItem["clmResubmit", idx].Value = data.Resubmit + " 回";
            dgvItem["clmResubmit", idx].Tag = int.Parse(data.Resubmit);
            if (data.Reserved != "")
            {
                dgvItem["clmReserved", idx].Value = data.Reserved + " 円";
                dgvItem["clmReserved", idx].Tag = int.Parse(data.Reserved);
            }
            else
            {
                dgvItem["clmReserved", idx].Value = "";
                dgvItem["clmReserved", idx].Tag = -1;
            }
            SetCheckImage("clmStarClub", idx, data.StarClub, "1");
            if (data.FeaturedAmount != "")
            {
                dgvItem["clmFeaturedAmount", idx].Value = data.FeaturedAmount + " 円";
                dgvItem["clmFeaturedAmount", idx].Tag = int.Parse(data.FeaturedAmount);
            }
            else
            {
                dgvItem["clmFeaturedAmount", idx].Value = "";
                dgvItem["clmFeaturedAmount", idx].Tag = -1;
            }
            SetCheckImage("clmShowCase1", idx, data.ShowCase1, "1");
            SetCheckImage("clmBoldSelected", idx, data.BoldSelected, "yes");
            SetCheckImage("clmHighlightliStingSelected", idx, data.HighlightListingSelected, "yes");
            dgvItem["clmGiftSelected", idx].Value = GetOptionText((int)OptionType.GiftSelected, data.GiftSelected);
            SetCheckImage("clmWrappingSelected", idx, data.WrappingSelected, "yes");
            // Size and weight are each converted to option text before being combined into one
            // baggage cell.
            dgvItem["clmBaggageInfo", idx].Value = GetBaggageInfoText(GetOptionText((int)OptionType.Size, data.Size), GetOptionText((int)OptionType.Weight, data.Weight));
            // Shipping method names are shown joined in the cell and listed in the tooltip, via
            // the multi-input helpers.
            string[] methods = GetShippingMethodNames(data.YpkOK, data.ShippingMethod);
            dgvItem["clmShippingMethod", idx].Value = GetMultiInputValue(methods);
            dgvItem["clmShippingMethod", idx].ToolTipText = GetMultiInputToolTipText(methods);
            SetCheckImage("clmSafetyDelivery", idx, data.EscrowIcon, "1");
            dgvItem["clmBlindBusiness", idx].Value = GetOptionText((int)OptionType.BlindBusiness, data.BlindBusiness);
            SetCheckImage("clmWorldwide", idx, data.IsWorldwide, "1");

            dgvItem.Rows[idx].Tag = data;
        }

        /// <summary>
        /// Reverse lookup in optmems[idx]: returns the key of the first entry whose first value
        /// equals value, e.g. value "1" against an entry "A" → "1" gives "A"; empty or unmatched
        /// values give "".
        /// </summary>
        private string GetOptionText(int idx, string value)
        {
            if (value != "")
            {
                for (int i = 0; i < optmems[idx].Count; i++)
                {
                    if (value == optmems[idx].GetValues(i)[0])
                    {
                        return optmems[idx].GetKey(i);
                    }
                }
            }
            return "";
        }
        /// <summary>
        /// With a path and mode true it downloads the image and returns its thumbnail, but only
        /// when the column is visible; an empty path returns the placeholder image; every other
        /// case and any error return null.
        /// </summary>
        private object GetImageValue(bool mode, bool visible, string url)
        {
            try
            {
                if (url != "")
                {
                    if (mode)
                    {
                        if (visible)
                        {
                            using (WebClient wc = new WebClient())
                            using (Stream stream = wc.OpenRead(url))
                            using (Image orig = Image.FromStream(stream))
                            {
                                // The downloaded original is disposed by the using blocks; only
                                // the separate thumbnail image is returned.
                                return GetThumbnail(orig);
                            }
                        }
                    }
                }
                else
                {
                    return Image.FromFile(noimg);
                }
            }
            catch (Exception) { }
            return null;
        }
        /// <summary>
        /// Scales the longer side to 128 pixels and the other side proportionally with integer
        /// division, e.g. 640x480 gives 128x96 and 300x400 gives 96x128; a square image takes the
        /// else branch and becomes 128x128.
        /// </summary>
        public Image GetThumbnail(Image orig)
        {
            // サムネイル画像の縦横を計算
            int dstW;
            int dstH;
            if (orig.Width > orig.Height)
            {
                // 横長の画像はサムネイルを指定サイズに合わせる
                dstW = 128;
                dstH = 128 * orig.Height / orig.Width;
            }
            else
            {
                // 縦長の画像はサムネイルを指定サイズに合わせる
                dstH = 128;
                dstW = 128 * orig.Width / orig.Height;
            }
            return orig.GetThumbnailImage(dstW, dstH, new Image.GetThumbnailImageAbort(ThumbnailAbort), new IntPtr());
        }
        /// <summary>
        /// GetThumbnailImage requires an abort callback; this one never aborts.
        /// </summary>
        private bool ThumbnailAbort()
        {
            return false;
        }
        /// <summary>
        /// no &lt; 0 loads images for every row, no &gt;= 0 for the rows of the selected cells;
        /// visibility per image column is captured so the worker can skip hidden ones.
        /// </summary>
        private void GetImageObject(int no)
        {
            ImageObject.Parameter param = new ImageObject.Parameter();
            for (int i = 0; i < param.Visible.Length; i++)
            {
                param.Visible[i] = dgvItem.Columns["clmImage" + (i + 1).ToString()].Visible;
            }
            // PreImageObject must finish before Start, because it fills the row list and sets
            // busy, resets the stop request and clears the interrupt the worker reads.
            this.PreImageObject(no, param.DataList);

            param.no = no;
            this.imageobj.Start(param);

        }
        private void PreImageObject(int no, List<ImageObject.RowData> list)
        {
            int i;
            int[] rowidx;
            // Row indexes come from selected cells, so a row with several selected cells is listed
            // once per cell; sorting keeps them in grid order.
            if (no >= 0)
            {
                rowidx = new int[dgvItem.SelectedCells.Count];
                for (i = 0; i < dgvItem.SelectedCells.Count; i++)
                {
                    rowidx[i] = dgvItem.SelectedCells[i].RowIndex;
                }
                Array.Sort(rowidx);
            }
            else
            {
                rowidx = new int[dgvItem.Rows.Count];
                for (i = 0; i < dgvItem.Rows.Count; i++)
                {
                    rowidx[i] = i;
                }
            }
            for (i = 0; i < rowidx.Length; i++)
            {
                // Each RowData carries the current cell values and the image paths taken from the
                // row's ItemData Tag.
                ItemData data = (ItemData)dgvItem.Rows[rowidx[i]].Tag;
                ImageObject.RowData row = new ImageObject.RowData();
                row.RowIndex = rowidx[i];
                row.Objects[0] = dgvItem["clmImage1", rowidx[i]].Value;
                row.Images[0] = data.Image1.path;
                row.Objects[1] = dgvItem["clmImage2", rowidx[i]].Value;
                row.Images[1] = data.Image2.path;
                row.Objects[2] = dgvItem["clmImage3", rowidx[i]].Value;
                row.Images[2] = data.Image3.path;
                list.Add(row);
            }

            // The grid and editing tools are disabled and the progress bar sized to the row count
            // while the worker runs; PostImageObject undoes exactly these changes.
            ClearError();
            toolStripStatusLabel1.Text = "画像を表示しています...";
            tbtImport.Enabled = false;
            tbtDel.Enabled = false;
            tbtUp.Enabled = false;
            tbtDown.Enabled = false;
            tbtCheck.Enabled = false;
            tbtUncheck.Enabled = false;
            tbtSubmit.Enabled = false;
            tdbChangeState.Enabled = false;
            tsbCopy.Enabled = false;
            dgvItem.Enabled = false;

            toolStripProgressBar1.Value = 0;
            toolStripProgressBar1.Minimum = 0;
            toolStripProgressBar1.Maximum = list.Count;
            toolStripProgressBar1.Visible = true;
            tbtStop.Visible = true;

            this.imageobj.busy = true;
            this.imageobj.stpreq.Reset();
            this.imageobj.interrupt = InterruptType.NA;
        }
        /// <summary>
        /// Runs on the UI thread after the worker completes; deselects cells only for a
        /// selection-driven run, then clears busy and the current cell.
        /// </summary>
        private void PostImageObject(int no)
        {
            toolStripStatusLabel1.Text = "";
            toolStripProgressBar1.Visible = false;
            toolStripProgressBar1.Value = 0;
            tbtStop.Visible = false;
            dgvItem.Enabled = true;
            tbtImport.Enabled = true;
            tbtDel.Enabled = true;
            tbtUp.Enabled = true;
            tbtDown.Enabled = true;
            tbtCheck.Enabled = true;
            tbtUncheck.Enabled = true;
            tbtSubmit.Enabled = true;
            tdbChangeState.Enabled = true;
            tsbCopy.Enabled = true;
            if (no >= 0)
            {
                foreach (DataGridViewCell cell in dgvItem.SelectedCells)
                {
                    cell.Selected = false;
                }
            }

            this.imageobj.busy = false;
            dgvItem.CurrentCell = null;
        }
        /// <summary>
        /// Called from the worker; BeginInvoke queues PostImageObject on the UI thread without
        /// waiting.
        /// </summary>
        private void imageobj_CompleteHandler(int no)
        {
            ImageObjCompleteDelegate popdg = new ImageObjCompleteDelegate(PostImageObject);
            this.BeginInvoke(popdg, no);
        }
        /// <summary>
        /// Writes the three image objects back to the row's image cells and puts any message on the
        /// title cell's error text; always returns true.
        /// </summary>
        private bool imageobj_SetImageObject(ImageObject.RowData data, string msg)
        {
            int row = data.RowIndex;
            for (int j = 0; j < data.Objects.Length; j++)
            {
                dgvItem["clmImage" + (j + 1).ToString(), row].Value = data.Objects[j];
            }
            if (msg != "")
            {
                dgvItem["clmTitle", row].ErrorText = msg;
            }
            return true;
        }
        /// <summary>
        /// BeginInvoke followed at once by EndInvoke blocks the worker until the UI thread has
        /// applied the row, so rows are updated one at a time in order.
        /// </summary>
        private bool imageobj_SetImageObjectHandler(ImageObject.RowData data, string msg)
        {
            SetImageObjectDelegate setdg = new SetImageObjectDelegate(imageobj_SetImageObject);
            object[] param = { data, msg };
            IAsyncResult ir = this.BeginInvoke(setdg, param);
            return (bool)this.EndInvoke(ir);
        }
    }
}
