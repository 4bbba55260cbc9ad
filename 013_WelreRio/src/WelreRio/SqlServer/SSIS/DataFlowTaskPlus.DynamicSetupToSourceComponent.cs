/*
 * Builds and tears down dynamic columns of data flow components. DynamicSetup lays out the
 * components' paths in levels, searches for routes that loop back, ranks components by their
 * longest route and copies each output's column list down its paths. While laying out paths,
 * AddPathStep records in pathVisitsCollection which upstream component feeds each input, so
 * OnSourceInfo can report it later. DynamicSort and DynamicSortPlus rebuild a sort transform's
 * columns and sort keys from a package variable, and DynamicSourceComponent pushes a list of
 * source column names into its output. In each component, Setup calls RemoveThunk before adding
 * any column, SetupThunk adds a placeholder column when a side has none, and Restore removes
 * columns again; column lists live in a Hashtable keyed by output or input ID.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System.Runtime.InteropServices;
using System.Reflection;
using System.IO;
using System.Linq;
using System.Drawing.Design;
using Microsoft.Win32;
using System.Text.RegularExpressions;
using Microsoft.VisualBasic;

namespace WelreRio.SqlServer.SSIS
{
  public partial class DataFlowTaskPlus : IDataFlowTaskPlus, MainPipe, IDTSTaskInit100, IDTSComponentPersist100, IDTSTask100, ISupportErrorInfo, IDTSPipeline100, IDTSObjectModel100, IDTSHasInternalProperties100
  {
    #region DynamicSetup
    internal sealed partial class DynamicSetup : IDisposable
    {
      /// <summary>
      /// Populates a graph of nodes and edges representing component connections within a data flow.
      /// </summary>
      /// <param name="nodes">Set of nodes.</param>
      /// <param name="edges">Set of edges.</param>
      /// <param name="stack">Stack used to find cycles.</param>
      /// <param name="paths">Current componment's input paths.</param>
      /// <param name="sourceId">Identifier of component's input.</param>
      /// <returns>May return false if there is a cycle discovered.</returns>
      private bool FindNextRoute(Hashtable nodes, Hashtable edges, Stack stack, ArrayList paths, int sourceId)
      {
        // Walks the paths depth first, looking for a route that leads back to sourceId. Each path
        // is pushed on stack and popped again when it leads nowhere new, so on a true result stack
        // holds the route found, with the closing path on top. The closing path ID is recorded in
        // edges as a key with a null value and is then skipped, so another call with the same
        // edges finds a different route. Example: with sourceId 5, a path 10 ending at component 5
        // and not yet in edges gives edges {10}, stack [10] and true.
        bool cycleFound = false;

        foreach (IDTSPath100 path in paths)
        {
          stack.Push(path);
          // Component at the path's end point; the route closes when this is sourceId itself.
          int ancestorId = path.EndPoint.Component.ID;

          if (ancestorId == sourceId)
          {
            // A closing path already keyed in edges was used by an earlier route, so it is popped
            // and the search moves on.
            if (!edges.Contains(path.ID))
            {
              cycleFound = true;
              edges[path.ID] = null;
              break;
            }
            else
              stack.Pop();
          }
          else
          {
            int c = edges.Count;

            // Only end components that have their own path list in nodes and are not keyed in
            // edges are followed; any other end is a dead end, and its path is popped.
            if (nodes.Contains(ancestorId) && !edges.Contains(ancestorId))
            {
              ArrayList newPaths = (ArrayList)nodes[ancestorId];

              if (FindNextRoute(nodes, edges, stack, newPaths, sourceId))
              {
                if ((paths.Count > 1) && (c == edges.Count))
                  edges[ancestorId] = null;

                // The path stays on the stack, so the caller sees the whole route from the first
                // path down to the closing one.
                cycleFound = true;
                break;
              }
              else
                stack.Pop();
            }
            else
              stack.Pop();
          }
        }

        return cycleFound;
      }

      /// <summary>
      /// Locates the column-added handler method of the component wrapper.
      /// </summary>
      private void InitializeColumnPropertyMethod()
      {
        // Resolves addRowColumnPropertyMethod by reflection on the runtime type of COM_dts. The
        // first DataFlowColumnAddedAttribute found on that type or its bases names the method,
        // which must take (IDTSComponentMetaData100, bool, string). With no wrapper or no
        // attribute, the field keeps its current value; if no method matches, Type.GetMethod
        // returns null and that null is stored.
        if (dataFlowPlusImpl.COM_dts == null)
          return;

        Type wrapperType = dataFlowPlusImpl.COM_dts.GetType();
        object[] attrs = wrapperType.GetCustomAttributes(typeof(Attributes.DataFlowColumnAddedAttribute), true);

        if ((attrs == null) || (attrs.Length == 0))
          return;

        Attributes.DataFlowColumnAddedAttribute discoverAttribute = (Attributes.DataFlowColumnAddedAttribute)attrs[0];
        addRowColumnPropertyMethod = wrapperType.GetMethod(discoverAttribute.Method, new Type[] { typeof(IDTSComponentMetaData100), typeof(bool), typeof(string) });
      }

      /// <summary>
      /// Event handler for setting the original source of a column.
      /// </summary>
      /// <param name="sender">Triggering object.</param>
      /// <param name="e">Argument.</param>
      private void OnSourceInfo(object sender, DynamicComponent.SourceInfoEventArgs e)
      {
        // Looks the event's input ID up in pathVisitsCollection. AddPathStep fills that table with
        // the ID of the component at the start of the path ending in the input, and this handler
        // reports that upstream component's CLSID. Inputs never seen by AddPathStep leave the
        // event arguments untouched.
        int sourceId;

        if (!pathVisitsCollection.TryGetValue(e.InputId, out sourceId))
          return;

        IDTSComponentMetaData100 wrapper = dataFlowPlusImpl.ComponentMetaDataCollection.GetObjectByID(sourceId);
        e.SourceClsid = Utils.GetComponentClsid(wrapper);
      }

      /// <summary>
      /// This helps sort the components so that they are processed in their correct dependcy order.
      /// </summary>
      private sealed class CompareComponents : System.Collections.IComparer
      {
        /// <summary>
        /// Maps component IDs to their level; every component compared must have an entry, since
        /// unboxing a missing (null) value throws.
        /// </summary>
        private Hashtable m_table;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="table">Table of node level indexes.</param>
        public CompareComponents(Hashtable table)
        {
          m_table = table;
        }

        /// <summary>
        /// Compares the node level of two components.
        /// </summary>
        /// <param name="x">Object to compare.</param>
        /// <param name="y">Object to compare.</param>
        public int Compare(object x, object y)
        {
          // Orders components by descending level, so deeper ones come first: levels 3 and 1 give
          // -1, putting the level-3 component ahead. Equal levels return 0, and an ArrayList or
          // Array sort does not keep their relative order.
          int ret = 0;

          int id1 = (int)((DynamicComponentProperties)x)[DynamicResources.componentID];
          int level1 = (int)m_table[id1];

          int id2 = (int)((DynamicComponentProperties)y)[DynamicResources.componentID];
          int level2 = (int)m_table[id2];

          if (level1 > level2)
            ret = -1;
          else if (level1 < level2)
            ret = 1;

          return ret;
        }
      }

      /// <summary>
      /// Path section between components.
      /// </summary>
      private sealed class Path
      {
        /// <summary>
        /// On the start side, ComponentID is the upstream component, StartID its output and EndID
        /// the downstream input. On the end side, ComponentID is the downstream component, StartID
        /// its input, and EndID stays -1.
        /// </summary>
        public int ComponentID = -1;
        public int StartID = -1;
        public int EndID = -1;
      }

      /// <summary>
      /// Propagates the dynamic columns of a component to the components connected by its paths.
      /// </summary>
      /// <param name="id">Current component.</param>
      /// <param name="paths">Set of paths.</param>
      /// <param name="nodes">Set of nodes.</param>
      private void PropagateColumns(int id, Path[] paths, Hashtable nodes)
      {
        // CrawlToggle runs first so every attached output of the component has its list in nodes
        // before anything is copied. Then each Path whose ComponentID is this component hands the
        // list stored under its StartID (an output ID) to its EndID (the downstream input ID).
        // Null entries are skipped. Example: Path {ComponentID 4, StartID 20, EndID 31} sets
        // nodes[31] to what nodes[20] holds.
        CrawlToggle(nodes, id);

        foreach (Path path in Array.FindAll<Path>(paths,
          delegate (Path p)
          {
            return (p != null) && (p.ComponentID == id);
          }))
        {
          nodes[path.EndID] = nodes[path.StartID];
        }
      }

      /// <summary>
      /// Sets up the dynamic column lists for the attached outputs of a component.
      /// </summary>
      /// <param name="dynamcColumns">Set of columns to initialize for components.</param>
      /// <param name="id">Current component.</param>
      private void CrawlToggle(Hashtable dynamcColumns, int id)
      {
        // Handles each attached output of component id, found through the pipeline's metadata
        // collection.
        foreach (IDTSOutput100 output in ((IDTSComponentMetaData100)Utils.GetObjectByID(((IDTSPipeline100)dataFlowPlusImpl).ComponentMetaDataCollection, id)).OutputCollection)
        {
          if (!output.IsAttached)
            continue;

          // A synchronous output starts from the list stored under its synchronous input ID; if
          // nothing is stored there, null is what gets stored for the output.
          if (output.SynchronousInputID > 0)
          {
            // Pickup synchronous component collection.

            DynamicComponent.ListColumns list = (DynamicComponent.ListColumns)dynamcColumns[output.SynchronousInputID];

            if (dynamcColumns.Contains(output.ID))
            {
              // When the output already has a list, a new ListColumns built from the input's list
              // also gets those existing columns whose outputID property points to a
              // DynamicComponent of this same component, so columns this component added itself
              // survive the rebuild.
              list = new DynamicComponent.ListColumns(list);

              foreach (IDTSOutputColumn100 column in (DynamicComponent.ListColumns)dynamcColumns[output.ID])
              {
                if (((DynamicComponent)column.CustomPropertyCollection[DynamicResources.outputID].Value).ComponentMetaData.ID == id)
                  list.Add(column);
              }
            }

            dynamcColumns[output.ID] = list;
          }
          else
          {
            // Asynchronous outputs get an empty list only if they have none; an existing list is
            // kept as is.
            if (!dynamcColumns.Contains(output.ID))
              dynamcColumns[output.ID] = new DynamicComponent.ListColumns();
          }
        }
      }

      /// <summary>
      /// Determines if two ArrayLists are identical.
      /// </summary>
      /// <param name="x">ArrayList ot compare.</param>
      /// <param name="y">ArrayList ot compare.</param>
      private bool IsSameRoute(ArrayList x, ArrayList y)
      {
        // Two routes match only with the same length and the same path IDs in the same order: [10,
        // 11] and [10, 11] match, but [10, 11] and [11, 10] do not.
        bool ret = (x.Count == y.Count);

        if (!ret)
          return ret;

        for (int i = 0, c = x.Count; i < c; i++)
        {
          IDTSPath100 xPath = (IDTSPath100)x[i];
          IDTSPath100 yPath = (IDTSPath100)y[i];

          if (xPath.ID != yPath.ID)
          {
            ret = false;
            break;
          }
        }

        return ret;
      }

      /// <summary>
      /// Determine if an ArrayList contains a given component.
      /// </summary>
      /// <param name="arrayList">ArrayList to evaluate.</param>
      /// <param name="id">Component to locate.</param>
      private bool ContainsComponent(ArrayList arrayList, int id)
      {
        // Linear scan comparing each entry's ComponentMetaData.ID; every entry must be a
        // DynamicComponent, or the cast throws.
        bool found = false;

        foreach (object o in arrayList)
        {
          if (((DynamicComponent)o).ComponentMetaData.ID == id)
          {
            found = true;
            break;
          }
        }

        return found;
      }

      /// <summary>
      /// Recursively pair each path with each dynamic component.
      /// </summary>
      /// <param name="nodes">Set of nodes.</param>
      /// <param name="dynamicComponentPropertiesNew">Dynamic component being processed.</param>
      /// <param name="dynamicComponentPropertiesOld">Dynamic component being processed.</param>
      private Hashtable GetComponentOrder(Hashtable nodes, ArrayList dynamicComponentPropertiesNew, ArrayList dynamicComponentPropertiesOld)
      {
        // For every pair of new and old component properties, gets the routes between them from
        // FindRoutes. For both end components it records the length, in paths, of the longest
        // route seen so far. Convert.ToInt32 turns a missing (null) entry into 0, so any route
        // with at least one path sets it. Example: routes of 2 and 3 paths from component 7 to 9
        // leave 3 under both 7 and 9; components with no route get no entry.
        Hashtable ret = new Hashtable();

        foreach (DynamicComponentProperties dcp1 in dynamicComponentPropertiesNew)
        {
          foreach (DynamicComponentProperties dcp2 in dynamicComponentPropertiesOld)
          {
            ArrayList list = FindRoutes(nodes, dcp1, dcp2);

            int sourceId = (int)dcp1[DynamicResources.componentID];
            int destinationId = (int)dcp2[DynamicResources.componentID];

            for (int j = 0, c = list.Count; j < c; j++)
            {
              IDTSPath100[] paths = (IDTSPath100[])list[j];

              if (paths.Length > Convert.ToInt32(ret[sourceId]))
                ret[sourceId] = paths.Length;

              if (paths.Length > Convert.ToInt32(ret[destinationId]))
                ret[destinationId] = paths.Length;
            }
          }
        }

        return ret;
      }

      /// <summary>
      /// Find the level of a given component.
      /// </summary>
      /// <param name="nodes">Set of nodes.</param>
      /// <param name="componentId">Identifier of current component.</param>
      private int GetOrdinal(ArrayList nodes, int componentId)
      {
        // Returns the index of the first level whose list holds a Path for componentId, or -1 when
        // the ID is -1 or appears at no level; null entries are skipped. Example: nodes [[Path 4],
        // [Path 6]] and componentId 6 give 1.
        int sourceNodeOrdinal = -1;

        if (componentId == -1)
          return sourceNodeOrdinal;

        for (int i = 0, c = nodes.Count; i < c; i++)
        {
          foreach (object o in (ArrayList)nodes[i])
          {
            if (o != null && ((Path)o).ComponentID == componentId)
              return i;
          }
        }

        return sourceNodeOrdinal;
      }

      /// <summary>
      /// Implement paths to the component's tree.
      /// </summary>
      /// <param name="nodes">Set of nodes.</param>
      /// <param name="ordinal">Node level of current component.</param>
      /// <param name="path">Current path section (left or right).</param>
      /// <param name="col">True if left.</param>
      private int AddPathStep(ArrayList nodes, int ordinal, IDTSPath100 path, bool col)
      {
        int nodeId = -1;

        // col picks the side: true takes the path's start component, false its end component. A
        // null path works only on the start side, where nodeId stays -1 and only a null entry is
        // added.
        if (col)
        {
          if (path != null)
            nodeId = path.StartPoint.Component.ID;
        }
        else
          nodeId = path.EndPoint.Component.ID;

        // A component already found at some level is placed at the first such level again,
        // overriding the ordinal passed in.
        int n = GetOrdinal(nodes, nodeId);

        if (n != -1)
          ordinal = n;

        // At most one level is added here, so ordinal may be at most nodes.Count; a larger value
        // makes the indexer below throw.
        if (nodes.Count <= ordinal)
          nodes.Add(new ArrayList());

        ArrayList nodeArray = (ArrayList)nodes[ordinal];

        Path newPath = null;

        if (path != null)
        {
          newPath = new Path();

          if (col)
          {
            // The start side keeps the output and input IDs, so PropagateColumns can copy the
            // output's list onto the downstream input.
            newPath.ComponentID = path.StartPoint.Component.ID;
            newPath.StartID = path.StartPoint.ID;
            newPath.EndID = path.EndPoint.ID;
          }
          else
          {
            // The end side keeps only the downstream component and its input, and records in
            // pathVisitsCollection which component feeds that input, for OnSourceInfo.
            newPath.ComponentID = path.EndPoint.Component.ID;
            newPath.StartID = path.EndPoint.ID;
            pathVisitsCollection[path.EndPoint.ID] = path.StartPoint.Component.ID;
          }
        }

        nodeArray.Add(newPath);

        // Returns the level after the one used, for the next step. Example: empty nodes, ordinal 0
        // and an unplaced start component 4 give a new level 0 holding Path {4, output ID, input
        // ID} and a result of 1.
        return ordinal + 1;
      }
    }
    #endregion

    /// <summary>
    /// Drives a sort transform whose input and output columns mirror the dynamic columns reaching
    /// it. Its sort key positions come from a comma-separated list of column names held in a
    /// package variable.
    /// </summary>
    internal sealed class DynamicSort : DynamicTransformComponent
    {
      public const string Clsid = "{5C680814-BA33-4C2E-86E2-E36F74189C1D}";

      public DynamicSort(Microsoft.SqlServer.Dts.Pipeline.Wrapper.MainPipe pipe, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnections100 connections, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 variableDispenser, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentEvents100 events, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSLogging100 log, DynamicComponentProperties componentProperties) :
        base(pipe, connections, variableDispenser, events, log, componentProperties)
      {
      }

      /// <summary>
      /// Called when component is first created.
      /// </summary>
      public override void Setup()
      {
        // Nothing is done when no dynamic columns reach the component; otherwise RemoveThunk runs
        // before any column is added.
        DynamicComponent.ListColumns dynamcColumns = GetDynamicColumns();

        if (dynamcColumns.Count == 0)
          return;

        RemoveThunk();

        // The sortColumnsVariable property names the variable; its value is split on single
        // commas, and each entry is trimmed when compared.
        string name = (string)GetProperty(DynamicResources.sortColumnsVariable);

        string[] sortCols = Convert.ToString(GetVariable(name)).Split(',');

        if (sortCols.Length == 0)
          throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidParameter_4P, ComponentMetaData.Name, DynamicResources.sortColumnsVariable, DynamicResources.Sort, DynamicResources.variable));

        IDTSInput100 input = GetInput();
        IDTSOutput100 output = GetOutput();

        // Sort keys are numbered in the order of the dynamic columns, not the order in the
        // variable, and only ascending positions are used. Example: dynamic columns A, B, C and
        // variable "c, a" give A position 1 and C position 2, while B keeps the 0 set by
        // AddColumn.
        int index = 1;

        foreach (IDTSOutputColumn100 outputColumn in dynamcColumns)
        {
          // Ensure column is set.

          AddColumn(outputColumn.Name);

          IDTSOutputColumn100 outColumn = output.OutputColumnCollection[outputColumn.Name];

          // Names match case-insensitively after trimming; a column not named in the variable
          // still gets its input and output columns, but no sort key.
          if (Array.FindIndex(sortCols,
            delegate (string sortCol)
            {
              return sortCol.Trim().Equals(outColumn.Name, StringComparison.OrdinalIgnoreCase);
            }) == -1)
            continue;

          // The position goes both to the input column's sortKeyPosition property and to the
          // output column's SortKeyPosition.
          input.InputColumnCollection[outColumn.Name].CustomPropertyCollection[DynamicResources.sortKeyPosition].Value = index;
          outColumn.SortKeyPosition = index;

          WriteLog(string.Format(Res.DataFlowTaskPlus.LogDynamicSortCol_1P, outColumn.Name));

          index++;
        }
      }

      /// <summary>
      /// In prepare for execute, setup a dummy value if column set is empty.
      /// </summary>
      public override bool SetupThunk()
      {
        // Returns true only when the input had no columns and idColumn was added as the single
        // sort key, at position 1 on both sides.
        bool ret = false;

        base.SetupThunk();

        IDTSInput100 input = GetInput();

        if (input.InputColumnCollection.Count == 0)
        {
          ret = true;

          string columnName = DynamicResources.idColumn;

          AddColumn(columnName);
          input.InputColumnCollection[columnName].CustomPropertyCollection[DynamicResources.sortKeyPosition].Value = 1;
          GetOutput().OutputColumnCollection[columnName].SortKeyPosition = 1;
        }

        return ret;
      }

      /// <summary>
      /// After execute remove dummy columns.
      /// </summary>
      protected override void Restore()
      {
        // With dynamic columns present, every input and output column is removed, not just the
        // dynamic ones; with none, the columns are left alone.
        if (GetDynamicColumns().Count == 0)
          return;

        GetInput().InputColumnCollection.RemoveAll();
        GetOutput().OutputColumnCollection.RemoveAll();
      }

      /// <summary>
      /// Add column to IDTSInput100 and IDTSOutput100 as external columns.
      /// </summary>
      /// <param name="columnName">Column to add.</param>
      public override void AddColumn(string columnName)
      {
        // Builds one input/output column pair for a dynamic column. The input column comes from
        // UseDynamicColumn with sortKeyType and sortKeyPosition set to 0, which Setup overwrites
        // for sort columns. The same-named output column is given the dynamic column's type
        // through SetColumnType, and inputColumnID stores the dynamic column's ID. The output
        // column is appended to the list under the output ID in DynamicColumns, created on first
        // use, and OnColumnAdded is raised last.
        IDTSOutputColumn100 column1 = GetDynamicColumns().Get(columnName);
        IDTSInputColumn100 inputColumn = UseDynamicColumn(column1);

        IDTSCustomProperty100 sortKeyTypeProperty = inputColumn.CustomPropertyCollection.New();
        sortKeyTypeProperty.Name = DynamicResources.sortKeyType;
        sortKeyTypeProperty.Value = 0;

        IDTSCustomProperty100 sortKeyPositionProperty = inputColumn.CustomPropertyCollection.New();
        sortKeyPositionProperty.Name = DynamicResources.sortKeyPosition;
        sortKeyPositionProperty.Value = 0;

        IDTSOutput100 output = GetOutput();

        IDTSOutputColumn100 outputColumn = output.OutputColumnCollection.New();
        outputColumn.Name = columnName;

        SetColumnType(columnName, column1.DataType, column1.Length, column1.Precision, column1.Scale, column1.CodePage);

        IDTSCustomProperty100 ep = outputColumn.CustomPropertyCollection.New();
        ep.Name = DynamicResources.inputColumnID;
        ep.Value = column1.ID;

        Hashtable OutputColumns = DynamicColumns;

        ListColumns list = (ListColumns)OutputColumns[output.ID];

        if (list == null)
        {
          list = new ListColumns();
          OutputColumns[output.ID] = list;
        }

        list.Add(outputColumn);

        OnColumnAdded(output.Name, outputColumn);
      }

      /// <summary>
      /// Remove column from IDTSInput100 and IDTSOutput100 collections.
      /// </summary>
      /// <param name="columnName">Column to remove.</param>
      public override void RemoveColumn(string columnName)
      {
        // Looks the named column up on both the input and the output, then removes each by its ID.
        IDTSInput100 input = GetInput();

        IDTSInputColumn100 column1 = input.InputColumnCollection[columnName];

        input.InputColumnCollection.RemoveObjectByID(column1.ID);

        IDTSOutput100 output = GetOutput();

        IDTSOutputColumn100 column2 = output.OutputColumnCollection[columnName];

        output.OutputColumnCollection.RemoveObjectByID(column2.ID);
      }

      internal static class Consts
      {
        public const string SortColsVariable = @"SortColumnsVariable";
      }
    }

    /// <summary>
    /// Sorts each attached input by column entries from a package variable, each optionally ending
    /// in ASC, ASCENDING, DESC or DESCENDING, and maps input columns onto same-named output
    /// columns.
    /// </summary>
    internal sealed class DynamicSortPlus : DynamicTransformComponent
    {
      /// <summary>
      /// Component class ID.
      /// </summary>
      public const string Clsid = "WelreRio.SqlServer.SSIS.SortPlus";

      public DynamicSortPlus(Microsoft.SqlServer.Dts.Pipeline.Wrapper.MainPipe pipe, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnections100 connections, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 variableDispenser, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentEvents100 events, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSLogging100 log, DynamicComponentProperties componentProperties) :
        base(pipe, connections, variableDispenser, events, log, componentProperties)
      {
      }

      /// <summary>
      /// Called when component is first created.
      /// </summary>
      public override void Setup()
      {
        // Nothing is done when no dynamic columns reach the component; otherwise RemoveThunk runs
        // first, and the raw variable value is logged before it is split.
        if (GetDynamicColumns().Count == 0)
          return;

        RemoveThunk();

        string name = (string)GetProperty(DynamicResources.sortColumnsVariable);

        string sortColumns = Convert.ToString(GetVariable(name));

        WriteLog(string.Format(Res.DataFlowTaskPlus.LogGetVariable_2P, DynamicResources.sortColumnsVariable, sortColumns));

        // Entries are separated by a double comma, and empty ones are dropped: "Name DESC,,Id"
        // gives "Name DESC" and "Id", while "A,B" stays one entry. No entries at all fails with an
        // invalid parameter error.
        string[] sortCols = sortColumns.Split(new string[] { ",," }, StringSplitOptions.RemoveEmptyEntries);

        if (sortCols.Length == 0)
          throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidParameter_4P, ComponentMetaData.Name, DynamicResources.sortColumnsVariable, DynamicResources.Sort, DynamicResources.variable));

        if (sortCols.Any((string s) => string.IsNullOrEmpty(s)))
          throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidParameter_4P, ComponentMetaData.Name, DynamicResources.sortColumnsVariable, DynamicResources.syntaxError, DynamicResources.helpSortSyntax));

        // Every attached input that is not dangling is set up with the same entries.
        foreach (IDTSInput100 input in ComponentMetaData.InputCollection)
        {
          if (input.Dangling || !input.IsAttached)
            continue;

          SetupSort(input, sortCols);
        }
      }

      /// <summary>
      /// In prepare for execute, setup a dummy value if column set is empty.
      /// </summary>
      public override bool SetupThunk()
      {
        // Every attached, non-dangling input without columns gets the idColumn from its own
        // dynamic list connected as a placeholder; the result is true if any input needed one.
        bool ret = false;

        base.SetupThunk();

        foreach (IDTSInput100 input in ComponentMetaData.InputCollection)
        {
          if (input.Dangling || !input.IsAttached)
            continue;

          if (input.InputColumnCollection.Count == 0)
          {
            ret = true;

            DynamicComponent.ListColumns list = GetDynamicColumns(input.ID);

            IDTSOutputColumn100 outputColumn = list.Get(DynamicResources.idColumn);

            ConnectColumns(input, outputColumn);
          }
        }

        return ret;
      }

      /// <summary>
      /// After execute remove dummy columns.
      /// </summary>
      protected override void Restore()
      {
        // Removes the dynamic columns from every attached, non-dangling input, then clears all
        // output columns.
        if (GetDynamicColumns().Count == 0)
          return;

        foreach (IDTSInput100 input in ComponentMetaData.InputCollection)
        {
          if (input.Dangling || !input.IsAttached)
            continue;

          RestoreSort(input);
        }

        GetOutput().OutputColumnCollection.RemoveAll();
      }

      public override void AddColumn(string columnName)
      {
      }

      public override void RemoveColumn(string columnName)
      {
        // Removes the named input column from each attached input, where TeardownSort ignores
        // inputs lacking it, then removes the output column of that name; adding by name does
        // nothing, since ConnectColumns creates columns per input.
        foreach (IDTSInput100 input in ComponentMetaData.InputCollection)
        {
          if (input.Dangling || !input.IsAttached)
            continue;

          TeardownSort(input, columnName);
        }

        IDTSOutput100 output = GetOutput();

        IDTSOutputColumn100 outputColumn = output.OutputColumnCollection[columnName];
        output.OutputColumnCollection.RemoveObjectByID(outputColumn.ID);
      }

      private void SetupSort(IDTSInput100 input, string[] sortCols)
      {
        // Each entry is parsed at its last space: a trailing ASC or ASCENDING means ascending,
        // DESC or DESCENDING descending, compared case-insensitively, and that word is cut off.
        // Without such a word, the whole entry is the name and the sort is ascending. Names must
        // match this input's dynamic columns exactly, because the HashSet compares
        // case-sensitively, and repeats after the first are ignored. Example: "Name
        // DESC,,Id,,Name" gives Name key -1 and Id key 2.
        DynamicComponent.ListColumns list = GetDynamicColumns(input.ID);

        if (list.Count == 0)
          return;

        IDTSOutput100 output = GetOutput();
        HashSet<string> columnNames = list.Select((s) => s.Name).ToHashSet();

        List<string> sortedCols = new List<string>(sortCols.Length);
        HashSet<string> processedCols = new HashSet<string>();
        List<int> sortOrderIndicator = new List<int>(sortCols.Length);

        string[] ascending = new string[] { "ASC", "ASCENDING" };
        string[] descending = new string[] { "DESC", "DESCENDING" };

        foreach (string sortCol1 in sortCols)
        {
          // find whether is there (ASC|DESC)(ENDING|) present in sortCol
          string sortCol2 = sortCol1.Trim();
          int order = 0;

          int lastSpaceIndex = sortCol2.LastIndexOf(' ');
          if (lastSpaceIndex != -1)
          {
            string orderstr = sortCol2.Substring(lastSpaceIndex + 1).ToLower();

            if (ascending.Contains(orderstr, StringComparer.OrdinalIgnoreCase))
              order = 1;
            else if (descending.Contains(orderstr, StringComparer.OrdinalIgnoreCase))
              order = -1;
          }

          if (order != 0)
            sortCol2 = sortCol2.Substring(0, lastSpaceIndex);
          else
            order = 1;

          if (!processedCols.Contains(sortCol2) && columnNames.Contains(sortCol2))
          {
            sortOrderIndicator.Add(order);
            processedCols.Add(sortCol2);
            sortedCols.Add(sortCol2);
          }
        }

        WriteLog(string.Format(Res.DataFlowTaskPlus.SortPlusSortingColumns_1P, string.Join(",", sortedCols)));

        // Every dynamic column of the input is connected, sorted or not; a sort column gets
        // SortKeyPosition (rank + 1) times its direction, so a negative position means descending.
        foreach (IDTSOutputColumn100 outputColumn in list)
        {
          // Ensure column is set.
          ConnectColumns(input, outputColumn);

          IDTSOutputColumn100 outColumn = output.OutputColumnCollection[outputColumn.Name];

          int n = sortedCols.FindIndex((string u) =>
          {
            return u.Trim().Equals(outColumn.Name, StringComparison.OrdinalIgnoreCase);
          });
          if (n != -1)
          {
            outColumn.SortKeyPosition = (n + 1) * sortOrderIndicator[n];

            WriteLog(string.Format(Res.DataFlowTaskPlus.LogDynamicSortCol_1P, outColumn.Name));
          }

          // Each output column also gets an encodedName property holding its own name.
          IDTSCustomProperty100 ep = outColumn.CustomPropertyCollection.New();
          ep.Name = DynamicResources.encodedName;
          ep.Value = outColumn.Name;
        }
      }

      /// <summary>
      /// Map into the output side.
      /// </summary>
      /// <param name="input">Input associated with the map.</param>
      /// <param name="inputColumn">Peer column of output.</param>
      private void ConnectColumns(IDTSInput100 input, IDTSOutputColumn100 inputColumn)
      {
        // Links one upstream dynamic column to the same-named output column through a new
        // read-only input column, whose mapID property holds that output column's ID; with no
        // output, nothing happens.
        IDTSOutput100 output = GetOutput();

        if (output == null)
          return;

        IDTSOutputColumn100 outputColumn = null;

        // The lookup by name throws when no such output column exists, and the catch creates it.
        try
        {
          outputColumn = output.OutputColumnCollection[inputColumn.Name];
        }
        catch (Exception e)
        {
          //more than one dangling inputs but we should only connect columns from the first one
          if (input.ID != ComponentMetaData.InputCollection[0].ID)
            return;

          // Add metadata to the source if necessary.

          outputColumn = output.OutputColumnCollection.New();
          // The new output column copies the upstream column's name and data type properties, is
          // appended to the list under the output ID in DynamicColumns, and OnColumnAdded is
          // raised for it.
          outputColumn.Name = inputColumn.Name;
          outputColumn.SetDataTypeProperties(inputColumn.DataType, inputColumn.Length, inputColumn.Precision, inputColumn.Scale, inputColumn.CodePage);

          Hashtable OutputColumns = DynamicColumns;

          ListColumns list = (ListColumns)OutputColumns[output.ID];

          if (list == null)
          {
            list = new ListColumns();
            OutputColumns[output.ID] = list;
          }

          list.Add(outputColumn);

          OnColumnAdded(output.Name, outputColumn);
        }

        //create the input column
        IDTSInputColumn100 newInputColumn = UseDynamicColumn(inputColumn, input, DTSUsageType.UT_READONLY);
        //now map the outputs to the input
        IDTSCustomProperty100 mapID = newInputColumn.CustomPropertyCollection.New();

        mapID.Name = DynamicResources.mapID;
        mapID.Value = outputColumn.ID;
      }

      private void RestoreSort(IDTSInput100 input)
      {
        // Walks the input columns backwards, so removing one does not shift the columns still to
        // visit; only names found in the input's dynamic list are removed.
        DynamicComponent.ListColumns list = GetDynamicColumns(input.ID);

        if (list.Count == 0)
          return;

        for (int i = input.InputColumnCollection.Count - 1; i >= 0; i--)
        {
          IDTSInputColumn100 inputColumn = input.InputColumnCollection[i];

          // Remove only dynamic columns.

          if (list.Exists(inputColumn.Name))
            TeardownSort(input, inputColumn.Name);
        }
      }

      private void TeardownSort(IDTSInput100 input, string columnName)
      {
        // Any failure, such as a missing column, is caught and ignored.
        try
        {
          IDTSInputColumn100 col = input.InputColumnCollection[columnName];
          input.InputColumnCollection.RemoveObjectByID(col.ID);
        }
        catch
        {
        }
      }

      internal static class Consts
      {
        public const string SortColsVariable = @"SortColumnsVariable";
      }
    }

    internal abstract partial class DynamicSourceComponent : DynamicComponent
    {
      /// <summary>
      /// m_inRegEx and m_columns are name filters filled by ReadColumnFilter, which the constructor
      /// runs under the shared g_syncRoot lock; FilterSource skips a filter that is null.
      /// </summary>
      private Regex m_inRegEx = null;

      private Hashtable m_columns = null;

      private Hashtable m_sourceColumns = new Hashtable();

      public DynamicSourceComponent(MainPipe pipe, IDTSConnections100 connections, IDTSVariableDispenser100 variableDispenser, IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties componentProperties) :
        base(pipe, connections, variableDispenser, events, log, componentProperties)
      {
        lock (g_syncRoot)
          ReadColumnFilter();
      }

      /// <summary>
      /// Send the output collection to the external source.
      /// </summary>
      public override void Setup()
      {
        // After RemoveThunk, the recorded source column names for the output are added in order;
        // an empty list adds nothing.
        RemoveThunk();

        string[] sourceCols = GetSourceColumns(GetOutput().ID);

        if (sourceCols.Length == 0)
          return;

        for (int i = 0, c = sourceCols.Length; i < c; i++)
        {
          string columnName = sourceCols[i];
          AddColumn(columnName);
        }
      }

      /// <summary>
      /// In prepare for execute, setup a dummy value if column set is empty.
      /// </summary>
      public override bool SetupThunk()
      {
        bool ret = false;

        // An output with no columns gets idColumn as a DT_BOOL placeholder with zero length,
        // precision, scale and code page, and true is returned.
        if (GetOutput().OutputColumnCollection.Count == 0)
        {
          ret = true;
          AddColumn(DynamicResources.idColumn);
          SetColumnType(DynamicResources.idColumn, Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_BOOL, 0, 0, 0, 0);
        }

        return ret;
      }

      /// <summary>
      /// Set column data type.
      /// </summary>
      /// <param name="columnName">Column to set properties.</param>
      /// <param name="dataType">Original data type.</param>
      /// <param name="length">Length.</param>
      /// <param name="precision">Precision.</param>
      /// <param name="scale">Scale.</param>
      /// <param name="codepage">Code page.</param>
      public override void SetColumnType(string columnName, Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dataType, int length, int precision, int scale, int codepage)
      {
        // All column changes go to the output that GetOutput returns.
        SetColumnType(GetOutput(), columnName, dataType, length, precision, scale, codepage);
      }

      /// <summary>
      /// Add column to IDTSInput100 and IDTSOutput10 collections as external columns.
      /// </summary>
      /// <param name="columnName">Column to add.</param>
      public override void AddColumn(string columnName)
      {
        AddColumn(GetOutput(), columnName);
      }

      /// <summary>
      /// Remove column from IDTSInput100 and IDTSOutput100 collections.
      /// </summary>
      /// <param name="columnName">Column to remove.</param>
      public override void RemoveColumn(string columnName)
      {
        RemoveColumn(GetOutput(), columnName);
      }

      /// <summary>
      /// All dynamic columns.
      /// </summary>
      public override Hashtable DynamicColumns
      {
        get
        {
          // For each attached output, builds the list of dynamic columns from the recorded source
          // column names and stores it under the output ID. When no names are recorded (null),
          // every output column without special flags is promoted and its name recorded with
          // SetSourceColumns. An empty array, as Restore leaves, is not null, so it yields an
          // empty list. Example: columns Id (no flags) plus one flagged column record ["Id"].
          Hashtable ret = base.DynamicColumns;

          foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
          {
            if (!output.IsAttached)
              continue;

            int c = 0;

            // If the list of columns is not found in the custom properties, promote all IDTSOutput100 columns as dynamic.

            string[] sourceCols = GetSourceColumns(output.ID);

            if (sourceCols == null)
            {
              ArrayList columnNames = new ArrayList();

              c = output.OutputColumnCollection.Count;

              for (int i = 0; i < c; i++)
              {
                IDTSOutputColumn100 outputColumn = output.OutputColumnCollection[i];

                if (outputColumn.SpecialFlags > 0)
                  continue;

                columnNames.Add(outputColumn.Name);
              }

              sourceCols = (string[])(columnNames.ToArray(typeof(string)));

              SetSourceColumns(output.ID, sourceCols);
            }

            ListColumns list = new ListColumns();

            c = sourceCols.Length;

            for (int i = 0; i < c; i++)
            {
              string columnName = sourceCols[i];

              // Each recorded name must still exist on the output, since columns are looked up by
              // name.
              IDTSOutputColumn100 outputColumn = output.OutputColumnCollection[columnName];
              list.Add(outputColumn);
            }

            SetDynamicComponent(list);

            ret[output.ID] = list;
          }

          return ret;
        }

        set { base.DynamicColumns = value; }
      }

      protected override void Restore()
      {
        // Removes each recorded source column from the output in order, wrapping any failure in an
        // exception that names the output and column, logs each removal, and finally records an
        // empty name list. An empty list returns at once and records nothing.
        IDTSOutput100 output = GetOutput();

        string[] sourceCols = GetSourceColumns(output.ID);

        if (sourceCols.Length == 0)
          return;

        for (int i = 0, c = sourceCols.Length; i < c; i++)
        {
          string columnName = sourceCols[i];

          try
          {
            RemoveColumn(columnName);
          }
          catch (Exception e)
          {
            throw new Exception(string.Format(Res.DataFlowTaskPlus.FailedColumnInitialize_3P, output.Name, columnName), e);
          }

          WriteLog(string.Format(Res.DataFlowTaskPlus.LogDynamicRemovedColumn_2P, output.Name, columnName));
        }

        SetSourceColumns(output.ID, new string[] { });
      }

      /// <summary>
      /// Filter source.
      /// </summary>
      /// <param name="drList">Source table.</param>
      protected string[] FilterSource(IList drList)
      {
        // Keeps, in their original order, the names that match m_inRegEx and are keys of
        // m_columns; every other name's column is removed from the output along the way. Example:
        // the pattern "^Cust" with names CustId and OrderId keeps CustId and removes OrderId.
        // Every entry must be a string.
        ArrayList list = new ArrayList();

        foreach (string name in drList)
        {
          if ((m_inRegEx != null) && (!m_inRegEx.IsMatch(name)))
          {
            RemoveColumn(name);
            continue;
          }

          if ((m_columns != null) && (!m_columns.Contains(name)))
          {
            RemoveColumn(name);
            continue;
          }

          list.Add(name);
        }

        return (string[])(list.ToArray(typeof(string)));
      }

      /// <summary>
      /// Determine if any external columns exist in a component that do not have a peer within the dynamic columns collection.
      /// </summary>
      /// <param name="sourceCols">A collection of external columns.</param>
      /// <param name="dynColumns">A collection of desired columns.</param>
      protected string[] GetDifference(string[] sourceCols, Hashtable dynColumns)
      {
        // Returns, in order, the names in sourceCols that are not keys of dynColumns: ["A", "B"]
        // against a table keyed by "B" gives ["A"].
        ArrayList difference = new ArrayList();

        for (int i = 0, c = sourceCols.Length; i < c; i++)
        {
          string colName = sourceCols[i];

          if (dynColumns.Contains(colName))
            continue;

          difference.Add(colName);
        }

        return (string[])difference.ToArray(typeof(string));
      }
    }
  }
}
