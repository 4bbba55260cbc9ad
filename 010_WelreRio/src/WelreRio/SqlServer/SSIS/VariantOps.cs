using System;
using System.Runtime.InteropServices;
using System.Globalization;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Offers interop methods to OLE Automation, especially useful for Buffer.Item[i] and Buffer comparison in duplicate detection process.
    /// </summary>
    internal static class VariantOps
    {
        /// <summary>
        /// Owns one native VARIANT buffer; it must be disposed, with the finalizer as a fallback.
        /// </summary>
        private class Variant : IDisposable
        {
            private object m_obj;
            private IntPtr m_ptr = IntPtr.Zero;

            public Variant()
            {
                _Init(null);
            }

            public Variant(object o)
            {
                _Init(o);
            }

            ~Variant()
            {
                Dispose();
            }

            private void _Init(object o)
            {
                m_obj = o;
                m_ptr = Marshal.AllocCoTaskMem(IntPtr.Size == 8 ? 24 : 16); // native VARIANT size
                // VariantInit leaves the buffer empty, so VariantClear in Dispose is valid even
                // when no object was converted.
                NativeMethods.VariantInit(new HandleRef(null, m_ptr));
                if (o != null)
                {
                    // Convert it to native version
                    Marshal.GetNativeVariantForObject(o, m_ptr);
                }
            }

            public void Dispose()
            {
                // Zeroing the pointer makes repeated calls, including the one from the finalizer,
                // do nothing.
                if (m_ptr != IntPtr.Zero)
                {
                    NativeMethods.VariantClear(new HandleRef(null, m_ptr));
                    Marshal.FreeCoTaskMem(m_ptr);
                    m_ptr = IntPtr.Zero;
                }
            }

            public IntPtr Ptr
            {
                get { return m_ptr; }
                // Frees the current buffer and takes ownership of the new pointer, which Dispose
                // will then free.
                set { Dispose(); m_ptr = value; }
            }

            public HandleRef Ref
            {
                // Passing the managed object in the HandleRef keeps it alive for the length of the
                // native call.
                get { return new HandleRef(m_obj, m_ptr); }
            }
        }

        /// <summary>
        /// Compares two objects with <see cref="NativeMethods.VarCmp"/>
        /// </summary>
        /// <param name="left">Left operand.</param>
        /// <param name="right">Right operand.</param>
        /// <returns></returns>
        public static int Compare(object left, object right)
        {
            Variant vLeft = new Variant(left);
            Variant vRight = new Variant(right);

            try
            {
                // Uses the current culture's LCID, so string comparisons follow the thread's
                // culture; the native result is returned unchanged.
                int ret = NativeMethods.VarCmp(vLeft.Ref, vRight.Ref, CultureInfo.CurrentCulture.LCID, 1);
                return ret;
            }
            finally
            {
                // Operands are released in finally even when the native call throws.
                vLeft.Dispose();
                vRight.Dispose();
            }
        }

        /// <summary>
        /// Adds two objects with <see cref="NativeMethods.VarAdd"/>
        /// </summary>
        /// <param name="left">Left operand.</param>
        /// <param name="right">Right operand.</param>
        /// <returns>Added object.</returns>
        public static object Add(object left, object right)
        {
            Variant vLeft = new Variant(left);
            Variant vRight = new Variant(right);
            Variant vAdd = new Variant();

            try
            {
                // The result variant starts empty and is filled by the native call.
                NativeMethods.VarAdd(vLeft.Ref, vRight.Ref, vAdd.Ref);
                // Must be converted to a managed object before the finally block clears and frees
                // the native variant.
                object ret = Marshal.GetObjectForNativeVariant(vAdd.Ptr);
                return ret;
            }
            finally
            {
                vLeft.Dispose();
                vRight.Dispose();
                vAdd.Dispose();
            }
        }

        /// <summary>
        /// Subtracts two objects with <see cref="NativeMethods.VarSub"/>
        /// </summary>
        /// <param name="left">Left operand.</param>
        /// <param name="right">Right operand.</param>
        /// <returns>Subtracted object.</returns>
        public static object Sub(object left, object right)
        {
            Variant vLeft = new Variant(left);
            Variant vRight = new Variant(right);
            Variant vSub = new Variant();

            try
            {
                NativeMethods.VarSub(vLeft.Ref, vRight.Ref, vSub.Ref);
                object ret = Marshal.GetObjectForNativeVariant(vSub.Ptr);
                return ret;
            }
            finally
            {
                vLeft.Dispose();
                vRight.Dispose();
                vSub.Dispose();
            }
        }

        /// <summary>
        /// Takes modulus of two objects with <see cref="NativeMethods.VarMod"/>
        /// </summary>
        /// <param name="left">Left operand.</param>
        /// <param name="right">Right operand.</param>
        /// <returns>Modulus of two objects.</returns>
        public static object Mod(object left, object right)
        {
            Variant vLeft = new Variant(left);
            Variant vRight = new Variant(right);
            Variant vMod = new Variant();

            try
            {
                NativeMethods.VarMod(vLeft.Ref, vRight.Ref, vMod.Ref);
                object ret = Marshal.GetObjectForNativeVariant(vMod.Ptr);
                return ret;
            }
            finally
            {
                vLeft.Dispose();
                vRight.Dispose();
                vMod.Dispose();
            }
        }
    }
}
