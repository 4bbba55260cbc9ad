/*
 * Prepares the dynamic components of a data flow. CreateComponents picks out sources (no inputs)
 * and destinations (no outputs, or inputs with no attached output), gets the paths between them
 * from GetPaths and, for each path, wraps every dynamic component once with
 * DynamicComponent.Create and runs SetupThunk or Setup on it. One table of dynamic columns is
 * passed from wrapper to wrapper and then applied to every component on the path. Setup keeps the
 * wrappers so that Dispose can release them in reverse order.
 */
using System;
using System.Collections;
using System.Reflection;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    partial class DataFlowTaskPlus
    {
        internal sealed partial class DynamicSetup : IDisposable
        {
            /// <summary>
            /// Holds the wrappers from the latest Setup call. Dispose releases them and then
            /// empties the list.
            /// </summary>
            private ArrayList disposables = new ArrayList();
            /// <summary>
            /// The task whose DynamicComponents, pipeline metadata and component host the setup
            /// reads.
            /// </summary>
            private DataFlowTaskPlus owner;
            private IDTSConnections100 connections;
            private IDTSVariableDispenser100 variableDispenser;
            private IDTSComponentEvents100 componentEvents;
            private IDTSLogging100 logging;

            // for 'Execute SQL Task Source'
            private MethodInfo columnAddedMethod;

            // for 'Script Component', 'Execute SQL Task Source'
            private System.Collections.Generic.Dictionary<int, int> inputToComponentIds;

            public DynamicSetup(DataFlowTaskPlus dataflowTask, 
                IDTSConnections100 connections, 
                IDTSVariableDispenser100 varDispenser,
                IDTSComponentEvents100 events, 
                IDTSLogging100 logging)
            {
                owner = dataflowTask;
                this.connections = connections;
                variableDispenser = varDispenser;
                componentEvents = events;
                this.logging = logging;

                InitializeMappings();
            }

            public void Setup()
            {
                // The wrappers returned here replace the list that Dispose releases.
                disposables = CreateComponents(false);
            }

            public void SetupThunks()
            {
                // Wrappers built here are not stored, so Dispose does not reach them.
                CreateComponents(true);
            }

            public void Dispose()
            {
                // call in reverse order
                for (int i = disposables.Count - 1; i >= 0; i--)
                {
                    ((IDisposable)disposables[i]).Dispose();
                }

                // Clearing the list makes a second Dispose call do nothing.
                disposables.Clear();
            }

            private void LogMessage(string message)
            {
                // Without a logging object the message is dropped. Otherwise it is logged as
                // information, with the current time as both start and end.
                if (logging != null)
                {
                    byte[] dataCode = null;
                    logging.Log(ResultsHelper.OnInformation, null, null, null, null, null, message, DateTime.Now, DateTime.Now, 0, ref dataCode);
                }
            }

            // Private

            private ArrayList CreateComponents(bool includeThunks)
            {
                ArrayList dynamicComponents = new ArrayList();

                DynamicComponentProperties[] componentProperties = (DynamicComponentProperties[]) owner.DynamicComponents;
                // With no dynamic components, or with no source or no destination among them, the
                // result is an empty list and no wrapper is created.
                if (componentProperties.Length == 0)
                {
                    return dynamicComponents;
                }

                // locate sources and destinations
                ArrayList sources = GetEndpointComponents(true);
                ArrayList destinations = GetEndpointComponents(false);

                // exit if we have no sources or destinations
                if (sources.Count == 0 || destinations.Count == 0)
                {
                    return dynamicComponents;
                }

                // Shared by all paths: each wrapper receives it as DynamicColumns, and the table
                // it holds afterwards is carried on to the next wrapper and path.
                Hashtable hashSourceColumns = new Hashtable();

                // initialize
                Hashtable hashOutputIds = Initialize();

                // find all paths
                ArrayList paths = GetPaths(hashOutputIds, sources, destinations);

                // iterate paths
                for (int i = 0, n = paths.Count; i < n; i++)
                {
                    // get path
                    Path[] path = (Path[]) paths[i];

                    // get components
                    // there should be no duplicate component ids - at least 1 source and 1 destination will always remain
                    Hashtable hashComponents = GetComponents(componentProperties, path);

                    // process components
                    foreach (DictionaryEntry entry in hashComponents)
                    {
                        int componentId = (int) entry.Key;
                        DynamicComponentProperties componentProperty = (DynamicComponentProperties) entry.Value;

                        // mark as no longer dynamic
                        if (componentProperty == null)
                        {
                            // No wrapper is made for these components; they simply receive the
                            // column table gathered so far.
                            SetDynamicComponentColumns(componentId, path, hashSourceColumns);
                            continue;
                        }

                        // check if object has already been created
                        if (HasDynamicComponent(dynamicComponents, componentId))
                        {
                            // A component that lies on several paths is wrapped only once, so its
                            // setup method also runs only once.
                            continue;
                        }

                        // need to create a dynamic component
                        DynamicComponent dynamicComponent = DynamicComponent.Create(owner, 
                            connections, variableDispenser, componentEvents, logging, componentProperty);

                        // adjust metadata to be dynamic
                        dynamicComponent.ColumnAdded +=
                            delegate(object sender, DynamicComponent.ColumnAddedEventArgs e)
                        {
                            // Calls the column-added method on the task's component host through
                            // reflection, passing the component, the input flag and the column.
                            // Nothing happens if the method or the host is null.
                            if (columnAddedMethod != null && owner.componentHost != null)
                            {
                                columnAddedMethod.Invoke(owner.componentHost,
                                    new object[] { e.Component, e.IsInput, e.Column });
                            }
                        };

                        dynamicComponent.SourceInfo +=
                            delegate(object sender, DynamicComponent.SourceInfoEventArgs e)
                        {
                            int id;
                            // Maps the event's input ID to a component ID and reports that
                            // component's class identifier. An unknown input ID leaves SourceClsid
                            // unset.
                            if (inputToComponentIds.TryGetValue(e.InputId, out id))
                            {
                                IDTSComponentMetaData100 componentSource = owner.ComponentMetaDataCollection.GetObjectByID(id);
                                e.SourceClsid = Utils.GetComponentClsid(componentSource);
                            }
                        };

                        // link up dynamic columns
                        dynamicComponent.DynamicColumns = hashSourceColumns;

                        // set up metadata to account for arbitrary columns
                        try
                        {
                            // The result of SetupThunk is ignored here.
                            if (includeThunks)
                                dynamicComponent.SetupThunk();
                            else
                                dynamicComponent.Setup();
                        }
                        catch (ApplicationException e)
                        {
                            // Only an ApplicationException is rewrapped with the component's name
                            // added. Other exceptions pass through unchanged.
                            throw new Exception(
                                String.Format(Res.DataFlowTaskPlus.Error_ComponentInit_2P, e.Message, dynamicComponent.ComponentMetaData.Name), e);
                        }

                        // save active dynamic columns
                        hashSourceColumns = dynamicComponent.DynamicColumns;

                        // add to our list - this is going to be disposed at some point
                        dynamicComponents.Add(dynamicComponent);
                    }

                    // unset dynamic columns
                    foreach (DictionaryEntry entry in hashComponents)
                    {
                        int componentId = (int) entry.Key;
                        // Once the whole path is processed, every component on it, wrapped or not,
                        // receives the final column table.
                        SetDynamicComponentColumns(componentId, path, hashSourceColumns);
                    }
                }

                return dynamicComponents;
            }

            /// <summary>
            /// Returns the properties of dynamic components that are endpoints. With source true,
            /// these are components with no inputs. Otherwise they are components with no outputs,
            /// or with inputs but no attached output.
            /// </summary>
            private ArrayList GetEndpointComponents(bool source)
            {
                ArrayList sources = new ArrayList();

                // locate correct component types
                IDTSComponentMetaDataCollection100 componentMetaDataCollection = ((IDTSPipeline100)owner).ComponentMetaDataCollection;

                // locate component and check input/output
                foreach (DynamicComponentProperties componentProperty in (DynamicComponentProperties[]) owner.DynamicComponents)
                {
                    // locate pipeline wrapper component
                    IDTSComponentMetaData100 componentMetaData = (IDTSComponentMetaData100)Utils.GetObjectByID(
                        componentMetaDataCollection, (int)componentProperty[DynamicComponent.CommonProperties.ComponentId]);
                    // Properties whose component ID is not found in the pipeline are skipped.
                    if (componentMetaData == null)
                        continue;

                    if (source)
                    {
                        // no input
                        if (componentMetaData.InputCollection.Count == 0)
                        {
                            sources.Add(componentProperty);
                        }
                    }
                    else
                    {
                        // no output
                        if (componentMetaData.OutputCollection.Count == 0)
                        {
                            sources.Add(componentProperty);
                        }
                        // all outputs have no paths
                        else if (componentMetaData.InputCollection.Count > 0)
                        {
                            bool noAttachedPaths = true;
                            foreach (IDTSOutput100 output in componentMetaData.OutputCollection)
                            {
                                if ( output.IsAttached )
                                {
                                    noAttachedPaths = false;
                                    break;
                                }
                            }

                            if (noAttachedPaths)
                            {
                                sources.Add(componentProperty);
                            }
                        }
                    }
                }

                return sources;
            }
        }
    }
}
