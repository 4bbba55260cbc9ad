/*
 * Extends the SSIS script task so the task's package XML can come from a linked external file, and
 * adds a license check and a debug path through the VSTA project. The constructor puts its own
 * ScriptingEngine into the base class's private taskHost field, and every later step works through
 * that engine. Validate builds and keeps an object model, and LoadFromXML and SaveToXML read and
 * write the link attribute. Execute reads a required package variable, optionally builds and
 * debugs the VSTA project, locks variables, copies MS_ variables into the script's macro object,
 * runs the entry point and maps the script's result to a DTSExecResult. Members of ScriptTask and
 * Task that are not public are read and written by name through InvokeMember, so those names must
 * match the base classes.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Xml;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Tasks.ScriptTask;
using Microsoft.SqlServer.VSTAHosting;
namespace WelreRio.SqlServer.SSIS
{
  /// <summary>
  /// The fixed Guid gives the task type a stable COM identity, and DtsTask registers it with SSIS,
  /// with the editor type resolved from UITypeName.
  /// </summary>
  [Guid("DE42934F-4B25-416F-8AA5-13C117D5B97F")]
  [EditorBrowsable(EditorBrowsableState.Never)]
  [DtsTask(DisplayName = "Script Task Plus", IconResource = "ScriptTaskPlus.VSTA.Icon.ico", TaskContact = "Script Task Plus; Example Tools LLC; SSIS+; © 2006-2025 Example Tools LLC; All Rights Reserved; http://www.vendor.example/;", TaskType = "DTS100", UITypeName = "WelreRio.SqlServer.SSIS.ScriptTaskPlusUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
  public class ScriptTaskPlus : ScriptTask, IDTSComponentPersist, IDisposable
  {
    /// <summary>
    /// Path of an external XML file that holds the task definition; empty means the package's own
    /// XML is used. LoadFromXML clears it each time it runs.
    /// </summary>
    private string scriptLink = string.Empty;
    /// <summary>
    /// Created in the constructor and shared with the base class through its taskHost field, so
    /// both classes drive the same engine instance.
    /// </summary>
    private ScriptingEngine engine;
    /// <summary>
    /// Set by Validate; GetScriptObject falls back to it when passed null, so it stays null until
    /// Validate has built a model.
    /// </summary>
    private Microsoft.SqlServer.Dts.Tasks.ScriptTask.ScriptObjectModel scriptObjectModel;

    /// <summary>
    /// Builds the engine over the base's ScriptStorage and, in the same expression, writes it into
    /// the private taskHost field declared on the base type.
    /// </summary>
    public ScriptTaskPlus() => this.GetType().BaseType.InvokeMember("taskHost", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetField, (Binder) null, (object) this, new object[1]
    {
      (object) (this.engine = new ScriptingEngine(this.ScriptStorage))
    });

    public override DTSExecResult Execute(
      Connections connections,
      VariableDispenser variableDispenser,
      IDTSComponentEvents events,
      IDTSLogging log,
      object transaction)
    {
      // Clears the base's stored execution value first, so a failing run does not expose the
      // previous run's value.
      this.iExecutionValue = (object) null;
      // Stays Failure unless an early return or the script's own TaskResult replaces it.
      DTSExecResult taskResult = DTSExecResult.Failure;
      try
      {
        // From here on, any exception is reported by the catch below as error 2, and the run
        // becomes Failure.
        Telemetry.LoadLicenseeInfo(DtsConvert.GetExtendedInterface(variableDispenser));
        License.Check(Res.ScriptTaskPlus.Task, (Action) null);
        this.ScriptingEngine.ResetExecutionState();
        // With no script loaded there is nothing to run, so the task reports Success; the finally
        // block still runs and disposes the VSTA helper and the script storage.
        if (!this.ScriptLoaded)
          return DTSExecResult.Success;
        // Cancellation is checked once, before any variables are locked.
        if (events != null && events.FireQueryCancel())
          return DTSExecResult.Canceled;
        Variables userVariable = (Variables) null;
        // The variable must yield exactly one entry with a non-empty value; otherwise an
        // ApplicationException is thrown, and the run fails before the script is loaded.
        variableDispenser.LockOneForRead("SSIS+_VSTA_USER_VARIABLE", ref userVariable);
        try
        {
          if (userVariable.Count == 1 && !string.IsNullOrEmpty(userVariable[0].Value.ToString()))
          {
            string str = userVariable[0].Value.ToString();
            this.ScriptingEngine.SetVerGUIDSuffix(str);
          }
          else
            throw new ApplicationException(Res.ScriptTaskPlus.InvalidScriptExecutable);
        }
        finally
        {
          // Released before the task's own variables are locked further down.
          userVariable.Unlock();
        }
        // Stays null unless a debug build succeeds; null means the compiled script is loaded from
        // internal storage instead.
        Assembly assembly = (Assembly) null;
        // When a debugger is already in use, or the process is not 32-bit, the task only raises a
        // warning and still runs the script without debugging. Otherwise it loads the VSTA project
        // from storage and builds it, and starts debugging only if the build returns an assembly.
        if (this.IsDebugging())
        {
          if (this.ScriptingEngine.CheckDebuggerInUsed(true))
          {
            events.FireWarning(0, (string) null, Res.ScriptTaskPlus.DebuggerAlreadyInUsed, string.Empty, 0);
          }
          else if (!VSTAScriptingEngine.Is32BitProcess())
          {
            events.FireWarning(7, (string) null, Res.ScriptTaskPlus.CannotDebugOn64BitSSISRuntimeMsg, string.Empty, 0);
          }
          else if (this.ScriptingEngine.VstaHelper != null && this.ScriptingEngine.VstaHelper.LoadProjectFromStorage(this.ScriptStorage))
          {
            assembly = this.ScriptingEngine.VstaHelper.Build("make.log");
            if (assembly != (Assembly) null)
              this.ScriptingEngine.VstaHelper.StartDebugging();
          }
        }
        // A fresh object model is created on every run and kept on the engine;
        // UpdateCreatedObjectModelMacros and the finally block both read it from there.
        this.ScriptingEngine.Dts = ScriptObjectModelExtension.CreateScriptObjectModel(connections, variableDispenser, events, log, transaction);
        // Locks ReadOnlyVariables and ReadWriteVariables for the script; the matching
        // UnlockVariables call is in the finally block.
        ScriptObjectModelExtension.LockVariables(this.ScriptingEngine.Dts, variableDispenser, this.ReadOnlyVariables, this.ReadWriteVariables);
        this.ScriptingEngine.EntryPoint = this.EntryPoint;
        // A debug build is handed to the engine through SetModuleAssembly; without one, the script
        // is loaded from internal storage.
        if (assembly != (Assembly) null)
          this.SetModuleAssembly(assembly);
        else
          this.ScriptingEngine.LoadScriptFromInternalStorage();
        this.ExecuteScript();
        if (assembly != (Assembly) null)
          this.ScriptingEngine.VstaHelper.StopDebugging();
        // The script reports back through Dts: its ExecutionValue becomes the task's, and its
        // integer TaskResult is cast directly to DTSExecResult.
        this.iExecutionValue = this.ScriptingEngine.Dts.ExecutionValue;
        taskResult = (DTSExecResult) this.ScriptingEngine.Dts.TaskResult;
        // A script that sets Failure without throwing raises error 6, so it can be told apart from
        // error 2 (catch) and error 1 (script exception).
        if (events != null && taskResult == DTSExecResult.Failure)
          events.FireError(6, (string) null, Res.ScriptTaskPlus.ScriptReportedFailure, string.Empty, 0);
      }
      catch (Exception ex)
      {
        if (events != null)
          events.FireError(2, (string) null, ex.Message, string.Empty, 0);
        taskResult = DTSExecResult.Failure;
      }
      finally
      {
        ((VSTAScriptingEngine) this.ScriptingEngine).DisposeVstaHelper();
        // An ExecutionException on the engine forces Failure, whatever TaskResult said. It is
        // reported as error 1, after the optional error dialog.
        if (this.ScriptingEngine.ExecutionException != null)
        {
          if (this.IsErrorFormRequested(variableDispenser))
            ScriptUtils.ShowErrorForm(this.ScriptingEngine.ExecutionException, this.ScriptProjectName, (string) null, true);
          if (events != null)
            events.FireError(1, (string) null, this.ScriptingEngine.ExecutionException.Message, string.Empty, 0);
          taskResult = DTSExecResult.Failure;
        }
        // Skipped when no script was loaded or no object model exists.
        if (this.ScriptLoaded && this.ScriptingEngine.Dts != null)
          ScriptObjectModelExtension.UnlockVariables(this.ScriptingEngine.Dts);
        // The storage's non-public Dispose is called by name after every run, including the early
        // returns.
        this.ScriptStorage.GetType().InvokeMember("Dispose", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod, (Binder) null, (object) this.ScriptStorage, new object[0]);
      }
      return taskResult;
    }

    /// <summary>
    /// Debugging needs DebugMode on and at least one breakpoint; with zero breakpoints the script
    /// runs normally.
    /// </summary>
    private bool IsDebugging()
    {
      if (!this.DebugMode)
        return false;
      return this.Breakpoints.Count > 0;
    }

    /// <summary>
    /// Calls the non-public ModuleAssembly member on the base type of the engine's runtime type,
    /// passing the built assembly, so the engine uses the debug build.
    /// </summary>
    private void SetModuleAssembly(Assembly assembly) => ((VSTAScriptingEngine) this.ScriptingEngine).GetType().BaseType.InvokeMember("ModuleAssembly", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod, (Binder) null, (object) this.ScriptingEngine, new object[1]
    {
      (object) assembly
    });

    /// <summary>
    /// Reads a boolean package variable that requests the error dialog. A missing variable, a value
    /// that is not a bool, or a failed lock all return false.
    /// </summary>
    private bool IsErrorFormRequested(VariableDispenser variableDispenser)
    {
      Variables variables = (Variables) null;
      try
      {
        variableDispenser.LockOneForRead(af.S.A.bme(1616423318), ref variables);
        return (bool) variables[(object) af.S.A.bme(1616423318)].Value;
      }
      catch (Exception)
      {
        return false;
      }
      finally
      {
        // Unlocks only if the lock succeeded and assigned the collection.
        if (variables != null)
          variables.Unlock();
      }
    }

    /// <summary>
    /// Base-class fields are reached by name; if a name no longer matches, InvokeMember throws
    /// MissingFieldException at run time.
    /// </summary>
    internal int VSTAMajorVersion
    {
      get => (int) this.GetType().BaseType.InvokeMember("vstaMajorVersion", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField, (Binder) null, (object) this, new object[0]);
      set => this.GetType().BaseType.InvokeMember("vstaMajorVersion", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetField, (Binder) null, (object) this, new object[1]
      {
        (object) value
      });
    }

    internal int VSTAMinorVersion
    {
      get => (int) this.GetType().BaseType.InvokeMember("vstaMinorVersion", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField, (Binder) null, (object) this, new object[0]);
      set => this.GetType().BaseType.InvokeMember("vstaMinorVersion", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetField, (Binder) null, (object) this, new object[1]
      {
        (object) value
      });
    }

    /// <summary>
    /// Reads through the base property, but writes the TargetServerVersion member declared on Task
    /// by reflection with SetField.
    /// </summary>
    internal DTSTargetServerVersion TargetServerVersion
    {
      get => base.TargetServerVersion;
      set => typeof (Task).InvokeMember("TargetServerVersion", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetField, (Binder) null, (object) this, new object[1]
      {
        (object) value
      });
    }

    /// <summary>
    /// Builds an object model with no transaction and keeps it for GetScriptObject. If building
    /// fails, error 5 is raised and base validation is skipped.
    /// </summary>
    public override DTSExecResult Validate(
      Connections connections,
      VariableDispenser variableDispenser,
      IDTSComponentEvents events,
      IDTSLogging log)
    {
      DTSExecResult dtsExecResult = DTSExecResult.Success;
      try
      {
        this.scriptObjectModel = ScriptObjectModelExtension.CreateScriptObjectModel(connections, variableDispenser, events, log, (object) null);
      }
      catch (Exception ex)
      {
        if (events != null)
          events.FireError(5, (string) null, ex.Message, string.Empty, 0);
        dtsExecResult = DTSExecResult.Failure;
      }
      if (dtsExecResult == DTSExecResult.Success)
        dtsExecResult = base.Validate(connections, variableDispenser, events, log);
      return dtsExecResult;
    }

    /// <summary>
    /// Hidden from the property grid; SaveToXML writes it and LoadFromXML reads it back.
    /// </summary>
    [Browsable(false)]
    public string ScriptLink
    {
      get => this.scriptLink;
      set => this.scriptLink = value;
    }

    /// <summary>
    /// Sets state 0 before loading and state 3 on any failure. If the linked file is missing, a
    /// warning is raised and the package's embedded XML is used instead. An existing linked file
    /// replaces that XML completely: its document element goes to the base loader instead of
    /// rootElement.
    /// </summary>
    public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
    {
      this.ScriptTaskState = 0;
      try
      {
        this.scriptLink = string.Empty;
        // The attribute is looked up with an empty namespace, under the same af.S.A.bme key that
        // SaveToXML writes.
        if (rootElement.HasAttribute(af.S.A.bme(1616408067), string.Empty))
        {
          this.scriptLink = rootElement.GetAttribute(af.S.A.bme(1616408067), string.Empty);
          if (!File.Exists(this.scriptLink))
          {
            events.FireWarning(0, (string) null, string.Format(Res.ScriptTaskPlus.MissingLinkedScript_1P, (object) scriptLink), string.Empty, 0);
            this.scriptLink = string.Empty;
          }
        }
        if (!string.IsNullOrEmpty(this.scriptLink))
        {
          XmlDocument doc = new XmlDocument();
          // A file that exists but is not well-formed XML throws here; the catch then resets the
          // task and sets state 3.
          doc.Load(this.scriptLink);
          base.LoadFromXML(doc.DocumentElement, events);
        }
        else
          base.LoadFromXML(rootElement, events);
      }
      catch (Exception ex)
      {
        // Resets the base's object data by name, so a partly read load does not leave mixed state
        // behind.
        this.GetType().BaseType.InvokeMember("ResetObjectData", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod, (Binder) null, (object) this, new object[0]);
        this.ScriptTaskState = 3;
        if (events != null)
          events.FireError(3, (string) null, string.Format(Res.ScriptTaskPlus.LoadFromXMLException_1P, (object) ex.Message), string.Empty, 0);
      }
    }

    public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
    {
      // The base writes the full task XML first, and the link is then added on the document's
      // first child. The embedded copy is therefore still saved and used whenever the linked file
      // is missing at load time.
      base.SaveToXML(doc, events);
      if (string.IsNullOrEmpty(this.ScriptLink))
        return;
      ((XmlElement) doc.FirstChild).SetAttribute(af.S.A.bme(1616408067), (string) null, this.ScriptLink);
    }

    internal ScriptingEngine ScriptingEngine => this.engine;

    /// <summary>
    /// Forwards by reflection to a non-public base method named through af.S.A.bme.
    /// </summary>
    public void Dispose() => this.GetType().BaseType.InvokeMember(af.S.A.bme(1616423447), BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod, (Binder) null, (object) this, new object[0]);

    /// <summary>
    /// Write-only; Execute uses it to clear and then set the base's stored execution value.
    /// </summary>
    internal object iExecutionValue
    {
      set => this.GetType().BaseType.InvokeMember(af.S.A.bme(1616423424), BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetField, (Binder) null, (object) this, new object[1]
      {
        value
      });
    }

    /// <summary>
    /// Integer state held in a base-class field; LoadFromXML sets 0 when it starts and 3 when it
    /// fails.
    /// </summary>
    internal int ScriptTaskState
    {
      get => (int) this.GetType().BaseType.InvokeMember(af.S.A.bme(1616423673), BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField, (Binder) null, (object) this, new object[0]);
      set => this.GetType().BaseType.InvokeMember(af.S.A.bme(1616423673), BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetField, (Binder) null, (object) this, new object[1]
      {
        (object) value
      });
    }

    /// <summary>
    /// Copies package variables into the script's macro object: for each public property P, a
    /// variable named MS_P is copied if it exists, so property Timeout reads MS_Timeout. The first
    /// loop only queues read locks, and GetVariables then locks all queued variables at once. That
    /// is why the names are checked twice. Dts must already be set, and a value whose type does not
    /// fit its property makes SetValue throw.
    /// </summary>
    private void UpdateCreatedObjectModelMacros()
    {
      // With no macro object there is nothing to fill, so no variables are locked.
      object scriptMacro = this.ScriptingEngine.ScriptMacro;
      if (scriptMacro == null)
        return;
      VariableDispenser variableDispenser = this.ScriptingEngine.Dts.VariableDispenser;
      PropertyInfo[] properties = scriptMacro.GetType().GetProperties();
      foreach (PropertyInfo propertyInfo in properties)
      {
        string name = string.Format("MS_{0}", (object) propertyInfo.Name);
        if (variableDispenser.Contains(name))
          variableDispenser.LockForRead(name);
      }
      Variables variables = (Variables) null;
      variableDispenser.GetVariables(ref variables);
      try
      {
        foreach (PropertyInfo propertyInfo in properties)
        {
          string name = string.Format("MS_{0}", (object) propertyInfo.Name);
          if (variableDispenser.Contains(name))
          {
            Variable variable = variables[(object) name];
            propertyInfo.SetValue(scriptMacro, variable.Value, (object[]) null);
          }
        }
      }
      finally
      {
        // Releases every lock taken by GetVariables, even when SetValue throws.
        variables.Unlock();
      }
    }

    /// <summary>
    /// With a null argument it falls back to the model saved by Validate. If Validate has not run,
    /// Dts becomes null, and the macro update fails whenever a macro object exists.
    /// </summary>
    internal object GetScriptObject(Microsoft.SqlServer.Dts.Tasks.ScriptTask.ScriptObjectModel som)
    {
      if (som == null)
        som = this.scriptObjectModel;
      // Dts is assigned first because UpdateCreatedObjectModelMacros reads Dts.VariableDispenser.
      this.ScriptingEngine.Dts = som;
      this.ScriptingEngine.LoadScriptFromInternalStorage();
      this.UpdateCreatedObjectModelMacros();
      return this.ScriptingEngine.ScriptMacro;
    }

    /// <summary>
    /// Macros are refreshed just before each run, so the script sees the current MS_ variable
    /// values.
    /// </summary>
    private void ExecuteScript()
    {
      this.UpdateCreatedObjectModelMacros();
      this.ScriptingEngine.ExecuteScript();
    }
  }
}
