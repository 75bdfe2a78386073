/*
 * Keeps a mini-book in memory (a title, an ordered page list, favourite fonts and colours, and the
 * path it was last loaded from or saved to) and stores it as a SQL Server Compact database file.
 * Loading reads the ProductVersion attribute first and asks the user about files from other
 * versions. It then picks a loader delegate from the file's major.minor.build string and runs it
 * through a BusyTaskRunner, closing the database on every path. Saving deletes any existing file,
 * rebuilds the full current schema, and writes attributes, pages, fonts and colours in that order.
 * The page methods keep each page's PageNumber equal to its list index plus one.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DevExpress.XtraEditors;
using System.Windows.Forms;
using System.Drawing;
using System.Data.SqlServerCe;
using System.Data;
using System.IO;
using System.ComponentModel;

using VelreLia.General;
using MinibookCreator.View;

namespace MinibookCreator.Model
{
    /// <summary>
    /// Built either empty with default values or from a file; after the first constructor the page
    /// list is empty.
    /// </summary>
    public class MiniBook
    {
        /// <summary>
        /// Base name for a new book's path; GetAvailableFilename appends a counter when a file with
        /// this name already exists.
        /// </summary>
        private const string const_sDefaultFilename = "WelcomeBooklet";
        private const string const_sDefaultExtension = "mbk";

        private String _sTitle;
        /// <summary>
        /// Kept in page order; the page methods rely on index i holding page number i + 1.
        /// </summary>
        private List<MiniBookPage> _pages;
        /// <summary>
        /// Holds a default path in the Personal folder until a load succeeds or Save completes.
        /// </summary>
        private String _sCurrentFilename;
        /// <summary>
        /// Passed to every XtraMessageBox shown while loading, so those dialogs follow this look
        /// and feel.
        /// </summary>
        private DevExpress.LookAndFeel.UserLookAndFeel _CurrentLookAndFeel;
        /// <summary>
        /// Wraps the settings lists for a default book, or holds the file's own lists after a
        /// 1.0.4-format load.
        /// </summary>
        private BindingList<string> _lstFonts;
        private BindingList<ColorEx> _lstColours;

        /// <summary>
        /// Create a new MiniBook
        /// </summary>
        /// <param name="laf"></param>
        public MiniBook(DevExpress.LookAndFeel.UserLookAndFeel laf)
        {
            this.CurrentLookAndFeel = laf;
            CreateDefaultMiniBook();
        }

        private void CreateDefaultMiniBook()
        {
            // Set default values
            _sTitle = "New MiniBook";
            _pages = new List<MiniBookPage>();
            // Never points at an existing file: if WelcomeBooklet.mbk already exists in the
            // Personal folder, the path becomes WelcomeBooklet1.mbk, then WelcomeBooklet2.mbk, and
            // so on.
            _sCurrentFilename = GetAvailableFilename(Environment.GetFolderPath(Environment.SpecialFolder.Personal), const_sDefaultFilename, const_sDefaultExtension);
            // BindingList wraps the list it is given rather than copying it, so edits made through
            // Fonts and Colours reach the settings lists themselves.
            _lstFonts = new BindingList<string>(Program.settings.FavouriteFonts);
            _lstColours = new BindingList<ColorEx>(Program.settings.FavouriteColours);
        }

        /// <summary>
        /// Chains to the first constructor, so the look and feel is set and the page list is empty
        /// before the file is read; 500 is passed as the delay before the busy display.
        /// </summary>
        public MiniBook(DevExpress.LookAndFeel.UserLookAndFeel laf, string sFilename)
            : this(laf)
        {
            // Load the MiniBook from disk
            if (!LoadAsync(sFilename, 500))
            {
                // The user cancelled the operation, just create a default book
                CreateDefaultMiniBook();
                // Unlike the first constructor, a refused or failed load leaves the book with one
                // starting page, numbered 1 at index 0 with splitter position 190.
                _pages.Add(new MiniBookPage(-1, 1, "Page 1", null, null, "Insert text here", 190));
            }
        }

        public string Title
        {
            get { return _sTitle; }
            set { _sTitle = value; }
        }

        /// <summary>
        /// Returns the live list, so callers that change it directly must keep each PageNumber in
        /// step with its index themselves.
        /// </summary>
        public IList<MiniBookPage> Pages
        {
            get { return _pages; }
        }

        /// <summary>
        /// Read-only; changed only by a successful LoadAsync or by Save.
        /// </summary>
        public string CurrentFilename
        {
            get { return _sCurrentFilename;}
        }

        public DevExpress.LookAndFeel.UserLookAndFeel CurrentLookAndFeel
        {
            get { return _CurrentLookAndFeel; }
            set { _CurrentLookAndFeel = value; }
        }

        public BindingList<string> Fonts
        {
            get { return _lstFonts; }
        }

        public BindingList<ColorEx> Colours
        {
            get { return _lstColours; }
        }

        /// <summary>
        /// Read an attribute with its corresponding id from the BookAttributes stored in the database.
        /// </summary>
        /// <param name="cdb"></param>
        /// <param name="sAttributeName"></param>
        /// <returns></returns>
        static private string GetBookAttribute(CompactDatabase cdb, string sAttributeName)
        {
            // The id is bound as a parameter sized to the 100-character key column.
            SqlCeCommand com = cdb.NewTextCommand("SELECT value FROM BookAttributes WHERE id = @id");
            com.Parameters.Add("@id", SqlDbType.NVarChar, 100).Value = sAttributeName;
            // Stays null when no row has this id, which is how a file without ProductVersion
            // reaches the trial loader.
            string sResult = null;

            using (SqlCeDataReader rs1 = com.ExecuteReader())
            {
                if (rs1.Read())
                {
                    sResult = rs1.GetString(0);
                }

                rs1.Close();
            }

            return sResult;
        }

        /// <summary>
        /// Returns false, leaving the title and current filename unchanged, when the version is too
        /// new or unknown, the user declines the upgrade, or the loader returns false; exceptions
        /// pass out after the database is closed.
        /// </summary>
        public bool LoadAsync(string sFilename, int nMillisecondTillDisplay)
        {
            CompactDatabase cdb = null;
            try
            {
                // DoEvents lets pending window messages run between the blocking steps before the
                // busy runner takes over.
                Application.DoEvents();
                cdb = new CompactDatabase(sFilename, CompactDatabaseOpenMode.OpenExisting);
                Application.DoEvents();
                string sTitle = GetBookAttribute(cdb, "Title");
                string sProductVersion = GetBookAttribute(cdb, "ProductVersion");

                // Use my code to convert a string to a version
                Application.DoEvents();
                // Version of the running program, obtained through Versioning from this instance.
                Version currentVersion = Versioning.GetVersion(this);
                Version fileVersion = Versioning.GetVersionFromString(sProductVersion);

                string sCurrentVersion = string.Format("{0}.{1}.{2}", currentVersion.Major, currentVersion.Minor, currentVersion.Build);
                // A trial-format file stores no product version: it counts as older and its null
                // version picks the trial loader.
                string sFileVersion = fileVersion == null ? null : string.Format("{0}.{1}.{2}", fileVersion.Major, fileVersion.Minor, fileVersion.Build);

                // Refuse files from newer versions and confirm the update of older ones
                if ((fileVersion > currentVersion) && (sCurrentVersion != sFileVersion))
                {
                    XtraMessageBox.Show(_CurrentLookAndFeel, "This Mini-book file cannot be opened because it was created with a newer version of this software.", "Wrong File Format", MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1);
                    return false;
                }
                else if ((fileVersion == null || fileVersion < currentVersion) && (sCurrentVersion != sFileVersion))
                {
                    if (XtraMessageBox.Show(_CurrentLookAndFeel, "This Mini-book file was created with a older version of this software, and must be updated to the current version to work properly.  Do you want to continue?", "Old File Format", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) != DialogResult.Yes)
                    {
                        return false;
                    }
                }

                // Select the right version loader
                delVersionLoader fnVersionLoader;
                // Files from 1.0.0 to 1.0.3 share the page layout with a splitter column; 1.0.4
                // and 1.0.5 add the Fonts and Colours tables. Any other string is refused.
                switch (sFileVersion)
                {
                    case null:
                        fnVersionLoader = LoadVersionTrial;
                        break;
                    case "1.0.0":
                    case "1.0.1":
                    case "1.0.2":
                    case "1.0.3":
                        fnVersionLoader = LoadVersion_1_0_1;
                        break;
                    case "1.0.4":
                    case "1.0.5":
                        fnVersionLoader = LoadVersion_1_0_4;
                        break;
                    default:
                        XtraMessageBox.Show(_CurrentLookAndFeel, "This Mini-book file is in an unknown format and cannot not be opened!\r\n\r\n" + fileVersion, "Unknown File Format", MessageBoxButtons.OK, MessageBoxIcon.Stop, MessageBoxDefaultButton.Button1);
                        return false;
                }

                // Now load the pages
                bool loaded;
                // The runner calls BusyTaskLoad with the delegate and the open database, and the
                // object it returns is unboxed as the loader's bool.
                using (BusyTaskRunner runner = new BusyTaskRunner())
                {
                    runner.Text = "Loading Mini-book...please wait";
                    loaded = (bool)runner.RunTask(BusyTaskLoad, new object[] { fnVersionLoader, cdb }, nMillisecondTillDisplay);
                }

                if (!loaded)
                    return false;
                // Assigned only after the pages are read, so a refused file leaves the previous
                // title in place.
                _sTitle = sTitle;
            }
            finally
            {
                // Runs on every exit, including the early returns above and exceptions from
                // opening or loading.
                if (cdb != null)
                {
                    cdb.Close();
                }
            }

            // Reached only after a successful load, since every failure returns earlier.
            _sCurrentFilename = sFilename;

            // Loaded successfully
            return true;
        }

        /// <summary>
        /// Static adapter with the runner's callback shape; it unpacks the delegate and the
        /// database in the order LoadAsync packed them.
        /// </summary>
        private static object BusyTaskLoad(object[] userargs, BusyTaskRunner runner)
        {
            delVersionLoader fnVersionLoader = (delVersionLoader)userargs[0];
            CompactDatabase cdb = (CompactDatabase)userargs[1];

            // Use the pointer to function to do the load
            return fnVersionLoader(cdb);
        }

        // Load any version of the software
        delegate bool delVersionLoader(CompactDatabase cdb);

        /// <summary>
        /// Reads pages through the 1.0.1 loader, then fills fresh lists with the file's saved fonts
        /// and colours.
        /// </summary>
        private bool LoadVersion_1_0_4(CompactDatabase cdb)
        {
            // Must run first: the 1.0.1 loader resets the font and colour lists from the settings
            // at its end, so they are replaced here by the file's own lists. New lists leave the
            // settings lists untouched.
            if (!LoadVersion_1_0_1(cdb))
            {
                return false;
            }
            _lstFonts = new BindingList<string>();
            _lstColours = new BindingList<ColorEx>();

            // Load all favourite fonts from the database, as we have already loaded the fonts readilly 
            // available on the system.
            string sSQLSelect = string.Format("SELECT font_name FROM Fonts ORDER BY fontid");
            // Rows come back in fontid order, which is the order Save inserted them.
            using (SqlCeDataReader rs1 = cdb.ExecuteReader(sSQLSelect))
            {
                while (rs1.Read())
                {
                    string sFontname = rs1.GetString(rs1.GetOrdinal("font_name"));
                    _lstFonts.Add(sFontname);
                }
            }

            // Load all favourite colours from the database.
            sSQLSelect = string.Format("SELECT html_colour FROM Colours ORDER BY colourid");
            using (SqlCeDataReader rs1 = cdb.ExecuteReader(sSQLSelect))
            {
                while (rs1.Read())
                {
                    string sColour = rs1.GetString(rs1.GetOrdinal("html_colour"));
                    // Each string is parsed by ColorEx from the form Save wrote with ToString.
                    _lstColours.Add(new ColorEx(sColour));
                }
            }

            return true;
        }

        /// <summary>
        /// Appends pages to the existing list in page_number order, and keeps each page's id from
        /// the file's identity column.
        /// </summary>
        private bool LoadVersion_1_0_1(CompactDatabase cdb)
        {
            // Get all the pages from the database
            string sSQLSelect = string.Format("SELECT pageid, page_number, description, caption, splitter_position, page_image FROM Pages ORDER BY page_number");
            using (SqlCeDataReader rs1 = cdb.ExecuteReader(sSQLSelect))
            {
                while (rs1.Read())
                {
                    int nPageId = rs1.GetInt32(0);
                    int nPageNumber = rs1.GetInt32(1);
                    string sDescription = rs1.GetString(2);
                    string sCaption = rs1.GetString(3);
                    int nSplitterPosition = rs1.GetInt32(4);

                    Bitmap bmp;
                    if (rs1.IsDBNull(5))
                    {
                        bmp = null;
                    }
                    else
                    {
                        // Calling GetBytes with a null buffer returns the field's length. That
                        // length sizes the array before the second call copies the bytes into it.
                        long nBytes = rs1.GetBytes(5, 0, null, 0, 0);
                        byte[] bRead = new byte[nBytes];
                        rs1.GetBytes(5, 0, bRead, 0, (int)nBytes);
                        bmp = ConvertToBitmap(bRead);
                    }

                    _pages.Add(new MiniBookPage(nPageId, nPageNumber, sDescription, bmp, null, sCaption, nSplitterPosition));
                }

                rs1.Close();
            }

            // Files in this format hold no font or colour lists, so the book takes the settings
            // lists, as a default book does.
            _lstFonts = new BindingList<string>(Program.settings.FavouriteFonts);
            _lstColours = new BindingList<ColorEx>(Program.settings.FavouriteColours);

            // Loaded successfully
            return true;
        }

        /// <summary>
        /// Same as the 1.0.1 loader but without a splitter column. Pages use the shorter
        /// MiniBookPage constructor, and the font and colour lists are left as they were.
        /// </summary>
        private bool LoadVersionTrial(CompactDatabase cdb)
        {
            // Get all the pages from the database
            string sSQLSelect = string.Format("SELECT pageid, page_number, description, caption, page_image FROM Pages ORDER BY page_number");
            using (SqlCeDataReader rs1 = cdb.ExecuteReader(sSQLSelect))
            {
                while (rs1.Read())
                {
                    int nPageId = rs1.GetInt32(0);
                    int nPageNumber = rs1.GetInt32(1);
                    string sDescription = rs1.GetString(2);
                    string sCaption = rs1.GetString(3);

                    Bitmap bmp;
                    if (rs1.IsDBNull(4))
                    {
                        bmp = null;
                    }
                    else
                    {
                        long nBytes = rs1.GetBytes(4, 0, null, 0, 0);
                        byte[] bRead = new byte[nBytes];
                        rs1.GetBytes(4, 0, bRead, 0, (int)nBytes);
                        bmp = ConvertToBitmap(bRead);
                    }

                    _pages.Add(new MiniBookPage(nPageId, nPageNumber, sDescription, bmp, null, sCaption));
                }

                rs1.Close();
            }

            // Loaded successfully
            return true;
        }

        /// <summary>
        /// Runs Save through a BusyTaskRunner with the given display delay; the task's return value
        /// is not read.
        /// </summary>
        public void SaveAsync(string sFilename, int nMillisecondTillDisplay)
        {
            // Save the book
            using (BusyTaskRunner runner = new BusyTaskRunner())
            {
                runner.Text = "Saving...please wait";
                // Run the task which will save.
                runner.RunTask(BusyTaskSave, new object[] { this, sFilename }, nMillisecondTillDisplay);
            }
        }

        /// <summary>
        /// Unpacks the book and the target path in the order SaveAsync packed them.
        /// </summary>
        private static object BusyTaskSave(object[] userargs, BusyTaskRunner runner)
        {
            // Pass the binary data into the save objects
            MiniBook book = (MiniBook)userargs[0];
            string sFilename = (string)userargs[1];

            // Save the data
            book.Save(sFilename);

            // Return a 'true' value for successful saving.
            return 1;
        }

        // Save it to a file, overwritting any files that exist
        public void Save(string sFilename)
        {
            // The old file is removed first because the database is then opened in CreateNew mode.
            if (File.Exists(sFilename))
            {
                File.Delete(sFilename);
            }

            CompactDatabase cdb = new CompactDatabase(sFilename, CompactDatabaseOpenMode.CreateNew);

            // Create the schema in the database
            string sSQL = @"
                CREATE TABLE BookAttributes
                (
	                id NVARCHAR(100) PRIMARY KEY NOT NULL,
	                type NCHAR(1) NOT NULL,
	                value NVARCHAR(4000) NOT NULL
                )
            ";
            cdb.ExecuteNonQuery(sSQL);

            sSQL = @"
                CREATE TABLE Pages
                (
                	pageid INT IDENTITY(1,1) PRIMARY KEY NOT NULL,
                    page_number INT NOT NULL,
                    description NTEXT NOT NULL,
                	page_image IMAGE NULL,
                    caption NTEXT NOT NULL,
                    splitter_position INT NOT NULL
                );
            ";
            cdb.ExecuteNonQuery(sSQL);

            /* 
                Since 1.0.4
            */
            sSQL = @"
                CREATE TABLE Fonts
                (
                	fontid INT IDENTITY(1,1) PRIMARY KEY NOT NULL,
	                font_name NVARCHAR(4000) NOT NULL
                );
            ";
            // The Fonts and Colours tables are always created, so a saved file has the full layout
            // that the 1.0.4 loader reads.
            cdb.ExecuteNonQuery(sSQL);

            sSQL = @"
                CREATE TABLE Colours
                (
                	colourid INT IDENTITY(1,1) PRIMARY KEY NOT NULL,
	                html_colour NVARCHAR(4000) NOT NULL
                );
            ";
            cdb.ExecuteNonQuery(sSQL);

            // Write the title
            SqlCeCommand comAttribute = cdb.NewTextCommand(
                "INSERT INTO BookAttributes (id, type, value) VALUES (@id, @type, @value)");
            // Type is a one-character code; both attributes written here use S.
            comAttribute.Parameters.Add("@id", SqlDbType.NVarChar, 100);
            comAttribute.Parameters.Add("@type", SqlDbType.NChar, 1);
            comAttribute.Parameters.Add("@value", SqlDbType.NVarChar, 4000);
            comAttribute.Parameters["@id"].Value = "Title";
            comAttribute.Parameters["@type"].Value = "S";
            // A null title is stored as an empty string because the value column is NOT NULL.
            comAttribute.Parameters["@value"].Value = _sTitle ?? string.Empty;
            comAttribute.ExecuteNonQuery();

            // Write the product version
            string sVersion = Versioning.GetVersion(this).ToString();
            // @type still holds S from the title insert, so only id and value change.
            comAttribute.Parameters["@id"].Value = "ProductVersion";
            comAttribute.Parameters["@value"].Value = sVersion;
            comAttribute.ExecuteNonQuery();

            // Now ready to save the pages
            SqlCeCommand com = cdb.NewTextCommand(
                "INSERT INTO Pages (page_number, description, page_image, caption, splitter_position) VALUES (@page_number, @description, @page_image, @caption, @splitter_position)");
            com.Parameters.Add("@page_number", SqlDbType.NVarChar, 100);
            com.Parameters.Add("@description", SqlDbType.NText);
            com.Parameters.Add("@page_image", SqlDbType.Image);
            com.Parameters.Add("@caption", SqlDbType.NText);
            com.Parameters.Add("@splitter_position", SqlDbType.Int);

            // Write each page
            foreach (MiniBookPage page in _pages)
            {
                // Each page's PageNumber is stored for the loaders to sort by; pageid is generated
                // anew by the identity column.
                com.Parameters["@page_number"].Value = page.PageNumber;
                com.Parameters["@description"].Value = page.Description;
                com.Parameters["@caption"].Value = page.Caption;
                com.Parameters["@splitter_position"].Value = page.SplitterPosition;

                if (page.PageImage == null)
                {
                    com.Parameters["@page_image"].Value = DBNull.Value;
                }
                else
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        // Images are stored as PNG bytes, which ConvertToBitmap turns back into a
                        // Bitmap when loading.
                        page.PageImage.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                        com.Parameters["@page_image"].Value = ms.ToArray();
                    }
                }
                com.ExecuteNonQuery();
            }

            // Write each font to the database
            com = cdb.NewTextCommand(
                "INSERT INTO Fonts (font_name) VALUES (@font_name)");
            com.Parameters.Add("@font_name", SqlDbType.NVarChar, 500);

            // Write each font
            foreach (string sFont in _lstFonts)
            {
                com.Parameters["@font_name"].Value = sFont;
                com.ExecuteNonQuery();
            }

            // Write each colour to the database
            com = cdb.NewTextCommand(
                "INSERT INTO Colours (html_colour) VALUES (@colour)");
            com.Parameters.Add("@colour", SqlDbType.NVarChar, 500);

            // Write each colour
            foreach (ColorEx col in _lstColours)
            {
                com.Parameters["@colour"].Value = col.ToString();
                com.ExecuteNonQuery();
            }

            // The saving is complete
            _sCurrentFilename = sFilename;
            // Closing ends the write; CurrentFilename already points at the saved file.
            cdb.Close();
        }

        /// <summary>
        /// Returns the first free path among base.ext, base1.ext, base2.ext and so on in the given
        /// folder; the number is joined to the base name with no separator.
        /// </summary>
        private static string GetAvailableFilename(string sFolder, string sBasename, string sExtension)
        {
            // Check the root filename that the user wants
            string sPath = Path.Combine(sFolder, sBasename + "." + sExtension);

            if (!File.Exists(sPath))
            {
                return sPath;
            }

            // Check for root paths and then add 1, 2, 3, etc
            for (int i = 1; i < int.MaxValue; i++)
            {
                sPath = Path.Combine(sFolder, string.Format("{0}{1}.{2}", sBasename, i, sExtension));
                if (!File.Exists(sPath))
                {
                    return sPath;
                }
            }

            // Very bad, hopefully this error will never occur!
            throw new Exception("GetAvailableFilename() - no available filenames!");
        }

        /// <summary>
        /// Uses the Bitmap type converter, which reads a byte array as image data; returns null
        /// when the input is null or no converter is found.
        /// </summary>
        protected Bitmap ConvertToBitmap(byte[] bmp)
        {
            if (bmp != null)
            {
                System.ComponentModel.TypeConverter tc = System.ComponentModel.TypeDescriptor.GetConverter(typeof(Bitmap));
                if (tc != null)
                {
                    return (Bitmap)tc.ConvertFrom(bmp);
                }
            }

            return null;
        }

        /// <summary>
        /// Example: inserting at 2 in a three-page book puts the new page at index 1 with number 2,
        /// then the loop raises the old pages 2 and 3 to 3 and 4.
        /// </summary>
        public void NewPageAt(int nPageNumber)
        {
            // Create the new page and insert it
            MiniBookPage newPage = new MiniBookPage(-1, nPageNumber, "Page " + nPageNumber, null, null, "Insert text here", 190);
            // Insert needs nPageNumber from 1 to Count + 1.
            _pages.Insert(nPageNumber - 1, newPage);

            // All pages after the insertion point must be renumbered.
            for (int i = nPageNumber; i < _pages.Count; i++)
            {
                this._pages[i].PageNumber += 1;
            }
        }

        /// <summary>
        /// Example: deleting page 2 of four removes index 1, then the loop lowers the old pages 3
        /// and 4, now at indexes 1 and 2, to numbers 2 and 3.
        /// </summary>
        public void DeletePage(int nPageNumber)
        {
            this._pages.RemoveAt(nPageNumber - 1);

            // Go through the remainder, we dont need to add 1
            for (int i = nPageNumber-1; i < _pages.Count; i++)
            {
                // Note: This is because the index is 0 based not 1 based
                this._pages[i].PageNumber -= 1;
            }
        }

        /// <summary>
        /// Example: moving page 2 to 4 removes index 1 and inserts at index 3, then renumbers
        /// indexes 1 to 3 as pages 2 to 4. Moving 4 to 2 renumbers the same span.
        /// </summary>
        public void MovePage(int nPageNumber, int nNewPageNumber)
        {
            MiniBookPage page = this._pages[nPageNumber - 1];
            this._pages.RemoveAt(nPageNumber - 1);
            this._pages.Insert(nNewPageNumber - 1, page);

            // Set the pages that have moved to their new index
            int nLowestIndex;
            int nHighestIndex;
            // Only the span between the old and new positions shifts, so pages outside it keep
            // their numbers.
            if (nPageNumber < nNewPageNumber)
            {
                nLowestIndex = nPageNumber - 1;
                nHighestIndex = nNewPageNumber - 1;
            }
            else
            {
                nLowestIndex = nNewPageNumber - 1;
                nHighestIndex = nPageNumber - 1;
            }

            for (int i = nLowestIndex; i <= nHighestIndex; i++)
            {
                this._pages[i].PageNumber = i + 1;
            }
        }
    }

    /// <summary>
    /// Adds nothing to Exception beyond passing its message to the base constructor.
    /// </summary>
    public class MiniBookException : Exception
    {
        public MiniBookException(string sMessage)
            : base(sMessage)
        {
        }
    }
}
