// Stand-in for DevExpress.XtraBars.Ribbon gallery items, groups and events and DevExpress.XtraBars.Ribbon.Gallery
// (called members only): plain classes; a group's items tell their gallery of every change.
using System;
using System.Drawing;
using DevExpress.Utils;

namespace DevExpress.XtraBars.Ribbon.Gallery
{
    public enum ItemCheckMode { None, SingleCheck }

    public enum GalleryScrollMode { Smooth }
}

namespace DevExpress.XtraBars.Ribbon
{
    public class GalleryItem
    {
        public GalleryItem()
        {
        }

        /// <summary>A copy of the other item's caption, hint, tag and images.</summary>
        public GalleryItem(GalleryItem giSource)
        {
            Caption = giSource.Caption;
            Hint = giSource.Hint;
            Tag = giSource.Tag;
            Image = giSource.Image;
            HoverImage = giSource.HoverImage;
        }

        public string Caption { get; set; }

        public string Hint { get; set; }

        public object Tag { get; set; }

        public Image Image { get; set; }

        public Image HoverImage { get; set; }

        internal bool Checked { get; set; }
    }

    public class GalleryItemGroup
    {
        public string Caption { get; set; }

        public BarCollection<GalleryItem> Items { get; } = new BarCollection<GalleryItem>();
    }

    public delegate void GalleryItemClickEventHandler(object sender, GalleryItemClickEventArgs e);

    public class GalleryItemClickEventArgs : EventArgs
    {
        public GalleryItemClickEventArgs(GalleryItem giItem)
        {
            Item = giItem;
        }

        public GalleryItem Item { get; }
    }

    public delegate void GalleryItemCustomDrawEventHandler(object sender, GalleryItemCustomDrawEventArgs e);

    /// <summary>Paints an item's image into Bounds through Cache; Handled makes the painting the item's image.</summary>
    public class GalleryItemCustomDrawEventArgs : EventArgs
    {
        public GalleryItemCustomDrawEventArgs(GalleryItem giItem, Rectangle rBounds, GraphicsCache gcCache)
        {
            Item = giItem;
            Bounds = rBounds;
            Cache = gcCache;
        }

        public GalleryItem Item { get; }

        public Rectangle Bounds { get; }

        public GraphicsCache Cache { get; }

        public bool Handled { get; set; }
    }

    public class GalleryStateAppearances
    {
        public AppearanceObject Normal { get; } = new AppearanceObject();
    }

    public class GalleryAppearances
    {
        public GalleryStateAppearances ItemCaptionAppearance { get; } = new GalleryStateAppearances();

        public GalleryStateAppearances ItemDescriptionAppearance { get; } = new GalleryStateAppearances();
    }
}
