/*
 * Boxes a bool. b converts assigned values through Convert.ToBoolean, so the string "true" and
 * numbers are accepted. The kind code is 18.
 */
using System;

namespace ae.a
{
	internal sealed partial class K : I
	{
		public K()
		{
		}

		public bool a
		{
			get
			{
				return this.ans;
			}
			set
			{
				this.ans = value;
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
				this.a = Convert.ToBoolean(value);
			}
		}

		public override int c
		{
			get
			{
				return 18;
			}
		}
	}
}
