/*
 * Declares the contract for objects that write parsed data-file nodes into SSIS pipeline output
 * buffers. Processors can create child processors from a list of others and build further
 * processors for array outputs. Each exposes a string-keyed cache that can be read and replaced.
 */
using System.Collections.Generic;
using System.Collections;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	internal interface IDataFileOutputProcessor
	{
		bool IsAttached { get; }

		void OutputRootRecord(object currentNode);
		void SetDataCache(Dictionary<string, object> dataCache);
		Dictionary<string, object> GetDataCache();
		string GetOwnColumnNamesPrefix();
		/// <summary>
		/// Takes the target output, its buffer, a column lookup Hashtable and the parent's
		/// CompositePath.
		/// </summary>
		void InitOutputProcessor(IDTSOutput100 output, PipelineBuffer buffer, Hashtable outputColumns, 
								 CompositePath parentPath);
		void CreateChildNodes(IEnumerable<IDataFileOutputProcessor> childNodeList);
		/// <summary>
		/// Returns the list of processors built for the given array outputs.
		/// </summary>
		List<IDataFileOutputProcessor> PrepareArrayOutputProcessors(int[] columns, PipelineBuffer[] outputBuffers, 
																	List<int> bufferCounters, Hashtable outputColumns, 
																	List<ArrayOutput> arrayOutputs, string taskName);
		void SetUsedColumnsOwnLevel(List<string> usedColumns);
	}
}
