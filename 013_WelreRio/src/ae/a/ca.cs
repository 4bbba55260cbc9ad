/*
 * Holds any object reference with no conversion on set. The kind code is 14.
 */
namespace ae.a
{
	internal sealed partial class ca : I
	{
		public ca()
		{
		}

		public object a
		{
			get
			{
				return this.bev;
			}
			set
			{
				this.bev = value;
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
				this.a = value;
			}
		}

		public override int c
		{
			get
			{
				return 14;
			}
		}
	}
}
