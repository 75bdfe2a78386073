using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;

namespace MinibookCreator.View
{
    /// <summary>
    /// Keeps the most recently used files, newest first, and shows them as items of the sub-menu
    /// Menu. Each item holds its file's path in Tag and raises the click handler it was given.
    /// </summary>
    public class MRUApplicationMenu : ApplicationMenu
    {
        private const int c_nMaxFiles = 10;

        private BarSubItem _bsiMenu;
        private readonly List<string> _lstFiles = new List<string>();
        private readonly List<BarButtonItem> _lstItems = new List<BarButtonItem>();
        private ItemClickEventHandler _onClick;

        public BarSubItem Menu
        {
            get { return _bsiMenu; }
            set
            {
                _bsiMenu = value;
                ShowFiles();
            }
        }

        /// <summary>
        /// Reads the list written by SaveToXML.
        /// </summary>
        public void LoadFromXML(string sXml, ItemClickEventHandler onClick)
        {
            XmlSerializer xmlSer = new XmlSerializer(typeof(List<string>));
            _lstFiles.Clear();
            _lstFiles.AddRange((List<string>)xmlSer.Deserialize(new StringReader(sXml)));
            _onClick = onClick;
            ShowFiles();
        }

        /// <summary>
        /// Puts the file at the top of the list, once; the oldest beyond ten is dropped.
        /// </summary>
        public void AddFile(string sFilename, ItemClickEventHandler onClick)
        {
            _lstFiles.Remove(sFilename);
            _lstFiles.Insert(0, sFilename);
            if (_lstFiles.Count > c_nMaxFiles) _lstFiles.RemoveAt(c_nMaxFiles);
            _onClick = onClick;
            ShowFiles();
        }

        public string SaveToXML()
        {
            XmlSerializer xmlSer = new XmlSerializer(typeof(List<string>));
            StringWriter stringWriter = new StringWriter();
            xmlSer.Serialize(stringWriter, _lstFiles);
            return stringWriter.ToString();
        }

        /// <summary>
        /// Replaces the menu's file items with one item per file, leaving its other links alone.
        /// </summary>
        private void ShowFiles()
        {
            if (_bsiMenu == null) return;
            foreach (BarButtonItem barItem in _lstItems)
            {
                _bsiMenu.ItemLinks.Remove(barItem);
            }
            _lstItems.Clear();
            foreach (string sFilename in _lstFiles)
            {
                BarButtonItem barItem = new BarButtonItem();
                barItem.Caption = Path.GetFileName(sFilename);
                barItem.Description = sFilename;
                barItem.Tag = sFilename;
                if (_onClick != null) barItem.ItemClick += _onClick;
                _bsiMenu.ItemLinks.Add(barItem);
                _lstItems.Add(barItem);
            }
        }
    }
}
