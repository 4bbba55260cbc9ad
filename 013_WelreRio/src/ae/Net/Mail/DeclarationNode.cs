namespace AE.Net.Mail
{
	/// <summary>
	/// Declaration node, kind 1.
	/// </summary>
	internal sealed class DeclarationNode : SyntaxNode
	{
		private string name;
		private bool isConstant;
		private bool isGlobal;
		private ExpressionNode[] initializers;
		private int startIndex;
		private int endIndex;

		/// <summary>
		/// Both indexes start at -1 so that an index never assigned can be told apart from a real
		/// position 0.
		/// </summary>
		public DeclarationNode()
		{
			this.startIndex = -1;
			this.endIndex = -1;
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

		public bool IsConstant
		{
			get
			{
				return this.isConstant;
			}

			set
			{
				this.isConstant = value;
			}
		}

		public bool IsGlobal
		{
			get
			{
				return this.isGlobal;
			}

			set
			{
				this.isGlobal = value;
			}
		}

		public ExpressionNode[] Initializers
		{
			get
			{
				return this.initializers;
			}

			set
			{
				this.initializers = value;
			}
		}

		public int StartIndex
		{
			get
			{
				return this.startIndex;
			}

			set
			{
				this.startIndex = value;
			}
		}

		public int EndIndex
		{
			get
			{
				return this.endIndex;
			}

			set
			{
				this.endIndex = value;
			}
		}

		/// <summary>
		/// Kind code 1 identifies declaration nodes.
		/// </summary>
		public override byte Kind
		{
			get
			{
				return 1;
			}
		}
	}
}
