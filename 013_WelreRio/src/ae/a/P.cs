/*
 * Boxes a byte with kind code 20. The b setter narrows boxed integer and floating values with
 * explicit casts and sends any other type to Convert.ToByte.
 */
using System;

namespace ae.a
{
	internal sealed partial class P : I
	{
		public P()
		{
		}

		public byte a
		{
			get
			{
				return this.aok;
			}
			set
			{
				this.aok = value;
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
				// An explicit cast keeps only the low eight bits in an unchecked context, so an
				// int 300 stores 44, where Convert.ToByte would throw OverflowException.
				if (value is short)
				{
					this.a = (byte)((short)value);
					return;
				}
				if (value is int)
				{
					this.a = (byte)((int)value);
					return;
				}
				if (value is long)
				{
					this.a = (byte)((long)value);
					return;
				}
				if (value is ushort)
				{
					this.a = (byte)((ushort)value);
					return;
				}
				if (value is uint)
				{
					this.a = (byte)((uint)value);
					return;
				}
				if (value is ulong)
				{
					this.a = (byte)((ulong)value);
					return;
				}
				if (value is float)
				{
					this.a = (byte)((float)value);
					return;
				}
				if (value is double)
				{
					this.a = (byte)((double)value);
					return;
				}
				this.a = Convert.ToByte(value);
			}
		}

		public override int c
		{
			get
			{
				return 20;
			}
		}
	}
}
