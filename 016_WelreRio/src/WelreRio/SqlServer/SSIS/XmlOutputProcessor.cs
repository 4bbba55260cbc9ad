using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Routes each root record either to this processor or to the child processor whose path ends
    /// with the record's list name.
    /// </summary>
    sealed class XmlOutputProcessor : DataFileOutputProcessor
    {
        readonly Dictionary<string, XmlOutputProcessor> m_listMap = new Dictionary<string, XmlOutputProcessor>();

        public XmlOutputProcessor()
        {
            
        }

        public override void OutputRootRecord(object o)
        {
            DataFileRow rec = (DataFileRow)o;

            if (string.IsNullOrWhiteSpace(rec.ListName))
                OutputRecordWithChildren(o);
            else
            {
                XmlOutputProcessor subProcessor;

                // Child processors are matched by the last segment of their path; the match is
                // cached in m_listMap, a miss as null, so the scan over children happens once per
                // list name.
                if (!m_listMap.TryGetValue(rec.ListName, out subProcessor))
                {
                    foreach (XmlOutputProcessor _subProcessor in m_children)
                    {
                        if (rec.ListName == _subProcessor.Path.LastSubPath)
                        {
                            subProcessor = _subProcessor;
                            break;
                        }
                    }
                    m_listMap[rec.ListName] = subProcessor;
                }

                // If no child path matches the list name, no output takes the list's rows.
                if (subProcessor != null)
                    subProcessor.OutputRecordWithChildren(rec);
            }
        }
    }
}
