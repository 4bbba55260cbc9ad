using System;
using System.Globalization;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;


namespace Microsoft.VisualStudio.AsyncPackageHelpers
{
    /// <summary>
    /// Autoload information of a package.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class ProvideAutoLoadAttribute : RegistrationAttribute
    {
        /// <summary>
        /// AllowMultiple lets one package carry several of these, one per UI context.
        /// </summary>
        readonly Guid _loadGuid = Guid.Empty;
        PackageAutoLoadFlags _flags;

        /// <summary>
        /// Creates an attribute to register an auto-load package based on UI context
        /// </summary>
        /// <param name="cmdUiContextGuid">The UICONTEXT guid for which to autoload</param>
        public ProvideAutoLoadAttribute(string cmdUiContextGuid) : this(cmdUiContextGuid, PackageAutoLoadFlags.None)
        { }

        /// <summary>
        /// Creates an attribute to register an auto-load package based on UI context
        /// </summary>
        /// <param name="cmdUiContextGuid">The UICONTEXT guid for which to autoload</param>
        /// <param name="flags">Initialization flags</param>
        public ProvideAutoLoadAttribute(string cmdUiContextGuid, PackageAutoLoadFlags flags = PackageAutoLoadFlags.None)
        {
            // new Guid throws FormatException for a malformed string, so a bad attribute argument
            // fails at construction.
            _loadGuid = new Guid(cmdUiContextGuid);
            SetFlags(flags);
        }

        /// <summary>
        /// Gets the UI context Guid
        /// </summary>
        public Guid LoadGuid
        {
            get { return _loadGuid; }
        }

        /// <summary>
        /// Gets the initialization flags
        /// </summary>
        public PackageAutoLoadFlags Flags
        {
            get { return _flags; }
        }

        void SetFlags(PackageAutoLoadFlags flags)
        {
            this._flags = flags;
        }

        /// <summary>
        /// The category argument is ignored; the GUID is written in braces form, such as
        /// "AutoLoadPackages\{adfc4e64-0397-11d1-9f4e-00a0c911004f}".
        /// </summary>
        string KeyName(string category)
        {
            return string.Format(CultureInfo.InvariantCulture, @"AutoLoadPackages\{0}", new object[] { _loadGuid.ToString("B") });
        }

        /// <include file='doc\RegistrationAttribute.uex' path='docs/doc[@for="RegistrationAttribute.Register"]/*' />
        /// <devdoc>
        /// Called to register this attribute with the given context.  The context
        /// contains the location where the registration take place
        /// the component type and the reg key for convenience.
        /// </devdoc>
        public override void Register(RegistrationContext context)
        {
            using (Key childKey = context.CreateKey(KeyName(null)))
            {
                // The value name is the package GUID in braces, and the data is the flags as an
                // int: None writes 0 and BackgroundLoad writes 2.
                childKey.SetValue(context.ComponentType.GUID.ToString("B"), (int)Flags);
            }
        }

        /// <include file='doc\RegistrationAttribute.uex' path='docs/doc[@for="RegistrationAttribute.Unregister"]/*' />
        /// <devdoc>
        /// Called to unregister this attribute with the given context.
        /// </devdoc>
        public override void Unregister(RegistrationContext context)
        {
            // Removes only this package's value and leaves the key and other packages' entries in
            // place.
            context.RemoveValue(KeyName(null), context.ComponentType.GUID.ToString("B"));
        }
    }
}
