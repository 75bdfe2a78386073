// Stand-in for DevExpress.XtraRichEdit (called members only): the rich-edit control as a RichTextBox
// with a Document adapter, and the inert repository items of DevExpress.XtraRichEdit.Design.
using System;
using System.Windows.Forms;

namespace DevExpress.XtraRichEdit
{
    public class RichEditControl : RichTextBox
    {
        public event EventHandler ContentChanged;

        public event EventHandler UpdateUI;
    }
}
