using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace MinibookCreator.Model
{
    //this could have been accomplished with more inheritance, but this works
    public class MiniPagePrintGuide
    {
        private const float c_fMMPerInch = 25.4f;
        private const float c_fMMperHundrethsOfAnInch = 0.254f;
        /// <summary>
        /// 297 / 4 = 74.25 and 210 / 2 = 105, giving four columns by two rows on A4 landscape.
        /// </summary>
        private const float c_fPageWidthMM = 74.25f;
        private const float c_fPageHeightMM = 105f;
        /// <summary>
        /// 2 × 3.125 + 68 = 74.25 and 2 × 3 + 99 = 105, so the margins and active area fill the
        /// page exactly.
        /// </summary>
        private const float c_fMiniPageHorizontalMarginMM = 3.125f;
        private const float c_fMiniPageVerticalMarginMM = 3f;
        private const float c_fMiniPageActiveWidthMM = 68f;
        private const float c_fMiniPageActiveHeightMM = 99f;
        private const float c_fMiniPageFooterWidthMM = 68f;
        private const float c_fMiniPageFooterHeightMM = 3f;
        
        private const float c_fImagePixelsTo300DPIMMScaleFactor = 11.811f;  //MM / Pixels @ 300 DPI
        readonly int _nMiniPageLocation;
        PointF _ptPageOriginMM;
        SizeF _szPageSizeMM;
        bool _bInverted;
        enumGutterLocation _GutterLocation;
        
        //don't need to recalculate the smallest bounding box between two pages unless these things change
        static float _cached_fGutterWidthMM;
        static RectangleF _cached_rectPrintableAreaMM;
        static RectangleF _cached_smallest_rectBoundingBoxMM;

        public enum enumGutterLocation { Left, Right } //indicates where on the left or right edge of the mini page the gutter should be located

        readonly static Rectangle rectScreenMiniPageSize = new Rectangle(0, 0, 272, 396);  //approximately 4" x 6 at 68 pixels / inch

        ////////////////////////////////////////////////////////////////////////////////////////////
        //enumerate all print guides to use sequentially, this one assumes a 297mm x 210mm (A4 landscape) printout with 8 mini pages per side (standard for creating minibooks) 
        static List<MiniPagePrintGuide> _lstPrintGuides = null;
        public static MiniPagePrintGuide GetPrintGuide(int nPageNumber)
        {
            if (_lstPrintGuides == null)
            {
                // The top row (Y = 0) holds pages 3, 2, 1, 8 from left to right, all inverted; the
                // bottom row (Y = 105) holds 4, 5, 6, 7 upright. Gutters face each other in pairs
                // across the slot edges at 74 and 222.
                _lstPrintGuides = new List<MiniPagePrintGuide>();
                //origin, size (the 2 calculations are reversed from the usual order, hence the confusing parameter combinations), inverted, gutter location
                _lstPrintGuides.Add(new MiniPagePrintGuide(1,148, 0, MiniPagePrintGuide.c_fPageWidthMM, MiniPagePrintGuide.c_fPageHeightMM, true, enumGutterLocation.Right));
                _lstPrintGuides.Add(new MiniPagePrintGuide(2,74, 0, MiniPagePrintGuide.c_fPageWidthMM, MiniPagePrintGuide.c_fPageHeightMM, true, enumGutterLocation.Left));
                _lstPrintGuides.Add(new MiniPagePrintGuide(3,0, 0, MiniPagePrintGuide.c_fPageWidthMM, MiniPagePrintGuide.c_fPageHeightMM, true, enumGutterLocation.Right));
                _lstPrintGuides.Add(new MiniPagePrintGuide(4,0, MiniPagePrintGuide.c_fPageHeightMM, MiniPagePrintGuide.c_fPageWidthMM, MiniPagePrintGuide.c_fPageHeightMM, false, enumGutterLocation.Right));
                _lstPrintGuides.Add(new MiniPagePrintGuide(5,74, MiniPagePrintGuide.c_fPageHeightMM, MiniPagePrintGuide.c_fPageWidthMM, MiniPagePrintGuide.c_fPageHeightMM, false, enumGutterLocation.Left));
                _lstPrintGuides.Add(new MiniPagePrintGuide(6,148, MiniPagePrintGuide.c_fPageHeightMM, MiniPagePrintGuide.c_fPageWidthMM, MiniPagePrintGuide.c_fPageHeightMM, false, enumGutterLocation.Right));
                _lstPrintGuides.Add(new MiniPagePrintGuide(7,222, MiniPagePrintGuide.c_fPageHeightMM, MiniPagePrintGuide.c_fPageWidthMM, MiniPagePrintGuide.c_fPageHeightMM, false, enumGutterLocation.Left));
                _lstPrintGuides.Add(new MiniPagePrintGuide(8,222, 0, MiniPagePrintGuide.c_fPageWidthMM, MiniPagePrintGuide.c_fPageHeightMM, true, enumGutterLocation.Left));
            }
            // Page 9 maps to guide 1, so later sheets repeat the layout. A page number of 0 or
            // less gives a negative index and the list indexer throws.
            return _lstPrintGuides[(nPageNumber-1) % _lstPrintGuides.Count];
        }

        public MiniPagePrintGuide(int nMiniPageLocation, PointF ptPageOriginMM, SizeF szPageSizeMM, bool bInverted, enumGutterLocation GutterLocation)
        {
            _nMiniPageLocation = nMiniPageLocation;
            _ptPageOriginMM = ptPageOriginMM;
            _szPageSizeMM = szPageSizeMM;
            _bInverted = bInverted;
            _GutterLocation = GutterLocation;
        }

        public MiniPagePrintGuide(int nMiniPageLocation, float fPageOriginLeftMM, float fPageOriginTopMM, float fPageSizeWidthMM, float fPageSizeHeightMM, bool bInverted, enumGutterLocation GutterLocation)
        {
            _nMiniPageLocation = nMiniPageLocation;
            _ptPageOriginMM = new PointF(fPageOriginLeftMM, fPageOriginTopMM);
            _szPageSizeMM = new SizeF(fPageSizeWidthMM, fPageSizeHeightMM);
            _bInverted = bInverted;
            _GutterLocation = GutterLocation;
        }

        public MiniPagePrintGuide(int nMiniPageLocation, RectangleF rectMiniPage, bool bInverted, enumGutterLocation GutterLocation)
        {
            _nMiniPageLocation = nMiniPageLocation;
            _ptPageOriginMM = rectMiniPage.Location;
            _szPageSizeMM = rectMiniPage.Size;
            _bInverted = bInverted;
            _GutterLocation = GutterLocation;
        }


        public PointF PageOriginMM { get { return _ptPageOriginMM; } set { _ptPageOriginMM = value;  } }
        /// <summary>
        /// Dividing by 0.254 turns mm into hundredths of an inch; for example, 105 mm ≈ 413.4.
        /// </summary>
        public PointF PageOriginHundrethsOfAnInch { get { return new PointF(_ptPageOriginMM.X / c_fMMperHundrethsOfAnInch, _ptPageOriginMM.Y / c_fMMperHundrethsOfAnInch); } }
        public SizeF PageSizeMM { get { return _szPageSizeMM; } set { _szPageSizeMM = value; } }
        public SizeF PageSizeHundrethsOfAnInch { get { return new SizeF(_szPageSizeMM.Width / c_fMMperHundrethsOfAnInch, _szPageSizeMM.Height / c_fMMperHundrethsOfAnInch); } }
        public RectangleF PageRectangleMM { get { return new RectangleF(PageOriginMM, PageSizeMM); } }
        /// <summary>
        /// Relative to the mini page, not the sheet, because the page origin is not added.
        /// </summary>
        public RectangleF ActiveAreaMM { get { return new RectangleF(c_fMiniPageHorizontalMarginMM, c_fMiniPageVerticalMarginMM, c_fMiniPageActiveWidthMM, c_fMiniPageActiveHeightMM); } }

        public RectangleF PageRectangleHundrethsOfAnInch { get { return new RectangleF(PageOriginHundrethsOfAnInch, PageSizeHundrethsOfAnInch); } }

        public bool Inverted { get { return _bInverted; } set { _bInverted = value; } }
        public enumGutterLocation GutterLocation { get { return _GutterLocation; } set { _GutterLocation = value; } }


        /////////////////////////////////////////////////////////////////////////////////////////
        //the scaling factor relative to an generic, unit sized, non-adjusted MiniPagePrintGuide
        public float AdjustedPageScale
        {
            // GetAdjustedPageBox keeps the aspect ratio, so the height ratio equals the width
            // ratio; it is 1 for the eight base guides.
            get { return _szPageSizeMM.Height / c_fPageHeightMM; }
        }

        public PointF PageCentreMM
        {
            // Uses the unscaled page size because the rotation is applied before scaling by
            // AdjustedPageScale.
            get { return new PointF(_ptPageOriginMM.X + c_fPageWidthMM / 2, _ptPageOriginMM.Y + c_fPageHeightMM / 2); }
        }

        /////////////////////////////////////////////////////////////////////////////////////////
        //get the adjusted print guideline, in the case where the minipage inside, or gutter location,
        //is in a different position than the standard mini page
        public MiniPagePrintGuide GetAdjustedGuide(float fGutterWidthMM, RectangleF rectPrintableAreaMM)
        {
            RectangleF rectBoundingBoxMM = GetPageBoundingBoxMM(fGutterWidthMM, rectPrintableAreaMM);
            RectangleF MiniPageRectAdjusted = GetAdjustedPageBox(rectBoundingBoxMM);
            // The new guide's size differs from the base page, so its AdjustedPageScale is no
            // longer 1 and item and footer boxes scale with it.
            return new MiniPagePrintGuide(_nMiniPageLocation, MiniPageRectAdjusted, _bInverted, _GutterLocation);
        }


        public RectangleF GetItemBoxMM(Rectangle rectScreenItem)
        {
            PointF ptTranslater = new PointF(_ptPageOriginMM.X + c_fMiniPageHorizontalMarginMM, _ptPageOriginMM.Y + c_fMiniPageVerticalMarginMM);

            // 272 / 68 = 4 screen units per mm of active area, and 396 / 99 is also 4, so one
            // factor serves both axes.
            float screenPixelsPerMM = rectScreenMiniPageSize.Width / c_fMiniPageActiveWidthMM;

            RectangleF rectItemMM = new RectangleF(rectScreenItem.X / screenPixelsPerMM + ptTranslater.X, rectScreenItem.Y / screenPixelsPerMM + ptTranslater.Y, rectScreenItem.Width / screenPixelsPerMM, rectScreenItem.Height / screenPixelsPerMM);
            if (Inverted)
            {
                using (Matrix m = GetRotateTransform(null, PageCentreMM, 180))
                    rectItemMM = TransformRectangleF(rectItemMM, m);
                // After the rotation X and Y sit on the far corner and the size is negative.
                // Moving by the negative size and flipping its sign restores a top-left origin
                // with positive width and height.
                rectItemMM.X += rectItemMM.Width;
                rectItemMM.Y += rectItemMM.Height;
                rectItemMM.Width *= -1;
                rectItemMM.Height *= -1;
            }
            // Scales about the page origin. For an unadjusted guide AdjustedPageScale is 1 and the
            // box is unchanged.
            using (Matrix m = GetScalingMatrix(null, _ptPageOriginMM, AdjustedPageScale))
                return TransformRectangleF(rectItemMM, m);
        }

        //getting to the point where giving a function the name of the function that is being tested would be appropriate
        public static SizeF GetItemSizeMM(Size szScreenUnitsItemSize)
        {
            float screenPixelsPerMM = rectScreenMiniPageSize.Width / c_fMiniPageActiveWidthMM;
            return new SizeF(szScreenUnitsItemSize.Width / screenPixelsPerMM, szScreenUnitsItemSize.Height / screenPixelsPerMM);
        }

        public Size GetScaledImageSizeForPrinting(SizeF szPrintingBoxMM, int nDotsPerInch)
        {
            double fDotsPerMM = ConvertDPItoDotsPerMM(nDotsPerInch);
            return new Size((int)Math.Round(szPrintingBoxMM.Width * fDotsPerMM), (int)Math.Round(szPrintingBoxMM.Height * fDotsPerMM));
        }

        public static double ConvertDPItoDotsPerMM(int nDotsPerInch)
        {
            // For example, 300 dpi gives 300 / 25.4 ≈ 11.81 dots per mm.
            return nDotsPerInch / c_fMMPerInch;
        }

        public RectangleF GetFooterBoxMM()
        {
            // The footer starts 3 + 99 = 102 mm below the page top and fills the 3 mm bottom
            // margin. On an inverted page the rotation puts it in the top margin of the slot.
            PointF ptTranslater = new PointF(_ptPageOriginMM.X + c_fMiniPageHorizontalMarginMM, _ptPageOriginMM.Y + c_fMiniPageVerticalMarginMM + c_fMiniPageActiveHeightMM);
            RectangleF rectFooterMM = new RectangleF(ptTranslater.X, ptTranslater.Y, c_fMiniPageFooterWidthMM, c_fMiniPageFooterHeightMM);
            if (Inverted)
            {
                using (Matrix m = GetRotateTransform(null, PageCentreMM, 180))
                    rectFooterMM = TransformRectangleF(rectFooterMM, m);
                rectFooterMM.X += rectFooterMM.Width;
                rectFooterMM.Y += rectFooterMM.Height;
                rectFooterMM.Width *= -1;
                rectFooterMM.Height *= -1;
            }
            using (Matrix m = GetScalingMatrix(null, _ptPageOriginMM, AdjustedPageScale))
                return TransformRectangleF(rectFooterMM, m);
        }


        public static PointF RectMiddleLeftPoint(RectangleF r)
        {
            return new PointF(r.X, r.Y + r.Height / 2);
        }
        public static PointF RectMiddleRightPoint(RectangleF r)
        {
            return new PointF(r.X + r.Width, r.Y + r.Height / 2);
        }

        //to figure out if on actual page they are within the printable area of their printer
        public RectangleF GetRealBoundingBoxMM(float fGutterWidthMM, RectangleF rectPrintableAreaMM)
        {
            // Uses this guide's own rectangle, whereas GetPageBoundingBoxMM replaces it with the
            // common smallest size.
            return CalculateBoundingBoxMM(PageRectangleMM, _GutterLocation, fGutterWidthMM, rectPrintableAreaMM);
        }

        //in hundreths of an inch for coordinates used in PageSetupDialog
        public RectangleF GetPageBoundingBoxHundrethsOfAnInch(float fGutterWidthMM, RectangleF rectPrintableArea)
        {
            return ConvertMMRectToHundrethsOfAnInch(GetPageBoundingBoxMM(fGutterWidthMM, rectPrintableArea));
        }

        //in hundreths of an inch for coordinates used in PageSetupDialog
        public RectangleF GetRealBoundingBoxHundrethsOfAnInch(float fGutterWidthMM, RectangleF rectPrintableArea)
        {
            return ConvertMMRectToHundrethsOfAnInch(GetRealBoundingBoxMM(fGutterWidthMM, rectPrintableArea));
        }

        public static RectangleF ConvertMMRectToHundrethsOfAnInch(RectangleF rectInMM)
        {
            return new RectangleF(rectInMM.X / c_fMMperHundrethsOfAnInch, rectInMM.Y / c_fMMperHundrethsOfAnInch, rectInMM.Width / c_fMMperHundrethsOfAnInch, rectInMM.Height / c_fMMperHundrethsOfAnInch);
        }

        public static RectangleF ConvertHundrethsOfAnInchRectToMM(RectangleF rectInHundrethsOfAnInch)
        {
            return new RectangleF(rectInHundrethsOfAnInch.X * MiniPagePrintGuide.c_fMMperHundrethsOfAnInch, 
                                    rectInHundrethsOfAnInch.Y * MiniPagePrintGuide.c_fMMperHundrethsOfAnInch, 
                                    rectInHundrethsOfAnInch.Width * MiniPagePrintGuide.c_fMMperHundrethsOfAnInch, 
                                    rectInHundrethsOfAnInch.Height * MiniPagePrintGuide.c_fMMperHundrethsOfAnInch);
        }



        //check the page guides 3 and 7 and return a bounding box which fits inside both while not leaving the printable area
        //(we do this function because want all pages to print on the same dimensions of paper - don't want something
        //to print in a totally different spot because a special per print guide margin was agreed to - basically
        //we are just discarding any adjusted printable box extensions)
        RectangleF GetPageBoundingBoxMM(float fGutterWidthMM, RectangleF rectPrintableAreaMM)
        {
            RectangleF smallest;
            // The cache is static and shared by all guides. That holds because the smallest box
            // depends only on gutter width and printable area, not on the guide asking.
            if (_cached_fGutterWidthMM == fGutterWidthMM && _cached_rectPrintableAreaMM == rectPrintableAreaMM)
                smallest = _cached_smallest_rectBoundingBoxMM;
            else
            {
                // Guide 3 sits at the sheet's top-left corner and guide 7 at its bottom-right, so
                // between them they meet every printable margin. The smaller width and height of
                // their boxes fit inside any slot, which keeps all pages the same size.
                MiniPagePrintGuide guide3 = GetPrintGuide(3);
                RectangleF rect3 = guide3.GetRealBoundingBoxMM(fGutterWidthMM, rectPrintableAreaMM);
                MiniPagePrintGuide guide7= GetPrintGuide(7);
                RectangleF rect7 = guide7.GetRealBoundingBoxMM(fGutterWidthMM, rectPrintableAreaMM);
                // The origin is left at 0,0 because only the size matters here; the box is moved
                // onto this page below.
                smallest = new RectangleF(0, 0, (rect3.Width < rect7.Width) ? rect3.Width : rect7.Width, (rect3.Height < rect7.Height) ? rect3.Height : rect7.Height);
                _cached_fGutterWidthMM = fGutterWidthMM;
                _cached_rectPrintableAreaMM = rectPrintableAreaMM;
                _cached_smallest_rectBoundingBoxMM = smallest;
            }

            //now we need to shift this to where we are need for this mini page, as they are all the same size, we 
            //can just translate one rectangle to another
            RectangleF rectPageBox = GetRealBoundingBoxMM(fGutterWidthMM, rectPrintableAreaMM);
            // Anchor on the gutter edge and on the page's head edge, which is the slot bottom when
            // the page is inverted. The anchored corner stays put, so any shrinkage comes off the
            // outer and foot edges.
            PointF ptOriginTopLeft = new PointF(_GutterLocation == enumGutterLocation.Left ? smallest.Left : smallest.Right, _bInverted ? smallest.Bottom : smallest.Top);
            PointF ptDestinationTopLeft = new PointF(_GutterLocation == enumGutterLocation.Left ? rectPageBox.Left : rectPageBox.Right, _bInverted ? rectPageBox.Bottom : rectPageBox.Top);
            using (Matrix m = GetTranslationMatrix(null, ptOriginTopLeft, ptDestinationTopLeft))
                smallest = TransformRectangleF(smallest, m);
            return smallest;
        }


        static RectangleF CalculateBoundingBoxMM(RectangleF rectOriginal, enumGutterLocation GutterLocation, float fGutterWidthMM, RectangleF rectPrintableAreaMM)
        {
            //keep gutters in printable area, then move in to centre if needs be
            float X = rectOriginal.X;
            // A left gutter pushes the left edge in and a right gutter pulls the right edge in,
            // then each edge is clamped to the printable area. For example, page 3 at X 0 with a
            // right gutter of 5 and a printable left of 4.2 gives X 4.2 and Right 69.25.
            if (GutterLocation == enumGutterLocation.Left)
                X+= fGutterWidthMM;
            if (rectPrintableAreaMM.Left > X)
                X = rectPrintableAreaMM.Left;

            float Y = rectOriginal.Y >= rectPrintableAreaMM.Top ? rectOriginal.Y : rectPrintableAreaMM.Top;

            float Right = rectOriginal.X + rectOriginal.Width;
            if (GutterLocation == enumGutterLocation.Right)
                Right-=fGutterWidthMM;
            if (rectPrintableAreaMM.Right < Right)
                Right = rectPrintableAreaMM.Right;

            float Bottom = ((rectOriginal.Y + rectOriginal.Height) <= rectPrintableAreaMM.Bottom) ? (rectOriginal.Y + rectOriginal.Height) : rectPrintableAreaMM.Bottom;

            // If the gutter and margins leave no room, the width or height comes out zero or
            // negative; nothing here clamps it.
            return new RectangleF(X, Y, Right - X, Bottom - Y);
        }

        
        //enlarge the current page as much as possible while still fitting it into the printable page area
        //the new page will have same aspect ratio as the original
        RectangleF GetAdjustedPageBox(RectangleF rectBoundingBoxMM)
        {
            // Unadjusted pages are 74.25 / 105 ≈ 0.707. A 70 x 100 box gives 0.70, so the width
            // limits: the scale is 70 / 74.25 ≈ 0.943 and the height becomes about 99. A factor
            // below 1 shrinks the page.
            float fOriginalAspectRatio = _szPageSizeMM.Width / _szPageSizeMM.Height;
            float fBoundingBoxAspectRatio = rectBoundingBoxMM.Width / rectBoundingBoxMM.Height;
            float fScaleFactor;
            PointF ptScaleOriginMM;
            if (fOriginalAspectRatio > fBoundingBoxAspectRatio)
            {
                // the width is the limit, scale the page to the width of the bounding box
                fScaleFactor = rectBoundingBoxMM.Width / _szPageSizeMM.Width;

                //the scale basis is the bounding box that we need to centre the width to
                ptScaleOriginMM = new PointF(GutterLocation == enumGutterLocation.Left ? rectBoundingBoxMM.Left : rectBoundingBoxMM.Right, rectBoundingBoxMM.Top + rectBoundingBoxMM.Height / 2);
            }
            else
            {
                // the height is the limit, scale the page to the height of the bounding box
                fScaleFactor = rectBoundingBoxMM.Height / _szPageSizeMM.Height;

                //the scale basis is the bounding box that we need to centre the height to
                ptScaleOriginMM = new PointF(GutterLocation == enumGutterLocation.Left ? rectBoundingBoxMM.Left : rectBoundingBoxMM.Right, rectBoundingBoxMM.Top + rectBoundingBoxMM.Height / 2);
            }
            //which point on the mini page is to be transformed
            PointF ptWhichPointToTransform = _GutterLocation == enumGutterLocation.Left ? RectMiddleLeftPoint(PageRectangleMM) : RectMiddleRightPoint(PageRectangleMM);
            // The appended order matters. The gutter-side midpoint is first moved onto
            // ptScaleOriginMM and then scaled about that same point, so it stays fixed while the
            // page grows or shrinks around it.
            Matrix m = new Matrix();
            GetTranslationMatrix(m, ptWhichPointToTransform, ptScaleOriginMM);
            GetScalingMatrix(m, ptScaleOriginMM, fScaleFactor);
            RectangleF rectFinal = TransformRectangleF(PageRectangleMM, m);
            m.Dispose();

            return rectFinal;
        }

        public static RectangleF TransformRectangleF(RectangleF rect, Matrix m)
        {
            // Only the top-left and bottom-right corners are mapped, so the result is exact for
            // translation and scaling. Under a 180 degree rotation the two corners swap and width
            // and height come out negative, which the inverted branches correct.
            PointF[] arrPtsTransform = new PointF[2] { rect.Location, new PointF(rect.Left + rect.Width, rect.Top + rect.Height) };
            m.TransformPoints(arrPtsTransform);
            return new RectangleF(arrPtsTransform[0].X, arrPtsTransform[0].Y, arrPtsTransform[1].X - arrPtsTransform[0].X, arrPtsTransform[1].Y - arrPtsTransform[0].Y);
        }

        public static Matrix GetScalingMatrix(Matrix m, PointF ptOrigin, float fScaleFactor)
        {
            if (m == null)
                m = new Matrix();
            // Translating the origin to zero, scaling, then translating back keeps ptOrigin fixed.
            // Each step is appended, so a passed-in matrix runs its existing transforms first.
            m.Translate(-1 * ptOrigin.X, -1 * ptOrigin.Y, MatrixOrder.Append);
            m.Scale(fScaleFactor, fScaleFactor, MatrixOrder.Append);
            m.Translate(ptOrigin.X, ptOrigin.Y, MatrixOrder.Append);
            return m;
        }

        public static Matrix GetTranslationMatrix(Matrix m, PointF ptOrigin, PointF ptNewOrigin)
        {
            if (m == null)
                m = new Matrix();
            m.Translate(ptNewOrigin.X - ptOrigin.X, ptNewOrigin.Y - ptOrigin.Y, MatrixOrder.Append);
            return m;
        }

        public static Matrix GetRotateTransform(Matrix m, PointF ptOrigin, float fAngle)
        {
            if (m == null)
                m = new Matrix();
            m.Translate(-1 * ptOrigin.X, -1 * ptOrigin.Y, MatrixOrder.Append);
            m.Rotate(fAngle, MatrixOrder.Append);
            m.Translate(ptOrigin.X, ptOrigin.Y, MatrixOrder.Append);
            return m;
        }
    }
}
