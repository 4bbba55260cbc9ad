/*
 * Pairs an SSIS output with its pipeline buffer and the element path it stands for inside an
 * array, resolving that path from a named custom property of the output. GetOutputsForArrays
 * builds one such pairing for each output not already claimed by an array buffer.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using Microsoft.SqlServer.Dts.Pipeline;
    using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
    using System.Collections.Generic;

    [System.Diagnostics.DebuggerDisplay("{Path.FullDisplayPath}")]
    internal sealed class ArrayOutput
    {
        readonly CompositePath path;
        readonly PipelineBuffer buffer;
        readonly IDTSOutput100 output;

        public ArrayOutput(IDTSOutput100 output, PipelineBuffer buffer, string path, string arrayPathPropertyName)
        {
            this.output = output;
            this.buffer = buffer;
            // The path combines the custom property named by arrayPathPropertyName with the given
            // root path; a null result stops construction with an error naming the output and the
            // property.
            this.path = CompositePath.GetArrayElementPath(output.CustomPropertyCollection.FindByName(arrayPathPropertyName), path);
            if (this.Path == null)
                throw new Exception(string.Format(Res.Common.MissingArrayPathProperty_2P, this.Output.Name, arrayPathPropertyName));
        }

        public CompositePath Path
        {
            get { return path; }
        }

        public PipelineBuffer Buffer
        {
            get { return this.buffer; }
        }

        public IDTSOutput100 Output
        {
            get { return this.output; }
        }

        public static List<ArrayOutput> GetOutputsForArrays(
            int[] rootBufferIds, PipelineBuffer[] rootBuffers,
            List<int> arrayBufferIds, IDTSOutputCollection100 outputs,
            string rootPath, string arrayPathPropertyName)
        {
            List<ArrayOutput> arrayOutputs = new List<ArrayOutput>();
            foreach (IDTSOutput100 output in outputs)
            {
                // Outputs whose IDs are listed in arrayBufferIds are left out.
                if (!arrayBufferIds.Contains(output.ID))
                {
                    // Unattached outputs keep a null buffer; rootBufferIds and rootBuffers are
                    // parallel arrays, so an attached output's ID must be in rootBufferIds for the
                    // index to be valid.
                    PipelineBuffer buffer = null;
                    if (output.IsAttached)
                    {
                        int bufferIndex = Array.IndexOf(rootBufferIds, output.ID);
                        buffer = rootBuffers[bufferIndex];
                    }
                    arrayOutputs.Add(new ArrayOutput(output, buffer, rootPath, arrayPathPropertyName));
                }
            }
            return arrayOutputs;
        }
    }
}
