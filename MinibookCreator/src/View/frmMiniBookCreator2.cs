/*
 * Runs the main Mini-book editing window. It loads, creates or copies a MiniBook from a template,
 * binds the book's pages through a BindingSource to the thumbnail list and the single page view,
 * and connects the page view's caption editor to the ribbon's font and colour galleries. Every
 * new, opened or template book passes through InitialiseBindingSource and the two gallery
 * builders, and SetPageViewer re-hooks the editor events each time the current page changes. A
 * font or colour chosen with no text selected is held in _StyleLastSelected, and the KeyPress and
 * ContentChanged handlers apply it, in that order, to the next typed character. Printing lays out
 * up to eight mini-pages per landscape sheet, carrying _nPrintedMiniPageIndex across PrintPage
 * calls, and every new, open, close and exit path goes through UnsavedCheck and the Dirty flag.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars.Ribbon.Gallery;
using DevExpress.XtraEditors;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraSplashScreen;
using MinibookCreator;
using MinibookCreator.Model;

namespace MinibookCreator.View
{
    public partial class frmMiniBookCreator2 : DevExpress.XtraBars.Ribbon.RibbonForm
    {
        /// <summary>
        /// Opens a book passed on the command line after the shared constructor has built the form.
        /// Only exactly one argument is used, and only when the file exists and its extension
        /// equals ".mbk" by ordinal, case-sensitive comparison. So "Book.MBK", or two arguments,
        /// leave Filename null, and the Load handler then starts a blank book instead.
        /// </summary>
        public frmMiniBookCreator2(string[] args) : this()
        {
            if (args.Length == 1)
            {
                string sFilename = args[0];
                if (File.Exists(sFilename) && Path.GetExtension(sFilename) == c_sExtension)
                {
                    Open(sFilename);
                }
            }
        }

		/// <summary>
		/// Starts from a template after the shared setup. NewMiniBookFromTemplate falls back to a
		/// blank book when the template, its file name or its file is missing.
		/// </summary>
		public frmMiniBookCreator2(MiniBookTemplate tpl) : this()
        {
            NewMiniBookFromTemplate(tpl);
        }

        #region private variables

        /// <summary>
        /// Filter shared by the open and save dialogs; FilterIndex 1 selects the Mini-book entry.
        /// </summary>
        private const string c_sFileFilter = "Mini-book files (*.mbk)|*.mbk|All files (*.*)|*.*";
        private const string c_sExtension = ".mbk";
        /// <summary>
        /// Relative path, combined with the user's roaming ApplicationData folder, where working
        /// copies of template files are placed.
        /// </summary>
        private const string c_sAppDataFolder = @"WellaDor\MinibookCreator\Templates";
		
        /// <summary>
        /// Longest document caption shown in the ribbon, counting the "..." added when a name is
        /// cut; see UpdateFormTitle.
        /// </summary>
        private const int c_nMaxApplicationFileCaptionLength = 45;
        /// <summary>
        /// Book being edited. It is replaced whole on new, open and template, and is read directly
        /// by printing, saving and both galleries.
        /// </summary>
        private MiniBook _mb = null;
        private String _sFilename = null;
        /// <summary>
        /// Backing field for Dirty; UpdateFormTitle reads it directly to decide on the trailing
        /// "*".
        /// </summary>
        private bool _bDirty = false;
        /// <summary>
        /// Counter for the names of colours added to the colour gallery because they were not
        /// already in it. It is never reset, so the numbering runs on across every book opened in
        /// this window.
        /// </summary>
        private int _nNextCustomColour = 1;
        /// <summary>
        /// Binding source over _mb.Pages, rebuilt for each book; its Position is the index of the
        /// page shown in pvPage.
        /// </summary>
        private BindingSource _bs;
        private RichEditControlML _redCurrentEditor; // caption editor, or placeholder of none loaded
        /// <summary>
        /// An 802 by 566 bitmap, filled white in the constructor.
        /// </summary>
        private readonly Bitmap _imgBlank;
        private MiniBookTemplate _template;
        /// <summary>
        /// Passed to the print-guide methods when each mini-page is laid out on a sheet.
        /// </summary>
        private float _fGutterWidthMM = 4; // default to 4 millimetres
        /// <summary>
        /// Print overlay switches read by pd_PrintPage. Each draws something over the sheet: a
        /// coloured dashed outline of the printable area, slot location, bounding box, adjusted
        /// page or item boxes, or the slot numbers. _bPrintSettingsShowPage controls whether the
        /// page content itself is drawn.
        /// </summary>
        private bool _bPrintSettingsShowPrintableArea = false;
        private bool _bPrintSettingsShowPageLocation = false;
        private bool _bPrintSettingsShowPageBoundingBox = false;
        private bool _bPrintSettingsShowAdjustedPageBox = false;
        private bool _bPrintSettingsShowPageLocations = false;
        private bool _bPrintSettingsShowPageItems = false;
        private bool _bPrintSettingsShowPage = true;
        /// <summary>
        /// Extra bar item registered with recController in the constructor; its EnabledChanged
        /// event drives bbtnSaveAs.Enabled.
        /// </summary>
        private readonly MLBarButtonItem bbiFakeSave;
        private readonly MLBarButtonItem bbiFakeSaveAs;

        /// <summary>
        /// Index into _mb.Pages of the next mini-page to print. pd_BeginPrint resets it, and
        /// pd_PrintPage advances it across the successive sheets of one print run.
        /// </summary>
        private int _nPrintedMiniPageIndex = 0;

        /// <summary>
        /// Pairs a font name with a colour, used to compare and carry text formatting between the
        /// galleries and the caption editor. A null member means that property is left as it is.
        /// </summary>
        public struct TextStyle
        {
			public string FontName;
            public Color? Colour;
            public TextStyle(string sFontName, Color? color)
            {
                FontName = sFontName;
                Colour = color;
            }

            /// <summary>
            /// Compares only name and colour; two styles whose colours are both null count as equal
            /// here.
            /// </summary>
            public bool CoreEquals(TextStyle otherStyle)
            {
                return FontName == otherStyle.FontName && Colour == otherStyle.Colour;
            }

            /// <summary>
            /// Both members null means "no pending style", the state _ApplyTextStyleToKeystroke is
            /// reset to after each use.
            /// </summary>
            public bool IsNull { get { return FontName == null && Colour == null; } }
        }
        /// <summary>
        /// Style to force onto the next typed character. red_KeyPress sets it, and
        /// red_ContentChanged applies it and clears it.
        /// </summary>
        TextStyle _ApplyTextStyleToKeystroke = new TextStyle(null, null);
        /// <summary>
        /// Font and colour last chosen in the galleries or read from the caret or selection; it is
        /// the reference style for the next keystroke.
        /// </summary>
        private TextStyle _StyleLastSelected;
        /// <summary>
        /// Folder of the last Save As during this window's lifetime, used as a fallback start
        /// folder when the current file gives none.
        /// </summary>
        private string _sLastDefaultSaveFolder = null;
        /// <summary>
        /// Font preview images keyed by font name. They are loaded from and saved to user settings,
        /// so previews need not be redrawn on each start. There is one cache per image size: 64x50
        /// for the in-ribbon gallery and 50x40 for the drop-down.
        /// </summary>
        private ImageCache _CacheInGalleryFontThumbnails;
        private ImageCache _CacheDropDownFontImages;

        #endregion private variables

        #region constructor

        /// <summary>
        /// Shared setup, run first by both public constructors. The image caches must be loaded
        /// before InitFontsDropdown fills its control, and InitializeComponent must run before any
        /// designer control is touched.
        /// </summary>
        private frmMiniBookCreator2()
        {
            _imgBlank = new Bitmap(802, 566);
            using (Graphics g = Graphics.FromImage(_imgBlank))
                using (SolidBrush b = new SolidBrush(Color.White))
                    g.FillRectangle(b, new Rectangle(0, 0, _imgBlank.Width, _imgBlank.Height));
            // The caches are needed by InitFontsDropdown two calls below.
            InitImageCache();
            InitializeComponent();
            InitFontsDropdown();
            InitPopupColourPicker();

            // Gives the page view the form's look-and-feel object.
            pvPage.CurrentLookAndFeel = LookAndFeel;

            // The designer leaves Menu null; this links the recent-files menu to the Open
            // sub-item.
            mruamMainMenu.Menu = bsiFileOpen;

            // create fake save item
            bbiFakeSave = new MLBarButtonItem();
            bbiFakeSaveAs = new MLBarButtonItem();
            // Mirrors the fake item's Enabled state onto Save As, so any change recController
            // makes to the fake item also reaches bbtnSaveAs.
            bbiFakeSave.EnabledChanged += new MLBarButtonItem.delEnabledChanged(bbiFakeSave_EnabledChanged);
            recController.BarItems.Add(bbiFakeSave); // register, as it otherwise would be unregistered!

            // Assigning through the property sets the ribbon caption to "New book" before anything
            // is loaded.
            Filename = null;

            BarItemLinkCollection liLinks = bsiNewSubMenu.ItemLinks; 
            
            // Adds one New submenu entry per loaded template, each carrying its template in Tag
            // for newTemplate_ItemClick.
            foreach (MiniBookTemplate tpl in Program.lstTemplates)
            {
                BarButtonItem barItem = new BarButtonItem();
                barItem.Caption = tpl.Title;
                barItem.Description = tpl.ShortDescription;
                barItem.Tag = tpl;
                barItem.Glyph = tpl.SmallImage;
                barItem.ItemClick += new ItemClickEventHandler(newTemplate_ItemClick);
                liLinks.Add(barItem);
            }

            // Applies the saved skin to each control that has its own look-and-feel.
            SetSkin(Program.settings.Skin);

            // Restores the recent-files list; each restored entry reopens its file through
            // MRUApplicationMenu_ItemClick.
            if (!string.IsNullOrEmpty(Properties.Settings.Default.MRUXML))
                mruamMainMenu.LoadFromXML(Properties.Settings.Default.MRUXML,
                                      new ItemClickEventHandler(MRUApplicationMenu_ItemClick));
        }

        /// <summary>
        /// Reopens a recent file, whose full path is held in the item's Tag. The unsaved check
        /// comes first, and answering Cancel leaves the current book untouched.
        /// </summary>
        protected void MRUApplicationMenu_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (!UnsavedCheck("open another Mini-book")) return;
            string sFileToOpen = (string)e.Item.Tag;
            Open(sFileToOpen);
        }

        void bbiFakeSave_EnabledChanged(MLBarButtonItem sender, bool bEnabled)
        {
            bbtnSaveAs.Enabled = bEnabled;
        }

        /// <summary>
        /// Unsaved-changes flag. Setting it to its current value does nothing. A real change
        /// refreshes the "*" in the ribbon caption and enables Save only while there is something
        /// to save.
        /// </summary>
        public bool Dirty
        {
            get { return _bDirty; }
            set
            {
                if (_bDirty == value) return;
                _bDirty = value;
                UpdateFormTitle();
                bbtnSave.Enabled = value;

            }
        }

        #endregion constructor

        #region Property

        /// <summary>
        /// Path of the open book, or null for a new or template-derived book. Every assignment
        /// refreshes the caption, and a null value sends SaveMiniBook to Save As.
        /// </summary>
        private string Filename
        {
            get { return _sFilename; }
            set
            {
                _sFilename = value;
                UpdateFormTitle();
            }
        }

        #endregion Property

        #region form loading / unloading
        /// <summary>
        /// Sets the default text colour of the current caption editor's document from the settings;
        /// it relies on SetPageViewer having already set _redCurrentEditor.
        /// </summary>
        private void RichRibbon_Load(object sender, EventArgs e)
        {
            _redCurrentEditor.Document.DefaultCharacterProperties.ForeColor = Program.settings.DefaultTextColour;
        }

        private void frmMiniBookCreator2_Load(object sender, EventArgs e)
        {
            if (Filename == null && _template == null) NewMiniBook();
            Dirty = false;
            UpdateFormTitle();
            Version v = Assembly.GetExecutingAssembly().GetName().Version;
            bsiVersion.Caption = string.Format("Version {0}{1}", v, v.Major < 1 ? " BETA" : "");
        }

        /// <summary>
        /// The template entries built in the constructor carry their MiniBookTemplate in Tag.
        /// </summary>
        private void newTemplate_ItemClick(object sender, ItemClickEventArgs e)
        {
            BarButtonItem barItem = (BarButtonItem)e.Item;
            MiniBookTemplate tpl = (MiniBookTemplate)barItem.Tag;
            NewMiniBookFromTemplate(tpl);
        }

        /// <summary>
        /// Cancelling the unsaved-work prompt keeps the window open. Answering Yes saves first, and
        /// the window closes only if the save returned true.
        /// </summary>
        private void frmMiniBookCreator2_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!ExitApplication()) e.Cancel = true;
        }

        /// <summary>
        /// Settings, font caches and the recent-files list are written only after the form has
        /// actually closed.
        /// </summary>
        private void frmRichRibbon2_FormClosed(object sender, FormClosedEventArgs e)
        {
            SaveSettings();
        }

        #endregion form loading / unloading

        
        #region Colour Picker

        /// <summary>
        /// Replaces the colour item's designer drop-down with an AlternatePopupGalleryDropDown
        /// whose AlternatePopup is popupPicker, the panel holding the colour picker, a preview and
        /// the OK and Cancel buttons.
        /// </summary>
        private void InitPopupColourPicker()
        {
            AlternatePopupGalleryDropDown dd = new AlternatePopupGalleryDropDown();
            dd.AlternatePopup = popupPicker;
            rgbiFontColour.GalleryDropDown = dd;
        }

        /// <summary>
        /// Hides the panel, then checks the chosen colour in the gallery, adding it as a custom
        /// entry if needed. It then applies the colour to the selected text, or keeps it for the
        /// next keystroke when nothing is selected.
        /// </summary>
        private void btnPickerOK_Click(object sender, EventArgs e)
        {
            popupPicker.HidePopup();
            SetFontColourGallerySelectionByColour(picker.Color);
            SetFontColourInCurrentCaptionEditor(picker.Color);
        }

        private void btnPickerCancel_Click(object sender, EventArgs e)
        {
            popupPicker.HidePopup();
        }

        /// <summary>
        /// Live preview: the picture edit below the picker shows each colour as it changes, while
        /// nothing is applied until OK.
        /// </summary>
        private void picker_ColorChanged(object sender, ColorChangedEventArgs e)
        {
            peColour.BackColor = e.Color;
        }

        /// <summary>
        /// Starts the preview at the picker's current colour each time the panel opens.
        /// </summary>
        private void popupPicker_Popup(object sender, EventArgs e)
        {
            peColour.BackColor = picker.Color;
        }

        /// <summary>
        /// Keeps the picker's own skin name in step with the form's look-and-feel.
        /// </summary>
        private void popupPicker_StyleChanged(object sender, EventArgs e)
        {
            picker.SkinName = LookAndFeel.SkinName;
        }
        #endregion Colour Picker

        #region Tab events

        /// <summary>
        /// Passes the current skin so the About box matches the main window.
        /// </summary>
        private void bbiAbout_ItemClick(object sender, ItemClickEventArgs e)
        {
            frmAbout f = new frmAbout(ribbonController.LookAndFeel.SkinName);
            f.ShowDialog();
        }

        /// <summary>
        /// Skin changes in the dialog are applied live through SkinChanged. Settings are saved only
        /// on OK, and the handler is detached afterwards so the dialog no longer calls into this
        /// form.
        /// </summary>
        private void bbiSettings_ItemClick(object sender, ItemClickEventArgs e)
        {
            frmSettings f = new frmSettings(Program.settings);
            f.SkinChanged += new frmSettings.delSkinChanged(fst_SkinChanged);
            if (f.ShowDialog() == DialogResult.OK)
            {
                SaveSettings();
            }
            f.SkinChanged -= fst_SkinChanged;
        }

        private void fst_SkinChanged(string sSkinName)
        {
            SetSkin(sSkinName);
        }


        /// <summary>
        /// Runs when the bound page changes. It shows the new page and rewires the caption editor,
        /// then enables First and Previous only past index 0, and Next and Last only before the
        /// last index. With 3 pages at position 2, Next and Last are disabled.
        /// </summary>
        private void _bs_PositionChanged(object sender, EventArgs e)
        {
            SetPageViewer();
            btnFirst.Enabled = _bs.Position > 0;
            btnPrev.Enabled = _bs.Position > 0;
            btnNext.Enabled = _bs.Position < _bs.Count - 1;
            btnLast.Enabled = _bs.Position < _bs.Count - 1;
        }

        /// <summary>
        /// Centres the fixed-size page panel in the right-hand pane; a pane 600 wide gives Left =
        /// (600 - 303) / 2 = 148. A pane narrower than the panel gives a negative offset.
        /// </summary>
        private void splitterMain_Panel2_Resize(object sender, EventArgs e)
        {
            pnlPageView.Left = (splitterMain.Panel2.Width - pnlPageView.Width) / 2;
            pnlPageView.Top = (splitterMain.Panel2.Height - pnlPageView.Height) / 2;
        }
        #endregion Tab events

        #region Home tab code

        /// <summary>
        /// Clicking the New submenu header itself starts a blank book; its template entries have
        /// their own handlers.
        /// </summary>
        private void bsiNewSubMenu_ItemClick(object sender, ItemClickEventArgs e)
        {
            NewMiniBook();
        }

        private void bbtnFileOpen_ItemClick(object sender, ItemClickEventArgs e)
        {
            OpenMiniBook();
        }

        /// <summary>
        /// Asks about unsaved work, then starts a blank book in place of the current one.
        /// </summary>
        private void bbtnFileClose_ItemClick(object sender, ItemClickEventArgs e)
        {
            CloseMiniBook();
        }

        private void bbtnFilePrint_ItemClick(object sender, ItemClickEventArgs e)
        {
            PrintMiniBook();
        }

        private void bbtnPrintPreview_ItemClick(object sender, ItemClickEventArgs e)
        {
            PreviewMiniBook();
        }

        private void bbtnSave_ItemClick(object sender, ItemClickEventArgs e)
        {
            SaveMiniBook();
        }

        private void bbtnSaveAs_ItemClick(object sender, ItemClickEventArgs e)
        {
            SaveAsMiniBook();
        }
        #endregion Home tab code

        #region Page tab code

        private void bbiNewPage1_ItemClick(object sender, ItemClickEventArgs e)
        {
            NewPage();
        }

        private void bbiDeletePage1_ItemClick(object sender, ItemClickEventArgs e)
        {
            DeletePage();
        }

        private void bbiMovePageUp1_ItemClick(object sender, ItemClickEventArgs e)
        {
            MovePageUp();
        }

        private void bbiMovePageDown1_ItemClick(object sender, ItemClickEventArgs e)
        {
            MovePageDown();
        }

        /// <summary>
        /// Close item in the application menu. Its OK result tells it apart from the Start Page
        /// item, which closes with Retry.
        /// </summary>
        private void bbtnExit_ItemClick(object sender, ItemClickEventArgs e)
        {
               if (!ExitApplication()) return;
                // Answered: closing does not ask again.
                Dirty = false;
                DialogResult = DialogResult.OK;
                Close();
        }

        #endregion Page tab code

        #region picture and caption panel code
        /// <summary>
        /// Any edit in the page view marks the book unsaved and redraws the thumbnails so the list
        /// shows the change.
        /// </summary>
        private void pvPage_EditValueChanged(object sender)
        {
            Dirty = true;
            thlPages.Invalidate();
        }

        /// <summary>
        /// Double-clicking a thumbnail calls the page view's SetImage for the current page.
        /// </summary>
        private void thlPages_DoubleClick(object sender, EventArgs e)
        {
            pvPage.SetImage();
        }

        /// <summary>
        /// Navigation goes through the binding source, so _bs_PositionChanged updates the view and
        /// the buttons.
        /// </summary>
        private void btnFirst_Click(object sender, EventArgs e)
        {
            _bs.MoveFirst();
        }

        private void btnPrev_Click(object sender, EventArgs e)
        {
            _bs.MovePrevious();
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            _bs.MoveNext();
        }

        private void btnLast_Click(object sender, EventArgs e)
        {
            _bs.MoveLast();
        }

        /// <summary>
        /// Returns to the start page. After the unsaved-work prompt, the window closes with
        /// DialogResult.Retry rather than the OK used by the Close item, and Dirty is cleared so
        /// FormClosing does not prompt again.
        /// </summary>
        private void bbiStartPage_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (!ExitApplication()) return;
            Dirty = false;
            DialogResult = DialogResult.Retry;
            Close();
        }
        #endregion picture and caption panel code

        #region Main internals

        /// <summary>
        /// Replaces the current book with a one-page book titled "New Mini-book", after the unsaved
        /// check. It then rebinds the pages and rebuilds both galleries from the new book's font
        /// and colour lists. Filename is cleared first, so the caption reads "New book" and the
        /// first save goes to Save As.
        /// </summary>
        private void NewMiniBook()
        {
            if (!UnsavedCheck("start a new Mini-book")) return;
            Filename = null;
            _mb = new MiniBook(LookAndFeel);
            _mb.Title = "New Mini-book";
            _mb.Pages.Add(new MiniBookPage(-1, 1, "Page 1", 
                                           null, 
                                           null, 
                                           "Insert text here"
                                            ));
            InitialiseBindingSource();
            InitFontsGallery();
            InitFontColourGallery();
        }

        /// <summary>
        /// Works on a copy of the template file in the per-user templates folder, so the template
        /// itself is never written. Any earlier copy with the same name is deleted, the file is
        /// copied and opened, and Filename is cleared afterwards. The unsaved check happens here
        /// only on the template path; NewMiniBook makes its own.
        /// </summary>
        private void NewMiniBookFromTemplate(MiniBookTemplate tpl)
        {
            if (tpl != null && !string.IsNullOrEmpty(tpl.Filename) && File.Exists(tpl.Filename))
            {
                if (!UnsavedCheck("start a new Mini-book")) return;
                string sTplFilename = Path.GetFileName(tpl.Filename);
                // The copy keeps the template's file name and is placed under c_sAppDataFolder
                // inside the roaming ApplicationData folder.
                string sDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), c_sAppDataFolder);
                string destFile = Path.Combine(sDir, sTplFilename);
                
                // Create the base directory if it don't exist
                if (!Directory.Exists(sDir)) CreateMultipleLevelDirectories(sDir);
                
                // Delete the old one if exists
                if (File.Exists(destFile)) File.Delete(destFile);
                File.Copy(tpl.Filename, destFile);
                // Set before Open so that the Load handler, which runs after this constructor
                // path, does not replace the book with a blank one.
                _template = tpl;
                Open(destFile);
                Filename = null; // make sure that it is never saved with thw temporary file name!
            }
            else
                NewMiniBook();
        }

        /// <summary>
        /// Binds a fresh BindingSource to the current book's pages. The old source's handler is
        /// removed first so it no longer drives the view. The thumbnail list is then rebound, the
        /// view and editor are set to the current page, and the navigation buttons are set as in
        /// _bs_PositionChanged.
        /// </summary>
        private void InitialiseBindingSource()
        {
            if (_bs != null) _bs.PositionChanged -= new EventHandler(_bs_PositionChanged);
            _bs = new BindingSource(_mb.Pages, null);
            _bs.PositionChanged += new EventHandler(_bs_PositionChanged);
            thlPages.DataSource = _bs;
            SetPageViewer();
            btnFirst.Enabled = _bs.Position > 0;
            btnPrev.Enabled = _bs.Position > 0;
            btnNext.Enabled = _bs.Position < _bs.Count - 1;
            btnLast.Enabled = _bs.Position < _bs.Count - 1;
            // Dirty is reset last, after pending window messages have been processed, so the
            // freshly bound book is shown as unchanged.
            Application.DoEvents();
            Dirty = false;
        }

        /// <summary>
        /// Returns whether the caller may go ahead with sAction. With no unsaved work it returns
        /// true at once. Otherwise Yes returns the save's result (false if the user cancels Save
        /// As), No returns true and drops the changes, and Cancel or closing the box returns false.
        /// </summary>
        private bool UnsavedCheck(string sAction)
        {
            if (Dirty)
            {
                DialogResult dr =
                    XtraMessageBox.Show(this.LookAndFeel, "You have unsaved work.  Do you want to save before you " + sAction + "?", "Unsaved Work",
                                        MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                switch (dr)
                {
                    case DialogResult.Yes:
                        return SaveMiniBook();
                    case DialogResult.No:
                        return true;
                    case DialogResult.Cancel:
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Opens a file chosen in the dialog, which starts in the user's Documents folder, and
        /// records that file in the recent-files list.
        /// </summary>
        private void OpenMiniBook()
        {
            if (!UnsavedCheck("open another Mini-book")) return;
            using (OpenFileDialog open = new OpenFileDialog())
            {

                open.InitialDirectory = @"c:\";
                open.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                open.Filter = c_sFileFilter;
                open.FilterIndex = 1;
                open.RestoreDirectory = true;

                if (open.ShowDialog() == DialogResult.OK)
                {
                    Open(open.FileName);
                    mruamMainMenu.AddFile(open.FileName, new ItemClickEventHandler(MRUApplicationMenu_ItemClick));
                }
            }
        }

        /// <summary>
        /// Loads the file into a new MiniBook. _mb is assigned only after the constructor returns,
        /// so a file that fails with MiniBookException leaves the previous book and filename in
        /// place and only shows the message. Other exception types are not caught here. The page
        /// delete and move items are enabled only when the book has more than one page.
        /// </summary>
        private void Open(string sFilename)
        {
            try
            {
				_mb = new MiniBook(LookAndFeel, sFilename);
                Filename = sFilename;
                InitialiseBindingSource();
                InitFontsGallery();
                InitFontColourGallery();
                Dirty = false;
                if (_mb.Pages.Count > 1)
                {
                    bbiDeletePage1.Enabled = true;
                    bbiMovePageUp1.Enabled = true;
                    bbiMovePageDown1.Enabled = true;
                }
                else
                {
                    bbiDeletePage1.Enabled = false;
                    bbiMovePageUp1.Enabled = false;
                    bbiMovePageDown1.Enabled = false;
                }
            }
            catch (MiniBookException x)
            {
                XtraMessageBox.Show(LookAndFeel, x.Message, "Cannot open file", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }

        /// <summary>
        /// Caption rules: with no filename the caption is "New book". Otherwise it is the name
        /// without folder or extension, cut to 42 characters plus "..." when longer than 45, so a
        /// 50-character name shows as 45 characters. A trailing "*" marks unsaved work.
        /// </summary>
        private void UpdateFormTitle()
        {
            if (string.IsNullOrEmpty(Filename))
            {
                ribbon.ApplicationDocumentCaption = "New book";
            }
            else
            {
                string sCaption = Path.GetFileNameWithoutExtension(Filename);
                if (sCaption.Length > c_nMaxApplicationFileCaptionLength)
                {
                    sCaption = sCaption.Substring(0, c_nMaxApplicationFileCaptionLength - 3) + "...";
                }
                ribbon.ApplicationDocumentCaption = sCaption;
            }
            ribbon.ApplicationDocumentCaption += _bDirty ? "*" : "";
        }

        /// <summary>
        /// Creates sFolder and any missing ancestors, parent first, by recursing on the path with
        /// its last part removed. For "X\Y\Z" with nothing present, it recurses to "X\Y\" and then
        /// "X\", and creates X, then X\Y, then X\Y\Z. A missing ancestor that contains no backslash
        /// stops it with ArgumentException.
        /// </summary>
        private static void CreateMultipleLevelDirectories(string sFolder)
        {
            // A trailing backslash is dropped so that Path.GetFileName returns the last folder
            // name rather than an empty string.
            if (sFolder.Length > 0 && sFolder[sFolder.Length - 1] == '\\') sFolder = sFolder.Substring(0, sFolder.Length - 1);
            string sAncestor = sFolder.Substring(0, sFolder.Length - Path.GetFileName(sFolder).Length);
            if ((sAncestor.Length > 0) && !Directory.Exists(sAncestor))
            {
                if (sAncestor.IndexOf('\\') == -1)
                {
                    throw new ArgumentException(string.Format("CreateMultipleLevelDirectories({0}) - Non-existent drive in parameter", sFolder));
                }
                CreateMultipleLevelDirectories(sAncestor);
            }
            Directory.CreateDirectory(sFolder);
        }

        private void CloseMiniBook()
        {
            if (!UnsavedCheck("close this Mini-book")) return;
            NewMiniBook();
        }

        /// <summary>
        /// Prints the whole book, or a sheet range chosen in the dialog, on landscape paper;
        /// ForceBindingWrite is called before anything is read, as on save and preview. The
        /// handlers are detached after the dialog whatever the answer, since the same methods are
        /// attached again for each print or preview.
        /// </summary>
        private void PrintMiniBook()
        {
            pvPage.ForceBindingWrite();
            PrintDocument pd = new PrintDocument();
            pd.DefaultPageSettings.Landscape = true;
            pd.BeginPrint += new PrintEventHandler(pd_BeginPrint);
            pd.PrintPage += new PrintPageEventHandler(pd_PrintPage);
            // AllowSomePages lets the user choose a From/To range, which pd_BeginPrint and
            // pd_PrintPage read as sheet numbers of eight mini-pages each.
            PrintDialog dlgPrint = new PrintDialog
            {
                AllowSomePages = true,
                ShowHelp = true,
                Document = pd
            };
            if (dlgPrint.ShowDialog() == DialogResult.OK)
                {
                    pd.Print();
                }
            pd.BeginPrint -= pd_BeginPrint;
            pd.PrintPage -= pd_PrintPage;
        }



        /// <summary>
        /// Uses the same layout as printing, shown in the standard preview dialog; the dialog and
        /// the document are disposed once it closes.
        /// </summary>
        private void PreviewMiniBook()
        {
            pvPage.ForceBindingWrite();
            PrintDocument pd = new PrintDocument();
            PrintPreviewDialog ppd = new PrintPreviewDialog();
            pd.DefaultPageSettings.Landscape = true;
            // Mono's preview draws each sheet on a bitmap of the paper as it stands, never turned for
            // Landscape, which cuts off the right-hand slots. Where the printer gives no printable
            // area (Mono), the preview turns the paper itself and drops the Landscape flag. Mono's
            // preview has no working Print button, so this paper never reaches a printer.
            if (pd.DefaultPageSettings.PrintableArea.IsEmpty)
            {
                PaperSize paper = pd.DefaultPageSettings.PaperSize;
                pd.DefaultPageSettings.PaperSize = new PaperSize(paper.PaperName, paper.Height, paper.Width);
                pd.DefaultPageSettings.Landscape = false;
            }
            pd.BeginPrint += new PrintEventHandler(pd_BeginPrint);
            pd.PrintPage += new PrintPageEventHandler(pd_PrintPage);
            ppd.Document = pd;
            ppd.Icon = Icon;
            ppd.ShowDialog();
            pd.BeginPrint -= pd_BeginPrint;
            pd.PrintPage -= pd_PrintPage;
            ppd.Dispose();
            pd.Dispose();
        }

        void pd_BeginPrint(object sender, PrintEventArgs e)
        {
            // The page index must restart for every print run, else a second run would begin past
            // the last page and output nothing. It starts at zero, or, for a page range chosen in
            // the print dialog, at the first mini-page of its first sheet (eight to a sheet).
            PrinterSettings ps = ((PrintDocument)sender).PrinterSettings;
            // For sheets 2 to 3, the run starts at index (2 - 1) * 8 = 8, the ninth mini-page.
            _nPrintedMiniPageIndex = ps.PrintRange == PrintRange.SomePages ? (ps.FromPage - 1) * 8 : 0;
        }

        /// <summary>
        /// Draws one sheet: up to eight mini-pages from _nPrintedMiniPageIndex onwards, one per
        /// slot numbered 1 to 8. Each is drawn as its image, its rendered caption and its page
        /// number, plus any overlays switched on by the print-setting flags. The print guides work
        /// out positions in millimetres; these are converted to hundredths of an inch and moved by
        /// tranRotated before drawing.
        /// </summary>
        void pd_PrintPage(object sender, PrintPageEventArgs e)
        {
            Graphics g = e.Graphics;
            Font font = new Font("Arial", 8);
            StringFormat centred = new StringFormat() { Alignment = StringAlignment.Center };

            // Printable area with width and height swapped when printing landscape, so its size
            // matches the turned sheet.
            RectangleF rectFlipped = new RectangleF
                (
                    e.PageSettings.PrintableArea.Left,
                    e.PageSettings.PrintableArea.Top,
                    (e.PageSettings.Landscape ? e.PageSettings.PrintableArea.Height : e.PageSettings.PrintableArea.Width),
                    (e.PageSettings.Landscape ? e.PageSettings.PrintableArea.Width : e.PageSettings.PrintableArea.Height)
                );
            // Mono leaves PrintableArea empty (0,0,0,0), which would shrink every mini-page to
            // nothing, so the whole paper, turned the same way, is taken as the printable area.
            if (rectFlipped.IsEmpty)
                rectFlipped.Size = e.PageSettings.Landscape ? new SizeF(e.PageSettings.PaperSize.Height, e.PageSettings.PaperSize.Width) : new SizeF(e.PageSettings.PaperSize.Width, e.PageSettings.PaperSize.Height);

            // Shift built from the negated printable-area offset; every rectangle passes through
            // it before drawing.
            Matrix tranRotated = MiniPagePrintGuide.GetTranslationMatrix(null, new PointF(0, 0), new PointF(-1 * rectFlipped.X, -1 * rectFlipped.Y));
            // The page size in millimetres that each mini-page's print guide is computed against.
            RectangleF rctPageMM = MiniPagePrintGuide.ConvertHundrethsOfAnInchRectToMM(rectFlipped);
            MiniPagePrintGuide pageGuide;
            MiniPagePrintGuide printGuide;
            if (_bPrintSettingsShowPrintableArea)
            {
                Pen penOuterPrintableArea = new Pen(Color.Red) {Width = 2, DashStyle = DashStyle.Dash};
                RectangleF rctPrintableArea = MiniPagePrintGuide.TransformRectangleF(rectFlipped, tranRotated); 
                g.DrawRectangle(penOuterPrintableArea, rctPrintableArea.X, rctPrintableArea.Y, rctPrintableArea.Width, rctPrintableArea.Height);
                penOuterPrintableArea.Dispose();
            }

            // Stops after slot 8 or when the book runs out, whichever comes first. A book of 11
            // pages fills slots 1 to 8 on the first sheet and 1 to 3 on the second. The shared
            // index advances with each slot, so the next call carries on from here.
            for (int nImpIndex = 1; nImpIndex <= 8 && _nPrintedMiniPageIndex < _mb.Pages.Count; ++nImpIndex, ++_nPrintedMiniPageIndex)
            {
                MiniBookPage mbpPage = _mb.Pages[_nPrintedMiniPageIndex];
                // printGuide describes the fixed slot nImpIndex on the sheet. pageGuide is the
                // page's own guide for this gutter and page size, and it supplies the item boxes
                // and the Inverted flag.
                printGuide = MiniPagePrintGuide.GetPrintGuide(nImpIndex);
                pageGuide = mbpPage.GetPrintGuide(_fGutterWidthMM, rctPageMM);
                RectangleF rctPageNumberBoxMM = pageGuide.GetFooterBoxMM();

                RectangleF rctPageNumberHOA = MiniPagePrintGuide.ConvertMMRectToHundrethsOfAnInch(rctPageNumberBoxMM);
                RectangleF rctPageNumberTransformed = MiniPagePrintGuide.TransformRectangleF(rctPageNumberHOA, tranRotated);
                // Takes a copy of the page image, or the default thumbnail, so the 180-degree flip
                // below never changes the page's stored image.
                Bitmap bmImage = mbpPage.PageImage != null ? new Bitmap(mbpPage.PageImage) : Properties.Resources.DefaultThumbnail;
                // The image item spans the page's image size from the top left, and the caption
                // item starts just below the splitter, at SplitterPosition + SplitterHeight. Each
                // item box is mapped into the slot in millimetres, converted to hundredths of an
                // inch and shifted.
                var mpi = new MiniPageItemImage(mbpPage, new Rectangle(0, 0, mbpPage.ImageSize.Width, mbpPage.ImageSize.Height), bmImage);
                Rectangle rctImageItemBox = mpi.GetItemBox();
                RectangleF rctImageItemBoxMM = pageGuide.GetItemBoxMM(rctImageItemBox);
                RectangleF rctImageItemBoxHOA = MiniPagePrintGuide.TransformRectangleF(MiniPagePrintGuide.ConvertMMRectToHundrethsOfAnInch(rctImageItemBoxMM), tranRotated);

                // generate the caption image
                var mpc = new MiniPageItemCaption(mbpPage,
                                                  new Rectangle(0, mbpPage.SplitterPosition + mbpPage.SplitterHeight, mbpPage.CaptionSize.Width, mbpPage.CaptionSize.Height),
                                                  mbpPage.Caption
                                                 );
                Rectangle rctCaptionItemBox = mpc.GetItemBox();
                RectangleF rctCaptionItemBoxMM = pageGuide.GetItemBoxMM(rctCaptionItemBox);
                RectangleF rctCaptionItemBoxHOA = MiniPagePrintGuide.TransformRectangleF(MiniPagePrintGuide.ConvertMMRectToHundrethsOfAnInch(rctCaptionItemBoxMM), tranRotated);

                if (_bPrintSettingsShowPage)
                {
                    // Pages whose guide is Inverted are drawn upside down. The image and caption
                    // bitmaps are turned 180 degrees, and the page number is drawn under a
                    // 180-degree rotation about the centre of its own box.
                    if (pageGuide.Inverted) bmImage.RotateFlip(RotateFlipType.Rotate180FlipNone);
                    g.DrawImage(bmImage, rctImageItemBoxHOA);

                    Image piCaption = mpc.RenderCaption();
                    // if inverted, draw that image and the page number flipped
                    if (pageGuide.Inverted) piCaption.RotateFlip(RotateFlipType.Rotate180FlipNone);
                    g.DrawImage(piCaption, rctCaptionItemBoxHOA);
                    piCaption.Dispose();

                    if (pageGuide.Inverted)
                    {
                        PointF pntAxis = new PointF(rctPageNumberTransformed.X + (rctPageNumberTransformed.Width / 2), rctPageNumberTransformed.Y + (rctPageNumberTransformed.Height / 2));
                        g.Transform = MiniPagePrintGuide.GetRotateTransform(null, pntAxis, 180);
                    }
                    g.DrawString(_mb.Pages[_nPrintedMiniPageIndex].PageNumber.ToString(), font, Brushes.Black, rctPageNumberTransformed, centred);
                    // Resetting the transform keeps the rotation from carrying over to the next
                    // mini-page or overlay.
                    g.ResetTransform();
                }
                if (_bPrintSettingsShowPageLocation)
                {
                    Pen penInnerOriginalMould = new Pen(Color.Blue) { Width = 2, DashStyle = DashStyle.Dash };
                    RectangleF rctPageLocation = MiniPagePrintGuide.TransformRectangleF(printGuide.PageRectangleHundrethsOfAnInch, tranRotated);
                    g.DrawRectangle(penInnerOriginalMould, rctPageLocation.X, rctPageLocation.Y, rctPageLocation.Width, rctPageLocation.Height);
                    penInnerOriginalMould.Dispose();
                }
                if (_bPrintSettingsShowPageBoundingBox)
                {
                    Pen penBoundingBox = new Pen(Color.Green) { Width = 2, DashStyle = DashStyle.Dash };
                    RectangleF rctPageBoundingBox = MiniPagePrintGuide.TransformRectangleF(printGuide.GetPageBoundingBoxHundrethsOfAnInch(_fGutterWidthMM, rctPageMM), tranRotated);
                    g.DrawRectangle(penBoundingBox, rctPageBoundingBox.X, rctPageBoundingBox.Y, rctPageBoundingBox.Width, rctPageBoundingBox.Height);
                    penBoundingBox.Dispose();
                }
                if (_bPrintSettingsShowAdjustedPageBox)
                {
                    Pen penAdjustedPage = new Pen(Color.Orange) { Width = 2, DashStyle = DashStyle.Dash };
                    RectangleF rctAdjustedPage = MiniPagePrintGuide.TransformRectangleF(pageGuide.PageRectangleHundrethsOfAnInch, tranRotated);
                    g.DrawRectangle(penAdjustedPage, rctAdjustedPage.X, rctAdjustedPage.Y, rctAdjustedPage.Width, rctAdjustedPage.Height);
                    penAdjustedPage.Dispose();
                }
                if (_bPrintSettingsShowPageItems)
                {
                    Pen penInnerPageItems = new Pen(Color.Yellow) { Width = 2, DashStyle = DashStyle.Dash };
                    RectangleF rctPageItem = rctImageItemBoxHOA;
                    g.DrawRectangle(penInnerPageItems, rctPageItem.X, rctPageItem.Y, rctPageItem.Width, rctPageItem.Height);
                    rctPageItem = rctCaptionItemBoxHOA;
                    g.DrawRectangle(penInnerPageItems, rctPageItem.X, rctPageItem.Y, rctPageItem.Width, rctPageItem.Height);
                    rctPageItem = rctPageNumberTransformed;
                    g.DrawRectangle(penInnerPageItems, rctPageItem.X, rctPageItem.Y, rctPageItem.Width, rctPageItem.Height);
                    penInnerPageItems.Dispose();
                }
                if (_bPrintSettingsShowPageLocations)
                {
                    // Draws the slot number at the page centre in 20-point Arial, turned 180
                    // degrees for inverted pages.
                    RectangleF rctPage = pageGuide.PageRectangleHundrethsOfAnInch; PointF pntCentre = new PointF(rctPage.X + rctPage.Width / 2, rctPage.Y + rctPage.Height / 2);
                    Font fontPageLocation = new Font("Arial", 20);
                    SizeF szTextSize = TextRenderer.MeasureText(g, nImpIndex.ToString(), fontPageLocation);
                    RectangleF rectText = new RectangleF(pntCentre.X - szTextSize.Width / 2, pntCentre.Y - szTextSize.Height / 2, szTextSize.Width, szTextSize.Height);
                    rectText = MiniPagePrintGuide.TransformRectangleF(rectText, tranRotated);
                    if (pageGuide.Inverted)
                    {
                        PointF pntLeftTop = rectText.Location;
                        Matrix mRotate = MiniPagePrintGuide.GetRotateTransform(null, pntCentre, 180);
                        Matrix mPosition = MiniPagePrintGuide.GetTranslationMatrix(mRotate, pntCentre, pntLeftTop);
                        g.Transform = mRotate;
                    }
                    g.DrawString(nImpIndex.ToString(), fontPageLocation, Brushes.Black, rectText, centred);
                    g.ResetTransform();
                    fontPageLocation.Dispose();
                }
                bmImage.Dispose();
            }
            font.Dispose();
            // Another sheet is requested only while unprinted pages remain, so a book of exactly 8
            // or 16 pages never produces a blank trailing sheet, and, for a page range, only up to
            // its last sheet.
            PrinterSettings ps = e.PageSettings.PrinterSettings;
            // With 20 pages and sheets 1 to 2, the index is 16 after sheet 2, and 16 < 2 * 8 is
            // false, so output stops before the pages of sheet 3.
            e.HasMorePages = _nPrintedMiniPageIndex < _mb.Pages.Count && (ps.PrintRange != PrintRange.SomePages || _nPrintedMiniPageIndex < ps.ToPage * 8);
        }

        /// <summary>
        /// Saves to the current file and returns true, or returns false without doing anything when
        /// there are no changes. With no filename it hands over to Save As and returns that result.
        /// The window is disabled during the call so no input reaches it mid-save, and it is
        /// re-enabled in finally. Dirty is cleared only when SaveAsync returns without throwing.
        /// </summary>
        private bool SaveMiniBook()
        {
            if (!_bDirty) return false; // there is nothing to save
            if (string.IsNullOrEmpty(Filename))
            {
                return SaveAsMiniBook();
            }
            pvPage.ForceBindingWrite();
            Enabled = false;
            try
            {
                _mb.SaveAsync(Filename, 500);
            }
            finally
            {
                // A failed save leaves the window usable, so the book can be saved elsewhere.
                Enabled = true;
            }
			// Brings the window back to the front once it is enabled again.
			BringToFront();
            Dirty = false;
            return true;
        }

        /// <summary>
        /// Asks for a file name and saves there, returning false if the dialog is cancelled. The
        /// start folder is the current file's folder if it exists, else the last Save As folder of
        /// this session, else Documents. On success the new name becomes Filename, Dirty is cleared
        /// and the file joins the recent-files list. Unlike SaveMiniBook, it saves even when
        /// nothing has changed.
        /// </summary>
        private bool SaveAsMiniBook()
        {
            pvPage.ForceBindingWrite();
            using (SaveFileDialog saveFileDialog = new SaveFileDialog())
            {
                if (Filename != null && Directory.Exists(Path.GetDirectoryName(Filename) ?? Environment.GetFolderPath(Environment.SpecialFolder.Personal)))
                    {
                        saveFileDialog.InitialDirectory = Path.GetDirectoryName(Filename);
                    }
                else if (!string.IsNullOrEmpty(_sLastDefaultSaveFolder) && Directory.Exists(_sLastDefaultSaveFolder))
                    {
                        saveFileDialog.InitialDirectory = _sLastDefaultSaveFolder;
                    }
                else
                {
                    saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }

                saveFileDialog.Filter = c_sFileFilter;
                saveFileDialog.FilterIndex = 1;
                saveFileDialog.RestoreDirectory = false;

                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // Stored before saving, so the folder is kept even if the save throws.
                    _sLastDefaultSaveFolder = Path.GetDirectoryName(saveFileDialog.FileName);
                    Enabled = false;
                    try
                    {
                        _mb.SaveAsync(saveFileDialog.FileName, 500);
                    }
                    finally
                    {
                        Enabled = true;
                    }
					BringToFront();
                    Filename = saveFileDialog.FileName;
                    Dirty = false;

                    mruamMainMenu.AddFile(
                        Filename, new ItemClickEventHandler(MRUApplicationMenu_ItemClick));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Used by FormClosing, the Close item and the Start Page item; true means the window may
        /// close.
        /// </summary>
        private bool ExitApplication()
        {
            return UnsavedCheck("exit this application");
        }

        /// <summary>
        /// Inserts a page after the current one and moves to it. Page number n sits at index n - 1,
        /// so current page 3 gives NewPageAt(4), and MoveNext lands on index 3, the new page. Going
        /// from one page to two turns on the delete and move items.
        /// </summary>
        private void NewPage()
        {
            if (_mb.Pages.Count == 1)
            {
                bbiDeletePage1.Enabled = true;
                bbiMovePageUp1.Enabled = true;
                bbiMovePageDown1.Enabled = true;
            }
            _mb.NewPageAt(((MiniBookPage)_bs.Current).PageNumber + 1);
            _bs.MoveNext();
            thlPages.Refresh();
            pvPage.Page = (MiniBookPage)_bs.Current;
            SetPageViewer();
            btnFirst.Enabled = _bs.Position > 0;
            btnPrev.Enabled = _bs.Position > 0;
            btnNext.Enabled = _bs.Position < _bs.Count - 1;
            btnLast.Enabled = _bs.Position < _bs.Count - 1;
        }

        /// <summary>
        /// Removes the current page, but never leaves the book empty. When it is not page 1, the
        /// view first steps back, so deleting page 3 of 5 leaves page 2 shown. Deleting page 1
        /// keeps position 0, where the old page 2 now sits. Once one page is left, the delete and
        /// move items are turned off.
        /// </summary>
        private void DeletePage()
        {
            if (_mb.Pages.Count < 2) return;
            int nPageNum = ((MiniBookPage)_bs.Current).PageNumber;
            if (nPageNum > 1) _bs.MovePrevious();
            _mb.DeletePage(nPageNum);
            thlPages.Refresh();
            SetPageViewer();
            btnFirst.Enabled = _bs.Position > 0;
            btnPrev.Enabled = _bs.Position > 0;
            btnNext.Enabled = _bs.Position < _bs.Count - 1;
            btnLast.Enabled = _bs.Position < _bs.Count - 1;
            if (_mb.Pages.Count == 1)
            {
                bbiDeletePage1.Enabled = false;
                bbiMovePageUp1.Enabled = false;
                bbiMovePageDown1.Enabled = false;
            }
        }

        /// <summary>
        /// Swaps the current page with the one before it. The thumbnail index is zero-based, so
        /// moving page 3 to 2 selects index 1 and the moved page stays selected. Page 1 stays where
        /// it is.
        /// </summary>
        private void MovePageUp()
        {
            int nPageNum = ((MiniBookPage)_bs.Current).PageNumber;
            if (nPageNum <= 1) return; // cannot move the page up
            _mb.MovePage(nPageNum, nPageNum - 1);
            thlPages.Refresh();
            thlPages.SelectedIndex = nPageNum - 2;
        }
        /// <summary>
        /// Swaps the current page with the one after it. Moving page 2 of 4 to 3 selects index 2,
        /// the page's new zero-based position. The last page stays where it is.
        /// </summary>
        private void MovePageDown()
        {
            int nPageNum = ((MiniBookPage)_bs.Current).PageNumber;
            if (nPageNum == _mb.Pages.Count) return; // cannot move the page down
            _mb.MovePage(nPageNum, nPageNum + 1);
            thlPages.Refresh();
            thlPages.SelectedIndex = nPageNum;

        }

        /// <summary>
        /// Shows the current page and makes its caption editor the target of the rich-edit bar
        /// items and of this form's editor handlers. Handlers are removed from the previous editor
        /// before being added to the new one, so a reused editor never gets them twice and a
        /// replaced one stops driving the galleries.
        /// </summary>
        private void SetPageViewer()
        {
            pvPage.Page = (MiniBookPage)_bs.Current;
            recController.RichEditControl = pvPage.CaptionEditor;
            if (_redCurrentEditor != null)
            {
                _redCurrentEditor.UpdateUI -= red_UpdateUI;
                _redCurrentEditor.SelectionChanged -= red_SelectionChanged;
                _redCurrentEditor.KeyPress -= red_KeyPress;
                _redCurrentEditor.ContentChanged -= red_ContentChanged;
            }
            _redCurrentEditor = pvPage.CaptionEditor;
            _redCurrentEditor.UpdateUI += red_UpdateUI;
            _redCurrentEditor.SelectionChanged += red_SelectionChanged;
            _redCurrentEditor.KeyPress += red_KeyPress;
            _redCurrentEditor.ContentChanged += red_ContentChanged;
        }

        #endregion Main internals


        /// <summary>
        /// Each of these controls has its own look-and-feel object, so the skin is set on every one
        /// rather than once.
        /// </summary>
        private void SetSkin(string sSkinName)
        {
            ribbonController.LookAndFeel.SkinName = sSkinName;
            popupPicker.LookAndFeel.SkinName = sSkinName;
            picker.LookAndFeel.SkinName = sSkinName;
            picker.SkinName = sSkinName;
            thlPages.LookAndFeel.SkinName = sSkinName;
        }

        /// <summary>
        /// Writes the settings, the two font-image caches and the recent-files list to user
        /// settings and saves them. An empty cache is not written, so its earlier stored value
        /// stays.
        /// </summary>
        private void SaveSettings()
        {
            Properties.Settings.Default.SettingsXML = Program.settings.SaveToXML();
            if (_CacheInGalleryFontThumbnails.Count > 0)
                Properties.Settings.Default.CacheInGalleryFontThumbnails = _CacheInGalleryFontThumbnails.SaveXML();
            if (_CacheDropDownFontImages.Count > 0)
                Properties.Settings.Default.CacheDropDownFontThumbnails = _CacheDropDownFontImages.SaveXML();
            Properties.Settings.Default.MRUXML = mruamMainMenu.SaveToXML();
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Loads each font-image cache from its stored XML, or starts it empty when nothing is
        /// stored.
        /// </summary>
        private void InitImageCache()
        {
            if (!string.IsNullOrEmpty(Properties.Settings.Default.CacheInGalleryFontThumbnails))
                _CacheInGalleryFontThumbnails =
                    ImageCache.LoadXML(Properties.Settings.Default.CacheInGalleryFontThumbnails);
            else
                _CacheInGalleryFontThumbnails = new ImageCache();
            if (!string.IsNullOrEmpty(Properties.Settings.Default.CacheDropDownFontThumbnails))
                _CacheDropDownFontImages =
                    ImageCache.LoadXML(Properties.Settings.Default.CacheDropDownFontThumbnails);
            else
                _CacheDropDownFontImages = new ImageCache();
        }

        /// <summary>
        /// Rebuilds the in-ribbon font gallery from the book's font list, keeping only fonts that
        /// are also favourites in the settings. Images are 64x50 with size 27 text and a 1-pixel
        /// border, matching the gallery's ImageSize; each is taken from, or added to, the
        /// in-gallery cache.
        /// </summary>
        private void InitFontsGallery()
        {
            rgbiFont.BeginUpdate();

            var grpStarredFonts = rgbiFont.Gallery.Groups[0];
            grpStarredFonts.Items.Clear();
            foreach (string sFontName in _mb.Fonts)
            {
                if (Program.settings.FavouriteFonts.Contains(sFontName))
                {
                    var tplItem = new GalleryItem {Caption = " " + sFontName, Hint = sFontName, Tag = sFontName};
                    // The item is copied from a template item holding caption, hint and tag; the
                    // tag is the font name that SetFontGallerySelectionByName matches on.
                    var itmNew = new GalleryItem(tplItem);

                    if (_CacheInGalleryFontThumbnails.ContainsKey(sFontName))
                    {
                        itmNew.Image = _CacheInGalleryFontThumbnails[sFontName];
                    }
                    else
                    {
                        itmNew.Image = GetFontImage(64, 50, sFontName, 27, 1);
                        _CacheInGalleryFontThumbnails.Add(sFontName, itmNew.Image);
                    }
                    grpStarredFonts.Items.Add(itmNew);
                }
            }

            rgbiFont.EndUpdate();
        }

        /// <summary>
        /// Fills the drop-down with every installed family that has a regular style, drawn as 50x40
        /// previews with size 20 text and no border. It runs once from the constructor and never
        /// clears the group.
        /// </summary>
        private void InitFontsDropdown()
        {
            rgddFont.BeginUpdate();

            var grpAllFonts = rgddFont.Gallery.Groups[0];
            foreach (FontFamily f in FontFamily.Families)
            {
                if (f.IsStyleAvailable(FontStyle.Regular))
                {
                    string sFontName = f.Name;
                    var itmFont = new GalleryItem {Caption = " " + sFontName};
                    if (_CacheDropDownFontImages.ContainsKey(sFontName))
                    {
                        itmFont.Image = _CacheDropDownFontImages[sFontName];
                    }
                    else
                    {
                        itmFont.Image = GetFontImage(50, 40, sFontName, 20, 0);
                        _CacheDropDownFontImages.Add(sFontName, itmFont.Image);
                    }
                    itmFont.HoverImage = itmFont.Image;
                    itmFont.Hint = sFontName;
                    itmFont.Tag = sFontName;
                    grpAllFonts.Items.Add(itmFont);
                }
            }
            rgddFont.EndUpdate();
        }

        /// <summary>
        /// Draws "Aa" in the named font, centred and 2 pixels low, on a near-white bitmap. An
        /// optional dark-grey border is drawn one pixel in from the right and bottom, so all four
        /// edges are visible. A failure while drawing still returns the bitmap as far as it was
        /// drawn.
        /// </summary>
        private static Image GetFontImage(int width, int height, string fontName, int fontSize, int nBorderWidth)
        {
            Rectangle rect = new Rectangle(0, 0, width, height);
            Image bmp = new Bitmap(width, height);
            try
            {
                using (Font customFont = new Font(fontName, fontSize))
                using (Graphics graphics = Graphics.FromImage(bmp))
                using (Brush backgroundBrush = new SolidBrush(Color.FromArgb(255, 250, 250, 250)))
                {
                    graphics.FillRectangle(backgroundBrush, rect);
                    using (StringFormat stringFormat = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
                    {
                        Rectangle r = new Rectangle(rect.X, rect.Y + 2, rect.Width, rect.Height);
                        graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                        graphics.DrawString("Aa", customFont, Brushes.Black, r, stringFormat);
                        if (nBorderWidth > 0)
                        {
                            // derived from http://msdn.microsoft.com/en-us/library/4af86sz5(v=vs.90).aspx
                            Rectangle bounds = new Rectangle(rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
                            graphics.DrawRectangle(
                                new Pen(Color.DarkGray, nBorderWidth),
                                bounds);
                        }
                    }
                }
            }
            catch { } // it may cause an exception while scrolling over a font family name not starting with a latin letter
            return bmp;
        }

        /// <summary>
        /// Shows sFontName in the in-ribbon gallery and records it as the last selected font. A
        /// null name clears every check and falls back to the default font name. A name not in the
        /// gallery gets a new item at the top with a 50x40 image from the drop-down cache, and a
        /// name not yet in the book's font list is inserted at its start.
        /// </summary>
        private void SetFontGallerySelectionByName(string sFontName)
        {
            InRibbonGallery gallery = rgbiFont.Gallery;
            if (sFontName == null)
            {
                // unset any selection
                foreach (var galGalleryItem in gallery.GetCheckedItems())
                {
                    gallery.SetItemCheck(galGalleryItem, false, true);
                }
                _StyleLastSelected.FontName = Program.settings.DefaultFont;
                return;
            }

            // check if there is a font with this name, if not add it to the top of the list
            GalleryItem galGalleryItemFound = null;
            foreach (GalleryItem galGalleryItem in gallery.Groups[0].Items)
            {
                if ((string)galGalleryItem.Tag == sFontName)
                {
                    galGalleryItemFound = galGalleryItem;
                    break;
                }
            }
            // The gallery is in single-check mode, so checking this item unchecks the rest.
            if (galGalleryItemFound != null)
            {
                // set this one as the current font
                gallery.SetItemCheck(galGalleryItemFound, true, true);
            }
            else
            {
                // unset all others
                foreach (GalleryItem galGalleryItem in gallery.GetCheckedItems())
                {
                    gallery.SetItemCheck(galGalleryItem, false, true);
                }
                var galNewGalleryItem = new GalleryItem();
                galNewGalleryItem.Caption = sFontName;
                galNewGalleryItem.Tag = sFontName;
                galNewGalleryItem.Hint = sFontName;
                if (_CacheDropDownFontImages.ContainsKey(sFontName))
                {
                    galNewGalleryItem.Image = _CacheDropDownFontImages[sFontName];
                }
                else
                {
                    galNewGalleryItem.Image = GetFontImage(50, 40, sFontName, 20, 0);
                    _CacheDropDownFontImages.Add(sFontName, galNewGalleryItem.Image);
                }

                gallery.Groups[0].Items.Insert(0, galNewGalleryItem);
                gallery.SetItemCheck(galNewGalleryItem, true, true);
            }

            // insert at the beginning of the list if not already known
            bool bFontNameAlreadyKnown = false;
            foreach (string sf in _mb.Fonts)
                if (sf == sFontName)
                {
                    bFontNameAlreadyKnown = true;
                    break;
                }
            if (!bFontNameAlreadyKnown)
                {
                    _mb.Fonts.Insert(0, sFontName);
                }
            _StyleLastSelected.FontName = sFontName;
        }

        /// <summary>
        /// Both font galleries pass the font name from the item's Tag to the editor.
        /// </summary>
        private void rgbiFont_Gallery_ItemClick(object sender, GalleryItemClickEventArgs e)
        {
            SetFontInCurrentCaptionEditor((string)e.Item.Tag);
        }

        private void rgddFont_GalleryItemClick(object sender, GalleryItemClickEventArgs e)
        {
            SetFontInCurrentCaptionEditor((string)e.Item.Tag);
        }

        #region Font colour Gallery
        /// <summary>
        /// Rebuilds the colour gallery from the book's colour list, each item tagged with its
        /// Color. Selecting black afterwards adds black to the gallery and to the book as a custom
        /// colour when the book lacks it. The last selected colour is then overwritten with the
        /// default text colour.
        /// </summary>
        private void InitFontColourGallery()
        {
            InRibbonGallery gallery = rgbiFontColour.Gallery;
            rgbiFontColour.BeginUpdate();
            rgbiFontColour.Gallery.Groups[0].Items.Clear();
            foreach (ColorEx clEx in _mb.Colours)
            {
                Color col = (Color)clEx;
                var tplItem = new GalleryItem {Caption = col.Name, Tag = col, Hint = col.Name};
                gallery.Groups[0].Items.Add(tplItem);
            }
            rgbiFontColour.EndUpdate();
            SetFontColourGallerySelectionByColour(Color.Black);
            _StyleLastSelected.Colour = Program.settings.DefaultTextColour;
        }

        /// <summary>
        /// Colour counterpart of SetFontGallerySelectionByName. A null colour clears the checks and
        /// falls back to the default colour. An unknown colour gets a new "Custom Colour n" item at
        /// the top, checked, and is inserted at the start of the book's colour list. Matching uses
        /// Color.Equals, which also compares names, so a named colour and an unnamed colour with
        /// the same ARGB value count as different.
        /// </summary>
        private void SetFontColourGallerySelectionByColour(Color? col)
        {
            InRibbonGallery gallery = rgbiFontColour.Gallery;
            if (col == null)
            {
                // unset any selection
                foreach (GalleryItem galGalleryItem in gallery.GetCheckedItems())
                {
                    gallery.SetItemCheck(galGalleryItem, false, true);
                }
                _StyleLastSelected.Colour = Program.settings.DefaultTextColour;
                return;
            }

            // check if this colour is in the gallery, if not add it to the top of the list
            GalleryItem galItemFound = null;
            foreach (GalleryItem galItem in gallery.Groups[0].Items)
            {
                if (((Color)galItem.Tag).Equals(col))
                {
                    galItemFound = galItem;
                    break;
                }
            }
            if (galItemFound != null)
            {
                // set this one as the current colour
                gallery.SetItemCheck(galItemFound, true, true);
            }
            else
            {
                // unset all others
                foreach (GalleryItem galCheckedItem in gallery.GetCheckedItems())
                {
                    gallery.SetItemCheck(galCheckedItem, false, true);
                }
                var galGalleryItem = new GalleryItem();
                // With the counter at 1, the first added colour is named "Custom Colour 1" and the
                // next "Custom Colour 2".
                string sName = "Custom Colour " + _nNextCustomColour;
                _nNextCustomColour++;
                galGalleryItem.Caption = sName;
                galGalleryItem.Tag = col;
                galGalleryItem.Hint = sName;
                // to insert at the start of the list
                gallery.Groups[0].Items.Insert(0, galGalleryItem);
                gallery.SetItemCheck(galGalleryItem, true, true);
            }

            // insert at the beginning of the list if not already known
            bool bColourAlreadyKnown = false;
            foreach (ColorEx clEx in _mb.Colours)
            {
                Color c = (Color)clEx;
                if (c.Equals(col))
                {
                    bColourAlreadyKnown = true;
                    break;
                }
            }
            if (!bColourAlreadyKnown)
            {
                _mb.Colours.Insert(0, new ColorEx((Color)col));
            }
            _StyleLastSelected.Colour = col;
        }

        /// <summary>
        /// Paints each colour swatch itself: the whole bounds are filled with the item's colour,
        /// then a 3-pixel white ring is drawn inset by 2 pixels, then a 1-pixel dark-grey outline.
        /// Setting Handled stops the gallery's default image drawing.
        /// </summary>
        private void rgbiFontColour_Gallery_CustomDrawItemImage(object sender, GalleryItemCustomDrawEventArgs e)
        {
            Color color = (Color)e.Item.Tag;
            using (Brush brush = new SolidBrush(color))
            {
                Rectangle rect = e.Bounds;
                e.Cache.FillRectangle(brush, rect);
                Rectangle rectBorder = new Rectangle(rect.X+2, rect.Y+2, rect.Width-4, rect.Height-4);
                e.Cache.DrawRectangle(new Pen(Color.White, 3), rectBorder);
                e.Cache.DrawRectangle(new Pen(Color.DarkGray, 1), rect);
                e.Handled = true;
            }
        }

        private void rgbiFontColour_Gallery_ItemClick(object sender, GalleryItemClickEventArgs e)
        {
            var colour = (Color)e.Item.Tag;
            SetFontColourInCurrentCaptionEditor(colour);
        }
        #endregion Font colour Gallery

        #region Font Style

        /// <summary>
        /// Reads the style of the character just before the caret, or of the first character when
        /// the caret is at 0. A null colour is replaced by the default text colour, so the result
        /// never has a null colour.
        /// </summary>
        private TextStyle GetStyleAtCaretInCurrentEditor()
        {
            Document doc = _redCurrentEditor.Document;
            int nCharPos = doc.CaretPosition.ToInt() > 0 ? doc.CaretPosition.ToInt() - 1 : 0;
            DocumentPosition pos = doc.CreatePosition(nCharPos);
            DocumentRange r = doc.CreateRange(pos, 1);
            CharacterProperties cpProps = doc.BeginUpdateCharacters(r);
            TextStyle stTextStyle;
            stTextStyle.FontName = cpProps.FontName;
            stTextStyle.Colour = cpProps.ForeColor ?? Program.settings.DefaultTextColour;
            doc.EndUpdateCharacters(cpProps);
            return stTextStyle;
        }

        /// <summary>
        /// With text selected, the colour is applied to it at once. With none it is only
        /// remembered, and red_KeyPress and red_ContentChanged apply it to the next typed
        /// character.
        /// </summary>
        private void SetFontColourInCurrentCaptionEditor(Color colour)
        {
            Document doc = _redCurrentEditor.Document;
            DocumentRange r = _redCurrentEditor.Document.Selection;
            if (r.Length > 0)
            {
                CharacterProperties cpProps = doc.BeginUpdateCharacters(r);
                cpProps.ForeColor = colour;
                doc.EndUpdateCharacters(cpProps);
            }
            else
            {
                _StyleLastSelected.Colour = colour;
            }
        }

        /// <summary>
        /// Follows the same pattern as the colour: the font is applied to a selection, otherwise
        /// kept for the next keystroke.
        /// </summary>
        private void SetFontInCurrentCaptionEditor(string sFontName)
        {
            // this is called after clicking a name in the font selection gallery
            Document doc = _redCurrentEditor.Document;
            DocumentRange r = _redCurrentEditor.Document.Selection;
            if (r.Length > 0)
            {
                CharacterProperties cpProps = doc.BeginUpdateCharacters(r);
                cpProps.FontName = sFontName;
                doc.EndUpdateCharacters(cpProps);
            }
            else
            {
                _StyleLastSelected.FontName = sFontName;
            }
        }
        #endregion Font Style

        #region Event handlers

        /// <summary>
        /// Keeps the galleries in step with the editor. An empty selection takes the style before
        /// the caret, and a selection takes its range properties. A null font name or colour from
        /// the range clears that gallery's check and resets the last selected value to the default.
        /// </summary>
        void red_SelectionChanged(object sender, EventArgs e)
        {
            Document doc = _redCurrentEditor.Document;
            DocumentRange r = doc.Selection;
            TextStyle stSelectedStyle;
            if (r.Length == 0)
            {
                // select style from character before caret
                stSelectedStyle = GetStyleAtCaretInCurrentEditor();
            }
            else
            {
                CharacterProperties cpProps = doc.BeginUpdateCharacters(r);
                stSelectedStyle.FontName = cpProps.FontName;
                stSelectedStyle.Colour = cpProps.ForeColor;
                doc.EndUpdateCharacters(cpProps);
            }
            SetFontGallerySelectionByName(stSelectedStyle.FontName);
            SetFontColourGallerySelectionByColour(stSelectedStyle.Colour);
        }

        private void red_UpdateUI(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// First half of the keystroke-style handshake. For a printable character, if the style
        /// before the caret differs from the last selected one, that style is queued for
        /// red_ContentChanged to apply to the new character; otherwise the queue is cleared.
        /// Control characters such as Backspace leave the queue as it was.
        /// </summary>
        void red_KeyPress(object sender, KeyPressEventArgs e)
            {
                TextStyle stCarPosStyle = GetStyleAtCaretInCurrentEditor();

                // if not an escape character, then override the setting
                if (!Char.IsControl(e.KeyChar))
                {
                    // only do if it will change something
                    if (!stCarPosStyle.CoreEquals(_StyleLastSelected))
                    {
                        _ApplyTextStyleToKeystroke = _StyleLastSelected;
                    }
                    else
                    {
                        _ApplyTextStyleToKeystroke = new TextStyle(null, null);
                    }
                }
            }

        /// <summary>
        /// Second half: after the typed character is inserted, applies the queued font and colour
        /// to the single character before the caret, setting only non-null members. It then clears
        /// the queue so later edits are not restyled.
        /// </summary>
        private void red_ContentChanged(object sender, EventArgs e)
        {
            if (!(_ApplyTextStyleToKeystroke.IsNull))
            {
                Document doc = _redCurrentEditor.Document;
                // the second parameter may be 0 or document length.
                // see http://www.devexpress.com/Support/Center/p/Q427023.aspx
                // in a future release, they will provide a solution
                // https://www.devexpress.com/Support/Center/Example/Details/E2279
                int nCharPos = doc.CaretPosition.ToInt() > 0 ? doc.CaretPosition.ToInt() - 1 : 0;
                DocumentPosition pos = doc.CreatePosition(nCharPos);
                DocumentRange r = doc.CreateRange(pos, 1);

                CharacterProperties cpProps = doc.BeginUpdateCharacters(r);
                if (_ApplyTextStyleToKeystroke.FontName != null)
                {
                    cpProps.FontName = _ApplyTextStyleToKeystroke.FontName;
                }
                if (_ApplyTextStyleToKeystroke.Colour != null)
                {
                    cpProps.ForeColor = _ApplyTextStyleToKeystroke.Colour;
                }
                doc.EndUpdateCharacters(cpProps);

                _ApplyTextStyleToKeystroke = new TextStyle(null, null);
            }
        }
        #endregion Event handlers
    }
}
