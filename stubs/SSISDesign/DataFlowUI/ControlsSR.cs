// Stand-in for the SSIS designer: the texts its data-flow controls show and the flat file formats they name.
namespace Microsoft.DataTransformationServices.DataFlowUI
{
    /// <summary>The designer controls' readable texts, the same the runtime's flat file helpers compare with: the flat
    /// file formats, the "no text qualifier" entry, and the titles of the column pages.</summary>
    public static class ControlsSR
    {
        public const string FormatDelimited = "Delimited";
        public const string FormatFixedWidth = "FixedWidth";
        public const string FormatRaggedRight = "RaggedRight";
        public const string NoneQualifier = "none";
        public const string InputColumns = "Input Columns";
        public const string OutputColumns = "Output Columns";
    }
}
