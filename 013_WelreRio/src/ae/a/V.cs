/*
 * Boxes a uint with kind code 5. The b setter converts boxed numbers with explicit casts and
 * passes any other type to Convert.ToUInt32.
 */
using System;

namespace ae.a
{
	internal sealed partial class V : I
	{
		public V()
		{
		}

		public uint a
		{
			get
			{
				return this.beo;
			}
			set
			{
				this.beo = value;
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
				// When unchecked, negative values wrap: a short or int -1 stores 4294967295.
				if (value is short)
				{
					this.a = (uint)((short)value);
					return;
				}
				if (value is int)
				{
					this.a = (uint)((int)value);
					return;
				}
				if (value is long)
				{
					this.a = (uint)((long)value);
					return;
				}
				if (value is ulong)
				{
					this.a = (uint)((ulong)value);
					return;
				}
				if (value is float)
				{
					this.a = (uint)((float)value);
					return;
				}
				if (value is double)
				{
					this.a = (uint)((double)value);
					return;
				}
				this.a = Convert.ToUInt32(value);
			}
		}

		public override int c
		{
			get
			{
				return 5;
			}
		}
	}
}
