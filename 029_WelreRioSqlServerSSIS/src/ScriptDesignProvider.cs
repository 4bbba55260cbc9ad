  /*
   * Wraps a ScriptComponentHostPlus so the editor dialog can open, save and close the component's
   * VSTA script project. ShowIDE makes sure a hidden ScriptingEngine custom property exists and
   * picks a code generator from the ScriptLanguage property. It then loads the script and either
   * creates a project from the template or reloads a copy of the stored project with regenerated
   * code modules, before showing the IDE at ScriptMain. CloseIDE disposes the VSTA helper and
   * removes the ScriptingEngine property again. The codeGenerator field set by ShowIDE is read by
   * ShowIDE2, which runs only from ShowIDE.
   */
  namespace WelreRio.SqlServer.SSIS {
    #region Using Directives

    using System;

    using Microsoft.SqlServer.Dts.Pipeline;
    using VSLangProj;
    using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
    using Microsoft.SqlServer.Management.UI;
    using Microsoft.SqlServer.VSTAHosting;
    using System.Reflection;
    using System.Globalization;

    #endregion


	/// <summary>
	/// Script Design Provider
	/// The main purpose is to abstract the actual Script Component from the UI
	/// </summary>
	internal sealed class ScriptDesignProvider : IVSTAScriptComponentUI
    {
		/// <summary>
		/// The script component object
		/// </summary>
		private ScriptComponentHostPlus _scriptComponent = null;

		/// <summary>
		/// Set by ShowIDE from the ScriptLanguage property and used by ShowIDE2 for project
		/// creation, module generation and the language lookup.
		/// </summary>
		private IVSTACodeGenerator codeGenerator;

		public ScriptDesignProvider( ScriptComponentHostPlus component )
		{
			_scriptComponent = component;
		}

		/// <summary>
		/// Close IDE
		/// </summary>
		public void CloseIDE( )
		{
			((VSTAScriptingEngine)_scriptComponent.CurrentScriptingEngine).DisposeVstaHelper( );

			IDTSComponentMetaData100 metaData = _scriptComponent.ComponentMetaData;

			// Clean up custom property
			try
			{
				// A missing property throws inside the try and is ignored, so CloseIDE does not
				// fail when the property is already gone.
				IDTSCustomProperty100 customProperty = metaData.CustomPropertyCollection[ "ScriptingEngine" ];
				metaData.CustomPropertyCollection.RemoveObjectByID( customProperty.ID );
			}
			catch
			{
			}
		}

		public string GetUniqueVSTAProjectName( )
		{
			return _scriptComponent.GetUniqueVSTAProjectName( );
		}

		/// <summary>
		/// Spawns IDE
		/// </summary>
		public void ShowIDE( )
		{
			IDTSComponentMetaData100 metaData = _scriptComponent.ComponentMetaData;

			// Make sure custom property exists
			try
			{
				// The indexer throws when the property is missing; that exception is what triggers
				// creating it as a hidden property with a null value.
				IDTSCustomProperty100 customProperty = metaData.CustomPropertyCollection[ "ScriptingEngine" ];
			}
			catch ( Exception  )
			{
				metaData.CustomPropertyCollection.NewHidden("ScriptingEngine", null).Description = Res.ScriptComponentPlus.ActiveProjectPropertyDescription;
			}

			IDTSCustomPropertyCollection100 propertyCollection = metaData.CustomPropertyCollection;
			string vstaProjectName = (string)((IDTSCustomProperty100)propertyCollection["VSTAProjectName"]).Value;
			string vstaLanguage = (string)((IDTSCustomProperty100)propertyCollection["ScriptLanguage"]).Value;

			// Gets code generator instance
			codeGenerator = this.GetCodeGeneratorInstance(vstaLanguage);
			codeGenerator.InitializeCodeGenerator(metaData, _scriptComponent.VariableDispenser);

			// And load script
			_scriptComponent.LoadScriptFromComponent();
			this.ShowIDE2(vstaProjectName);
		}

		public bool SaveScriptProject( )
		{
			return _scriptComponent.SaveScriptProject();
		}

		public ScriptComponentHostPlus Component
		{
			get
			{
				return _scriptComponent;
			}
		}

		private IVSTACodeGenerator GetCodeGeneratorInstance(string language)
		{
			IVSTACodeGenerator codeGenerator = null;
			// Only these two exact strings are recognised; any other language throws
			// ScriptingLanguageNotFoundException, so ShowIDE stops before loading the script.
			if (language == "Microsoft Visual Basic .NET")
			{
				codeGenerator = new VBCodeGenerator();
			}
			else if (language == "Microsoft Visual C# 2005")
			{
				codeGenerator = new CSCodeGenerator();
			}
			else
			{
				throw new ScriptingLanguageNotFoundException();
			}

			return codeGenerator;
		}

		private void ShowIDE2(string projectName)
		{
			// Decides both whether a template project is created and whether the host assembly
			// reference is added after the IDE opens.
			bool isNewProject = _scriptComponent.IsProjectEmpty();
			// If the project is empty we need to create a new project
			if (isNewProject)
			{
				this.CreateVSTAAndLoadProjectFromTemplate(_scriptComponent.ProjectTemplatePath, projectName, codeGenerator, true, true);
			}
			// If the project exists we need to update the script files in the project
			else
			{
				this.LoadProjectFromStorage(codeGenerator);
			}

			// Stores the scripting engine in the ScriptingEngine property that ShowIDE made sure
			// exists.
			_scriptComponent.SetComponentProperty("ScriptingEngine", _scriptComponent.CurrentScriptingEngine);

			// Shows the IDE
			VSTAScriptLanguageInfoBasic languageInfo =
				VSTAScriptLanguages.GetLanguageInfoByInternalName(codeGenerator.GetInternalLanguageID());
            ((VSTAScriptingEngine)_scriptComponent.CurrentScriptingEngine).VstaHelper.ShowIde("ScriptMain." + languageInfo.SourceFileExtension);

			// A new project gets a reference to the assembly that holds ScriptComponentHostPlus,
			// added through the project of the active window after the IDE is shown.
			if ( isNewProject )
			{
				((VSProject)UtilsUI.GetDteObject( ((VSTAScriptingEngine)_scriptComponent.CurrentScriptingEngine).VstaHelper )
				                   .ActiveWindow.Project.Object).References.Add( typeof( ScriptComponentHostPlus ).Assembly.FullName );
			}
		}

		private bool CreateVSTAAndLoadProjectFromTemplate(string templateProjectPath, string projectName, IVSTACodeGenerator codeGenerator, bool isNewProject, bool isNewDocument)
		{
			// Every step is tried even after one fails; the result is false if any step failed,
			// and false at once only when there is no VSTA helper.
			bool result = true;

			IVstaHelper vstaHelper = ((VSTAScriptingEngine)_scriptComponent.CurrentScriptingEngine).VstaHelper;
			if (vstaHelper == null)
			{
				return false;
			}

			if (!vstaHelper.LoadNewProject(templateProjectPath, null, projectName))
			{
				result = false;
			}

			if (isNewProject)
			{
				string emptyModuleCode;
				codeGenerator.GenerateMainModule(out emptyModuleCode);
				if (!vstaHelper.AddFileToProject(string.Format(CultureInfo.InvariantCulture,
                                                               "ScriptMain.{0}",
                                                               codeGenerator.GetSourceFileExtensionString()),
                                                 emptyModuleCode))
				{
					result = false;
				}
			}

			if(isNewDocument)
			{
				if (!AddMainCodeModule(codeGenerator))
				{
					result = false;
				}
			}

			return result;
		}

		private bool AddMainCodeModule(IVSTACodeGenerator codeGenerator)
		{
			bool result = true;
			string[] codeModuleContents;
			string[] codeModuleNames;
			codeGenerator.GenerateCodeModules(out codeModuleNames, out codeModuleContents);
			// Names and contents are paired by index, and each file is named "<name>.<extension>"
			// from the generator's extension string.
			for (int moduleIndex = 0; moduleIndex < codeModuleNames.Length; moduleIndex++)
			{
                if (!((VSTAScriptingEngine)_scriptComponent.CurrentScriptingEngine).VstaHelper.AddFileToProject(
                     string.Format(CultureInfo.InvariantCulture, "{0}.{1}", codeModuleNames[moduleIndex], codeGenerator.GetSourceFileExtensionString()),
                     codeModuleContents[moduleIndex]))
				{
					result = false;
				}
			}
			return result;
		}

		private bool LoadProjectFromStorage(IVSTACodeGenerator codeGenerator)
		{
			IVstaHelper vstaHelper = ((VSTAScriptingEngine)_scriptComponent.CurrentScriptingEngine).VstaHelper;

			if( vstaHelper == null )
			{
				return false;
			}

			// Get the project from the component
			VSTAScriptProjectStorage projectStorage =
				(VSTAScriptProjectStorage)_scriptComponent.GetType().BaseType.InvokeMember( "m_scriptComponentProject",
																							   BindingFlags.Instance |
																							   BindingFlags.NonPublic |
																							   BindingFlags.GetField,
																							   null,
																							   _scriptComponent,
																							   new object[ 0 ] );
			// The stored project is read from the private m_scriptComponentProject field of the
			// host's base type by reflection, and the clone is what gets the regenerated modules
			// and is passed to VSTA.
			projectStorage = projectStorage.Clone( );

			if ( projectStorage == null)
			{
				return false;
			}

			this.AddMainCodeModules(codeGenerator, projectStorage);

			// Use the VSTAHelper to pass information to VSTA
			if (!vstaHelper.LoadProjectFromStorage(projectStorage))
			{
				return false;
			}
			
			return true;
		}

		private void AddMainCodeModules(IVSTACodeGenerator codeGenerator, VSTAScriptProjectStorage projectStorage)
		{
			string[] codeModuleContents;
			string[] codeModuleNames;
			codeGenerator.GenerateCodeModules(out codeModuleNames, out codeModuleContents);
			for (int moduleIndex = 0; moduleIndex < codeModuleNames.Length; moduleIndex++)
			{
				string codeModuleKey =
					string.Format(CultureInfo.InvariantCulture,
                                  "{0}.{1}",
                                  codeModuleNames[moduleIndex],
                                  codeGenerator.GetSourceFileExtensionString());
				// A file already present under the same key gets its data replaced; a missing one
				// is added as a new UTF-8 file.
				if (projectStorage.ScriptFiles.Contains(codeModuleKey))
				{
					VSTAScriptProjectStorage.VSTAScriptFile codeModule =
                        projectStorage.ScriptFiles[codeModuleKey] as VSTAScriptProjectStorage.VSTAScriptFile;

					if (codeModule != null)
					{
						codeModule.Data = codeModuleContents[moduleIndex];
					}

				}
				else
				{
					VSTAScriptProjectStorage.VSTAScriptFile newCodeModule =
						new VSTAScriptProjectStorage.VSTAScriptFile(VSTAScriptProjectStorage.Encoding.Utf8,
																	codeModuleContents[moduleIndex]);
					projectStorage.ScriptFiles.Add(codeModuleKey, newCodeModule);
				}
			}
		}
    }
}
