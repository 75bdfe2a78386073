using System.Drawing;

namespace MinibookCreator.Model
{
    /// <summary>
    /// Something placed on a page, in the 272 x 396 screen coordinates of the mini-page. The item
    /// box is the rectangle it was given unless a derived item fits itself inside it.
    /// </summary>
    public class MiniPageItem
    {
        protected MiniBookPage _page;
        protected Rectangle _rect;

        public MiniPageItem(MiniBookPage page, Rectangle rect)
        {
            _page = page;
            _rect = rect;
        }

        public virtual Rectangle GetItemBox()
        {
            return _rect;
        }
    }
}
