// Stand-in for DevExpress.LookAndFeel (called members only): a look-and-feel object that stores a skin name.
namespace DevExpress.LookAndFeel
{
    public class UserLookAndFeel
    {
        /// <summary>The skin name; stored and read back, nothing is skinned.</summary>
        public string SkinName { get; set; }

        public bool UseDefaultLookAndFeel { get; set; } = true;
    }
}
