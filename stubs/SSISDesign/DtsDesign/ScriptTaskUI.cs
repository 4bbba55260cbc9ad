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

    /// <summary>The script languages a property grid offers: the display names of the languages the script host knows.</summary>
    public class ScriptingLanguages : System.ComponentModel.StringConverter
    {
        public override StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(new[]
            {
                VSTAScriptLanguages.GetLanguageInfoByInternalName(VSTAScriptLanguages.CSharp).DisplayName,
                VSTAScriptLanguages.GetLanguageInfoByInternalName(VSTAScriptLanguages.VisualBasic).DisplayName
            });
        }

        public override bool GetStandardValuesExclusive(System.ComponentModel.ITypeDescriptorContext context) { return true; }

        public override bool GetStandardValuesSupported(System.ComponentModel.ITypeDescriptorContext context) { return true; }
    }
}
