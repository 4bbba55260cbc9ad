/*
 * Contract for an object that feeds records read from a data file into an SSIS pipeline output and
 * buffer. It keeps a dictionary cache keyed by name, and it can build child processors, through
 * CreateChildNodes and PrepareArrayOutputProcessors, that sit beneath it.
 */
using System.Collections.Generic;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;


namespace WelreRio.SqlServer.SSIS
{
	internal interface IDataFileOutputProcessor
	{
		void OutputRootRecord(object rootRec);
		/// <summary>
		/// SetDataCache and GetDataCache use the same dictionary type, so one processor's cache can
		/// be passed to another.
		/// </summary>
		void SetDataCache(Dictionary<string, object> cache);

		bool IsAttached { get; }

		Dictionary<string, object> GetDataCache();
		string GetOwnColumnNamesPrefix();
		void SetUsedColumnsOwnLevel(List<string> lst);
		void InitOutputProcessor(IDTSOutput100 output, PipelineBuffer buffer, System.Collections.Hashtable ht, CompositePath path);

		void CreateChildNodes(IEnumerable<IDataFileOutputProcessor> childProcessors);
		List<IDataFileOutputProcessor> PrepareArrayOutputProcessors(int[] idxes, PipelineBuffer[] buffers, List<int> rFndChdCols, System.Collections.Hashtable ht, List<ArrayOutput> arrays, string ipName);
	}
}
