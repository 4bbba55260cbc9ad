/*
 * Boxes a ushort with kind code 7. The b setter narrows boxed numbers with explicit casts and
 * passes any other type to Convert.ToUInt16.
 */
using System;

namespace ae.a
{
	internal sealed partial class U : I
	{
		public U()
		{
		}

		public ushort a
		{
			get
			{
				return this.ben;
			}
			set
			{
				this.ben = value;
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
				// When unchecked, signed negatives wrap around: a short -1 stores 65535.
				if (value is short)
				{
					this.a = (ushort)((short)value);
					return;
				}
				if (value is int)
				{
					this.a = (ushort)((int)value);
					return;
				}
				if (value is long)
				{
					this.a = (ushort)((long)value);
					return;
				}
				if (value is uint)
				{
					this.a = (ushort)((uint)value);
					return;
				}
				if (value is ulong)
				{
					this.a = (ushort)((ulong)value);
					return;
				}
				if (value is float)
				{
					this.a = (ushort)((float)value);
					return;
				}
				if (value is double)
				{
					this.a = (ushort)((double)value);
					return;
				}
				this.a = Convert.ToUInt16(value);
			}
		}

		public override int c
		{
			get
			{
				return 7;
			}
		}
	}
}
