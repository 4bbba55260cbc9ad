using System;
using System.Collections.Generic;

namespace WelreRio.SqlServer.SSIS
{
	internal abstract partial class BaseFileHelper
	{
		/// <summary>Name of the file format, shown in messages of the data-file components. Formats without one do not override it.</summary>
		public virtual string GetFormatName()
		{
			throw new NotSupportedException();
		}

		/// <summary>Reads the schema text of the format into a list of nodes.</summary>
		public virtual List<SchemaNode> ExtractSchemaNodes(string schema)
		{
			throw new NotSupportedException();
		}
	}
}
