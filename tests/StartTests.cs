/*
 * Drives the program's start-up path, its main form and its settings form in process. Tests store
 * user settings as XML and point Program.LoadSettingsAndTemplates at a folder of template files.
 * They then build forms and check what the forms read, show and save. Program.settings and
 * Program.lstTemplates are static and shared, so each test reloads them before building a form.
 * The stored settings XML is captured when the instance is built, and Dispose writes it back and
 * saves it.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using MinibookCreator;
using MinibookCreator.Model;
using MinibookCreator.View;
using Xunit;
using StoredSettings = MinibookCreator.Properties.Settings;

namespace Tests.Start
{
    public class StartTests : IDisposable
    {
        private readonly string _sFolder = Path.Combine(Path.GetTempPath(), "StartTests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Captured before any test changes the stored settings, so Dispose can restore them.
        /// </summary>
        private readonly string _sStoredSettingsXML = StoredSettings.Default.SettingsXML;

        public StartTests()
        {
            Directory.CreateDirectory(_sFolder);
        }

        public void Dispose()
        {
            StoredSettings.Default.SettingsXML = _sStoredSettingsXML;
            StoredSettings.Default.Save();
            Directory.Delete(_sFolder, true);
        }

        [Fact]
        public void StartReadsStoredSettingsAndTemplates_ClosingStoresSettingsForTheNextStart()
        {
            // Only the .mbk files become templates, titled by file name without extension;
            // notes.txt is ignored.
            foreach (string sName in new[] { "Alpha.mbk", "Beta.mbk", "notes.txt" })
                File.WriteAllText(Path.Combine(_sFolder, sName), "");
            // Loading from null gives the default settings, which are changed here and stored as
            // the XML the program reads at start.
            UserSettings stored = UserSettings.LoadFromXML(null);
            stored.Skin = "Office 2007 Blue";
            StoredSettings.Default.SettingsXML = stored.SaveToXML();

            Program.LoadSettingsAndTemplates(_sFolder);

            Assert.Equal("Office 2007 Blue", Program.settings.Skin);
            Assert.Equal(new[] { "Alpha", "Beta" }, Program.lstTemplates.Select(t => t.Title).OrderBy(s => s));
            Assert.Equal(Path.Combine(_sFolder, "Beta.mbk"), Program.lstTemplates.Single(t => t.Title == "Beta").Filename);

            // The skin is changed while the form is open. Reloading after Close still finds
            // Caramel, so closing must write the settings back. The missing folder gives an empty
            // template list without failing.
            using (frmMiniBookCreator2 frm = new frmMiniBookCreator2(new string[0]))
            {
                frm.Show();
                Application.DoEvents();
                Program.settings.Skin = "Caramel";
                frm.Close();
            }
            Program.LoadSettingsAndTemplates(Path.Combine(_sFolder, "missing"));

            Assert.Equal("Caramel", Program.settings.Skin);
            Assert.Empty(Program.lstTemplates);
        }

        /// <summary>
        /// Mono drops the formatting of RTF set before the editor is shown, and the file given at
        /// start is loaded by the constructor.
        /// </summary>
        [Fact]
        public void BookGivenAtStartShowsPage1CaptionWithItsFontAndColour_Unchanged()
        {
            Program.LoadSettingsAndTemplates(_sFolder);
            string sFile = Path.Combine(_sFolder, "Red.mbk");
            MiniBook mb = new MiniBook(new UserLookAndFeel());
            // The caption RTF sets a DejaVu Serif font and a red colour-table entry. Both must
            // survive loading, and showing the page must leave the book not dirty.
            mb.Pages.Add(new MiniBookPage(-1, 1, "Page 1", null, null, @"{\rtf1\ansi{\fonttbl{\f0 DejaVu Serif;}}{\colortbl;\red255\green0\blue0;}\f0\fs28\cf1 A red hat\par}", 190));
            mb.Save(sFile);

            using (frmMiniBookCreator2 frm = new frmMiniBookCreator2(new[] { sFile }))
            {
                frm.Show();
                Application.DoEvents();
                // Finds the page view by control name, searching nested controls too.
                string sRtf = frm.Controls.Find("pvPage", true).OfType<MiniBookPageView>().Single().CaptionEditor.Rtf;
                Assert.Contains("DejaVu Serif", sRtf);
                Assert.Contains(@"\red255\green0\blue0", sRtf);
                Assert.False(frm.Dirty);
                frm.Close();
            }
        }

        [Fact]
        public void FormBuiltWithATemplateOpensACopyOfItAsANewBook()
        {
            Program.LoadSettingsAndTemplates(_sFolder);
            string sName = "Template-" + Guid.NewGuid().ToString("N") + ".mbk";
            string sTemplate = Path.Combine(_sFolder, sName);
            MiniBook mb = new MiniBook(new UserLookAndFeel());
            mb.Pages.Add(new MiniBookPage(-1, 1, "Page 1", null, null, "From the template", 190));
            mb.Save(sTemplate);
            byte[] abTemplate = File.ReadAllBytes(sTemplate);
            // The form copies the template under the same name into the Templates folder in the
            // user's application data. The unique name keeps the copy apart from other files
            // there, and finally deletes it.
            string sCopy = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "WellaDor", "MinibookCreator", "Templates", sName);
            try
            {
                using (frmMiniBookCreator2 frm = new frmMiniBookCreator2(new MiniBookTemplate("Template", "", "", null, null, sTemplate)))
                {
                    Assert.Equal(abTemplate, File.ReadAllBytes(sCopy));
                    Assert.Equal(abTemplate, File.ReadAllBytes(sTemplate));
                    // The original template stays byte for byte the same, and the form caption
                    // marks a new book.
                    Assert.StartsWith("New book", frm.Text);
                }
            }
            finally
            {
                File.Delete(sCopy);
            }
        }

        /// <summary>
        /// The template shipped beside the program, opened from the list the program builds at
        /// start, gives a book with the default favourite fonts and colours.
        /// </summary>
        [Fact]
        public void ShippedStoryTemplateGivesABookWithTheDefaultFontsAndColours()
        {
            // Uses the Templates folder beside the program assembly, which must hold a template
            // titled Story.
            Program.LoadSettingsAndTemplates(Path.Combine(Path.GetDirectoryName(typeof(Program).Assembly.Location), "Templates"));
            UserSettings defaults = UserSettings.LoadFromXML(null);
            using (frmMiniBookCreator2 frm = new frmMiniBookCreator2(Program.lstTemplates.Single(t => t.Title == "Story")))
            {
                // The book is held only in a private field, so it is read by reflection.
                MiniBook mb = (MiniBook)typeof(frmMiniBookCreator2).GetField("_mb", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frm);
                Assert.Equal(defaults.FavouriteFonts, mb.Fonts);
                // Each entry is cast to Color, so the two collections are compared by colour
                // value.
                Assert.Equal(defaults.FavouriteColours.Select(c => (Color)c), mb.Colours.Select(c => (Color)c));
            }
        }

        [Theory]
        [InlineData("OK", "Office 2007 Blue")]
        [InlineData("Cancel", "Caramel")]
        public void OptionsShowEachPickedSkin_OnlyOKKeepsIt(string sButton, string sKeptSkin)
        {
            UserSettings settings = UserSettings.LoadFromXML(null);
            settings.Skin = "Caramel";
            string sShownSkin = null;
            using (frmSettings f = new frmSettings(settings))
            {
                // Selecting the item raises the event at once, before any button. Cancel raises it
                // again with the original skin, so afterwards the shown and kept skins agree.
                f.SkinChanged += s => sShownSkin = s;
                f.Show();
                f.Controls.OfType<ListBox>().Single().SelectedItem = "Office 2007 Blue";
                Assert.Equal("Office 2007 Blue", sShownSkin);
                f.Controls.OfType<Button>().Single(b => b.Text == sButton).PerformClick();
                f.Close();
            }
            Assert.Equal(sKeptSkin, settings.Skin);
            Assert.Equal(sKeptSkin, sShownSkin);
        }
    }
}
