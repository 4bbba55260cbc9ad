/*
 * Contract for an object that writes parsed records into an SSIS pipeline output buffer. It shares
 * a name-keyed data cache with other processors through SetDataCache and GetDataCache, and reports
 * its own column name prefix. It can build child processors for nested array outputs from arrays
 * of output IDs and buffers.
 */
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System.Collections;
using System.Collections.Generic;

namespace WelreRio.SqlServer.SSIS;

internal interface IDataFileOutputProcessor
{
	bool IsAttached { get; }

	void OutputRootRecord(object dataObject);

	void SetDataCache(Dictionary<string, object> cache);

	Dictionary<string, object> GetDataCache();

	string GetOwnColumnNamesPrefix();

	void SetUsedColumnsOwnLevel(List<string> columnNames);

	void InitOutputProcessor(IDTSOutput100 output, PipelineBuffer buffer, Hashtable buffersMap, CompositePath outputPath);

	void CreateChildNodes(IEnumerable<IDataFileOutputProcessor> dataFileOutputProcessors);

	List<IDataFileOutputProcessor> PrepareArrayOutputProcessors(int[] outputIDs, PipelineBuffer[] outputBuffers, List<int> usedOutputs, Hashtable buffersMap, List<ArrayOutput> destNamedOutputArray, string prefix);
}
