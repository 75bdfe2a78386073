/*
 * Holds the user's skin, text colour, font and favourites in memory and turns them to and from one
 * XML string. SaveToXML writes one element per value plus a list element for each kind of
 * favourite; LoadFromXML reads those same element names back into a fresh instance. Colours go
 * through ColorEx both ways, so its text form must read back through its string constructor.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

namespace MinibookCreator
{
    /// <summary>
    /// The user's choices kept between runs: skin, default text colour and font, and the
    /// favourite fonts and colours. SaveToXML writes them as XML text; LoadFromXML reads that
    /// text back, or gives the first-start defaults when there is none.
    /// </summary>
    public class UserSettings
    {
        private string _sSkin = "Caramel";
        private Color _colDefaultTextColour = Color.Black;
        private string _sDefaultFont = "Arial";
        /// <summary>
        /// First-start favourites, kept only when LoadFromXML gets null or empty text.
        /// </summary>
        private List<string> _lstFavouriteFonts = new List<string> { "Arial", "Times New Roman", "Courier New", "Comic Sans MS" };
        private List<ColorEx> _lstFavouriteColours = new List<ColorEx> { new ColorEx(Color.Black), new ColorEx(Color.Red), new ColorEx(Color.Green), new ColorEx(Color.Blue) };

        public string Skin
        {
            get { return _sSkin; }
            set { _sSkin = value; }
        }

        public Color DefaultTextColour
        {
            get { return _colDefaultTextColour; }
            set { _colDefaultTextColour = value; }
        }

        public string DefaultFont
        {
            get { return _sDefaultFont; }
            set { _sDefaultFont = value; }
        }

        /// <summary>
        /// Returns the live list, so callers change the favourites in place; there is no setter to
        /// swap the list.
        /// </summary>
        public List<string> FavouriteFonts
        {
            get { return _lstFavouriteFonts; }
        }

        public List<ColorEx> FavouriteColours
        {
            get { return _lstFavouriteColours; }
        }

        public string SaveToXML()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("UserSettings");
            doc.AppendChild(root);
            AddElement(root, "Skin", _sSkin);
            // Written as ColorEx text so LoadFromXML can rebuild the Color from it.
            AddElement(root, "DefaultTextColour", new ColorEx(_colDefaultTextColour).ToString());
            AddElement(root, "DefaultFont", _sDefaultFont);
            XmlElement fonts = AddElement(root, "FavouriteFonts", null);
            foreach (string sFont in _lstFavouriteFonts)
            {
                AddElement(fonts, "Font", sFont);
            }
            XmlElement colours = AddElement(root, "FavouriteColours", null);
            foreach (ColorEx colour in _lstFavouriteColours)
            {
                AddElement(colours, "Colour", colour.ToString());
            }
            return doc.OuterXml;
        }

        /// <summary>
        /// Null or empty text gives the first-start defaults.
        /// </summary>
        public static UserSettings LoadFromXML(string sXml)
        {
            UserSettings settings = new UserSettings();
            if (string.IsNullOrEmpty(sXml))
            {
                return settings;
            }

            XmlDocument doc = new XmlDocument();
            // Malformed text throws XmlException here; the defaults are used only for null or
            // empty text.
            doc.LoadXml(sXml);
            XmlElement root = doc.DocumentElement;
            // Each named element must exist: a missing one makes the indexer return null and the
            // InnerText read throws NullReferenceException.
            settings._sSkin = root["Skin"].InnerText;
            settings._colDefaultTextColour = (Color)new ColorEx(root["DefaultTextColour"].InnerText);
            settings._sDefaultFont = root["DefaultFont"].InnerText;
            // Clearing first makes the saved list replace the four defaults rather than add to
            // them; a saved list with no children gives an empty list.
            settings._lstFavouriteFonts.Clear();
            // Every child node is read whatever its name, so any element placed here becomes a
            // font.
            foreach (XmlNode font in root["FavouriteFonts"].ChildNodes)
            {
                settings._lstFavouriteFonts.Add(font.InnerText);
            }
            settings._lstFavouriteColours.Clear();
            foreach (XmlNode colour in root["FavouriteColours"].ChildNodes)
            {
                settings._lstFavouriteColours.Add(new ColorEx(colour.InnerText));
            }
            return settings;
        }

        /// <summary>
        /// Returns the new element so callers can nest children under it.
        /// </summary>
        private static XmlElement AddElement(XmlElement parent, string sName, string sText)
        {
            XmlElement element = parent.OwnerDocument.CreateElement(sName);
            element.InnerText = sText;
            parent.AppendChild(element);
            return element;
        }
    }
}
