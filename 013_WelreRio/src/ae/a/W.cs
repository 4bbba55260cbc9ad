/*
 * Boxes a ulong with kind code 13. short, int and long sign-extend through explicit casts, so an
 * int -1 becomes 18446744073709551615 when unchecked. Floating values are cast, and any other type
 * goes through Convert.ToUInt64.
 */
using System;

namespace ae.a
{
	internal sealed partial class W : I
	{
		public W()
		{
		}

		public ulong a
		{
			get
			{
				return this.bep;
			}
			set
			{
				this.bep = value;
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
				if (value is short)
				{
					this.a = (ulong)((short)value);
					return;
				}
				if (value is int)
				{
					this.a = (ulong)((int)value);
					return;
				}
				if (value is long)
				{
					this.a = (ulong)((long)value);
					return;
				}
				if (value is float)
				{
					this.a = (ulong)((float)value);
					return;
				}
				if (value is double)
				{
					this.a = (ulong)((double)value);
					return;
				}
				this.a = Convert.ToUInt64(value);
			}
		}

		public override int c
		{
			get
			{
				return 13;
			}
		}
	}
}
