/*
 * Read-only COM-visible metadata for one entity property: name, key and read-only flags, an
 * integer type code, length, precision and scale, and RawProperty exposing the underlying object
 * untyped. The empty Methods region leaves the interface with properties only.
 */
namespace WelreRio.Sage
{
    using System;
    using system = System;
    using System.Runtime.InteropServices;

    [ComVisible(true)]
    [Guid("A4273404-86B1-4A91-BA65-BFA88238DD35")]
    public interface IProperty
    {
        #region Methods
        #endregion

        #region Properties
        String        Name
        {
            get;
        }
        Boolean       IsKey
        {
            get;
        }
        Boolean       IsReadOnly
        {
            get;
        }
        Int32         PropertyType
        {
            get;
        }
        Int32         Length
        {
            get;
        }
        Int32         Precision
        {
            get;
        }
        Int32         Scale
        {
            get;
        }
        system.Object RawProperty
        {
            get;
        }
        #endregion
    }
}
