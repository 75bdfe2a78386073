namespace VelreLia
{
    /// <summary>
    /// Strongly-typed access to the images of MLMessageBoxIcons.resx.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class MLMessageBoxIcons
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("VelreLia.MLMessageBoxIcons", typeof(MLMessageBoxIcons).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap error
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("error"); }
        }

        internal static global::System.Drawing.Bitmap question
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("question"); }
        }

        internal static global::System.Drawing.Bitmap info
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("info"); }
        }

        internal static global::System.Drawing.Bitmap warning
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("warning"); }
        }

        internal static global::System.Drawing.Bitmap update
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("update"); }
        }
    }
}
