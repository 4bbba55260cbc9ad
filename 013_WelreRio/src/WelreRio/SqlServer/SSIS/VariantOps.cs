/*
 * Runs COM VARIANT arithmetic and comparison on managed values. Each operand is marshalled into a
 * native VARIANT, and Add, Sub and Mod get an empty VARIANT to receive the result. The matching
 * OLE Automation function is called through NativeMethods. Every Variant is disposed in a finally
 * block, so the native memory is freed even when the call or the conversion throws.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
    [SuppressMessage("Microsoft.Interoperability", "CA1404:CallGetLastErrorImmediatelyAfterPInvoke")]
    internal static class VariantOps
    {
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public static int Compare(object a, object b)
        {
            // Compare passes the current culture's LCID and NORM_IGNORECASE, so string operands
            // compare case-insensitively under that culture. It returns whatever VarCmp yields.
            Variant v1 = new Variant(a);
            Variant v2 = new Variant(b);

            try
            {
                return NativeMethods.VarCmp(
                    v1.Ref,
                    v2.Ref,
                    CultureInfo.CurrentCulture.LCID,
                    NativeMethods.NORM_IGNORECASE
                );
            }
            finally
            {
                v1.Dispose();
                v2.Dispose();
            }
        }

        public static object Add(object a, object b)
        {
            Variant v1 = new Variant(a);
            Variant v2 = new Variant(b);
            Variant v3 = new Variant();

            try
            {
                NativeMethods.VarAdd(v1.Ref, v2.Ref, v3.Ref);
                // The result is converted back to a managed object inside the try block, because
                // the finally block clears and frees v3's buffer.
                return Marshal.GetObjectForNativeVariant(v3.Ptr);
            }
            finally
            {
                v1.Dispose();
                v2.Dispose();
                v3.Dispose();
            }
        }

        public static object Sub(object a, object b)
        {
            Variant v1 = new Variant(a);
            Variant v2 = new Variant(b);
            Variant v3 = new Variant();

            try
            {
                NativeMethods.VarSub(v1.Ref, v2.Ref, v3.Ref);
                return Marshal.GetObjectForNativeVariant(v3.Ptr);
            }
            finally
            {
                v1.Dispose();
                v2.Dispose();
                v3.Dispose();
            }
        }

        public static object Mod(object a, object b)
        {
            Variant v1 = new Variant(a);
            Variant v2 = new Variant(b);
            Variant v3 = new Variant();

            try
            {
                NativeMethods.VarMod(v1.Ref, v2.Ref, v3.Ref);
                return Marshal.GetObjectForNativeVariant(v3.Ptr);
            }
            finally
            {
                v1.Dispose();
                v2.Dispose();
                v3.Dispose();
            }
        }

        /// <summary>
        /// Owns one native VARIANT allocated from the COM task allocator and frees it on
        /// Dispose or finalization.
        /// </summary>
        private sealed class Variant : IDisposable
        {
            /// <summary>
            /// Held only so that Ref's HandleRef keeps the managed value reachable for the length
            /// of the native call.
            /// </summary>
            private object managedValue;
            private IntPtr nativeVariant = IntPtr.Zero;

            public Variant()
            {
                Initialize(null);
            }

            public Variant(object value)
            {
                Initialize(value);
            }

            ~Variant()
            {
                Dispose();
            }

            private void Initialize(object value)
            {
                managedValue = value;

                // 16 bytes is the VARIANT size on 32-bit and 24 bytes on 64-bit; this buffer is what
                // GetNativeVariantForObject writes into.
                nativeVariant = Marshal.AllocCoTaskMem(IntPtr.Size == 8 ? 24 : 16);

                // VariantInit marks the buffer as empty. A null value therefore leaves an empty
                // VARIANT, which is the state the result operand needs before VarAdd, VarSub or
                // VarMod write into it.
                NativeMethods.VariantInit(new HandleRef(null, nativeVariant));

                if (value != null)
                    Marshal.GetNativeVariantForObject(value, nativeVariant);
            }

            public void Dispose()
            {
                // VariantClear releases whatever the VARIANT owns before the buffer itself is
                // freed. Resetting the pointer to zero makes a later Dispose, such as the
                // finalizer's after an explicit Dispose, do nothing.
                if (nativeVariant != IntPtr.Zero)
                {
                    NativeMethods.VariantClear(new HandleRef(null, nativeVariant));
                    Marshal.FreeCoTaskMem(nativeVariant);
                    nativeVariant = IntPtr.Zero;
                }
            }

            public IntPtr Ptr
            {
                get { return nativeVariant; }
                // Assigning Ptr first frees the current buffer, and this Variant then owns and
                // later frees the new pointer.
                set { Dispose(); nativeVariant = value; }
            }

            public HandleRef Ref
            {
                get { return new HandleRef(managedValue, nativeVariant); }
            }
        }
    }
}
