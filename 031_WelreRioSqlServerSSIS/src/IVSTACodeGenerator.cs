/*
 * Contract for producing script source from component metadata and a variable dispenser. An
 * implementer returns the main module, any further named modules, and the language identifiers and
 * file extensions used for the project and its source files.
 */
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    interface IVSTACodeGenerator
    {
        void GenerateCodeModules(out string[] script, out string[] scriptNames);
        void GenerateMainModule(out string script);
        void InitializeCodeGenerator(IDTSComponentMetaData100 metaData, IDTSVariableDispenser100 variableDispenser);
        string GetInternalLanguageID();
        string GetProjectExtensionString();
        string GetSourceFileExtensionString();
        string GetUserLanguageID();
    }
}
