// Stand-in for the SSIS designer: the error an editor page raises when a value it saves is not valid.
using System;

namespace Microsoft.DataTransformationServices.Design
{
    public class PipelineValidationException : Exception
    {
        public PipelineValidationException(string message) : base(message)
        {
        }
    }
}
