using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace MinibookCreator.Model
{
	/// <summary>
	/// Data for one booklet page: the picture, the RTF description and caption, and the divider
	/// position that splits the page between picture and text. Every setter raises PropertyChanged.
	/// PageID and ThumbnailImage are fixed at construction.
	/// </summary>
	public class MiniBookPage : INotifyPropertyChanged
	{
		/// <summary>
		/// Represents the model/data for a page including image and text, but with no
		/// plumbing code to implement cut/copy/paste etc.
		/// </summary>

		#region Class Member Variables
		private readonly int _nPageID;						   		// page index in the book
		private int _nPageNumber;										// page number when printed

		private string _sRTFDescription;							// contents of RTF text area/box, may be empty
		
		private Image _pageImage;
		private readonly Image _thumbnailImage;       // no change event
		private string _sRTFCaption;									// contents of RTF text area/box, may be empty
		
		private int _nSplitterPosition;

		private readonly Size _szScreenMiniPageSize = new Size(272, 396);
		/// <summary>
		/// Widest allowed picture shape, equal to const_nImageWidth / const_nImageMinimumHeight
		/// (190 / 60).
		/// </summary>
		private float _fMaximumWidthHeightImageRatio = (float)const_nImageWidth / const_nImageMinimumHeight;
		/// <summary>
		/// Narrowest allowed picture shape, equal to const_nImageWidth / const_nImageMaximumHeight
		/// (190 / 352).
		/// </summary>
		private float _fMinimumWidthHeightImageRatio = (float)const_nImageWidth / const_nImageMaximumHeight;
        #endregion // Class Member Variables

		#region Constants	
		private const int const_nDefaultSplitterPosition = 190;
		private const int const_nSplitterHeight = 5;
		private const int const_nImageWidth = 190;
		private const int const_nImageMinimumHeight = 60;
		private const int const_nImageMaximumHeight = 352;
		#endregion // Constants

        #region Class Constructors

        /// <summary>
        /// _nSplitterPosition is not set here and stays 0, unlike in the other constructors.
        /// </summary>
        public MiniBookPage()
		{
			_nPageID = 0;										   // just for completeness
			_nPageNumber = 0;								
			_sRTFDescription = "";
			_pageImage = null;
			_thumbnailImage = null;
			_sRTFCaption = "";
		}


        public MiniBookPage(int nPageID, int nPageNumber, string sRtfDescription,
                            Image pageImage, Image thumbnailImage, string sRtfCaption)
		{
			_nPageID = nPageID;
			_nPageNumber = nPageNumber;
			_sRTFDescription = sRtfDescription;
			_pageImage = pageImage;
			_thumbnailImage = thumbnailImage;
			_sRTFCaption = sRtfCaption;
			_nSplitterPosition = const_nDefaultSplitterPosition;
		}

        public MiniBookPage(int nPageID, int nPageNumber, string sRtfDescription,
                            Image pageImage, Image thumbnailImage, string sRtfCaption, int nSplitterPosition)
        {
            _nPageID = nPageID;
            _nPageNumber = nPageNumber;
            _sRTFDescription = sRtfDescription;
            _pageImage = pageImage;
            _thumbnailImage = thumbnailImage;
            _sRTFCaption = sRtfCaption;
            _nSplitterPosition = nSplitterPosition;
        }

        #endregion // Class Constructors

        #region Properties

        public event PropertyChangedEventHandler PropertyChanged;					// must be of this specific implementation type


		public int PageID 
        {
            get { return _nPageID; }
		}
		public int PageNumber
        {
            set
            {
                _nPageNumber = value;
                if (PropertyChanged != null)
	            {
		            PropertyChanged(this, new PropertyChangedEventArgs("PageNumber"));
	            }
            }
            get
            {
                return _nPageNumber;
            }
		}

		public string Description
        {
            set
            {
                _sRTFDescription = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Description"));
                }
            }
            get
            {
                return _sRTFDescription;
            }
		}

		public Image PageImage
        {
            set
            {
                _pageImage = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("PageImage"));
                }
            }
            get
            {
                return _pageImage;
            }
		}
		
		public Image ThumbnailImage
        {
      		get
            {
                return _thumbnailImage;
            }      
		}

		public string Caption
        {
			set
            {
                _sRTFCaption = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Caption"));
                }
            }
			get
            {
                return _sRTFCaption;
            }
		}

        /// <summary>
        /// Size in pixels on a 96 dpi device 
        /// </summary>
		public Size PageSize
        {
            get { return _szScreenMiniPageSize; }
	    }


		/// <summary>
        /// Size in pixels on a 96 dpi device 
		/// </summary>
		public Size ImageSize
        {
            get { return new Size(_szScreenMiniPageSize.Width, _nSplitterPosition); }
	    }

		/// <summary>
		/// Size in pixels on a 96 dpi device 
		/// </summary>
		public Size CaptionSize
        {
			get
			{
				// The caption gets what the picture and a 3 pixel gap leave. With the default
				// divider at 190 that is 396 - 3 - 190 = 203.
				return new Size(_szScreenMiniPageSize.Width, _szScreenMiniPageSize.Height - 3 - SplitterPosition);
			}
	    }


// Non-database properties needed by the more abstract MiniBookPageEditor class and its derivatives
		/// <summary>
		/// Position of stretchable bar between image and description text. Range to be from
		/// 60 to 352, default 190.
		/// </summary>
		public int SplitterPosition
        {
            get
            {
                return _nSplitterPosition;
            }
            set
            {
                _nSplitterPosition = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("SplitterPosition"));
                }
            }
        }

		/// <summary>
		/// User friendly string like "Page 1" or "Page 13"
		/// </summary>
		public string PageNumberString
        {
            get  { return "Page " + _nPageNumber.ToString(); }
        }

	    public int SplitterHeight
        {
	        get { return const_nSplitterHeight; }
        }

        #endregion // Properties

        #region Other Methods

        /// <summary>
        /// User friendly string like "Page 1" or "Page 13"
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "Page " + _nPageNumber.ToString();
        }


        /// <summary>
        /// Crop any image to an aspect ratio between the minimum and maximum width/height ratios,
        /// then shrink images taller than 352 pixels to that height, keeping the aspect ratio.
        /// </summary>
        /// <param name="img"></param>
        /// <returns></returns>
        public Image ProcessNewImage(Image img)
        {
            // Works on a copy, so the caller's image is never cropped or scaled in place.
            var bm = new Bitmap(img);
            float fRatio  = (float)bm.Width / (float)bm.Height;
            if (fRatio > _fMaximumWidthHeightImageRatio)        // horizontal
            {
                // Keeps the full height and trims the width evenly from both sides. A 1000x200
                // image gives a width of floor(200 * 3.1666667) = 633, starting at x = 183.
                var nWidth = (int)Math.Floor(img.Height * _fMaximumWidthHeightImageRatio);
                // offset 1/2 of unused space from left hand edge, and remove 1/2 of unused space from picture right hand edge
                var r = new Rectangle((img.Width - nWidth) / 2, 0, nWidth, img.Height);
                using (Bitmap bmCopy = bm)
                    bm = bmCopy.Clone(r, bmCopy.PixelFormat);
            }
            else if (fRatio < _fMinimumWidthHeightImageRatio) // vertical
            {
                // Keeps the full width and trims the height evenly from top and bottom. A 200x1000
                // image gives a height of floor(200 / 0.53977275) = 370, starting at y = 315.
                var nHeight = (int)Math.Floor(img.Width / _fMinimumWidthHeightImageRatio);
                // offset 1/2 of unused space from top edge, and remove 1/2 of unused space from picture bottom edge
                var r = new Rectangle(0, (img.Height - nHeight) / 2, img.Width, nHeight);
                using (Bitmap bmCopy = bm)
                    bm = bmCopy.Clone(r, bmCopy.PixelFormat);
            }


            // don't enlarge tall images, only shrink them to fit into the box defined by the maximum height and
            // the existing aspect ratio
            Bitmap bmCorrectedAspect;
            if (bm.Height > const_nImageMaximumHeight)
            {
                // recheck the aspect ratio since the ratio may have been disturbed by the crop
                fRatio = (float)bm.Width / (float)bm.Height;
                // An 800x600 image keeps its shape and becomes floor(352 * 1.3333) = 469 wide and
                // 352 high.
                var nWidth = (int)Math.Floor(const_nImageMaximumHeight * fRatio);
                bmCorrectedAspect = GetResizedBitmap(bm, nWidth, const_nImageMaximumHeight, InterpolationMode.HighQualityBilinear);
                bm.Dispose();
            }
            else
            {
                // Pictures 352 pixels high or less come back at their own size and are never
                // enlarged.
                bmCorrectedAspect = bm;  
            }

            return bmCorrectedAspect;
        }


        /// <summary>
        /// Stretches the whole source onto the new size without keeping its aspect, so callers must
        /// pass a width and height in proportion. Pixel format and resolution are taken from the
        /// source. Graphics.FromImage throws for indexed pixel formats.
        /// </summary>
        public static Bitmap GetResizedBitmap(Image bm, int nNewWidth, int nNewHeight, InterpolationMode mode)
        {
            var resizedBitmap = new Bitmap(nNewWidth, nNewHeight, bm.PixelFormat);
            // Under Mono a copied bitmap has a resolution of 0, which SetResolution rejects.
            if (bm.HorizontalResolution > 0)
            {
                resizedBitmap.SetResolution(bm.HorizontalResolution, bm.VerticalResolution);
            }

            Graphics g = Graphics.FromImage(resizedBitmap);
            g.InterpolationMode = mode;

            g.DrawImage(bm, new Rectangle(0, 0, nNewWidth, nNewHeight), new Rectangle(0, 0, bm.Width, bm.Height), GraphicsUnit.Pixel);
            g.Dispose();
            return resizedBitmap;
        }

        public MiniPagePrintGuide GetPrintGuide(float fGutterWidthMM, RectangleF rectPrintableAreaMM)
        {

            // The guide is chosen by printed page number, not by PageID, and is then fitted to the
            // gutter and printable area given in millimetres.
            var inPrintGuide = MiniPagePrintGuide.GetPrintGuide(_nPageNumber);
            return inPrintGuide.GetAdjustedGuide(fGutterWidthMM, rectPrintableAreaMM);
            
        }
        #endregion // Other Methods
    }
}
