using System;

namespace ae.a
{
	internal sealed partial class N : I
	{
		/// <summary>
		/// Holder for a double value.
		/// </summary>
		public N()
		{
		}

		public double a
		{
			get
			{
				return this.aof;
			}
			set
			{
				this.aof = value;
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
				this.a = Convert.ToDouble(value);
			}
		}

		/// <summary>
		/// Fixed type tag of this holder.
		/// </summary>
		public override int c
		{
			get
			{
				return 1;
			}
		}
	}
}
