/*
 * Refers to a field through its FieldInfo, together with the target object it belongs to and an
 * optional owner of type da; the kind code is 15. The constructors set field, target and owner.
 * One method copies from another instance, and another clones it.
 */
using System;
using System.Reflection;

namespace ae.a
{
	internal sealed partial class ha : da
	{
		public ha(FieldInfo field, object target)
		{
			this.SetField(field);
			this.SetTarget(target);
		}

		public ha(FieldInfo field, object target, da owner) : this(field, target)
		{
			this.SetOwner(owner);
		}

		private ha()
		{
		}

		public object a
		{
			get
			{
				return this.bfm;
			}
		}

		private void SetTarget(object target)
		{
			this.bfm = target;
		}

		public FieldInfo b
		{
			get
			{
				return this.bfn;
			}
		}

		private void SetField(FieldInfo field)
		{
			this.bfn = field;
		}

		public da c
		{
			get
			{
				return this.bfo;
			}
		}

		private void SetOwner(da owner)
		{
			this.bfo = owner;
		}

		public override int d
		{
			get
			{
				return 15;
			}
		}

		public override I x45xhvq74czv4wgycuxkwm4a4d237krwjtu38sNrTxmZN4N(I source)
		{
			base.c = source.c;
			int kind = source.b;
			if (kind != 15)
			{
				throw new ArgumentOutOfRangeException();
			}
			ha other = (ha)source;
			// Takes target and field from a source with kind 15 but leaves this instance's owner
			// unchanged.
			this.SetTarget(other.a);
			this.SetField(other.b);
			return this;
		}

		public override I x45xhvq74czv4wgycuxkwm4a4d237krwjtSTEMeis879EMwcYDdRUK7k3uJ26D()
		{
			// The private parameterless constructor lets the clone start empty; target, field,
			// owner and base c are then copied in.
			ha copy = new ha();
			copy.SetTarget(this.a);
			copy.SetField(this.b);
			copy.SetOwner(this.c);
			((I)copy).c = base.c;
			return copy;
		}
	}
}
