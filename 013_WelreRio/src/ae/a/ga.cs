/*
 * Refers to one element of an Array by a long index, reading and writing it through GetValue and
 * SetValue, with kind code 11. One method takes over another instance's array and index, one
 * clones it, and one compares two instances.
 */
using System;

namespace ae.a
{
	internal sealed partial class ga : fa
	{
		public ga()
		{
		}

		public Array a
		{
			get
			{
				return this.bfj;
			}
			set
			{
				this.bfj = value;
			}
		}

		public long b
		{
			get
			{
				return this.bfk;
			}
			set
			{
				this.bfk = value;
			}
		}

		public override object c
		{
			get
			{
				return this.bfj.GetValue(this.bfk);
			}
			set
			{
				this.bfj.SetValue(value, this.bfk);
			}
		}

		public override int d
		{
			get
			{
				return 11;
			}
		}

		public override I x45xhvq74czv4wgycuxkwm4a4d237krwjtu38sNrTxmZN4N(I source)
		{
			this.c = source.c;
			int kind = source.b;
			if (kind != 11)
			{
				throw new ArgumentOutOfRangeException();
			}
			// Only a source with kind 11 reaches this point. After the copy, both instances point
			// at the same array element.
			ga other = (ga)source;
			this.a = other.a;
			this.b = other.b;
			base.a = ((fa)other).a;
			return this;
		}

		public override I x45xhvq74czv4wgycuxkwm4a4d237krwjtSTEMeis879EMwcYDdRUK7k3uJ26D()
		{
			// The clone shares the same array instance, so writes through either reach the same
			// element.
			ga copy = new ga();
			copy.a = this.bfj;
			copy.b = this.bfk;
			((fa)copy).a = base.a;
			copy.c = this.c;
			return copy;
		}

		public override bool f6wa3tc2xd3zj79eenbhbtmngea2jpbqjtv4ROtpHZY6d5FKLprfNHRm(fa other)
		{
			ga element = (ga)other;
			// Equal only when the indexes match and both hold the same array instance, since == on
			// Array compares references. A non-ga argument throws InvalidCastException.
			return this.b == element.b && this.a == element.a;
		}
	}
}
