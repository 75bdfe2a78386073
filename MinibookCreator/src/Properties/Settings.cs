/*
 * Keeps four user-scoped strings between runs in the ApplicationSettingsBase store, reached
 * through the one Default instance. Each property reads and writes the indexer under a key that
 * must equal the property's own name, and values are written to the user's config file when Save
 * is called on Default.
 */
using System.Configuration;

namespace MinibookCreator.Properties
{
    /// <summary>
    /// User-scoped settings kept between runs: the user settings, the recent files and the two
    /// font thumbnail caches, each as XML text. All start empty.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that reads and writes through it are locked, letting
        /// several threads share Default.
        /// </summary>
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string SettingsXML
        {
            get { return (string)this["SettingsXML"]; }
            set { this["SettingsXML"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string CacheInGalleryFontThumbnails
        {
            get { return (string)this["CacheInGalleryFontThumbnails"]; }
            set { this["CacheInGalleryFontThumbnails"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string CacheDropDownFontThumbnails
        {
            get { return (string)this["CacheDropDownFontThumbnails"]; }
            set { this["CacheDropDownFontThumbnails"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string MRUXML
        {
            get { return (string)this["MRUXML"]; }
            set { this["MRUXML"] = value; }
        }
    }
}
