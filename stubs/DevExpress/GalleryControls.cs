// Stand-in for DevExpress.XtraBars.Ribbon galleries (called members only): the in-ribbon gallery is realised as
// a scrolling panel of WinForms check buttons, the gallery drop-down as an owner-drawn ListBox in a ToolStripDropDown.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraBars.Ribbon
{
    /// <summary>
    /// Groups of items with single-check support. Item changes rebuild the shown items, unless the gallery is
    /// between BeginUpdate and EndUpdate; SetItemCheck raises no ItemClick.
    /// </summary>
    public class BaseGallery
    {
        private int m_nLockCount;
        private bool m_bRebuildPending;

        public BaseGallery()
        {
            Groups.Changed += (sender, e) =>
            {
                foreach (GalleryItemGroup gig in Groups)
                {
                    gig.Items.Changed -= OnItemsChanged;
                    gig.Items.Changed += OnItemsChanged;
                }
                OnItemsChanged(sender, e);
            };
        }

        public event GalleryItemClickEventHandler ItemClick;

        /// <summary>Paints an item's image instead of its Image, at each rebuild.</summary>
        public event GalleryItemCustomDrawEventHandler CustomDrawItemImage;

        public GalleryAppearances Appearance { get; } = new GalleryAppearances();

        public int ColumnCount { get; set; } = 3;

        public int RowCount { get; set; } = 4;

        public bool DrawImageBackground { get; set; } = true;

        public BarCollection<GalleryItemGroup> Groups { get; } = new BarCollection<GalleryItemGroup>();

        public Size ImageSize { get; set; } = new Size(32, 32);

        public Locations ItemImageLocation { get; set; }

        public Gallery.ItemCheckMode ItemCheckMode { get; set; }

        public Gallery.GalleryScrollMode ScrollMode { get; set; }

        public bool ShowGroupCaption { get; set; } = true;

        public bool ShowItemText { get; set; }

        internal IEnumerable<GalleryItem> AllItems
        {
            get
            {
                foreach (GalleryItemGroup gig in Groups)
                    foreach (GalleryItem gi in gig.Items)
                        yield return gi;
            }
        }

        /// <summary>A copy, so that the caller may uncheck items while going through it.</summary>
        public List<GalleryItem> GetCheckedItems()
        {
            List<GalleryItem> lstChecked = new List<GalleryItem>();
            foreach (GalleryItem gi in AllItems)
                if (gi.Checked)
                    lstChecked.Add(gi);
            return lstChecked;
        }

        /// <summary>Checking an item in single-check mode unchecks the others; bRefresh shows the change at once.</summary>
        public void SetItemCheck(GalleryItem giItem, bool bChecked, bool bRefresh)
        {
            if (bChecked && ItemCheckMode == Gallery.ItemCheckMode.SingleCheck)
                foreach (GalleryItem gi in AllItems)
                    gi.Checked = false;
            giItem.Checked = bChecked;
            if (bRefresh)
                RefreshChecks();
        }

        internal void BeginUpdate()
        {
            m_nLockCount++;
        }

        internal void EndUpdate()
        {
            m_nLockCount--;
            if (m_nLockCount == 0 && m_bRebuildPending)
            {
                m_bRebuildPending = false;
                Rebuild();
            }
        }

        private void OnItemsChanged(object sender, EventArgs e)
        {
            if (m_nLockCount > 0)
                m_bRebuildPending = true;
            else
                Rebuild();
        }

        internal virtual void Rebuild()
        {
        }

        internal virtual void RefreshChecks()
        {
        }

        /// <summary>A user's click checks the item (unless checking is off), then raises ItemClick.</summary>
        internal void OnItemClicked(GalleryItem gi)
        {
            if (ItemCheckMode != Gallery.ItemCheckMode.None)
                SetItemCheck(gi, true, true);
            ItemClick?.Invoke(this, new GalleryItemClickEventArgs(gi));
        }

        /// <summary>The custom-drawn image if CustomDrawItemImage handles the item, else its Image at ImageSize.</summary>
        internal Image GetItemImage(GalleryItem gi)
        {
            if (CustomDrawItemImage != null)
            {
                Bitmap bmp = new Bitmap(ImageSize.Width, ImageSize.Height);
                GalleryItemCustomDrawEventArgs e;
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    e = new GalleryItemCustomDrawEventArgs(gi, new Rectangle(Point.Empty, ImageSize), new GraphicsCache(g));
                    CustomDrawItemImage(this, e);
                }
                if (e.Handled)
                    return bmp;
                bmp.Dispose();
            }
            if (gi.Image == null || gi.Image.Size == ImageSize)
                return gi.Image;
            return new Bitmap(gi.Image, ImageSize);
        }
    }

    /// <summary>
    /// The gallery of a RibbonGalleryBarItem: in a ribbon group, a scrolling panel of check buttons (plain buttons
    /// whose check the gallery sets), and a button that opens the item's GalleryDropDown below the gallery.
    /// </summary>
    public class InRibbonGallery : BaseGallery
    {
        private const int c_iHeight = 60;
        private readonly RibbonGalleryBarItem m_rgbiOwner;
        private readonly List<FlowLayoutPanel> m_lstPanels = new List<FlowLayoutPanel>();
        private readonly ToolTip m_ttHints = new ToolTip();

        internal InRibbonGallery(RibbonGalleryBarItem rgbiOwner)
        {
            m_rgbiOwner = rgbiOwner;
        }

        internal ToolStripControlHost CreateHost()
        {
            Size szCell = ImageSize + new Size(10, 10);
            FlowLayoutPanel flpItems = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true };
            Button btnDropDown = new GalleryDropDownButton { Dock = DockStyle.Right, Width = 18, Text = "\u25BE", FlatStyle = FlatStyle.Flat };
            Panel pnlHost = new FixedSizePanel();
            pnlHost.Size = new Size(ColumnCount * szCell.Width + SystemInformation.VerticalScrollBarWidth + btnDropDown.Width + 4,
                                    Math.Max(1, c_iHeight / szCell.Height) * szCell.Height);
            pnlHost.Controls.Add(flpItems);
            pnlHost.Controls.Add(btnDropDown);
            btnDropDown.Click += (sender, e) => m_rgbiOwner.GalleryDropDown?.ShowPopup(pnlHost.PointToScreen(new Point(0, pnlHost.Height)));
            m_lstPanels.Add(flpItems);
            flpItems.Disposed += (sender, e) => m_lstPanels.Remove(flpItems);
            FillPanel(flpItems);
            return new ToolStripControlHost(pnlHost) { AutoSize = false, Size = pnlHost.Size };
        }

        internal override void Rebuild()
        {
            foreach (FlowLayoutPanel flp in m_lstPanels)
                FillPanel(flp);
        }

        internal override void RefreshChecks()
        {
            foreach (FlowLayoutPanel flp in m_lstPanels)
                foreach (CheckBox chk in flp.Controls)
                    ShowCheck(chk);
        }

        /// <summary>A checked button is pressed and framed in the highlight colour around its image.</summary>
        private static void ShowCheck(CheckBox chk)
        {
            chk.Checked = ((GalleryItem)chk.Tag).Checked;
            chk.BackColor = chk.Checked ? SystemColors.Highlight : SystemColors.Control;
        }

        private void FillPanel(FlowLayoutPanel flp)
        {
            flp.SuspendLayout();
            while (flp.Controls.Count > 0)
            {
                Control c = flp.Controls[0];
                flp.Controls.Remove(c);
                c.Dispose();
            }
            foreach (GalleryItem gi in AllItems)
            {
                CheckBox chk = new GalleryButton
                {
                    Appearance = System.Windows.Forms.Appearance.Button,
                    AutoCheck = false,
                    Image = GetItemImage(gi),
                    Size = ImageSize + new Size(8, 8),
                    Margin = new Padding(1),
                    Tag = gi
                };
                if (chk.Image == null)
                    chk.Text = gi.Caption;
                ShowCheck(chk);
                chk.Click += (sender, e) => OnItemClicked(gi);
                m_ttHints.SetToolTip(chk, gi.Hint);
                flp.Controls.Add(chk);
            }
            flp.ResumeLayout();
        }
    }

    /// <summary>A gallery button that never takes the focus, so that typing goes on into the editor.</summary>
    internal class GalleryButton : CheckBox
    {
        public GalleryButton()
        {
            SetStyle(ControlStyles.Selectable, false);
        }
    }

    /// <summary>The button opening a gallery's drop-down, which never takes the focus either.</summary>
    internal class GalleryDropDownButton : Button
    {
        public GalleryDropDownButton()
        {
            SetStyle(ControlStyles.Selectable, false);
        }
    }

    /// <summary>
    /// A panel whose preferred size is its size and which the form's automatic scaling leaves alone, so that the
    /// toolbar hosting it lays it out at that size.
    /// </summary>
    internal class FixedSizePanel : Panel
    {
        public override Size GetPreferredSize(Size proposedSize)
        {
            return Size;
        }

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
        }
    }

    /// <summary>
    /// A drop-down list of its gallery's items (image and caption), scrolling when long. A click closes it and
    /// raises GalleryItemClick.
    /// </summary>
    public class GalleryDropDown : Component, ISupportInitialize
    {
        private ToolStripDropDown m_tsddPopup;
        private ListBox m_lbItems;

        public GalleryDropDown()
        {
        }

        public GalleryDropDown(IContainer container)
        {
            container?.Add(this);
        }

        public event GalleryItemClickEventHandler GalleryItemClick;

        public bool AllowRibbonQATMenu { get; set; } = true;

        public BaseGallery Gallery { get; } = new BaseGallery();

        public string Name { get; set; }

        public RibbonControl Ribbon { get; set; }

        public void BeginUpdate()
        {
            Gallery.BeginUpdate();
        }

        public void EndUpdate()
        {
            Gallery.EndUpdate();
        }

        public virtual void ShowPopup(Point screenLocation)
        {
            if (m_tsddPopup == null)
            {
                m_lbItems = new ListBox { DrawMode = DrawMode.OwnerDrawFixed, ItemHeight = Gallery.ImageSize.Height + 4, IntegralHeight = false };
                m_lbItems.Size = new Size(320, Gallery.RowCount * m_lbItems.ItemHeight);
                m_lbItems.DrawItem += DrawListItem;
                m_lbItems.MouseClick += (sender, e) =>
                {
                    int iIndex = m_lbItems.IndexFromPoint(e.Location);
                    if (iIndex < 0)
                        return;
                    m_tsddPopup.Close();
                    GalleryItemClick?.Invoke(this, new GalleryItemClickEventArgs((GalleryItem)m_lbItems.Items[iIndex]));
                };
                m_tsddPopup = new PopupDropDown { Padding = Padding.Empty };
                m_tsddPopup.Items.Add(new ToolStripControlHost(m_lbItems) { Margin = Padding.Empty, Padding = Padding.Empty, AutoSize = false, Size = m_lbItems.Size });
            }
            m_lbItems.BeginUpdate();
            m_lbItems.Items.Clear();
            foreach (GalleryItem gi in Gallery.AllItems)
                m_lbItems.Items.Add(gi);
            m_lbItems.EndUpdate();
            m_tsddPopup.Show(screenLocation);
        }

        private void DrawListItem(object sender, DrawItemEventArgs e)
        {
            if (e.Index < 0)
                return;
            e.DrawBackground();
            GalleryItem gi = (GalleryItem)m_lbItems.Items[e.Index];
            Rectangle rText = e.Bounds;
            if (gi.Image != null)
            {
                e.Graphics.DrawImage(gi.Image, new Rectangle(new Point(e.Bounds.X + 2, e.Bounds.Y + 2), Gallery.ImageSize));
                rText = Rectangle.FromLTRB(e.Bounds.X + Gallery.ImageSize.Width + 6, e.Bounds.Y, e.Bounds.Right, e.Bounds.Bottom);
            }
            if (Gallery.ShowItemText)
            {
                AppearanceObject aoCaption = Gallery.Appearance.ItemCaptionAppearance.Normal;
                Font fCaption = aoCaption.Options.UseFont && aoCaption.Font != null ? aoCaption.Font : e.Font;
                TextRenderer.DrawText(e.Graphics, gi.Caption, fCaption, rText, e.ForeColor, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
