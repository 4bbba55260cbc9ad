/*
 * Holds one script breakpoint and converts it to and from a five-field, comma-separated string.
 */
namespace WelreRio.SqlServer.SSIS
{
	public class JavaScriptBreakpoint
	{
		public JavaScriptBreakpoint()
		{
		}

		/// <param name="serialized"></param>
		public JavaScriptBreakpoint(string serialized)
		{
			// Expects the field order that Serialize writes; a comma inside FileName would shift
			// the later fields.
			string[] pieces = serialized.Split(new char[] { ',' });

			this.GUID = pieces[0];
			this.FileName = pieces[1];
			this.LineNumber = int.Parse(pieces[2]);
			this.ColumnNumber = int.Parse(pieces[3]);
			this.Enabled = bool.Parse(pieces[4]);
		}

		public string GUID { get; set; }

		public string FileName { get; set; }

		public int LineNumber { get; set; }

		public int ColumnNumber { get; set; }

		public bool Enabled { get; set; }

		public string Serialize()
		{
			return string.Format("{0},{1},{2},{3},{4}", this.GUID, this.FileName, this.LineNumber, this.ColumnNumber, this.Enabled);
		}
	}
}
