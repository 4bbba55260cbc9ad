// Stand-in for the NVelocity template engine (not served): the engine's entry points, string resources, macros, logging and tools.
using System;
using System.Collections;
using System.Collections.Generic;
using NVelocity.Runtime.Log;
using NVelocity.Runtime.Resource.Util;

namespace NVelocity.App
{
    public static class Velocity
    {
        public static void Init() => Runtime.RuntimeSingleton.Init();

        public static Template GetTemplate(string name) => GetTemplate(name, null);

        /// <summary>Parses the template the string repository holds under the name (macros it defines are registered).</summary>
        public static Template GetTemplate(string name, string encoding)
        {
            string body = Runtime.Resource.Loader.StringResourceLoader.GetRepository().GetStringResource(name)
                ?? throw new ArgumentException("Unable to find resource '" + name + "'");
            try
            {
                Template t = Template.Parse(name, body);
                t.Encoding = encoding;
                return t;
            }
            catch (FormatException e)
            {
                Runtime.RuntimeSingleton.Log(LogLevel.Error, e.Message);
                throw;
            }
        }
    }
}

namespace NVelocity.Runtime
{
    public interface IRuntimeServices
    {
        object GetProperty(string key);
    }

    /// <summary>The engine's settings and its macros (by template).</summary>
    public static class RuntimeSingleton
    {
        static readonly Hashtable properties = new Hashtable();
        static readonly Dictionary<string, Directive.VelocimacroProxy> macros = new Dictionary<string, Directive.VelocimacroProxy>();

        sealed class Services : IRuntimeServices { public object GetProperty(string key) => RuntimeSingleton.GetProperty(key); }

        public static void SetProperty(string key, object value) => properties[key] = value;

        public static object GetProperty(string key) => properties[key];

        internal static void Init()
        {
            foreach (object v in properties.Values)
                (v as ILogSystem)?.Init(new Services());
        }

        internal static void Log(LogLevel level, string message)
        {
            foreach (object v in properties.Values)
                (v as ILogSystem)?.LogVelocityMessage(level, message);
        }

        internal static void AddVelocimacro(Directive.VelocimacroProxy macro, string templateName)
        {
            lock (macros) macros[templateName + "\n" + macro.Name] = macro;
        }

        internal static bool HasVelocimacro(string name, string templateName) => GetVelocimacro(name, templateName) != null;

        /// <summary>The macro the template defines under the name, else one another template defined.</summary>
        public static object GetVelocimacro(string name, string templateName)
        {
            lock (macros)
            {
                if (macros.TryGetValue(templateName + "\n" + name, out var m)) return m;
                foreach (var kv in macros)
                    if (kv.Value.Name == name) return kv.Value;
            }
            return null;
        }
    }
}

namespace NVelocity.Runtime.Directive
{
    /// <summary>A macro: ArgArray[0] is its name, the rest its parameter names (without '$').</summary>
    public class VelocimacroProxy
    {
        internal List<Node> Body;
        public string Name { get; set; }
        public string[] ArgArray { get; set; }
        public int NumArgs => ArgArray == null ? 0 : ArgArray.Length - 1;
    }
}

namespace NVelocity.Runtime.Resource.Util
{
    /// <summary>Templates kept as strings, by name.</summary>
    public class StringResourceRepository
    {
        readonly Dictionary<string, string> items = new Dictionary<string, string>();
        public void PutStringResource(string name, string body) { lock (items) items[name] = body; }
        public string GetStringResource(string name) { lock (items) return items.TryGetValue(name, out string b) ? b : null; }
        public void RemoveStringResource(string name) { lock (items) items.Remove(name); }
    }
}

namespace NVelocity.Runtime.Resource.Loader
{
    public class StringResourceLoader
    {
        static readonly StringResourceRepository repository = new StringResourceRepository();
        public static StringResourceRepository GetRepository() => repository;
    }
}

namespace NVelocity.Runtime.Log
{
    public enum LogLevel { Debug, Info, Warn, Error }

    public interface ILogSystem
    {
        void Init(IRuntimeServices rsvc);
        void LogVelocityMessage(LogLevel level, string message);
    }
}

namespace NVelocity.Tool
{
    /// <summary>Creates a tool object from its type name inside a template ($tools.Load("Namespace.Type, Assembly")).</summary>
    public class ToolLoader
    {
        public object Load(string typeName)
        {
            Type t = Type.GetType(typeName, false);
            return t == null ? null : Activator.CreateInstance(t);
        }
    }
}
