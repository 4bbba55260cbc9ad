/*
 * Boxes a float, converting assigned values through Convert.ToSingle. The kind code is 0.
 */
using System;

namespace ae.a
{
	internal sealed partial class O : I
	{
		public O()
		{
		}

		public float a
		{
			get
			{
			    return this.aoh;
			}
			set
			{
				this.aoh = value;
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
				this.a = Convert.ToSingle(value);
			}
		}

		public override int c
		{
			get
			{
				return 0;
			}
		}
	}
}
