/*
 * Boxes an Array. b exposes it as object and casts it back on set, so a non-Array value throws.
 * The kind code is 6.
 */
using System;

namespace ae.a
{
	internal sealed partial class J : I
	{
		public J()
		{
		}

		public Array a
		{
			get
			{
				return this.anr;
			}
			set
			{
				this.anr = value;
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
				this.a = (Array)value;
			}
		}

		public override int c
		{
			get
			{
				return 6;
			}
		}
	}
}
