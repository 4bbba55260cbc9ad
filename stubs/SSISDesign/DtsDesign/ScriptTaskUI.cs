// Stand-in for the SSIS designer: the script task's editor, as far as the editors use it (its default script language).
using System;
using Microsoft.SqlServer.VSTAHosting;

namespace Microsoft.SqlServer.Dts.Tasks.ScriptTask
{
    public class ScriptTaskUI
    {
        /// <summary>The language a new script starts in: C#, as the designer's own setting defaults to.</summary>
        private static VSTAScriptLanguageInfoBasic GetDefaultScriptLanguage(IServiceProvider serviceProvider)
        {
            return VSTAScriptLanguages.GetLanguageInfoByInternalName(VSTAScriptLanguages.CSharp);
        }
    }
}
