namespace AE.Net.Mail
{
	internal sealed class FunctionNode : SyntaxNode
	{
		private byte flags;
		private ExpressionNode target;
		private string name;
		private ExpressionNode[] arguments;
		private ExpressionNode[] options;
		private ExpressionNode body;

		public FunctionNode()
		{
		}

		/// <summary>
		/// Bit 0 of Flags is read by IsStatic and bit 1 by IsVirtual. Other bits are kept but not
		/// interpreted here.
		/// </summary>
		public byte Flags
		{
			get
			{
				return this.flags;
			}

			set
			{
				this.flags = value;
			}
		}

		/// <summary>
		/// Reads bit 0 of Flags; for example, Flags 3 makes both IsStatic and IsVirtual true.
		/// </summary>
		public bool IsStatic
		{
			get
			{
				return (this.Flags & 1) != 0;
			}
		}

		public bool IsVirtual
		{
			get
			{
				return (this.Flags & 2) != 0;
			}
		}

		public ExpressionNode Target
		{
			get
			{
				return this.target;
			}

			set
			{
				this.target = value;
			}
		}

		public string Name
		{
			get
			{
				return this.name;
			}

			set
			{
				this.name = value;
			}
		}

		public ExpressionNode[] Arguments
		{
			get
			{
				return this.arguments;
			}

			set
			{
				this.arguments = value;
			}
		}

		public ExpressionNode[] Options
		{
			get
			{
				return this.options;
			}

			set
			{
				this.options = value;
			}
		}

		public ExpressionNode Body
		{
			get
			{
				return this.body;
			}

			set
			{
				this.body = value;
			}
		}

		/// <summary>
		/// Kind code 3 identifies function nodes.
		/// </summary>
		public override byte Kind
		{
			get
			{
				return 3;
			}
		}
	}
}
