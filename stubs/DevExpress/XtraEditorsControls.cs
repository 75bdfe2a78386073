// Stand-in for DevExpress.XtraEditors.Controls and DevExpress.XtraEditors.Repository (called members only):
// editor enums and inert repository items.
using System.Collections.Generic;
using System.ComponentModel;

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles { NoBorder, Simple }

    public enum ButtonPredefines { Combo }

    public enum PictureSizeMode { Squeeze }

    /// <summary>An editor button; stored and ignored.</summary>
    public class EditorButton
    {
        public EditorButton()
        {
        }

        public EditorButton(ButtonPredefines bpKind)
        {
            Kind = bpKind;
        }

        public ButtonPredefines Kind { get; }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    using DevExpress.XtraEditors.Controls;

    /// <summary>An in-place editor's settings; stored and ignored.</summary>
    public class RepositoryItem : Component, ISupportInitialize
    {
        public bool AutoHeight { get; set; } = true;

        public List<EditorButton> Buttons { get; } = new List<EditorButton>();

        public string Name { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class RepositoryItemFontEdit : RepositoryItem
    {
    }
}
