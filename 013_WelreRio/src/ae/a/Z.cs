/*
 * Boxes a UIntPtr. Setting b unboxes the value directly, so any other type throws
 * InvalidCastException. The kind code is 9.
 */
using System;

namespace ae.a
{
	internal sealed partial class Z : I
	{
		public Z()
		{
		}

		public UIntPtr a
		{
			get
			{
				return this.bes;
			}
			set
			{
				this.bes = value;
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
				this.a = (UIntPtr)value;
			}
		}

		public override int c
		{
			get
			{
				return 9;
			}
		}
	}
}
