/*
 * Pairs an SSIS output with its pipeline buffer and with the composite path that locates the
 * output's array elements. That path is built from a named custom property and the parent output's
 * name. GetOutputsForArrays builds one such pairing for each data output of a collection, leaving
 * out the outputs whose IDs it is told to skip.
 */
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace WelreRio.SqlServer.SSIS
{
    [DebuggerDisplay("{Path.FullDisplayPath}")]
    internal sealed class ArrayOutput
    {
        readonly CompositePath path;
        readonly PipelineBuffer buffer;
        readonly IDTSOutput100 output;

        public ArrayOutput(IDTSOutput100 output, PipelineBuffer buffer, string parentOutputName, string pathName)
        {
            this.output = output;
            this.buffer = buffer;
            this.path = CompositePath.GetArrayElementPath(output.CustomPropertyCollection.FindByName(pathName), parentOutputName);
            // Without a resolvable array path the output can't be used, so construction fails with
            // an error naming both the output and the property.
            if (Path == null)
            {
                throw new Exception(string.Format(
                    Res.Common.MissingArrayPathProperty_2P, Output.Name, pathName));
            }
        }

        public CompositePath Path
        {
            get { return path; }
        }

        public PipelineBuffer Buffer
        {
            get { return buffer; }
        }

        public IDTSOutput100 Output
        {
            get { return output; }
        }

        public static List<ArrayOutput> GetOutputsForArrays(int[] outputIDs, PipelineBuffer[] buffers, List<int> skipOutputIDs, IDTSOutputCollection100 outputCollection, string parentOutputName, string pathName)
        {
            List<ArrayOutput> arrayOutputList = new List<ArrayOutput>();

            foreach (IDTSOutput100 output in outputCollection)
            {
                // skip non-data outputs
                if (skipOutputIDs.Contains(output.ID))
                    continue;

                PipelineBuffer buffer = null;
                if (output.IsAttached)
                {
                    // outputIDs and buffers are parallel arrays. For example, with outputIDs [5,
                    // 9] and buffers [b0, b1], output 9 gets b1. Detached outputs keep a null
                    // buffer.
                    int index = Array.IndexOf(outputIDs, output.ID);
                    buffer = buffers[index];
                }

                arrayOutputList.Add(new ArrayOutput(output, buffer, parentOutputName, pathName));
            }

            return arrayOutputList;
        }
    }
}
