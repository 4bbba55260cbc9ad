namespace AE.Net.Mail
{
	/// <summary>
	/// Label node, kind 2, holding only text.
	/// </summary>
	internal sealed class LabelNode : SyntaxNode
	{
		private string text;

		public LabelNode()
		{
		}

		public string Text
		{
			get
			{
				return this.text;
			}

			set
			{
				this.text = value;
			}
		}

		public override byte Kind
		{
			get
			{
				return 2;
			}
		}
	}
}
