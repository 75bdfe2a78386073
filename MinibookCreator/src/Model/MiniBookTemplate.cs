using System.Drawing;

namespace MinibookCreator.Model
{
    public class MiniBookTemplate
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public MiniBookTemplate()
        {
            // The four strings start empty rather than null, but both bitmaps stay null until
            // assigned, so callers must check Image and SmallImage before drawing them.
            _sTitle = "";
            _sShortDescription = "";
            _sLongDescriptionRTF = "";
            _sFilename = "";
        }

        /// <summary>
        /// Constructor with initial values.
        /// </summary>
        /// <param name="sTitle">Title</param>
        /// <param name="sShortDescription">ShortDescription</param>
        /// <param name="sLongDescriptionRTF">LongDescriptionRTF</param>
        /// <param name="bmImage">Image</param>
        /// <param name="bmSmallImage">SmallImage</param>
        /// <param name="sFilename">Filename</param>
        public MiniBookTemplate(string sTitle, string sShortDescription, string sLongDescriptionRTF, Bitmap bmImage, Bitmap bmSmallImage, string sFilename)
        {
            // Arguments are stored as given, without checks; any of them may be null, and then the
            // property returns null.
            _sTitle = sTitle;
            _sShortDescription = sShortDescription;
            _sLongDescriptionRTF = sLongDescriptionRTF;
            // Bitmaps are kept by reference, so the caller and this template share one object;
            // nothing in this class disposes them.
            _bmImage = bmImage;
            _bmSmallImage = bmSmallImage;
            _sFilename = sFilename;
        }

        /// <summary>
        /// Title property
        /// </summary>
        public string Title
        {
            get { return _sTitle; }
            set { _sTitle = value; }
        }

        /// <summary>
        /// ShortDescription property
        /// </summary>
        public string ShortDescription
        {
            get { return _sShortDescription; }
            set { _sShortDescription = value; }
        }

        /// <summary>
        /// LongDescriptionRTF property
        /// </summary>
        public string LongDescriptionRTF
        {
            get { return _sLongDescriptionRTF; }
            // The text is not checked here to be valid RTF.
            set { _sLongDescriptionRTF = value; }
        }

        /// <summary>
        /// Image property
        /// </summary>
        public Bitmap Image
        {
            get { return _bmImage; }
            set { _bmImage = value; }
        }

        /// <summary>
        /// SmallImage property
        /// </summary>
        public Bitmap SmallImage
        {
            get { return _bmSmallImage; }
            set { _bmSmallImage = value; }
        }

        /// <summary>
        /// Gets or sets the path to the template
        /// </summary>
        public string Filename
        {
            // The path is not checked for existence or format.
            get { return _sFilename; }
            set { _sFilename = value; }
        }
        #region Private fields

        private string _sTitle;
        private string _sShortDescription;
        private string _sLongDescriptionRTF;
        private Bitmap _bmImage;
        private Bitmap _bmSmallImage;
        private string _sFilename;
        #endregion
    }
}
