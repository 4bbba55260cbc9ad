using System;
using System.Reflection;
using Microsoft.SqlServer.VSAHosting;
using Microsoft.Vsa;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    //=========================================================================
    internal class ScriptDesignTimePlus : ScriptDesignTime
    {
        //---------------------------------------------------------------------
        public ScriptDesignTimePlus(ScriptComponentHostPlus component):base(component)
        {
        }

        //---------------------------------------------------------------------
        #region DesignTime members
        public IVsaDTEngine CreateDesignTimeEngine(string projectName, bool loadSource, CodeGenerator codeGenerator)
        {
            // The moniker is written to the base class field before the lookup, so it is set even
            // when an existing engine is returned unchanged.
            _Moniker = "dts://Scripts/" + projectName;
            IVsaDTEngine engine = VsaEngines[_Moniker];

            if (engine == null)
            {
                // create the VsaEngine
                engine = VsaEngines.Create(_Moniker, "Microsoft.VisualBasic.Vsa", null);

                // initialize the core references
                IVsaEngine vsaEngine = engine as IVsaEngine;
                // references and uris are parallel: the name at index i gets the assembly path at
                // index i, so both arrays must keep the same order and length.
                string[] references = { "System",
                                        "System.Data",
                                        "Microsoft.SqlServer.TxScript",
                                        "Microsoft.SqlServer.PipelineHost",
                                        "Microsoft.SqlServer.DTSPipelineWrap",
                                        "Microsoft.SqlServer.DTSRuntimeWrap",
                                        "Microsoft.SqlServer.ManagedDTS",
                                        "WelreRio.SSISPlus"
                                      };
				string[] uris = { "System.dll",
                                  "System.Data.dll",
                                  typeof(ScriptComponent).Assembly.Location,
                                  typeof(PipelineBuffer).Assembly.Location,
                                  typeof(IDTSBuffer90).Assembly.Location,
                                  typeof(Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnectionManager90).Assembly.Location,
								  typeof(Microsoft.SqlServer.Dts.Runtime.Connections).Assembly.Location,
								  typeof(ScriptComponentHostPlus).Assembly.Location
                                };

                string[] ModuleNames, ModuleSources;

                // ModuleNames[i] and ModuleSources[i] describe the same generated module; count
                // bounds both the removal below and the later additions.
                codeGenerator.GenerateCodeModules(out ModuleNames, out ModuleSources);

                int count = ModuleNames.Length;

                if (loadSource)
                {
                    // load the script
                    LoadEngineSource(_Moniker, projectName);

                    // Set after LoadEngineSource, so these are the last values written for the
                    // loaded project.
                    vsaEngine.Name = projectName;
                    vsaEngine.RootNamespace = projectName;

                    for (int i = 0; i < references.Length; i++)
                    {
                        // reset reference paths
                        IVsaReferenceItem item;

                        // Looking up a reference the loaded project lacks throws, and the catch
                        // creates it instead, so every name in references ends up present with its
                        // current path.
                        try
                        {
                            item = (IVsaReferenceItem)vsaEngine.Items[references[i]];
                            item.AssemblyName = uris[i];
                        }
                        catch (Exception)
                        {
                            item = (IVsaReferenceItem)vsaEngine.Items.CreateItem(references[i],
                                                                                 VsaItemType.Reference,
                                                                                 VsaItemFlag.None);
                            item.AssemblyName = uris[i];
                        }
                    }

                    // remove SSIS modules
                    for (int i = 0; i < count; i++)
                    {
                        // Saved copies of the generated modules are removed so the loop below
                        // re-adds them from the current generator output.
                        vsaEngine.Items.Remove(ModuleNames[i]);
                    }
                }
                else
                {
                    // load the skeleton
                    vsaEngine.InitNew();
                    // A new project gets only its name here; RootNamespace is assigned only on the
                    // load path.
                    vsaEngine.Name = projectName;

                    string mainSkeleton;

                    codeGenerator.GenerateMainModule(out mainSkeleton);

                    IVsaDTCodeItem mainItem = (IVsaDTCodeItem)vsaEngine.Items.CreateItem("ScriptMain", VsaItemType.Code, VsaItemFlag.Class);

                    IVsaCodeItem codeItem = mainItem as IVsaCodeItem;
                    codeItem.SourceText = mainSkeleton;

                    // add default references
                    for (int i = 0; i < references.Length; i++)
                    {
                        IVsaReferenceItem item = (IVsaReferenceItem)vsaEngine.Items.CreateItem(references[i],
                                                                                               VsaItemType.Reference,
                                                                                               VsaItemFlag.None);
                        item.AssemblyName = uris[i];
                    }
                }

                // add SSIS modules
                for (int i = 0; i < count; i++)
                {
                    IVsaDTCodeItem codeItem;
                    codeItem = (IVsaDTCodeItem)vsaEngine.Items.CreateItem(ModuleNames[i],
                                                                          VsaItemType.Code,
                                                                          VsaItemFlag.Class);
                    // Generated modules cannot be moved, renamed or deleted, and become read-only
                    // once their source text is in place.
                    codeItem.CanMove = false;
                    codeItem.CanRename = false;
                    codeItem.CanDelete = false;

                    IVsaCodeItem textCodeItem = codeItem as IVsaCodeItem;
                    textCodeItem.SourceText = ModuleSources[i];
                    codeItem.ReadOnly = true;
                }

                // fix the main module after all reading is done for re file case
                try
                {
                    // ScriptMain may be renamed but not moved or deleted. This runs on both paths
                    // after the modules are added; when no ScriptMain item exists, the lookup
                    // throws and the empty catch skips the step.
                    IVsaDTCodeItem mainItem = (IVsaDTCodeItem)vsaEngine.Items["ScriptMain"];

                    mainItem.CanMove = false;
                    mainItem.CanRename = true;
                    mainItem.CanDelete = false;
                }
                catch (Exception) { }
                // ignore exception.  For a binary case we don't have a main module

                // set the application base
                string sqlPath = ScriptComponentHostPlus.GetSqlPath();
                // For example, a SQL path of C:\Sql gives an application base of
                // C:\Sql\SDK\Assemblies; with no path found the option is left unset.
                if (sqlPath != null)
                {
                    vsaEngine.SetOption("ApplicationBase", sqlPath + "\\SDK\\Assemblies");
                }

                // InitCompleted comes last, after every item and option is set; an engine found by
                // the lookup skips all of this and is returned as is.
                engine.InitCompleted();
            }

            return engine;
        }
        #endregion

        //---------------------------------------------------------------------
        #region Private

        private string _Moniker
        {
            get
            {
                // Reads the non-public _Moniker field declared on the base type of the runtime
                // type, using reflection because the field cannot be reached directly from here.
                return (string)GetType().BaseType.InvokeMember("_Moniker",
                                                               BindingFlags.NonPublic |
                                                               BindingFlags.Instance | 
                                                               BindingFlags.GetField,
                                                               null, this, new Object[] { });
            }
            set
            {
                // Writes the same field; CreateDesignTimeEngine sets it before any read.
                GetType().BaseType.InvokeMember("_Moniker",
                                                BindingFlags.NonPublic |
                                                BindingFlags.Instance | 
                                                BindingFlags.SetField,
                                                null, this, new Object[] { value });
            }
        }
        #endregion
    }
}
