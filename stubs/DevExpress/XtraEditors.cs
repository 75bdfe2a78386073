// Stand-in for DevExpress.XtraEditors (called members only): forms, user controls and editors realised
// with the System.Windows.Forms controls they derive from.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors
{
    public class XtraForm : Form
    {
        /// <summary>
        /// Setting a skin on it does not restyle the form in this stub, unlike DevExpress, where
        /// the named skin paints the form.
        /// </summary>
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
    }

    public class XtraUserControl : UserControl
    {
        public XtraUserControl()
        {
            Appearance.Changed += (sender, e) => Appearance.ApplyTo(this);
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();

        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
    }

    /// <summary>A list box whose appearance is stored for the owner-drawn items of derived classes.</summary>
    public class ListBoxControl : ListBox, ISupportInitialize
    {
        public AppearanceObject Appearance { get; } = new AppearanceObject();

        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    /// <summary>Holds a look and feel for the editors that name it; stored and ignored.</summary>
    public class StyleController : Component, ISupportInitialize
    {
        public StyleController(IContainer container)
        {
            container?.Add(this);
        }

        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public static class XtraMessageBox
    {
        /// <summary>
        /// lookAndFeel is ignored: the plain system message box is shown unskinned, while
        /// DevExpress draws it in the given skin.
        /// </summary>
        public static DialogResult Show(UserLookAndFeel lookAndFeel, string sText, string sCaption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(sText, sCaption, buttons, icon);
        }

        public static DialogResult Show(UserLookAndFeel lookAndFeel, string sText, string sCaption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            return MessageBox.Show(sText, sCaption, buttons, icon, defaultButton);
        }
    }

    public class SimpleButton : Button
    {
        private object m_oImageList;
        private int m_iImageIndex = -1;

        public SimpleButton()
        {
            Appearance.Changed += (sender, e) => Appearance.ApplyTo(this);
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();

        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();

        /// <summary>An ImageCollection that ImageIndex picks the button's image from.</summary>
        public new object ImageList
        {
            get => m_oImageList;
            set { m_oImageList = value; UpdateImage(); }
        }

        public new int ImageIndex
        {
            get => m_iImageIndex;
            set { m_iImageIndex = value; UpdateImage(); }
        }

        private void UpdateImage()
        {
            Image = (m_oImageList as ImageCollection)?.Images[m_iImageIndex];
        }
    }

    public class PanelControl : Panel, ISupportInitialize
    {
        private BorderStyles m_bsBorderStyle = BorderStyles.NoBorder;

        public new BorderStyles BorderStyle
        {
            get => m_bsBorderStyle;
            set { m_bsBorderStyle = value; base.BorderStyle = ToBorderStyle(value); }
        }

        internal static BorderStyle ToBorderStyle(BorderStyles bs)
        {
            // Only Simple draws a border in this stub; every other value gives none, while
            // DevExpress draws styles such as Style3D or Flat.
            return bs == BorderStyles.Simple ? System.Windows.Forms.BorderStyle.FixedSingle : System.Windows.Forms.BorderStyle.None;
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    /// <summary>The settings of an editor: appearance, look and feel and border, forwarded to the editor at once.</summary>
    public class EditorProperties : ISupportInitialize
    {
        private readonly Action<BorderStyle> m_aSetBorderStyle;
        private BorderStyles m_bsBorderStyle = BorderStyles.NoBorder;

        internal EditorProperties(Control cOwner, Action<BorderStyle> aSetBorderStyle)
        {
            m_aSetBorderStyle = aSetBorderStyle;
            Appearance.Changed += (sender, e) => Appearance.ApplyTo(cOwner);
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();

        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();

        public BorderStyles BorderStyle
        {
            get => m_bsBorderStyle;
            set { m_bsBorderStyle = value; m_aSetBorderStyle?.Invoke(PanelControl.ToBorderStyle(value)); }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class TextEditProperties : EditorProperties
    {
        private readonly TextEdit m_teOwner;
        private bool m_bAutoHeight = true;

        internal TextEditProperties(TextEdit teOwner) : base(teOwner, bs => teOwner.BorderStyle = bs)
        {
            m_teOwner = teOwner;
            AppearanceDisabled.Changed += (sender, e) => teOwner.UpdateDisabledLook();
        }

        public AppearanceObject AppearanceDisabled { get; } = new AppearanceObject();

        /// <summary>Off lets the editor take any height (a multiline text box).</summary>
        public bool AutoHeight
        {
            get => m_bAutoHeight;
            set { m_bAutoHeight = value; m_teOwner.Multiline = !value; }
        }
    }

    /// <summary>A text box; disabled with a disabled ForeColor, it stays readable as a read-only box.</summary>
    public class TextEdit : TextBox
    {
        private bool m_bDisabledLook;

        public TextEdit()
        {
            Properties = new TextEditProperties(this);
        }

        public TextEditProperties Properties { get; }

        public object EditValue
        {
            get => Text;
            set => Text = value?.ToString() ?? "";
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            UpdateDisabledLook();
        }

        internal void UpdateDisabledLook()
        {
            // Unlike DevExpress, which keeps the editor disabled and paints it with
            // AppearanceDisabled, this stub turns it back on as a read-only box outside the tab
            // order, so the ForeColor shows; Enabled then reads true again.
            if (!Enabled && Properties.AppearanceDisabled.Options.UseForeColor)
            {
                m_bDisabledLook = true;
                ReadOnly = true;
                TabStop = false;
                Enabled = true;
            }
            if (m_bDisabledLook)
                Properties.AppearanceDisabled.ApplyTo(this);
        }
    }

    public class PictureEditProperties : EditorProperties
    {
        private readonly PictureEdit m_peOwner;
        private PictureSizeMode m_psmSizeMode;

        internal PictureEditProperties(PictureEdit peOwner) : base(peOwner, bs => peOwner.BorderStyle = bs)
        {
            m_peOwner = peOwner;
        }

        /// <summary>
        /// NullText and ShowMenu are stored only: no text is drawn for an empty picture and no menu
        /// is offered, unlike DevExpress.
        /// </summary>
        public string NullText { get; set; }

        public bool ShowMenu { get; set; }

        public PictureSizeMode SizeMode
        {
            get => m_psmSizeMode;
            // Every value gives Zoom in this stub; DevExpress applies the chosen mode, such as
            // Clip or Stretch.
            set { m_psmSizeMode = value; m_peOwner.SizeMode = PictureBoxSizeMode.Zoom; }
        }
    }

    /// <summary>A picture box, unscaled and borderless until its Properties say otherwise.</summary>
    public class PictureEdit : PictureBox
    {
        public PictureEdit()
        {
            Properties = new PictureEditProperties(this);
        }

        public PictureEditProperties Properties { get; }

        public object EditValue
        {
            get => Image;
            set => Image = (Image)value;
        }

        /// <summary>
        /// MenuManager, ShowToolTips and StyleController are stored only and change nothing here.
        /// </summary>
        public object MenuManager { get; set; }

        public bool ShowToolTips { get; set; }

        public StyleController StyleController { get; set; }
    }

    public class SplitGroupPanel : PanelControl
    {
        private readonly SplitContainerControl m_sccOwner;

        internal SplitGroupPanel(SplitContainerControl sccOwner)
        {
            m_sccOwner = sccOwner;
            Dock = DockStyle.Fill;
        }

        public int MinSize
        {
            get => this == m_sccOwner.Panel1 ? m_sccOwner.Panel1MinSize : m_sccOwner.Panel2MinSize;
            set
            {
                if (this == m_sccOwner.Panel1)
                    m_sccOwner.Panel1MinSize = value;
                else
                    m_sccOwner.Panel2MinSize = value;
            }
        }
    }

    /// <summary>A split container whose sides each hold a panel docked to fill them.</summary>
    public class SplitContainerControl : SplitContainer
    {
        private int m_iPendingSplitterPosition = -1;

        public SplitContainerControl()
        {
            Panel1 = new SplitGroupPanel(this);
            Panel2 = new SplitGroupPanel(this);
            base.Panel1.Controls.Add(Panel1);
            base.Panel2.Controls.Add(Panel2);
        }

        public new SplitGroupPanel Panel1 { get; }

        public new SplitGroupPanel Panel2 { get; }

        /// <summary>The width of the first side; applied as soon as the control is wide enough.</summary>
        public int SplitterPosition
        {
            get => m_iPendingSplitterPosition >= 0 ? m_iPendingSplitterPosition : SplitterDistance;
            set
            {
                m_iPendingSplitterPosition = value;
                ApplySplitterPosition();
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            ApplySplitterPosition();
        }

        private void ApplySplitterPosition()
        {
            if (m_iPendingSplitterPosition >= 0 && m_iPendingSplitterPosition + SplitterWidth + Panel2MinSize <= Width)
            {
                SplitterDistance = m_iPendingSplitterPosition;
                m_iPendingSplitterPosition = -1;
            }
        }
    }

    public class SpinEditProperties : EditorProperties
    {
        private readonly SpinEdit m_seOwner;

        /// <summary>
        /// No border setter is passed, so BorderStyle changes are dropped in this stub.
        /// </summary>
        internal SpinEditProperties(SpinEdit seOwner) : base(seOwner, null)
        {
            m_seOwner = seOwner;
        }

        /// <summary>
        /// Stored only; no editor buttons are shown in this stub, unlike DevExpress.
        /// </summary>
        public System.Collections.Generic.List<EditorButton> Buttons { get; } = new System.Collections.Generic.List<EditorButton>();

        public decimal MaxValue
        {
            get => m_seOwner.Maximum;
            set => m_seOwner.Maximum = value;
        }
    }

    public class SpinEdit : NumericUpDown
    {
        public SpinEdit()
        {
            Properties = new SpinEditProperties(this);
        }

        public SpinEditProperties Properties { get; }

        public object EditValue
        {
            get => Value;
            set => Value = Convert.ToDecimal(value);
        }

        public StyleController StyleController { get; set; }
    }

    public class TrackBarProperties : EditorProperties
    {
        private readonly TrackBarControl m_tbcOwner;

        /// <summary>
        /// Here too no border setter is passed, so BorderStyle changes are dropped.
        /// </summary>
        internal TrackBarProperties(TrackBarControl tbcOwner) : base(tbcOwner, null)
        {
            m_tbcOwner = tbcOwner;
        }

        public int LargeChange
        {
            get => m_tbcOwner.LargeChange;
            set => m_tbcOwner.LargeChange = value;
        }

        public int Maximum
        {
            get => m_tbcOwner.Maximum;
            set => m_tbcOwner.Maximum = value;
        }

        public Orientation Orientation
        {
            get => m_tbcOwner.Orientation;
            set => m_tbcOwner.Orientation = value;
        }

        public int TickFrequency
        {
            get => m_tbcOwner.TickFrequency;
            set => m_tbcOwner.TickFrequency = value;
        }

        public TickStyle TickStyle
        {
            get => m_tbcOwner.TickStyle;
            set => m_tbcOwner.TickStyle = value;
        }
    }

    public class TrackBarControl : TrackBar
    {
        public TrackBarControl()
        {
            Properties = new TrackBarProperties(this);
        }

        public TrackBarProperties Properties { get; }

        /// <summary>The slider's value; null leaves it as it is.</summary>
        public object EditValue
        {
            get => Value;
            set
            {
                if (value != null)
                    Value = Convert.ToInt32(value);
            }
        }

        public StyleController StyleController { get; set; }
    }
}

namespace DevExpress.XtraEditors.DXErrorProvider
{
    public class DXErrorProvider : ErrorProvider
    {
        public void ClearErrors()
        {
            Clear();
        }
    }
}
