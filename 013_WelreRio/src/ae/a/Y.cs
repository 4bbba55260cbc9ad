/*
 * Boxes an IntPtr. Setting b unboxes the value directly, so any other type throws
 * InvalidCastException. The kind code is 21.
 */
using System;

namespace ae.a
{
	internal sealed partial class Y : I
	{
		public Y()
		{
		}

		public IntPtr a
		{
			get
			{
				return this.ber;
			}
			set
			{
				this.ber = value;
			}
		}

		public override object b
		{
			get
			{
				return this.a;
			}
			set
			{
				this.a = (IntPtr)value;
			}
		}

		public override int c
		{
			get
			{
				return 21;
			}
		}
	}
}
