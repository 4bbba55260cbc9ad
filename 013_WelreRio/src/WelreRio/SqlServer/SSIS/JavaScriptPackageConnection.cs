/*
 * Wraps an SSIS PackageConnection for JavaScript by forwarding calls and properties to the single
 * connection held in pkgCon. The enum Location is exposed as an int. Objects fetched from a
 * package come back in three forms: component metadata is wrapped in a JavaScriptComponentRuntime,
 * path lookups return a ClrInstanceWrapper around the object or its DtsProperty, and anything else
 * is returned as is. The constructor class registers a script constructor under a resource name
 * with a given prototype.
 */
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Jurassic;
using Jurassic.Library;
using System;

namespace WelreRio.SqlServer.SSIS
{
    [System.Diagnostics.DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
    [System.Diagnostics.DebuggerTypeProxy(typeof(Jurassic.Library.ObjectInstanceDebugView))]
    public class JavaScriptPackageConnection : ObjectInstance
    {
        private PackageConnection pkgCon;

        internal JavaScriptPackageConnection(ScriptEngine engine, PackageConnection connection)
            : base(engine)
        {
            pkgCon = connection;
            // Makes the [JSFunction] and [JSProperty] members visible to scripts.
            PopulateFunctions();
        }

        [JSFunction(Name = "getPackage")]
        public object GetPackage()
        {
            return pkgCon.GetPackage();
        }

        [JSFunction(Name = "execute")]
        public void Execute()
        {
            pkgCon.Execute();
        }

        [JSFunction(Name = "waitToFinish")]
        public void WaitToFinish()
        {
            pkgCon.WaitToFinish();
        }

        [JSFunction(Name = "getObjectFromPackage")]
        public object GetObjectFromPackage(string objectPath)
        {
            var obj = pkgCon.GetObjectFromPackage(objectPath);
            // Only component metadata gets the script-side component wrapper. Other objects are
            // returned unchanged.
            var com = obj as IDTSComponentMetaData100;
            if (com != null) return new JavaScriptComponentRuntime(Engine, com);
            return obj;
        }

        [JSFunction(Name = "getObjectFromPackagePath")]
        public Jurassic.Library.ObjectInstance GetObjectFromPackagePath(object package, string objectPath)
        {
            DtsProperty dp;

            // The script may pass a wrapped CLR value, so it is unwrapped and must resolve to a
            // Package for the lookup below.
            var pkg = TypeUtilities.UnwrapClrValues(package) as Package;

            // The call returns the object at the path and also outputs a DtsProperty; only the
            // object is used here.
            var obj = pkg.GetObjectFromPackagePath(objectPath, out dp);

            var jsvar = new Jurassic.Library.ClrInstanceWrapper(Engine, obj);

            return jsvar;
        }

        [JSFunction(Name = "getPropertyFromPackagePath")]
        public Jurassic.Library.ObjectInstance GetPropertyFromPackagePath(object package, string objectPath)
        {
            DtsProperty dp;

            var pkg = TypeUtilities.UnwrapClrValues(package) as Package;

            // Same path lookup as GetObjectFromPackagePath, but here the DtsProperty output is
            // returned and the resolved object is dropped.
            pkg.GetObjectFromPackagePath(objectPath, out dp);

            var jsvar = new Jurassic.Library.ClrInstanceWrapper(Engine, dp);

            return jsvar;
        }

        [JSProperty(Name = "location", IsConfigurable = false)]
        public int Location
        {
            // Scripts see the numeric value of LocationTypes. The setter casts any int back to the
            // enum without checking it.
            get { return (int)pkgCon.Location; }
            set { pkgCon.Location = (PackageConnectionManager.LocationTypes)value; }
        }
        [JSProperty(Name = "decryptPassword", IsConfigurable = false)]
        public string DecryptPassword
        {
            get { return pkgCon.DecryptPassword; }
            set { pkgCon.DecryptPassword = value; }
        }
        [JSProperty(Name = "serverName", IsConfigurable = false)]
        public string ServerName
        {
            get { return pkgCon.ServerName; }
            set { pkgCon.ServerName = value; }
        }
        [JSProperty(Name = "serverUser", IsConfigurable = false)]
        public string ServerUser
        {
            get { return pkgCon.ServerUser; }
            set { pkgCon.ServerUser = value; }
        }
        [JSProperty(Name = "serverPassword", IsConfigurable = false)]
        public string ServerPassword
        {
            get { return pkgCon.ServerPassword; }
            set { pkgCon.ServerPassword = value; }
        }
        [JSProperty(Name = "packagePath", IsConfigurable = false)]
        public string PackagePath
        {
            get { return pkgCon.PackagePath; }
            set { pkgCon.PackagePath = value; }
        }
    }

    /// <summary>
    /// Script constructor function named by the resource string, whose instance prototype is the
    /// JavaScriptPackageConnection passed in. The body adds nothing beyond the base ClrFunction.
    /// </summary>
    public class JavaScriptPackageConnectionConstructor : ClrFunction
    {
        internal JavaScriptPackageConnectionConstructor(ScriptEngine engine, JavaScriptPackageConnection prototype)
            : base(engine.Function.InstancePrototype, Res.JavaScript.PackageConnection, prototype)
        {
        }
    }
}
