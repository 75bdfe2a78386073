using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using MinibookCreator;
using MinibookCreator.Model;
using MinibookCreator.View;
using Xunit;

namespace Tests.Model
{
    public class ModelTests : IDisposable
    {
        private const string c_sRtfCaption = @"{\rtf1\ansi\deff0{\fonttbl{\f0 Arial;}}{\colortbl;\red255\green0\blue0;}\f0\fs40\cf1 A red caption\par}";

        private readonly string _sFolder = Path.Combine(Path.GetTempPath(), "ModelTests_" + Guid.NewGuid().ToString("N"));
        private readonly UserLookAndFeel _laf = new UserLookAndFeel();

        public ModelTests()
        {
            Directory.CreateDirectory(_sFolder);
            Program.settings = UserSettings.LoadFromXML(null);
        }

        public void Dispose()
        {
            Directory.Delete(_sFolder, true);
        }

        /// <summary>
        /// A new book as the main window makes it (NewMiniBook): one page with the default caption.
        /// </summary>
        private MiniBook NewBook()
        {
            MiniBook book = new MiniBook(_laf);
            book.Title = "New Mini-book";
            book.Pages.Add(new MiniBookPage(-1, 1, "Page 1", null, null, "Insert text here"));
            return book;
        }

        private static Bitmap NewPicture(int nWidth, int nHeight)
        {
            // Red follows x and green follows y, so a pixel tells where it came from.
            Bitmap bmp = new Bitmap(nWidth, nHeight);
            for (int x = 0; x < nWidth; x++)
            {
                for (int y = 0; y < nHeight; y++)
                {
                    bmp.SetPixel(x, y, Color.FromArgb(x * 255 / nWidth, y * 255 / nHeight, 100));
                }
            }
            return bmp;
        }

        private static IEnumerable<Color> Pixels(Image img)
        {
            Bitmap bmp = (Bitmap)img;
            for (int x = 0; x < bmp.Width; x++)
            {
                for (int y = 0; y < bmp.Height; y++)
                {
                    yield return bmp.GetPixel(x, y);
                }
            }
        }

        [Fact]
        public void SavedBookOpensWithTitlePagesPicturesCaptionsDividerFontsAndColours()
        {
            MiniBook book = NewBook();
            book.Title = "Our holiday";
            book.NewPageAt(2);
            book.NewPageAt(3);
            MiniBookPage pagePicture = book.Pages[1];
            pagePicture.PageImage = pagePicture.ProcessNewImage(NewPicture(60, 40));
            pagePicture.Caption = c_sRtfCaption;
            pagePicture.SplitterPosition = 120;
            // The galleries put a newly used font or colour at the front of the book's lists.
            book.Fonts.Insert(0, "Verdana");
            book.Colours.Insert(0, new ColorEx(Color.FromArgb(12, 34, 56)));
            List<string> lstSavedFonts = book.Fonts.ToList();
            List<Color> lstSavedColours = book.Colours.Select(c => (Color)c).ToList();
            string sFile = Path.Combine(_sFolder, "holiday.mbk");

            book.SaveAsync(sFile, 500);
            // A user with the first-start favourites opens the book.
            Program.settings = UserSettings.LoadFromXML(null);
            List<string> lstFavouriteFonts = Program.settings.FavouriteFonts.ToList();
            List<Color> lstFavouriteColours = Program.settings.FavouriteColours.Select(c => (Color)c).ToList();
            MiniBook loaded = new MiniBook(_laf, sFile);

            Assert.Equal("Our holiday", loaded.Title);
            Assert.Equal(sFile, loaded.CurrentFilename);
            Assert.Equal(new[] { 1, 2, 3 }, loaded.Pages.Select(p => p.PageNumber));
            // Ids are numbered by the database in saving order.
            Assert.Equal(new[] { 1, 2, 3 }, loaded.Pages.Select(p => p.PageID));
            Assert.Equal(new[] { "Insert text here", c_sRtfCaption, "Insert text here" }, loaded.Pages.Select(p => p.Caption));
            Assert.Equal(new[] { 190, 120, 190 }, loaded.Pages.Select(p => p.SplitterPosition));
            Assert.Null(loaded.Pages[0].PageImage);
            Assert.Equal(Pixels(pagePicture.PageImage), Pixels(loaded.Pages[1].PageImage));
            // The book takes the file's fonts and colours; the user's favourites stay as they were.
            Assert.Equal(lstSavedFonts, loaded.Fonts);
            Assert.Equal(lstSavedColours, loaded.Colours.Select(c => (Color)c));
            Assert.Equal(lstFavouriteFonts, Program.settings.FavouriteFonts);

            // A trial-format file stores no product version; it opens once its update is confirmed.
            CompactDatabase cdb = new CompactDatabase(sFile, CompactDatabaseOpenMode.OpenExisting);
            cdb.ExecuteNonQuery("DELETE FROM BookAttributes WHERE id = 'ProductVersion'");
            cdb.Close();
            MiniBook trial;
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) => Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList().ForEach(f => f.DialogResult = DialogResult.Yes);
                timer.Start();
                trial = new MiniBook(_laf, sFile);
            }
            Assert.Equal(loaded.Pages.Select(p => p.Caption), trial.Pages.Select(p => p.Caption));
        }

        /// <summary>
        /// One runner runs task after task, ended within the pause or shown at once, and hands a
        /// task's failure on to its caller.
        /// </summary>
        [Fact]
        public void BusyRunnerReturnsEachTasksOwnResultOrItsException()
        {
            List<object> lstResults = new List<object>();
            Exception exFailed = null, exRun = null;
            Thread thread = new Thread(() => exRun = Record.Exception(() =>
            {
                using (BusyTaskRunner runner = new BusyTaskRunner())
                {
                    lstResults.Add(runner.RunTask((args, r) => 1, null, 500));
                    lstResults.Add(runner.RunTask((args, r) => { Thread.Sleep(200); return 2; }, null, 0));
                    exFailed = Record.Exception(() => runner.RunTask((args, r) => { throw new IOException("disk full"); }, null, 0));
                }
            })) { IsBackground = true };
            thread.Start();
            // Mono hands every worker's completion to the thread that made the first window, this
            // one, so it pumps messages while it waits.
            for (int i = 0; i < 100 && thread.IsAlive; i++, Thread.Sleep(100))
            {
                Application.DoEvents();
            }

            Assert.False(thread.IsAlive);
            Assert.Null(exRun);
            Assert.Equal(new object[] { 1, 2 }, lstResults);
            Assert.IsType<IOException>(exFailed);
        }

        [Fact]
        public void PagesAddedAndDeletedKeepTheirNumbersInOrder()
        {
            MiniBook book = NewBook();
            book.NewPageAt(2);
            book.NewPageAt(3);
            book.NewPageAt(2);
            book.Pages[0].Caption = "first";
            book.Pages[1].Caption = "inserted";

            book.DeletePage(1);

            Assert.Equal(new[] { "inserted", "Insert text here", "Insert text here" }, book.Pages.Select(p => p.Caption));
            Assert.Equal(new[] { 1, 2, 3 }, book.Pages.Select(p => p.PageNumber));
        }

        [Theory]
        [InlineData(2, 4, "acdbe")]
        [InlineData(4, 2, "adbce")]
        [InlineData(5, 1, "eabcd")]
        public void MovedPageTakesItsNewNumberAndTheOthersCloseUp(int nPageNumber, int nNewPageNumber, string sOrder)
        {
            MiniBook book = NewBook();
            for (int i = 2; i <= 5; i++)
            {
                book.NewPageAt(i);
            }
            for (int i = 0; i < 5; i++)
            {
                book.Pages[i].Caption = ((char)('a' + i)).ToString();
            }

            book.MovePage(nPageNumber, nNewPageNumber);

            Assert.Equal(sOrder, string.Concat(book.Pages.Select(p => p.Caption)));
            Assert.Equal(new[] { 1, 2, 3, 4, 5 }, book.Pages.Select(p => p.PageNumber));
        }

        /// <summary>
        /// Too wide pictures lose their sides, too narrow ones their top and bottom, and pictures
        /// over 352 pixels high shrink to it; smaller ones are never enlarged.
        /// </summary>
        [Theory]
        [InlineData(1000, 200, 633, 200, 46, 0)]
        [InlineData(200, 1000, 190, 352, 0, 80)]
        [InlineData(800, 600, 469, 352, 0, 0)]
        [InlineData(100, 100, 100, 100, 0, 0)]
        public void NewPictureIsCroppedToTheAllowedShapeAndShrunk(int nWidth, int nHeight, int nNewWidth, int nNewHeight, int nTopLeftRed, int nTopLeftGreen)
        {
            Bitmap bmp = NewPicture(nWidth, nHeight);

            Image img = new MiniBookPage().ProcessNewImage(bmp);

            Assert.Equal(new Size(nNewWidth, nNewHeight), img.Size);
            Color colTopLeft = ((Bitmap)img).GetPixel(0, 0);
            Assert.InRange(colTopLeft.R, nTopLeftRed - 2, nTopLeftRed + 2);
            Assert.InRange(colTopLeft.G, nTopLeftGreen - 2, nTopLeftGreen + 2);
            Assert.Equal(new Size(nWidth, nHeight), bmp.Size);
        }

        /// <summary>
        /// Sheet order 3 2 1 8 over 4 5 6 7; the top row is printed upside down. With a 4 mm
        /// gutter each page shrinks to 70.25 mm wide, keeps its gutter edge 4 mm in from the slot
        /// edge and stays centred in the slot's height; page 9 starts the next sheet in slot 1.
        /// A 10 mm printer margin at the sheet's top and bottom shortens each page to 95 mm from
        /// its outer edge, so the page keeps its shape at 67.18 mm wide, nearer the fold.
        /// </summary>
        [Theory]
        [InlineData(1, 148f, 0f, true, false)]
        [InlineData(2, 74f, 0f, true, true)]
        [InlineData(3, 0f, 0f, true, false)]
        [InlineData(4, 0f, 105f, false, false)]
        [InlineData(5, 74f, 105f, false, true)]
        [InlineData(6, 148f, 105f, false, false)]
        [InlineData(7, 222f, 105f, false, true)]
        [InlineData(8, 222f, 0f, true, true)]
        [InlineData(9, 148f, 0f, true, false)]
        [InlineData(1, 148f, 0f, true, false, 10f, 67.18f)]
        [InlineData(5, 74f, 105f, false, true, 10f, 67.18f)]
        public void PrintGuidePlacesEachPageInItsSlot(int nPageNumber, float fSlotLeft, float fSlotTop, bool bInverted, bool bGutterLeft, float fMarginMM = 0, float fWidth = 70.25f)
        {
            MiniBookPage page = new MiniBookPage(-1, nPageNumber, "Page", null, null, "Insert text here", 190);

            MiniPagePrintGuide guide = page.GetPrintGuide(4, new RectangleF(0, fMarginMM, 297, 210 - 2 * fMarginMM));

            RectangleF rectPage = guide.PageRectangleMM;
            Assert.Equal(bInverted, guide.Inverted);
            Assert.Equal(bGutterLeft ? MiniPagePrintGuide.enumGutterLocation.Left : MiniPagePrintGuide.enumGutterLocation.Right, guide.GutterLocation);
            Assert.Equal(fWidth, rectPage.Width, 2);
            Assert.Equal(bGutterLeft ? fSlotLeft + 4 : fSlotLeft + 74.25f - 4, bGutterLeft ? rectPage.Left : rectPage.Right, 2);
            Assert.Equal(fSlotTop + 52.5f + (bInverted ? fMarginMM : -fMarginMM) / 2, rectPage.Top + rectPage.Height / 2, 2);
            // The picture sits above the caption on the folded page, so below it on an inverted
            // slot.
            MiniPageItemImage mpi = new MiniPageItemImage(page, new Rectangle(0, 0, page.ImageSize.Width, page.ImageSize.Height), new Bitmap(200, 100));
            RectangleF rectImage = guide.GetItemBoxMM(mpi.GetItemBox());
            RectangleF rectCaption = guide.GetItemBoxMM(new Rectangle(0, page.SplitterPosition + page.SplitterHeight, page.CaptionSize.Width, page.CaptionSize.Height));
            Assert.Equal(bInverted, rectImage.Top > rectCaption.Top);
            Assert.True(rectPage.Contains(rectImage) && rectPage.Contains(rectCaption));
        }

        /// <summary>
        /// A picture keeps its shape in the picture box: a wide one fills the width and is centred
        /// in the height, a tall one the other way round. At 300 dpi it is printed from about 11.8
        /// pixels per millimetre of its box.
        /// </summary>
        [Theory]
        [InlineData(200, 100, 0, 27, 272, 136, 803, 402)]
        [InlineData(100, 200, 88, 0, 95, 190, 281, 561)]
        public void PicturePrintsCentredInItsBoxWithItsShape(int nWidth, int nHeight, int nX, int nY, int nBoxWidth, int nBoxHeight, int nPrintWidth, int nPrintHeight)
        {
            MiniPageItemImage mpi = new MiniPageItemImage(new MiniBookPage(), new Rectangle(0, 0, 272, 190), new Bitmap(nWidth, nHeight));

            Assert.Equal(new Rectangle(nX, nY, nBoxWidth, nBoxHeight), mpi.GetItemBox());
            SizeF szBoxMM = MiniPagePrintGuide.GetItemSizeMM(mpi.GetItemBox().Size);
            Assert.Equal(new Size(nPrintWidth, nPrintHeight), MiniPagePrintGuide.GetPrintGuide(1).GetScaledImageSizeForPrinting(szBoxMM, 300));
        }

        [Fact]
        public void RtfCaptionIsRenderedIntoAnImageOfTheCaptionBox()
        {
            MiniBookPage page = new MiniBookPage(-1, 1, "Page 1", null, null, c_sRtfCaption, 190);
            MiniPageItemCaption mpc = new MiniPageItemCaption(page,
                new Rectangle(0, page.SplitterPosition + page.SplitterHeight, page.CaptionSize.Width, page.CaptionSize.Height),
                page.Caption);

            Image img = mpc.RenderCaption();

            Assert.Equal(mpc.GetItemBox().Size, img.Size);
            Assert.Contains(Pixels(img), c => c.R > 200 && c.G < 80 && c.B < 80);
        }

        [Fact]
        public void FontThumbnailCacheIsReadBackFromItsXml()
        {
            ImageCache cache = new ImageCache();
            cache.Add("Arial", NewPicture(64, 50));
            cache.Add("Courier New", NewPicture(50, 40));
            cache.Add("Symbol", null);

            ImageCache loaded = ImageCache.LoadXML(cache.SaveXML());

            Assert.Equal(new[] { "Arial", "Courier New", "Symbol" }, loaded.Keys);
            Assert.Equal(Pixels(cache["Courier New"]), Pixels(loaded["Courier New"]));
            Assert.Null(loaded["Symbol"]);
        }

        /// <summary>
        /// Colours come back equal, named state included, so black by name and black by value
        /// stay two entries.
        /// </summary>
        [Fact]
        public void SettingsAreReadBackFromTheirXml()
        {
            UserSettings settings = UserSettings.LoadFromXML(null);
            settings.Skin = "Lilian";
            settings.DefaultTextColour = Color.FromArgb(12, 34, 56);
            settings.DefaultFont = "Courier New";
            settings.FavouriteFonts.Add("Verdana");
            settings.FavouriteColours.Add(new ColorEx(Color.FromArgb(0, 0, 0)));
            settings.FavouriteColours.Add(new ColorEx(Color.LightGray));

            UserSettings loaded = UserSettings.LoadFromXML(settings.SaveToXML());

            Assert.Equal("Lilian", loaded.Skin);
            Assert.Equal(Color.FromArgb(12, 34, 56), loaded.DefaultTextColour);
            Assert.Equal("Courier New", loaded.DefaultFont);
            Assert.Equal(settings.FavouriteFonts, loaded.FavouriteFonts);
            Assert.Equal(settings.FavouriteColours.Select(c => (Color)c), loaded.FavouriteColours.Select(c => (Color)c));
            Assert.Contains(Color.Black, loaded.FavouriteColours.Select(c => (Color)c));
        }
    }
}
