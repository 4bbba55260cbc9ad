/*
 * Boxes an int with kind code 17. The b setter narrows wider or unsigned numbers with explicit
 * casts and passes any other type to Convert.ToInt32.
 */
using System;

namespace ae.a
{
	internal sealed partial class R : I
	{
		public R()
		{
		}

		public int a
		{
			get
			{
				return this.apx;
			}
			set
			{
				this.apx = value;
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
				if (value is long)
				{
					this.a = (int)((long)value);
					return;
				}
				if (value is ushort)
				{
					// A ushort widens to int implicitly, so its value never changes. A uint
					// 4294967295 below becomes -1 when unchecked.
					this.a = (ushort)value;
					return;
				}
				if (value is uint)
				{
					this.a = (int)((uint)value);
					return;
				}
				if (value is ulong)
				{
					this.a = (int)((ulong)value);
					return;
				}
				if (value is float)
				{
					this.a = (int)((float)value);
					return;
				}
				if (value is double)
				{
					this.a = (int)((double)value);
					return;
				}
				this.a = Convert.ToInt32(value);
			}
		}

		public override int c
		{
			get
			{
				return 17;
			}
		}
	}
}
