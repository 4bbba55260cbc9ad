/*
 * Shared helpers for components whose inputs or outputs form a parent-child tree keyed by
 * delimited names. They check that each attached child input has an attached parent and mapped
 * columns, and copy the first input's columns onto an output. Row values are later copied across
 * through the stored lineage IDs. Other helpers attach processors to their children and finish a
 * processing thread by closing every input queue and joining it.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Threading;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    internal static class CompositeUtils
    {
        public delegate string GetInputParent(string childInputName);

        public delegate bool ValidateColumns(IDTSInput100 input);

        public static class Consts
        {
            public const string InputColumnId = "InputColumnId";
        }

        const int ValidationErrorCode = -1073548540;

        /// <summary>
        /// By default an input's parent is its name up to the last SchemaNodeNameDelimiter. A name
        /// made of A, B and C joined by the delimiter has as its parent A and B joined the same
        /// way.
        /// </summary>
        public static DTSValidationStatus DestinationValidate(PipelineComponent component)
        {
            return DestinationValidate(component,
                childInputName =>
                childInputName.Substring(0,
                    childInputName.LastIndexOf(CommonConstants.SchemaNodeNameDelimiter)));
        }

        /// <summary>
        /// The default column check requires at least one input column.
        /// </summary>
        public static DTSValidationStatus DestinationValidate(PipelineComponent component,
            GetInputParent getParentName)
        {
            return DestinationValidate(component, getParentName, input => input.InputColumnCollection.Count > 0);
        }
        
        /// <summary>
        /// validateColumns is invoked for every attached input, so callers must supply it.
        /// Unattached inputs are skipped, and the first failing input fires an error and returns
        /// VS_NEEDSNEWMETADATA. At least one attached input is required.
        /// </summary>
        public static DTSValidationStatus DestinationValidate(PipelineComponent component,
            GetInputParent getParentName, ValidateColumns validateColumns = null)
        {
            DTSValidationStatus status = DTSValidationStatus.VS_ISVALID;
            bool anyInputAttached = false;

            foreach (IDTSInput100 input in component.ComponentMetaData.InputCollection)
            {
                if (input.IsAttached == false)
                    continue;
                
                // A delimited name marks a child input, but only when the component has more than
                // one input.
                if (input.Name.Contains(CommonConstants.SchemaNodeNameDelimiter)
                    && component.ComponentMetaData.InputCollection.Count > 1)
                {
                    // all except root input validation
                    string parentName = getParentName(input.Name);
                    
                    IDTSInput100 parentInput = null;
                    
                    try
                    {
                        parentInput = component.ComponentMetaData.InputCollection[parentName];
                    }
                    catch
                    {
                        // Any lookup failure becomes an Exception naming the missing parent
                        // instead of a validation status, and the original exception is not kept.
                        throw new Exception(string.Format(Res.Common.InputNotFound_1P, parentName));
                    }

                    if (parentInput.IsAttached == false)
                    {
                        bool cancel;
                        component.ErrorSupport.FireErrorWithArgs(ValidationErrorCode,
                            out cancel, string.Format(Res.Common.ParentNotAttached_1P, input.Name));
                        return DTSValidationStatus.VS_NEEDSNEWMETADATA;
                    }
                }
                
                if (validateColumns.Invoke(input) == false)
                {
                    bool cancel;
                    component.ErrorSupport.FireErrorWithArgs(ValidationErrorCode, out cancel,
                        string.Format(Res.Common.ColumnsNotMapped_1P, input.Name));
                    return DTSValidationStatus.VS_NEEDSNEWMETADATA;
                }

                anyInputAttached = true;
            }
            
            if (!anyInputAttached)
            {
                bool cancel;
                component.ErrorSupport.FireErrorWithArgs(ValidationErrorCode, out cancel, Res.Common.NoValidInputAttached);
                return DTSValidationStatus.VS_NEEDSNEWMETADATA;
            }

            return status;
        }

        /// <summary>
        /// Adds one output column for each virtual column of the first input, including columns not
        /// selected on that input. On a name clash the upstream component name is prefixed, then a
        /// counter is appended. For column Id from Src, if Id exists the name becomes Src_Id; if
        /// that exists too, it becomes Src_Id_1, then Src_Id_2.
        /// </summary>
        public static void SyncOutputColumnsWithMainInput(IDTSComponentMetaData100 metaData, int outputId)
        {
            // Reset output columns based on the input ones
            IDTSInput100 mainInput = metaData.InputCollection[0]; // first input is always the root schema
            IDTSOutput100 processorsOutput = metaData.OutputCollection[outputId];
            
            foreach (IDTSVirtualInputColumn100 virtualInputColumn in mainInput.GetVirtualInput().VirtualInputColumnCollection)
            {
                string outputColumnName = virtualInputColumn.Name;

                // handle already existing columns
                if (processorsOutput.OutputColumnCollection.FindByName(outputColumnName) != null)
                {
                    outputColumnName = virtualInputColumn.UpstreamComponentName + "_" + virtualInputColumn.Name;
                }
                
                string originalPrefix = outputColumnName;
                int i = 1;
                while (processorsOutput.OutputColumnCollection.FindByName(outputColumnName) != null)
                {
                    outputColumnName = string.Format("{0}_{1}", originalPrefix, i);
                    ++i;
                }
                
                IDTSOutputColumn100 outputColumn = processorsOutput.OutputColumnCollection.New();
                outputColumn.Name = outputColumnName;
                outputColumn.SetDataTypeProperties(virtualInputColumn.DataType, virtualInputColumn.Length, virtualInputColumn.Precision, virtualInputColumn.Scale, virtualInputColumn.CodePage);
                
                // Required, else old columns might not map properly! And delete outdated output columns
                IDTSCustomProperty100 inputColumnId = outputColumn.CustomPropertyCollection.New();
                inputColumnId.Name = Consts.InputColumnId;
                // This lineage ID is what InsertInputToOutput later maps to a position in its
                // values array.
                inputColumnId.Value = virtualInputColumn.LineageID;
                inputColumnId.ContainsID = true;
            }
        }

        /// <summary>
        /// Removes every output column except those IsSpecialColumn keeps. It walks from last to
        /// first so removals do not shift the indexes still to visit, and any failure ends the loop
        /// with the remaining columns left in place.
        /// </summary>
        public static void RemoveOutdatedOutputColumns(IDTSComponentMetaData100 metaData, int outputId)
        {
            IDTSOutput100 processorsOutput = metaData.OutputCollection[outputId];
            
            // remove outdated outputs - last to first
            for(int i = processorsOutput.OutputColumnCollection.Count - 1 ; i >= 0; i--)
            {
                try
                {
                    var outputColumn = processorsOutput.OutputColumnCollection[i];
                    
                    if (outputColumn.IsSpecialColumn(metaData, processorsOutput))
                        continue;
                    
                    processorsOutput.OutputColumnCollection.RemoveObjectByID(outputColumn.ID);
                    
                }
                catch
                {
                    // this case is possible when a more recent destination is plugged to a composite output while a previous child destination version is refreshed and at the metadata step
                    break;
                }
            }
        }

        /// <summary>
        /// columns maps an output column name to its buffer index, where -1 means no buffer column.
        /// For each column, the InputColumnId property gives a lineage ID, ids maps that ID to a
        /// position in values, and the value there is written. A missing column, property, ID or
        /// value leaves the buffer column untouched.
        /// </summary>
        public static void InsertInputToOutput(object[] values, 
            Hashtable ids, IDTSOutput100 output, Hashtable columns, PipelineBuffer buffer)
        {
            PipelineBufferWS bufferWs = new PipelineBufferWS(buffer, CultureInfo.InvariantCulture);
            foreach (var item in columns)
            {
                string name = (string)((DictionaryEntry)item).Key;
                int column = (int)((DictionaryEntry)item).Value;
                
                if(column == -1) continue;

                object value = null;
                // Any lookup failure is swallowed and leaves value null, so the column is skipped.
                try
                {
                    int id = (int) output.OutputColumnCollection[name].CustomPropertyCollection[Consts.InputColumnId].Value;
                    object index = ids[id];

                    if (index != null)
                    {
                        value = values[(int)index];
                    }
                }
                catch
                {
                }

                if(value == null) continue;
                try
                {
                    var stream = value as System.IO.Stream;
                    // A stream is rewound and written through the wrapper while it is locked, so
                    // concurrent users of the same stream object cannot move its position during
                    // the write.
                    if (stream != null)
                    {
                        lock (stream)
                        {
                            stream.Position = 0;
                            bufferWs[column] = stream; // transactions thread safety
                        }
                    }
                    else
                    {
                        buffer[column] = value;
                    }
                }
                catch(Exception e)
                {
                    // The failure is wrapped with the value and the column name, and the original
                    // error is kept as the inner exception.
                    throw new Exception(string.Format(Res.Common.FailedToProcess_2P, value, name), e);
                }
            }
        }

        /// <summary>
        /// Every attached input must have a processor keyed by its input ID. Inputs are visited
        /// last to first. Because SetChildren only adopts processors with no parent yet, this order
        /// decides which processor claims a child that several would accept.
        /// </summary>
        public static void DestinationSetupChildren(IDTSComponentMetaData100 metaData, Hashtable processors)
        {
            // attache child processors to their parents
            for(int i = metaData.InputCollection.Count - 1; i >= 0; i--)
            {
                IDTSInput100 input = metaData.InputCollection[i];
                if(input.IsAttached)
                {
                    CompositeProcessor processor = (CompositeProcessor)processors[input.ID];
                    if(processor == null) throw new Exception(string.Format(Res.Common.ProcessorNotFound_1P, input.Name));
                    processor.SetChildren(processors);
                }
            }
        }

        /// <summary>
        /// ExceptionDispatchInfo rethrows with the original stack trace preserved; null does
        /// nothing.
        /// </summary>
        public static void RethrowProcessingExceptionIfAny(Exception processingException)
        {
            if (processingException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(processingException).Throw();
            }
        }

        /// <summary>
        /// Returns at once when there is no live thread or no input list. Otherwise every input
        /// queue is closed first and the call then blocks until the thread ends. Every item must be
        /// a CompositeInputProcessor.
        /// </summary>
        public static void CompleteProcessing(Thread processingThread, System.Collections.IEnumerable compositeInputs)
        {
            if (processingThread == null || processingThread.IsAlive == false || compositeInputs == null)
                return;

            foreach (CompositeInputProcessor compositeInput in compositeInputs)
            {
                compositeInput.CompleteInput();
            }

            processingThread.Join();
        }
    }
}
