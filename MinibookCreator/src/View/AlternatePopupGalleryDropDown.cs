using System.Drawing;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;

namespace MinibookCreator.View
{
    /// <summary>
    /// A gallery drop-down that opens another popup, such as a colour picker, instead of its list.
    /// </summary>
    public class AlternatePopupGalleryDropDown : GalleryDropDown
    {
        private PopupControlContainer _popAlternate;

        public PopupControlContainer AlternatePopup
        {
            get { return _popAlternate; }
            set { _popAlternate = value; }
        }

        public override void ShowPopup(Point screenLocation)
        {
            _popAlternate.ShowPopup(screenLocation);
        }
    }
}
