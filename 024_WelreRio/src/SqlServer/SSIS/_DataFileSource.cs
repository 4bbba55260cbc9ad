/*
 * Declares the internal contracts for turning a data file into SSIS outputs. A source creates a
 * reader for each connection string, along with an output processor. The reader checks the file
 * format, extracts schema nodes and yields rows. Output processors are linked into a tree through
 * CreateChildNodes and share a data cache dictionary. IDataFileWriter is the public, disposable
 * counterpart that takes row groups.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

using Microsoft.SqlServer.Dts.Pipeline;
using RuntimeType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DTSExecResult;


namespace WelreRio.SqlServer.SSIS
{
    internal interface IDataFileSource : IDataFileHelper
    {
        IDataFileReader GetDataFileReaderInstance(string connectionString);
        IDataFileOutputProcessor GetOutputProcessor();
    }

    internal interface IDataFileReader
    {
        bool IsFileInCorrectFormat();
        List<SchemaNode> ExtractSchemaNodes();
        /// <summary>
        /// Returns IEnumerable, so an implementation can yield rows one at a time instead of
        /// loading the whole file.
        /// </summary>
        IEnumerable<DataFileRow> ReadData();
    }

    internal interface IDataFileOutputProcessor
    {
        void OutputRootRecord(object rowRecord);
        void SetDataCache(Dictionary<string, object> dictionary);
        bool IsAttached { get; }
        Dictionary<string, object> GetDataCache();
        string GetOwnColumnNamesPrefix();
        void SetUsedColumnsOwnLevel(List<string> usedColumnsOwnLevel);
        void InitOutputProcessor(IDTSOutput100 output, PipelineBuffer outputBuffer, Hashtable columnIndexes,
            CompositePath cp);
        void CreateChildNodes(IEnumerable<IDataFileOutputProcessor> outputProcessors);
        List<IDataFileOutputProcessor> PrepareArrayOutputProcessors(int[] outputColumnsToChildRowIndex,
            PipelineBuffer[] foreignBuffers,
            List<int> foreignBufferOwnColumIndexes, Hashtable foreignBufferColumnIndexes,
            List<ArrayOutput> arrayOutputsInformation, string actualOutputName);
    }

    public interface IDataFileWriter : IDisposable
    {
        void WriteData(DataFileRowGroup dataRowGroup);
    }
}
