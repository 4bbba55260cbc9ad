using System;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.DataWarehouse.Design;
using Microsoft.NetEnterpriseServers;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Tasks.ScriptTask;
using Microsoft.SqlServer.VSAHosting;
using Microsoft.SqlServer.Dts.Tasks.ScriptTask.VSTA71;
using Microsoft.SqlServer.Dts.Tasks.ScriptTask.Interop;
using Res = WelreRio.SqlServer.SSIS.Res;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Utilities class of the Script task
	/// </summary>
	internal static class TaskUtils
	{
		public static object GetScript(
			ScriptTaskPlus	theTask,
			Connections		connections,
			VariableDispenser varDispenser)
		{
			object scriptObject = null;

			Type scriptClass = null;

			Assembly assembly = _GetTaskAssembly(theTask, connections, varDispenser);

			if (assembly != null)
			{
				Type[] types = assembly.GetTypes();

				// Only the first class whose simple name matches EntryPoint is used; namespace is
				// ignored, so two classes with that name in different namespaces resolve to
				// whichever GetTypes lists first.
				foreach(Type t in types)
					if (t.IsClass && t.Name == theTask.EntryPoint)
					{
						scriptClass = t;
						break;
					}
			}

			// Null is returned when the task has no source, the assembly could not be loaded or
			// compiled, or no class matches EntryPoint.
			if (scriptClass != null)
			{
				// The entry class must have a public parameterless constructor, or CreateInstance
				// throws to the caller.
				scriptObject = Activator.CreateInstance(scriptClass);
			}

			return scriptObject;
		}

		public static void DisposeScript(ScriptTaskPlus theTask)
		{
		}

		#region Private Methods.

		/// <summary>
		/// Returns the precompiled assembly when PreCompile is set and binary code loads, otherwise
		/// compiles the source; returns null on a 64-bit process whose binary load failed, because
		/// recompiling is not possible there.
		/// </summary>
		private static Assembly _GetTaskAssembly(
			ScriptTaskPlus	theTask,
			Connections		connections,
			VariableDispenser varDispenser)
		{
			//
			// No source code; nothing can run...
			//
			if (theTask.CodeProvider.HasSourceCode == false)
				return null;

			//
			// Set up the ScriptObjectModel
			//
			ScriptObjectModel	sObjModel = null;

			try
			{
				sObjModel  = new ScriptObjectModel(connections,
					varDispenser,
					new EventSink(null), // can be null
					new LogSink(null), // can be null
					null,
					theTask.ReadOnlyVariables,
					theTask.ReadWriteVariables);
			}
			catch(Exception exc)
			{
				UtilsUI.ShowException(exc);
				
				// A failure with the task's variable lists is reported, then the model is rebuilt
				// with no read-only or read-write variables so the script can still be loaded.
				sObjModel = new ScriptObjectModel(connections,
					varDispenser,
					new EventSink(null),
					new LogSink(null),
					null,
					String.Empty,
					String.Empty);
			}

			Assembly	assembly = null;

			//
			// First try the assembly way...
			//
			if(theTask.PreCompile && theTask.CodeProvider.HasBinaryCode)
			{
				try
				{
					string	binCodePath = String.Format("dts://Scripts/{0}/{0}.dll", theTask.VsaProjectName);

					byte[] byteCode = theTask.CodeProvider.GetBinaryCode(binCodePath);

					//
					// Originally, it was suspected that a 4-byte alignment problem was the cause of the
					// load failure - however, padding the byteCode array didn't resolve the issue.
					// Instead, the issue is that in 64-bit environments, the VSTA library package
					// itself does not load into the GAC.  Though the VSTA 7.1 package installs
					// itself into the GAC on x64, the "Library" executable is a 32-bit application
					// and therefore it attempts to load VSTA to the 32-bit GAC, which fails
					// since the VSTA assembly from the VSTA 7.1 package is a 64-bit assembly.
					// Since the VSTA package DOES install into the 64-bit GAC, it all makes
					// sense.  We used to catch assembly load failures and warn the
					// user, but now, we'll be a bit more concerned since failures means
					// the scripts aren't going to run!
					//
					try
					{
						assembly = Assembly.Load(byteCode);
					}
					catch(BadImageFormatException)
					{
						// this is no longer (and shouldn't be) thrown because original VBA precompiled assemblies are regenerated
						// by ILMerge at package build time (AssemblyPrep.exe)
						// we keep the try-catch because we still need ot catch the other prossible exceptions
						UtilsUI.ShowException(Res.ScriptTaskPlus.VSAKBWarningWorkaround, ExceptionMessageBoxSymbol.Information);
						// Retry with the image padded by two zero bytes; a second failure here
						// falls to the outer catch like any other load error.
						long dll = byteCode.LongLength;
						byte[] padCode = new byte[dll+2];
						byteCode.CopyTo(padCode, 0);
						padCode[dll] = (0); 
						padCode[dll+1] = (0); 
						assembly = Assembly.Load(padCode);
					}

					//
					// Get the type
					//
					object	scriptObject = assembly.CreateInstance(theTask.VsaProjectName + "._Startup");

					// The startup object is driven by reflection in this order: title, site with
					// the global object provider, host push, then Startup.
					GlobalObjectProvider provider = new GlobalObjectProvider(sObjModel);

					scriptObject.GetType().InvokeMember(
						"SetTitle", 
						BindingFlags.InvokeMethod,
						null,
						scriptObject, 
						new object[] {Res.ScriptTaskPlus.Task}
						);

					scriptObject.GetType().InvokeMember(
						"SetSite", 
						BindingFlags.InvokeMethod,
						null,
						scriptObject, 
						new object[] {provider});

					//
					// Do not initialize host stuff here as it will be done in the Execute
					//

					scriptObject.GetType().InvokeMember(
						"PushVBHostIntoLibrary", 
						BindingFlags.InvokeMethod,
						null,
						scriptObject, 
						new object[] {});

					// Any exception from loading or these calls, including a missing startup type,
					// sends control to the catch below.
					scriptObject.GetType().InvokeMember(
						"Startup", 
						BindingFlags.InvokeMethod,
						null,
						scriptObject, 
						new object[] {});
				}
				catch(Exception)
				{
					// Fallback to compile-on-the-fly...but first inform the user
					if (IntPtr.Size == 4)
					{
						UtilsUI.ShowException(Res.ScriptTaskPlus.VSAKBWarning, ExceptionMessageBoxSymbol.Information);
						assembly = null;
					}
					else
					{
						UtilsUI.ShowException(Res.ScriptTaskPlus.VSACannotRecompileOn64, ExceptionMessageBoxSymbol.Error);
 						// we cannot compile on the fly so none of these cases should throw when no assembly can be loaded
						return null;
					}
				}
			}
			
			//
			// No binary code...or fail to load binary code...try to compile the source
			//
			if (assembly == null)
			{
				// The variables unlock below is skipped on the 64-bit early return, but reached on
				// every path through here.
				ScriptRuntime runTime = _GetScriptRuntime(theTask, sObjModel);

				if (runTime != null)
				{
					try
					{
						// Compile and get the resultant assembly
						runTime.Run();

						assembly = runTime.EngineAssembly;
					}
					catch(Exception exc)
					{
						// Errors without an inner exception are not shown, and assembly stays
						// null.
						if (exc.InnerException != null)
						{
							UtilsUI.ShowException(
								String.Format(Res.ScriptTaskPlus.VSACannotCompileAndRun,
								exc.InnerException.Message),
								ExceptionMessageBoxSymbol.Error);
						}
					}
				}
			}

			//
			// This allows the Script object model to FINALLY free
			// the hook on the underlying variable.
			//
			if (sObjModel.Variables != null)
				sObjModel.Variables.Unlock();

			return assembly;
		}

		/// <summary>
		/// Returns null after reporting when any setup step throws; callers must check before Run.
		/// </summary>
		private static ScriptRuntime _GetScriptRuntime(ScriptTaskPlus theTask, ScriptObjectModel scriptObjectModel)
		{
			ScriptRuntime locRT = null;

			try
			{
				// The DTS URL is only used when saving out the script resources.
				//
				locRT = new ScriptRuntime(
					theTask.VsaProjectName, String.Format("dts://Scripts/{0}", theTask.VsaProjectName),
					theTask.ScriptLanguageInfo.InternalName, false, new EventSink(null));

				// we need to set the ApplicationBase because an extra call to AppDomain.AssemblyResolve event
				// with a different assembly name is fired causing the VSTA 7 engine to throw.
				// we could also just set the PrivateBinPath (on the VSA Engine that is) but we can actually
				// set up all the info provided in the ResolveEventArgs to the THIS.ReferencePath for completeness
				locRT.VsaEngine.SetOption("ApplicationBase", (object) theTask.ReferencePath);

				// VSA uses this to retrieve the project resources and project information
				locRT.SetCodeProviderLocal(theTask.CodeProvider);

				// Search the name space and load the project
				locRT.LoadSource(theTask.VsaProjectName);

				// Add the DTS object
				locRT.AddObject("Dts", scriptObjectModel);
			}
			catch(Exception exc)
			{
				// As in the compile path, only failures with an inner exception reach the user.
				if (exc.InnerException != null)
				{
					UtilsUI.ShowException(
						String.Format(Res.ScriptTaskPlus.VSACannotCompileAndRun,
						exc.InnerException.Message),
						ExceptionMessageBoxSymbol.Error);
				}

				// can't continue if this failed
				return null;
			}

			return locRT;
		}

		#endregion
	}
}
