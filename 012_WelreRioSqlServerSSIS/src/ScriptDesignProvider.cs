/*
 * Bridges the script component's host and its VSA script designer. Stored-code reads, writes and
 * deletes are forwarded to the wrapped ScriptComponentHostPlus, and source requests are answered
 * here. Requests for the buffer and component wrapper items are generated fresh from the
 * component's current metadata and variables, while other monikers are looked up in the SourceCode
 * custom property. ShowIDE reuses the design-time engine stored on the component, or builds one
 * with this provider and the shared CodeGenerator and stores it there for later calls.
 */
using System;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.VSAHosting;

namespace WelreRio.SqlServer.SSIS
{
    internal class ScriptDesignProvider : Microsoft.SqlServer.VSAHosting.ICodeProvider, IScriptComponentUI
    {
        private ScriptComponentHostPlus m_component;
        /// <summary>
        /// Shared by GetSourceCode and ShowIDE; each use re-initializes it first, so it reflects
        /// the metadata and variables at that moment.
        /// </summary>
        private CodeGenerator m_codeGenerator = new CodeGenerator();

        public ScriptDesignProvider(ScriptComponentHostPlus component)
        {
            m_component = component;
        }

        public void DeleteBinaryCode(string moniker)
        {
            m_component.DeleteBinaryCode(moniker);
        }
        public void DeleteSourceCode(string moniker)
        {
            m_component.DeleteSourceCode(moniker);
        }
        public byte[] GetBinaryCode(string moniker)
        {
            return m_component.GetBinaryCode(moniker);
        }
        public string GetSourceCode(string moniker)
        {
            if (moniker.EndsWith("/BufferWrapper.vsaitem"))
            {
                m_codeGenerator.Initialize(m_component.ComponentMetaData, m_component.VariableDispenser);
                return m_codeGenerator.GetBufferWrapperCode();
            }
            if (moniker.EndsWith("/ComponentWrapper.vsaitem"))
            {
                m_codeGenerator.Initialize(m_component.ComponentMetaData, m_component.VariableDispenser);
                return m_codeGenerator.GetComponentWrapperCode();
            }

            // SourceCode holds moniker/source pairs in one flat array: even indices are monikers,
            // and the next index holds that moniker's source. For { "a", "x", "b", "y" } and
            // moniker "b", the loop checks indices 0 and 2 and returns "y"; an unknown moniker
            // falls through to null.
            string[] sourceCodes = (string[])m_component.ComponentMetaData.CustomPropertyCollection["SourceCode"].Value;

            int count = sourceCodes.Length;

            for (int i = 0; i < count; i += 2)
            {
                if (sourceCodes[i] == moniker)
                    return sourceCodes[i + 1];
            }

            return null;
        }
        public void PutBinaryCode(string moniker, byte[] binaryCode)
        {
            m_component.PutBinaryCode(moniker, binaryCode);
        }
        public void PutSourceCode(string moniker, string sourceCode)
        {
            m_component.PutSourceCode(moniker, sourceCode);
        }

        public void CloseIDE()
        {
            m_component.CloseIDE();
        }
        public string GetUniqueVsaProjectName()
        {
            return m_component.GetUniqueVsaProjectName();
        }
        public void ShowIDE()
        {
            // Indexing a missing ActiveProject property throws, so the catch adds it with a null
            // value; when it already exists nothing changes.
            try
            {
                // check if the custom property is hooked up
                IDTSCustomProperty90 prop = m_component.ComponentMetaData.CustomPropertyCollection["ActiveProject"];
            }
            catch (Exception)
            {
                // ignore errors, create the property anyway
                IDTSCustomProperty90 prop = m_component.ComponentMetaData.CustomPropertyCollection.New();
                prop.Name = "ActiveProject";
                prop.Description = Res.ScriptComponentPlus.ActiveProjectPropertyDescription;
                prop.Value = null;
            }

            // An engine already stored on the component is reopened; if it is not a
            // ScriptDesignTime, the method ends without showing anything.
            if (m_component.ActiveDesignTimeEngine != null)
            {
                ScriptDesignTime activeDTE = m_component.ActiveDesignTimeEngine as ScriptDesignTime;
                if (activeDTE != null)
                {
                    activeDTE.ShowIDE(true);
                    return;
                }
            }
            else
            {
                ScriptDesignTimePlus dt = new ScriptDesignTimePlus(m_component);
                string projectName = (string)m_component.ComponentMetaData.CustomPropertyCollection["VsaProjectName"].Value;

                m_codeGenerator.Initialize(m_component.ComponentMetaData, m_component.VariableDispenser);


                dt.SetCodeProviderLocal(this);
                // A non-empty project loads its saved source; an empty one starts from the
                // generated skeleton.
                dt.CreateDesignTimeEngine(projectName, !m_component.IsProjectEmpty(), m_codeGenerator);
                dt.ShowIDE(true);
                dt.InitializeIDE();

                // Kept on the component so the next ShowIDE takes the reuse branch instead of
                // building another engine.
                m_component.ActiveDesignTimeEngine = dt;
            }
        }

        public ScriptComponentHostPlus Component
        {
            get { return m_component; }
        }
    }
}
