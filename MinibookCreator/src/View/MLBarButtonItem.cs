namespace MinibookCreator.View
{
    /// <summary>
    /// A save command item that reports each change of its enabled state. Registered with the
    /// rich-edit bar controller, it is enabled while the caption editor holds changes.
    /// </summary>
    public class MLBarButtonItem : DevExpress.XtraRichEdit.UI.FileSaveItem
    {
        public delegate void delEnabledChanged(MLBarButtonItem sender, bool bEnabled);

        public event delEnabledChanged EnabledChanged;

        protected override void OnEnabledChanged()
        {
            base.OnEnabledChanged();
            if (EnabledChanged != null) EnabledChanged(this, Enabled);
        }
    }
}
