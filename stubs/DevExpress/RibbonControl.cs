// Stand-in for DevExpress.XtraBars.Ribbon's ribbon, pages, groups and application menu (called members only),
// realised as a WinForms MenuStrip (the application menu) above one ToolStrip per page.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars.Ribbon
{
    public enum RibbonQuickAccessToolbarLocation { Default, Hidden }

    /// <summary>
    /// The ribbon, docked at the top of its form. EndInit builds it: the application button is the first entry of a
    /// MenuStrip and lists the application menu's links; each page is a ToolStrip of its captioned groups.
    /// </summary>
    public class RibbonControl : Panel, ISupportInitialize
    {
        private readonly MenuStrip m_msMenu = new MenuStrip { Dock = DockStyle.Top };
        private readonly ToolStripMenuItem m_tsmiApplication = new ToolStripMenuItem();
        private ApplicationMenu m_amApplicationMenu;
        private string m_sApplicationDocumentCaption;
        private bool m_bBuilt;

        public RibbonControl()
        {
            Dock = DockStyle.Top;
            m_msMenu.Items.Add(m_tsmiApplication);
            Items.Changed += (sender, e) =>
            {
                foreach (BarItem bi in Items)
                    bi.Ribbon = this;
            };
        }

        public string ApplicationButtonAccessibleDescription { get; set; }

        public string ApplicationButtonAccessibleName { get; set; }

        public string ApplicationButtonText { get; set; }

        public string ApplicationCaption { get; set; }

        public Bitmap ApplicationIcon { get; set; }

        public ApplicationMenu ApplicationButtonDropDownControl
        {
            get => m_amApplicationMenu;
            set
            {
                if (m_amApplicationMenu != null)
                    m_amApplicationMenu.ItemLinks.Changed -= FillApplicationMenu;
                m_amApplicationMenu = value;
                if (value != null)
                    value.ItemLinks.Changed += FillApplicationMenu;
                FillApplicationMenu(this, EventArgs.Empty);
            }
        }

        /// <summary>The document's name; setting it makes the form's title "caption - ApplicationCaption".</summary>
        public string ApplicationDocumentCaption
        {
            get => m_sApplicationDocumentCaption;
            set
            {
                m_sApplicationDocumentCaption = value;
                Form f = FindForm();
                if (f != null)
                    f.Text = value + " - " + ApplicationCaption;
            }
        }

        public BarAndDockingController Controller { get; set; }

        public BarItem ExpandCollapseItem { get; } = new BarButtonItem();

        public ImageCollection Images { get; set; }

        public ImageCollection LargeImages { get; set; }

        public BarCollection<BarItem> Items { get; } = new BarCollection<BarItem>();

        public int MaxItemId { get; set; }

        public BarCollection<RibbonPage> Pages { get; } = new BarCollection<RibbonPage>();

        public BarCollection<RepositoryItem> RepositoryItems { get; } = new BarCollection<RepositoryItem>();

        public RibbonStatusBar StatusBar { get; set; }

        public RibbonQuickAccessToolbarLocation ToolbarLocation { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            // Without a button text the accessible name is shown, so that the menu can be found beside a blank icon.
            m_tsmiApplication.Text = ApplicationButtonText ?? ApplicationButtonAccessibleName;
            m_tsmiApplication.Image = ApplicationIcon;
            m_tsmiApplication.AccessibleName = ApplicationButtonAccessibleName;
            m_tsmiApplication.AccessibleDescription = ApplicationButtonAccessibleDescription;
            m_bBuilt = true;
            FillApplicationMenu(this, EventArgs.Empty);

            // Controls docked at the top stack upwards from the last one added.
            SuspendLayout();
            for (int i = Pages.Count - 1; i >= 0; i--)
                Controls.Add(CreatePageStrip(Pages[i]));
            Controls.Add(m_msMenu);
            ResumeLayout();
        }

        /// <summary>Once built, the ribbon is as high as its menu and page strips, which wrap their entries to its width.</summary>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            if (!m_bBuilt)
                return;
            int iHeight = 0;
            foreach (Control c in Controls)
                iHeight += c.Height;
            Height = iHeight;
        }

        private void FillApplicationMenu(object sender, EventArgs e)
        {
            if (m_bBuilt)
                BarItem.FillEntries(m_tsmiApplication.DropDownItems, m_amApplicationMenu?.ItemLinks ?? new BarItemLinkCollection(), true);
        }

        private static ToolStrip CreatePageStrip(RibbonPage rp)
        {
            ToolStrip tsPage = new ToolStrip { Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden, LayoutStyle = ToolStripLayoutStyle.Flow, Text = rp.Text };
            foreach (RibbonPageGroup rpg in rp.Groups)
            {
                if (tsPage.Items.Count > 0)
                    tsPage.Items.Add(new ToolStripSeparator());
                tsPage.Items.Add(new ToolStripLabel(rpg.Text) { ForeColor = SystemColors.GrayText });
                foreach (BarItem bi in rpg.ItemLinks)
                    tsPage.Items.Add(bi.CreateEntry(false));
            }
            return tsPage;
        }
    }

    public class RibbonPage : Component
    {
        public BarCollection<RibbonPageGroup> Groups { get; } = new BarCollection<RibbonPageGroup>();

        public string Name { get; set; }

        public string Text { get; set; }
    }

    public class RibbonPageGroup : Component
    {
        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();

        public string Name { get; set; }

        public string Text { get; set; }

        public bool ShowCaptionButton { get; set; } = true;
    }

    /// <summary>The links of the application button's menu; the ribbon shows them.</summary>
    public class ApplicationMenu : Component, ISupportInitialize
    {
        public ApplicationMenu()
        {
        }

        public ApplicationMenu(IContainer container)
        {
            container?.Add(this);
        }

        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();

        public string Name { get; set; }

        public RibbonControl Ribbon { get; set; }

        public bool ShowRightPane { get; set; }

        public int RightPaneWidth { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
