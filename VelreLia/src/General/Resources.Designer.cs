namespace VelreLia.General
{
    /// <summary>
    /// Strongly-typed access to Resources.resx: the trace log error text and the MLMessageBoxIcons images.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("VelreLia.General.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// RTF text of the trace log error message, with an [ERROR] placeholder for the trace.
        /// </summary>
        internal static string TraceLogError
        {
            get
            {
                return ResourceManager.GetString("TraceLogError");
            }
        }
    }
}
