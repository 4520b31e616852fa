namespace Resale
{
    using System.Drawing;
    using System.Windows.Forms;
    using System.Runtime.InteropServices;

    public partial class Form1 : Form
    {
        private const string version = "v.2.0.5";
        private const string dataver = "203";

        private System.ComponentModel.IContainer components;
        private WebBrowser webBrowser1;
        private Timer tmrOAuth;
        private DataGridViewEx dgvItem;
        private Label label1;
        private ToolStripContainer toolStripContainer1;
        private Label label2;
        private Label lblItemCount;
        private ToolStrip toolStrip1;
        private ToolStripButton tbtImport;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem tmiSetValue;
        private ToolStripMenuItem tmiClearValue;
        private ToolStripButton tbtDel;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton tbtUp;
        private ToolStripButton tbtDown;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButton tbtCheck;
        private ToolStripButton tbtUncheck;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripComboBox tcbClosingTime;
        private ToolStripLabel toolStripLabel1;
        private ToolStripLabel toolStripLabel3;
        private ToolStripLabel toolStripLabel4;
        private ToolStripButton tbtSetting;
        private ToolStripNumericUpDownEx tudSubmitInterval;
        private ToolStripLabel toolStripLabel2;
        private ToolStripLabel tlbRemaining;
        private ImageList imageList1;
        private ToolStripComboBox tcbClosedItem;
        private Timer tmrElapsed;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripComboBox tcbClosingMode;
        private ToolStripDropDownButton tdbHelp;
        private ToolStripMenuItem tmiAddSub;
        private ContextMenuStrip contextMenuStrip2;
        private ToolStripMenuItem tmiSelCategory;
        private Timer tmrAds;
        private WebBrowser webBrowser2;
        private ContextMenuStrip cmsDescription;
        private ToolStripMenuItem tmiOpenViewer;
        private Timer tmrDoc;
        private ContextMenuStrip contextMenuStrip3;
        private ToolStripMenuItem tmiProperty;
        private ImageList imageList2;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripSplitButton tsbCopy;
        private ToolStripNumericUpDownEx tudCopyCount;
        private ToolStripTextBox ttxCopyPrefix;
        private ContextMenuStrip contextMenuStrip4;
        private ToolStripMenuItem tmiPropertyPage;
        private ImageList imageList3;
        private ContextMenuStrip cmsCheck;
        private ToolStripRadioButtonMenuItem tmiTrue;
        private ToolStripRadioButtonMenuItem tmiFalse;
        private ToolStrip toolStrip2;
        private ToolStripStatusLabel toolStripStatusLabel2;
        private ToolStripStatusLabel toolStripStatusLabel1;
        private ToolStripStatusLabel toolStripStatusLabel3;
        private ToolStripStatusLabel toolStripStatusLabel6;
        private ToolStripStatusLabel toolStripStatusLabel4;
        private ToolStripStatusLabel toolStripStatusLabel7;
        private ToolStripButton tbtStop;
        private ToolStripProgressBar toolStripProgressBar1;
        private ContextMenuStrip contextMenuStrip5;
        private ToolStripMenuItem tmiTemplateVisible;
        private ToolStripMenuItem tmiClearError;
        private ToolStripSeparator toolStripSeparator7;
        private ContextMenuStrip cmsImage;
        private ToolStripMenuItem tmiReferImage;
        private ToolStripMenuItem tmiDeleteImage;
        private ToolStripTextBox ttxImageComment;
        private ToolStripSeparator toolStripSeparator8;
        private ContextMenuStrip cmsColumn;
        private ToolStripMenuItem tmiSelectColumn;
        private ToolStripMenuItem tmiSetColumns;
        private ToolStripMenuItem toolStripMenuItem1;
        private ToolStripMenuItem tmiImageComment;
        private ToolStripMenuItem tmiReorderImage1;
        private ToolStripMenuItem tmiReorderImage2;
        private ToolStripMenuItem tmiReorderImage3;
        private ToolStripMenuItem tmiFrozenColumn;
        private ToolStripDropDownButton tdbChangeState;
        private ToolStripSeparator toolStripSeparator10;
        private ToolStripMenuItem tmiNewState;
        private ToolStripMenuItem tmiTemplateState;
        private ToolStripMenuItem tmiDispImage;
        private ToolStripSeparator toolStripSeparator9;
        private ToolStripLabel toolStripLabel5;
        private DataGridViewCheckBoxColumn clmCheck;
        private DataGridViewImageColumn clmState;
        private DataGridViewTextBoxColumn clmTitle;
        private DataGridViewTextBoxColumn clmCategory;
        private DataGridViewTextBoxColumn clmDescription;
        private DataGridViewTextBoxColumn clmInitprice;
        private DataGridViewTextBoxColumn clmBidorbuy;
        private DataGridViewTextBoxColumn clmOffer;
        private DataGridViewTextBoxColumn clmQuantity;
        private DataGridViewTextBoxColumn clmDuration;
        private DataGridViewTextBoxColumn clmLocation;
        private DataGridViewTextBoxColumn clmChargeForShipping;
        private DataGridViewTextBoxColumn clmShipTime;
        private DataGridViewTextBoxColumn clmYBank;
        private DataGridViewTextBoxColumn clmEasyPayment;
        private DataGridViewTextBoxColumn clmBank;
        private DataGridViewTextBoxColumn clmBankMethod;
        private DataGridViewTextBoxColumn clmCashRegistration;
        private DataGridViewTextBoxColumn clmCashOnDelivery;
        private DataGridViewTextBoxColumn clmOtherMethod;
        private DataGridViewTextBoxColumn clmCondition;
        private DataGridViewTextBoxColumn clmAllowed;
        private DataGridViewImageColumn clmImage1;
        private DataGridViewImageColumn clmImage2;
        private DataGridViewImageColumn clmImage3;
        private DataGridViewTextBoxColumn clmBidderRestrictions;
        private DataGridViewTextBoxColumn clmAutomaticExtension;
        private DataGridViewTextBoxColumn clmEarlyClosing;
        private DataGridViewTextBoxColumn clmResubmit;
        private DataGridViewTextBoxColumn clmReserved;
        private DataGridViewTextBoxColumn clmStarClub;
        private DataGridViewTextBoxColumn clmFeaturedAmount;
        private DataGridViewTextBoxColumn clmShowCase1;
        private DataGridViewTextBoxColumn clmBoldSelected;
        private DataGridViewTextBoxColumn clmHighlightliStingSelected;
        private DataGridViewTextBoxColumn clmGiftSelected;
        private DataGridViewTextBoxColumn clmWrappingSelected;
        private DataGridViewTextBoxColumn clmBaggageInfo;
        private DataGridViewTextBoxColumn clmShippingMethod;
        private DataGridViewTextBoxColumn clmSafetyDelivery;
        private DataGridViewTextBoxColumn clmBlindBusiness;
        private DataGridViewTextBoxColumn clmWorldwide;
        private ToolStripButton tbtSubmit;
        private ToolStripLabel toolStripLabel6;
        private ToolStripSeparator toolStripSeparator11;
        private ToolStripMenuItem tmiHideColumn;
        private ToolStripSeparator toolStripSeparator12;

        private YDNParam defaultYDN;
        private YDNParam execYDN;
        private string ResponseUri;
        private Rectangle rcform;
        public Icon[] icoState;
        public static Microsoft.Win32.RegistryKey regkey;
        private bool shown;
        private bool redcfg;
        public string noimg;
        private int TemplateCount;
        private ClosedItem closeditem;
        private SubmitItem submititem;
        private ChangeState changestate;
        private CopyItem copyitem;
        private ImageObject imageobj;

        [DllImport("user32.dll")]
        private static extern short GetAsyncKeyState(Keys vKey);

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
