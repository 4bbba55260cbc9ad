/*
 * Holds the script code and related settings of a JavaScriptComponent, and replaces that code with
 * another component's code when a link is set. Initialize copies the code, connection id, linked
 * component name, parameter values and breakpoints from the component. The Connections property
 * must also be set before LoadLinkedProperties, which looks the connection up there. Loading runs
 * a chain of checks, each of which runs only while PropertyError is still None. The first failure
 * therefore records an error, blanks the code and skips the remaining steps. The static helpers
 * decide which entry expression to run from a parameter storage's execution helper.
 */
using System;
using System.Collections.Generic;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Jurassic.Library;

namespace WelreRio.SqlServer.SSIS
{
    public class JavaScriptComponentStorage
    {
        private Connections connections;
        private bool isChainLinkPresent;
        private JavaScriptComponentPropertyError propertyError;
        private string propertyErrorText;
        private JavaScriptComponent component;
        private string packageConnection;
        private string javaScriptLinkedComponent;
        private string javaScriptCodeInitial;
        private string javaScriptCode;
        private SerializableDictionary<string, object> parametersValues;
        private List<JavaScriptBreakpoint> breakpoints;

        public JavaScriptComponentStorage(JavaScriptComponent component)
        {
            // Keeps only the component here; nothing is read from it until Initialize runs.
            this.component = component;
        }

        public void Initialize()
        {
            // The CDATA-wrapped code is converted once and stored twice: javaScriptCodeInitial
            // keeps the loaded text, while JavaScriptCode can later be replaced by loading or
            // cleared by an error.
            string javaScriptCodeInitial = Utils.ConvertCDATAToStringwCRLF(component.JavaScriptCode);
            this.javaScriptCodeInitial = javaScriptCodeInitial;
            this.javaScriptCode = javaScriptCodeInitial;

            this.packageConnection = component.PackageConnectionId;
            this.javaScriptLinkedComponent = component.JavaScriptLinkedComponent;

            this.parametersValues = component.ParametersValues;

            this.breakpoints = component.Breakpoints;
        }

        internal void LoadUnlinkedProperties(string javaScriptCode)
        {
            // Clears any earlier error, so the code given here is taken as the current code with
            // no error.
            PropertyError = JavaScriptComponentPropertyError.None;

            JavaScriptCode = javaScriptCode;
        }

        internal void LoadLinkedProperties(ComponentHelper helper)
        {
            // An unlinked component returns here without resetting PropertyError, so any earlier
            // error state stays as it was.
            if ( string.IsNullOrEmpty( JavaScriptLinkedComponent ) ) 
                return;

            PropertyError = JavaScriptComponentPropertyError.None;

            ConnectionManager connectionManager;
            IPackageConnection connection = null;
            IDTSComponentMetaData100 linkedComponent = null;

            // An unknown id makes the lookup fail quietly, leaving connectionManager null. The
            // error is recorded here, which is why the next step checks PropertyError before using
            // the manager.
            if (!TryGetConnection(Connections, packageConnection, out connectionManager))
            {
                SetPropertyError(string.Format(Res.JavaScriptComponent.CantFindConnection_1P, packageConnection), JavaScriptComponentPropertyError.CannotFindPackageConnectionById);
            }

            if (PropertyError == JavaScriptComponentPropertyError.None)
            {
                // A null result and any object that is not an IPackageConnection both end up null
                // after the as cast, and both are recorded as an acquire error.
                connection = connectionManager.AcquireConnection(null) as IPackageConnection;
                if (connection == null)
                {
                    SetPropertyError(string.Format(Res.JavaScriptComponent.CantAcquireConnection_1P, packageConnection), JavaScriptComponentPropertyError.CannotFindPackageConnection);
                }
            }

            if (PropertyError == JavaScriptComponentPropertyError.None)
            {
                // Asks the package connection for the linked component by name; anything that is
                // not component metadata counts as not found.
                linkedComponent = connection.GetObjectFromPackage(JavaScriptLinkedComponent) as IDTSComponentMetaData100;
                if (linkedComponent == null)
                {
                    SetPropertyError(string.Format(Res.JavaScriptComponent.CannotFindLinkedComponentWithName_1P, JavaScriptLinkedComponent), JavaScriptComponentPropertyError.CannotFindLinkedComponent);
                }
            }

            if (PropertyError == JavaScriptComponentPropertyError.None)
            {
                string linkedComponentName = linkedComponent.CustomPropertyCollection[""].Value.ToString();
                // A non-empty value read from the linked component's custom property sets
                // IsChainLinkPresent and records the ChainLink error. That is the one error that
                // leaves the flag set.
                IsChainLinkPresent = !string.IsNullOrEmpty(linkedComponentName);
                if (IsChainLinkPresent)
                {
                    SetPropertyError(Res.JavaScriptComponent.OriginalTaskShouldBeDirect, JavaScriptComponentPropertyError.ChainLink);
                }
            }

            if (PropertyError == JavaScriptComponentPropertyError.None)
            {
                string linkedJavaScriptCode = linkedComponent.CustomPropertyCollection[""].Value.ToString();
                // Reached only when every earlier check passed; the linked code is converted from
                // CDATA just as the component's own code is in Initialize.
                JavaScriptCode = Utils.ConvertCDATAToStringwCRLF(linkedJavaScriptCode);
            }
        }

        public static string CurrentProcessDataExpressionToExecute(JavaScriptParametersStorage javaScriptParametersStorage)
        {
            // Returns null when there is no execution helper or its root object yields null for
            // the looked-up property, so callers must treat null as nothing to run. Otherwise it
            // returns the default process-data expression name.
            string expression = null;
            if (javaScriptParametersStorage.ExecutionHelper?.RootObject.GetPropertyValue("") != null)
            {
                expression = JavaScriptConst.DefaultProcessDataExpressionFullName;
            }
            return expression;
        }

        public static string CurrentReinitializeMetadataExpressionToExecute(JavaScriptParametersStorage javaScriptParametersStorage)
        {
            // Same rule as the process-data case, but it returns the default reinitialize-metadata
            // expression name.
            string expression = null;
            if (javaScriptParametersStorage.ExecutionHelper?.RootObject.GetPropertyValue("") != null)
            {
                expression = JavaScriptConst.DefaultReinitializeMetadataExpressionFullName;
            }
            return expression;
        }

        public static ArrayInstance GetDerivedColumns(JavaScriptParametersStorage javaScriptParametersStorage)
        {
            // Null when the storage has no execution helper.
            return javaScriptParametersStorage.ExecutionHelper?.DerivedColumns;
        }

        private bool TryGetConnection(Connections connections, string connectionId, out ConnectionManager connectionManager)
        {
            // The Connections indexer throws for an unknown id; any exception is swallowed and
            // reported as false with a null manager.
            bool found = false;
            connectionManager = null;
            try
            {
                connectionManager = connections[connectionId];
                found = true;
            }
            catch (Exception)
            {
            }
            return found;
        }

        private void SetPropertyError(string errorText, JavaScriptComponentPropertyError error)
        {
            // Every error blanks JavaScriptCode. IsChainLinkPresent is reset unless the error is
            // ChainLink itself, so the flag stays true only alongside that error.
            PropertyError = error;
            PropertyErrorText = errorText;
            if (error != JavaScriptComponentPropertyError.ChainLink)
            {
                IsChainLinkPresent = false;
            }
            JavaScriptCode = string.Empty;
        }

        public string PackageConnection
        {
            get { return packageConnection; }
            set { packageConnection = value; }
        }

        public string JavaScriptLinkedComponent
        {
            get { return javaScriptLinkedComponent; }
            set { javaScriptLinkedComponent = value; }
        }

        public string JavaScriptCodeInitial
        {
            get { return javaScriptCodeInitial; }
        }

        public string JavaScriptCode
        {
            get { return javaScriptCode; }
            set { javaScriptCode = value; }
        }

        public SerializableDictionary<string, object> ParametersValues
        {
            get { return parametersValues; }
            set { parametersValues = value; }
        }


        public List<JavaScriptBreakpoint> Breakpoints
        {
            get { return breakpoints; }
            set { breakpoints = value; }
        }

        public Connections Connections
        {
            get { return connections; }
            set { connections = value; }
        }

        public bool IsLinkedToComponent
        {
            get
            {
                // Derived from the linked name alone; true does not mean the link loaded without
                // error, which PropertyError reports separately.
                return !string.IsNullOrEmpty( JavaScriptLinkedComponent );
            }
        }

        public bool IsChainLinkPresent
        {
            get { return isChainLinkPresent; }
            set { isChainLinkPresent = value; }
        }

        internal JavaScriptComponentPropertyError PropertyError
        {
            get { return propertyError; }
            set { propertyError = value; }
        }

        internal string PropertyErrorText
        {
            get { return propertyErrorText; }
            set { propertyErrorText = value; }
        }
    }
}
