/*
 * Boxes a MethodBase with kind code 10. Grbvfn4D0nZh returns the method's native function pointer
 * through its method handle.
 */
using System;
using System.Reflection;

namespace ae.a
{
	internal sealed partial class X : I
	{
		public X()
		{
		}

		public MethodBase a
		{
			get
			{
				return this.beq;
			}
			set
			{
				this.beq = value;
			}
		}

		public IntPtr Grbvfn4D0nZh()
		{
			return this.a.MethodHandle.GetFunctionPointer();
		}

		public override object b
		{
			get
			{
				return this.a;
			}
			set
			{
				this.a = (MethodBase)value;
			}
		}

		public override int c
		{
			get
			{
				return 10;
			}
		}
	}
}
