/*
 * Holds five status values (an ID, an edit sequence, an integer code, a severity and a message) in
 * private fields behind read-write properties that store and return each value unchanged, without
 * checks.
 */
namespace WelreRio.Intuit.QuickBooks
{
	#region Usings

	using System;

	#endregion

	sealed class Status : IStatus
	{
		/// <summary>
		/// The string fields stay null until set, and _code stays zero, so an unset code reads the
		/// same as an explicit zero.
		/// </summary>
		private string _id;
		private string _edit;
		private int _code;
		private string _severity;
		private string _message;

		public String ID
		{
			get
			{
				return _id;
			}
			set
			{
				_id = value;
			}
		}

		public String EditSequence
		{
			get
			{
				return _edit;
			}
			set
			{
				_edit = value;
			}
		}

		public int Code
		{
			get
			{
				return _code;
			}
			set
			{
				_code = value;
			}
		}

		public String Severity
		{
			get
			{
				return _severity;
			}
			set
			{
				_severity = value;
			}
		}

		public String Message
		{
			get
			{
				return _message;
			}
			set
			{
				_message = value;
			}
		}
	}
}
