/*
 * Boxes an sbyte with kind code 3. The b setter narrows every boxed numeric type with explicit
 * casts and passes any other type to Convert.ToSByte.
 */
using System;

namespace ae.a
{
	internal sealed partial class T : I
	{
		public T()
		{
		}

		public sbyte a
		{
			get
			{
				return this.bem;
			}
			set
			{
				this.bem = value;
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
				// Casts reinterpret the low eight bits when unchecked, so a byte 200 stores -56
				// and an int 130 stores -126.
				if (value is byte)
				{
					this.a = (sbyte)((byte)value);
					return;
				}
				if (value is short)
				{
					this.a = (sbyte)((short)value);
					return;
				}
				if (value is int)
				{
					this.a = (sbyte)((int)value);
					return;
				}
				if (value is long)
				{
					this.a = (sbyte)((long)value);
					return;
				}
				if (value is ushort)
				{
					this.a = (sbyte)((ushort)value);
					return;
				}
				if (value is uint)
				{
					this.a = (sbyte)((uint)value);
					return;
				}
				if (value is ulong)
				{
					this.a = (sbyte)((ulong)value);
					return;
				}
				if (value is float)
				{
					this.a = (sbyte)((float)value);
					return;
				}
				if (value is double)
				{
					this.a = (sbyte)((double)value);
					return;
				}
				this.a = Convert.ToSByte(value);
			}
		}

		public override int c
		{
			get
			{
				return 3;
			}
		}
	}
}
