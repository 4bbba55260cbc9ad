using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
  /// <summary>
  /// P/Invoke wrappers over OLE Automation VARIANT helpers.
  /// </summary>
  static class NativeMethods
  {
    /// <summary>
    /// VariantInit returns nothing, so it keeps PreserveSig; elsewhere, with PreserveSig false, a
    /// failing HRESULT is thrown as an exception instead of returned.
    /// </summary>
    [DllImport("oleaut32.dll")]
    public static extern void VariantInit(HandleRef pObject);

    [DllImport("oleaut32.dll", PreserveSig = false)]
    public static extern void VariantClear(HandleRef pObject);

    /// <summary>
    /// PreserveSig is left on here because the returned int is the comparison result, not an error
    /// code.
    /// </summary>
    [DllImport("oleaut32.dll")]
    public static extern int VarCmp(HandleRef left, HandleRef right, int lcid, UInt32 dwFlags);

    /// <summary>
    /// Result must point to an initialised VARIANT; clear it afterwards to free owned data.
    /// </summary>
    [DllImport("oleaut32.dll", PreserveSig = false)]
    public static extern void VarAdd(HandleRef left, HandleRef right, HandleRef result);

    [DllImport("oleaut32.dll", PreserveSig = false)]
    public static extern void VarSub(HandleRef left, HandleRef right, HandleRef result);

    [DllImport("oleaut32.dll", PreserveSig = false)]
    public static extern void VarMod(HandleRef left, HandleRef right, HandleRef result);
  }
}
