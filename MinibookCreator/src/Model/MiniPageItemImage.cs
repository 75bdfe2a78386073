/*
 * A page item that holds an image and fits it into the item's rectangle, keeping the image's
 * aspect ratio.
 */
using System;
using System.Drawing;

namespace MinibookCreator.Model
{
    public class MiniPageItemImage : MiniPageItem
    {
        Image _img;

        public MiniPageItemImage(MiniBookPage page, Rectangle rect, Image img) :
            base(page, rect)
        {
            _img = img;
        }

        public Image Image
        {
            get { return _img; }
            set { _img = value; }
        }

        /// <summary>
        /// Uses the full width and centres vertically when the image is relatively wider than the
        /// rectangle, otherwise the full height, centred horizontally. For example, a 200x100 image
        /// in a 100x100 rectangle has ratio 2, which is at least 1, so height is 50 and Y is offset
        /// by 25.
        /// </summary>
        public override Rectangle GetItemBox()
        {
            float imgAspectRatio = (float)_img.Width/(float)_img.Height;
            float destAspectRatio = (float)_rect.Width/(float)_rect.Height;
            int height;
            if (imgAspectRatio >= destAspectRatio)
            {
                height = (int)(Math.Round(_rect.Width / imgAspectRatio));
                return new Rectangle(_rect.X,_rect.Y+(_rect.Height-height)/2,
                    _rect.Width,height);
            }
            else
            {
                int width = (int)(Math.Round(_rect.Height * imgAspectRatio));
                return new Rectangle(_rect.X + (_rect.Width - width) / 2, 
                    _rect.Y, width, _rect.Height);
            }
        }
   }
}
