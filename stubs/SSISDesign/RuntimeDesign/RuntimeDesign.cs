// Stand-in for the SSIS designer: the editor contracts of tasks and connection managers and the designer's services.
using System;
using System.Collections;
using System.Windows.Forms;

namespace Microsoft.SqlServer.Dts.Runtime.Design
{
    /// <summary>The editor of a task, named by the task's UITypeName.</summary>
    public interface IDtsTaskUI
    {
        void Initialize(TaskHost taskHost, IServiceProvider serviceProvider);
        ContainerControl GetView();
        void New(IWin32Window parentWindow);
        void Delete(IWin32Window parentWindow);
    }

    /// <summary>The editor of a connection manager, named by the connection's UITypeName.</summary>
    public interface IDtsConnectionManagerUI
    {
        void Initialize(ConnectionManager connectionManager, IServiceProvider serviceProvider);
        bool New(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg);
        bool Edit(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg);
        void Delete(IWin32Window parentWindow);
    }

    /// <summary>What the designer tells a connection manager editor when it opens.</summary>
    public class ConnectionManagerUIArgs
    {
    }

    /// <summary>The designer's list of the package's connection managers.</summary>
    public interface IDtsConnectionBaseService
    {
        Connections GetConnections();
        ArrayList GetConnectionsOfType(string connectionType);
        ArrayList CreateConnection(string connectionType);
    }

    /// <summary>The connection service the designer hands to editors.</summary>
    public interface IDtsConnectionService : IDtsConnectionBaseService
    {
        /// <summary>Opens the connection manager's own editor; true when the user confirmed it.</summary>
        bool EditConnection(ConnectionManager connectionManager);
    }

    /// <summary>The designer's dialog that creates a package variable.</summary>
    public interface IDtsVariableService
    {
        Variable PromptAndCreateVariable(IWin32Window parentWindow, DtsContainer container);
        Variable PromptAndCreateVariable(IWin32Window parentWindow, DtsContainer container, string name, string nameSpace, Type type);
    }
}

namespace Microsoft.SqlServer.Dts.Runtime.Design
{
    public enum TaskUILifetimeHint { Component, Package, Designer, PerTask }

    /// <summary>How long the designer keeps a task's editor object.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TaskUILifetimeHintAttribute : Attribute
    {
        public TaskUILifetimeHintAttribute(TaskUILifetimeHint hint) { Hint = hint; }
        public TaskUILifetimeHint Hint { get; }
    }
}
