// Stand-in for DevExpress.XtraRichEdit.UI's bar controller (called members only): it runs the registered
// command items on the current RichEditControl and sets their Enabled state from it.
using System;
using System.ComponentModel;
using DevExpress.XtraBars;

namespace DevExpress.XtraRichEdit.UI
{
    /// <summary>
    /// Holds bar items; the command items among them are enabled by IsEnabledFor(RichEditControl), checked again
    /// whenever the control changes or its selection or text changes, and a click runs Execute(RichEditControl).
    /// </summary>
    public class RichEditBarController : Component, ISupportInitialize
    {
        private RichEditControl m_recControl;

        public RichEditBarController()
        {
            BarItems.Changed += (sender, e) =>
            {
                foreach (BarItem bi in BarItems)
                {
                    bi.ItemClick -= OnItemClick;
                    bi.ItemClick += OnItemClick;
                }
                UpdateItems(this, EventArgs.Empty);
            };
        }

        public BarCollection<BarItem> BarItems { get; } = new BarCollection<BarItem>();

        public RichEditControl RichEditControl
        {
            get => m_recControl;
            set
            {
                if (m_recControl != null)
                {
                    m_recControl.SelectionChanged -= UpdateItems;
                    m_recControl.TextChanged -= UpdateItems;
                }
                m_recControl = value;
                if (value != null)
                {
                    value.SelectionChanged += UpdateItems;
                    value.TextChanged += UpdateItems;
                }
                UpdateItems(this, EventArgs.Empty);
            }
        }

        private void OnItemClick(object sender, ItemClickEventArgs e)
        {
            if (e.Item is RichEditCommandItem reci && m_recControl != null)
            {
                reci.Execute(m_recControl);
                UpdateItems(this, EventArgs.Empty);
            }
        }

        private void UpdateItems(object sender, EventArgs e)
        {
            foreach (BarItem bi in BarItems)
                if (bi is RichEditCommandItem reci)
                    reci.Enabled = reci.IsEnabledFor(m_recControl);
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
