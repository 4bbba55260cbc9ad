/*
 * Defines dynamic wrappers for several SSIS data-flow components. Each wrapper rewrites a
 * component's input, output and external-metadata columns from the list returned by
 * GetDynamicColumns, and most wrappers follow the same three steps. SetupThunk adds a placeholder
 * column named "Column" when the input has none. Setup replaces that placeholder with the dynamic
 * columns. Restore takes the dynamic columns out again. Generated columns are tracked in
 * DynamicColumns, keyed by output ID. The REST destination also runs script templates through its
 * connection's engine to create or alter a remote resource before the usual destination setup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Runtime.InteropServices;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Path = System.IO.Path;
using System.Runtime.Versioning;
using System.Linq;

namespace WelreRio.SqlServer.SSIS
{
    public partial class DataFlowTaskPlus : IDataFlowTaskPlus
    {
        #region Dynamic components

        internal sealed partial class DynamicRowSample : DynamicTransformComponent
        {
            public const string Clsid = "{D69604FF-D1EB-4E41-AE48-1F132F18E17F}";

            public DynamicRowSample(MainPipe mainPipe, IDTSConnections100 connections, IDTSVariableDispenser100 vd,
                IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties properties) : base(mainPipe,
                connections, vd, events, log, properties)
            {
            }

        	/// <summary>
        	/// Does nothing when there are no dynamic columns, so an unconfigured component keeps
        	/// its placeholder. Otherwise RemoveThunk runs first, and then one column is added for
        	/// each dynamic column, by name, in list order.
        	/// </summary>
        	public override void Setup()
			{
				DynamicComponent.ListColumns columns = GetDynamicColumns();
				if (columns.Count == 0)
					return;

				RemoveThunk();

				foreach (IDTSOutputColumn100 item in columns)
				{
					AddColumn(item.Name);
				}
			}

			/// <summary>
			/// Returns true only when the input had no columns and the "Column" placeholder was
			/// added. The result of base.SetupThunk is ignored, so changes made by the base are not
			/// reported here.
			/// </summary>
			public override bool SetupThunk()
			{
				bool change = false;

				base.SetupThunk();		// Initialize external columns
	
				if (GetInput().InputColumnCollection.Count == 0)
				{
					change = true;
					AddColumn("Column");
				}

				return change;
			}

			protected override void Restore()
			{
				DynamicComponent.ListColumns cols = GetDynamicColumns();
				if (cols.Count == 0)
					return;

				IDTSInput100 input = GetInput();

				// Remove all non persisted columns.
				for (int i = input.InputColumnCollection.Count - 1; i >= 0; i--)
				{
					IDTSInputColumn100 col = input.InputColumnCollection[i];
					if (cols.Exists(col.Name))
						RemoveColumn(col.Name);
				}
			}
        }

        /// <summary>
        /// Destination whose output columns are created by the base Setup. The columns present
        /// before that call are recorded so that the newly added ones can later be told apart and
        /// removed.
        /// </summary>
        internal class DynamicResultsDestination : DynamicMappingsDestination
        {
            #region Fields & Properties

            public const string Clsid = "DESTINATION CLSID NOT USED";

            /// <summary>
            /// Maps an output ID to a Hashtable used as a set of the column names that output had
            /// before base.Setup ran. It is null until Setup runs and again after Restore;
            /// RemoveOutputColumn then skips its name-collision handling.
            /// </summary>
            System.Collections.Hashtable whitelist;

            #endregion
            #region Constructor

            public DynamicResultsDestination(MainPipe mainPipe, IDTSConnections100 connections,
                IDTSVariableDispenser100 vd, IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties properties)
                : base(mainPipe, connections, vd, events, log, properties)
            {
            }

            #endregion
            #region Interface implementation

            /// <summary>
            /// This works with destinations since we are not sure what would be the output of the sources.
            /// It is totally random and we cannot start guessing what the destination table structure will be.
            /// </summary>
            /// <returns></returns>
            public override bool SetupThunk()
            {
                // For every output with SynchronousInputID 0, makes sure an output column named
                // "Column" exists and records it as that output's only dynamic column. change ends
                // up true whenever at least one such output exists, whether the column was found
                // or created.
                bool change = base.SetupThunk();

                foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
                {
                    IDTSOutputColumn100 outputCol = null;
                    // dont add any columns for error output
                    // do this only when we -really- need to, one of the found outputs has SynchronousInputID == 0
                    if (output.SynchronousInputID == 0)
                        try
                        {
                            outputCol = output.OutputColumnCollection["Column"];

                            change = true;

                            DynamicComponent.ListColumns list = new DynamicComponent.ListColumns();
                            list.Add(outputCol);

                            DynamicColumns[output.ID] = list;
                        }
                        catch
                        {
                            // Reached when looking up "Column" throws. The placeholder is created
                            // as DT_BOOL with zero length, precision, scale and code page.
                            change = true;

                            outputCol = output.OutputColumnCollection.New();
                            outputCol.Name = "Column";
                            outputCol.SetDataTypeProperties(DataType.DT_BOOL, 0, 0, 0, 0);

                            OnColumnAdded(output.Name, outputCol);

                            DynamicComponent.ListColumns list = new DynamicComponent.ListColumns();
                            list.Add(outputCol);

                            DynamicColumns[output.ID] = list;
                        }
                }

                return change;
            }

            /// <summary>
            /// Takes a snapshot of each attached output's column IDs and names, then calls
            /// base.Setup. Columns whose IDs were not in the snapshot are the ones the base added,
            /// and they become that output's dynamic columns. Example: output 5 holds IDs 10 and
            /// 11, base.Setup adds 12 and 13, so DynamicColumns[5] is [12, 13]. Unattached outputs
            /// are left out of both tables.
            /// </summary>
            public override void Setup()
            {
                Hashtable whitelistAll = new Hashtable();

                whitelist = new Hashtable();
                foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
                {
                    if (output.IsAttached)
                    {
                        Hashtable whitelistCols = new Hashtable();
                        Hashtable whitelistNames = new Hashtable();
                        foreach (IDTSOutputColumn100 column in output.OutputColumnCollection)
                        {
                            // Only the keys matter; the Hashtables are used as sets.
                            whitelistCols[column.ID] = null;
                            whitelistNames[column.Name] = null;
                        }
                        whitelistAll[output.ID] = whitelistCols;
                        whitelist[output.ID] = whitelistNames;
                    }
                }

                base.Setup();

                foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
                {
                    if (output.IsAttached)
                    {
                        Hashtable whitelistCols = (Hashtable)whitelistAll[output.ID];
                        DynamicComponent.ListColumns list = new DynamicComponent.ListColumns();
                        foreach (IDTSOutputColumn100 column in output.OutputColumnCollection)
                        {
                            if (!whitelistCols.Contains(column.ID))
                                list.Add(column);
                        }
                        DynamicColumns[output.ID] = list;
                    }
                }
            }

            /// <summary>
            /// Removes each dynamic column by name, then drops both DynamicColumns and whitelist.
            /// After this, RemoveOutputColumn looks up plain input names only.
            /// </summary>
            protected override void Restore()
            {
                DynamicComponent.ListColumns cols = GetDynamicColumns();
                if (cols.Count == 0)
                    return;

                foreach (IDTSOutputColumn100 outputColumn in cols)
                {
                    RemoveColumn(outputColumn.Name);
                }

                DynamicColumns = null;
                whitelist = null;
            }

            /// <summary>
            /// The mapped destination column is removed through the base first. Any failure there
            /// is swallowed so the output cleanup below still runs. Then the output column derived
            /// from the virtual input column is removed from the error output and then from the
            /// main output.
            /// </summary>
            public override void RemoveColumn(string name)
            {
                // first remove input
                try
                {
                    string outputName = GetMappedColumn(name);
                    if (!string.IsNullOrWhiteSpace(outputName))
                    {
                        base.RemoveColumn(outputName);
                        WriteLog(string.Format(Res.DataFlowTaskPlus.LogDynamicRemovedColumn_2P, GetInput().Name, outputName));
                    }
                }
                catch { }

                IDTSVirtualInputColumn100 inputColumn = GetInput().GetVirtualInput().VirtualInputColumnCollection[name];

                RemoveOutputColumn(inputColumn, GetErrorOutput(), name);

                RemoveOutputColumn(inputColumn, GetOutput(), name);
            }

            /// <summary>
            /// Rebuilds the output column name from this rule. The input column name is used if the
            /// output had no column of that name before Setup. Otherwise it becomes
            /// "upstream.name", and a numeric suffix is added while that name is also taken.
            /// Example: input "Id" from upstream "Src", with the whitelist holding "Id" and
            /// "Src.Id", gives "Src.Id.1", or "Src.Id.2" if "Src.Id.1" is taken as well.
            /// </summary>
            void RemoveOutputColumn(IDTSVirtualInputColumn100 inputColumn, IDTSOutput100 output, string name)
            {
                // A component without an error output passes null here, and nothing is done.
                if (output == null)
                    return;

                try
                {
                    // search the output for columns generated from external columns
                    string outputColName = inputColumn.Name;

                    Hashtable whitelistNames = null;
                    if (whitelist != null)
                        whitelistNames = whitelist[output.ID] as Hashtable;

                    if (whitelistNames != null)
                    {
                        if (whitelistNames.ContainsKey(outputColName))
                        {
                            outputColName = inputColumn.UpstreamComponentName + "." + inputColumn.Name;
                        }

                        //In the unlikely event that the column was also named the same as
                        //UpstreamComponentName+"."+inputcolumn.
                        string baseName = outputColName;
                        int counter = 1;
                        // Suffixes are always added to baseName, never stacked, so the candidates
                        // run baseName.1, baseName.2 and so on until one is not in the whitelist.
                        while (whitelistNames.ContainsKey(outputColName))
                        {
                            outputColName = string.Format("{0}.{1}", baseName, counter);
                            counter++;
                        }
                    }

                    // The indexer fails when no column has the computed name; the catch below
                    // absorbs that.
                    IDTSOutputColumn100 outputColumn = output.OutputColumnCollection[outputColName];
                    output.OutputColumnCollection.RemoveObjectByID(outputColumn.ID);
                }
                catch
                {
                    // absolutely normal if the dynamic external metadata columns
                    // have not been initialized yet.
                }
            }

            #endregion
        }

        /// <summary>
        /// Adds no behaviour of its own; all column handling comes from
        /// DynamicDestinationComponent.
        /// </summary>
        internal sealed class DynamicRecordsetDestination : DynamicDestinationComponent
        {
            public const string Clsid = "{B11B6C93-0A23-43DB-9AAB-1228D0EE314C}";

            public DynamicRecordsetDestination(MainPipe mainPipe, IDTSConnections100 connections,
                IDTSVariableDispenser100 vd, IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties properties)
                : base(mainPipe, connections, vd, events, log, properties)
            {
            }
        }

        /// <summary>
        /// Results destination that can first create a REST resource, or add fields to one, from a
        /// package variable. It then points the component at that resource.
        /// </summary>
        internal sealed class DynamicRestDestination : DynamicResultsDestination
        {
            public const string Clsid = "WelreRio.SqlServer.SSIS.RestDestination";

            public DynamicRestDestination(MainPipe mainPipe, IDTSConnections100 connections,
				IDTSVariableDispenser100 vd, IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties properties)
				: base(mainPipe, connections, vd, events, log, properties)
			{
			}

			/// <summary>
			/// Names of the component's custom properties. Several of them are also used as keys on
			/// the script configuration object and as template names passed to EvaluateTemplate.
			/// </summary>
			public static class Consts
			{
                public const string CreateConfigurationVariable = "CreateConfigurationVariable";
                public const string CreateResourceIfMissing = "CreateResourceIfMissing";
                public const string AddMissingFields = "AddMissingFields";
                public const string NewlyAddedFieldsResult = "NewlyAddedFieldsResult";
                // the REST destination's resource property (RestDestination.Consts.Resource), the retry counter and the parameters entry
                public const string Resource = "Resource";
                public const string CurrentTry = "CurrentTry";
                public const string Parameters = "Parameters";
            }

            /// <summary>
            /// Without the CreateConfigurationVariable property, or with a null variable value,
            /// this behaves like the plain results destination. Otherwise it builds a configuration
            /// object, chooses a create-or-alter template, and resolves the target resource name.
            /// It decides whether to create or extend the resource, runs the template, publishes
            /// the added fields, and rewrites the resource's field mapping before calling
            /// base.Setup.
            /// </summary>
            public override void Setup()
			{
                // The cast fails if the connection manager yields anything other than
                // WelreRio.Rest.Connection.
                WelreRio.Rest.Connection connection = (WelreRio.Rest.Connection)ConnectionManager.AcquireConnection(null);
                Jurassic.ScriptEngine engine = connection.Engine;

                IDTSCustomProperty100 resourceProperty = ComponentMetaData.CustomPropertyCollection.FindByName(
                    DynamicRestDestination.Consts.Resource);

                // Loaded from the Resource property as it stands before the property is
                // overwritten further down.
                WelreRio.Rest.Connection.JsResource jsResource = connection.GetResource(resourceProperty.Value.ToString());

                //valid, create variable property?
                object createConfigurationValue = HasProperty(Consts.CreateConfigurationVariable) ?
                    GetVariable((string)GetProperty(Consts.CreateConfigurationVariable)) : null;

                if (createConfigurationValue == null)  //no vars found
                    base.Setup();
                else
                {
                    // Missing flag properties default to false, and a missing result variable name
                    // defaults to null.
                    bool createResourceIfMissingValue = HasProperty(Consts.CreateResourceIfMissing) ?
                        (bool)GetProperty(Consts.CreateResourceIfMissing) : false;

                    bool addMissingFieldsValue = HasProperty(Consts.AddMissingFields) ?
                        (bool)GetProperty(Consts.AddMissingFields) : false;

                    string newlyAddedFieldsResult = HasProperty(Consts.NewlyAddedFieldsResult) ?
                        GetProperty(Consts.NewlyAddedFieldsResult).ToString() : null;

                    // CurrentTry defaults to 1. The value passed to GetResourceList below is one
                    // higher, so 1 becomes 2.
                    uint currentTry = (uint)ComponentMetaData.CustomPropertyCollection.GetValue(
                        DynamicRestDestination.Consts.CurrentTry, 1);

                    // Parameters defaults to an empty string. Each "$" is escaped before parsing,
                    // so "a$b" becomes "a\$b".
                    string resourceParameters = ComponentMetaData.CustomPropertyCollection
                        .GetValueAsString(DynamicRestDestination.Consts.Parameters, string.Empty)
                        .Replace("$", @"\$");


                    string[] parameters = WelreRio.Rest.Connection.GetParametersArray(resourceParameters);
                    // The parsed parameter strings are turned into a script object by the resource
                    // manager of the resource named before the rename. That object is later
                    // attached to the configuration under Parameters.
                    Jurassic.Library.ObjectInstance parametersArray = ((WelreRio.Rest.ResourceManager)connection.GetResourceManager(resourceProperty.Value.ToString()))._GetParameters(parameters);
                    
                    //get hold of config creation
                    Hashtable hsCreateConfigurationValue = new Hashtable {
                        {"package_variables", createConfigurationValue} 
                    };


                    Jurassic.Library.ObjectInstance variableConfiguration;
                    string alternateConfig;
                    //if a config already exists, alter it before continuing
                    if (!string.IsNullOrEmpty(jsResource.Configuration.Alter))
                    {
                        // When the current resource already has an Alter template, the
                        // configuration object is built fresh and starts with only the name of the
                        // current resource.
                        variableConfiguration = engine.Object.Construct();
                        alternateConfig = jsResource.Configuration.Alter;
                        variableConfiguration["name"] = jsResource.Configuration.Name;
                    }
                    else //new config, parse
                    {
                        try
                        {
                            // Without an Alter template, the CreateConfigurationVariable template
                            // turns the variable value into the configuration object. If it fails,
                            // or returns something that is not an ObjectInstance, a
                            // FormatException naming the variable value is thrown.
                            variableConfiguration = (Jurassic.Library.ObjectInstance)connection.EvaluateTemplate(
                            DynamicRestDestination.Consts.CreateConfigurationVariable,
                            hsCreateConfigurationValue);
                        }
                        catch (Exception error)
                        {
                            throw new FormatException(string.Format(
                                Res.DataFlowTaskPlus.RestParsingConfigVariableFailed_1P, 
                                createConfigurationValue.ToString()), error.InnerException);
                        }

                        // Uses the CreateOrAlter template of the first external resource in the
                        // connection's configuration. A null Resources gives null here.
                        alternateConfig = connection.GetConfiguration().Resources?.External[0]?.CreateOrAlter;
                    }

                    // With no template, Setup ends here without calling base.Setup.
                    if (string.IsNullOrEmpty(alternateConfig))  //no new config
                        return;

                    // The configuration must carry a "name" key; that value becomes the resource
                    // the component writes to.
                    string variableResourceName = variableConfiguration["name"]?.ToString();
                    if (string.IsNullOrEmpty(variableResourceName))
                        throw new ArgumentNullException(string.Format(Res.DataFlowTaskPlus.RestConfigVariableMissingKeyName_1P,
                            createConfigurationValue.ToString()));

                    // Existence is checked before the Resource property is changed. The check uses
                    // the try count plus one.
                    bool resourceExists = connection.GetResourceList(currentTry + 1).Contains(variableResourceName);

                    //update resource name
                    resourceProperty = ComponentMetaData.CustomPropertyCollection.FindByName(
                        DynamicRestDestination.Consts.Resource);
                    resourceProperty.Value = variableResourceName;

                    //resource exists
                    if (resourceExists)
                    {
                        //exists and allow add new fields?
                        if (!addMissingFieldsValue)
                        {
                            //nope, just write out
                            base.Setup();
                            return;
                        }

                        //exists, and add new fields
                        createResourceIfMissingValue = false;
                    }
                    else
                    {
                        //doesnt exist, but allow create if not exists?
                        if (!createResourceIfMissingValue)
                            throw new ArgumentException(string.Format(Res.DataFlowTaskPlus.RestNonExistentResource_1P, variableResourceName));
                        addMissingFieldsValue = false;
                    }

                    // Describes every upstream column that is visible to the input, whether or not
                    // it is selected.
                    Jurassic.Library.ArrayInstance inputs = CreateFieldsArray(engine);

                    // The flags and field list go onto the configuration object under the same
                    // names as the properties. The create-or-alter template reads them from
                    // package_variables.
                    variableConfiguration[DynamicRestDestination.Consts.AddMissingFields] = addMissingFieldsValue;
                    variableConfiguration[DynamicRestDestination.Consts.CreateResourceIfMissing] = createResourceIfMissingValue;
                    variableConfiguration[DynamicRestDestination.Consts.NewlyAddedFieldsResult] = inputs;
                    variableConfiguration[DynamicRestDestination.Consts.Parameters] = parametersArray;

                    Hashtable hsAlternateConfiguration = new Hashtable {
                        { "package_variables", variableConfiguration } 
                    };

                    //Either creates or alters the config as needed
                    bool alterChanges = (bool)connection.EvaluateTemplate(alternateConfig, hsAlternateConfiguration);

                    Hashtable hsResultOutput = new Hashtable
                    {
                        {DynamicRestDestination.Consts.NewlyAddedFieldsResult, inputs}
                    };

                    // The NewlyAddedFieldsResult template is evaluated over the same field array.
                    // Its result is stored in the variable named by the NewlyAddedFieldsResult
                    // property, if one was given.
                    object arrayResult = connection.EvaluateTemplate(DynamicRestDestination.
                        Consts.NewlyAddedFieldsResult, hsResultOutput);


                    if (!string.IsNullOrEmpty(newlyAddedFieldsResult))
                        SetVariableValue(newlyAddedFieldsResult, arrayResult);

                    if (alterChanges)
                        connection.ClearResourceCache();

                    //update return column to internal await field
                    var resource = connection.GetResource(variableResourceName);
                    // The first external field mapping becomes the string "@", then arrayResult's
                    // text, then ".await". Its single Field entry is cleared.
                    resource.Configuration.Fields.External[0].List = "@" + arrayResult + ".await";
                    resource.Configuration.Fields.External[0].Field = null;

                    LogDynamicReflection(variableResourceName, createResourceIfMissingValue, addMissingFieldsValue, arrayResult);

                    base.Setup();
                }
            }

            /// <summary>
            /// When a resource was created, only the creation is logged, even if newFields is also
            /// true. When both flags are false, nothing is written.
            /// </summary>
            void LogDynamicReflection(string resource, bool newResource, bool newFields, object fieldsList)
            {
                if (newResource)
                    WriteLog(string.Format("New Dynamic resource {0}, created with fields: {1}", resource, fieldsList.ToString()));
                else //or just new fields
                    if (newFields)
                    WriteLog(string.Format("New Dynamic fields {1} altered resource {0}", resource, fieldsList.ToString()));
            }

            /// <summary>
            /// Builds a script array with one object per virtual input column, in collection order.
            /// Each object has a name and a type, which is the DataType enum name. Scale, precision
            /// and length are added only when they are non-zero, and description only when it is
            /// non-empty. Example: a DT_WSTR column "City" of length 50 becomes {name:"City",
            /// type:"DT_WSTR", length:50}.
            /// </summary>
            Jurassic.Library.ArrayInstance CreateFieldsArray(Jurassic.ScriptEngine scriptEngine)
            {
                Jurassic.Library.ArrayInstance retVal = (Jurassic.Library.ArrayInstance)scriptEngine.Array.Construct(Array.Empty<object>());

                int currentIndex = 0;
                foreach (IDTSVirtualInputColumn100 virtualColumn in GetInput().GetVirtualInput().VirtualInputColumnCollection)
                {
                    Jurassic.Library.ObjectInstance newField = (Jurassic.Library.ObjectInstance)scriptEngine.Object.Construct();
                    newField["name"] = virtualColumn.Name;
                    newField["type"] = virtualColumn.DataType.ToString();

                    if (virtualColumn.Scale != 0)
                        newField["scale"] = virtualColumn.Scale;

                    if (virtualColumn.Precision != 0)
                        newField["precision"] = virtualColumn.Precision;

                    if (virtualColumn.Length != 0)
                        newField["length"] = virtualColumn.Length;

                    if (virtualColumn.Scale != 0)
                        newField["scale"] = virtualColumn.Scale;

                    if (!string.IsNullOrEmpty(virtualColumn.Description))
                        newField["description"] = virtualColumn.Description;

                    ((Jurassic.Library.ObjectInstance)retVal)[currentIndex] = newField;

                    // The index rises by one for each column, so the array is filled from 0 to
                    // count minus one with no gaps.
                    currentIndex++;
                }

                return retVal;
            }

        }

        /// <summary>
        /// Transform whose input maps to external metadata parameters and whose output columns come
        /// from the output's external metadata columns.
        /// </summary>
        internal sealed class DynamicQuery : DynamicTransformComponent
        {
            public const string Clsid = "WelreRio.SqlServer.SSIS.Query";

            public DynamicQuery(MainPipe mainPipe, IDTSConnections100 connections, IDTSVariableDispenser100 vd,
                IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties properties) : base(mainPipe,
                connections, vd, events, log, properties)
            {
            }

        	/// <summary>
        	/// After RemoveThunk and ReinitializeMetadata, each input external column whose name
        	/// matches a dynamic column is linked to it. Then one output column is added for each
        	/// external column of the first output.
        	/// </summary>
        	public override void Setup()
			{
				DynamicComponent.ListColumns cols = GetDynamicColumns();
				if (cols.Count == 0)
					return;

				RemoveThunk();

				// Reinitialize metadata based on managed component metadata (to retain configured parameters)
				ReinitializeMetadata();

				// Apply names
				foreach (IDTSExternalMetadataColumn100 externalCol in GetInput().ExternalMetadataColumnCollection)
				{
					IDTSOutputColumn100 col = cols.Find(externalCol.Name);
					if (col != null)
						UseDynamicColumn(col).ExternalMetadataColumnID = externalCol.ID;
				}

				// Apply metadata
				IDTSOutput100 output = ComponentMetaData.OutputCollection[0];
				foreach (IDTSExternalMetadataColumn100 externalCol in output.ExternalMetadataColumnCollection)
				{
					// Not all columns mapped.
					AddColumn(externalCol.Name);

					// AddColumn created the column as DT_WSTR. It is fetched again by name so that
					// it can be bound to its external column and given that column's exact type.
					IDTSOutputColumn100 col = output.OutputColumnCollection[externalCol.Name];
					col.ExternalMetadataColumnID = externalCol.ID;

					col.SetDataTypeProperties(externalCol.DataType, externalCol.Length, externalCol.Precision, externalCol.Scale, externalCol.CodePage);
				}
			}

			/// <summary>
			/// Unlike the row-sample wrapper, the placeholder is taken from the dynamic list by
			/// name and bound through UseDynamicColumn. Only then is a matching output column
			/// added.
			/// </summary>
			public override bool SetupThunk()
			{
				bool change = false;

				base.SetupThunk();		// Initialize external columns
	
				if (GetInput().InputColumnCollection.Count == 0)
				{
					change = true;
					IDTSOutputColumn100 col = GetDynamicColumns().Get("Column");	// Default parameter name
					UseDynamicColumn(col);
					AddColumn(col.Name);
				}

				return change;
			}

			protected override void Restore()
			{
				DynamicComponent.ListColumns cols = GetDynamicColumns();
				if (cols.Count == 0)
					return;

				IDTSInput100 input = GetInput();

				// Remove all non persisted columns.
				for (int i = input.InputColumnCollection.Count - 1; i >= 0; i--)
				{
					IDTSInputColumn100 col = input.InputColumnCollection[i];
					if (cols.Exists(col.Name))
						RemoveColumn(col.Name);
				}
			}

			/// <summary>
			/// Output columns always go to the first output, as DT_WSTR of DefaultColumnLen
			/// characters. The per-output dynamic list is created when that output has none yet.
			/// </summary>
			public override void AddColumn(string name)
			{
				IDTSOutput100 output = ComponentMetaData.OutputCollection[0];

				DynamicComponent.ListColumns list = (DynamicComponent.ListColumns)DynamicColumns[output.ID];
				if (list == null)
				{
					list = new DynamicComponent.ListColumns();
					DynamicColumns[output.ID] = list;
				}

				IDTSOutputColumn100 col = output.OutputColumnCollection.New();
				col.Name = name;
				col.SetDataTypeProperties(DataType.DT_WSTR, DynamicComponent.Consts.DefaultColumnLen, 0, 0, 0);
				list.Add(col);

				OnColumnAdded(output.Name, col);
			}

			/// <summary>
			/// Removes the named input column, then clears every output column and every output
			/// external metadata column, whatever the name. Setup adds them back from external
			/// metadata.
			/// </summary>
			public override void RemoveColumn(string name)
			{
				IDTSInput100 input = GetInput();

				IDTSInputColumn100 inputCol = input.InputColumnCollection[name];
				input.InputColumnCollection.RemoveObjectByID(inputCol.ID);

				IDTSOutput100 output = ComponentMetaData.OutputCollection[0];

				// Remove all output metadata
				output.OutputColumnCollection.RemoveAll();
				output.ExternalMetadataColumnCollection.RemoveAll();
			}
        }

        partial class DynamicPdwDestination : DynamicDbDestination
        {
            /// <summary>
            /// Only the constructor is declared here; the behaviour comes from
            /// DynamicDbDestination.
            /// </summary>
            public DynamicPdwDestination(MainPipe mainPipe, IDTSConnections100 connections,
                IDTSVariableDispenser100 vd, IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties properties)
                : base(mainPipe, connections, vd, events, log, properties)
            {
            }

        }

        /// <summary>
        /// Pivot transform. The first three dynamic columns are used as row id, pivot key and pivot
        /// value, and the output gets one column per key listed in a package variable.
        /// </summary>
        internal sealed class DynamicPivot : DynamicTransformComponent
        {
            public const string Clsid = "{1D55C0C7-52E2-4F6F-BD01-25F7B4A8813D}";

            public DynamicPivot(MainPipe mainPipe, IDTSConnections100 connections, IDTSVariableDispenser100 vd,
                IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties properties) : base(mainPipe,
                connections, vd, events, log, properties)
            {
            }

            public static class Consts
            {
                public const string PivotKeysVariable = "PivotKeysVariable";
            }

        	/// <summary>
        	/// Requires at least three dynamic columns; columns beyond the third are ignored. The
        	/// Role values 1, 2 and 3 mark row id, key and value. The output gets one row-id
        	/// column, then one column per key, each typed like the data column. Example: keys "Q1,
        	/// Q2" with data column Amount give Q1 and Q2 columns with Amount's type.
        	/// </summary>
        	public override void Setup()
			{
				// Get dynamically created columns
				DynamicComponent.ListColumns cols = GetDynamicColumns();
				if (cols.Count == 0)
					return;

				RemoveThunk();

				if (cols.Count < 3)
					throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidParameter_4P, ComponentMetaData.Name, 
                        Consts.PivotKeysVariable, "input columns", cols.Count));

				// Validate pivot keys
				string pivotKeyVariableName = (string)GetProperty(Consts.PivotKeysVariable);
				// A null variable value becomes an empty string. That gives one empty key, which
				// the check in the loop rejects. "A,,B" fails the same way, while " A , B " gives
				// "A" and "B".
				string[] keys = Convert.ToString(GetVariable(pivotKeyVariableName)).Split(',');

				if (keys.Length == 0)
					throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidParameter_4P, 
                        ComponentMetaData.Name, Consts.PivotKeysVariable, Consts.PivotKeysVariable, "empty"));

				// Row id
				IDTSInputColumn100 rowIdColumn = UseInputColumn(cols[0]);
				rowIdColumn.CustomPropertyCollection["Role"].Value = 1;
				WriteLog(string.Format(Res.DataFlowTaskPlus.LogPivotRowId_1P, rowIdColumn.Name));

				// Col
				IDTSInputColumn100 colColumn = UseInputColumn(cols[1]);
				colColumn.CustomPropertyCollection["Role"].Value = 2;
				WriteLog(string.Format(Res.DataFlowTaskPlus.LogPivotCol_1P, colColumn.Name));

				// Data
				IDTSInputColumn100 dataColumn = UseInputColumn(cols[2]);
				dataColumn.CustomPropertyCollection["Role"].Value = 3;
				WriteLog(string.Format(Res.DataFlowTaskPlus.LogPivotData_1P, dataColumn.Name));

				IDTSOutputColumn100 outColumn = null;

				// Row id
				outColumn = CreateOutputColumn(rowIdColumn);
				outColumn.CustomPropertyCollection["Pivot"].Value = "Pivot_Row";
				IDTSOutput100 output = GetOutput();
				OnColumnAdded(output.Name, outColumn);

				// Col
				foreach (string key in keys)
				{
					string name = key.Trim();
					if (string.IsNullOrEmpty(name))
						throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidParameter_4P, ComponentMetaData.Name, 
                        Consts.PivotKeysVariable, "key", "empty"));

					outColumn = CreateOutputColumn(dataColumn);
					outColumn.Name = name;
					outColumn.CustomPropertyCollection["Pivot"].Value = name;
					OnColumnAdded(output.Name, outColumn);
				}
			}

			/// <summary>
			/// Same placeholder pattern as the other transforms. The placeholder goes through this
			/// class's AddColumn, so it is set up as a key column.
			/// </summary>
			public override bool SetupThunk()
			{
				bool change = false;

				base.SetupThunk();		// Initialize external columns
	
				if (GetInput().InputColumnCollection.Count == 0)
				{
					change = true;
					AddColumn("Column");
				}

				return change;
			}

			/// <summary>
			/// Takes the first three dynamic columns off the input and records their lineage IDs.
			/// It then drops every output column whose InputLineageID matches one of them. The
			/// placeholder's output column holds -1 and is not matched here.
			/// </summary>
			protected override void Restore()
			{
				// Get dynamically created columns.
				DynamicComponent.ListColumns cols = GetDynamicColumns();
				if (cols.Count == 0)
					return;

				IDTSInput100 input = GetInput();
				IDTSOutput100 output = GetOutput();

				Hashtable ids = new Hashtable();

				// Remove all input columns
				for (int i = 0; i < 3; i++)
				{
					IDTSOutputColumn100 col = cols[i];
					IDTSInputColumn100 inCol = input.InputColumnCollection[col.Name];

					// Hashtable used as a set of lineage IDs; the values are unused.
					ids[inCol.LineageID] = null;
					input.InputColumnCollection.RemoveObjectByID(inCol.ID);
				}

				// Remove all created output columns
				for (int i = output.OutputColumnCollection.Count - 1; i >= 0; i--)
				{
					IDTSOutputColumn100 col = output.OutputColumnCollection[i];
					if (ids.Contains(col.CustomPropertyCollection["InputLineageID"].Value))
						output.OutputColumnCollection.RemoveObjectByID(col.ID);
				}
            }

			/// <summary>
			/// Placeholder setup: the named dynamic column becomes an input column with role 2. Its
			/// output column's InputLineageID is set to -1 and its Pivot to "Pivot_Key_Value".
			/// </summary>
			public override void AddColumn(string name)
			{
				IDTSOutputColumn100 metaCol = GetDynamicColumns().Get(name);
				IDTSInputColumn100 inCol = UseInputColumn(metaCol);
				inCol.CustomPropertyCollection["Role"].Value = 2;
				IDTSOutputColumn100 outCol = CreateOutputColumn(inCol);
				outCol.CustomPropertyCollection["InputLineageID"].Value = -1;
				outCol.CustomPropertyCollection["Pivot"].Value = "Pivot_Key_Value";
			}

			/// <summary>
			/// Removes the input column and the output column that share the given name; the
			/// indexers fail if either is absent.
			/// </summary>
			public override void RemoveColumn(string name)
			{
				IDTSInput100 input = GetInput();
				IDTSInputColumn100 column = input.InputColumnCollection[name];
				input.InputColumnCollection.RemoveObjectByID(column.ID);

				IDTSOutput100 output = GetOutput();
				IDTSOutputColumn100 metadataColumn = output.OutputColumnCollection[name];
				output.OutputColumnCollection.RemoveObjectByID(metadataColumn.ID);
			}

			/// <summary>
			/// Binds the dynamic column to an input column and adds an empty "Role" custom
			/// property, which the callers then set.
			/// </summary>
			IDTSInputColumn100 UseInputColumn(IDTSOutputColumn100 metaCol)
			{
				IDTSInputColumn100 inputCol = UseDynamicColumn(metaCol);
				inputCol.CustomPropertyCollection.New().Name = "Role";
				return inputCol;
			}

			/// <summary>
			/// Copies the input column's name and type onto a new output column. It stores the
			/// input's lineage ID in InputLineageID so Restore can find the column later, and adds
			/// an empty "Pivot" property for the caller to set. The column is also recorded in
			/// DynamicColumns for the output.
			/// </summary>
			IDTSOutputColumn100 CreateOutputColumn(IDTSInputColumn100 inCol)
			{
				IDTSOutputColumn100 outCol = null;
				IDTSOutput100 output = GetOutput();

				outCol = output.OutputColumnCollection.New();
				outCol.Name = inCol.Name;
				outCol.SetDataTypeProperties(inCol.DataType, inCol.Length, inCol.Precision, inCol.Scale, inCol.CodePage);

				IDTSCustomProperty100 prop = outCol.CustomPropertyCollection.New();
				prop.Name = "InputLineageID";
				prop.Value = inCol.LineageID;

				outCol.CustomPropertyCollection.New().Name = "Pivot";

				DynamicComponent.ListColumns list = (DynamicComponent.ListColumns)DynamicColumns[output.ID];
				if (list == null)
				{
					list = new DynamicComponent.ListColumns();
					DynamicColumns[output.ID] = list;
				}
				list.Add(outCol);

				return outCol;
			}
        }
        #endregion
    }
}
