using System.Drawing;
using System.Windows.Forms;

namespace MinibookCreator.Model
{
    /// <summary>
    /// The caption of a page, RTF or plain text, placed in the caption box below the divider.
    /// </summary>
    public class MiniPageItemCaption : MiniPageItem
    {
        private readonly string _sCaption;

        public MiniPageItemCaption(MiniBookPage page, Rectangle rect, string sCaption) :
            base(page, rect)
        {
            _sCaption = sCaption;
        }

        /// <summary>
        /// Draws the caption into a new image the size of the box, laid out as a rich text box of
        /// that width shows it, so the lines break where they do in the editor.
        /// </summary>
        public Image RenderCaption()
        {
            Bitmap bmp = new Bitmap(_rect.Width, _rect.Height);
            Rectangle rectBounds = new Rectangle(Point.Empty, _rect.Size);
            using (RichTextBox rtb = new RichTextBox())
            {
                rtb.BorderStyle = BorderStyle.None;
                rtb.ScrollBars = RichTextBoxScrollBars.None;
                rtb.Bounds = rectBounds;
                // New pages hold plain text, which is not valid RTF.
                if (_sCaption.StartsWith(@"{\rtf"))
                {
                    rtb.Rtf = _sCaption;
                }
                else
                {
                    rtb.Text = _sCaption;
                }
                rtb.DrawToBitmap(bmp, rectBounds);
            }
            return bmp;
        }
    }
}
