/*
 * Holds one status record (identifier, edit sequence, numeric code, severity and message) as plain
 * settable properties exposed through IStatus, with no validation.
 */
namespace WelreRio.Intuit.QuickBooks
{
	sealed class Status : IStatus
	{
		private string id;
		private string editSequence;
		private int code;
		private string severity;
		private string message;

		/// <summary>
		/// Leaves strings null and Code zero until callers assign the properties they need.
		/// </summary>
		public Status()
		{
		}

		public string ID
		{
			get
			{
				return this.id;
			}
			set
			{
				this.id = value;
			}
		}

		public string EditSequence
		{
			get
			{
				return this.editSequence;
			}
			set
			{
				this.editSequence = value;
			}
		}

		public int Code
		{
			get
			{
				return this.code;
			}
			set
			{
				this.code = value;
			}
		}

		public string Severity
		{
			get
			{
				return this.severity;
			}
			set
			{
				this.severity = value;
			}
		}

		public string Message
		{
			get
			{
				return this.message;
			}
			set
			{
				this.message = value;
			}
		}

	}
}
