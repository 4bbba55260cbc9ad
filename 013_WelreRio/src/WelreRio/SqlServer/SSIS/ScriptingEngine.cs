/*
 * Wraps the SSIS VSTA task scripting engine so that callers can load and run a script task outside
 * its normal host. It does this by reaching the base class's non-public fields, properties and
 * methods through reflection. Each instance member resolves its target on GetType().BaseType,
 * which is VSTATaskScriptingEngine because the class is sealed and derives from it directly.
 * CreateScriptObjectHelper is static, so it names the base type outright and passes no target
 * object.
 */
using System;
using System.Data;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Tasks.ScriptTask;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.VSTAHosting;
using System.Runtime.CompilerServices;
using RuntimeWrapper = global::Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS {
  internal sealed class ScriptingEngine : VSTATaskScriptingEngine {
    public ScriptingEngine(VSTAScriptProjectStorage projectStorage)
      : base(projectStorage) {
    }

    /// <summary>
    /// Sets the inherited ExecutionException to null, so that anything it held from an earlier run
    /// is cleared before the engine is used again.
    /// </summary>
    public void ResetExecutionState() {
      this.ExecutionException = (Exception) null;
    }

    public void SetVerGUIDSuffix(string verGuidSuffix) {
      // Writes the base class's private field directly with SetField, since the base offers no
      // public setter for this value.
      this.GetType().BaseType.InvokeMember("m_verGUIDSuffix", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetField, (Binder) null, (object) this, new object[1]{ (object) verGuidSuffix });
    }

    public void LoadScriptFromInternalStorage() {
      this.GetType().BaseType.InvokeMember("LoadScriptFromInternalStorage", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod, (Binder) null, (object) this, new object[0]);
    }

    public void ExecuteScript() {
      this.GetType().BaseType.InvokeMember("ExecuteScript", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod, (Binder) null, (object) this, new object[0]);
    }

    public static object CreateScriptObjectHelper(Assembly userAssembly) {
      // The member is static, so the target object is null and the user assembly is the single
      // argument passed through.
      return typeof(VSTATaskScriptingEngine).InvokeMember("CreateScriptObjectHelper", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.InvokeMethod, (Binder) null, (object) null, new object[1]{ (object) userAssembly });
    }
    private ScriptObjectModel _dts;
    public ScriptObjectModel Dts {
      get {
        return this._dts;
      }
      set {
        this._dts = value;
        // Copies the value into the base field m_dts as well, because the getter above reads only
        // the local copy and the base class reads its own field.
        this.GetType().BaseType.InvokeMember("m_dts", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetField, (Binder) null, (object) this, new object[1]{ (object) value });
      }
    }

    public string EntryPoint {
      get {
        // Reads a non-public base property and casts the result to string; the setter below writes
        // that same property with SetProperty.
        return (string) this.GetType().BaseType.InvokeMember("EntryPoint", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty, (Binder) null, (object) this, new object[0]);
      }
      set {
        this.GetType().BaseType.InvokeMember("EntryPoint", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetProperty, (Binder) null, (object) this, new object[1]{ (object) value });
      }
    }

    public VSTARTScriptObjectModelBase ScriptMacro {
      get {
        // Read-only access to a private base field, cast to the runtime script object model base
        // type.
        return (VSTARTScriptObjectModelBase) this.GetType().BaseType.InvokeMember("m_STScriptObjectModel", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField, (Binder) null, (object) this, new object[0]);
      }
    }
  }
}
