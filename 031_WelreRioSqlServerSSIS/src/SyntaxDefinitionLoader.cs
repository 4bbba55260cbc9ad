/*
 * Maps a data-type name, in any letter case, to an embedded .syn resource in this assembly and
 * parses it into a SyntaxDefinition for the Alsing source-code editor. Load keeps each parsed
 * definition in a shared static dictionary keyed by the lowercased name, so repeated calls return
 * the same instance. LoadFromResources parses the resource again on every call.
 */
using Alsing.SourceCode;
using System;
using System.Collections.Generic;
using System.IO;

namespace WelreRio.SqlServer.SSIS
{
    internal static class SyntaxDefinitionLoader
    {
        internal static Dictionary<string, SyntaxDefinition> DefinitionsMap = new Dictionary<string, SyntaxDefinition>();

        internal static SyntaxDefinition Load(string type)
        {
            // Lowercasing first lets "NVARCHAR" and "nvarchar" share one cache entry and match the
            // lowercase cases below.
            type = type.ToLower();

            if (DefinitionsMap.ContainsKey(type))
                return DefinitionsMap[type];

            var syntaxDefinition = load(getSyntaxResourceName(type));

            // A null result for an unknown type is stored too, so later calls for it return null
            // from the cache.
            DefinitionsMap[type] = syntaxDefinition;

            return syntaxDefinition;
        }

        internal static SyntaxDefinition LoadFromResources(string type)
        {
            // Do not cache
            return load(getSyntaxResourceName(type.ToLower()));
        }

        private static string getSyntaxResourceName(string type)
        {
            switch (type)
            {
                case "xml"            :return "WelreRio.SqlServer.SSIS.xemel.syn";
                // Several type names share one resource; "varchar", "dt_str" and "char" use varchar.syn, the
                // other text types nvarchar.syn.
                case "<fixed literal>":return "WelreRio.SqlServer.SSIS.nvarchar.syn";
                case "dt_wstr"        :return "WelreRio.SqlServer.SSIS.nvarchar.syn";
                case "nvarchar"       :return "WelreRio.SqlServer.SSIS.nvarchar.syn";
                case "varchar"        :return "WelreRio.SqlServer.SSIS.varchar.syn";
                case "dt_str"         :return "WelreRio.SqlServer.SSIS.varchar.syn";
                case "nchar"          :return "WelreRio.SqlServer.SSIS.nvarchar.syn";
                case "char"           :return "WelreRio.SqlServer.SSIS.varchar.syn";
            }

            // Unknown names reach here, and load then returns null without touching the assembly.
            return null;
        }

        private static SyntaxDefinition load(string resourceName)
        {
            if (string.IsNullOrEmpty(resourceName))
                return null;

            // GetManifestResourceStream needs the full resource name with its namespace prefix, as
            // built above.
            using (var stream = typeof(SyntaxDefinitionLoader).Assembly.GetManifestResourceStream(resourceName))
            using (var reader = new StreamReader(stream))
            {
                return SyntaxDefinition.FromSyntaxXml(reader.ReadToEnd());
            }
        }
    }
}
