using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using MinibookCreator.Model;

namespace MinibookCreator.View
{
    /// <summary>
    /// Lists the book's pages as thumbnails: each page is drawn with its picture above the
    /// divider and its page number below, on a gradient that uses the highlight colours for the
    /// current page. Bound to a BindingSource, the selection and the source's position follow
    /// each other, and Refresh reads the pages again.
    /// </summary>
    public class ThumbnailList : ListBoxControl
    {
        private BindingSource _bs;

        public ThumbnailList()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
        }

        #region Properties

        public Color BorderColor { get; set; } = Color.Gray;

        public Color GradientStartColor { get; set; } = Color.White;

        public Color GradientEndColor { get; set; } = Color.LightGray;

        public Color HiliteStartColor { get; set; } = Color.LightYellow;

        public Color HiliteEndColor { get; set; } = Color.Orange;

        /// <summary>
        /// Space between the page's edge and its picture.
        /// </summary>
        public int InnerPadding { get; set; } = 2;

        /// <summary>
        /// Space left and right of the page inside its row.
        /// </summary>
        public int OuterHorizontalPadding { get; set; } = 10;

        /// <summary>
        /// Space above and below the page inside its row.
        /// </summary>
        public int OuterVerticalPadding { get; set; } = 5;

        #endregion Properties

        /// <summary>
        /// The bound source. Its items are listed, the selection follows its position and moves it;
        /// the list box's own binding is not used, as it cannot follow a list that raises no change
        /// events.
        /// </summary>
        public new object DataSource
        {
            get { return _bs; }
            set
            {
                if (_bs != null) _bs.PositionChanged -= new EventHandler(bs_PositionChanged);
                _bs = value as BindingSource;
                if (_bs != null) _bs.PositionChanged += new EventHandler(bs_PositionChanged);
                Refresh();
            }
        }

        /// <summary>
        /// The book's page list raises no change events, so its count and order are read again,
        /// and the selection is put back on the source's position.
        /// </summary>
        public override void Refresh()
        {
            if (_bs != null)
            {
                Items.Clear();
                foreach (object item in _bs.List)
                {
                    Items.Add(item);
                }
                SelectedIndex = _bs.Position;
            }
            base.Refresh();
        }

        /// <summary>
        /// A position past the listed items means pages were added since the list was read.
        /// </summary>
        private void bs_PositionChanged(object sender, EventArgs e)
        {
            if (_bs.Position >= Items.Count) Refresh();
            SelectedIndex = _bs.Position;
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            if (_bs != null && SelectedIndex >= 0 && SelectedIndex != _bs.Position) _bs.Position = SelectedIndex;
            base.OnSelectedIndexChanged(e);
        }

        /// <summary>
        /// The page keeps the 272 by 396 shape of a mini-page and is centred in the row above its
        /// page number; the picture sits in the box above the divider as it prints.
        /// </summary>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (e.Index < 0) return;
            Graphics g = e.Graphics;
            Rectangle rectRow = e.Bounds;
            bool bSelected = (e.State & DrawItemState.Selected) != 0;
            using (Brush brRow = new LinearGradientBrush(rectRow, bSelected ? HiliteStartColor : GradientStartColor, bSelected ? HiliteEndColor : GradientEndColor, LinearGradientMode.Vertical))
            {
                g.FillRectangle(brRow, rectRow);
            }

            MiniBookPage page = Items[e.Index] as MiniBookPage;
            string sLabel = page != null ? page.ToString() : GetItemText(Items[e.Index]);
            int nLabelHeight = Font.Height;
            Rectangle rectLabel = new Rectangle(rectRow.X, rectRow.Bottom - OuterVerticalPadding - nLabelHeight, rectRow.Width, nLabelHeight);
            using (StringFormat sf = new StringFormat())
            {
                sf.Alignment = Appearance.Options.UseTextOptions && Appearance.TextOptions.HAlignment == HorzAlignment.Center ? StringAlignment.Center : StringAlignment.Near;
                g.DrawString(sLabel, Font, Brushes.Black, rectLabel, sf);
            }
            if (page == null) return;

            // Largest page of the mini-page's shape that fits above the label.
            Size szPage = page.PageSize;
            int nMaxWidth = rectRow.Width - 2 * OuterHorizontalPadding;
            int nMaxHeight = rectLabel.Top - rectRow.Top - 2 * OuterVerticalPadding;
            float fScale = Math.Min((float)nMaxWidth / szPage.Width, (float)nMaxHeight / szPage.Height);
            Rectangle rectPage = new Rectangle(0, 0, (int)(szPage.Width * fScale), (int)(szPage.Height * fScale));
            rectPage.Offset(rectRow.X + (rectRow.Width - rectPage.Width) / 2, rectRow.Y + OuterVerticalPadding);
            g.FillRectangle(Brushes.White, rectPage);
            if (page.PageImage != null)
            {
                Rectangle rectImageBox = new Rectangle(new Point(0, 0), page.ImageSize);
                rectImageBox.Inflate(-InnerPadding, -InnerPadding);
                Rectangle rectImage = new MiniPageItemImage(page, rectImageBox, page.PageImage).GetItemBox();
                g.DrawImage(page.PageImage, rectPage.X + rectImage.X * fScale, rectPage.Y + rectImage.Y * fScale, rectImage.Width * fScale, rectImage.Height * fScale);
            }
            using (Pen penBorder = new Pen(BorderColor))
            {
                g.DrawRectangle(penBorder, rectPage);
            }
        }
    }
}
