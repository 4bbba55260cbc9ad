/*
 * Boxes an Enum value that the a setter never lets become null. The kind code is 16.
 */
using System;

namespace ae.a
{
	internal sealed partial class M : I
	{
		public M(System.Enum value)
		{
			this.aoe = (value ?? ((System.Enum)M.du.Value));
		}

		public System.Enum a
		{
			get
			{
				return this.aoe;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentException();
				}
				this.aoe = value;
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
				// Parses the incoming value's string form into the current value's enum type, so
				// the type stays fixed. Both a member name and a numeric string such as "2" parse.
				this.a = (Enum)Enum.Parse(this.a.GetType(), value.ToString());
			}
		}

		public override int c
		{
			get
			{
				return 16;
			}
		}
	}
}
