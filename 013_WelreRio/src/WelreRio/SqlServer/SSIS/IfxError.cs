/*
 * Wraps one provider error object from IfxBulkCopy.Errors and reads its message, row number and
 * native error code through reflection each time a property is read.
 */
namespace WelreRio.SqlServer.SSIS
{
	internal sealed class IfxError
	{
		private object error;

		public string Message
		{
			get
			{
				return (string)Utils.GetProperty(this.error, af.S.A.bme(-516236714));
			}
		}

		public int RowNumber
		{
			get
			{
				return (int)Utils.GetProperty(this.error, af.S.A.bme(-516236732));
			}
		}

		public int NativeError
		{
			get
			{
				return (int)Utils.GetProperty(this.error, af.S.A.bme(-516236684));
			}
		}

		public IfxError(object error)
		{
			this.error = error;
		}
	}
}
