using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Resale
{
	public partial class Form1 : Form
	{
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewSetCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle10 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle11 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle12 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle13 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle14 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle15 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle16 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle17 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle18 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle19 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle20 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle21 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle22 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle23 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle24 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle25 = new System.Windows.Forms.DataGridViewCellStyle();
			this.webBrowser1 = new System.Windows.Forms.WebBrowser();
			this.tmrOAuth = new System.Windows.Forms.Timer(this.components);
			this.label1 = new System.Windows.Forms.Label();
			this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
			this.toolStrip2 = new System.Windows.Forms.ToolStrip();
			this.toolStripStatusLabel2 = new System.Windows.Forms.ToolStripStatusLabel();
			this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
			this.toolStripLabel6 = new System.Windows.Forms.ToolStripLabel();
			this.toolStripStatusLabel3 = new System.Windows.Forms.ToolStripStatusLabel();
			this.toolStripStatusLabel6 = new System.Windows.Forms.ToolStripStatusLabel();
			this.toolStripStatusLabel4 = new System.Windows.Forms.ToolStripStatusLabel();
			this.toolStripStatusLabel7 = new System.Windows.Forms.ToolStripStatusLabel();
			this.toolStripLabel5 = new System.Windows.Forms.ToolStripLabel();
			this.tbtStop = new System.Windows.Forms.ToolStripButton();
			this.toolStripProgressBar1 = new System.Windows.Forms.ToolStripProgressBar();
			this.lblItemCount = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.dgvItem = new Resale.DataGridViewEx();
			this.clmCheck = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.clmState = new System.Windows.Forms.DataGridViewImageColumn();
			this.clmTitle = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.clmCategory = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.clmDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.clmInitprice = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.clmBidorbuy = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.clmOffer = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.clmQuantity = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.clmDuration = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.clmLocation = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.clmChargeForShipping = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.clmShipTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.clmYBank = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.clmEasyPayment = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.clmBank = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.clmBankMethod = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.clmCashRegistration = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.clmCashOnDelivery = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.clmOtherMethod = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.clmCondition = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.clmAllowed = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.clmImage1 = new System.Windows.Forms.DataGridViewImageColumn();
			this.clmImage2 = new System.Windows.Forms.DataGridViewImageColumn();
			this.clmImage3 = new System.Windows.Forms.DataGridViewImageColumn();
			this.clmBidderRestrictions = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.clmAutomaticExtension = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.clmEarlyClosing = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.clmResubmit = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.clmReserved = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.clmStarClub = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.clmFeaturedAmount = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.clmShowCase1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.clmBoldSelected = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.clmHighlightliStingSelected = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.clmGiftSelected = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.clmWrappingSelected = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.clmBaggageInfo = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.clmShippingMethod = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.clmSafetyDelivery = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.clmBlindBusiness = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.clmWorldwide = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.webBrowser2 = new System.Windows.Forms.WebBrowser();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
			this.tbtImport = new System.Windows.Forms.ToolStripButton();
			this.tcbClosedItem = new System.Windows.Forms.ToolStripComboBox();
			this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			this.tbtDel = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.tbtUp = new System.Windows.Forms.ToolStripButton();
			this.tbtDown = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.tbtCheck = new System.Windows.Forms.ToolStripButton();
			this.tbtUncheck = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
			this.tdbChangeState = new System.Windows.Forms.ToolStripDropDownButton();
			this.tmiNewState = new System.Windows.Forms.ToolStripMenuItem();
			this.tmiTemplateState = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.tbtSubmit = new System.Windows.Forms.ToolStripButton();
			this.tudSubmitInterval = new Resale.ToolStripNumericUpDownEx();
			this.toolStripLabel3 = new System.Windows.Forms.ToolStripLabel();
			this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
			this.tlbRemaining = new System.Windows.Forms.ToolStripLabel();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripLabel4 = new System.Windows.Forms.ToolStripLabel();
			this.tdbHelp = new System.Windows.Forms.ToolStripDropDownButton();
			this.tbtSetting = new System.Windows.Forms.ToolStripButton();
			this.tcbClosingMode = new System.Windows.Forms.ToolStripComboBox();
			this.tcbClosingTime = new System.Windows.Forms.ToolStripComboBox();
			this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
			this.tsbCopy = new System.Windows.Forms.ToolStripSplitButton();
			this.tudCopyCount = new Resale.ToolStripNumericUpDownEx();
			this.ttxCopyPrefix = new System.Windows.Forms.ToolStripTextBox();
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.tmiSetValue = new System.Windows.Forms.ToolStripMenuItem();
			this.tmiAddSub = new System.Windows.Forms.ToolStripMenuItem();
			this.tmiClearValue = new System.Windows.Forms.ToolStripMenuItem();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.tmrElapsed = new System.Windows.Forms.Timer(this.components);
			this.contextMenuStrip2 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.tmiSelCategory = new System.Windows.Forms.ToolStripMenuItem();
			this.tmrAds = new System.Windows.Forms.Timer(this.components);
			this.cmsDescription = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.tmiOpenViewer = new System.Windows.Forms.ToolStripMenuItem();
			this.tmrDoc = new System.Windows.Forms.Timer(this.components);
			this.contextMenuStrip3 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.tmiProperty = new System.Windows.Forms.ToolStripMenuItem();
			this.imageList2 = new System.Windows.Forms.ImageList(this.components);
			this.contextMenuStrip4 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.tmiPropertyPage = new System.Windows.Forms.ToolStripMenuItem();
			this.imageList3 = new System.Windows.Forms.ImageList(this.components);
			this.cmsCheck = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.tmiTrue = new Resale.ToolStripRadioButtonMenuItem();
			this.tmiFalse = new Resale.ToolStripRadioButtonMenuItem();
			this.contextMenuStrip5 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.tmiTemplateVisible = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
			this.tmiClearError = new System.Windows.Forms.ToolStripMenuItem();
			this.cmsImage = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.tmiDispImage = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
			this.tmiReferImage = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.tmiReorderImage1 = new System.Windows.Forms.ToolStripMenuItem();
			this.tmiReorderImage2 = new System.Windows.Forms.ToolStripMenuItem();
			this.tmiReorderImage3 = new System.Windows.Forms.ToolStripMenuItem();
			this.tmiDeleteImage = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
			this.tmiImageComment = new System.Windows.Forms.ToolStripMenuItem();
			this.ttxImageComment = new System.Windows.Forms.ToolStripTextBox();
			this.cmsColumn = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.tmiSelectColumn = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
			this.tmiHideColumn = new System.Windows.Forms.ToolStripMenuItem();
			this.tmiFrozenColumn = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
			this.tmiSetColumns = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripContainer1.BottomToolStripPanel.SuspendLayout();
			this.toolStripContainer1.ContentPanel.SuspendLayout();
			this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
			this.toolStripContainer1.SuspendLayout();
			this.toolStrip2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvItem)).BeginInit();
			this.toolStrip1.SuspendLayout();
			this.contextMenuStrip1.SuspendLayout();
			this.contextMenuStrip2.SuspendLayout();
			this.cmsDescription.SuspendLayout();
			this.contextMenuStrip3.SuspendLayout();
			this.contextMenuStrip4.SuspendLayout();
			this.cmsCheck.SuspendLayout();
			this.contextMenuStrip5.SuspendLayout();
			this.cmsImage.SuspendLayout();
			this.cmsColumn.SuspendLayout();
			this.SuspendLayout();
			// 
			// webBrowser1
			// 
			this.webBrowser1.Location = new System.Drawing.Point(731, 355);
			this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
			this.webBrowser1.Name = "webBrowser1";
			this.webBrowser1.Size = new System.Drawing.Size(34, 23);
			this.webBrowser1.TabIndex = 1;
			this.webBrowser1.Visible = false;
			this.webBrowser1.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.webBrowser1_DocumentCompleted);
			// 
			// tmrOAuth
			// 
			this.tmrOAuth.Tick += new System.EventHandler(this.tmrOAuth_Tick);
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(76, 15);
			this.label1.TabIndex = 23;
			this.label1.Text = "商品リスト：";
			// 
			// toolStripContainer1
			// 
			// 
			// toolStripContainer1.BottomToolStripPanel
			// 
			this.toolStripContainer1.BottomToolStripPanel.Controls.Add(this.toolStrip2);
			// 
			// toolStripContainer1.ContentPanel
			// 
			this.toolStripContainer1.ContentPanel.BackColor = System.Drawing.Color.White;
			this.toolStripContainer1.ContentPanel.Controls.Add(this.lblItemCount);
			this.toolStripContainer1.ContentPanel.Controls.Add(this.label2);
			this.toolStripContainer1.ContentPanel.Controls.Add(this.dgvItem);
			this.toolStripContainer1.ContentPanel.Controls.Add(this.webBrowser2);
			this.toolStripContainer1.ContentPanel.Controls.Add(this.label1);
			this.toolStripContainer1.ContentPanel.Controls.Add(this.webBrowser1);
			this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(903, 358);
			this.toolStripContainer1.ContentPanel.MouseClick += new System.Windows.Forms.MouseEventHandler(this.toolStripContainer1_ContentPanel_MouseClick);
			this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.toolStripContainer1.Location = new System.Drawing.Point(0, 0);
			this.toolStripContainer1.Name = "toolStripContainer1";
			this.toolStripContainer1.Size = new System.Drawing.Size(903, 411);
			this.toolStripContainer1.TabIndex = 24;
			this.toolStripContainer1.Text = "toolStripContainer1";
			// 
			// toolStripContainer1.TopToolStripPanel
			// 
			this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStrip1);
			// 
			// toolStrip2
			// 
			this.toolStrip2.Dock = System.Windows.Forms.DockStyle.None;
			this.toolStrip2.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.toolStrip2.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel2,
            this.toolStripStatusLabel1,
            this.toolStripLabel6,
            this.toolStripStatusLabel3,
            this.toolStripStatusLabel6,
            this.toolStripStatusLabel4,
            this.toolStripStatusLabel7,
            this.toolStripLabel5,
            this.tbtStop,
            this.toolStripProgressBar1});
			this.toolStrip2.Location = new System.Drawing.Point(0, 0);
			this.toolStrip2.Name = "toolStrip2";
			this.toolStrip2.Size = new System.Drawing.Size(903, 28);
			this.toolStrip2.Stretch = true;
			this.toolStrip2.TabIndex = 1;
			// 
			// toolStripStatusLabel2
			// 
			this.toolStripStatusLabel2.AutoSize = false;
			this.toolStripStatusLabel2.Name = "toolStripStatusLabel2";
			this.toolStripStatusLabel2.Size = new System.Drawing.Size(10, 23);
			this.toolStripStatusLabel2.Text = " ";
			this.toolStripStatusLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// toolStripStatusLabel1
			// 
			this.toolStripStatusLabel1.AutoSize = false;
			this.toolStripStatusLabel1.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.toolStripStatusLabel1.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
			this.toolStripStatusLabel1.Size = new System.Drawing.Size(498, 23);
			this.toolStripStatusLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// toolStripLabel6
			// 
			this.toolStripLabel6.AutoSize = false;
			this.toolStripLabel6.Name = "toolStripLabel6";
			this.toolStripLabel6.Size = new System.Drawing.Size(56, 23);
			// 
			// toolStripStatusLabel3
			// 
			this.toolStripStatusLabel3.AutoSize = false;
			this.toolStripStatusLabel3.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.toolStripStatusLabel3.Name = "toolStripStatusLabel3";
			this.toolStripStatusLabel3.Size = new System.Drawing.Size(56, 23);
			// 
			// toolStripStatusLabel6
			// 
			this.toolStripStatusLabel6.AutoSize = false;
			this.toolStripStatusLabel6.Name = "toolStripStatusLabel6";
			this.toolStripStatusLabel6.Size = new System.Drawing.Size(30, 23);
			// 
			// toolStripStatusLabel4
			// 
			this.toolStripStatusLabel4.AutoSize = false;
			this.toolStripStatusLabel4.Name = "toolStripStatusLabel4";
			this.toolStripStatusLabel4.Size = new System.Drawing.Size(10, 23);
			// 
			// toolStripStatusLabel7
			// 
			this.toolStripStatusLabel7.AutoSize = false;
			this.toolStripStatusLabel7.Name = "toolStripStatusLabel7";
			this.toolStripStatusLabel7.Size = new System.Drawing.Size(50, 23);
			this.toolStripStatusLabel7.ToolTipText = "リトライ待ち時間";
			// 
			// toolStripLabel5
			// 
			this.toolStripLabel5.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.toolStripLabel5.AutoSize = false;
			this.toolStripLabel5.Name = "toolStripLabel5";
			this.toolStripLabel5.Size = new System.Drawing.Size(10, 22);
			// 
			// tbtStop
			// 
			this.tbtStop.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.tbtStop.Image = ((System.Drawing.Image)(resources.GetObject("tbtStop.Image")));
			this.tbtStop.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tbtStop.Name = "tbtStop";
			this.tbtStop.Size = new System.Drawing.Size(76, 25);
			this.tbtStop.Text = "停止(&S)";
			this.tbtStop.ToolTipText = "停止する";
			this.tbtStop.Visible = false;
			this.tbtStop.Click += new System.EventHandler(this.tbtStop_Click);
			// 
			// toolStripProgressBar1
			// 
			this.toolStripProgressBar1.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.toolStripProgressBar1.AutoSize = false;
			this.toolStripProgressBar1.BackColor = System.Drawing.SystemColors.Control;
			this.toolStripProgressBar1.Name = "toolStripProgressBar1";
			this.toolStripProgressBar1.Size = new System.Drawing.Size(100, 20);
			this.toolStripProgressBar1.Visible = false;
			// 
			// lblItemCount
			// 
			this.lblItemCount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lblItemCount.Location = new System.Drawing.Point(842, 9);
			this.lblItemCount.Name = "lblItemCount";
			this.lblItemCount.Size = new System.Drawing.Size(43, 15);
			this.lblItemCount.TabIndex = 25;
			this.lblItemCount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// label2
			// 
			this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(761, 9);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(75, 15);
			this.label2.TabIndex = 24;
			this.label2.Text = "アイテム数：";
			// 
			// dgvItem
			// 
			this.dgvItem.AllowUserToAddRows = false;
			this.dgvItem.AllowUserToDeleteRows = false;
			this.dgvItem.AllowUserToOrderColumns = true;
			this.dgvItem.AllowUserToResizeRows = false;
			this.dgvItem.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.dgvItem.BackgroundColor = System.Drawing.Color.White;
			this.dgvItem.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.dgvItem.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText;
			this.dgvItem.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
			this.dgvItem.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			this.dgvItem.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.clmCheck,
            this.clmState,
            this.clmTitle,
            this.clmCategory,
            this.clmDescription,
            this.clmInitprice,
            this.clmBidorbuy,
            this.clmOffer,
            this.clmQuantity,
            this.clmDuration,
            this.clmLocation,
            this.clmChargeForShipping,
            this.clmShipTime,
            this.clmYBank,
            this.clmEasyPayment,
            this.clmBank,
            this.clmBankMethod,
            this.clmCashRegistration,
            this.clmCashOnDelivery,
            this.clmOtherMethod,
            this.clmCondition,
            this.clmAllowed,
            this.clmImage1,
            this.clmImage2,
            this.clmImage3,
            this.clmBidderRestrictions,
            this.clmAutomaticExtension,
            this.clmEarlyClosing,
            this.clmResubmit,
            this.clmReserved,
            this.clmStarClub,
            this.clmFeaturedAmount,
            this.clmShowCase1,
            this.clmBoldSelected,
            this.clmHighlightliStingSelected,
            this.clmGiftSelected,
            this.clmWrappingSelected,
            this.clmBaggageInfo,
            this.clmShippingMethod,
            this.clmSafetyDelivery,
            this.clmBlindBusiness,
            this.clmWorldwide});
			this.dgvItem.Location = new System.Drawing.Point(15, 33);
			this.dgvItem.Margin = new System.Windows.Forms.Padding(4);
			this.dgvItem.Name = "dgvItem";
			this.dgvItem.RowHeadersWidth = 24;
			this.dgvItem.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
			this.dgvItem.RowTemplate.Height = 21;
			this.dgvItem.ShowEditingIcon = false;
			this.dgvItem.Size = new System.Drawing.Size(870, 315);
			this.dgvItem.TabIndex = 22;
			this.dgvItem.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dgvItem_CellBeginEdit);
			this.dgvItem.MouseClick += new System.Windows.Forms.MouseEventHandler(this.dgvItem_MouseClick);
			this.dgvItem.CellValidated += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvItem_CellValidated);
			this.dgvItem.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.dgvItem_MouseDoubleClick);
			this.dgvItem.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dgvItem_CellValidating);
			this.dgvItem.CellMouseEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvItem_CellMouseEnter);
			this.dgvItem.CurrentCellDirtyStateChanged += new System.EventHandler(this.dgvItem_CurrentCellDirtyStateChanged);
			this.dgvItem.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgvItem_KeyDown);
			this.dgvItem.ColumnWidthChanged += new System.Windows.Forms.DataGridViewColumnEventHandler(this.dgvItem_ColumnWidthChanged);
			this.dgvItem.SelectionChanged += new System.EventHandler(this.dgvItem_SelectionChanged);
			// 
			// clmCheck
			// 
			this.clmCheck.Frozen = true;
			this.clmCheck.HeaderText = "";
			this.clmCheck.Name = "clmCheck";
			this.clmCheck.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.clmCheck.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.clmCheck.ToolTipText = "出品チェック";
			this.clmCheck.Width = 24;
			// 
			// clmState
			// 
			this.clmState.Frozen = true;
			this.clmState.HeaderText = "";
			this.clmState.Name = "clmState";
			this.clmState.ReadOnly = true;
			this.clmState.Resizable = System.Windows.Forms.DataGridViewTriState.False;
			this.clmState.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.clmState.ToolTipText = "ステート";
			this.clmState.Width = 24;
			// 
			// clmTitle
			// 
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
			this.clmTitle.DefaultCellStyle = dataGridViewCellStyle1;
			this.clmTitle.HeaderText = "タイトル";
			this.clmTitle.Name = "clmTitle";
			this.clmTitle.ToolTipText = "タイトル";
			this.clmTitle.Width = 400;
			// 
			// clmCategory
			// 
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			this.clmCategory.DefaultCellStyle = dataGridViewCellStyle2;
			this.clmCategory.HeaderText = "カテゴリID";
			this.clmCategory.Name = "clmCategory";
			this.clmCategory.ToolTipText = "カテゴリID";
			// 
			// clmDescription
			// 
			this.clmDescription.HeaderText = "説明";
			this.clmDescription.Name = "clmDescription";
			this.clmDescription.ReadOnly = true;
			this.clmDescription.ToolTipText = "説明";
			this.clmDescription.Width = 70;
			// 
			// clmInitprice
			// 
			dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			this.clmInitprice.DefaultCellStyle = dataGridViewCellStyle3;
			this.clmInitprice.HeaderText = "開始価格";
			this.clmInitprice.Name = "clmInitprice";
			this.clmInitprice.ToolTipText = "開始価格";
			// 
			// clmBidorbuy
			// 
			dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			this.clmBidorbuy.DefaultCellStyle = dataGridViewCellStyle4;
			this.clmBidorbuy.HeaderText = "即決価格";
			this.clmBidorbuy.Name = "clmBidorbuy";
			this.clmBidorbuy.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.clmBidorbuy.ToolTipText = "即決価格";
			// 
			// clmOffer
			// 
			dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			this.clmOffer.DefaultCellStyle = dataGridViewCellStyle5;
			this.clmOffer.HeaderText = "値下げ";
			this.clmOffer.Name = "clmOffer";
			this.clmOffer.ReadOnly = true;
			this.clmOffer.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.clmOffer.ToolTipText = "値下げ交渉";
			this.clmOffer.Visible = false;
			this.clmOffer.Width = 85;
			// 
			// clmQuantity
			// 
			dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			this.clmQuantity.DefaultCellStyle = dataGridViewCellStyle6;
			this.clmQuantity.HeaderText = "個数";
			this.clmQuantity.Name = "clmQuantity";
			this.clmQuantity.ToolTipText = "個数";
			this.clmQuantity.Width = 70;
			// 
			// clmDuration
			// 
			dataGridViewSetCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			dataGridViewSetCellStyle1.NullValue = null;
			this.clmDuration.DefaultCellStyle = dataGridViewSetCellStyle1;
			this.clmDuration.HeaderText = "期間";
			this.clmDuration.Name = "clmDuration";
			this.clmDuration.ToolTipText = "開催期間";
			this.clmDuration.Width = 70;
			// 
			// clmLocation
			// 
			this.clmLocation.HeaderText = "発送地";
			this.clmLocation.Name = "clmLocation";
			this.clmLocation.ReadOnly = true;
			this.clmLocation.ToolTipText = "商品発送元の地域";
			this.clmLocation.Visible = false;
			this.clmLocation.Width = 85;
			// 
			// clmChargeForShipping
			// 
			this.clmChargeForShipping.HeaderText = "送料";
			this.clmChargeForShipping.Name = "clmChargeForShipping";
			this.clmChargeForShipping.ReadOnly = true;
			this.clmChargeForShipping.ToolTipText = "送料負担";
			this.clmChargeForShipping.Visible = false;
			this.clmChargeForShipping.Width = 70;
			// 
			// clmShipTime
			// 
			this.clmShipTime.HeaderText = "取引条件";
			this.clmShipTime.Name = "clmShipTime";
			this.clmShipTime.ReadOnly = true;
			this.clmShipTime.ToolTipText = "代金先払い、後払い";
			this.clmShipTime.Visible = false;
			// 
			// clmYBank
			// 
			dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			this.clmYBank.DefaultCellStyle = dataGridViewCellStyle7;
			this.clmYBank.HeaderText = "YNB";
			this.clmYBank.Name = "clmYBank";
			this.clmYBank.ReadOnly = true;
			this.clmYBank.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.clmYBank.ToolTipText = "Yahoo!ネットバンキング";
			this.clmYBank.Visible = false;
			this.clmYBank.Width = 85;
			// 
			// clmEasyPayment
			// 
			dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			this.clmEasyPayment.DefaultCellStyle = dataGridViewCellStyle8;
			this.clmEasyPayment.HeaderText = "かんたん";
			this.clmEasyPayment.Name = "clmEasyPayment";
			this.clmEasyPayment.ReadOnly = true;
			this.clmEasyPayment.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.clmEasyPayment.ToolTipText = "Yahoo!かんたん決済";
			this.clmEasyPayment.Visible = false;
			this.clmEasyPayment.Width = 85;
			// 
			// clmBank
			// 
			dataGridViewCellStyle9.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			this.clmBank.DefaultCellStyle = dataGridViewCellStyle9;
			this.clmBank.HeaderText = "銀行振込";
			this.clmBank.Name = "clmBank";
			this.clmBank.ReadOnly = true;
			this.clmBank.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.clmBank.ToolTipText = "銀行振込";
			this.clmBank.Visible = false;
			this.clmBank.Width = 85;
			// 
			// clmBankMethod
			// 
			this.clmBankMethod.HeaderText = "受け取り先銀行";
			this.clmBankMethod.Name = "clmBankMethod";
			this.clmBankMethod.ReadOnly = true;
			this.clmBankMethod.ToolTipText = "受け取り先銀行";
			this.clmBankMethod.Visible = false;
			this.clmBankMethod.Width = 135;
			// 
			// clmCashRegistration
			// 
			dataGridViewCellStyle10.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			this.clmCashRegistration.DefaultCellStyle = dataGridViewCellStyle10;
			this.clmCashRegistration.HeaderText = "現金書留";
			this.clmCashRegistration.Name = "clmCashRegistration";
			this.clmCashRegistration.ReadOnly = true;
			this.clmCashRegistration.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.clmCashRegistration.ToolTipText = "現金書留";
			this.clmCashRegistration.Visible = false;
			// 
			// clmCashOnDelivery
			// 
			dataGridViewCellStyle11.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			this.clmCashOnDelivery.DefaultCellStyle = dataGridViewCellStyle11;
			this.clmCashOnDelivery.HeaderText = "代引き";
			this.clmCashOnDelivery.Name = "clmCashOnDelivery";
			this.clmCashOnDelivery.ReadOnly = true;
			this.clmCashOnDelivery.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.clmCashOnDelivery.ToolTipText = "商品代引";
			this.clmCashOnDelivery.Visible = false;
			this.clmCashOnDelivery.Width = 85;
			// 
			// clmOtherMethod
			// 
			this.clmOtherMethod.HeaderText = "他の決済方法";
			this.clmOtherMethod.Name = "clmOtherMethod";
			this.clmOtherMethod.ReadOnly = true;
			this.clmOtherMethod.ToolTipText = "他の決済方法";
			this.clmOtherMethod.Visible = false;
			this.clmOtherMethod.Width = 135;
			// 
			// clmCondition
			// 
			dataGridViewCellStyle12.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			this.clmCondition.DefaultCellStyle = dataGridViewCellStyle12;
			this.clmCondition.HeaderText = "状態";
			this.clmCondition.Name = "clmCondition";
			this.clmCondition.ReadOnly = true;
			this.clmCondition.ToolTipText = "商品の状態";
			this.clmCondition.Visible = false;
			this.clmCondition.Width = 70;
			// 
			// clmAllowed
			// 
			dataGridViewCellStyle13.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			this.clmAllowed.DefaultCellStyle = dataGridViewCellStyle13;
			this.clmAllowed.HeaderText = "返品";
			this.clmAllowed.Name = "clmAllowed";
			this.clmAllowed.ReadOnly = true;
			this.clmAllowed.ToolTipText = "返品の可否";
			this.clmAllowed.Visible = false;
			this.clmAllowed.Width = 70;
			// 
			// clmImage1
			// 
			this.clmImage1.HeaderText = "画像1";
			this.clmImage1.ImageLayout = System.Windows.Forms.DataGridViewImageCellLayout.Zoom;
			this.clmImage1.MinimumWidth = 22;
			this.clmImage1.Name = "clmImage1";
			this.clmImage1.ReadOnly = true;
			this.clmImage1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.clmImage1.ToolTipText = "画像1";
			this.clmImage1.Visible = false;
			this.clmImage1.Width = 70;
			// 
			// clmImage2
			// 
			this.clmImage2.HeaderText = "画像2";
			this.clmImage2.ImageLayout = System.Windows.Forms.DataGridViewImageCellLayout.Zoom;
			this.clmImage2.Name = "clmImage2";
			this.clmImage2.ReadOnly = true;
			this.clmImage2.ToolTipText = "画像2";
			this.clmImage2.Visible = false;
			this.clmImage2.Width = 70;
			// 
			// clmImage3
			// 
			this.clmImage3.HeaderText = "画像3";
			this.clmImage3.ImageLayout = System.Windows.Forms.DataGridViewImageCellLayout.Zoom;
			this.clmImage3.Name = "clmImage3";
			this.clmImage3.ReadOnly = true;
			this.clmImage3.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.clmImage3.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
			this.clmImage3.ToolTipText = "画像3";
			this.clmImage3.Visible = false;
			this.clmImage3.Width = 70;
			// 
			// clmBidderRestrictions
			// 
			dataGridViewCellStyle14.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			this.clmBidderRestrictions.DefaultCellStyle = dataGridViewCellStyle14;
			this.clmBidderRestrictions.HeaderText = "入札制限";
			this.clmBidderRestrictions.Name = "clmBidderRestrictions";
			this.clmBidderRestrictions.ReadOnly = true;
			this.clmBidderRestrictions.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.clmBidderRestrictions.ToolTipText = "入札者評価制限";
			this.clmBidderRestrictions.Visible = false;
			// 
			// clmAutomaticExtension
			// 
			dataGridViewCellStyle15.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			this.clmAutomaticExtension.DefaultCellStyle = dataGridViewCellStyle15;
			this.clmAutomaticExtension.HeaderText = "延長";
			this.clmAutomaticExtension.Name = "clmAutomaticExtension";
			this.clmAutomaticExtension.ReadOnly = true;
			this.clmAutomaticExtension.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.clmAutomaticExtension.ToolTipText = "自動延長";
			this.clmAutomaticExtension.Visible = false;
			this.clmAutomaticExtension.Width = 70;
			// 
			// clmEarlyClosing
			// 
			dataGridViewCellStyle16.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			this.clmEarlyClosing.DefaultCellStyle = dataGridViewCellStyle16;
			this.clmEarlyClosing.HeaderText = "早期終了";
			this.clmEarlyClosing.Name = "clmEarlyClosing";
			this.clmEarlyClosing.ReadOnly = true;
			this.clmEarlyClosing.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.clmEarlyClosing.ToolTipText = "早期終了";
			this.clmEarlyClosing.Visible = false;
			// 
			// clmResubmit
			// 
			dataGridViewCellStyle17.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			this.clmResubmit.DefaultCellStyle = dataGridViewCellStyle17;
			this.clmResubmit.HeaderText = "再出品";
			this.clmResubmit.Name = "clmResubmit";
			this.clmResubmit.ToolTipText = "自動再出品";
			this.clmResubmit.Width = 80;
			// 
			// clmReserved
			// 
			dataGridViewCellStyle18.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			this.clmReserved.DefaultCellStyle = dataGridViewCellStyle18;
			this.clmReserved.HeaderText = "最落価格";
			this.clmReserved.Name = "clmReserved";
			this.clmReserved.ToolTipText = "最低落札価格";
			this.clmReserved.Visible = false;
			// 
			// clmStarClub
			// 
			dataGridViewCellStyle19.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			this.clmStarClub.DefaultCellStyle = dataGridViewCellStyle19;
			this.clmStarClub.HeaderText = "スタークラブ";
			this.clmStarClub.Name = "clmStarClub";
			this.clmStarClub.ReadOnly = true;
			this.clmStarClub.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.clmStarClub.ToolTipText = "スタークラブ限定セール";
			this.clmStarClub.Visible = false;
			// 
			// clmFeaturedAmount
			// 
			dataGridViewCellStyle20.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			this.clmFeaturedAmount.DefaultCellStyle = dataGridViewCellStyle20;
			this.clmFeaturedAmount.HeaderText = "注目";
			this.clmFeaturedAmount.Name = "clmFeaturedAmount";
			this.clmFeaturedAmount.ToolTipText = "注目のオークション";
			this.clmFeaturedAmount.Visible = false;
			// 
			// clmShowCase1
			// 
			dataGridViewCellStyle21.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			this.clmShowCase1.DefaultCellStyle = dataGridViewCellStyle21;
			this.clmShowCase1.HeaderText = "100円";
			this.clmShowCase1.Name = "clmShowCase1";
			this.clmShowCase1.ReadOnly = true;
			this.clmShowCase1.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.clmShowCase1.ToolTipText = "100円ショーケース";
			this.clmShowCase1.Visible = false;
			this.clmShowCase1.Width = 80;
			// 
			// clmBoldSelected
			// 
			dataGridViewCellStyle22.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			this.clmBoldSelected.DefaultCellStyle = dataGridViewCellStyle22;
			this.clmBoldSelected.HeaderText = "太字";
			this.clmBoldSelected.Name = "clmBoldSelected";
			this.clmBoldSelected.ReadOnly = true;
			this.clmBoldSelected.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.clmBoldSelected.ToolTipText = "太字テキスト";
			this.clmBoldSelected.Visible = false;
			this.clmBoldSelected.Width = 70;
			// 
			// clmHighlightliStingSelected
			// 
			dataGridViewCellStyle23.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			this.clmHighlightliStingSelected.DefaultCellStyle = dataGridViewCellStyle23;
			this.clmHighlightliStingSelected.HeaderText = "背景色";
			this.clmHighlightliStingSelected.Name = "clmHighlightliStingSelected";
			this.clmHighlightliStingSelected.ReadOnly = true;
			this.clmHighlightliStingSelected.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.clmHighlightliStingSelected.ToolTipText = "背景色";
			this.clmHighlightliStingSelected.Visible = false;
			this.clmHighlightliStingSelected.Width = 80;
			// 
			// clmGiftSelected
			// 
			this.clmGiftSelected.HeaderText = "目立ち";
			this.clmGiftSelected.Name = "clmGiftSelected";
			this.clmGiftSelected.ReadOnly = true;
			this.clmGiftSelected.ToolTipText = "目立ちアイコン";
			this.clmGiftSelected.Visible = false;
			// 
			// clmWrappingSelected
			// 
			this.clmWrappingSelected.HeaderText = "贈答品";
			this.clmWrappingSelected.Name = "clmWrappingSelected";
			this.clmWrappingSelected.ReadOnly = true;
			this.clmWrappingSelected.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.clmWrappingSelected.ToolTipText = "贈答品アイコン";
			this.clmWrappingSelected.Visible = false;
			this.clmWrappingSelected.Width = 80;
			// 
			// clmBaggageInfo
			// 
			this.clmBaggageInfo.HeaderText = "荷物";
			this.clmBaggageInfo.Name = "clmBaggageInfo";
			this.clmBaggageInfo.ReadOnly = true;
			this.clmBaggageInfo.ToolTipText = "荷物";
			this.clmBaggageInfo.Visible = false;
			// 
			// clmShippingMethod
			// 
			this.clmShippingMethod.HeaderText = "配送方法";
			this.clmShippingMethod.Name = "clmShippingMethod";
			this.clmShippingMethod.ReadOnly = true;
			this.clmShippingMethod.ToolTipText = "配送方法";
			this.clmShippingMethod.Visible = false;
			// 
			// clmSafetyDelivery
			// 
			dataGridViewCellStyle24.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			this.clmSafetyDelivery.DefaultCellStyle = dataGridViewCellStyle24;
			this.clmSafetyDelivery.HeaderText = "受け取り後決済";
			this.clmSafetyDelivery.Name = "clmSafetyDelivery";
			this.clmSafetyDelivery.ReadOnly = true;
			this.clmSafetyDelivery.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.clmSafetyDelivery.ToolTipText = "受け取り後決済サービス";
			this.clmSafetyDelivery.Visible = false;
			this.clmSafetyDelivery.Width = 135;
			// 
			// clmBlindBusiness
			// 
			this.clmBlindBusiness.HeaderText = "匿名取引";
			this.clmBlindBusiness.Name = "clmBlindBusiness";
			this.clmBlindBusiness.ReadOnly = true;
			this.clmBlindBusiness.ToolTipText = "匿名取引";
			this.clmBlindBusiness.Visible = false;
			// 
			// clmWorldwide
			// 
			dataGridViewCellStyle25.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
			this.clmWorldwide.DefaultCellStyle = dataGridViewCellStyle25;
			this.clmWorldwide.HeaderText = "海外発送";
			this.clmWorldwide.Name = "clmWorldwide";
			this.clmWorldwide.ReadOnly = true;
			this.clmWorldwide.Resizable = System.Windows.Forms.DataGridViewTriState.True;
			this.clmWorldwide.ToolTipText = "海外発送";
			this.clmWorldwide.Visible = false;
			// 
			// webBrowser2
			// 
			this.webBrowser2.Location = new System.Drawing.Point(780, 355);
			this.webBrowser2.MinimumSize = new System.Drawing.Size(20, 20);
			this.webBrowser2.Name = "webBrowser2";
			this.webBrowser2.Size = new System.Drawing.Size(34, 23);
			this.webBrowser2.TabIndex = 26;
			this.webBrowser2.Visible = false;
			this.webBrowser2.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.webBrowser2_DocumentCompleted);
			// 
			// toolStrip1
			// 
			this.toolStrip1.Dock = System.Windows.Forms.DockStyle.None;
			this.toolStrip1.Font = new System.Drawing.Font("MS UI Gothic", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripLabel1,
            this.tbtImport,
            this.tcbClosedItem,
            this.toolStripSeparator5,
            this.tbtDel,
            this.toolStripSeparator2,
            this.tbtUp,
            this.tbtDown,
            this.toolStripSeparator3,
            this.tbtCheck,
            this.tbtUncheck,
            this.toolStripSeparator10,
            this.tdbChangeState,
            this.toolStripSeparator4,
            this.tbtSubmit,
            this.tudSubmitInterval,
            this.toolStripLabel3,
            this.toolStripLabel2,
            this.tlbRemaining,
            this.toolStripSeparator1,
            this.toolStripLabel4,
            this.tdbHelp,
            this.tbtSetting,
            this.tcbClosingMode,
            this.tcbClosingTime,
            this.toolStripSeparator6,
            this.tsbCopy});
			this.toolStrip1.Location = new System.Drawing.Point(0, 0);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Size = new System.Drawing.Size(903, 25);
			this.toolStrip1.Stretch = true;
			this.toolStrip1.TabIndex = 0;
			// 
			// toolStripLabel1
			// 
			this.toolStripLabel1.AutoSize = false;
			this.toolStripLabel1.Name = "toolStripLabel1";
			this.toolStripLabel1.Size = new System.Drawing.Size(10, 22);
			// 
			// tbtImport
			// 
			this.tbtImport.AutoSize = false;
			this.tbtImport.Image = ((System.Drawing.Image)(resources.GetObject("tbtImport.Image")));
			this.tbtImport.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tbtImport.Name = "tbtImport";
			this.tbtImport.Size = new System.Drawing.Size(90, 22);
			this.tbtImport.Text = "インポート(&I)";
			this.tbtImport.ToolTipText = "インポートする";
			this.tbtImport.Click += new System.EventHandler(this.tbtImport_Click);
			// 
			// tcbClosedItem
			// 
			this.tcbClosedItem.AutoSize = false;
			this.tcbClosedItem.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.tcbClosedItem.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.tcbClosedItem.Items.AddRange(new object[] {
            "落札者あり",
            "落札者なし"});
			this.tcbClosedItem.Name = "tcbClosedItem";
			this.tcbClosedItem.Size = new System.Drawing.Size(100, 23);
			this.tcbClosedItem.ToolTipText = "出品終了分";
			// 
			// toolStripSeparator5
			// 
			this.toolStripSeparator5.Name = "toolStripSeparator5";
			this.toolStripSeparator5.Size = new System.Drawing.Size(6, 25);
			// 
			// tbtDel
			// 
			this.tbtDel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.tbtDel.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tbtDel.Name = "tbtDel";
			this.tbtDel.Size = new System.Drawing.Size(56, 22);
			this.tbtDel.Text = "削除(&D)";
			this.tbtDel.ToolTipText = "削除";
			this.tbtDel.Click += new System.EventHandler(this.tbtDel_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(6, 25);
			// 
			// tbtUp
			// 
			this.tbtUp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbtUp.Image = ((System.Drawing.Image)(resources.GetObject("tbtUp.Image")));
			this.tbtUp.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tbtUp.Name = "tbtUp";
			this.tbtUp.Size = new System.Drawing.Size(23, 22);
			this.tbtUp.Text = "上へ移動";
			this.tbtUp.Click += new System.EventHandler(this.tbtUp_Click);
			// 
			// tbtDown
			// 
			this.tbtDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbtDown.Image = ((System.Drawing.Image)(resources.GetObject("tbtDown.Image")));
			this.tbtDown.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tbtDown.Name = "tbtDown";
			this.tbtDown.Size = new System.Drawing.Size(23, 22);
			this.tbtDown.Text = "下へ移動";
			this.tbtDown.Click += new System.EventHandler(this.tbtDown_Click);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolStripSeparator3.Size = new System.Drawing.Size(6, 25);
			// 
			// tbtCheck
			// 
			this.tbtCheck.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbtCheck.Image = ((System.Drawing.Image)(resources.GetObject("tbtCheck.Image")));
			this.tbtCheck.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tbtCheck.Name = "tbtCheck";
			this.tbtCheck.Size = new System.Drawing.Size(23, 22);
			this.tbtCheck.Text = "チェックを付ける";
			this.tbtCheck.Click += new System.EventHandler(this.tbtCheck_Click);
			// 
			// tbtUncheck
			// 
			this.tbtUncheck.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbtUncheck.Image = ((System.Drawing.Image)(resources.GetObject("tbtUncheck.Image")));
			this.tbtUncheck.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tbtUncheck.Name = "tbtUncheck";
			this.tbtUncheck.Size = new System.Drawing.Size(23, 22);
			this.tbtUncheck.Text = "チェックを消す";
			this.tbtUncheck.Click += new System.EventHandler(this.tbtUncheck_Click);
			// 
			// toolStripSeparator10
			// 
			this.toolStripSeparator10.Name = "toolStripSeparator10";
			this.toolStripSeparator10.Size = new System.Drawing.Size(6, 25);
			// 
			// tdbChangeState
			// 
			this.tdbChangeState.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tdbChangeState.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tmiNewState,
            this.tmiTemplateState});
			this.tdbChangeState.Image = ((System.Drawing.Image)(resources.GetObject("tdbChangeState.Image")));
			this.tdbChangeState.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tdbChangeState.Name = "tdbChangeState";
			this.tdbChangeState.Size = new System.Drawing.Size(29, 22);
			this.tdbChangeState.ToolTipText = "ステート変更";
			// 
			// tmiNewState
			// 
			this.tmiNewState.Image = ((System.Drawing.Image)(resources.GetObject("tmiNewState.Image")));
			this.tmiNewState.Name = "tmiNewState";
			this.tmiNewState.Size = new System.Drawing.Size(154, 22);
			this.tmiNewState.Text = "新規(&N)";
			this.tmiNewState.Click += new System.EventHandler(this.tmiNewState_Click);
			// 
			// tmiTemplateState
			// 
			this.tmiTemplateState.Image = ((System.Drawing.Image)(resources.GetObject("tmiTemplateState.Image")));
			this.tmiTemplateState.Name = "tmiTemplateState";
			this.tmiTemplateState.Size = new System.Drawing.Size(154, 22);
			this.tmiTemplateState.Text = "テンプレート(&T)";
			this.tmiTemplateState.Click += new System.EventHandler(this.tmiTemplateState_Click);
			// 
			// toolStripSeparator4
			// 
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			this.toolStripSeparator4.Size = new System.Drawing.Size(6, 25);
			// 
			// tbtSubmit
			// 
			this.tbtSubmit.Image = ((System.Drawing.Image)(resources.GetObject("tbtSubmit.Image")));
			this.tbtSubmit.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tbtSubmit.Name = "tbtSubmit";
			this.tbtSubmit.Size = new System.Drawing.Size(71, 22);
			this.tbtSubmit.Text = "出品(&S)";
			this.tbtSubmit.ToolTipText = "出品する";
			this.tbtSubmit.Click += new System.EventHandler(this.tbtSubmit_Click);
			// 
			// tudSubmitInterval
			// 
			this.tudSubmitInterval.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
			this.tudSubmitInterval.Minimum = new decimal(new int[] {
            0,
            0,
            0,
            0});
			this.tudSubmitInterval.Name = "tudSubmitInterval";
			this.tudSubmitInterval.Size = new System.Drawing.Size(51, 20);
			this.tudSubmitInterval.Text = "0";
			this.tudSubmitInterval.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.tudSubmitInterval.ToolTipText = "出品インターバル";
			this.tudSubmitInterval.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
			this.tudSubmitInterval.ValueChanged += new System.EventHandler(this.tudSubmitInterval_ValueChanged);
			// 
			// toolStripLabel3
			// 
			this.toolStripLabel3.AutoSize = false;
			this.toolStripLabel3.Name = "toolStripLabel3";
			this.toolStripLabel3.Size = new System.Drawing.Size(10, 22);
			// 
			// toolStripLabel2
			// 
			this.toolStripLabel2.Name = "toolStripLabel2";
			this.toolStripLabel2.Size = new System.Drawing.Size(29, 22);
			this.toolStripLabel2.Text = "(秒)";
			// 
			// tlbRemaining
			// 
			this.tlbRemaining.AutoSize = false;
			this.tlbRemaining.BackColor = System.Drawing.SystemColors.Control;
			this.tlbRemaining.Name = "tlbRemaining";
			this.tlbRemaining.Size = new System.Drawing.Size(50, 22);
			this.tlbRemaining.ToolTipText = "出品待ち時間";
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
			// 
			// toolStripLabel4
			// 
			this.toolStripLabel4.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.toolStripLabel4.AutoSize = false;
			this.toolStripLabel4.Name = "toolStripLabel4";
			this.toolStripLabel4.Size = new System.Drawing.Size(10, 22);
			// 
			// tdbHelp
			// 
			this.tdbHelp.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.tdbHelp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tdbHelp.Image = ((System.Drawing.Image)(resources.GetObject("tdbHelp.Image")));
			this.tdbHelp.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tdbHelp.Name = "tdbHelp";
			this.tdbHelp.Size = new System.Drawing.Size(29, 22);
			this.tdbHelp.ToolTipText = "ヘルプ";
			// 
			// tbtSetting
			// 
			this.tbtSetting.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.tbtSetting.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tbtSetting.Image = ((System.Drawing.Image)(resources.GetObject("tbtSetting.Image")));
			this.tbtSetting.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tbtSetting.Name = "tbtSetting";
			this.tbtSetting.Size = new System.Drawing.Size(23, 22);
			this.tbtSetting.ToolTipText = "設定";
			this.tbtSetting.Click += new System.EventHandler(this.tbtSetting_Click);
			// 
			// tcbClosingMode
			// 
			this.tcbClosingMode.AutoSize = false;
			this.tcbClosingMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.tcbClosingMode.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.tcbClosingMode.Items.AddRange(new object[] {
            "固定",
            "移動"});
			this.tcbClosingMode.Name = "tcbClosingMode";
			this.tcbClosingMode.Size = new System.Drawing.Size(60, 23);
			this.tcbClosingMode.ToolTipText = "終了日時方式";
			this.tcbClosingMode.SelectedIndexChanged += new System.EventHandler(this.tcbClosingMode_SelectedIndexChanged);
			// 
			// tcbClosingTime
			// 
			this.tcbClosingTime.AutoSize = false;
			this.tcbClosingTime.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.tcbClosingTime.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.tcbClosingTime.Items.AddRange(new object[] {
            "0",
            "1",
            "2",
            "3",
            "4",
            "5",
            "6",
            "7",
            "8",
            "9",
            "10",
            "11",
            "12",
            "13",
            "14",
            "15",
            "16",
            "17",
            "18",
            "19",
            "20",
            "21",
            "22",
            "23"});
			this.tcbClosingTime.Name = "tcbClosingTime";
			this.tcbClosingTime.Size = new System.Drawing.Size(50, 23);
			this.tcbClosingTime.ToolTipText = "終了時間";
			// 
			// toolStripSeparator6
			// 
			this.toolStripSeparator6.Name = "toolStripSeparator6";
			this.toolStripSeparator6.Size = new System.Drawing.Size(6, 25);
			// 
			// tsbCopy
			// 
			this.tsbCopy.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tudCopyCount,
            this.ttxCopyPrefix});
			this.tsbCopy.Image = ((System.Drawing.Image)(resources.GetObject("tsbCopy.Image")));
			this.tsbCopy.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.tsbCopy.Name = "tsbCopy";
			this.tsbCopy.Size = new System.Drawing.Size(87, 22);
			this.tsbCopy.Text = "コピー(&C)";
			this.tsbCopy.ToolTipText = "コピーする";
			this.tsbCopy.ButtonClick += new System.EventHandler(this.tsbCopy_ButtonClick);
			// 
			// tudCopyCount
			// 
			this.tudCopyCount.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
			this.tudCopyCount.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.tudCopyCount.Name = "tudCopyCount";
			this.tudCopyCount.Size = new System.Drawing.Size(44, 20);
			this.tudCopyCount.Text = "1";
			this.tudCopyCount.TextAlign = System.Windows.Forms.HorizontalAlignment.Left;
			this.tudCopyCount.ToolTipText = "個数";
			this.tudCopyCount.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			// 
			// ttxCopyPrefix
			// 
			this.ttxCopyPrefix.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.ttxCopyPrefix.Name = "ttxCopyPrefix";
			this.ttxCopyPrefix.Size = new System.Drawing.Size(50, 22);
			this.ttxCopyPrefix.ToolTipText = "プレフィクス";
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tmiSetValue,
            this.tmiAddSub,
            this.tmiClearValue});
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.Size = new System.Drawing.Size(139, 70);
			// 
			// tmiSetValue
			// 
			this.tmiSetValue.Name = "tmiSetValue";
			this.tmiSetValue.Size = new System.Drawing.Size(138, 22);
			this.tmiSetValue.Text = "設定(&S)";
			this.tmiSetValue.Click += new System.EventHandler(this.tmiSetValue_Click);
			// 
			// tmiAddSub
			// 
			this.tmiAddSub.Name = "tmiAddSub";
			this.tmiAddSub.Size = new System.Drawing.Size(138, 22);
			this.tmiAddSub.Text = "加減算(&A)";
			this.tmiAddSub.Click += new System.EventHandler(this.tmiAddSub_Click);
			// 
			// tmiClearValue
			// 
			this.tmiClearValue.Name = "tmiClearValue";
			this.tmiClearValue.Size = new System.Drawing.Size(138, 22);
			this.tmiClearValue.Text = "クリア(&C)";
			this.tmiClearValue.Visible = false;
			this.tmiClearValue.Click += new System.EventHandler(this.tmiClearValue_Click);
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "Import");
			this.imageList1.Images.SetKeyName(1, "Submit");
			this.imageList1.Images.SetKeyName(2, "Stop");
			this.imageList1.Images.SetKeyName(3, "Exception");
			// 
			// tmrElapsed
			// 
			this.tmrElapsed.Interval = 1000;
			this.tmrElapsed.Tick += new System.EventHandler(this.tmrElapsed_Tick);
			// 
			// contextMenuStrip2
			// 
			this.contextMenuStrip2.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.contextMenuStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tmiSelCategory});
			this.contextMenuStrip2.Name = "contextMenuStrip2";
			this.contextMenuStrip2.Size = new System.Drawing.Size(168, 26);
			// 
			// tmiSelCategory
			// 
			this.tmiSelCategory.Name = "tmiSelCategory";
			this.tmiSelCategory.Size = new System.Drawing.Size(167, 22);
			this.tmiSelCategory.Text = "カテゴリ選択(&C)";
			this.tmiSelCategory.Click += new System.EventHandler(this.tmiSelCategory_Click);
			// 
			// tmrAds
			// 
			this.tmrAds.Tick += new System.EventHandler(this.tmrAds_Tick);
			// 
			// cmsDescription
			// 
			this.cmsDescription.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.cmsDescription.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tmiOpenViewer});
			this.cmsDescription.Name = "cmsDescription";
			this.cmsDescription.Size = new System.Drawing.Size(174, 26);
			// 
			// tmiOpenViewer
			// 
			this.tmiOpenViewer.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.tmiOpenViewer.Name = "tmiOpenViewer";
			this.tmiOpenViewer.Size = new System.Drawing.Size(173, 22);
			this.tmiOpenViewer.Text = "ビューワを開く(&O)";
			this.tmiOpenViewer.Click += new System.EventHandler(this.tmiOpenViewer_Click);
			// 
			// tmrDoc
			// 
			this.tmrDoc.Tick += new System.EventHandler(this.tmrDoc_Tick);
			// 
			// contextMenuStrip3
			// 
			this.contextMenuStrip3.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.contextMenuStrip3.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tmiProperty});
			this.contextMenuStrip3.Name = "contextMenuStrip3";
			this.contextMenuStrip3.Size = new System.Drawing.Size(147, 26);
			// 
			// tmiProperty
			// 
			this.tmiProperty.Name = "tmiProperty";
			this.tmiProperty.Size = new System.Drawing.Size(146, 22);
			this.tmiProperty.Text = "プロパティ(&P)";
			this.tmiProperty.Click += new System.EventHandler(this.tmiProperty_Click);
			// 
			// imageList2
			// 
			this.imageList2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList2.ImageStream")));
			this.imageList2.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList2.Images.SetKeyName(0, "New");
			this.imageList2.Images.SetKeyName(1, "template");
			// 
			// contextMenuStrip4
			// 
			this.contextMenuStrip4.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tmiPropertyPage});
			this.contextMenuStrip4.Name = "contextMenuStrip4";
			this.contextMenuStrip4.Size = new System.Drawing.Size(135, 32);
			// 
			// tmiPropertyPage
			// 
			this.tmiPropertyPage.Name = "tmiPropertyPage";
			this.tmiPropertyPage.Size = new System.Drawing.Size(134, 28);
			this.tmiPropertyPage.Text = "設定(&S)";
			this.tmiPropertyPage.Click += new System.EventHandler(this.tmiPropertyPage_Click);
			// 
			// imageList3
			// 
			this.imageList3.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList3.ImageStream")));
			this.imageList3.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList3.Images.SetKeyName(0, "12-em-check.png");
			// 
			// cmsCheck
			// 
			this.cmsCheck.AutoSize = false;
			this.cmsCheck.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.cmsCheck.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tmiTrue,
            this.tmiFalse});
			this.cmsCheck.Name = "contextMenuStrip5";
			this.cmsCheck.Size = new System.Drawing.Size(100, 48);
			// 
			// tmiTrue
			// 
			this.tmiTrue.CheckOnClick = true;
			this.tmiTrue.Name = "tmiTrue";
			this.tmiTrue.Size = new System.Drawing.Size(98, 22);
			this.tmiTrue.Text = "あり";
			this.tmiTrue.Click += new System.EventHandler(this.tmiCheck_Click);
			// 
			// tmiFalse
			// 
			this.tmiFalse.CheckOnClick = true;
			this.tmiFalse.Name = "tmiFalse";
			this.tmiFalse.Size = new System.Drawing.Size(98, 22);
			this.tmiFalse.Text = "なし";
			this.tmiFalse.Click += new System.EventHandler(this.tmiCheck_Click);
			// 
			// contextMenuStrip5
			// 
			this.contextMenuStrip5.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.contextMenuStrip5.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tmiTemplateVisible,
            this.toolStripSeparator7,
            this.tmiClearError});
			this.contextMenuStrip5.Name = "contextMenuStrip5";
			this.contextMenuStrip5.Size = new System.Drawing.Size(191, 54);
			// 
			// tmiTemplateVisible
			// 
			this.tmiTemplateVisible.Name = "tmiTemplateVisible";
			this.tmiTemplateVisible.Size = new System.Drawing.Size(190, 22);
			this.tmiTemplateVisible.Text = "テンプレート表示(&V)";
			this.tmiTemplateVisible.Click += new System.EventHandler(this.tmiTemplateVisible_Click);
			// 
			// toolStripSeparator7
			// 
			this.toolStripSeparator7.Name = "toolStripSeparator7";
			this.toolStripSeparator7.Size = new System.Drawing.Size(187, 6);
			// 
			// tmiClearError
			// 
			this.tmiClearError.Name = "tmiClearError";
			this.tmiClearError.Size = new System.Drawing.Size(190, 22);
			this.tmiClearError.Text = "エラークリア(&E)";
			this.tmiClearError.Click += new System.EventHandler(this.tmiClearError_Click);
			// 
			// cmsImage
			// 
			this.cmsImage.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.cmsImage.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tmiDispImage,
            this.toolStripSeparator9,
            this.tmiReferImage,
            this.toolStripMenuItem1,
            this.tmiDeleteImage,
            this.toolStripSeparator8,
            this.tmiImageComment,
            this.ttxImageComment});
			this.cmsImage.Name = "contextMenuStrip6";
			this.cmsImage.Size = new System.Drawing.Size(161, 150);
			// 
			// tmiDispImage
			// 
			this.tmiDispImage.Name = "tmiDispImage";
			this.tmiDispImage.Size = new System.Drawing.Size(160, 22);
			this.tmiDispImage.Text = "表示(&I)";
			this.tmiDispImage.Click += new System.EventHandler(this.tmiDispImage_Click);
			// 
			// toolStripSeparator9
			// 
			this.toolStripSeparator9.Name = "toolStripSeparator9";
			this.toolStripSeparator9.Size = new System.Drawing.Size(157, 6);
			// 
			// tmiReferImage
			// 
			this.tmiReferImage.Name = "tmiReferImage";
			this.tmiReferImage.Size = new System.Drawing.Size(160, 22);
			this.tmiReferImage.Text = "参照(&R)";
			this.tmiReferImage.Click += new System.EventHandler(this.tmiReferImage_Click);
			// 
			// toolStripMenuItem1
			// 
			this.toolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tmiReorderImage1,
            this.tmiReorderImage2,
            this.tmiReorderImage3});
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			this.toolStripMenuItem1.Size = new System.Drawing.Size(160, 22);
			this.toolStripMenuItem1.Text = "入れ替え(&O)";
			// 
			// tmiReorderImage1
			// 
			this.tmiReorderImage1.AutoSize = false;
			this.tmiReorderImage1.Name = "tmiReorderImage1";
			this.tmiReorderImage1.Size = new System.Drawing.Size(80, 22);
			this.tmiReorderImage1.Text = "1";
			this.tmiReorderImage1.Click += new System.EventHandler(this.tmiReorderImage1_Click);
			// 
			// tmiReorderImage2
			// 
			this.tmiReorderImage2.AutoSize = false;
			this.tmiReorderImage2.Name = "tmiReorderImage2";
			this.tmiReorderImage2.Size = new System.Drawing.Size(80, 22);
			this.tmiReorderImage2.Text = "2";
			this.tmiReorderImage2.Click += new System.EventHandler(this.tmiReorderImage2_Click);
			// 
			// tmiReorderImage3
			// 
			this.tmiReorderImage3.AutoSize = false;
			this.tmiReorderImage3.Name = "tmiReorderImage3";
			this.tmiReorderImage3.Size = new System.Drawing.Size(80, 22);
			this.tmiReorderImage3.Text = "3";
			this.tmiReorderImage3.Click += new System.EventHandler(this.tmiReorderImage3_Click);
			// 
			// tmiDeleteImage
			// 
			this.tmiDeleteImage.Name = "tmiDeleteImage";
			this.tmiDeleteImage.Size = new System.Drawing.Size(160, 22);
			this.tmiDeleteImage.Text = "削除(&D)";
			this.tmiDeleteImage.Click += new System.EventHandler(this.tmiDeleteImage_Click);
			// 
			// toolStripSeparator8
			// 
			this.toolStripSeparator8.Name = "toolStripSeparator8";
			this.toolStripSeparator8.Size = new System.Drawing.Size(157, 6);
			// 
			// tmiImageComment
			// 
			this.tmiImageComment.Name = "tmiImageComment";
			this.tmiImageComment.Size = new System.Drawing.Size(160, 22);
			this.tmiImageComment.Text = "コメント(&C)";
			this.tmiImageComment.Click += new System.EventHandler(this.tmiImageComment_Click);
			// 
			// ttxImageComment
			// 
			this.ttxImageComment.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.ttxImageComment.Name = "ttxImageComment";
			this.ttxImageComment.Size = new System.Drawing.Size(100, 22);
			this.ttxImageComment.ToolTipText = "コメント";
			// 
			// cmsColumn
			// 
			this.cmsColumn.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tmiSelectColumn,
            this.toolStripSeparator11,
            this.tmiHideColumn,
            this.tmiFrozenColumn,
            this.toolStripSeparator12,
            this.tmiSetColumns});
			this.cmsColumn.Name = "cmsColumn";
			this.cmsColumn.Size = new System.Drawing.Size(173, 128);
			// 
			// tmiSelectColumn
			// 
			this.tmiSelectColumn.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.tmiSelectColumn.Name = "tmiSelectColumn";
			this.tmiSelectColumn.Size = new System.Drawing.Size(172, 28);
			this.tmiSelectColumn.Text = "すべて選択(&A)";
			this.tmiSelectColumn.Click += new System.EventHandler(this.tmiSelectColumn_Click);
			// 
			// toolStripSeparator11
			// 
			this.toolStripSeparator11.Name = "toolStripSeparator11";
			this.toolStripSeparator11.Size = new System.Drawing.Size(169, 6);
			// 
			// tmiHideColumn
			// 
			this.tmiHideColumn.Name = "tmiHideColumn";
			this.tmiHideColumn.Size = new System.Drawing.Size(172, 28);
			this.tmiHideColumn.Text = "非表示(&H)";
			this.tmiHideColumn.Click += new System.EventHandler(this.tmiHideColumn_Click);
			// 
			// tmiFrozenColumn
			// 
			this.tmiFrozenColumn.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.tmiFrozenColumn.Name = "tmiFrozenColumn";
			this.tmiFrozenColumn.Size = new System.Drawing.Size(172, 28);
			this.tmiFrozenColumn.Text = "固定(&F)";
			this.tmiFrozenColumn.Click += new System.EventHandler(this.tmiFrozenColumn_Click);
			// 
			// toolStripSeparator12
			// 
			this.toolStripSeparator12.Name = "toolStripSeparator12";
			this.toolStripSeparator12.Size = new System.Drawing.Size(169, 6);
			// 
			// tmiSetColumns
			// 
			this.tmiSetColumns.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.tmiSetColumns.Name = "tmiSetColumns";
			this.tmiSetColumns.Size = new System.Drawing.Size(172, 28);
			this.tmiSetColumns.Text = "カラムの設定(&C)";
			this.tmiSetColumns.Click += new System.EventHandler(this.tmiSetColumns_Click);
			// 
			// Form1
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(903, 411);
			this.Controls.Add(this.toolStripContainer1);
			this.Name = "Form1";
			this.ShowIcon = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Load += new System.EventHandler(this.Form1_Load);
			this.Shown += new System.EventHandler(this.Form1_Shown);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
			this.Resize += new System.EventHandler(this.Form1_Resize);
			this.toolStripContainer1.BottomToolStripPanel.ResumeLayout(false);
			this.toolStripContainer1.BottomToolStripPanel.PerformLayout();
			this.toolStripContainer1.ContentPanel.ResumeLayout(false);
			this.toolStripContainer1.ContentPanel.PerformLayout();
			this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
			this.toolStripContainer1.TopToolStripPanel.PerformLayout();
			this.toolStripContainer1.ResumeLayout(false);
			this.toolStripContainer1.PerformLayout();
			this.toolStrip2.ResumeLayout(false);
			this.toolStrip2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvItem)).EndInit();
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.contextMenuStrip1.ResumeLayout(false);
			this.contextMenuStrip2.ResumeLayout(false);
			this.cmsDescription.ResumeLayout(false);
			this.contextMenuStrip3.ResumeLayout(false);
			this.contextMenuStrip4.ResumeLayout(false);
			this.cmsCheck.ResumeLayout(false);
			this.contextMenuStrip5.ResumeLayout(false);
			this.cmsImage.ResumeLayout(false);
			this.cmsImage.PerformLayout();
			this.cmsColumn.ResumeLayout(false);
			this.ResumeLayout(false);

		}
	}
}
