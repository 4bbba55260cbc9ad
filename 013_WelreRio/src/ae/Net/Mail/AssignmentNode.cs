namespace AE.Net.Mail
{
	/// <summary>
	/// Assignment node, kind 4. IsOptional is stored alongside Target and Name.
	/// </summary>
	internal sealed class AssignmentNode : SyntaxNode
	{
		private ExpressionNode target;
		private string name;
		private bool isOptional;

		public AssignmentNode()
		{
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

		public bool IsOptional
		{
			get
			{
				return this.isOptional;
			}

			set
			{
				this.isOptional = value;
			}
		}

		/// <summary>
		/// Kind code 4 identifies assignment nodes.
		/// </summary>
		public override byte Kind
		{
			get
			{
				return 4;
			}
		}
	}
}
