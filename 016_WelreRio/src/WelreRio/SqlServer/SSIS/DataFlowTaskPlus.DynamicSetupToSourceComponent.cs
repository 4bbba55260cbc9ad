/*
 * Works out how the paths of a data flow link each source-side component to each destination-side
 * component, lays those routes out in levels, and rebuilds the columns of two sort transforms from
 * a variable that lists sort columns. GetComponentsWithPath groups the pipeline's paths by start
 * component. The pair-level BuildPath walks that table depth-first through PathFinder. The
 * list-level BuildPath ranks components with GetMaxPaths, then passes every hop of every route
 * through GetPosition so that each component lands in a single level, and it resets fzp on each
 * call. DynamicSort and DynamicSortPlus call RemoveThunk in Setup, read the sort variable and add
 * columns with sort key positions; their SetupThunk adds one column to an input that has none.
 */
using System;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Reflection;
using System.Linq;
using System.Windows.Forms;

using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer;
using Microsoft.SqlServer.Graph;
using Microsoft.SqlServer.Design;
using System.Net;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS
{
    public partial class DataFlowTaskPlus : IDataFlowTaskPlus
    {
        #region Dynamic Code

        internal sealed partial class DynamicSetup : IDisposable
        {
            /// <summary>
            /// Maps each non-null Path's ComponentID to the properties entry whose value under
            /// af.S.A.bme(1616491948) equals that ID; when no entry matches, Array.Find yields null
            /// and null is stored, and repeated component IDs just overwrite the same key.
            /// </summary>
            private Hashtable GetComponents(DynamicComponentProperties[] components, Path[] paths)
            {
                Hashtable components2 = new Hashtable();
                foreach (Path p in paths)
                    if (p != null)
                    {
                        DynamicComponentProperties c = Array.Find(components, delegate(DynamicComponentProperties i)
                        {
                            return (int)i[af.S.A.bme(1616491948)] == p.ComponentID;
                        }
                        );
                        components2[p.ComponentID] = c;
                    }
                return components2;
            }

            /// <summary>
            /// Builds an adjacency table from fzi's path collection: the key is the start component
            /// ID and the value is an ArrayList of every path leaving that component, created on
            /// that component's first path.
            /// </summary>
            private Hashtable GetComponentsWithPath()
            {
                Hashtable result = new Hashtable();
                foreach (IDTSPath100 path in ((IDTSObjectModel100)fzi).PathCollection)
                {
                    int componentID = path.StartPoint.Component.ID;
                    if (!result.Contains(componentID))
                        result[componentID] = new ArrayList();
                    ((ArrayList)result[componentID]).Add(path);
                }
                return result;
            }

            /// <summary>
            /// Takes the adjacency table in the shape GetComponentsWithPath produces and returns a
            /// list of levels, each a Path[] of records for the components placed at that depth.
            /// </summary>
            private ArrayList BuildPath(
                Hashtable components,
                ArrayList outputComponents,
                ArrayList inputComponents
            )
            {
                ArrayList result = new ArrayList();

                // fzp is filled by GetPosition only for the last hop of each route, so it holds
                // this call's routes only.
                fzp = new Dictionary<int, int>();

                // Components are ranked by their longest route, so routes from the deepest
                // components lay down the levels first and shorter routes then join levels that
                // already exist.
                IComparer comparer = new CompareComponents(GetMaxPaths(components, outputComponents, inputComponents));

                // ArrayList.Sort is not stable, so components with equal longest routes can come
                // out in any relative order.
                outputComponents.Sort(comparer);
                inputComponents.Sort(comparer);

                // Each output/input pair is routed on its own; a component shared by several
                // routes stays at the level where it was first placed, because GetPosition looks
                // it up first.
                foreach (DynamicComponentProperties outputComponent in outputComponents)
                    foreach (DynamicComponentProperties inputComponent in inputComponents)
                    {
                        ArrayList paths = BuildPath(components, outputComponent, inputComponent);
                        for (int i = paths.Count, j = 0; j < i; j++)
                        {

                            int k = 0;
                            IDTSPath100[] arrayPaths = (IDTSPath100[])paths[j];
                            // k carries the level forward along one route; a null placeholder from
                            // alignment still takes a level, so later hops line up with the
                            // longest route.
                            for (int l = arrayPaths.Length, m = 0; m < l; m++)
                            {
                                k = GetPosition(result, k, arrayPaths[m], true);
                                // The last hop also places its end component one level further on
                                // as a terminal record; the last element is never a placeholder,
                                // because alignment inserts only before existing elements.
                                if (m == l - 1)
                                    GetPosition(result, k, arrayPaths[m], false);
                            }
                        }
                    }

                int count = result.Count;

                // Converts each level's ArrayList into a typed Path[], keeping null placeholders.
                for (int i = 0; i < count; i++)
                    result[i] = ((ArrayList)result[i]).ToArray(typeof(Path));

                return result;
            }

            /// <summary>
            /// Returns every route found from outputComponent to inputComponent, each as an
            /// IDTSPath100[] in upstream-to-downstream order, padded with nulls so that it lines up
            /// with the longest route; when there is no route the list is empty.
            /// </summary>
            private ArrayList BuildPath(
                Hashtable components,
                DynamicComponentProperties outputComponent,
                DynamicComponentProperties inputComponent
            )
            {
                ArrayList result = new ArrayList();

                int outputID = (int)outputComponent[af.S.A.bme(1616491948)];
                int inputID = (int)inputComponent[af.S.A.bme(1616491948)];

                // nodes is shared across every PathFinder call in this loop and acts as a set
                // (values are null) of path IDs already used as final hops and of component IDs
                // marked as done, so each successful call ends in a different final path.
                Hashtable nodes = new Hashtable();
                Stack nodeStack = new Stack();
                ArrayList maxPaths = null;

                // A successful call leaves nodeStack holding one route, with the hop nearest the
                // input on top.
                while (PathFinder(components, nodes, nodeStack, (ArrayList)components[outputID], inputID))
                {
                    // Stack.ToArray returns top-first, so the reverse puts the output component's
                    // hop first.
                    ArrayList paths = new ArrayList(nodeStack.ToArray());
                    paths.Reverse();

                    // Stops if a route repeats the previous one, as compared by path IDs in
                    // Equals.
                    if (result.Count > 0 && Equals(paths, (ArrayList)result[result.Count - 1]))
                        break;

                    result.Add(paths);
                    nodeStack.Clear();

                    // Keeps the first of the longest routes as the reference for alignment.
                    if (maxPaths == null || maxPaths.Count < paths.Count)
                        maxPaths = paths;
                }

                int t = result.Count;
                for (int k = 0; k < t; k++)
                {
                    ArrayList paths = (ArrayList)result[k];

                    // Alignment example: longest [A->B, B->C, C->D] and shorter [A->C, C->D]; at
                    // j=1 B differs from C, so null is inserted, giving [A->C, null, C->D]; at j=2
                    // both start at C and nothing changes.
                    if (paths.Count != maxPaths.Count)
                        for (int j = 0; j < maxPaths.Count && j < paths.Count; j++)
                        {
                            IDTSPath100 p2 = (IDTSPath100)maxPaths[j];
                            IDTSPath100 p1 = (IDTSPath100)paths[j];

                            // paths.Count grows with each insertion, and the loop bound reads it
                            // again each time, so later elements are still compared after being
                            // shifted.
                            if (p2.StartPoint.Component.ID != p1.StartPoint.Component.ID)
                                paths.Insert(j, null);
                        }
                }

                // Turns each route into an IDTSPath100[] for callers that index it by position.
                for (int k = 0; k < t; k++)
                {
                    ArrayList arr = (ArrayList)result[k];
                    result[k] = arr.ToArray(typeof(IDTSPath100));
                }

                return result;
            }

            /// <summary>
            /// Depth-first search from the paths in pathNodes towards inputID; returns true with
            /// the route's hops pushed onto nodeStack, or false with every hop it pushed popped
            /// again.
            /// </summary>
            private bool PathFinder(
                Hashtable components,
                Hashtable nodes,
                Stack nodeStack,
                ArrayList pathNodes,
                int inputID
            )
            {
                bool Result = false;
                // Each hop is pushed before it is tested and popped again when it does not lead to
                // inputID, so the stack only ever holds the current branch.
                foreach (IDTSPath100 p in pathNodes)
                {
                    nodeStack.Push(p);

                    int componentID = p.EndPoint.Component.ID;

                    // A path ending at the target counts only once; a path already in nodes is
                    // skipped so that the next call returns a different route.
                    if (componentID == inputID)
                        if (!nodes.Contains(p.ID))
                        {
                            Result = true;
                            nodes[p.ID] = null;

                            break;
                        }
                        else
                            nodeStack.Pop();
                    else
                    {
                        // Recurses only into components that have outgoing paths and are not
                        // marked in nodes; count is the size of nodes before the recursion, for
                        // the check below.
                        int count = nodes.Count;
                        if (components.Contains(componentID) &&
                            !nodes.Contains(componentID) &&
                            PathFinder(components, nodes, nodeStack, (ArrayList)components[componentID], inputID)
                        )
                        {
                            // The component is marked as done only when this branch list has more
                            // than one path and the recursion added nothing to nodes.
                            if (pathNodes.Count > 1 && count == nodes.Count)
                                nodes[componentID] = null;

                            Result = true;
                            break;
                        }
                        else
                            nodeStack.Pop();
                    }
                }

                return Result;
            }

            /// <summary>
            /// Does nothing when fzi.Component is null; otherwise it reads the first
            /// DataFlowColumnAddedAttribute on the component's type, inherited ones included, and
            /// keeps the method it names in fzo.
            /// </summary>
            private void ReflectDataFlowColumnAdded()
            {
                if (fzi.Component == null)
                    return;

                Type type = fzi.Component.GetType();
                object[] objs;
                objs = type.GetCustomAttributes(typeof(WelreRio.SqlServer.SSIS.Attributes.DataFlowColumnAddedAttribute), true);
                if (objs != null && objs.Length > 0)
                {
                    WelreRio.SqlServer.SSIS.Attributes.DataFlowColumnAddedAttribute df = (WelreRio.SqlServer.SSIS.Attributes.DataFlowColumnAddedAttribute)objs[0];
                    // The method must take (IDTSComponentMetaData100, bool, string); GetMethod
                    // returns null when the type has no such method, and fzo then holds null.
                    fzo = type.GetMethod(df.Method, new Type[] { typeof(IDTSComponentMetaData100), typeof(bool), typeof(string) });
                }
            }

            /// <summary>
            /// Despite its name, outputID is a component ID: it is used to look up component
            /// metadata, and the loop works through that component's outputs.
            /// </summary>
            private void RefreshSynchronousInputs(Hashtable dynamicColumns, int outputID)
            {
                IDTSComponentMetaData100 metaData = (IDTSComponentMetaData100)Utils.GetObjectByID(((IDTSPipeline100)fzi).ComponentMetaDataCollection, outputID);
                foreach (IDTSOutput100 subOutput in metaData.OutputCollection)
                {
                    // Only attached outputs are updated; a synchronous output takes its column
                    // list from the input it is bound to.
                    if (subOutput.IsAttached)
                        if (subOutput.SynchronousInputID > 0)
                        {
                            DynamicComponent.ListColumns dynColumns = (DynamicComponent.ListColumns)dynamicColumns[subOutput.SynchronousInputID];
                            if (dynamicColumns.Contains(subOutput.ID))
                            {
                                // Copies the input's list before adding to it, so the input's own
                                // list is not changed; when the output has no entry yet, it shares
                                // the input's list object instead.
                                dynColumns = new DynamicComponent.ListColumns(dynColumns);

                                // Keeps only those of the output's existing columns whose
                                // DynamicComponent, stored in the custom property named by
                                // af.S.A.bme(1616397823), is this component, so columns that this
                                // component added survive the refresh.
                                foreach (IDTSOutputColumn100 col in (DynamicComponent.ListColumns)dynamicColumns[subOutput.ID])
                                {
                                    DynamicComponent component = (DynamicComponent)((IDTSCustomProperty100)col.CustomPropertyCollection[af.S.A.bme(1616397823)]).Value;
                                    if (component.ComponentMetaData.ID == outputID)
                                        dynColumns.Add(col);
                                }
                            }
                            // An asynchronous output keeps any list it already has and otherwise
                            // gets an empty one.
                            dynamicColumns[subOutput.ID] = dynColumns;
                        }
                        else
                            if (!dynamicColumns.Contains(subOutput.ID))
                                dynamicColumns[subOutput.ID] = new DynamicComponent.ListColumns();
                }
            }

            /// <summary>
            /// Two routes are equal when they have the same length and the same path ID at every
            /// position.
            /// </summary>
            private bool Equals(ArrayList paths1, ArrayList paths2)
            {
                bool equals = paths1.Count == paths2.Count;
                if (!equals)
                    return equals;

                for (int c = paths1.Count, i = 0; i < c; i++)
                {
                    IDTSPath100 p1 = (IDTSPath100)paths1[i];
                    IDTSPath100 p2 = (IDTSPath100)paths2[i];

                    if (p1.ID != p2.ID)
                    {
                        equals = false;
                        break;
                    }
                }

                return equals;
            }

            /// <summary>
            /// Refreshes the synchronous outputs of component id first, so that the lists copied
            /// below are current.
            /// </summary>
            private void SetSameID(int id, Path[] paths, Hashtable dynamicColumns)
            {
                int componentID = id;

                RefreshSynchronousInputs(dynamicColumns, componentID);

                // For each start record of the component, the downstream input (EndID) gets the
                // same list object as the upstream output (StartID), so columns flow along the
                // path.
                foreach (Path p2 in Array.FindAll(paths, delegate(Path p)
                {
                    return p != null && p.ComponentID == componentID;
                }
                ))
                    dynamicColumns[p2.EndID] = dynamicColumns[p2.StartID];
            }

            /// <summary>
            /// True when any DynamicComponent in output has metadata ID id; every element is cast
            /// to DynamicComponent.
            /// </summary>
            private bool Contains(ArrayList output, int id)
            {
                bool contains = false;

                foreach (object output2 in output)
                    if (((DynamicComponent)output2).ComponentMetaData.ID == id)
                    {
                        contains = true;
                        break;
                    }

                return contains;
            }

            /// <summary>
            /// Records for every component the length of its longest route, counting null
            /// placeholders, as both source and destination; for example, output O reaching I1 in 3
            /// hops and I2 in 1 gives O=3, I1=3, I2=1.
            /// </summary>
            private Hashtable GetMaxPaths(
                Hashtable components,
                ArrayList outputComponents,
                ArrayList inputComponents
            )
            {
                Hashtable paths = new Hashtable();
                foreach (DynamicComponentProperties outputComponent in outputComponents)
                    foreach (DynamicComponentProperties inputComponent in inputComponents)
                    {
                        ArrayList p = BuildPath(components, outputComponent, inputComponent);
                        int outputID = (int)outputComponent[af.S.A.bme(1616491948)];
                        int inputID = (int)inputComponent[af.S.A.bme(1616491948)];

                        for (int c = p.Count, i = 0; i < c; i++)
                        {
                            IDTSPath100[] path = (IDTSPath100[])p[i];
                            // Convert.ToInt32(null) is 0, so a component with no entry yet loses
                            // to any route.
                            if (path.Length > Convert.ToInt32(paths[outputID]))
                                paths[outputID] = path.Length;
                            if (path.Length > Convert.ToInt32(paths[inputID]))
                                paths[inputID] = path.Length;
                        }
                    }
                return paths;
            }

            /// <summary>
            /// Returns the first level holding a record for component id, or -1 when there is none
            /// or when id is -1.
            /// </summary>
            private int GetFindPosition(ArrayList position, int id)
            {
                // -1 stands for a null placeholder, which is never looked up.
                if (id == -1)
                    return -1;

                for (int c = position.Count, i = 0; i < c; i++)
                    foreach (object o in (ArrayList)position[i])
                        if (o != null && ((Path)o).ComponentID == id)
                            return i;

                return -1;
            }

            /// <summary>
            /// Places one hop into its level and returns the next level; the invariant c &lt;=
            /// position.Count holds, so a single Add is enough to create level c.
            /// </summary>
            private int GetPosition(
                ArrayList position,
                int c,
                IDTSPath100 path,
                bool startPath
            )
            {
                int componentID = -1;

                if (startPath)
                {
                    if (path != null)
                        componentID = path.StartPoint.Component.ID;
                }
                else
                    componentID = path.EndPoint.Component.ID;

                // A component that is already placed overrides c, so it keeps its first level and
                // the route continues from there.
                int tmpPosition = GetFindPosition(position, componentID);

                if (tmpPosition != -1)
                    c = tmpPosition;

                // Trace for the route [A->B, B->C] on empty levels: A goes to level 0 and returns
                // 1, B to level 1 and returns 2, then the terminal C goes to level 2.
                if (position.Count <= c)
                    position.Add(new ArrayList());

                ArrayList p = (ArrayList)position[c];
                Path newPath = null;

                // A placeholder adds a null to the level, so it still takes a slot.
                if (path != null)
                {
                    newPath = new Path();

                    if (startPath)
                    {
                        // A start record holds the upstream component, its output ID as StartID
                        // and the downstream input ID as EndID.
                        newPath.ComponentID = path.StartPoint.Component.ID;
                        newPath.StartID = path.StartPoint.ID;
                        newPath.EndID = path.EndPoint.ID;
                    }
                    else
                    {
                        // A terminal record holds the end component and its input ID; EndID stays
                        // -1.
                        newPath.ComponentID = path.EndPoint.Component.ID;
                        newPath.StartID = path.EndPoint.ID;

                        // Maps the terminal input ID to the component that feeds the last hop.
                        fzp[path.EndPoint.ID] = path.StartPoint.Component.ID;
                    }
                }

                p.Add(newPath);

                return c + 1;
            }

            /// <summary>
            /// Orders component properties by descending longest route length and returns 0 on
            /// ties; every component compared must have an entry in maxPath.
            /// </summary>
            private sealed class CompareComponents : IComparer
            {
                private Hashtable maxPath;

                public CompareComponents(Hashtable maxPath)
                {
                    this.maxPath = maxPath;
                }

                public int Compare(object x, object y)
                {
                    int result = 0;
                    int i = (int)((DynamicComponentProperties)x)[af.S.A.bme(1616491948)];
                    int n1 = (int)maxPath[i];
                    int j = (int)((DynamicComponentProperties)y)[af.S.A.bme(1616491948)];
                    int n2 = (int)maxPath[j];
                    if (n1 > n2)
                        result = -1;
                    else if (n1 < n2)
                        result = 1;

                    return result;
                }
            }

            /// <summary>
            /// One placed hop; -1 in any field means the field is unset.
            /// </summary>
            private sealed class Path
            {
                public int ComponentID = -1;

                public int StartID = -1;

                public int EndID = -1;
            }
        }

        /// <summary>
        /// Sort transform whose columns are rebuilt from the dynamic columns, with sort keys taken
        /// from a comma-separated variable.
        /// </summary>
        internal sealed class DynamicSort : DynamicTransformComponent
        {
            public const string Clsid = "{7B0346D5-E62D-4F79-AB19-688D05FA0444}";
            public DynamicSort(MainPipe dataFlowTask, IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 componentEvents, IDTSLogging100 log, DynamicComponentProperties properties)
                : base(dataFlowTask, connections, variableDispenser, componentEvents, log, properties)
            {
            }

            /// <summary>
            /// Does nothing when there are no dynamic columns; otherwise it calls RemoveThunk, then
            /// adds every dynamic column and numbers the listed ones as sort keys.
            /// </summary>
            public override void Setup()
            {
                DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns();
                if (dynamicColumns.Count == 0)
                    return;

                RemoveThunk();

                string sortColsVariable = (string)GetProperty(af.S.A.bme(1616410339));

                // The value of the variable named by the property is split on commas;
                // Convert.ToString of null gives an empty string, which matches no column.
                string[] sortVars = Convert.ToString(GetVariable(sortColsVariable)).Split(new char[] { ',' });
                if (sortVars.Length == 0)
                    throw new ApplicationException(
                        string.Format(
                            Res.DataFlowTaskPlus.InvalidParameter_4P,
                            this.ComponentMetaData.Name,
                            af.S.A.bme(1616410339),
                            af.S.A.bme(1616409624),
                            af.S.A.bme(1616409606)
                        )
                    );

                IDTSInput100 input = GetInput();
                IDTSOutput100 output = GetOutput();

                // Sort keys follow the order of the dynamic columns, not the order in the
                // variable: with the variable "B,A" and columns [A, B], A gets 1 and B gets 2.
                int sortKeyPosition = 1;

                foreach (IDTSOutputColumn100 column in dynamicColumns)
                {
                    AddColumn(column.Name);

                    IDTSOutputColumn100 outColumn = output.OutputColumnCollection[column.Name];

                    // Each entry is trimmed and compared without regard to case.
                    int index = Array.FindIndex(sortVars, delegate(string value)
                    {
                        return value.Trim().Equals(outColumn.Name, StringComparison.OrdinalIgnoreCase);
                    }
                    );

                    // The same position is written to the input column's custom property and to
                    // the output column's SortKeyPosition.
                    if (index != -1)
                    {
                        ((IDTSCustomProperty100)input.InputColumnCollection[outColumn.Name].CustomPropertyCollection[af.S.A.bme(1616410329)]).Value = sortKeyPosition;
                        outColumn.SortKeyPosition = sortKeyPosition;

                        WriteLog(string.Format(Res.DataFlowTaskPlus.LogDynamicSortCol_1P, outColumn.Name));

                        ++sortKeyPosition;
                    }
                }
            }

            /// <summary>
            /// When the input has no columns, adds the dynamic column named by
            /// af.S.A.bme(1616399296) and makes it sort key 1, so the sort has a key; returns true
            /// only in that case.
            /// </summary>
            public override bool SetupThunk()
            {
                bool thunkAdd = false;

                base.SetupThunk();

                IDTSInput100 input = GetInput();

                if (input.InputColumnCollection.Count == 0)
                {
                    thunkAdd = true;

                    string colName = af.S.A.bme(1616399296);

                    AddColumn(colName);

                    ((IDTSCustomProperty100)input.InputColumnCollection[colName].CustomPropertyCollection[af.S.A.bme(1616410329)]).Value = 1;

                    GetOutput().OutputColumnCollection[colName].SortKeyPosition = 1;
                }

                return thunkAdd;
            }

            /// <summary>
            /// Does nothing when there are no dynamic columns; otherwise it clears all input and
            /// output columns.
            /// </summary>
            protected override void Restore()
            {
                if (GetDynamicColumns().Count == 0)
                    return;

                GetInput().InputColumnCollection.RemoveAll();
                GetOutput().OutputColumnCollection.RemoveAll();
            }

            /// <summary>
            /// Adds the named dynamic column as an input column, with two custom properties set to
            /// 0, and as a matching output column.
            /// </summary>
            public override void AddColumn(string name)
            {
                IDTSOutputColumn100 dynamicColumn = GetDynamicColumns().Get(name);
                IDTSInputColumn100 inputColumn = UseDynamicColumn(dynamicColumn);

                IDTSCustomProperty100 inputProperty1 = inputColumn.CustomPropertyCollection.New();
                inputProperty1.Name = af.S.A.bme(1616410288);
                inputProperty1.Value = 0;

                IDTSCustomProperty100 inputProperty2 = inputColumn.CustomPropertyCollection.New();
                inputProperty2.Name = af.S.A.bme(1616410329);
                inputProperty2.Value = 0;

                IDTSOutput100 output = GetOutput();

                IDTSOutputColumn100 outColumn = output.OutputColumnCollection.New();
                outColumn.Name = name;
                SetColumnType(name, dynamicColumn.DataType, dynamicColumn.Length, dynamicColumn.Precision, dynamicColumn.Scale, dynamicColumn.CodePage);

                // The output column stores the ID of the dynamic column it came from.
                IDTSCustomProperty100 outputProperty = outColumn.CustomPropertyCollection.New();
                outputProperty.Name = af.S.A.bme(1616410287);
                outputProperty.Value = dynamicColumn.ID;

                // Registers the output column under the output's ID, creating that list on first
                // use, so downstream components can see it.
                DynamicComponent.ListColumns dynamicColumns = (DynamicComponent.ListColumns)DynamicColumns[output.ID];
                if (dynamicColumns == null)
                {
                    dynamicColumns = new DynamicComponent.ListColumns();
                    DynamicColumns[output.ID] = dynamicColumns;
                }

                dynamicColumns.Add(outColumn);

                OnColumnAdded(output.Name, outColumn);
            }

            /// <summary>
            /// Removes the input column and the output column that have this name.
            /// </summary>
            public override void RemoveColumn(string name)
            {
                IDTSInput100 input = GetInput();
                IDTSInputColumn100 inputColumn = input.InputColumnCollection[name];
                input.InputColumnCollection.RemoveObjectByID(inputColumn.ID);

                IDTSOutput100 output = GetOutput();
                IDTSOutputColumn100 outColumn = output.OutputColumnCollection[name];
                output.OutputColumnCollection.RemoveObjectByID(outColumn.ID);
            }

            internal static class Consts
            {
                public const string SortColsVariable = "SortColumnsVariable";
            }
        }

        /// <summary>
        /// Sort transform with several inputs whose sort variable may give each entry a direction
        /// and whose key order follows the variable.
        /// </summary>
        internal sealed class DynamicSortPlus : DynamicTransformComponent
        {
            public DynamicSortPlus(MainPipe dataFlowTask, IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 componentEvents, IDTSLogging100 log, DynamicComponentProperties properties)
                : base(dataFlowTask, connections, variableDispenser, componentEvents, log, properties)
            {
            }

            internal static class Consts
            {
                public const string SortColsVariable = "SortColumnsVariable";
            }

            public const string Clsid = "WelreRio.SqlServer.SSIS.SortPlus";

            /// <summary>
            /// Does nothing when there are no dynamic columns; otherwise it calls RemoveThunk,
            /// reads and logs the sort variable and sets up each attached, non-dangling input.
            /// </summary>
            public override void Setup()
            {
                if (GetDynamicColumns().Count == 0)
                    return;

                RemoveThunk();

                string sortCols = (string)GetProperty(af.S.A.bme(1616410339));

                string sortStr = Convert.ToString(GetVariable(sortCols));
                WriteLog(string.Format(Res.DataFlowTaskPlus.LogGetVariable_2P, (object)af.S.A.bme(1616410339), (object)sortStr));
                // RemoveEmptyEntries drops empty pieces, so an empty value yields no entries and
                // triggers the exception below.
                string[] sortVars = sortStr.Split(new string[] { af.S.A.bme(1616462141) }, StringSplitOptions.RemoveEmptyEntries);

                if (sortVars.Length == 0)
                    throw new ApplicationException(
                        string.Format(
                            Res.DataFlowTaskPlus.InvalidParameter_4P,
                            this.ComponentMetaData.Name,
                            af.S.A.bme(1616410339),
                            af.S.A.bme(1616409624),
                            af.S.A.bme(1616409606)
                        )
                    );

                // Rejects any entry that is null or empty.
                if (sortVars.Any(a => string.IsNullOrEmpty(a)))
                    throw new ApplicationException(
                        string.Format(
                            Res.DataFlowTaskPlus.InvalidParameter_4P,
                            this.ComponentMetaData.Name,
                            af.S.A.bme(1616410339),
                            af.S.A.bme(1616410268),
                            af.S.A.bme(1616410482)
                        )
                    );

                foreach (IDTSInput100 input in this.ComponentMetaData.InputCollection)
                    if (!input.Dangling && input.IsAttached)
                        SetupDynamicInput(input, sortVars);
            }

            /// <summary>
            /// Parses sortCols against this input's dynamic columns, then adds each column and sets
            /// its SortKeyPosition.
            /// </summary>
            private void SetupDynamicInput(IDTSInput100 input, string[] sortCols)
            {
                DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns(input.ID);
                if (dynamicColumns.Count == 0)
                    return;

                IDTSOutput100 output = GetOutput();

                {
                    // The set of column names checked below is case-sensitive, while the later
                    // lookup by FindIndex is not.
                    HashSet<string> s = dynamicColumns.Select(s2 => s2.Name).ToHashSet();
                    HashSet<string> added = new HashSet<string>();
                    List<string> sortColNames = new List<string>(sortCols.Length);
                    List<int> sortReverseMap = new List<int>(sortCols.Length);

                    string[] descendingWords = new string[] { af.S.A.bme(1616410470), af.S.A.bme(1616410451) };
                    string[] ascendingWords = new string[] { af.S.A.bme(1616410434), af.S.A.bme(1616410440) };

                    // An entry whose last word, in lower case, is a descending word gets -1, and
                    // one whose last word is an ascending word gets 1, with that word removed; any
                    // other entry is kept whole and sorts ascending.
                    foreach (string sortCol in sortCols)
                    {
                        string str = sortCol.Trim();
                        int direction = 0;
                        int spacePos = str.LastIndexOf(' ');
                        if (-1 != spacePos)
                        {
                            string suffix = str.Substring(spacePos + 1).ToLower();

                            if (descendingWords.Contains(suffix))
                                direction = -1;
                            else if (ascendingWords.Contains(suffix))
                                direction = 1;
                        }
                        if (direction != 0)
                        {
                            str = str.Substring(0, spacePos);
                        }
                        else
                        {
                            direction = 1;
                        }
                        // Only the first entry for a name is kept, and only when the input has
                        // such a column; for example, entries "Amount" plus a descending word,
                        // then "Name", then "Amount" give (Amount, -1) and (Name, 1).
                        if (!added.Contains(str) && s.Contains(str))
                        {
                            sortReverseMap.Add(direction);
                            added.Add(str);
                            sortColNames.Add(str);
                        }
                    }
                    WriteLog(string.Format(Res.DataFlowTaskPlus.SortPlusSortingColumns_1P, (object)string.Join(af.S.A.bme(1616468658), sortColNames)));

                    foreach (IDTSOutputColumn100 column in dynamicColumns)
                    {
                        AddDynamicColumn(input, column);

                        IDTSOutputColumn100 outColumn = output.OutputColumnCollection[(object)column.Name];

                        // The index in sortColNames gives the key order, so keys follow the
                        // variable's order.
                        int index = sortColNames.FindIndex(delegate (string value)
                        {
                            return value.Trim().Equals(outColumn.Name, StringComparison.OrdinalIgnoreCase);
                        });
                        
                        if (-1 != index)
                        {
                            // A negative position means descending in SSIS: (Amount, -1) and
                            // (Name, 1) give -1 and 2.
                            outColumn.SortKeyPosition = (index + 1) * sortReverseMap[index];
                            WriteLog(string.Format(Res.DataFlowTaskPlus.LogDynamicSortCol_1P, (object)outColumn.Name));
                        }
                        // Every output column gets a custom property holding its own name.
                        IDTSCustomProperty100 property = outColumn.CustomPropertyCollection.New();
                        property.Name = af.S.A.bme(1616396543);
                        property.Value = (object)outColumn.Name;
                    }
                }
            }

            /// <summary>
            /// Maps one input column to the output column of the same name and creates that output
            /// column when it is missing.
            /// </summary>
            private void AddDynamicColumn(
                IDTSInput100 input,
                IDTSOutputColumn100 column
            )
            {
                IDTSOutput100 output = GetOutput();

                if (output == null)
                    return;

                IDTSOutputColumn100 outColumn = null;
                // Looking up a missing name throws, and the catch creates the column.
                try
                {
                    outColumn = output.OutputColumnCollection[column.Name];
                }
                catch (Exception)
                {
                    // Only the first input in the collection can create output columns; other
                    // inputs whose column is missing return without any mapping.
                    if (input.ID != this.ComponentMetaData.InputCollection[0].ID)
                        return;

                    outColumn = output.OutputColumnCollection.New();
                    outColumn.Name = column.Name;
                    outColumn.SetDataTypeProperties(column.DataType, column.Length, column.Precision, column.Scale, column.CodePage);

                    DynamicComponent.ListColumns dynamicColumns = (DynamicComponent.ListColumns)DynamicColumns[output.ID];
                    if (dynamicColumns == null)
                    {
                        dynamicColumns = new DynamicComponent.ListColumns();
                        DynamicColumns[output.ID] = dynamicColumns;
                    }

                    dynamicColumns.Add(outColumn);

                    OnColumnAdded(output.Name, outColumn);
                }

                // The input column is read-only and stores the output column's ID, which links the
                // inputs to one shared output column by name.
                IDTSInputColumn100 inputColumn = UseDynamicColumn(column, input, DTSUsageType.UT_READONLY);

                IDTSCustomProperty100 cp = inputColumn.CustomPropertyCollection.New();

                cp.Name = af.S.A.bme(1616409723);
                cp.Value = (object)outColumn.ID;
            }

            private void RemoveDynamicColumns(IDTSInput100 input)
            {
                DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns(input.ID);
                if (dynamicColumns.Count == 0)
                    return;

                // Walks backwards so that a removal does not shift columns that have not been
                // visited yet.
                for (int i = input.InputColumnCollection.Count - 1; i >= 0; --i)
                {
                    IDTSInputColumn100 column = input.InputColumnCollection[i];
                    if (dynamicColumns.Exists(column.Name))
                        RemoveDynamicColumn(input, column.Name);
                }
            }

            private void RemoveDynamicColumn(
                IDTSInput100 input,
                string colName
            )
            {
                // Lookup or removal failures are ignored, so the callers carry on with the
                // remaining columns and inputs.
                try
                {
                    IDTSInputColumn100 inputColumn = input.InputColumnCollection[colName];
                    input.InputColumnCollection.RemoveObjectByID(inputColumn.ID);
                }
                catch (Exception)
                {
                }
            }

            /// <summary>
            /// Adds the dynamic column named by af.S.A.bme(1616399296) to each attached input that
            /// has no columns; returns true if any input got one.
            /// </summary>
            public override bool SetupThunk()
            {
                bool thunkAdd = false;

                base.SetupThunk();

                foreach (IDTSInput100 input in this.ComponentMetaData.InputCollection)
                    if (!input.Dangling && input.IsAttached
                        && input.InputColumnCollection.Count == 0
                    )
                    {
                        thunkAdd = true;

                        DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns(input.ID);

                        IDTSOutputColumn100 column = dynamicColumns.Get(af.S.A.bme(1616399296));
                        AddDynamicColumn(input, column);
                    }

                return thunkAdd;
            }

            /// <summary>
            /// Does nothing; columns are added per input through AddDynamicColumn.
            /// </summary>
            public override void AddColumn(string name)
            {
            }

            /// <summary>
            /// Removes the named column from every attached input, then removes the shared output
            /// column.
            /// </summary>
            public override void RemoveColumn(string name)
            {
                foreach (IDTSInput100 input in this.ComponentMetaData.InputCollection)
                    if (!input.Dangling && input.IsAttached)
                        RemoveDynamicColumn(input, name);

                IDTSOutput100 output = GetOutput();

                IDTSOutputColumn100 column = output.OutputColumnCollection[(object)name];

                output.OutputColumnCollection.RemoveObjectByID(column.ID);
            }

            /// <summary>
            /// Does nothing when there are no dynamic columns; otherwise it removes the dynamic
            /// input columns from every attached input, then clears all output columns.
            /// </summary>
            protected override void Restore()
            {
                if (GetDynamicColumns().Count == 0)
                    return;

                foreach (IDTSInput100 input in this.ComponentMetaData.InputCollection)
                    if (!input.Dangling && input.IsAttached)
                        RemoveDynamicColumns(input);

                this.GetOutput().OutputColumnCollection.RemoveAll();
            }
        }

        internal abstract partial class DynamicSourceComponent : DynamicComponent
        {
            private Regex rxVar;
            private Hashtable vars;

        }
        #endregion 
    }
}
