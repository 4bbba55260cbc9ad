/*
 * Hosts the VSTA script IDE for a ScriptComponentHostPlus. ShowIDE makes sure an ActiveProject
 * custom property exists and picks a Visual Basic or C# code generator from the ScriptLanguage
 * property. It then loads the script from the component, builds the design-time project and opens
 * the main file. _CreateDesignTimeEngine either loads the stored project or starts a new one with
 * a reference to the component's assembly and a generated main module. It then adds the generated
 * design-mode files, saves the project and stores this provider in ActiveProject. CloseIDE closes
 * the IDE and removes ActiveProject.
 */
using System;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Tasks.ScriptTask;
using System.Windows.Forms;
using Microsoft.SqlServer.VSTAHosting;
using System.Data.OleDb;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Design;
using System.Globalization;
using System.Reflection;

namespace WelreRio.SqlServer.SSIS
{
    class ScriptDesignProvider : IVSTAScriptComponentUI
    {
        private ScriptComponentHostPlus m_component;
        /// <summary>
        /// Chosen anew on each ShowIDE call; _CreateDesignTimeEngine uses it for module code,
        /// language ID and file extensions.
        /// </summary>
        private IVSTACodeGenerator m_codeGenerator;

        public ScriptDesignProvider(ScriptComponentHostPlus component)
        {
            m_component = component;
        }

        public void CloseIDE()
        {
            ((Microsoft.SqlServer.VSTAHosting.VSTAScriptingEngine)(m_component.CurrentScriptingEngine)).CloseIDE(true);
            // Removes the ActiveProject property that ShowIDE relies on. Any exception, such as
            // from a failed lookup, is swallowed, so closing still completes.
            try
            {
                IDTSComponentMetaData100 metaData = m_component.ComponentMetaData;
                IDTSCustomProperty100 cp = metaData.CustomPropertyCollection["ActiveProject"];
                metaData.CustomPropertyCollection.RemoveObjectByID(cp.ID);
            }
            catch (Exception)
            { }
        }

        public string GetUniqueVSTAProjectName()
        {
            return ((ScriptComponentHost)(m_component)).GetUniqueVSTAProjectName();
        }

        public void ShowIDE()
        {
            IDTSComponentMetaData100 metaData = m_component.ComponentMetaData;
            IDTSCustomPropertyCollection100 props = metaData.CustomPropertyCollection;

            IDTSCustomProperty100 prop;

            // ShowIDE treats a failed lookup as absence and creates the property with a null
            // value.
            try
            {
                prop = metaData.CustomPropertyCollection["ActiveProject"];
            }
            catch (Exception)
            {
                prop = metaData.CustomPropertyCollection.New();
                prop.Name = "ActiveProject";
                prop.Description = Res.ScriptComponentPlus.ActiveProjectPropertyDescription;
                prop.TypeConverter = "NOTBROWSABLE";
                prop.Value = null;
            }

            // Both properties are read by name and cast to string.
            string projectName = (string)(props["VSTAProjectName"].Value);
            string scriptLanguage = (string)(props["ScriptLanguage"].Value);

            // Only these two language names are accepted; any other value throws before anything
            // is loaded.
            if (scriptLanguage == "VisualBasic")
            {
                m_codeGenerator = new VBCodeGenerator();
            }
            else if (scriptLanguage == "CSharp")
            {
                m_codeGenerator = new CSCodeGenerator();
            }
            else
            {
                throw new ScriptingLanguageNotFoundException();
            }

            // The generator receives the metadata and the variable dispenser before it is asked to
            // emit any code.
            m_codeGenerator.InitializeCodeGenerator(metaData, m_component.VariableDispenser);

            // Load the script from metadata
            ((ScriptComponentHost)(m_component)).LoadScriptFromComponent();

            // Create and show the designtime VsaEngine
            _CreateDesignTimeEngine(projectName, !(m_component.IsProjectEmpty()), m_codeGenerator);
 
            ((Microsoft.SqlServer.VSTAHosting.VSTAScriptingEngine)(m_component.CurrentScriptingEngine)).ShowDesigner(true);

            // Open the main module in IDE
            string fileExtension = VSTAScriptLanguages.GetLanguageInfoByInternalName(scriptLanguage).SourceFileExtension;
            ((Microsoft.SqlServer.VSTAHosting.VSTAScriptingEngine)(m_component.CurrentScriptingEngine)).ActivateProjectItem("main" + fileExtension);
        }

        public ScriptComponentHostPlus Component
        {
            get
            {
                return m_component;
            }
        }

        /// <summary>
        /// Returns the result of loading or initializing the script; ShowIDE ignores it.
        /// </summary>
        private bool _CreateDesignTimeEngine(string projectName, bool loadSource, IVSTACodeGenerator codeGenerator)
        {
            string[] designModeProjectItemNames;
            string[] designModeProjectItemSource;
            bool loadFromStorage = false;

            // Generate the code for the specific language
            codeGenerator.GenerateCodeModules(out designModeProjectItemNames, out designModeProjectItemSource);

            // Names and sources are parallel arrays, and the count is taken from the names.
            int numberOfDesignModeProjectItems = designModeProjectItemNames.Length;

            // ShowIDE passes true when the component's project is not empty, so stored code is
            // reused instead of generating a new main module.
            if (loadSource)
            {
                loadFromStorage = ((Microsoft.SqlServer.VSTAHosting.VSTAScriptingEngine)(m_component.CurrentScriptingEngine)).LoadScriptFromStorage();
            }
            else
            {
                loadFromStorage = ((Microsoft.SqlServer.VSTAHosting.VSTAScriptingEngine)(m_component.CurrentScriptingEngine)).InitNewScript(
                    codeGenerator.GetInternalLanguageID(),
                    projectName,
                    codeGenerator.GetProjectExtensionString());

                ((Microsoft.SqlServer.VSTAHosting.VSTAScriptingEngine)(m_component.CurrentScriptingEngine)).AddProjectReference(typeof(ScriptComponentHostPlus).Assembly.FullName);
                string mainModuleSource;

                codeGenerator.GenerateMainModule(out mainModuleSource);

                ((Microsoft.SqlServer.VSTAHosting.VSTAScriptingEngine)(m_component.CurrentScriptingEngine)).AddCodeFile("main" + codeGenerator.GetSourceFileExtensionString(), mainModuleSource);
            }

            // Add the generated designmode source files to the project
            for (int index = 0; index < numberOfDesignModeProjectItems; index++)
            {
                ((Microsoft.SqlServer.VSTAHosting.VSTAScriptingEngine)(m_component.CurrentScriptingEngine)).AddCodeFile(
                    string.Format(
                        System.Globalization.CultureInfo.InvariantCulture,
                        "{0}{1}",
                        designModeProjectItemNames[index],
                        codeGenerator.GetSourceFileExtensionString()),
                    designModeProjectItemSource[index]);
            }

            ((Microsoft.SqlServer.VSTAHosting.VSTAScriptingEngine)(m_component.CurrentScriptingEngine)).SaveScriptProjectFile();

            // Stores this provider in ActiveProject, the property that ShowIDE ensured exists and
            // that CloseIDE removes.
            m_component.SetComponentProperty("ActiveProject", this);
            ((Microsoft.SqlServer.VSTAHosting.VSTAScriptingEngine)(m_component.CurrentScriptingEngine)).ShowDesigner(true);
            return loadFromStorage;
        }
    }
}
