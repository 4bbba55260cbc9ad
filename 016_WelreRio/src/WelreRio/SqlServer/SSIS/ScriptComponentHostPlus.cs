using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;

using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Reflection;

namespace WelreRio.SqlServer.SSIS
{
    [DtsPipelineComponent(ComponentType = ComponentType.Transform,
        IconResource = "ScriptComponentPlus.Icon.ico",
        LocalizationType = typeof(ScriptComponentHostPlus),
        CurrentVersion = 10,
        UITypeName = "WelreRio.SqlServer.SSIS.ScriptComponentUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"
    )]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [ComVisible(false)]
    public class ScriptComponentHostPlus : ScriptComponentHost, IVSTAScriptComponentUI
    {
        private static class Consts
        {
            public const string ScriptLink = "ScriptLink";
            public const string ScriptInit = "ScriptInit";
            public const string FilenameEditor = "System.Windows.Forms.Design.FileNameEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a";
        }

        /// <summary>
        /// Wraps property access, naming and licence checks for this component.
        /// </summary>
        private ComponentHelper helper;
        /// <summary>
        /// Set only while the user component's ProvideComponentProperties runs, to stop re-entry.
        /// </summary>
        private bool propagating;
        /// <summary>
        /// Guards against reloading the linked script file on every AcquireConnections call.
        /// </summary>
        private bool scriptAssemblyLoaded;

        /// <summary>
        /// Runs once, before any instance exists. It adds entries to the base ScriptComponent
        /// type's static PublicStatics dictionary, each mapped to "FirebugConsole". The field is
        /// read by reflection because it is reachable only through the type name in the host
        /// assembly.
        /// </summary>
        static ScriptComponentHostPlus()
        {
            var publicStatics = (Dictionary<string, string>)Type
                .GetType("Microsoft.SqlServer.Dts.Pipeline.ScriptComponent, " + typeof(ScriptComponentHost).Assembly.FullName)
                .InvokeMember("PublicStatics", BindingFlags.Static | BindingFlags.Public | BindingFlags.GetField, null, null, new object[] { });

            publicStatics["ComputeSourceStatement"] = "FirebugConsole";
            publicStatics["Console"] = "FirebugConsole";
            publicStatics["ConsoleHandle"] = "FirebugConsole";
            publicStatics["ConsoleMessageStyle.Error"] = "FirebugConsole";
            publicStatics["ConsoleMessageStyle.Info"] = "FirebugConsole";
            publicStatics["ConsoleMessageStyle.Log"] = "FirebugConsole";
            publicStatics["ConsoleMessageStyle.Warn"] = "FirebugConsole";
            publicStatics["ConsoleText"] = "FirebugConsole";
            publicStatics["console:console"] = "FirebugConsole";
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public ScriptComponentHostPlus()
        {
            helper = new ComponentHelper(this);
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// The synchronous override of AcquireConnections.
        /// </summary>
        /// <param name="transaction">The optional transaction.</param>
        public override void AcquireConnections(object transaction)
        {
            // A linked script is loaded only once per instance, before the base acquires
            // connections, so the user component is built from the linked file and not from the
            // stored project.
            var link = ScriptLink;
            if (!scriptAssemblyLoaded && !string.IsNullOrEmpty(link))
            {
                var xmlDocument = new XmlDocument();
                // With a null resolver, external entities and DTDs in the linked file are not
                // fetched while it loads.
                xmlDocument.XmlResolver = null;
                xmlDocument.Load(link);
                LoadScript(xmlDocument.DocumentElement);
                scriptAssemblyLoaded = true;
            }

            base.AcquireConnections(transaction);
            // At run time the user component needs its host reference and its init values before
            // it does any work.
            if (UserComponent != null)
            {
                UserComponent.HostComponent = this;
                ApplyInitValues();
            }
        }

        /// <summary>
        /// When a user component exists it owns the property setup. Otherwise this is first
        /// creation: the base properties are added, then the link and init properties, and the
        /// internal ones are hidden from the property grid.
        /// </summary>
        public override void ProvideComponentProperties()
        {
            if (UserComponent != null)
            {
                // Prevent reentrance.
                // The IDTSComponentMetaData100.MoveColumnToInput calls this method.
                // So when users calls it we will have infinite recursion.
                if (propagating)
                    return;

                propagating = true;
                UserComponent.ProvideComponentProperties();
                propagating = false;

                // The base must already have made ScriptLanguage; if it is missing, the stored
                // metadata cannot be used.
                if (helper.GetProperty("ScriptLanguage") == null)
                    throw new Exception(Res.ScriptComponentPlus.FailedScriptComponentBaseProps);

                return;
            }
            
            base.ProvideComponentProperties();

            // Expression changes to the link raise notification. The file-name editor lets the
            // designer pick the file.
            ComponentMetaData.CustomPropertyCollection.New(
                Consts.ScriptLink,
                Res.ScriptComponentPlus.LinkDescription,
                String.Empty,
                DTSCustomPropertyExpressionType.CPET_NOTIFY,
                DTSPersistState.PS_DEFAULT).UITypeEditor = Consts.FilenameEditor;

            CreateInitProperty();
            helper.GetProperty(Consts.ScriptLink).Hide();
            // ScriptLanguage is hidden, so the language cannot be changed through the property
            // grid.
            helper.GetProperty("ScriptLanguage").Hide();
        }

        /// <summary>
        /// Every metadata edit on outputs and columns is refused while a script link is set,
        /// because the linked file defines that shape.
        /// </summary>
        public override IDTSOutput100 InsertOutput(DTSInsertPlacement insertPlacement, int outputID)
        {
            VerifyNotLinked();
            return base.InsertOutput(insertPlacement, outputID);
        }

        public override void DeleteOutput(int outputID)
        {
            VerifyNotLinked();
            base.DeleteOutput(outputID);
        }

        public override IDTSOutputColumn100 InsertOutputColumnAt(int outputID, int outputColumnIndex, string name, string description)
        {
            VerifyNotLinked();
            // The requested name is passed through the helper, which may change it before the base
            // creates the column.
            return base.InsertOutputColumnAt(outputID, outputColumnIndex, helper.GetOutputColumnName(outputID, name), description);
        }

        public override void DeleteOutputColumn(int outputID, int outputColumnID)
        {
            VerifyNotLinked();
            base.DeleteOutputColumn(outputID, outputColumnID);
        }

        public override void SetOutputColumnDataTypeProperties(int outputID, int outputColumnID, Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dataType, int length, int precision, int scale, int codePage)
        {
            VerifyNotLinked();
            base.SetOutputColumnDataTypeProperties(outputID, outputColumnID, dataType, length, precision, scale, codePage);
        }

        /// <summary>
        /// Each design-time event runs the base handling first, then makes sure a user component
        /// exists, then passes the event on so the script can react.
        /// </summary>
        public override void OnInputPathAttached(int inputID)
        {
            base.OnInputPathAttached(inputID);
            EnsureUserComponent();
            if (UserComponent != null)
                UserComponent.OnInputPathAttached(inputID);
        }

        public override void OnInputPathDetached(int inputID)
        {
            base.OnInputPathDetached(inputID);
            EnsureUserComponent();
            if (UserComponent != null)
                UserComponent.OnInputPathDetached(inputID);
        }

        public override void OnOutputPathAttached(int outputID)
        {
            base.OnOutputPathAttached(outputID);
            EnsureUserComponent();
            if (UserComponent != null)
                UserComponent.OnOutputPathAttached(outputID);
        }

        public override void ReinitializeMetaData()
        {
            base.ReinitializeMetaData();
            EnsureUserComponent();
            if (UserComponent != null)
                UserComponent.ReinitializeMetaData();
        }

        /// <summary>
        /// The licence check comes first and may throw. The script's own Validate runs only when
        /// the base says the component is valid, so the script never sees metadata the base has
        /// already rejected.
        /// </summary>
        public override DTSValidationStatus Validate()
        {
            helper.VerifyLicensed();
            var status = base.Validate();
            if(status == DTSValidationStatus.VS_ISVALID)
            {
                EnsureUserComponent();
                if(UserComponent != null )
                    status = UserComponent.Validate();
            }
            return status;
        }

        /// <summary>
        /// Upgrading a linked component is refused; its metadata comes from the linked file.
        /// </summary>
        public override void PerformUpgrade(int pipelineVersion)
        {
            if (!String.IsNullOrEmpty(ScriptLink))
                throw new Exception(Res.ScriptComponentPlus.FailedModifyLinkedComponent);

            base.PerformUpgrade(pipelineVersion);
        }

        [Browsable(false)]
        public static string ComponentDescription
        {
            get { return Res.ScriptComponentPlus.Description; }
        }

        [Browsable(false)]
        public static string ComponentDisplayName
        {
            get { return Res.ScriptComponentPlus.DisplayName; }
        }

        /// <summary>
        /// Reads the base's non-public ScriptObject. Any failure, including a wrong type, gives
        /// null, so every caller must handle null.
        /// </summary>
        internal ScriptComponentPlus UserComponent
        {
            get
            {
                ScriptComponentPlus result = null;
                try
                {
                    result = (ScriptComponentPlus)this.GetType().BaseType.InvokeMember(
                                                "ScriptObject",
                                                BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty,
                                                null, this, new object[] { });
                }
                catch (Exception)
                { }
                return result;
            }
        }

        internal string ScriptLink
        {
            get { return helper.GetPropertyAsString(Consts.ScriptLink, String.Empty); }
            set { base.SetComponentProperty(Consts.ScriptLink, value); }
        }

        /// <summary>
        /// Init values are kept as one serialized string property. Reading it creates the property
        /// if it is missing, so older packages without it still work.
        /// </summary>
        internal Hashtable ScriptInit
        {
            get { return ScriptUtils.DeserializeScriptParameters(CreateInitProperty().Value.ToString()); }
            set { base.SetComponentProperty(Consts.ScriptInit, ScriptUtils.SerializeScriptParameters(value)); }
        }

        /// <summary>
        /// Exposes the base's non-public static GetSqlPath.
        /// </summary>
        internal static string GetSqlPath()
        {
            return (string)typeof(ScriptComponentHost).InvokeMember(
                "GetSqlPath", BindingFlags.Static | BindingFlags.InvokeMethod | BindingFlags.NonPublic,
                null, null, new object[] { });
        }

        internal bool IsProjectEmpty()
        {
            return (bool)this.GetType().BaseType.InvokeMember(
                        "IsProjectEmpty",
                        BindingFlags.InvokeMethod | BindingFlags.NonPublic | BindingFlags.Instance,
                        null, this, new object[] { });
        }

        /// <summary>
        /// Loads script files, sources and binaries from an XML element into a throwaway wrapper.
        /// It then copies each matching property's attributes and value onto this component.
        /// Properties not present in the loaded set are left as they are.
        /// </summary>
        internal void LoadScript(XmlElement scriptComponentElement)
        {
            var properties = this.ComponentMetaData.CustomPropertyCollection;
            // The checksum properties are removed first; see RemoveMetadataChecksum.
            RemoveMetadataChecksum(properties);

            Type scriptComponentType = Utils.GetSsisType("ComponentWrapper");
            object scriptComponentWrapper = scriptComponentType.GetConstructor(
                    BindingFlags.Public | BindingFlags.Instance,
                    null,
                    new Type[] { typeof(Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSObjectModel100), typeof(bool) },
                    null)
                .Invoke(new object[] { null, false });

            CustomProperties tmpProperties = new CustomProperties();

            // scriptComponentElement contains script files with source and binaries
            object[] invokeParams = null;

            // LoadFromXML takes one extra, null version argument when the wrapper assembly's major
            // version is above 11. The argument count must match or the reflective call fails.
            if (scriptComponentType.Assembly.GetName().Version.Major > 11)
            {
                string ssoaVersion = null;
                invokeParams = new object[] { scriptComponentElement, tmpProperties, ssoaVersion };
            }
            else
            {
                invokeParams = new object[] { scriptComponentElement, tmpProperties };
            }

            scriptComponentType.InvokeMember(
                "LoadFromXML",
                BindingFlags.InvokeMethod | BindingFlags.NonPublic | BindingFlags.Instance,
                null, scriptComponentWrapper, invokeParams);

            foreach (IDTSCustomProperty100 property in properties)
            {
                IDTSCustomProperty100 tmpProperty = tmpProperties[property.Name];
                if (tmpProperty != null)
                {
                    property.Description = tmpProperty.Description;
                    property.EncryptionRequired = tmpProperty.EncryptionRequired;
                    property.ExpressionType = tmpProperty.ExpressionType;
                    property.State = tmpProperty.State;
                    property.TypeConverter = tmpProperty.TypeConverter;
                    property.UITypeEditor = tmpProperty.UITypeEditor;
                    property.Value = tmpProperty.Value;
                }
            }
            // The loaded value is overwritten with this host's assembly-qualified type name.
            properties["UserComponentTypeName"].Value = typeof(ScriptComponentHostPlus).AssemblyQualifiedName;
        }
            

        /// <summary>
        /// For each property of the script, the value is the stored init value if there is one,
        /// else its DefaultValue. Values still null after conversion are skipped, so the property
        /// keeps whatever the script set.
        /// </summary>
        private void ApplyInitValues()
        {
            var paramHash = ScriptInit;
            var script = UserComponent;
            foreach (PropertyDescriptor propertyDescriptor in TypeDescriptor.GetProperties(script, true))
            {
                object value = null;
                DefaultValueAttribute defaultValueAttribute = (DefaultValueAttribute)propertyDescriptor.Attributes[typeof(DefaultValueAttribute)];
                if (defaultValueAttribute != null)
                    value = defaultValueAttribute.Value;
                if( paramHash.Contains(propertyDescriptor.Name) )
                    value = paramHash[propertyDescriptor.Name];
                value = Utils.GetTypedPropertyValue(propertyDescriptor, value);
                if (value != null)
                    propertyDescriptor.SetValue(script, value); 
            }                        
        }

        /// <summary>
        /// An error event is raised first so the designer shows the message, then an HRESULT
        /// exception stops the edit.
        /// </summary>
        private void VerifyNotLinked()
        {
            if (!String.IsNullOrEmpty(ScriptLink))
            {
                bool cancel;
                ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { Res.ScriptComponentPlus.FailedModifyLinkedComponent });
                throw new PipelineComponentHResultException(-1071611887); // DTS_E_ATTEMPTMODIFYLINKEDDATAFLOWCOMPONENT is not accessable
            }
        }

        /// <summary>
        /// Creates the user component through the base's private method when it is missing. It then
        /// runs the base's worker initialization once, while the component has no metadata, and
        /// after that sets the host and applies init values.
        /// </summary>
        private void EnsureUserComponent()
        {
            var baseType = this.GetType().BaseType;

            // EnsureUserComponent is private. Invoke it.
            if (UserComponent == null)
            {
                try
                {
                    baseType.InvokeMember(
                        "EnsureUserComponent",
                        BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod,
                        null, this, new object[] { });
                }
                catch
                {
                    // This is a tricky point. We can come here after UI had been closed and our component has been loaded.
                    // In this case base.EnsureUserComponent will throw exception because
                    // our base component assembly resolver expects Microsoft.SqlServer.ScriptTask.XXX.dll assmebly.

                    // When this happens we need to emulate base.EnsureUserComponent as follows.

                    var script = (ScriptComponent)baseType.InvokeMember(
                            "CreateScriptComponent",
                            BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod,
                            null, this, new object[] { });

                    // Set base.ScriptObject
                    this.GetType().BaseType.InvokeMember(
                        "ScriptObject",
                        BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetProperty,
                        null, this, new object[] { script });
                }
            }

            // Checking ComponentMetaData keeps the initialization and init values from running
            // more than once for one user component.
            if (UserComponent != null && UserComponent.ComponentMetaData == null)
            {
                // Call InitializeWorker. It also calls EnsureUserComponent, but it does nothing if UserComponent is already set.
                baseType.InvokeMember(
                    "InitializeWorker",
                    BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod,
                    null, this, new object[] { });

                UserComponent.HostComponent = this;
                ApplyInitValues();
            }
        }

        /// <summary>
        /// The indexer throws on a missing name, so the catch is the path for creating the
        /// property. It is saved as CDATA so the serialized parameters keep their text as written.
        /// </summary>
        private IDTSCustomProperty100 CreateInitProperty()
        {
            IDTSCustomProperty100 result;
            try
            {
                result = ComponentMetaData.CustomPropertyCollection[Consts.ScriptInit];
            }
            catch
            {
                result = ComponentMetaData.CustomPropertyCollection.New(
                    Consts.ScriptInit,
                    Res.ScriptComponentPlus.InitDescription,
                    String.Empty,
                    DTSCustomPropertyExpressionType.CPET_NONE,
                    DTSPersistState.PS_DEFAULT);
                result.State = DTSPersistState.PS_PERSISTASCDATA;

            }
            return result;
        }

        /// <summary>
        /// Each removal throws when the property is absent, so each one is wrapped on its own so
        /// that the others still run.
        /// </summary>
        internal static void RemoveMetadataChecksum(IDTSCustomPropertyCollection100 properties)
        {
            // These items are not available in the dtsx file until the script component is saved. 
            // Accessing "LicenseType" seems to lead to its creation, but we must also populate the 
            // "IsProjectEmpty" & "PlatformType" items or an exception will be throw in "GetMetadataChecksum()".
            // 
            // Unfortunately, these items will not contain the correct values, leading us to two options;
            // 1) Forgo creation of the "CRC32Checksum", supporting saving/opening the package on all development systems.
            // 2) Include the "CRC32Checksum", supporting only the development system that last saved the package.
            // We will remove all three properties and go with option #1.

            try { properties.RemoveObjectByIndex("LicenseType"); }
            catch { }

            try { properties.RemoveObjectByIndex("PlatformType"); }
            catch { }

            try { properties.RemoveObjectByIndex("CRC32Checksum"); }
            catch { }
        }


        /// <summary>
        /// A minimal in-memory property collection that LoadFromXML fills; nothing here touches the
        /// package. Lookup takes an int as an ID and anything else as a name, and a missing item
        /// gives index -1.
        /// </summary>
        internal sealed class CustomProperties : IDTSCustomPropertyCollection100, IEnumerable
        {
            #region Private Objects
            private ArrayList customProperties;

            private sealed class CustomProperty : IDTSCustomProperty100, IDTSObject100
            {
                public CustomProperty()
                {
                }


                public bool ContainsID { get { return this.containsID; } set { this.containsID = value; } }
                public string Description { get { return this.description; } set { this.description = value; } }
                public bool EncryptionRequired { get { return this.encryptionRequired; } set { this.encryptionRequired = value; } }
                public DTSCustomPropertyExpressionType ExpressionType { get { return this.expressionType; } set { this.expressionType = value; } }
                public int ID { get { return this.id; } set { this.id = value; } }
                public string IdentificationString { get { return string.Empty; } }
                public string Name { get { return this.name; } set { this.name = value; } }
                public DTSObjectType ObjectType { get { return DTSObjectType.OT_NONE; } }
                public DTSPersistState State { get { return this.state; } set { this.state = value; } }
                public string TypeConverter { get { return this.typeConverter; } set { this.typeConverter = value; } }
                public string UITypeEditor { get { return this.uiTypeEditor; } set { this.uiTypeEditor = value; } }
                public object Value { get { return this.propertyValue; } set { this.propertyValue = value; } }


                private bool containsID;
                private string description;
                private bool encryptionRequired;
                private DTSCustomPropertyExpressionType expressionType;
                private int id;
                private string name;
                private DTSPersistState state;
                private string typeConverter;
                private string uiTypeEditor;
                private object propertyValue;
            }
            #endregion

            #region Constructors
            public CustomProperties()
            {
                this.customProperties = new ArrayList();
            }
            #endregion

            #region Public Methods
            /// <summary>
            /// Gets the number of custom properties.
            /// </summary>
            public int Count
            {
                get { return this.customProperties.Count; }
            }


            /// <summary>
            /// Provides an enumerator that supports iteration over all items in the collection.
            /// </summary>
            /// <returns>Iterator</returns>
            public IEnumerator GetEnumerator()
            {
                return this.customProperties.GetEnumerator();
            }


            /// <summary>
            /// Searches for a custom property by the ID and returns it.
            /// </summary>
            /// <param name="iID">ID of the custom property to search for.</param>
            /// <returns>IDTSCustomProperty100 or NULL if not found.</returns>
            public IDTSCustomProperty100 FindObjectByID(int iID)
            {
                IDTSCustomProperty100 foundProperty = null;

                foreach (IDTSCustomProperty100 property in this.customProperties)
                {
                    if (property.ID == iID)
                    {
                        foundProperty = property;
                        break;
                    }
                }
                return foundProperty;
            }


            /// <summary>
            /// Searches for the index of the custom property with the given ID.
            /// </summary>
            /// <param name="iID">ID of the custom property to search for.</param>
            /// <returns>Index of the custom property, or -1 if not found.</returns>
            public int FindObjectIndexByID(int iID)
            {
                int foundIndex = -1;

                for (int count = this.customProperties.Count, i = 0; i < count; i++)
                {
                    if (((IDTSCustomProperty100)this.customProperties[i]).ID == iID)
                    {
                        foundIndex = i;
                        break;
                    }
                }
                return foundIndex;
            }


            /// <summary>
            /// Returns the custom property with the given ID.
            /// </summary>
            /// <param name="iID">ID of the custom property to search for.</param>
            /// <returns>The custom property, or NULL if not found.</returns>
            public IDTSCustomProperty100 GetObjectByID(int iID)
            {
                return this.FindObjectByID(iID);
            }


            /// <summary>
            /// Provides the index of the custom property with the given ID.
            /// </summary>
            /// <param name="iID">ID of the custom property to search for.</param>
            /// <returns>The index of the custom property, or -1 if not found.</returns>
            public int GetObjectIndexByID(int iID)
            {
                return this.FindObjectIndexByID(iID);
            }


            /// <summary>
            /// Creates a new custom property.
            /// </summary>
            /// <returns>The newly created custom property.</returns>
            public IDTSCustomProperty100 New()
            {
                IDTSCustomProperty100 customProp = new CustomProperty();
                this.customProperties.Add(customProp);
                return customProp;
            }


            /// <summary>
            /// Inserts a new custom property at the given index.
            /// </summary>
            /// <param name="index">Index to insert the custom property at.</param>
            /// <returns>The newly created custom property.</returns>
            public IDTSCustomProperty100 NewAt(int index)
            {
                IDTSCustomProperty100 customProp = new CustomProperty();
                this.customProperties.Insert(index, customProp);
                return customProp;
            }


            /// <summary>
            /// Removes all custom properties from the collection.
            /// </summary>
            public void RemoveAll()
            {
                this.customProperties.Clear();
            }


            /// <summary>
            /// Removes the custom property with the specified ID from the collection.
            /// </summary>
            /// <param name="iID">the ID of the custom property to remove.</param>
            public void RemoveObjectByID(int iID)
            {
                this.RemoveObjectByIndex(iID);
            }


            /// <summary>
            /// Removes a custom property at the given index.
            /// </summary>
            /// <param name="index">Index to remove the custom property at.</param>
            public void RemoveObjectByIndex(object index)
            {
                // The index argument is resolved through CollectionIndex, so an int is matched
                // against IDs and not positions. A miss gives -1, and RemoveAt(-1) throws.
                this.customProperties.RemoveAt(this.CollectionIndex(index));
            }


            /// <summary>
            /// Gets or sets a custom property by index.
            /// </summary>
            public IDTSCustomProperty100 this[object Index]
            {
                get
                {
                    IDTSCustomProperty100 customProp = null;

                    int i = this.CollectionIndex(Index);
                    if (i != -1)
                    {
                        customProp = (IDTSCustomProperty100)this.customProperties[i];
                    }

                    return customProp;
                }
            }


            /// <summary>
            /// Moves a custom property from one index to another.
            /// </summary>
            /// <param name="oldIndex">Index of the custom property to move.</param>
            /// <param name="newIndex">Destination index.</param>
            public void SetIndex(int oldIndex, int newIndex)
            {
                // Positions here are list positions, not IDs.
                object obj = this.customProperties[oldIndex];
                this.customProperties.RemoveAt(oldIndex);
                this.customProperties.Insert(newIndex, obj);
            }
            #endregion

            #region Private Methods
            private int CollectionIndex(object index)
            {
                int i = -1;

                if (index is int)
                {
                    i = this.FindObjectIndexByID((int)index);
                }
                else
                {
                    // Any non-int key is cast to string, so other key types throw.
                    i = this.FindObjectIndexByName((string)index);
                }

                return i;
            }


            /// <summary>
            /// Searches for the index of the custom property with the given name.
            /// </summary>
            /// <param name="strName">Name of the custom property to search for.</param>
            /// <returns>Index of the custom property, or -1 if not found.</returns>
            private int FindObjectIndexByName(string strName)
            {
                int foundIndex = -1;

                for (int count = this.customProperties.Count, i = 0; i < count; i++)
                {
                    if (((IDTSCustomProperty100)this.customProperties[i]).Name == strName)
                    {
                        foundIndex = i;
                        break;
                    }
                }
                return foundIndex;
            }
            #endregion
        }
    }
}
