// Stand-in for the SSIS designer: the contract of a script component's code generator (no script IDE here, so nothing asks it for code).
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace Microsoft.SqlServer.TxScript
{
    /// <summary>Makes the code of a script project for a component: its modules, its main module, and the names of its language.</summary>
    public interface IVSTACodeGenerator
    {
        void InitializeCodeGenerator(IDTSComponentMetaData100 componentMetaData, IDTSVariableDispenser100 variableDispenser);
        void GenerateCodeModules(out string[] codeFiles, out string[] codeFileCodes);
        void GenerateMainModule(out string mainCode);
        string GetInternalLanguageID();
        string GetUserLanguageID();
        string GetProjectExtensionString();
        string GetSourceFileExtensionString();
    }
}
