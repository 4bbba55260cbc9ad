/*
 * Boxes a char. b converts assigned values with Convert.ToChar, so an int 65 becomes 'A'. The kind
 * code is 24.
 */
using System;

namespace ae.a
{
	internal sealed partial class L : I
	{
		public L()
		{
		}

		public char a
		{
			get
			{
				return this.aod;
			}
			set
			{
				this.aod = value;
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
				this.a = Convert.ToChar(value);
			}
		}

		public override int c
		{
			get
			{
				return 24;
			}
		}
	}
}
