using System;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;


namespace Microsoft.VisualStudio.AsyncPackageHelpers
{
    /// <summary>
    /// A general purpose flag attribute enumeration
    /// </summary>
    [Flags]
    public enum PackageAutoLoadFlags
    {
        /// <summary>
        /// No special handling.
        /// </summary>
        None = 0x00000000,
        /// <summary>
        /// Skip package loading when a UIContext rule is already satisfied.
        /// </summary>
        SkipWhenUIContextRulesActive = 0x00000001,
        /// <summary>
        /// Create the package on a background thread.
        /// </summary>
        BackgroundLoad = 0x00000002
    }
}
