/*
 * Boxes a short with kind code 22. The b setter narrows boxed numbers with explicit casts and
 * passes any other type to Convert.ToInt16.
 */
using System;

namespace ae.a
{
	internal sealed partial class Q : I
	{
		public Q()
		{
		}

		public short a
		{
			get
			{
				return this.aoz;
			}
			set
			{
				this.aoz = value;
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
				// In an unchecked context these casts wrap instead of throwing: an int 70000
				// stores 4464, and a ushort 65535 stores -1.
				if (value is int)
				{
					this.a = (short)((int)value);
					return;
				}
				if (value is long)
				{
					this.a = (short)((long)value);
					return;
				}
				if (value is ushort)
				{
					this.a = (short)((ushort)value);
					return;
				}
				if (value is uint)
				{
					this.a = (short)((uint)value);
					return;
				}
				if (value is ulong)
				{
					this.a = (short)((ulong)value);
					return;
				}
				if (value is float)
				{
					this.a = (short)((float)value);
					return;
				}
				if (value is double)
				{
					this.a = (short)((double)value);
					return;
				}
				this.a = Convert.ToInt16(value);
			}
		}

		public override int c
		{
			get
			{
				return 22;
			}
		}
	}
}
