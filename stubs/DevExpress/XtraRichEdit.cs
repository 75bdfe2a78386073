// Stand-in for DevExpress.XtraRichEdit, DevExpress.XtraRichEdit.API.Native and DevExpress.XtraRichEdit.Design
// (called members only): the rich-edit control is a RichTextBox with a Document adapter over its selection,
// and the design-time repository items are inert.
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraRichEdit.API.Native;

namespace DevExpress.XtraRichEdit
{
    /// <summary>
    /// A RichTextBox raising ContentChanged after text changes and UpdateUI after text and selection changes.
    /// While its Document selects or formats, none of these nor SelectionChanged is raised; one ContentChanged
    /// is posted after formatting instead. A selection change that comes with a text change follows ContentChanged.
    /// </summary>
    /// <remarks>
    /// Mono's RichTextBox looks runs up by a position that it clamps to the second-last character of the last
    /// line (Line.FindTag). When the last character of the text has a run of its own, it finds the run before:
    /// SelectionColor and SelectionFont report that run's format for the last character, and a character typed
    /// at the end joins that run while the last run slides onto the typed character. So the last character's
    /// format is read from its run, and after typing at the end the last two characters get the format the last
    /// one had.
    /// </remarks>
    public class RichEditControl : RichTextBox
    {
        private int m_nQuietDepth;
        private int m_iTextLength;
        private bool m_bSelectionChangePending;
        private int m_iLengthAfterTypingAtEnd = -1;
        private Color m_cEndColour;
        private Font m_fEndFont;

        public RichEditControl()
        {
            Document = new Document(this);
        }

        public event EventHandler ContentChanged;

        public event EventHandler UpdateUI;

        public Document Document { get; }

        /// <summary>Runs the action with SelectionChanged, UpdateUI and ContentChanged held back, keeping the selection.</summary>
        internal void RunQuietly(Action action)
        {
            int iStart = SelectionStart;
            int iLength = SelectionLength;
            m_nQuietDepth++;
            try
            {
                action();
                Select(iStart, iLength);
            }
            finally
            {
                m_nQuietDepth--;
            }
        }

        /// <summary>Posts one ContentChanged, so that it arrives after the formatting handler has returned.</summary>
        internal void PostContentChanged()
        {
            if (IsHandleCreated)
                BeginInvoke(new Action(() => ContentChanged?.Invoke(this, EventArgs.Empty)));
        }

        /// <summary>The colour and font of the run holding the character at iPosition, found by index.</summary>
        internal void FormatAt(int iPosition, out Color cColour, out Font fFont)
        {
            const BindingFlags c_bf = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            object oDocument = typeof(TextBoxBase).GetField("document", c_bf).GetValue(this);
            object[] aoArgs = { iPosition, null, null, null };
            oDocument.GetType().GetMethod("CharIndexToLineTag", c_bf).Invoke(oDocument, aoArgs);
            cColour = (Color)aoArgs[2].GetType().GetProperty("Color", c_bf).GetValue(aoArgs[2], null);
            fFont = (Font)aoArgs[2].GetType().GetProperty("Font", c_bf).GetValue(aoArgs[2], null);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (e.Handled || SelectionLength > 0 || SelectionStart < TextLength || TextLength == 0)
                return;
            m_iLengthAfterTypingAtEnd = TextLength + 1;
            FormatAt(TextLength - 1, out m_cEndColour, out m_fEndFont);
        }

        protected override void OnSelectionChanged(EventArgs e)
        {
            if (m_nQuietDepth > 0)
                return;
            if (TextLength != m_iTextLength)
            {
                m_bSelectionChangePending = true;
                return;
            }
            base.OnSelectionChanged(e);
            UpdateUI?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            m_iTextLength = TextLength;
            base.OnTextChanged(e);
            if (m_nQuietDepth > 0)
                return;
            if (TextLength == m_iLengthAfterTypingAtEnd && SelectionStart == TextLength)
                RunQuietly(() =>
                {
                    Select(TextLength - 2, 2);
                    SelectionColor = m_cEndColour;
                    SelectionFont = m_fEndFont;
                });
            m_iLengthAfterTypingAtEnd = -1;
            ContentChanged?.Invoke(this, EventArgs.Empty);
            UpdateUI?.Invoke(this, EventArgs.Empty);
            if (m_bSelectionChangePending)
            {
                m_bSelectionChangePending = false;
                OnSelectionChanged(e);
            }
        }
    }
}

namespace DevExpress.XtraRichEdit.API.Native
{
    public class DocumentPosition
    {
        private readonly int m_iPosition;

        internal DocumentPosition(int iPosition)
        {
            m_iPosition = iPosition;
        }

        public int ToInt()
        {
            return m_iPosition;
        }
    }

    public class DocumentRange
    {
        internal DocumentRange(int iStart, int iLength)
        {
            Start = new DocumentPosition(iStart);
            Length = iLength;
        }

        public DocumentPosition Start { get; }

        public int Length { get; }
    }

    /// <summary>Character formatting of a range; only the values set are applied by EndUpdateCharacters.</summary>
    public class CharacterProperties
    {
        private string m_sFontName;
        private Color? m_cForeColor;

        internal CharacterProperties(DocumentRange r, string sFontName, Color? cForeColor)
        {
            Range = r;
            m_sFontName = sFontName;
            m_cForeColor = cForeColor;
        }

        internal DocumentRange Range { get; }

        internal bool FontNameSet { get; private set; }

        internal bool ForeColorSet { get; private set; }

        public string FontName
        {
            get => m_sFontName;
            set { m_sFontName = value; FontNameSet = true; }
        }

        public Color? ForeColor
        {
            get => m_cForeColor;
            set { m_cForeColor = value; ForeColorSet = true; }
        }
    }

    /// <summary>The document of a RichEditControl: positions, ranges and character formatting over its text and selection.</summary>
    public class Document
    {
        private readonly RichEditControl m_recOwner;

        internal Document(RichEditControl recOwner)
        {
            m_recOwner = recOwner;
            DefaultCharacterProperties = new CharacterProperties(null, null, null);
        }

        /// <summary>Stored and otherwise unused.</summary>
        public CharacterProperties DefaultCharacterProperties { get; }

        public DocumentPosition CaretPosition => new DocumentPosition(m_recOwner.SelectionStart);

        public DocumentRange Selection => new DocumentRange(m_recOwner.SelectionStart, m_recOwner.SelectionLength);

        public DocumentPosition CreatePosition(int iPosition)
        {
            return new DocumentPosition(Clamp(iPosition));
        }

        public DocumentRange CreateRange(DocumentPosition start, int iLength)
        {
            int iStart = Clamp(start.ToInt());
            return new DocumentRange(iStart, Clamp(iStart + iLength) - iStart);
        }

        private int Clamp(int iPosition)
        {
            return Math.Max(0, Math.Min(iPosition, m_recOwner.TextLength));
        }

        /// <summary>Reads the font name (null over mixed fonts) and colour (null when none) of the range.</summary>
        public CharacterProperties BeginUpdateCharacters(DocumentRange r)
        {
            CharacterProperties cp = null;
            m_recOwner.RunQuietly(() =>
            {
                m_recOwner.Select(r.Start.ToInt(), r.Length);
                Color cColour = m_recOwner.SelectionColor;
                Font fFont = m_recOwner.SelectionFont;
                if (r.Length > 0 && r.Start.ToInt() + r.Length == m_recOwner.TextLength)
                {
                    // Mono may report the run before for the last character (see RichEditControl).
                    m_recOwner.FormatAt(m_recOwner.TextLength - 1, out Color cLast, out Font fLast);
                    cColour = r.Length == 1 || cColour == cLast ? cLast : Color.Empty;
                    fFont = r.Length == 1 || fFont?.Name == fLast.Name ? fLast : null;
                }
                cp = new CharacterProperties(r, fFont?.Name, cColour.IsEmpty ? (Color?)null : cColour);
            });
            return cp;
        }

        /// <summary>
        /// Applies the colour and font name set on the properties to their range, the font name run by run so
        /// that each run keeps its size and style.
        /// </summary>
        public void EndUpdateCharacters(CharacterProperties cp)
        {
            if (!(cp.ForeColorSet && cp.ForeColor.HasValue) && !(cp.FontNameSet && cp.FontName != null))
                return;

            m_recOwner.RunQuietly(() =>
            {
                int iStart = cp.Range.Start.ToInt();
                int iEnd = iStart + cp.Range.Length;
                if (cp.ForeColorSet && cp.ForeColor.HasValue)
                {
                    m_recOwner.Select(iStart, cp.Range.Length);
                    m_recOwner.SelectionColor = cp.ForeColor.Value;
                }
                if (cp.FontNameSet && cp.FontName != null)
                {
                    int i = iStart;
                    while (i < iEnd)
                    {
                        Font fRun = FontAt(i);
                        int j = i + 1;
                        while (j < iEnd && SameSizeAndStyle(FontAt(j), fRun))
                            j++;
                        m_recOwner.Select(i, j - i);
                        m_recOwner.SelectionFont = new Font(cp.FontName, fRun.Size, fRun.Style, fRun.Unit);
                        i = j;
                    }
                }
            });
            m_recOwner.PostContentChanged();
        }

        private Font FontAt(int iPosition)
        {
            m_recOwner.Select(iPosition, 1);
            return m_recOwner.SelectionFont ?? m_recOwner.Font;
        }

        private static bool SameSizeAndStyle(Font f1, Font f2)
        {
            return f1.Size == f2.Size && f1.Style == f2.Style && f1.Unit == f2.Unit;
        }
    }
}

namespace DevExpress.XtraRichEdit.Design
{
    using DevExpress.XtraEditors.Repository;

    /// <summary>Inert font size editor settings.</summary>
    public class RepositoryItemRichEditFontSizeEdit : RepositoryItem
    {
        public RichEditControl Control { get; set; }
    }

    /// <summary>Inert style editor settings.</summary>
    public class RepositoryItemRichEditStyleEdit : RepositoryItem
    {
        public RichEditControl Control { get; set; }
    }
}
