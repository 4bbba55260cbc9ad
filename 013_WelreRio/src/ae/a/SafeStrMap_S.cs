/*
 * Boxes a long with kind code 23. ulong, float and double use explicit casts; for example, ulong
 * 18446744073709551615 becomes -1 when unchecked. Any other type goes through Convert.ToInt64.
 */
using System;

namespace ae.a
{
	internal sealed partial class S : I
	{
		public S()
		{
		}

		public long a
		{
			get
			{
				return this.aqa;
			}
			set
			{
				this.aqa = value;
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
				if (value is ulong)
				{
					this.a = (long)((ulong)value);
					return;
				}
				if (value is float)
				{
					this.a = (long)((float)value);
					return;
				}
				if (value is double)
				{
					this.a = (long)((double)value);
					return;
				}
				this.a = Convert.ToInt64(value);
			}
		}

		public override int c
		{
			get
			{
				return 23;
			}
		}
	}
}
