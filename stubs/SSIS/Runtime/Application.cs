// Stand-in for SSIS: the application object that finds component types and loads packages, and the wrapper conversions.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace Microsoft.SqlServer.Dts.Runtime
{
    public class Application
    {
        static readonly List<string> probeFolders = new List<string>();

        /// <summary>Adds a folder in which type names given by assembly-qualified name are looked for.</summary>
        public static void AddProbeFolder(string folder)
        {
            folder = Path.GetFullPath(folder);
            lock (probeFolders)
                if (!probeFolders.Contains(folder)) probeFolders.Add(folder);
        }

        internal static List<string> ProbeFolders { get { lock (probeFolders) return probeFolders.ToList(); } }

        static Application()
        {
            AppDomain.CurrentDomain.AssemblyResolve += (s, e) =>
            {
                var name = new AssemblyName(e.Name).Name;
                var loaded = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name);
                if (loaded != null) return loaded;
                List<string> folders;
                lock (probeFolders) folders = probeFolders.ToList();
                foreach (var f in folders)
                    foreach (var ext in new[] { ".dll", ".exe" })
                        if (File.Exists(Path.Combine(f, name + ext)))
                            return Assembly.LoadFrom(Path.Combine(f, name + ext));
                return null;
            };
        }

        /// <summary>Finds a type by assembly-qualified or full name; a stock moniker with no managed type gives null.</summary>
        public static Type ResolveType(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.StartsWith("STOCK:PipelineTask", StringComparison.OrdinalIgnoreCase)
                || name.StartsWith("SSIS.Pipeline", StringComparison.OrdinalIgnoreCase)
                || name.StartsWith("Microsoft.Pipeline", StringComparison.OrdinalIgnoreCase))
                return typeof(Pipeline.Wrapper.MainPipeClass);
            var t = Type.GetType(name, false);
            if (t != null) return t;
            var full = name.Split(',')[0].Trim();
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(full, false)).FirstOrDefault(x => x != null);
        }

        public Package LoadPackage(string fileName, IDTSEvents events)
        {
            AddProbeFolder(Path.GetDirectoryName(Path.GetFullPath(fileName)));
            return PackageFile.Load(fileName, events);
        }

        public Package LoadPackage(string fileName, IDTSEvents events, bool loadNeutral)
        {
            return LoadPackage(fileName, events);
        }

        public bool ExistsOnDtsServer(string sPackagePath, string sServerName) { return false; }
    }

    public static class DtsConvert
    {
        public static IDTSVariableDispenser100 GetExtendedInterface(VariableDispenser dispenser) { return dispenser; }
        public static IDTSConnections100 GetExtendedInterface(Connections connections) { return connections; }
        public static IDTSConnectionManager100 GetExtendedInterface(ConnectionManager connectionManager) { return connectionManager; }
        public static IDTSComponentEvents100 GetExtendedInterface(IDTSComponentEvents events) { return events as IDTSComponentEvents100 ?? new ComponentEventsAdapter(events); }
        public static IDTSInfoEvents100 GetExtendedInterface(IDTSInfoEvents events) { return events as IDTSInfoEvents100 ?? new ComponentEventsAdapter(events); }
        public static IDTSVariables100 GetExtendedInterface(Variables variables) { return variables; }
        public static IDTSPackage100 GetExtendedInterface(Package package) { return package; }

        public static VariableDispenser GetWrapper(IDTSVariableDispenser100 dispenser) { return (VariableDispenser)dispenser; }
        public static Connections GetWrapper(IDTSConnections100 connections) { return (Connections)connections; }
        public static ConnectionManager GetWrapper(IDTSConnectionManager100 connectionManager) { return (ConnectionManager)connectionManager; }
        public static Variables GetWrapper(IDTSVariables100 variables) { return (Variables)variables; }
        public static Package GetWrapper(IDTSPackage100 package) { return (Package)package; }
        public static IDTSComponentEvents GetWrapper(IDTSComponentEvents100 events) { return events as IDTSComponentEvents ?? new ComponentEventsAdapter(events); }
        public static IDTSInfoEvents GetWrapper(IDTSInfoEvents100 events) { return events as IDTSInfoEvents ?? new ComponentEventsAdapter(events); }
        public static IDTSLogging GetWrapper(IDTSLogging100 log) { return log as IDTSLogging; }

        /// <summary>The creation name of a stock connection manager kind.</summary>
        public static string ToConnectionManagerType(string connectionType) { return connectionType; }

        /// <summary>The creation name under which a connection manager of a stock category is inserted (File: FILE).</summary>
        public static string GetExtendedInsertionString(ConnectionManagerCategories category) { return category.ToString().ToUpperInvariant(); }

        /// <summary>Maps a COM VARTYPE to the TypeCode of the same value type.</summary>
        public static TypeCode TypeCodeFromVarType(uint varType)
        {
            switch (varType)
            {
                case 0: return TypeCode.Empty;
                case 1: return TypeCode.DBNull;
                case 2: return TypeCode.Int16;
                case 3: case 22: return TypeCode.Int32;
                case 4: return TypeCode.Single;
                case 5: return TypeCode.Double;
                case 6: case 14: return TypeCode.Decimal;
                case 7: return TypeCode.DateTime;
                case 8: return TypeCode.String;
                case 11: return TypeCode.Boolean;
                case 16: return TypeCode.SByte;
                case 17: return TypeCode.Byte;
                case 18: return TypeCode.UInt16;
                case 19: case 23: return TypeCode.UInt32;
                case 20: return TypeCode.Int64;
                case 21: return TypeCode.UInt64;
                case 31: return TypeCode.Char;
                default: return TypeCode.Object;
            }
        }

        public static uint VarTypeFromTypeCode(TypeCode typeCode)
        {
            switch (typeCode)
            {
                case TypeCode.Empty: return 0;
                case TypeCode.DBNull: return 1;
                case TypeCode.Int16: return 2;
                case TypeCode.Int32: return 3;
                case TypeCode.Single: return 4;
                case TypeCode.Double: return 5;
                case TypeCode.Decimal: return 14;
                case TypeCode.DateTime: return 7;
                case TypeCode.String: return 8;
                case TypeCode.Boolean: return 11;
                case TypeCode.SByte: return 16;
                case TypeCode.Byte: return 17;
                case TypeCode.UInt16: return 18;
                case TypeCode.UInt32: return 19;
                case TypeCode.Int64: return 20;
                case TypeCode.UInt64: return 21;
                case TypeCode.Char: return 31;
                default: return 13;
            }
        }
    }

    /// <summary>Passes events between the managed and the wrapper event interfaces.</summary>
    internal sealed class ComponentEventsAdapter : IDTSComponentEvents, IDTSComponentEvents100
    {
        readonly IDTSInfoEvents managed;
        readonly IDTSInfoEvents100 wrapped;

        public ComponentEventsAdapter(IDTSInfoEvents managed) { this.managed = managed; }
        public ComponentEventsAdapter(IDTSInfoEvents100 wrapped) { this.wrapped = wrapped; }

        public bool FireError(int errorCode, string subComponent, string description, string helpFile, int helpContext)
        {
            if (managed != null) return managed.FireError(errorCode, subComponent, description, helpFile, helpContext);
            wrapped.FireError(errorCode, subComponent, description, helpFile, helpContext, out bool cancel);
            return cancel;
        }

        public void FireError(int errorCode, string subComponent, string description, string helpFile, int helpContext, out bool cancel)
        {
            cancel = FireError(errorCode, subComponent, description, helpFile, helpContext);
        }

        public void FireWarning(int warningCode, string subComponent, string description, string helpFile, int helpContext)
        {
            if (managed != null) managed.FireWarning(warningCode, subComponent, description, helpFile, helpContext);
            else wrapped.FireWarning(warningCode, subComponent, description, helpFile, helpContext);
        }

        public void FireInformation(int informationCode, string subComponent, string description, string helpFile, int helpContext, ref bool fireAgain)
        {
            if (managed != null) managed.FireInformation(informationCode, subComponent, description, helpFile, helpContext, ref fireAgain);
            else wrapped.FireInformation(informationCode, subComponent, description, helpFile, helpContext, ref fireAgain);
        }

        public void FireProgress(string progressDescription, int percentComplete, int progressCountLow, int progressCountHigh, string subComponent, ref bool fireAgain)
        {
            if (managed is IDTSComponentEvents m) m.FireProgress(progressDescription, percentComplete, progressCountLow, progressCountHigh, subComponent, ref fireAgain);
            else if (wrapped is IDTSComponentEvents100 w) w.FireProgress(progressDescription, percentComplete, progressCountLow, progressCountHigh, subComponent, ref fireAgain);
        }

        public bool FireQueryCancel()
        {
            if (managed is IDTSComponentEvents m) return m.FireQueryCancel();
            return wrapped is IDTSComponentEvents100 w && w.FireQueryCancel();
        }

        public void FireCustomEvent(string eventName, string eventText, ref object[] arguments, string subComponent, ref bool fireAgain)
        {
            if (managed is IDTSComponentEvents m) m.FireCustomEvent(eventName, eventText, ref arguments, subComponent, ref fireAgain);
            else if (wrapped is IDTSComponentEvents100 w) w.FireCustomEvent(eventName, eventText, ref arguments, subComponent, ref fireAgain);
        }

        public void FireBreakpointHit(BreakpointTarget breakpointTarget) { }
        public void FireBreakpointHit(IDTSBreakpointTarget100 breakpointTarget) { }
    }
}
