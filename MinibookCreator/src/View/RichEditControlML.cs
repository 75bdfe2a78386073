namespace MinibookCreator.View
{
    /// <summary>
    /// The caption editor of the page view; everything the form uses is the rich-edit control's own.
    /// </summary>
    public class RichEditControlML : DevExpress.XtraRichEdit.RichEditControl
    {
    }
}
