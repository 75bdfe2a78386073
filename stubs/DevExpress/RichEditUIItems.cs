// Stand-in for DevExpress.XtraRichEdit.UI's command bar items (called members only): bar buttons that a
// RichEditBarController enables and runs on its RichEditControl (a RichTextBox).
using System;
using System.Drawing;
using DevExpress.XtraBars;

namespace DevExpress.XtraRichEdit.UI
{
    /// <summary>
    /// A bar button running a command on a rich-edit control. Unless an item says otherwise it is enabled while a
    /// control is attached, and its command does nothing.
    /// </summary>
    public class RichEditCommandItem : BarButtonItem
    {
        private static readonly float[] s_afFontSizes = { 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 36, 48, 72 };
        private readonly Func<RichEditControl, bool> m_fnIsEnabled;
        private readonly Action<RichEditControl> m_aExecute;

        public RichEditCommandItem()
        {
        }

        internal RichEditCommandItem(Func<RichEditControl, bool> fnIsEnabled, Action<RichEditControl> aExecute)
        {
            m_fnIsEnabled = fnIsEnabled;
            m_aExecute = aExecute;
        }

        protected internal virtual bool IsEnabledFor(RichEditControl control)
        {
            return control != null && (m_fnIsEnabled == null || m_fnIsEnabled(control));
        }

        protected internal virtual void Execute(RichEditControl control)
        {
            m_aExecute?.Invoke(control);
        }

        /// <summary>
        /// Changes the font of each run of equal fonts in the selection, or the typing font at the caret. No
        /// selection events are raised meanwhile; one ContentChanged follows.
        /// </summary>
        internal static void ChangeFonts(RichEditControl control, Func<Font, Font> fnChange)
        {
            if (control.SelectionLength == 0)
            {
                control.SelectionFont = fnChange(control.SelectionFont ?? control.Font);
                return;
            }
            control.RunQuietly(() =>
            {
                int iEnd = control.SelectionStart + control.SelectionLength;
                int iRun = control.SelectionStart;
                while (iRun < iEnd)
                {
                    control.Select(iRun, 1);
                    Font fRun = control.SelectionFont ?? control.Font;
                    int iRunEnd = iRun + 1;
                    while (iRunEnd < iEnd)
                    {
                        control.Select(iRunEnd, 1);
                        if (!fRun.Equals(control.SelectionFont))
                            break;
                        iRunEnd++;
                    }
                    control.Select(iRun, iRunEnd - iRun);
                    control.SelectionFont = fnChange(fRun);
                    iRun = iRunEnd;
                }
            });
            control.PostContentChanged();
        }

        internal static void ToggleStyle(RichEditControl control, FontStyle fs)
        {
            ChangeFonts(control, f => new Font(f, f.Style ^ fs));
        }

        /// <summary>Moves each font size one step along the usual list of sizes.</summary>
        internal static void StepSize(RichEditControl control, bool bUp)
        {
            ChangeFonts(control, f => new Font(f.FontFamily, NextSize(f.Size, bUp), f.Style, f.Unit));
        }

        private static float NextSize(float fSize, bool bUp)
        {
            if (bUp)
            {
                foreach (float f in s_afFontSizes)
                    if (f > fSize)
                        return f;
                return fSize + 10;
            }
            for (int i = s_afFontSizes.Length - 1; i >= 0; i--)
                if (s_afFontSizes[i] < fSize)
                    return s_afFontSizes[i];
            return Math.Max(1, fSize - 1);
        }
    }

    /// <summary>
    /// Does nothing when run in this stub; DevExpress starts a new, empty document.
    /// </summary>
    public class FileNewItem : RichEditCommandItem
    {
    }

    /// <summary>
    /// Does nothing when run in this stub; DevExpress shows an open-file dialog and loads the
    /// chosen file.
    /// </summary>
    public class FileOpenItem : RichEditCommandItem
    {
    }

    /// <summary>Enabled while the control holds unsaved changes.</summary>
    public class FileSaveItem : RichEditCommandItem
    {
        /// <summary>
        /// Only the enabled state is kept in this stub; running it saves nothing, while DevExpress
        /// saves the document.
        /// </summary>
        public FileSaveItem() : base(c => c.Modified, null)
        {
        }
    }

    public class FileSaveAsItem : RichEditCommandItem
    {
    }

    /// <summary>
    /// This and the other print items do nothing when run here; DevExpress prints or shows a print
    /// preview.
    /// </summary>
    public class PrintItem : RichEditCommandItem
    {
    }

    public class PrintPreviewItem : RichEditCommandItem
    {
    }

    public class QuickPrintItem : RichEditCommandItem
    {
    }

    public class UndoItem : RichEditCommandItem
    {
        public UndoItem() : base(c => c.CanUndo, c => c.Undo())
        {
        }
    }

    public class RedoItem : RichEditCommandItem
    {
        public RedoItem() : base(c => c.CanRedo, c => c.Redo())
        {
        }
    }

    public class CutItem : RichEditCommandItem
    {
        public CutItem() : base(c => c.SelectionLength > 0, c => c.Cut())
        {
        }
    }

    public class CopyItem : RichEditCommandItem
    {
        public CopyItem() : base(c => c.SelectionLength > 0, c => c.Copy())
        {
        }
    }

    public class PasteItem : RichEditCommandItem
    {
        public PasteItem() : base(null, c => c.Paste())
        {
        }
    }

    public class PasteSpecialItem : RichEditCommandItem
    {
        /// <summary>
        /// A plain paste in this stub; DevExpress first shows a Paste Special dialog for choosing
        /// the format.
        /// </summary>
        public PasteSpecialItem() : base(null, c => c.Paste())
        {
        }
    }

    public class ToggleFontBoldItem : RichEditCommandItem
    {
        public ToggleFontBoldItem() : base(null, c => ToggleStyle(c, FontStyle.Bold))
        {
        }
    }

    public class ToggleFontItalicItem : RichEditCommandItem
    {
        public ToggleFontItalicItem() : base(null, c => ToggleStyle(c, FontStyle.Italic))
        {
        }
    }

    public class ToggleFontUnderlineItem : RichEditCommandItem
    {
        public ToggleFontUnderlineItem() : base(null, c => ToggleStyle(c, FontStyle.Underline))
        {
        }
    }

    public class FontSizeIncreaseItem : RichEditCommandItem
    {
        public FontSizeIncreaseItem() : base(null, c => StepSize(c, true))
        {
        }
    }

    public class FontSizeDecreaseItem : RichEditCommandItem
    {
        public FontSizeDecreaseItem() : base(null, c => StepSize(c, false))
        {
        }
    }
}
