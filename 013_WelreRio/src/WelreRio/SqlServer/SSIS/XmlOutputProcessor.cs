using System.Collections.Generic;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed class XmlOutputProcessor : DataFileOutputProcessor
	{
		private readonly Dictionary<string, XmlOutputProcessor> arrayOutputProcessors = new Dictionary<string, XmlOutputProcessor>();
		public XmlOutputProcessor()
		{
		}
		public override void OutputRootRecord(object record)
		{
			var row = (DataFileRow)record;
			// Rows without a list name belong to this processor's own output.
			if (string.IsNullOrWhiteSpace(row.ListName))
			{
				OutputRecordWithChildren(record);
				return;
			}
			XmlOutputProcessor proc;
			// The first lookup for a list name scans the children for one whose last sub-path
			// matches and caches it. If none matches, null is cached and no output takes the
			// list's rows.
			if (!arrayOutputProcessors.TryGetValue(row.ListName, out proc))
			{
				foreach (XmlOutputProcessor child in m_children)
					if (row.ListName == child.Path.LastSubPath)
					{
						proc = child;
						break;
					}
				arrayOutputProcessors[row.ListName] = proc;
			}
			if (proc != null)
				proc.OutputRecordWithChildren(row);
		}
	}
}
