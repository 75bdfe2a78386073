// Stand-in for DevExpress.XtraBars.Ribbon's ribbon form and status bar (called members only), realised with a
// WinForms Form whose ProcessCmdKey runs the ribbon's shortcuts, and a StatusStrip.
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace DevExpress.XtraBars.Ribbon
{
    /// <summary>A form with a ribbon at the top and a status bar at the bottom.</summary>
    public class RibbonForm : XtraForm
    {
        private RibbonControl m_rcRibbon;
        private RibbonStatusBar m_rsbStatusBar;

        public RibbonControl Ribbon
        {
            get => m_rcRibbon;
            set
            {
                m_rcRibbon = value;
                if (value != null)
                    value.Dock = DockStyle.Top;
            }
        }

        public RibbonStatusBar StatusBar
        {
            get => m_rsbStatusBar;
            set
            {
                m_rsbStatusBar = value;
                if (value != null)
                    value.Dock = DockStyle.Bottom;
            }
        }

        /// <summary>A key raises ItemClick of the ribbon's enabled, shown item that has it as its shortcut.</summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (m_rcRibbon != null)
            {
                foreach (BarItem bi in m_rcRibbon.Items)
                {
                    if (bi.ItemShortcut != null && bi.ItemShortcut.Key == keyData && bi.Enabled && bi.IsShown)
                    {
                        bi.PerformClick();
                        return true;
                    }
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }

    /// <summary>The status bar: its links are shown as status labels or buttons, rebuilt on every link change.</summary>
    public class RibbonStatusBar : StatusStrip
    {
        public RibbonStatusBar()
        {
            Dock = DockStyle.Bottom;
            ItemLinks.Changed += (sender, e) => BarItem.FillEntries(Items, ItemLinks, false);
        }

        public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection();

        public RibbonControl Ribbon { get; set; }
    }
}
