// Stand-in for DevExpress.XtraBars bar items (called members only), realised with WinForms ToolStrip items:
// each link of an item becomes a ToolStripItem that is kept in step with the item's caption, image and state.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars.Ribbon;

namespace DevExpress.XtraBars
{
    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem biItem)
        {
            Item = biItem;
        }

        public BarItem Item { get; }
    }

    public enum MenuDrawMode { Default, LargeImagesText }

    public enum BarItemEventFireMode { Default, Postpone }

    public class BarShortcut
    {
        public BarShortcut(Keys kKey)
        {
            Key = kKey;
        }

        public Keys Key { get; }

        /// <summary>The text shown beside a menu entry, e.g. "Ctrl+N".</summary>
        public override string ToString()
        {
            return new KeysConverter().ConvertToString(Key);
        }
    }

    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem biItem)
        {
            Item = biItem;
        }

        public BarItem Item { get; }
    }

    /// <summary>Adds the items of the persisted links to the owner's links.</summary>
    public class LinkPersistInfoCollection
    {
        private readonly BarItemLinkCollection m_bilcLinks;

        internal LinkPersistInfoCollection(BarItemLinkCollection bilcLinks)
        {
            m_bilcLinks = bilcLinks;
        }

        public void AddRange(LinkPersistInfo[] alpiInfos)
        {
            foreach (LinkPersistInfo lpi in alpiInfos)
                m_bilcLinks.Add(lpi.Item);
        }
    }

    /// <summary>A collection that tells its owner of every change.</summary>
    public class BarCollection<T> : Collection<T>
    {
        internal event EventHandler Changed;

        public void AddRange(T[] aItems)
        {
            foreach (T item in aItems)
                Add(item);
        }

        protected override void InsertItem(int iIndex, T item)
        {
            base.InsertItem(iIndex, item);
            OnChanged();
        }

        protected override void RemoveItem(int iIndex)
        {
            base.RemoveItem(iIndex);
            OnChanged();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            OnChanged();
        }

        private void OnChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class BarItemLinkCollection : BarCollection<BarItem>
    {
    }

    /// <summary>
    /// A command of the ribbon, menus or status bar. It is shown once per link, as a ToolStripMenuItem in a menu
    /// and as a ToolStripButton elsewhere; a click on a shown entry raises ItemClick. Caption and Enabled changes
    /// reach every entry; the other settings are read when the entries are made.
    /// </summary>
    public abstract class BarItem : Component
    {
        private readonly List<ToolStripItem> m_lstEntries = new List<ToolStripItem>();
        private string m_sCaption;
        private bool m_bEnabled = true;

        public event ItemClickEventHandler ItemClick;

        public string Caption
        {
            get => m_sCaption;
            set { m_sCaption = value; UpdateEntries(); }
        }

        public string Description { get; set; }

        public virtual bool Enabled
        {
            get => m_bEnabled;
            set
            {
                if (m_bEnabled == value)
                    return;
                m_bEnabled = value;
                UpdateEntries();
                OnEnabledChanged();
            }
        }

        public Image Glyph { get; set; }

        public Image LargeGlyph { get; set; }

        public int ImageIndex { get; set; } = -1;

        public int LargeImageIndex { get; set; } = -1;

        public int Id { get; set; }

        public string Name { get; set; }

        public BarShortcut ItemShortcut { get; set; }

        public SuperToolTip SuperTip { get; set; }

        public BarItemEventFireMode ItemClickFireMode { get; set; }

        public object Tag { get; set; }

        /// <summary>The ribbon whose Items hold this item; its image collections serve ImageIndex and LargeImageIndex.</summary>
        internal RibbonControl Ribbon { get; set; }

        /// <summary>True while the item has an entry in a built menu, toolbar or status bar.</summary>
        internal bool IsShown => m_lstEntries.Count > 0;

        public virtual void BeginUpdate()
        {
        }

        public virtual void EndUpdate()
        {
        }

        protected virtual void OnEnabledChanged()
        {
        }

        internal void PerformClick()
        {
            ItemClick?.Invoke(this, new ItemClickEventArgs(this));
        }

        /// <summary>Creates the entry for one link: a menu item in a menu, a button in a toolbar or status bar.</summary>
        internal virtual ToolStripItem CreateEntry(bool bInMenu)
        {
            ToolStripItem tsi;
            if (bInMenu)
            {
                tsi = new ToolStripMenuItem();
            }
            else
            {
                tsi = new ToolStripButton { TextImageRelation = TextImageRelation.ImageAboveText, ImageScaling = ToolStripItemImageScaling.None };
            }
            tsi.Click += (sender, e) => PerformClick();
            return AddEntry(tsi);
        }

        /// <summary>Keeps the entry in step with this item until the entry is disposed.</summary>
        internal ToolStripItem AddEntry(ToolStripItem tsi)
        {
            m_lstEntries.Add(tsi);
            tsi.Disposed += (sender, e) => m_lstEntries.Remove(tsi);
            UpdateEntry(tsi);
            return tsi;
        }

        internal virtual void UpdateEntry(ToolStripItem tsi)
        {
            tsi.Text = m_sCaption;
            tsi.Enabled = m_bEnabled;
            tsi.ToolTipText = SuperTip?.ToString();
            if (tsi is ToolStripMenuItem tsmi)
            {
                tsi.Image = Glyph ?? Ribbon?.Images?.Images[ImageIndex];
                tsmi.ShortcutKeyDisplayString = ItemShortcut?.ToString();
            }
            else
            {
                tsi.Image = LargeGlyph ?? Glyph ?? Ribbon?.LargeImages?.Images[LargeImageIndex] ?? Ribbon?.Images?.Images[ImageIndex];
            }
        }

        private void UpdateEntries()
        {
            foreach (ToolStripItem tsi in m_lstEntries)
                UpdateEntry(tsi);
        }

        /// <summary>Replaces the entries of a menu or toolbar by those of the given links.</summary>
        internal static void FillEntries(ToolStripItemCollection tsicEntries, IEnumerable<BarItem> links, bool bInMenu)
        {
            ClearEntries(tsicEntries);
            foreach (BarItem bi in links)
                tsicEntries.Add(bi.CreateEntry(bInMenu));
        }

        /// <summary>Removes and disposes the entries, sub-menus included, so that their items forget them.</summary>
        internal static void ClearEntries(ToolStripItemCollection tsicEntries)
        {
            while (tsicEntries.Count > 0)
            {
                ToolStripItem tsi = tsicEntries[tsicEntries.Count - 1];
                if (tsi is ToolStripMenuItem tsmi)
                    ClearEntries(tsmi.DropDownItems);
                tsicEntries.Remove(tsi);
                tsi.Dispose();
            }
        }
    }

    public class BarButtonItem : BarItem
    {
    }

    /// <summary>
    /// A menu entry with sub-entries: its own command first (so that the item's ItemClick can still be raised),
    /// then its links. Link changes rebuild every shown sub-menu.
    /// </summary>
    public class BarSubItem : BarItem
    {
        private readonly List<ToolStripMenuItem> m_lstMenus = new List<ToolStripMenuItem>();

        public BarSubItem()
        {
            LinksPersistInfo = new LinkPersistInfoCollection(ItemLinks);
            ItemLinks.Changed += (sender, e) =>
            {
                foreach (ToolStripMenuItem tsmi in m_lstMenus)
                    FillMenu(tsmi);
            };
        }

        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();

        public LinkPersistInfoCollection LinksPersistInfo { get; }

        public MenuDrawMode MenuDrawMode { get; set; }

        internal override ToolStripItem CreateEntry(bool bInMenu)
        {
            ToolStripMenuItem tsmi = new ToolStripMenuItem();
            tsmi.Click += (sender, e) =>
            {
                if (!tsmi.HasDropDownItems)
                    PerformClick();
            };
            m_lstMenus.Add(tsmi);
            tsmi.Disposed += (sender, e) => m_lstMenus.Remove(tsmi);
            FillMenu(tsmi);
            return AddEntry(tsmi);
        }

        private void FillMenu(ToolStripMenuItem tsmi)
        {
            ClearEntries(tsmi.DropDownItems);
            if (ItemLinks.Count == 0)
                return;
            tsmi.DropDownItems.Add(base.CreateEntry(true));
            tsmi.DropDownItems.Add(new ToolStripSeparator());
            foreach (BarItem bi in ItemLinks)
                tsmi.DropDownItems.Add(bi.CreateEntry(true));
        }
    }

    /// <summary>A text in the status bar.</summary>
    public class BarStaticItem : BarItem
    {
        public StringAlignment TextAlignment { get; set; }

        internal override ToolStripItem CreateEntry(bool bInMenu)
        {
            return AddEntry(new ToolStripStatusLabel());
        }
    }
}
