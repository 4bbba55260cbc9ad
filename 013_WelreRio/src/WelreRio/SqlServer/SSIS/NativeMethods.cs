using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// P/Invoke bindings to OLE Automation VARIANT routines. Every pointer argument must address a
	/// live VARIANT for the whole call.
	/// </summary>
	static class NativeMethods
	{
		// VarCmp flag: compare strings without regard to case
		public const uint NORM_IGNORECASE = 0x00000001;

		/// <summary>
		/// VariantInit returns nothing, so it keeps PreserveSig; elsewhere PreserveSig = false turns a
		/// failing HRESULT into an exception instead of a return value.
		/// </summary>
		[DllImport("oleaut32.dll")]
		public static extern void VariantInit(
			[In, Out] HandleRef pVARIANT);

		[DllImport("oleaut32.dll", PreserveSig = false)]
		public static extern void VariantClear(
			[In, Out] HandleRef pVARIANT);

		/// <summary>
		/// VarCmp keeps PreserveSig, so its int result is the raw comparison outcome or an error
		/// HRESULT and must be checked by the caller.
		/// </summary>
		[DllImport("oleaut32.dll")]
		public static extern int VarCmp(
			[In] HandleRef pvarLeft,
			[In] HandleRef pvarRight,
			[In] int lcid,
			[In] uint dwFlags);

		[DllImport("oleaut32.dll", PreserveSig = false)]
		public static extern void VarAdd(
			[In] HandleRef pvarLeft,
			[In] HandleRef pvarRight,
			[In, Out] HandleRef result);

		[DllImport("oleaut32.dll", PreserveSig = false)]
		public static extern void VarSub(
			[In] HandleRef pvarLeft,
			[In] HandleRef pvarRight,
			[In, Out] HandleRef result);

		[DllImport("oleaut32.dll", PreserveSig = false)]
		public static extern void VarMod(
			[In] HandleRef pvarLeft,
			[In] HandleRef pvarRight,
			[In, Out] HandleRef result);
	}
}
