using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using MinibookCreator.Model;

namespace MinibookCreator.View
{
    /// <summary>
    /// Shows the current page as it prints, 272 by 396 pixels at ImageLocation: the picture above,
    /// the caption editor below, and between them a divider that is dragged to share the page
    /// between the two. EditValueChanged is raised whenever the picture, caption or divider
    /// changes, and also each time Page loads a page into the editors.
    /// </summary>
    public class MiniBookPageView : XtraUserControl
    {
        public delegate void delEditValueChanged(object sender);

        public event delEditValueChanged EditValueChanged;

        private const int c_nMinimumSplitterPosition = 60;
        private const int c_nMaximumSplitterPosition = 352;
        private const string c_sImageFilter = "Pictures (*.bmp;*.gif;*.jpg;*.jpeg;*.png;*.tif;*.tiff)|*.bmp;*.gif;*.jpg;*.jpeg;*.png;*.tif;*.tiff|All files (*.*)|*.*";

        private MiniBookPage _page;
        private Image _image;
        private Point _pntImageLocation = new Point(4, 4);
        private readonly RichEditControlML _redCaption;
        private readonly Panel _pnlDivider;
        /// <summary>
        /// True while a page is loaded into the editors, so their own change events do not write
        /// the page back.
        /// </summary>
        private bool _bLoading = false;
        /// <summary>
        /// Distance from the divider's top edge to the mouse while it is dragged, -1 otherwise.
        /// </summary>
        private int _nDragOffset = -1;

        public MiniBookPageView()
        {
            SetStyle(ControlStyles.ResizeRedraw, true);

            _redCaption = new RichEditControlML();
            _redCaption.BorderStyle = BorderStyle.None;
            _redCaption.ContentChanged += new EventHandler(redCaption_ContentChanged);

            _pnlDivider = new Panel();
            _pnlDivider.Cursor = Cursors.HSplit;
            _pnlDivider.BackColor = Color.Silver;
            _pnlDivider.MouseDown += new MouseEventHandler(pnlDivider_MouseDown);
            _pnlDivider.MouseMove += new MouseEventHandler(pnlDivider_MouseMove);
            _pnlDivider.MouseUp += new MouseEventHandler(pnlDivider_MouseUp);

            Controls.Add(_redCaption);
            Controls.Add(_pnlDivider);
            LayoutPage();
        }

        #region Properties

        /// <summary>
        /// Setting a page loads its picture, caption and divider position into the view and raises
        /// EditValueChanged. Null empties the view.
        /// </summary>
        public MiniBookPage Page
        {
            get { return _page; }
            set
            {
                _page = value;
                LoadPage();
            }
        }

        public RichEditControlML CaptionEditor
        {
            get { return _redCaption; }
        }

        public DevExpress.LookAndFeel.UserLookAndFeel CurrentLookAndFeel { get; set; }

        public Color BorderColor { get; set; } = Color.Gray;

        public Color GradientStartColor { get; set; } = Color.White;

        public Color GradientEndColor { get; set; } = Color.White;

        /// <summary>
        /// The picture shown above the divider.
        /// </summary>
        public Image Image
        {
            get { return _image; }
            set
            {
                _image = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Top left corner of the page inside the view.
        /// </summary>
        public Point ImageLocation
        {
            get { return _pntImageLocation; }
            set
            {
                _pntImageLocation = value;
                LayoutPage();
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Lets the user choose a picture for the page. It is cropped and shrunk by
        /// MiniBookPage.ProcessNewImage before it replaces the page's picture.
        /// </summary>
        public void SetImage()
        {
            if (_page == null) return;
            using (OpenFileDialog open = new OpenFileDialog())
            {
                open.Filter = c_sImageFilter;
                open.FilterIndex = 1;
                open.RestoreDirectory = true;
                if (open.ShowDialog() == DialogResult.OK)
                {
                    // ProcessNewImage works on a copy, so the file is not kept open.
                    using (Image imgFile = Image.FromFile(open.FileName))
                    {
                        Image = _page.ProcessNewImage(imgFile);
                    }
                    _page.PageImage = Image;
                    OnEditValueChanged();
                }
            }
        }

        /// <summary>
        /// Writes the caption into the page. Typing writes it at once; this also takes formatting
        /// that raised no change.
        /// </summary>
        public void ForceBindingWrite()
        {
            if (_page != null) _page.Caption = _redCaption.Rtf;
        }

        protected virtual void OnEditValueChanged()
        {
            if (EditValueChanged != null) EditValueChanged(this);
        }

        /// <summary>
        /// Mono's RichTextBox drops the formatting of RTF set before it is first shown, so a page
        /// loaded before then is loaded again.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (_page != null) LoadPage();
        }

        /// <summary>
        /// Captions are RTF, except the plain text of new pages. Mono's RichTextBox reads RTF with
        /// one newline more than it writes, so that newline is removed again; otherwise each load
        /// and save would add a line.
        /// </summary>
        private void LoadPage()
        {
            _bLoading = true;
            if (_page == null)
            {
                _image = null;
                _redCaption.Clear();
            }
            else
            {
                _image = _page.PageImage;
                string sCaption = _page.Caption ?? "";
                if (sCaption.StartsWith(@"{\rtf"))
                {
                    _redCaption.Rtf = sCaption;
                    if (_redCaption.Text.EndsWith("\n"))
                    {
                        _redCaption.Select(_redCaption.TextLength - 1, 1);
                        _redCaption.SelectedText = "";
                    }
                }
                else
                {
                    _redCaption.Text = sCaption;
                }
                _redCaption.Select(0, 0);
            }
            _redCaption.Modified = false;
            _bLoading = false;
            LayoutPage();
            OnEditValueChanged();
        }

        /// <summary>
        /// Places the divider and the caption editor below the picture box of the page's divider
        /// position; the caption editor takes the page's CaptionSize.
        /// </summary>
        private void LayoutPage()
        {
            MiniBookPage page = _page ?? new MiniBookPage(-1, 1, "", null, null, "");
            _pnlDivider.Bounds = new Rectangle(_pntImageLocation.X, _pntImageLocation.Y + page.SplitterPosition, page.PageSize.Width, page.SplitterHeight);
            _redCaption.Bounds = new Rectangle(new Point(_pntImageLocation.X, _pnlDivider.Bottom), page.CaptionSize);
            Invalidate();
        }

        /// <summary>
        /// The picture keeps its shape and is centred in the box above the divider, as it prints.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            using (Brush brBackground = new LinearGradientBrush(ClientRectangle, GradientStartColor, GradientEndColor, LinearGradientMode.Vertical))
            {
                e.Graphics.FillRectangle(brBackground, ClientRectangle);
            }
            Size szPage = _page != null ? _page.PageSize : new Size(272, 396);
            Rectangle rectPage = new Rectangle(_pntImageLocation, szPage);
            e.Graphics.FillRectangle(Brushes.White, rectPage);
            if (_page != null && _image != null)
            {
                var mpi = new MiniPageItemImage(_page, new Rectangle(_pntImageLocation, _page.ImageSize), _image);
                e.Graphics.DrawImage(_image, mpi.GetItemBox());
            }
            using (Pen penBorder = new Pen(BorderColor))
            {
                e.Graphics.DrawRectangle(penBorder, rectPage.X - 1, rectPage.Y - 1, rectPage.Width + 1, rectPage.Height + 1);
            }
            base.OnPaint(e);
        }

        #endregion Methods

        #region Event handlers

        private void redCaption_ContentChanged(object sender, EventArgs e)
        {
            if (_bLoading || _page == null) return;
            _page.Caption = _redCaption.Rtf;
            OnEditValueChanged();
        }

        private void pnlDivider_MouseDown(object sender, MouseEventArgs e)
        {
            if (_page != null && e.Button == MouseButtons.Left) _nDragOffset = e.Y;
        }

        /// <summary>
        /// The divider follows the mouse between 60 and 352 pixels below the top of the page.
        /// </summary>
        private void pnlDivider_MouseMove(object sender, MouseEventArgs e)
        {
            if (_nDragOffset < 0) return;
            int nPosition = _pnlDivider.Top + e.Y - _nDragOffset - _pntImageLocation.Y;
            nPosition = Math.Max(c_nMinimumSplitterPosition, Math.Min(c_nMaximumSplitterPosition, nPosition));
            if (nPosition == _page.SplitterPosition) return;
            _page.SplitterPosition = nPosition;
            LayoutPage();
        }

        private void pnlDivider_MouseUp(object sender, MouseEventArgs e)
        {
            if (_nDragOffset < 0) return;
            _nDragOffset = -1;
            OnEditValueChanged();
        }

        #endregion Event handlers
    }
}
