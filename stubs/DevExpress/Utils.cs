// Stand-in for DevExpress.Utils (called members only): appearance, tooltips, image collections and a
// graphics cache, realised with System.Drawing.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum HorzAlignment { Near, Center }

    public enum VertAlignment { Center }

    public enum Locations { Left }

    /// <summary>Appearance settings; a value applies when its Use… flag is set. Tells its owner of every change.</summary>
    public class AppearanceObject
    {
        private Font m_fFont;
        private Color m_cBackColor = Color.Empty;
        private Color m_cForeColor = Color.Empty;

        public AppearanceObject()
        {
            Options = new AppearanceOptions(this);
            TextOptions = new AppearanceTextOptions();
        }

        public event EventHandler Changed;

        public AppearanceOptions Options { get; }

        public AppearanceTextOptions TextOptions { get; }

        public Font Font
        {
            get => m_fFont;
            set { m_fFont = value; OnChanged(); }
        }

        public Color BackColor
        {
            get => m_cBackColor;
            set { m_cBackColor = value; OnChanged(); }
        }

        public Color ForeColor
        {
            get => m_cForeColor;
            set { m_cForeColor = value; OnChanged(); }
        }

        /// <summary>Applies the values whose Use… flag is set to the control.</summary>
        internal void ApplyTo(Control c)
        {
            if (Options.UseFont && m_fFont != null)
                c.Font = m_fFont;
            if (Options.UseBackColor)
                c.BackColor = m_cBackColor;
            if (Options.UseForeColor)
                c.ForeColor = m_cForeColor;
        }

        internal void OnChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class AppearanceOptions
    {
        private readonly AppearanceObject m_aoOwner;
        private bool m_bUseFont, m_bUseBackColor, m_bUseForeColor, m_bUseTextOptions;

        internal AppearanceOptions(AppearanceObject aoOwner)
        {
            m_aoOwner = aoOwner;
        }

        public bool UseFont
        {
            get => m_bUseFont;
            set { m_bUseFont = value; m_aoOwner.OnChanged(); }
        }

        public bool UseBackColor
        {
            get => m_bUseBackColor;
            set { m_bUseBackColor = value; m_aoOwner.OnChanged(); }
        }

        public bool UseForeColor
        {
            get => m_bUseForeColor;
            set { m_bUseForeColor = value; m_aoOwner.OnChanged(); }
        }

        public bool UseTextOptions
        {
            get => m_bUseTextOptions;
            set { m_bUseTextOptions = value; m_aoOwner.OnChanged(); }
        }
    }

    /// <summary>Text alignment; stored and ignored.</summary>
    public class AppearanceTextOptions
    {
        public HorzAlignment HAlignment { get; set; }

        public VertAlignment VAlignment { get; set; }
    }

    /// <summary>Wraps the Graphics of a custom-draw event.</summary>
    public class GraphicsCache
    {
        public GraphicsCache(Graphics g)
        {
            Graphics = g;
        }

        public Graphics Graphics { get; }

        public void FillRectangle(Brush brush, Rectangle r)
        {
            Graphics.FillRectangle(brush, r);
        }

        public void DrawRectangle(Pen pen, Rectangle r)
        {
            Graphics.DrawRectangle(pen, r);
        }
    }

    public class ToolTipItem
    {
        public string Text { get; set; }

        /// <summary>
        /// Stored only; nothing here indents the text, unlike DevExpress.
        /// </summary>
        public int LeftIndent { get; set; }
    }

    public class ToolTipTitleItem : ToolTipItem
    {
    }

    /// <summary>A tooltip of title and text items; shown as their lines joined.</summary>
    public class SuperToolTip
    {
        public List<ToolTipItem> Items { get; } = new List<ToolTipItem>();

        public override string ToString()
        {
            List<string> lstLines = new List<string>();
            foreach (ToolTipItem tti in Items)
                lstLines.Add(tti.Text);
            return string.Join("\n", lstLines);
        }
    }

    /// <summary>The serialised images of an ImageCollection; its resources are left out, so never filled.</summary>
    public class ImageCollectionStreamer
    {
    }

    /// <summary>Images by index; an absent index gives null.</summary>
    public class ImageCollectionImages
    {
        private readonly List<Image> m_lstImages = new List<Image>();

        public Image this[int iIndex] => iIndex >= 0 && iIndex < m_lstImages.Count ? m_lstImages[iIndex] : null;

        public void Add(Image img)
        {
            m_lstImages.Add(img);
        }

        /// <summary>
        /// The key is dropped in this stub, so images have no names; DevExpress keeps the key with
        /// the image at that index.
        /// </summary>
        public void SetKeyName(int iIndex, string sKey)
        {
        }
    }

    public class ImageCollection : Component, ISupportInitialize
    {
        public ImageCollection(IContainer container)
        {
            container?.Add(this);
        }

        public ImageCollectionImages Images { get; } = new ImageCollectionImages();

        public Size ImageSize { get; set; } = new Size(16, 16);

        public ImageCollectionStreamer ImageStream { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
