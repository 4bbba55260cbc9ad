/*
 * Sorts IMailInfo items by SentDate in ascending order; an item of any other type fails the cast.
 */
using System;
using System.Collections;

namespace WelreRio.SqlServer.SSIS
{
	sealed class MailInfoComparer : IComparer
	{
		#region Constructor

		public MailInfoComparer()
		{
		}

		#endregion

		#region Interface

		public int Compare(object a, object b)
		{
			var mi1 = (IMailInfo)a;
			var mi2 = (IMailInfo)b;

			return mi1.SentDate.CompareTo(mi2.SentDate);
		}

		#endregion
	}
}
