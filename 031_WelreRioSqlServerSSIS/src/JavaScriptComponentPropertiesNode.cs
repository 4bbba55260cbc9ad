/*
 * Backs a property grid that links a JavaScript component to another component, chosen through a
 * package connection, or loads its properties from an imported file. The constructor copies the
 * connection and linked-component names from the component's storage, and the two visible
 * properties then edit those copies. Setting the linked component, or selecting an import file,
 * raises CommitHandler, loads properties into the storage, then raises RefreshHandler and
 * FileChangedHandler in that order. PkgConnectionType, SkipContent and Validate are hidden from
 * the grid and are named by string in the attributes on the visible properties.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Res = WelreRio.SqlServer.SSIS.Res;
using WelreRio.SqlServer.SSIS.Attributes;
using IServiceProvider = System.IServiceProvider;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// SortProperties fixes the grid order by property name, so renaming a property means renaming
    /// it here too.
    /// </summary>
    [HelpContext("http://www.help-portal.example/ssis/javascript-component")]
    [Microsoft.DataTransformationServices.Controls.SortProperties(
        "PackageConnection",
        "JavaScriptLinkedComponent",
        "ShowMappings",
        "ReinitializeMetadataExpression",
        "PreExecuteExpression",
        "PostExecuteExpression",
        "ProcessDataExpression",
        "Validation"
        )]
    public class JavaScriptComponentPropertiesNode : ISelectionNode
    {
        #region Delegates
        /// <summary>
        /// IsManual stays false unless the two-argument constructor sets it; in this class only
        /// ImportFileSelected passes true, and every raise passes IsFinal false.
        /// </summary>
        public class IsFinalEventArgs : EventArgs
        {
            bool _isFinal;
            bool _isManual;
            public IsFinalEventArgs(bool isFinal) { _isFinal = isFinal; }
            public IsFinalEventArgs(bool isFinal, bool isManual)
            {
                _isFinal = isFinal;
                _isManual = isManual;
            }

            public bool IsFinal
            {
                get { return _isFinal; }
                set { _isFinal = value; }
            }
            public bool IsManual
            {
                get { return _isManual; }
                set { _isManual = value; }
            }
        }
        public delegate void JSDataChangeHandler(object sender, IsFinalEventArgs e);
        public event JSDataChangeHandler CommitHandler;
        public event JSDataChangeHandler RefreshHandler;

        public delegate void FileChangeHandler(object sender, EventArgs e);
        public event FileChangeHandler FileChangedHandler;
        #endregion

        #region Private fields
        TaskHost _host;
        JavaScriptComponent _component = null;
        JavaScriptComponentStorage _storage = null;
        string _pkgConnection; 
        string _linkedComponent;
        #endregion

        #region Constructor
        public JavaScriptComponentPropertiesNode(TaskHost taskHost, JavaScriptComponent component)
        {
            _host = taskHost;
            _component = component;
            _storage = component.Storage;
            _pkgConnection = _storage.PackageConnection;
            _linkedComponent = _storage.JavaScriptLinkedComponent;
        }
        #endregion

        #region Callback handle
        /// <summary>
        /// CommitHandler runs before the storage reloads, and RefreshHandler and FileChangedHandler
        /// run after the load. Each handler is copied to a local before its null check.
        /// </summary>
        private void CallfromUI()
        {
            var handler = CommitHandler;
            handler?.Invoke(this, new IsFinalEventArgs(false));

            CallFromUi();

            var refreshHandler = RefreshHandler;
            refreshHandler?.Invoke(this, new IsFinalEventArgs(false));

            var fileHandler = FileChangedHandler;
            fileHandler?.Invoke(this, System.EventArgs.Empty);
        }

        private void CallFromUi()
        {
            // Connections are set on the storage only for the duration of LoadLinkedProperties and
            // are cleared to null right after.
            var connectionSvc = (IDtsConnectionService)Host.Site.GetService(typeof(IDtsConnectionService));
            _storage.Connections = connectionSvc.GetConnections();
            _storage.LoadLinkedProperties(null);
            _storage.Connections = null;
        }
        #endregion

        #region Localizable properties & Category Objects
        internal void ImportFileSelected(string fileName)
        {
            // Both link names are cleared before loading from the file, and this is the only raise
            // that passes IsManual true.
            _pkgConnection = string.Empty;
            _linkedComponent = string.Empty;
            var handler = CommitHandler;
            handler?.Invoke(this, new IsFinalEventArgs(false, true));

            _storage.LoadUnlinkedProperties(fileName);

            var refreshHandler = RefreshHandler;
            refreshHandler?.Invoke(this, new IsFinalEventArgs(false));

            var fileHandler = FileChangedHandler;
            fileHandler?.Invoke(this, System.EventArgs.Empty);
        }

        [RefreshProperties(RefreshProperties.All)]
        [LocalizablePropertyDescription(typeof(Res.JavaScriptComponent), "PkgConnectionDescription")]
        [Connection("PkgConnectionType")]
        [TypeConverter(typeof(ConnectionEditor))]
        [LocalizablePropertyCategory(typeof(Res.JavaScriptComponent), "ScriptCategoryLinked")]
        public String PackageConnection
        {
            get { return _pkgConnection; }
            set
            {
                // Assigning the same name does nothing; a new name clears the linked component,
                // and nothing loads until JavaScriptLinkedComponent is set.
                if (_pkgConnection != value)
                {
                    _pkgConnection = value;
                    //clear the linked component so that server tries to parse the package connection when clicking Refresh in service editor
                    _linkedComponent = string.Empty;
                }
            }
        }

        [LocalizablePropertyDescription(typeof(Res.JavaScriptComponent), "JavaScriptLinkDescription")]
        [Editor(typeof(LinkedComponentEditor), typeof(UITypeEditor))]
        [LocalizablePropertyCategory(typeof(Res.JavaScriptComponent), "ScriptCategoryLinked")]
        [LinkedComponentDialog("PackageConnection", null, typeof(Res.JavaScriptComponent), "SkipContent", "Validate")]
        [RefreshProperties(RefreshProperties.All)]
        public String JavaScriptLinkedComponent
        {
            get { return _linkedComponent; }
            // Every assignment, even of an unchanged value, runs the full commit, load and refresh
            // sequence.
            set
            {
                _linkedComponent = value;
                CallfromUI();
            }
        }
        #endregion

        #region ISelectionNode Members

        //We want to get the scope of the control so that we can do something with editor
        [Browsable(false)]
        public TaskHost Host
        {
            get { return _host; }
        }


        /// <summary>
        /// Returns this for every descriptor, so all grid edits land on this node.
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        [Browsable(false)]
        public String[] PkgConnectionType
        {
            get
            {
                // The one connection type offered through the Connection attribute on
                // PackageConnection.
                return new String[] { @"DTS.ConnectionManager.136" };
            }
        }

        [Browsable(false)]
        public object SkipContent
        {
            // Builds a new two-element array, the host's inner object and the component name, on
            // each read.
            get
            {
                return new Object[]
                {
                    _host.InnerObject,
                    _component.ComponentMetaData.Name,
                };
            }
        }

        /// <summary>
        /// Returns true only when the found metadata's JavaScriptCode custom property converts to
        /// an empty string. A non-metadata object, a missing property or a null value throws inside
        /// the try and gives false.
        /// </summary>
        public bool Validate(object foundContent)
        {
            IDTSComponentMetaData100 metaData = foundContent as IDTSComponentMetaData100;
            bool isEmpty = false;
            try
            {
                isEmpty = string.IsNullOrEmpty(metaData.CustomPropertyCollection["JavaScriptCode"].Value.ToString());
            }
            catch (Exception)
            {
            }
            return isEmpty;
        }
        #endregion
    }

}
