namespace AE.Net.Mail
{
	/// <summary>
	/// Range node, kind 0, holding a start and end value.
	/// </summary>
	internal sealed class RangeNode : SyntaxNode
	{
		private int start;
		private int end;

		public RangeNode()
		{
		}

		public int Start
		{
			get
			{
				return this.start;
			}

			set
			{
				this.start = value;
			}
		}

		public int End
		{
			get
			{
				return this.end;
			}

			set
			{
				this.end = value;
			}
		}

		/// <summary>
		/// Kind code 0 identifies range nodes.
		/// </summary>
		public override byte Kind
		{
			get
			{
				return 0;
			}
		}
	}
}
