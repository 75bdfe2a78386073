/*
 * Each test starts from a fresh main window over default user settings, with the generic serif
 * family as a favourite font and an empty recent-files list. Helpers find controls by type, tool
 * strip items by text and private fields by reflection; tests then check pages, captions, saved
 * files, printouts and the Dirty flag. The stored SettingsXML and MRUXML are read when the test
 * object is built, then written back and saved in Dispose, so a run leaves the saved settings as
 * it found them. Modal dialogs are answered from a timer started before the command that opens
 * them, because that command does not return until its dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars.Ribbon;
using MinibookCreator;
using MinibookCreator.Model;
using MinibookCreator.View;
using Xunit;
using StoredSettings = MinibookCreator.Properties.Settings;

namespace Tests.Editing
{
    /// <summary>
    /// Drives the main window as a user does: ribbon and menu commands are clicked through their
    /// realised tool strip items, gallery swatches through their buttons, dialogs are answered.
    /// </summary>
    public class EditingTests : IDisposable
    {
        private readonly string _sFolder = Path.Combine(Path.GetTempPath(), "EditingTests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// These field initialisers run before the constructor body empties MRUXML, so they capture
        /// the values from before the test.
        /// </summary>
        private readonly string _sStoredSettingsXML = StoredSettings.Default.SettingsXML;
        private readonly string _sStoredMRUXML = StoredSettings.Default.MRUXML;
        private frmMiniBookCreator2 _frm;

        public EditingTests()
        {
            Directory.CreateDirectory(_sFolder);
            Program.settings = UserSettings.LoadFromXML(null);
            // This serif family is the one whose font swatch the caption test clicks.
            Program.settings.FavouriteFonts.Add(FontFamily.GenericSerif.Name);
            // The empty list means the Save test can reopen "book.mbk" only through its own save.
            StoredSettings.Default.MRUXML = "";
            OpenMainWindow();
        }

        /// <summary>
        /// The main window as the program starts it.
        /// </summary>
        private void OpenMainWindow()
        {
            _frm = new frmMiniBookCreator2(new string[0]);
            _frm.Show();
            // Pending messages are handled before the test starts looking for controls.
            Application.DoEvents();
        }

        private void CloseMainWindow()
        {
            // Dirty is cleared first, so closing runs as it does for an unchanged book, whatever
            // the test left behind.
            _frm.Dirty = false;
            _frm.Close();
            _frm.Dispose();
        }

        public void Dispose()
        {
            CloseMainWindow();
            StoredSettings.Default.SettingsXML = _sStoredSettingsXML;
            StoredSettings.Default.MRUXML = _sStoredMRUXML;
            StoredSettings.Default.Save();
            Directory.Delete(_sFolder, true);
        }

        #region helpers

        private static IEnumerable<Control> AllControls(Control c)
        {
            // Walks the tree depth-first: each control, then all of its descendants.
            return c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(AllControls(x)));
        }

        private static IEnumerable<ToolStripItem> AllItems(ToolStripItemCollection items)
        {
            // Drop-down items are walked recursively, so menu entries nested under drop-downs can
            // also be found by text.
            return items.Cast<ToolStripItem>().SelectMany(i => new[] { i }.Concat(i is ToolStripDropDownItem dd ? AllItems(dd.DropDownItems) : new ToolStripItem[0]));
        }

        private T Find<T>()
        {
            return AllControls(_frm).OfType<T>().First();
        }

        private T Field<T>(string sName)
        {
            // A wrong name makes GetField return null, and the GetValue call then throws.
            return (T)typeof(frmMiniBookCreator2).GetField(sName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_frm);
        }

        private ToolStripItem Command(string sText)
        {
            // Text must match exactly, mnemonic '&' included, as in "&Print"; when two items share
            // a text, the first one found wins.
            return AllControls(_frm).OfType<ToolStrip>().SelectMany(ts => AllItems(ts.Items)).First(i => i.Text == sText);
        }

        private void Click(string sText)
        {
            Command(sText).PerformClick();
            Application.DoEvents();
        }

        private static void Raise(Control c, string sOnEvent, EventArgs e)
        {
            // The protected On… method is chosen by the runtime type of e, so a MouseEventArgs
            // picks OnMouseDown(MouseEventArgs) and EventArgs.Empty picks OnClick(EventArgs).
            c.GetType().GetMethod(sOnEvent, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null).Invoke(c, new object[] { e });
            Application.DoEvents();
        }

        /// <summary>
        /// The gallery button of the item whose Tag is the font name or colour.
        /// </summary>
        private CheckBox Swatch(object tag)
        {
            // Color.Equals also compares whether a colour is named, so Color.Red will not find a
            // swatch tagged with Color.FromArgb(255, 0, 0).
            return AllControls(_frm).OfType<CheckBox>().First(c => c.Tag is GalleryItem gi && gi.Tag.Equals(tag));
        }

        /// <summary>
        /// Types as the keyboard does, one WM_CHAR message per character.
        /// </summary>
        private static void Type(Control c, string sText)
        {
            // WndProc is protected, so it is called through reflection; c.Handle creates the
            // handle if there is none yet, and wParam carries the character code.
            MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (char ch in sText)
                wndProc.Invoke(c, new object[] { Message.Create(c.Handle, 0x0102, (IntPtr)ch, IntPtr.Zero) });
            Application.DoEvents();
        }

        /// <summary>
        /// Runs the action, answering the modal dialog it opens.
        /// </summary>
        private static void WithDialog(Action open, Action<Form> answer)
        {
            // This is a Windows Forms timer, so its Tick runs on the UI thread inside the dialog's
            // modal loop. It polls every 100 ms and stops before answering, so the answer is never
            // given twice.
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    Form dlg = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && f.Visible);
                    if (dlg == null) return;
                    timer.Stop();
                    answer(dlg);
                };
                timer.Start();
                open();
            }
        }

        private static void ChooseFile(Form dlg, string sPath)
        {
            // The file name goes into the first editable combo box, and the button is named Save
            // or Open depending on the dialog.
            AllControls(dlg).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = sPath;
            AllControls(dlg).OfType<Button>().First(b => b.Text == "Save" || b.Text == "Open").PerformClick();
        }

        #endregion helpers

        [Fact]
        public void AddMoveDeleteAndGoToPages_TheThumbnailsAndDirtyFollow()
        {
            ThumbnailList thl = Find<ThumbnailList>();
            MiniBookPageView pv = Find<MiniBookPageView>();
            Assert.False(_frm.Dirty);

            // The book starts with one page, so two new pages make three, and the newest is
            // selected.
            Click("New Page");
            Click("New Page");
            MiniBookPage third = pv.Page;
            Assert.True(_frm.Dirty);
            Assert.Equal(3, thl.Items.Count);
            Assert.Equal(2, thl.SelectedIndex);
            Assert.Same(third, thl.Items[2]);

            _frm.Dirty = false;
            Click("Move Up");
            Assert.True(_frm.Dirty);
            Assert.Same(third, thl.Items[1]);
            Assert.Equal(1, thl.SelectedIndex);
            // Moving a page renumbers all pages, so the numbers still run 1, 2, 3.
            Assert.Equal(new[] { 1, 2, 3 }, thl.Items.Cast<MiniBookPage>().Select(p => p.PageNumber));

            Field<Button>("btnFirst").PerformClick();
            Assert.Same(thl.Items[0], pv.Page);
            Assert.Equal(0, thl.SelectedIndex);
            thl.SelectedIndex = 2;
            Assert.Same(thl.Items[2], pv.Page);
            // From index 2, Previous goes to index 1, where the moved page now sits.
            Field<Button>("btnPrev").PerformClick();
            Assert.Same(third, pv.Page);

            _frm.Dirty = false;
            Click("Delete Page");
            Assert.True(_frm.Dirty);
            Assert.Equal(2, thl.Items.Count);
            Assert.DoesNotContain(third, thl.Items.Cast<MiniBookPage>());
            // Deleting the shown page removes it, shows the first page and renumbers the rest to
            // 1, 2.
            Assert.Same(thl.Items[0], pv.Page);
            Assert.Equal(new[] { 1, 2 }, thl.Items.Cast<MiniBookPage>().Select(p => p.PageNumber));
        }

        [Fact]
        public void DoubleClickingAThumbnail_SetsThePagePictureCroppedToTheAllowedShape()
        {
            string sPicture = Path.Combine(_sFolder, "wide.png");
            using (Bitmap bmp = new Bitmap(1000, 200))
                bmp.Save(sPicture);
            MiniBookPageView pv = Find<MiniBookPageView>();

            WithDialog(() => Raise(Find<ThumbnailList>(), "OnDoubleClick", EventArgs.Empty), dlg => ChooseFile(dlg, sPicture));

            // The 1000 × 200 picture keeps its height of 200 and is cut to a width of 633.
            Assert.Equal(new Size(633, 200), pv.Page.PageImage.Size);
            Assert.Same(pv.Page.PageImage, pv.Image);
            Assert.True(_frm.Dirty);
        }

        [Fact]
        public void CaptionFontAndColour_ApplyToTheSelection_OrWithoutOneToTheNextTypedCharacter()
        {
            MiniBookPageView pv = Find<MiniBookPageView>();
            RichEditControlML red = pv.CaptionEditor;
            string sSerif = FontFamily.GenericSerif.Name;

            // Selects "Insert", the first 6 characters of the default caption "Insert text here",
            // and makes it red and serif.
            red.Select(0, 6);
            Raise(Swatch(Color.Red), "OnClick", EventArgs.Empty);
            Raise(Swatch(sSerif), "OnClick", EventArgs.Empty);
            // With the caret at the end and nothing selected, blue applies only to the characters
            // typed next.
            red.Select(red.TextLength, 0);
            Raise(Swatch(Color.Blue), "OnClick", EventArgs.Empty);
            Type(red, "xy");

            Assert.True(_frm.Dirty);
            // The page's caption, read back as the printout reads it.
            using (RichTextBox rtb = new RichTextBox { Rtf = pv.Page.Caption })
            {
                Assert.StartsWith("Insert text herexy", rtb.Text);
                rtb.Select(0, 6);
                Assert.Equal(Color.Red.ToArgb(), rtb.SelectionColor.ToArgb());
                Assert.Equal(sSerif, rtb.SelectionFont.Name);
                // Indices 7 to 10 are "text", left untouched; "xy" starts at 16, directly after
                // the 16 characters of the default text.
                rtb.Select(7, 4);
                Assert.Equal(Color.Black.ToArgb(), rtb.SelectionColor.ToArgb());
                Assert.NotEqual(sSerif, rtb.SelectionFont.Name);
                rtb.Select(16, 2);
                Assert.Equal(Color.Blue.ToArgb(), rtb.SelectionColor.ToArgb());
            }

            red.Select(7, 4);
            float fSize = red.SelectionFont.Size;
            Click("Bigger");
            red.Select(7, 4);
            // Bigger enlarges the selected text from its earlier size.
            Assert.True(red.SelectionFont.Size > fSize);
        }

        [Theory]
        [InlineData(-500, 60)]
        [InlineData(40, 230)]
        [InlineData(500, 352)]
        public void DraggingTheDivider_SharesThePageBetweenPictureAndCaption(int nDrag, int nSplitterPosition)
        {
            MiniBookPageView pv = Find<MiniBookPageView>();
            Panel pnlDivider = pv.Controls.OfType<Panel>().Single();
            // The pointer leaves the window: a divider dragged under it would get real moves too.
            Cursor.Position = Point.Empty;
            _frm.Dirty = false;

            // The press is at (10, 2), and the move and release are at 2 + nDrag, so the divider
            // travels nDrag pixels.
            Raise(pnlDivider, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 10, 2, 0));
            Raise(pnlDivider, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 10, 2 + nDrag, 0));
            Raise(pnlDivider, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 10, 2 + nDrag, 0));

            Assert.Equal(nSplitterPosition, pv.Page.SplitterPosition);
            // The caption editor follows the divider: it starts at the divider's bottom edge and
            // takes the page's caption size.
            Assert.Equal(pnlDivider.Bottom, pv.CaptionEditor.Top);
            Assert.Equal(pv.Page.CaptionSize, pv.CaptionEditor.Size);
            Assert.True(_frm.Dirty);
        }

        [Fact]
        public void CustomColourPicker_OkAddsANumberedColourAndColoursTheSelection()
        {
            RichEditControlML red = Find<MiniBookPageView>().CaptionEditor;
            Color colCustom = Color.FromArgb(10, 200, 30);
            // The swatches' container; its parent holds one button, the one that opens the custom
            // colour picker.
            Control flpColours = Swatch(Color.Black).Parent;
            red.Select(0, 6);

            Raise(flpColours.Parent.Controls.OfType<Button>().Single(), "OnClick", EventArgs.Empty);
            Assert.True(Field<Control>("popupPicker").Visible);
            Field<CustomColorPicker>("picker").Color = colCustom;
            Field<Button>("btnPickerOK").PerformClick();
            Application.DoEvents();

            // The new colour goes first in the gallery, as a checked swatch titled "Custom Colour
            // " plus a number, and is applied to the selection.
            CheckBox chkFirst = flpColours.Controls.Cast<CheckBox>().First();
            Assert.StartsWith("Custom Colour ", ((GalleryItem)chkFirst.Tag).Caption);
            Assert.Equal(colCustom, ((GalleryItem)chkFirst.Tag).Tag);
            Assert.True(chkFirst.Checked);
            red.Select(0, 6);
            Assert.Equal(colCustom.ToArgb(), red.SelectionColor.ToArgb());
        }

        [Fact]
        public void SaveAsAndSave_ThenReopenFromTheRecentFilesAfterARestart()
        {
            string sFile = Path.Combine(_sFolder, "book.mbk");
            RichEditControlML red = Find<MiniBookPageView>().CaptionEditor;
            // Save and Save As stay disabled until the book changes.
            Assert.False(Command("Save").Enabled);
            Assert.False(Command("Save As").Enabled);

            red.Select(0, 0);
            Type(red, "Hello ");
            Assert.True(Command("Save").Enabled);
            Assert.True(Command("Save As").Enabled);
            WithDialog(() => Click("Save As"), dlg => ChooseFile(dlg, sFile));
            Assert.True(File.Exists(sFile));
            Assert.False(_frm.Dirty);
            // Saving clears Dirty, which disables Save again.
            Assert.False(Command("Save").Enabled);
            Click("New Page");
            // The book now has a file name, so Save writes to it without a dialog.
            Click("Save");
            Assert.False(_frm.Dirty);

            CloseMainWindow();
            OpenMainWindow();
            // After the restart the saved book appears as a recent-files item named after the
            // file, and clicking it opens the book.
            Click("book.mbk");

            Assert.Equal(2, Find<ThumbnailList>().Items.Count);
            Assert.StartsWith("Hello Insert text here", Find<MiniBookPageView>().CaptionEditor.Text);
            Assert.StartsWith("book", _frm.Text);

            // A save that fails leaves the window enabled, so the book can still be saved elsewhere.
            Directory.Delete(_sFolder, true);
            _frm.Dirty = true;
            // The save's exception comes out of PerformClick into the test.
            Assert.ThrowsAny<Exception>(() => Click("Save"));
            Assert.True(_frm.Enabled);
            Directory.CreateDirectory(_sFolder);
        }

        [Fact]
        public void PrintPreview_RendersEverySheet_EightPagesToALandscapeSheet()
        {
            // Eight new pages plus the first make nine, so at eight pages to a sheet the preview
            // has two sheets.
            for (int i = 0; i < 8; i++)
                Click("New Page");
            PreviewPrintController pc = new PreviewPrintController();

            WithDialog(() => Click("Print Pre&view"), dlg =>
            {
                PrintDocument pd = ((PrintPreviewDialog)dlg).Document;
                // The controller is swapped in before Print, so the rendered sheets are collected
                // in pc, where the test can read them.
                pd.PrintController = pc;
                pd.Print();
                dlg.Close();
            });

            Assert.Equal(2, pc.GetPreviewPageInfo().Length);
            Bitmap bmSheet = (Bitmap)pc.GetPreviewPageInfo()[0].Image;
            Assert.True(bmSheet.Width > bmSheet.Height);
            // Every slot of the first sheet, four across and two down, holds some ink.
            int nSlotWidth = bmSheet.Width / 4, nSlotHeight = bmSheet.Height / 2;
            // Slot 5, for example, is column 5 % 4 = 1 and row 5 / 4 = 1; the slot passes if any
            // pixel in it has brightness below 0.5.
            for (int nSlot = 0; nSlot < 8; nSlot++)
                Assert.Contains(Enumerable.Range(0, nSlotWidth * nSlotHeight), i => bmSheet.GetPixel(nSlot % 4 * nSlotWidth + i % nSlotWidth, nSlot / 4 * nSlotHeight + i / nSlotWidth).GetBrightness() < 0.5f);
        }

        /// <summary>
        /// Prints to the default printer, the CUPS PDF printer that .ci/run sets up, whose files
        /// land in ~/PDF; a page range chosen in the dialog counts sheets.
        /// </summary>
        [Theory]
        [InlineData(null, 2)]
        [InlineData("2", 1)]
        public void Print_SendsTwoSheetsForNinePagesToThePrinter_OrTheSheetsOfTheRangeChosen(string sSheet, int nSheets)
        {
            // The PDF printer writes its output into this folder.
            string sOutput = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "PDF");
            Directory.CreateDirectory(sOutput);
            DateTime dtBefore = DateTime.UtcNow; // a restarted cupsd may count jobs from 1 again and write over an older file
            for (int i = 0; i < 8; i++)
                Click("New Page");

            WithDialog(() => Click("&Print"), dlg =>
            {
                if (sSheet != null)
                {
                    // Both the from and the to boxes get the same sheet number, so "2" prints only
                    // the second sheet.
                    Control grpRange = AllControls(dlg).OfType<GroupBox>().First(g => g.Text == "Print range");
                    grpRange.Controls.OfType<RadioButton>().First(r => r.Text == "Pa&ges").Checked = true;
                    foreach (TextBox txt in grpRange.Controls.OfType<TextBox>())
                        txt.Text = sSheet;
                }
                AllControls(dlg).OfType<Button>().First(b => b.Text == "OK").PerformClick();
            });

            string sPdf = null;
            // Polls every 100 ms for at most 60 s for a PDF written since the test began that ends
            // in %%EOF, which shows the file is complete.
            for (int i = 0; i < 600 && sPdf == null; i++, System.Threading.Thread.Sleep(100))
                sPdf = Directory.GetFiles(sOutput, "*.pdf").FirstOrDefault(f => File.GetLastWriteTimeUtc(f) >= dtBefore && File.ReadAllText(f).TrimEnd().EndsWith("%%EOF"));
            Assert.NotNull(sPdf);
            // The \b after Page keeps "/Type /Pages" out of the count, so only page objects are
            // counted.
            Assert.Equal(nSheets, System.Text.RegularExpressions.Regex.Matches(File.ReadAllText(sPdf), @"/Type\s*/Page\b").Count);
        }
    }
}
