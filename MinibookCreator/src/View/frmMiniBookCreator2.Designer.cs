namespace MinibookCreator.View
{
    partial class frmMiniBookCreator2
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DevExpress.XtraSplashScreen.SplashScreenManager splashScreenManager1 = new DevExpress.XtraSplashScreen.SplashScreenManager(this, typeof(MainSplashScreen), true, true);
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMiniBookCreator2));
            DevExpress.Utils.SuperToolTip superToolTip1 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem1 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem1 = new DevExpress.Utils.ToolTipItem();
            DevExpress.Utils.SuperToolTip superToolTip2 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem2 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem2 = new DevExpress.Utils.ToolTipItem();
            DevExpress.Utils.SuperToolTip superToolTip3 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem3 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem3 = new DevExpress.Utils.ToolTipItem();
            DevExpress.Utils.SuperToolTip superToolTip4 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem4 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem4 = new DevExpress.Utils.ToolTipItem();
            DevExpress.Utils.SuperToolTip superToolTip5 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem5 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem5 = new DevExpress.Utils.ToolTipItem();
            DevExpress.Utils.SuperToolTip superToolTip6 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem6 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem6 = new DevExpress.Utils.ToolTipItem();
            DevExpress.Utils.SuperToolTip superToolTip7 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem7 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem7 = new DevExpress.Utils.ToolTipItem();
            DevExpress.Utils.SuperToolTip superToolTip8 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem8 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem8 = new DevExpress.Utils.ToolTipItem();
            DevExpress.Utils.SuperToolTip superToolTip9 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem9 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem9 = new DevExpress.Utils.ToolTipItem();
            DevExpress.Utils.SuperToolTip superToolTip10 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem10 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem10 = new DevExpress.Utils.ToolTipItem();
            DevExpress.Utils.SuperToolTip superToolTip11 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem11 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem11 = new DevExpress.Utils.ToolTipItem();
            DevExpress.Utils.SuperToolTip superToolTip12 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem12 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem12 = new DevExpress.Utils.ToolTipItem();
            DevExpress.Utils.SuperToolTip superToolTip13 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem13 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem13 = new DevExpress.Utils.ToolTipItem();
            DevExpress.Utils.SuperToolTip superToolTip14 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem14 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem14 = new DevExpress.Utils.ToolTipItem();
            DevExpress.Utils.SuperToolTip superToolTip15 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem15 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem15 = new DevExpress.Utils.ToolTipItem();
            DevExpress.Utils.SuperToolTip superToolTip16 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem16 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem16 = new DevExpress.Utils.ToolTipItem();
            DevExpress.Utils.SuperToolTip superToolTip17 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem17 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem17 = new DevExpress.Utils.ToolTipItem();
            DevExpress.Utils.SuperToolTip superToolTip18 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem18 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem18 = new DevExpress.Utils.ToolTipItem();
            DevExpress.Utils.SuperToolTip superToolTip19 = new DevExpress.Utils.SuperToolTip();
            DevExpress.Utils.ToolTipTitleItem toolTipTitleItem19 = new DevExpress.Utils.ToolTipTitleItem();
            DevExpress.Utils.ToolTipItem toolTipItem19 = new DevExpress.Utils.ToolTipItem();
            DevExpress.XtraBars.Ribbon.GalleryItemGroup galleryItemGroup1 = new DevExpress.XtraBars.Ribbon.GalleryItemGroup();
            DevExpress.XtraBars.Ribbon.GalleryItemGroup galleryItemGroup2 = new DevExpress.XtraBars.Ribbon.GalleryItemGroup();
            DevExpress.XtraBars.Ribbon.GalleryItemGroup galleryItemGroup3 = new DevExpress.XtraBars.Ribbon.GalleryItemGroup();
            this.ribbon = new DevExpress.XtraBars.Ribbon.RibbonControl();
            this.amMainMenu = new DevExpress.XtraBars.Ribbon.ApplicationMenu(this.components);
            this.bsiNewSubMenu = new DevExpress.XtraBars.BarSubItem();
            this.bbiStartPage = new DevExpress.XtraBars.BarButtonItem();
            this.bsiFileOpen = new DevExpress.XtraBars.BarSubItem();
            this.bbtnSave = new DevExpress.XtraBars.BarButtonItem();
            this.bbtnSaveAs = new DevExpress.XtraRichEdit.UI.FileSaveAsItem();
            this.bbtnFilePrint = new DevExpress.XtraRichEdit.UI.PrintItem();
            this.bbtnPrintPreview = new DevExpress.XtraRichEdit.UI.PrintPreviewItem();
            this.bbiSettings = new DevExpress.XtraBars.BarButtonItem();
            this.bbiAbout = new DevExpress.XtraBars.BarButtonItem();
            this.bbtnExit = new DevExpress.XtraBars.BarButtonItem();
            this.ribbonController = new DevExpress.XtraBars.BarAndDockingController(this.components);
            this.icSmallIcons = new DevExpress.Utils.ImageCollection(this.components);
            this.fileNewItem1 = new DevExpress.XtraRichEdit.UI.FileNewItem();
            this.fileOpenItem1 = new DevExpress.XtraRichEdit.UI.FileOpenItem();
            this.bbtnSave2 = new DevExpress.XtraRichEdit.UI.FileSaveItem();
            this.quickPrintItem1 = new DevExpress.XtraRichEdit.UI.QuickPrintItem();
            this.undoItem1 = new DevExpress.XtraRichEdit.UI.UndoItem();
            this.redoItem1 = new DevExpress.XtraRichEdit.UI.RedoItem();
            this.cutItem1 = new DevExpress.XtraRichEdit.UI.CutItem();
            this.copyItem1 = new DevExpress.XtraRichEdit.UI.CopyItem();
            this.pasteItem1 = new DevExpress.XtraRichEdit.UI.PasteItem();
            this.pasteSpecialItem1 = new DevExpress.XtraRichEdit.UI.PasteSpecialItem();
            this.toggleFontBoldItem1 = new DevExpress.XtraRichEdit.UI.ToggleFontBoldItem();
            this.toggleFontItalicItem1 = new DevExpress.XtraRichEdit.UI.ToggleFontItalicItem();
            this.toggleFontUnderlineItem1 = new DevExpress.XtraRichEdit.UI.ToggleFontUnderlineItem();
            this.fontSizeIncreaseItem1 = new DevExpress.XtraRichEdit.UI.FontSizeIncreaseItem();
            this.fontSizeDecreaseItem1 = new DevExpress.XtraRichEdit.UI.FontSizeDecreaseItem();
            this.rgbiFont = new DevExpress.XtraBars.RibbonGalleryBarItem();
            this.rgddFont = new DevExpress.XtraBars.Ribbon.GalleryDropDown(this.components);
            this.rgbiFontColour = new DevExpress.XtraBars.RibbonGalleryBarItem();
            this.bsiVersion = new DevExpress.XtraBars.BarStaticItem();
            this.bbiNewPage1 = new DevExpress.XtraBars.BarButtonItem();
            this.bbiDeletePage1 = new DevExpress.XtraBars.BarButtonItem();
            this.bbiMovePageUp1 = new DevExpress.XtraBars.BarButtonItem();
            this.bbiMovePageDown1 = new DevExpress.XtraBars.BarButtonItem();
            this.icLargeIcons = new DevExpress.Utils.ImageCollection(this.components);
            this.rpKS1 = new DevExpress.XtraBars.Ribbon.RibbonPage();
            this.rpgrPage = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.rpgrFont = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.rpgrFontColour = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.repositoryItemFontEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemFontEdit();
            this.repositoryItemRichEditFontSizeEdit1 = new DevExpress.XtraRichEdit.Design.RepositoryItemRichEditFontSizeEdit();
            this.repositoryItemRichEditStyleEdit1 = new DevExpress.XtraRichEdit.Design.RepositoryItemRichEditStyleEdit();
            this.ribbonStatusBar = new DevExpress.XtraBars.Ribbon.RibbonStatusBar();
            this.recController = new DevExpress.XtraRichEdit.UI.RichEditBarController();
            this.popupPicker = new DevExpress.XtraBars.PopupControlContainer(this.components);
            this.btnPickerCancel = new DevExpress.XtraEditors.SimpleButton();
            this.btnPickerOK = new DevExpress.XtraEditors.SimpleButton();
            this.peColour = new DevExpress.XtraEditors.PictureEdit();
            this.picker = new CustomColorPicker();
            this.mruamMainMenu = new MRUApplicationMenu();
            this.rpgPage2 = new DevExpress.XtraBars.Ribbon.RibbonPageGroup();
            this.splitterMain = new DevExpress.XtraEditors.SplitContainerControl();
            this.thlPages = new ThumbnailList();
            this.pnlPageView = new DevExpress.XtraEditors.PanelControl();
            this.btnNext = new DevExpress.XtraEditors.SimpleButton();
            this.btnLast = new DevExpress.XtraEditors.SimpleButton();
            this.btnPrev = new DevExpress.XtraEditors.SimpleButton();
            this.btnFirst = new DevExpress.XtraEditors.SimpleButton();
            this.pvPage = new MiniBookPageView();
            this.bbiNewPage = new DevExpress.XtraBars.BarButtonItem();
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.amMainMenu)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ribbonController)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.icSmallIcons)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rgddFont)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.icLargeIcons)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemFontEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemRichEditFontSizeEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemRichEditStyleEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.recController)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupPicker)).BeginInit();
            this.popupPicker.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.peColour.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mruamMainMenu)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitterMain)).BeginInit();
            this.splitterMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.thlPages)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlPageView)).BeginInit();
            this.pnlPageView.SuspendLayout();
            this.SuspendLayout();
            // 
            // ribbon
            // 
            this.ribbon.ApplicationButtonAccessibleDescription = "Select this button to access the main function of the program";
            this.ribbon.ApplicationButtonAccessibleName = "Main Menu";
            this.ribbon.ApplicationButtonDropDownControl = this.amMainMenu;
            this.ribbon.ApplicationButtonText = null;
            this.ribbon.ApplicationCaption = "Mini-book Creator";
            this.ribbon.ApplicationIcon = ((System.Drawing.Bitmap)(global::MinibookCreator.Properties.Resources.ElephantLogo));
            this.ribbon.Controller = this.ribbonController;
            this.ribbon.ExpandCollapseItem.Id = 0;
            this.ribbon.ExpandCollapseItem.Name = "";
            this.ribbon.Images = this.icSmallIcons;
            this.ribbon.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.ribbon.ExpandCollapseItem,
            this.fileNewItem1,
            this.fileOpenItem1,
            this.bbtnSave2,
            this.bbtnSaveAs,
            this.quickPrintItem1,
            this.bbtnFilePrint,
            this.bbtnPrintPreview,
            this.undoItem1,
            this.redoItem1,
            this.cutItem1,
            this.copyItem1,
            this.pasteItem1,
            this.pasteSpecialItem1,
            this.toggleFontBoldItem1,
            this.toggleFontItalicItem1,
            this.toggleFontUnderlineItem1,
            this.fontSizeIncreaseItem1,
            this.fontSizeDecreaseItem1,
            this.rgbiFont,
            this.rgbiFontColour,
            this.bsiNewSubMenu,
            this.bsiFileOpen,
            this.bbiSettings,
            this.bsiVersion,
            this.bbiNewPage1,
            this.bbiDeletePage1,
            this.bbiMovePageUp1,
            this.bbiMovePageDown1,
            this.bbtnExit,
            this.bbtnSave,
            this.bbiStartPage,
            this.bbiAbout});
            this.ribbon.LargeImages = this.icLargeIcons;
            this.ribbon.Location = new System.Drawing.Point(0, 0);
            this.ribbon.MaxItemId = 73;
            this.ribbon.Name = "ribbon";
            this.ribbon.Pages.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPage[] {
            this.rpKS1});
            this.ribbon.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemFontEdit1,
            this.repositoryItemRichEditFontSizeEdit1,
            this.repositoryItemRichEditStyleEdit1});
            this.ribbon.Size = new System.Drawing.Size(893, 147);
            this.ribbon.StatusBar = this.ribbonStatusBar;
            this.ribbon.ToolbarLocation = DevExpress.XtraBars.Ribbon.RibbonQuickAccessToolbarLocation.Hidden;
            // 
            // amMainMenu
            // 
            this.amMainMenu.ItemLinks.Add(this.bsiNewSubMenu);
            this.amMainMenu.ItemLinks.Add(this.bsiFileOpen);
            this.amMainMenu.ItemLinks.Add(this.bbtnSave);
            this.amMainMenu.ItemLinks.Add(this.bbtnSaveAs);
            this.amMainMenu.ItemLinks.Add(this.bbtnFilePrint);
            this.amMainMenu.ItemLinks.Add(this.bbtnPrintPreview);
            this.amMainMenu.ItemLinks.Add(this.bbiSettings);
            this.amMainMenu.ItemLinks.Add(this.bbiAbout);
            this.amMainMenu.ItemLinks.Add(this.bbtnExit);
            this.amMainMenu.Name = "amMainMenu";
            this.amMainMenu.Ribbon = this.ribbon;
            this.amMainMenu.ShowRightPane = true;
            // 
            // bsiNewSubMenu
            // 
            this.bsiNewSubMenu.Caption = "New Minibook";
            this.bsiNewSubMenu.Glyph = global::MinibookCreator.Properties.Resources.NewMBSmall;
            this.bsiNewSubMenu.Id = 60;
            this.bsiNewSubMenu.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N));
            this.bsiNewSubMenu.LargeGlyph = global::MinibookCreator.Properties.Resources.NewMBLarge;
            this.bsiNewSubMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.bbiStartPage)});
            this.bsiNewSubMenu.Name = "bsiNewSubMenu";
            this.bsiNewSubMenu.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bsiNewSubMenu_ItemClick);
            // 
            // bbiStartPage
            // 
            this.bbiStartPage.Caption = "Start Page";
            this.bbiStartPage.Description = "(Return to start page)";
            this.bbiStartPage.Glyph = global::MinibookCreator.Properties.Resources.HomeSmall;
            this.bbiStartPage.Id = 71;
            this.bbiStartPage.LargeGlyph = global::MinibookCreator.Properties.Resources.HomeLarge;
            this.bbiStartPage.Name = "bbiStartPage";
            this.bbiStartPage.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiStartPage_ItemClick);
            // 
            // bsiFileOpen
            // 
            this.bsiFileOpen.Caption = "Open";
            this.bsiFileOpen.Glyph = ((System.Drawing.Image)(resources.GetObject("bsiFileOpen.Glyph")));
            this.bsiFileOpen.Id = 61;
            this.bsiFileOpen.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O));
            this.bsiFileOpen.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("bsiFileOpen.LargeGlyph")));
            this.bsiFileOpen.MenuDrawMode = DevExpress.XtraBars.MenuDrawMode.LargeImagesText;
            this.bsiFileOpen.Name = "bsiFileOpen";
            this.bsiFileOpen.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbtnFileOpen_ItemClick);
            // 
            // bbtnSave
            // 
            this.bbtnSave.Caption = "Save";
            this.bbtnSave.Enabled = false;
            this.bbtnSave.Glyph = global::MinibookCreator.Properties.Resources.SaveSmall;
            this.bbtnSave.Id = 70;
            this.bbtnSave.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S));
            this.bbtnSave.LargeGlyph = global::MinibookCreator.Properties.Resources.SaveLarge;
            this.bbtnSave.Name = "bbtnSave";
            toolTipTitleItem1.Text = "Save (Ctrl+S)";
            toolTipItem1.LeftIndent = 6;
            toolTipItem1.Text = "Save";
            superToolTip1.Items.Add(toolTipTitleItem1);
            superToolTip1.Items.Add(toolTipItem1);
            this.bbtnSave.SuperTip = superToolTip1;
            this.bbtnSave.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbtnSave_ItemClick);
            // 
            // bbtnSaveAs
            // 
            this.bbtnSaveAs.Caption = "Save As";
            this.bbtnSaveAs.Glyph = global::MinibookCreator.Properties.Resources.SaveAsSmall;
            this.bbtnSaveAs.Id = 4;
            this.bbtnSaveAs.LargeGlyph = global::MinibookCreator.Properties.Resources.SaveAsLarge;
            this.bbtnSaveAs.Name = "bbtnSaveAs";
            toolTipTitleItem2.Text = "Save As (F12)";
            toolTipItem2.Text = "Save As";
            superToolTip2.Items.Add(toolTipTitleItem2);
            superToolTip2.Items.Add(toolTipItem2);
            this.bbtnSaveAs.SuperTip = superToolTip2;
            this.bbtnSaveAs.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbtnSaveAs_ItemClick);
            // 
            // bbtnFilePrint
            // 
            this.bbtnFilePrint.Caption = "&Print";
            this.bbtnFilePrint.Glyph = ((System.Drawing.Image)(resources.GetObject("bbtnFilePrint.Glyph")));
            this.bbtnFilePrint.Id = 6;
            this.bbtnFilePrint.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.P));
            this.bbtnFilePrint.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("bbtnFilePrint.LargeGlyph")));
            this.bbtnFilePrint.Name = "bbtnFilePrint";
            toolTipTitleItem3.Text = "&Print (Ctrl+P)";
            toolTipItem3.Text = "Select a printer, number of copies, and other printing options before printing.";
            superToolTip3.Items.Add(toolTipTitleItem3);
            superToolTip3.Items.Add(toolTipItem3);
            this.bbtnFilePrint.SuperTip = superToolTip3;
            this.bbtnFilePrint.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbtnFilePrint_ItemClick);
            // 
            // bbtnPrintPreview
            // 
            this.bbtnPrintPreview.Caption = "Print Pre&view";
            this.bbtnPrintPreview.Glyph = ((System.Drawing.Image)(resources.GetObject("bbtnPrintPreview.Glyph")));
            this.bbtnPrintPreview.Id = 7;
            this.bbtnPrintPreview.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.R));
            this.bbtnPrintPreview.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("bbtnPrintPreview.LargeGlyph")));
            this.bbtnPrintPreview.Name = "bbtnPrintPreview";
            toolTipTitleItem4.Text = "Print Pre&view";
            toolTipItem4.Text = "Preview pages before printing.";
            superToolTip4.Items.Add(toolTipTitleItem4);
            superToolTip4.Items.Add(toolTipItem4);
            this.bbtnPrintPreview.SuperTip = superToolTip4;
            this.bbtnPrintPreview.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbtnPrintPreview_ItemClick);
            // 
            // bbiSettings
            // 
            this.bbiSettings.Caption = "Options";
            this.bbiSettings.Glyph = ((System.Drawing.Image)(resources.GetObject("bbiSettings.Glyph")));
            this.bbiSettings.Id = 62;
            this.bbiSettings.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("bbiSettings.LargeGlyph")));
            this.bbiSettings.Name = "bbiSettings";
            this.bbiSettings.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiSettings_ItemClick);
            // 
            // bbiAbout
            // 
            this.bbiAbout.Caption = "About";
            this.bbiAbout.Glyph = global::MinibookCreator.Properties.Resources.info_16;
            this.bbiAbout.Id = 72;
            this.bbiAbout.LargeGlyph = global::MinibookCreator.Properties.Resources.info_32;
            this.bbiAbout.Name = "bbiAbout";
            this.bbiAbout.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiAbout_ItemClick);
            // 
            // bbtnExit
            // 
            this.bbtnExit.Caption = "Close";
            this.bbtnExit.Id = 69;
            this.bbtnExit.ImageIndex = 22;
            this.bbtnExit.LargeImageIndex = 1;
            this.bbtnExit.Name = "bbtnExit";
            this.bbtnExit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbtnExit_ItemClick);
            // 
            // ribbonController
            // 
            this.ribbonController.LookAndFeel.SkinName = "Office 2007 Blue";
            this.ribbonController.LookAndFeel.UseDefaultLookAndFeel = false;
            this.ribbonController.PropertiesBar.AllowLinkLighting = false;
            // 
            // icSmallIcons
            // 
            this.icSmallIcons.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("icSmallIcons.ImageStream")));
            this.icSmallIcons.Images.SetKeyName(29, "up16.png");
            this.icSmallIcons.Images.SetKeyName(30, "down16.png");
            this.icSmallIcons.Images.SetKeyName(31, "prev-16x16.png");
            this.icSmallIcons.Images.SetKeyName(32, "first-16x16.png");
            this.icSmallIcons.Images.SetKeyName(33, "last-16x16.png");
            this.icSmallIcons.Images.SetKeyName(34, "next-16x16.png");
            // 
            // fileNewItem1
            // 
            this.fileNewItem1.Caption = "New";
            this.fileNewItem1.Enabled = false;
            this.fileNewItem1.Glyph = ((System.Drawing.Image)(resources.GetObject("fileNewItem1.Glyph")));
            this.fileNewItem1.Id = 1;
            this.fileNewItem1.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("fileNewItem1.LargeGlyph")));
            this.fileNewItem1.Name = "fileNewItem1";
            toolTipTitleItem5.Text = "New (Ctrl+N)";
            toolTipItem5.Text = "Create a new document.";
            superToolTip5.Items.Add(toolTipTitleItem5);
            superToolTip5.Items.Add(toolTipItem5);
            this.fileNewItem1.SuperTip = superToolTip5;
            // 
            // fileOpenItem1
            // 
            this.fileOpenItem1.Caption = "Open";
            this.fileOpenItem1.Enabled = false;
            this.fileOpenItem1.Glyph = ((System.Drawing.Image)(resources.GetObject("fileOpenItem1.Glyph")));
            this.fileOpenItem1.Id = 2;
            this.fileOpenItem1.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("fileOpenItem1.LargeGlyph")));
            this.fileOpenItem1.Name = "fileOpenItem1";
            toolTipTitleItem6.Text = "Open (Ctrl+O)";
            toolTipItem6.Text = "Open";
            superToolTip6.Items.Add(toolTipTitleItem6);
            superToolTip6.Items.Add(toolTipItem6);
            this.fileOpenItem1.SuperTip = superToolTip6;
            // 
            // bbtnSave2
            // 
            this.bbtnSave2.Caption = "Save";
            this.bbtnSave2.Enabled = false;
            this.bbtnSave2.Glyph = global::MinibookCreator.Properties.Resources.SaveSmall;
            this.bbtnSave2.Id = 3;
            this.bbtnSave2.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S));
            this.bbtnSave2.LargeGlyph = global::MinibookCreator.Properties.Resources.SaveLarge;
            this.bbtnSave2.Name = "bbtnSave2";
            toolTipTitleItem7.Text = "Save (Ctrl+S)";
            toolTipItem7.Text = "Save";
            superToolTip7.Items.Add(toolTipTitleItem7);
            superToolTip7.Items.Add(toolTipItem7);
            this.bbtnSave2.SuperTip = superToolTip7;
            // 
            // quickPrintItem1
            // 
            this.quickPrintItem1.Caption = "&Quick Print";
            this.quickPrintItem1.Enabled = false;
            this.quickPrintItem1.Glyph = ((System.Drawing.Image)(resources.GetObject("quickPrintItem1.Glyph")));
            this.quickPrintItem1.Id = 5;
            this.quickPrintItem1.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("quickPrintItem1.LargeGlyph")));
            this.quickPrintItem1.Name = "quickPrintItem1";
            toolTipTitleItem8.Text = "&Quick Print";
            toolTipItem8.Text = "Send the document directly to the default printer without making changes.";
            superToolTip8.Items.Add(toolTipTitleItem8);
            superToolTip8.Items.Add(toolTipItem8);
            this.quickPrintItem1.SuperTip = superToolTip8;
            // 
            // undoItem1
            // 
            this.undoItem1.Caption = "Undo";
            this.undoItem1.Enabled = false;
            this.undoItem1.Glyph = ((System.Drawing.Image)(resources.GetObject("undoItem1.Glyph")));
            this.undoItem1.Id = 8;
            this.undoItem1.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("undoItem1.LargeGlyph")));
            this.undoItem1.Name = "undoItem1";
            toolTipTitleItem9.Text = "Undo (Ctrl+Z)";
            toolTipItem9.Text = "Undo";
            superToolTip9.Items.Add(toolTipTitleItem9);
            superToolTip9.Items.Add(toolTipItem9);
            this.undoItem1.SuperTip = superToolTip9;
            // 
            // redoItem1
            // 
            this.redoItem1.Caption = "Redo";
            this.redoItem1.Enabled = false;
            this.redoItem1.Glyph = ((System.Drawing.Image)(resources.GetObject("redoItem1.Glyph")));
            this.redoItem1.Id = 9;
            this.redoItem1.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("redoItem1.LargeGlyph")));
            this.redoItem1.Name = "redoItem1";
            toolTipTitleItem10.Text = "Redo (Ctrl+Y)";
            toolTipItem10.Text = "Redo";
            superToolTip10.Items.Add(toolTipTitleItem10);
            superToolTip10.Items.Add(toolTipItem10);
            this.redoItem1.SuperTip = superToolTip10;
            // 
            // cutItem1
            // 
            this.cutItem1.Caption = "Cut";
            this.cutItem1.Enabled = false;
            this.cutItem1.Glyph = ((System.Drawing.Image)(resources.GetObject("cutItem1.Glyph")));
            this.cutItem1.Id = 10;
            this.cutItem1.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("cutItem1.LargeGlyph")));
            this.cutItem1.Name = "cutItem1";
            toolTipTitleItem11.Text = "Cut (Ctrl+X)";
            toolTipItem11.Text = "Cut the selection from the document and put it on the Clipboard.";
            superToolTip11.Items.Add(toolTipTitleItem11);
            superToolTip11.Items.Add(toolTipItem11);
            this.cutItem1.SuperTip = superToolTip11;
            // 
            // copyItem1
            // 
            this.copyItem1.Caption = "Copy";
            this.copyItem1.Enabled = false;
            this.copyItem1.Glyph = ((System.Drawing.Image)(resources.GetObject("copyItem1.Glyph")));
            this.copyItem1.Id = 11;
            this.copyItem1.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("copyItem1.LargeGlyph")));
            this.copyItem1.Name = "copyItem1";
            toolTipTitleItem12.Text = "Copy (Ctrl+C)";
            toolTipItem12.Text = "Copy the selection and put it on the Clipboard.";
            superToolTip12.Items.Add(toolTipTitleItem12);
            superToolTip12.Items.Add(toolTipItem12);
            this.copyItem1.SuperTip = superToolTip12;
            // 
            // pasteItem1
            // 
            this.pasteItem1.Caption = "Paste";
            this.pasteItem1.Enabled = false;
            this.pasteItem1.Glyph = ((System.Drawing.Image)(resources.GetObject("pasteItem1.Glyph")));
            this.pasteItem1.Id = 12;
            this.pasteItem1.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("pasteItem1.LargeGlyph")));
            this.pasteItem1.Name = "pasteItem1";
            toolTipTitleItem13.Text = "Paste (Ctrl+V)";
            toolTipItem13.Text = "Paste the contents of the Clipboard.";
            superToolTip13.Items.Add(toolTipTitleItem13);
            superToolTip13.Items.Add(toolTipItem13);
            this.pasteItem1.SuperTip = superToolTip13;
            // 
            // pasteSpecialItem1
            // 
            this.pasteSpecialItem1.Caption = "Paste Special";
            this.pasteSpecialItem1.Enabled = false;
            this.pasteSpecialItem1.Glyph = ((System.Drawing.Image)(resources.GetObject("pasteSpecialItem1.Glyph")));
            this.pasteSpecialItem1.Id = 13;
            this.pasteSpecialItem1.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("pasteSpecialItem1.LargeGlyph")));
            this.pasteSpecialItem1.Name = "pasteSpecialItem1";
            toolTipTitleItem14.Text = "Paste Special (Ctrl+Alt+V)";
            toolTipItem14.Text = "Paste Special";
            superToolTip14.Items.Add(toolTipTitleItem14);
            superToolTip14.Items.Add(toolTipItem14);
            this.pasteSpecialItem1.SuperTip = superToolTip14;
            // 
            // toggleFontBoldItem1
            // 
            this.toggleFontBoldItem1.Caption = "Bold";
            this.toggleFontBoldItem1.Enabled = false;
            this.toggleFontBoldItem1.Glyph = ((System.Drawing.Image)(resources.GetObject("toggleFontBoldItem1.Glyph")));
            this.toggleFontBoldItem1.Id = 18;
            this.toggleFontBoldItem1.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("toggleFontBoldItem1.LargeGlyph")));
            this.toggleFontBoldItem1.Name = "toggleFontBoldItem1";
            toolTipTitleItem15.Text = "Bold (Ctrl+B)";
            toolTipItem15.Text = "Make the selected text bold.";
            superToolTip15.Items.Add(toolTipTitleItem15);
            superToolTip15.Items.Add(toolTipItem15);
            this.toggleFontBoldItem1.SuperTip = superToolTip15;
            // 
            // toggleFontItalicItem1
            // 
            this.toggleFontItalicItem1.Caption = "Italic";
            this.toggleFontItalicItem1.Enabled = false;
            this.toggleFontItalicItem1.Glyph = ((System.Drawing.Image)(resources.GetObject("toggleFontItalicItem1.Glyph")));
            this.toggleFontItalicItem1.Id = 19;
            this.toggleFontItalicItem1.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("toggleFontItalicItem1.LargeGlyph")));
            this.toggleFontItalicItem1.Name = "toggleFontItalicItem1";
            toolTipTitleItem16.Text = "Italic (Ctrl+I)";
            toolTipItem16.Text = "Italicize the selected text.";
            superToolTip16.Items.Add(toolTipTitleItem16);
            superToolTip16.Items.Add(toolTipItem16);
            this.toggleFontItalicItem1.SuperTip = superToolTip16;
            // 
            // toggleFontUnderlineItem1
            // 
            this.toggleFontUnderlineItem1.Caption = "Underline";
            this.toggleFontUnderlineItem1.Enabled = false;
            this.toggleFontUnderlineItem1.Glyph = ((System.Drawing.Image)(resources.GetObject("toggleFontUnderlineItem1.Glyph")));
            this.toggleFontUnderlineItem1.Id = 20;
            this.toggleFontUnderlineItem1.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("toggleFontUnderlineItem1.LargeGlyph")));
            this.toggleFontUnderlineItem1.Name = "toggleFontUnderlineItem1";
            toolTipTitleItem17.Text = "Underline (Ctrl+U)";
            toolTipItem17.Text = "Underline the selected text.";
            superToolTip17.Items.Add(toolTipTitleItem17);
            superToolTip17.Items.Add(toolTipItem17);
            this.toggleFontUnderlineItem1.SuperTip = superToolTip17;
            // 
            // fontSizeIncreaseItem1
            // 
            this.fontSizeIncreaseItem1.Caption = "Bigger";
            this.fontSizeIncreaseItem1.Enabled = false;
            this.fontSizeIncreaseItem1.Glyph = ((System.Drawing.Image)(resources.GetObject("fontSizeIncreaseItem1.Glyph")));
            this.fontSizeIncreaseItem1.Id = 30;
            this.fontSizeIncreaseItem1.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("fontSizeIncreaseItem1.LargeGlyph")));
            this.fontSizeIncreaseItem1.Name = "fontSizeIncreaseItem1";
            toolTipTitleItem18.Text = "Bigger (Ctrl+Shift+.)";
            toolTipItem18.Text = "Increase the font size.";
            superToolTip18.Items.Add(toolTipTitleItem18);
            superToolTip18.Items.Add(toolTipItem18);
            this.fontSizeIncreaseItem1.SuperTip = superToolTip18;
            // 
            // fontSizeDecreaseItem1
            // 
            this.fontSizeDecreaseItem1.Caption = "Smaller";
            this.fontSizeDecreaseItem1.Enabled = false;
            this.fontSizeDecreaseItem1.Glyph = ((System.Drawing.Image)(resources.GetObject("fontSizeDecreaseItem1.Glyph")));
            this.fontSizeDecreaseItem1.Id = 31;
            this.fontSizeDecreaseItem1.LargeGlyph = ((System.Drawing.Image)(resources.GetObject("fontSizeDecreaseItem1.LargeGlyph")));
            this.fontSizeDecreaseItem1.Name = "fontSizeDecreaseItem1";
            toolTipTitleItem19.Text = "Smaller (Ctrl+Shift+,)";
            toolTipItem19.Text = "Decrease the font size.";
            superToolTip19.Items.Add(toolTipTitleItem19);
            superToolTip19.Items.Add(toolTipItem19);
            this.fontSizeDecreaseItem1.SuperTip = superToolTip19;
            // 
            // rgbiFont
            // 
            this.rgbiFont.Caption = "Font";
            this.rgbiFont.Gallery.DrawImageBackground = false;
            galleryItemGroup1.Caption = "Group1";
            this.rgbiFont.Gallery.Groups.AddRange(new DevExpress.XtraBars.Ribbon.GalleryItemGroup[] {
            galleryItemGroup1});
            this.rgbiFont.Gallery.ImageSize = new System.Drawing.Size(64, 50);
            this.rgbiFont.Gallery.ItemCheckMode = DevExpress.XtraBars.Ribbon.Gallery.ItemCheckMode.SingleCheck;
            this.rgbiFont.Gallery.ScrollMode = DevExpress.XtraBars.Ribbon.Gallery.GalleryScrollMode.Smooth;
            this.rgbiFont.Gallery.ItemClick += new DevExpress.XtraBars.Ribbon.GalleryItemClickEventHandler(this.rgbiFont_Gallery_ItemClick);
            this.rgbiFont.GalleryDropDown = this.rgddFont;
            this.rgbiFont.Id = 57;
            this.rgbiFont.Name = "rgbiFont";
            // 
            // rgddFont
            // 
            this.rgddFont.AllowRibbonQATMenu = false;
            this.rgddFont.Gallery.Appearance.ItemCaptionAppearance.Normal.Font = new System.Drawing.Font("Tahoma", 12F);
            this.rgddFont.Gallery.Appearance.ItemCaptionAppearance.Normal.Options.UseFont = true;
            this.rgddFont.Gallery.Appearance.ItemCaptionAppearance.Normal.Options.UseTextOptions = true;
            this.rgddFont.Gallery.Appearance.ItemCaptionAppearance.Normal.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.rgddFont.Gallery.Appearance.ItemCaptionAppearance.Normal.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.rgddFont.Gallery.Appearance.ItemDescriptionAppearance.Normal.Font = new System.Drawing.Font("Tahoma", 10F);
            this.rgddFont.Gallery.Appearance.ItemDescriptionAppearance.Normal.Options.UseFont = true;
            this.rgddFont.Gallery.Appearance.ItemDescriptionAppearance.Normal.Options.UseTextOptions = true;
            this.rgddFont.Gallery.Appearance.ItemDescriptionAppearance.Normal.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.rgddFont.Gallery.Appearance.ItemDescriptionAppearance.Normal.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.rgddFont.Gallery.ColumnCount = 1;
            galleryItemGroup2.Caption = "Group1";
            this.rgddFont.Gallery.Groups.AddRange(new DevExpress.XtraBars.Ribbon.GalleryItemGroup[] {
            galleryItemGroup2});
            this.rgddFont.Gallery.ImageSize = new System.Drawing.Size(50, 40);
            this.rgddFont.Gallery.ItemImageLocation = DevExpress.Utils.Locations.Left;
            this.rgddFont.Gallery.RowCount = 6;
            this.rgddFont.Gallery.ShowGroupCaption = false;
            this.rgddFont.Gallery.ShowItemText = true;
            this.rgddFont.Name = "rgddFont";
            this.rgddFont.Ribbon = this.ribbon;
            this.rgddFont.GalleryItemClick += new DevExpress.XtraBars.Ribbon.GalleryItemClickEventHandler(this.rgddFont_GalleryItemClick);
            // 
            // rgbiFontColour
            // 
            this.rgbiFontColour.Caption = "FontColour";
            this.rgbiFontColour.Gallery.ColumnCount = 8;
            this.rgbiFontColour.Gallery.DrawImageBackground = false;
            galleryItemGroup3.Caption = "Group1";
            this.rgbiFontColour.Gallery.Groups.AddRange(new DevExpress.XtraBars.Ribbon.GalleryItemGroup[] {
            galleryItemGroup3});
            this.rgbiFontColour.Gallery.ImageSize = new System.Drawing.Size(23, 23);
            this.rgbiFontColour.Gallery.ItemCheckMode = DevExpress.XtraBars.Ribbon.Gallery.ItemCheckMode.SingleCheck;
            this.rgbiFontColour.Gallery.ScrollMode = DevExpress.XtraBars.Ribbon.Gallery.GalleryScrollMode.Smooth;
            this.rgbiFontColour.Gallery.ItemClick += new DevExpress.XtraBars.Ribbon.GalleryItemClickEventHandler(this.rgbiFontColour_Gallery_ItemClick);
            this.rgbiFontColour.Gallery.CustomDrawItemImage += new DevExpress.XtraBars.Ribbon.GalleryItemCustomDrawEventHandler(this.rgbiFontColour_Gallery_CustomDrawItemImage);
            this.rgbiFontColour.Id = 58;
            this.rgbiFontColour.Name = "rgbiFontColour";
            // 
            // bsiVersion
            // 
            this.bsiVersion.Caption = "v1.1.1";
            this.bsiVersion.Id = 63;
            this.bsiVersion.Name = "bsiVersion";
            this.bsiVersion.TextAlignment = System.Drawing.StringAlignment.Near;
            // 
            // bbiNewPage1
            // 
            this.bbiNewPage1.Caption = "New Page";
            this.bbiNewPage1.Id = 65;
            this.bbiNewPage1.ImageIndex = 6;
            this.bbiNewPage1.LargeImageIndex = 0;
            this.bbiNewPage1.Name = "bbiNewPage1";
            this.bbiNewPage1.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiNewPage1_ItemClick);
            // 
            // bbiDeletePage1
            // 
            this.bbiDeletePage1.Caption = "Delete Page";
            this.bbiDeletePage1.Id = 66;
            this.bbiDeletePage1.ImageIndex = 13;
            this.bbiDeletePage1.Name = "bbiDeletePage1";
            this.bbiDeletePage1.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiDeletePage1_ItemClick);
            // 
            // bbiMovePageUp1
            // 
            this.bbiMovePageUp1.Caption = "Move Up";
            this.bbiMovePageUp1.Id = 67;
            this.bbiMovePageUp1.ImageIndex = 29;
            this.bbiMovePageUp1.Name = "bbiMovePageUp1";
            this.bbiMovePageUp1.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiMovePageUp1_ItemClick);
            // 
            // bbiMovePageDown1
            // 
            this.bbiMovePageDown1.Caption = "Move Down";
            this.bbiMovePageDown1.Id = 68;
            this.bbiMovePageDown1.ImageIndex = 30;
            this.bbiMovePageDown1.Name = "bbiMovePageDown1";
            this.bbiMovePageDown1.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.bbiMovePageDown1_ItemClick);
            // 
            // icLargeIcons
            // 
            this.icLargeIcons.ImageSize = new System.Drawing.Size(32, 32);
            this.icLargeIcons.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("icLargeIcons.ImageStream")));
            this.icLargeIcons.Images.SetKeyName(10, "new.png");
            // 
            // rpKS1
            // 
            this.rpKS1.Groups.AddRange(new DevExpress.XtraBars.Ribbon.RibbonPageGroup[] {
            this.rpgrPage,
            this.rpgrFont,
            this.rpgrFontColour});
            this.rpKS1.Name = "rpKS1";
            this.rpKS1.Text = "KS1";
            // 
            // rpgrPage
            // 
            this.rpgrPage.ItemLinks.Add(this.bbiNewPage1);
            this.rpgrPage.ItemLinks.Add(this.bbiDeletePage1);
            this.rpgrPage.ItemLinks.Add(this.bbiMovePageUp1);
            this.rpgrPage.ItemLinks.Add(this.bbiMovePageDown1);
            this.rpgrPage.Name = "rpgrPage";
            this.rpgrPage.ShowCaptionButton = false;
            this.rpgrPage.Text = "Page";
            // 
            // rpgrFont
            // 
            this.rpgrFont.ItemLinks.Add(this.rgbiFont);
            this.rpgrFont.ItemLinks.Add(this.fontSizeIncreaseItem1);
            this.rpgrFont.ItemLinks.Add(this.fontSizeDecreaseItem1);
            this.rpgrFont.Name = "rpgrFont";
            this.rpgrFont.ShowCaptionButton = false;
            this.rpgrFont.Text = "Font";
            // 
            // rpgrFontColour
            // 
            this.rpgrFontColour.ItemLinks.Add(this.rgbiFontColour);
            this.rpgrFontColour.Name = "rpgrFontColour";
            this.rpgrFontColour.ShowCaptionButton = false;
            this.rpgrFontColour.Text = "Colour";
            // 
            // repositoryItemFontEdit1
            // 
            this.repositoryItemFontEdit1.AutoHeight = false;
            this.repositoryItemFontEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemFontEdit1.Name = "repositoryItemFontEdit1";
            // 
            // repositoryItemRichEditFontSizeEdit1
            // 
            this.repositoryItemRichEditFontSizeEdit1.AutoHeight = false;
            this.repositoryItemRichEditFontSizeEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemRichEditFontSizeEdit1.Control = null;
            this.repositoryItemRichEditFontSizeEdit1.Name = "repositoryItemRichEditFontSizeEdit1";
            // 
            // repositoryItemRichEditStyleEdit1
            // 
            this.repositoryItemRichEditStyleEdit1.AutoHeight = false;
            this.repositoryItemRichEditStyleEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.repositoryItemRichEditStyleEdit1.Control = null;
            this.repositoryItemRichEditStyleEdit1.Name = "repositoryItemRichEditStyleEdit1";
            // 
            // ribbonStatusBar
            // 
            this.ribbonStatusBar.ItemLinks.Add(this.bsiVersion);
            this.ribbonStatusBar.Location = new System.Drawing.Point(0, 635);
            this.ribbonStatusBar.Name = "ribbonStatusBar";
            this.ribbonStatusBar.Ribbon = this.ribbon;
            this.ribbonStatusBar.Size = new System.Drawing.Size(893, 23);
            // 
            // recController
            // 
            this.recController.BarItems.Add(this.fileNewItem1);
            this.recController.BarItems.Add(this.fileOpenItem1);
            this.recController.BarItems.Add(this.undoItem1);
            this.recController.BarItems.Add(this.redoItem1);
            this.recController.BarItems.Add(this.cutItem1);
            this.recController.BarItems.Add(this.copyItem1);
            this.recController.BarItems.Add(this.pasteItem1);
            this.recController.BarItems.Add(this.pasteSpecialItem1);
            this.recController.BarItems.Add(this.toggleFontBoldItem1);
            this.recController.BarItems.Add(this.toggleFontItalicItem1);
            this.recController.BarItems.Add(this.toggleFontUnderlineItem1);
            this.recController.BarItems.Add(this.fontSizeIncreaseItem1);
            this.recController.BarItems.Add(this.fontSizeDecreaseItem1);
            // 
            // popupPicker
            // 
            this.popupPicker.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.popupPicker.Controls.Add(this.btnPickerCancel);
            this.popupPicker.Controls.Add(this.btnPickerOK);
            this.popupPicker.Controls.Add(this.peColour);
            this.popupPicker.Controls.Add(this.picker);
            this.popupPicker.Location = new System.Drawing.Point(370, 58);
            this.popupPicker.Name = "popupPicker";
            this.popupPicker.Ribbon = this.ribbon;
            this.popupPicker.Size = new System.Drawing.Size(449, 340);
            this.popupPicker.TabIndex = 7;
            this.popupPicker.Visible = false;
            this.popupPicker.Popup += new System.EventHandler(this.popupPicker_Popup);
            // 
            // btnPickerCancel
            // 
            this.btnPickerCancel.Location = new System.Drawing.Point(350, 309);
            this.btnPickerCancel.Name = "btnPickerCancel";
            this.btnPickerCancel.Size = new System.Drawing.Size(75, 23);
            this.btnPickerCancel.TabIndex = 3;
            this.btnPickerCancel.Text = "Cancel";
            this.btnPickerCancel.Click += new System.EventHandler(this.btnPickerCancel_Click);
            // 
            // btnPickerOK
            // 
            this.btnPickerOK.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            this.btnPickerOK.Appearance.Options.UseFont = true;
            this.btnPickerOK.Location = new System.Drawing.Point(350, 280);
            this.btnPickerOK.Name = "btnPickerOK";
            this.btnPickerOK.Size = new System.Drawing.Size(75, 23);
            this.btnPickerOK.TabIndex = 2;
            this.btnPickerOK.Text = "OK";
            this.btnPickerOK.Click += new System.EventHandler(this.btnPickerOK_Click);
            // 
            // peColour
            // 
            this.peColour.Location = new System.Drawing.Point(9, 277);
            this.peColour.MenuManager = this.ribbon;
            this.peColour.Name = "peColour";
            this.peColour.Properties.NullText = " ";
            this.peColour.Properties.ShowMenu = false;
            this.peColour.Size = new System.Drawing.Size(322, 55);
            this.peColour.TabIndex = 1;
            // 
            // picker
            // 
            this.picker.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(227)))), ((int)(((byte)(239)))), ((int)(((byte)(255)))));
            this.picker.Appearance.Options.UseBackColor = true;
            this.picker.Location = new System.Drawing.Point(2, 2);
            this.picker.LookAndFeel.UseDefaultLookAndFeel = false;
            this.picker.Name = "picker";
            this.picker.Size = new System.Drawing.Size(448, 272);
            this.picker.SkinName = "DevExpress Style";
            this.picker.TabIndex = 0;
            this.picker.ColorChanged += new ColorChangedEventHandler(this.picker_ColorChanged);
            // 
            // mruamMainMenu
            // 
            this.mruamMainMenu.ItemLinks.Add(this.bsiNewSubMenu);
            this.mruamMainMenu.ItemLinks.Add(this.bsiFileOpen);
            this.mruamMainMenu.ItemLinks.Add(this.bbtnSave2);
            this.mruamMainMenu.ItemLinks.Add(this.bbtnFilePrint);
            this.mruamMainMenu.ItemLinks.Add(this.bbtnPrintPreview);
            this.mruamMainMenu.ItemLinks.Add(this.bbiSettings);
            this.mruamMainMenu.Menu = null;
            this.mruamMainMenu.Name = "mruamMainMenu";
            this.mruamMainMenu.Ribbon = this.ribbon;
            this.mruamMainMenu.RightPaneWidth = 350;
            this.mruamMainMenu.ShowRightPane = true;
            // 
            // rpgPage2
            // 
            this.rpgPage2.Name = "rpgPage2";
            this.rpgPage2.ShowCaptionButton = false;
            this.rpgPage2.Text = "Page";
            // 
            // splitterMain
            // 
            this.splitterMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitterMain.Location = new System.Drawing.Point(0, 147);
            this.splitterMain.Name = "splitterMain";
            this.splitterMain.Panel1.Controls.Add(this.thlPages);
            this.splitterMain.Panel1.MinSize = 100;
            this.splitterMain.Panel1.Text = "Panel1";
            this.splitterMain.Panel2.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.splitterMain.Panel2.Controls.Add(this.pnlPageView);
            this.splitterMain.Panel2.Text = "Panel2";
            this.splitterMain.Panel2.Resize += new System.EventHandler(this.splitterMain_Panel2_Resize);
            this.splitterMain.Size = new System.Drawing.Size(893, 488);
            this.splitterMain.SplitterPosition = 272;
            this.splitterMain.TabIndex = 10;
            this.splitterMain.Text = "splitContainerControl1";
            // 
            // thlPages
            // 
            this.thlPages.Appearance.Options.UseTextOptions = true;
            this.thlPages.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.thlPages.BorderColor = System.Drawing.Color.Gray;
            this.thlPages.DisplayMember = "PageImage";
            this.thlPages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.thlPages.GradientEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(225)))), ((int)(((byte)(209)))));
            this.thlPages.GradientStartColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(241)))), ((int)(((byte)(234)))));
            this.thlPages.HiliteEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(193)))), ((int)(((byte)(72)))));
            this.thlPages.HiliteStartColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(246)))), ((int)(((byte)(162)))));
            this.thlPages.InnerPadding = 2;
            this.thlPages.ItemHeight = 191;
            this.thlPages.Items.AddRange(new object[] {
            "Page 1234567890",
            "Page 1234567890",
            "Page 1234567890"});
            this.thlPages.Location = new System.Drawing.Point(0, 0);
            this.thlPages.LookAndFeel.SkinName = "Office 2007 Blue";
            this.thlPages.LookAndFeel.UseDefaultLookAndFeel = false;
            this.thlPages.Name = "thlPages";
            this.thlPages.OuterHorizontalPadding = 10;
            this.thlPages.OuterVerticalPadding = 5;
            this.thlPages.Size = new System.Drawing.Size(272, 488);
            this.thlPages.TabIndex = 0;
            this.thlPages.DoubleClick += new System.EventHandler(this.thlPages_DoubleClick);
            // 
            // pnlPageView
            // 
            this.pnlPageView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.pnlPageView.Controls.Add(this.btnNext);
            this.pnlPageView.Controls.Add(this.btnLast);
            this.pnlPageView.Controls.Add(this.btnPrev);
            this.pnlPageView.Controls.Add(this.btnFirst);
            this.pnlPageView.Controls.Add(this.pvPage);
            this.pnlPageView.Location = new System.Drawing.Point(186, 17);
            this.pnlPageView.Name = "pnlPageView";
            this.pnlPageView.Size = new System.Drawing.Size(303, 456);
            this.pnlPageView.TabIndex = 1;
            // 
            // btnNext
            // 
            this.btnNext.ImageIndex = 34;
            this.btnNext.ImageList = this.icSmallIcons;
            this.btnNext.Location = new System.Drawing.Point(229, 433);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(25, 22);
            this.btnNext.TabIndex = 4;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // btnLast
            // 
            this.btnLast.ImageIndex = 33;
            this.btnLast.ImageList = this.icSmallIcons;
            this.btnLast.Location = new System.Drawing.Point(260, 433);
            this.btnLast.Name = "btnLast";
            this.btnLast.Size = new System.Drawing.Size(25, 22);
            this.btnLast.TabIndex = 3;
            this.btnLast.Click += new System.EventHandler(this.btnLast_Click);
            // 
            // btnPrev
            // 
            this.btnPrev.ImageIndex = 31;
            this.btnPrev.ImageList = this.icSmallIcons;
            this.btnPrev.Location = new System.Drawing.Point(44, 433);
            this.btnPrev.Name = "btnPrev";
            this.btnPrev.Size = new System.Drawing.Size(25, 22);
            this.btnPrev.TabIndex = 2;
            this.btnPrev.Click += new System.EventHandler(this.btnPrev_Click);
            // 
            // btnFirst
            // 
            this.btnFirst.ImageIndex = 32;
            this.btnFirst.ImageList = this.icSmallIcons;
            this.btnFirst.Location = new System.Drawing.Point(13, 433);
            this.btnFirst.Name = "btnFirst";
            this.btnFirst.Size = new System.Drawing.Size(25, 22);
            this.btnFirst.TabIndex = 1;
            this.btnFirst.Click += new System.EventHandler(this.btnFirst_Click);
            // 
            // pvPage
            // 
            this.pvPage.BorderColor = System.Drawing.Color.Gray;
            this.pvPage.CurrentLookAndFeel = null;
            this.pvPage.GradientEndColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.pvPage.GradientStartColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.pvPage.Image = null;
            this.pvPage.ImageLocation = new System.Drawing.Point(4, 4);
            this.pvPage.Location = new System.Drawing.Point(0, 0);
            this.pvPage.Name = "pvPage";
            this.pvPage.Page = null;
            this.pvPage.Size = new System.Drawing.Size(303, 436);
            this.pvPage.TabIndex = 0;
            this.pvPage.EditValueChanged += new MiniBookPageView.delEditValueChanged(this.pvPage_EditValueChanged);
            // 
            // bbiNewPage
            // 
            this.bbiNewPage.Caption = "New Page";
            this.bbiNewPage.Id = 124;
            this.bbiNewPage.ItemClickFireMode = DevExpress.XtraBars.BarItemEventFireMode.Postpone;
            this.bbiNewPage.LargeImageIndex = 0;
            this.bbiNewPage.Name = "bbiNewPage";
            // 
            // frmMiniBookCreator2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(893, 658);
            this.Controls.Add(this.splitterMain);
            this.Controls.Add(this.popupPicker);
            this.Controls.Add(this.ribbonStatusBar);
            this.Controls.Add(this.ribbon);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmMiniBookCreator2";
            this.Ribbon = this.ribbon;
            this.StatusBar = this.ribbonStatusBar;
            this.Text = "Mini-book Creator";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMiniBookCreator2_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmRichRibbon2_FormClosed);
            this.Load += new System.EventHandler(this.frmMiniBookCreator2_Load);
            ((System.ComponentModel.ISupportInitialize)(this.ribbon)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.amMainMenu)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ribbonController)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.icSmallIcons)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rgddFont)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.icLargeIcons)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemFontEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemRichEditFontSizeEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemRichEditStyleEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.recController)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupPicker)).EndInit();
            this.popupPicker.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.peColour.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.mruamMainMenu)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitterMain)).EndInit();
            this.splitterMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.thlPages)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pnlPageView)).EndInit();
            this.pnlPageView.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraBars.Ribbon.RibbonControl ribbon;
        private DevExpress.XtraBars.Ribbon.RibbonPage rpKS1;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup rpgrFont;
        private DevExpress.XtraBars.Ribbon.RibbonStatusBar ribbonStatusBar;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup rpgrFontColour;
        private DevExpress.XtraBars.BarAndDockingController ribbonController;
        private DevExpress.XtraRichEdit.UI.QuickPrintItem quickPrintItem1;
        private DevExpress.XtraRichEdit.UI.UndoItem undoItem1;
        private DevExpress.XtraRichEdit.UI.RedoItem redoItem1;
        private DevExpress.XtraRichEdit.UI.CutItem cutItem1;
        private DevExpress.XtraRichEdit.UI.CopyItem copyItem1;
        private DevExpress.XtraRichEdit.UI.PasteItem pasteItem1;
        private DevExpress.XtraRichEdit.UI.PasteSpecialItem pasteSpecialItem1;
        private DevExpress.XtraEditors.Repository.RepositoryItemFontEdit repositoryItemFontEdit1;
        private DevExpress.XtraRichEdit.Design.RepositoryItemRichEditFontSizeEdit repositoryItemRichEditFontSizeEdit1;
        private DevExpress.XtraRichEdit.UI.ToggleFontBoldItem toggleFontBoldItem1;
        private DevExpress.XtraRichEdit.UI.ToggleFontItalicItem toggleFontItalicItem1;
        private DevExpress.XtraRichEdit.UI.ToggleFontUnderlineItem toggleFontUnderlineItem1;
        private DevExpress.XtraRichEdit.UI.FontSizeIncreaseItem fontSizeIncreaseItem1;
        private DevExpress.XtraRichEdit.UI.FontSizeDecreaseItem fontSizeDecreaseItem1;
        private DevExpress.XtraRichEdit.Design.RepositoryItemRichEditStyleEdit repositoryItemRichEditStyleEdit1;
        private DevExpress.XtraRichEdit.UI.RichEditBarController recController;
        private DevExpress.XtraBars.RibbonGalleryBarItem rgbiFont;
        private DevExpress.XtraBars.RibbonGalleryBarItem rgbiFontColour;
        private DevExpress.XtraBars.PopupControlContainer popupPicker;
        private DevExpress.XtraEditors.SimpleButton btnPickerCancel;
        private DevExpress.XtraEditors.SimpleButton btnPickerOK;
        private DevExpress.XtraEditors.PictureEdit peColour;
        private CustomColorPicker picker;
        private DevExpress.XtraBars.Ribbon.ApplicationMenu amMainMenu;
        private DevExpress.XtraBars.Ribbon.GalleryDropDown rgddFont;
        private DevExpress.XtraBars.BarSubItem bsiNewSubMenu;
        private DevExpress.XtraBars.BarSubItem bsiFileOpen;
        private DevExpress.XtraBars.BarButtonItem bbiSettings;
        private MRUApplicationMenu mruamMainMenu;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup rpgrPage;
        private DevExpress.XtraBars.Ribbon.RibbonPageGroup rpgPage2;
        private DevExpress.XtraBars.BarStaticItem bsiVersion;
        private DevExpress.XtraEditors.SplitContainerControl splitterMain;
        private ThumbnailList thlPages;
        private DevExpress.XtraEditors.PanelControl pnlPageView;
        private DevExpress.XtraEditors.SimpleButton btnNext;
        private DevExpress.XtraEditors.SimpleButton btnLast;
        private DevExpress.XtraEditors.SimpleButton btnPrev;
        private DevExpress.XtraEditors.SimpleButton btnFirst;
        private MiniBookPageView pvPage;
        private DevExpress.XtraBars.BarButtonItem bbiNewPage;
        private DevExpress.XtraBars.BarButtonItem bbiNewPage1;
        private DevExpress.XtraBars.BarButtonItem bbiDeletePage1;
        private DevExpress.XtraBars.BarButtonItem bbiMovePageUp1;
        private DevExpress.XtraBars.BarButtonItem bbiMovePageDown1;
        private DevExpress.Utils.ImageCollection icSmallIcons;
        private DevExpress.Utils.ImageCollection icLargeIcons;
        private DevExpress.XtraBars.BarButtonItem bbtnExit;
        private DevExpress.XtraBars.BarButtonItem bbtnSave;
        private DevExpress.XtraBars.BarButtonItem bbiStartPage;
        private DevExpress.XtraBars.BarButtonItem bbiAbout;
        private DevExpress.XtraRichEdit.UI.FileNewItem fileNewItem1;
        private DevExpress.XtraRichEdit.UI.FileOpenItem fileOpenItem1;
        private DevExpress.XtraRichEdit.UI.FileSaveItem bbtnSave2;
        private DevExpress.XtraRichEdit.UI.FileSaveAsItem bbtnSaveAs;
        private DevExpress.XtraRichEdit.UI.PrintItem bbtnFilePrint;
        private DevExpress.XtraRichEdit.UI.PrintPreviewItem bbtnPrintPreview;
    }
}
