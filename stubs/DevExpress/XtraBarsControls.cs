// Stand-in for DevExpress.XtraBars controllers, popup containers and gallery bar items (called members only),
// realised with WinForms ToolStripDropDown and ToolStripControlHost.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraBars
{
    public class BarControllerPropertiesBar
    {
        public bool AllowLinkLighting { get; set; } = true;
    }

    /// <summary>Look and feel settings of the bars; stored and ignored.</summary>
    public class BarAndDockingController : Component, ISupportInitialize
    {
        public BarAndDockingController()
        {
        }

        public BarAndDockingController(IContainer container)
        {
            container?.Add(this);
        }

        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();

        public BarControllerPropertiesBar PropertiesBar { get; } = new BarControllerPropertiesBar();

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    /// <summary>
    /// A panel shown as a popup: ShowPopup moves it into a ToolStripDropDown, where it stays hosted; clicks inside
    /// keep it open, HidePopup or a click outside closes it. The container given disposes it, and it the drop-down.
    /// </summary>
    public class PopupControlContainer : Panel, ISupportInitialize
    {
        private BorderStyles m_bsBorderStyle = BorderStyles.NoBorder;
        private ToolStripDropDown m_tsddPopup;

        public PopupControlContainer()
        {
        }

        public PopupControlContainer(IContainer container)
        {
            container?.Add(this);
        }

        public event EventHandler Popup;

        public new BorderStyles BorderStyle
        {
            get => m_bsBorderStyle;
            set { m_bsBorderStyle = value; base.BorderStyle = PanelControl.ToBorderStyle(value); }
        }

        public RibbonControl Ribbon { get; set; }

        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();

        public void ShowPopup(Point screenLocation)
        {
            Popup?.Invoke(this, EventArgs.Empty);
            if (m_tsddPopup == null)
            {
                Visible = true;
                Location = Point.Empty;
                m_tsddPopup = new PopupDropDown { Padding = Padding.Empty };
                m_tsddPopup.Items.Add(new ToolStripControlHost(this) { Margin = Padding.Empty, Padding = Padding.Empty, AutoSize = false, Size = Size });
            }
            m_tsddPopup.Show(screenLocation);
        }

        public void HidePopup()
        {
            m_tsddPopup?.Close();
        }

        /// <summary>Disposes the drop-down once shown too, which the panel is then hosted in.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && m_tsddPopup != null)
            {
                ToolStripDropDown tsddPopup = m_tsddPopup;
                m_tsddPopup = null;
                tsddPopup.Dispose();
            }
            base.Dispose(disposing);
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    /// <summary>
    /// A drop-down that gives the keyboard back when it closes. Mono's drop-downs take the keyboard when shown and
    /// give it back on closing only when they belong to a tool strip item, so typing would go on into the closed one.
    /// </summary>
    internal class PopupDropDown : ToolStripDropDown
    {
        protected override void OnClosed(ToolStripDropDownClosedEventArgs e)
        {
            base.OnClosed(e);
            typeof(ToolStripManager).GetMethod("SetActiveToolStrip", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { null, false });
        }
    }

    /// <summary>An in-ribbon gallery: its items as buttons, followed by a button that opens its drop-down.</summary>
    public class RibbonGalleryBarItem : BarItem
    {
        public RibbonGalleryBarItem()
        {
            Gallery = new InRibbonGallery(this);
        }

        public InRibbonGallery Gallery { get; }

        public GalleryDropDown GalleryDropDown { get; set; }

        /// <summary>Defers the rebuilding of this item's gallery until EndUpdate.</summary>
        public override void BeginUpdate()
        {
            Gallery.BeginUpdate();
        }

        public override void EndUpdate()
        {
            Gallery.EndUpdate();
        }

        internal override ToolStripItem CreateEntry(bool bInMenu)
        {
            return AddEntry(Gallery.CreateHost());
        }

        internal override void UpdateEntry(ToolStripItem tsi)
        {
            tsi.Enabled = Enabled;
        }
    }
}
