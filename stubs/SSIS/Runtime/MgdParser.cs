// Stand-in for SSIS: the runner's parser of package options (KEY="value"; pairs) that creates the package they name.
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace Microsoft.SqlServer.Dts.Runtime
{
    /// <summary>
    /// Reads options such as <c>COMMON:EXTENDED PKGFILE="C:\\p.dtsx";DECRPWD="x";</c>: an optional "WORD:WORD " prefix,
    /// then KEY="value"; pairs (backslashes doubled inside the quotes). A package file is loaded in the stand-in's
    /// package format; package stores on a server (PKG with FROM SQLSERVER / FROM MSDB) are not served here.
    /// </summary>
    public sealed class MgdParser : IDisposable
    {
        readonly Dictionary<string, string> options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>0 when the text is well formed, 1 otherwise.</summary>
        public int Parse(string dependencies)
        {
            options.Clear();
            string text = dependencies ?? string.Empty;
            int colon = text.IndexOf(':'), quote = text.IndexOf('"');
            if (colon >= 0 && (quote < 0 || colon < quote))
            {
                int space = text.IndexOf(' ', colon);
                if (space < 0)
                    return 1;
                text = text.Substring(space + 1);
            }
            int i = 0;
            while (i < text.Length)
            {
                int eq = text.IndexOf('=', i);
                if (eq < 0 || eq + 1 >= text.Length || text[eq + 1] != '"')
                    return 1;
                string key = text.Substring(i, eq - i).Trim();
                var value = new StringBuilder();
                int j = eq + 2;
                for (; j < text.Length && text[j] != '"'; j++)
                {
                    if (text[j] == '\\' && j + 1 < text.Length && text[j + 1] == '\\')
                        j++;
                    value.Append(text[j]);
                }
                if (key.Length == 0 || j >= text.Length || j + 1 >= text.Length || text[j + 1] != ';')
                    return 1;
                options[key] = value.ToString();
                i = j + 2;
            }
            return 0;
        }

        /// <summary>0 when the options name one package: a file, or a package in a server store.</summary>
        public int ValidateDependencies()
        {
            bool file = options.ContainsKey("PKGFILE");
            bool stored = options.ContainsKey("PKG") && (options.ContainsKey("FROM SQLSERVER") || options.ContainsKey("FROM MSDB"));
            return file != stored ? 0 : 1;
        }

        public IDTSPackage100 CreatePackage(bool validate, bool reportErrors)
        {
            string file;
            if (!options.TryGetValue("PKGFILE", out file))
                throw new NotSupportedException("Packages stored on a server are not served by the stand-in.");
            Package package = new Application().LoadPackage(file, null);
            string password;
            if (options.TryGetValue("DECRPWD", out password))
                package.PackagePassword = password;
            return package;
        }

        public void Dispose()
        {
        }
    }
}
