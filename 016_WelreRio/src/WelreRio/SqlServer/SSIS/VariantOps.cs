/*
 * Compares, adds, subtracts and takes the modulus of arbitrary .NET values under OLE Automation
 * VARIANT rules. Each operand is marshalled into a native VARIANT, the matching native Var*
 * routine is called, and for arithmetic the result VARIANT is marshalled back into a managed
 * object. The nested Variant class owns one CoTaskMem block per VARIANT. Every operation disposes
 * all of its Variants in finally, so native memory is released even if an exception is thrown.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
    internal static class VariantOps
    {
        public static int Compare(object a, object b)
        {
            Variant va = new Variant(a);
            Variant vb = new Variant(b);

            try
            {
                // The current culture's LCID is passed as the locale for the comparison. Whatever
                // the native comparison returns is handed back without mapping it to a negative,
                // zero or positive convention.
                int result = NativeMethods.VarCmp(va.Ref, vb.Ref, CultureInfo.CurrentCulture.LCID, 1);
                return result;
            }
            finally
            {
                va.Dispose();
                vb.Dispose();
            }
        }

        public static object Add(object a, object b)
        {
            Variant va = new Variant(a);
            Variant vb = new Variant(b);
            // The result Variant is created empty, initialised by VariantInit, so the native call
            // has a valid destination to write into.
            Variant vResult = new Variant();

            try
            {
                NativeMethods.VarAdd(va.Ref, vb.Ref, vResult.Ref);
                // The managed result is produced from the native VARIANT before finally clears and
                // frees that memory.
                return Marshal.GetObjectForNativeVariant(vResult.Ptr);
            }
            finally
            {
                va.Dispose();
                vb.Dispose();
                vResult.Dispose();
            }
        }

        public static object Sub(object a, object b)
        {
            Variant va = new Variant(a);
            Variant vb = new Variant(b);
            Variant vResult = new Variant();

            try
            {
                NativeMethods.VarSub(va.Ref, vb.Ref, vResult.Ref);
                return Marshal.GetObjectForNativeVariant(vResult.Ptr);
            }
            finally
            {
                va.Dispose();
                vb.Dispose();
                vResult.Dispose();
            }
        }

        public static object Mod(object a, object b)
        {
            Variant va = new Variant(a);
            Variant vb = new Variant(b);
            Variant vResult = new Variant();

            try
            {
                NativeMethods.VarMod(va.Ref, vb.Ref, vResult.Ref);
                return Marshal.GetObjectForNativeVariant(vResult.Ptr);
            }
            finally
            {
                va.Dispose();
                vb.Dispose();
                vResult.Dispose();
            }
        }

        /// <summary>
        /// mv keeps the managed value reachable through the HandleRef for the duration of a native
        /// call. Dispose can safely run twice, from code and from the finalizer, because mp is
        /// reset to zero after freeing.
        /// </summary>
        private sealed class Variant : IDisposable
        {
            private object mv;
            private IntPtr mp = IntPtr.Zero;

            public Variant()
            {
                Init(null);
            }

            public Variant(object v)
            {
                Init(v);
            }

            ~Variant()
            {
                Dispose();
            }

            private void Init(object v)
            {
                this.mv = v;
                // 16 bytes is the VARIANT size on 32-bit targets: a 2-byte type plus 6 reserved
                // bytes make 8 header bytes, followed by an 8-byte value; 64-bit targets need 24.
                mp = Marshal.AllocCoTaskMem(IntPtr.Size == 8 ? 24 : 16); // 4 + 4 + 8
                // VariantInit runs before any value is written, so VariantClear in Dispose is
                // valid even when v is null and nothing else was stored.
                NativeMethods.VariantInit(new System.Runtime.InteropServices.HandleRef(null, mp));
                if (v != null)
                    Marshal.GetNativeVariantForObject(v, mp);
            }

            public void Dispose()
            {
                if (mp != IntPtr.Zero)
                {
                    NativeMethods.VariantClear(new System.Runtime.InteropServices.HandleRef(null, mp));
                    Marshal.FreeCoTaskMem(mp);
                    mp = IntPtr.Zero;
                }
            }

            /// <summary>
            /// The setter disposes the current block before adopting the new pointer, which this
            /// instance then frees with FreeCoTaskMem.
            /// </summary>
            public IntPtr Ptr { get => mp; set { Dispose(); mp = value; } }
            public System.Runtime.InteropServices.HandleRef Ref { get => new System.Runtime.InteropServices.HandleRef(mv, mp); }
        }
    }
}
