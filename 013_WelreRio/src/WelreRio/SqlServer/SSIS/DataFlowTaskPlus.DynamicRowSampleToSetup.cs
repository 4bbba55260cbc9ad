using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.VisualBasic;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Reflection;

namespace WelreRio.SqlServer.SSIS
{
	public partial class DataFlowTaskPlus : IDataFlowTaskPlus, IDTSTaskInit100, IDTSComponentPersist100, IDTSTask100, MainPipe, IDTSPipeline100, IDTSObjectModel100, IDTSHasInternalProperties100, ISupportErrorInfo
	{
		internal sealed partial class DynamicRowSample : DynamicTransformComponent
		{
			public override void AddColumn(string columnName)
			{
				IDTSOutputColumn100 iDTSOutputColumn = GetDynamicColumns().Get(columnName);
				IDTSInputColumn100 iDTSInputColumn = UseDynamicColumn(iDTSOutputColumn);
				foreach (IDTSOutput100 item in ComponentMetaData.OutputCollection)
				{
					IDTSOutputColumn100 iDTSOutputColumn2 = item.OutputColumnCollection.New();
					iDTSOutputColumn2.Name = iDTSOutputColumn.Name;
					iDTSOutputColumn2.SetDataTypeProperties(iDTSInputColumn.DataType, iDTSInputColumn.Length, iDTSInputColumn.Precision, iDTSInputColumn.Scale, iDTSInputColumn.CodePage);

					DynamicComponent.ListColumns listColumns = (DynamicComponent.ListColumns)base.DynamicColumns[item.ID];
					if (listColumns == null)
					{
						listColumns = new DynamicComponent.ListColumns();
						base.DynamicColumns[item.ID] = listColumns;
					}
					listColumns.Add(iDTSOutputColumn2);
					IDTSCustomProperty100 iDTSCustomProperty = iDTSOutputColumn2.CustomPropertyCollection.New();
					iDTSCustomProperty.Name = global::AEeio.Gx7Ro.S(183709206);
					iDTSCustomProperty.Value = iDTSInputColumn.LineageID;
					OnColumnAdded(item.Name, iDTSOutputColumn2);
				}
			}

			public override void RemoveColumn(string columnName)
			{
				IDTSInput100 input = GetInput();
				IDTSInputColumn100 iDTSInputColumn = input.InputColumnCollection[columnName];
				foreach (IDTSOutput100 item in ComponentMetaData.OutputCollection)
				{
					for (int num = item.OutputColumnCollection.Count - 1; num >= 0; num--)
					{
						IDTSOutputColumn100 iDTSOutputColumn = item.OutputColumnCollection[num];
						if ((int)iDTSOutputColumn.CustomPropertyCollection[global::AEeio.Gx7Ro.S(183709206)].Value == iDTSInputColumn.LineageID)
						{
							item.OutputColumnCollection.RemoveObjectByID(iDTSOutputColumn.ID);
						}
					}
				}
				input.InputColumnCollection.RemoveObjectByID(iDTSInputColumn.ID);
			}
		}
		internal sealed class DynamicSQLDestination : DynamicDbDestination
		{
			public const string Clsid = "{E6CBD480-2E7E-4419-A475-07A015FA2FF6}";
			public DynamicSQLDestination(MainPipe pipe, IDTSConnections100 connections, IDTSVariableDispenser100 dispenser, IDTSComponentEvents100 events, IDTSLogging100 logging, DynamicComponentProperties properties)
				: base(pipe, connections, dispenser, events, logging, properties)
			{
			}
		}
		internal abstract class DynamicSameSchemaOutputsSource : DynamicDbSource
		{
			public override void Setup()
			{
				RemoveThunk();
				AddOutputColumns();
			}

			public override bool SetupThunk()
			{
				bool thunk = false;
				foreach (IDTSOutput100 allOutput in GetAllOutputs())
				{
					if (allOutput.OutputColumnCollection.Count <= 0)
					{
						thunk = true;
						AddOutputColumnLocal(allOutput, "Thunk_ErrorCodeAndColumn");
						SetOutputColumnType(allOutput, "Thunk_ErrorCodeAndColumn", DataType.DT_BOOL, 0, 0, 0, 0);
					}
				}
				if (thunk)
				{
					IDTSOutput100 errorOutput = GetErrorOutput();
					if (errorOutput != null)
					{
						if (GetOutputColumn(errorOutput, "Thunk_ErrorCodeAndColumn") == null)
						{
							AddOutputColumnLocal(errorOutput, "Thunk_ErrorCodeAndColumn");
						}
						SetOutputColumnType(errorOutput, "Thunk_ErrorCodeAndColumn", DataType.DT_BOOL, 0, 0, 0, 0);
					}
				}
				return thunk;
			}

			public override void SetColumnType(string columnName, DataType dataType, int length, int precision, int scale, int codePage)
			{
				foreach (IDTSOutput100 allOutput in GetAllOutputs())
				{
					SetOutputColumnType(allOutput, columnName, dataType, length, precision, scale, codePage);
				}
				IDTSOutput100 errorOutput = GetErrorOutput();
				if (errorOutput != null)
				{
					SetOutputColumnType(errorOutput, columnName, dataType, length, precision, scale, codePage);
				}
			}

			public override void AddColumn(string columnName)
			{
				foreach (IDTSOutput100 allOutput in GetAllOutputs())
				{
					AddOutputColumnLocal(allOutput, columnName);
				}
				IDTSOutput100 errorOutput = GetErrorOutput();
				if (errorOutput != null)
				{
					AddOutputColumnLocal(errorOutput, columnName);
				}
			}

			public override void RemoveColumn(string columnName)
			{
				foreach (IDTSOutput100 allOutput in GetAllOutputs())
				{
					RemoveOutputColumn(allOutput, columnName);
				}
				IDTSOutput100 errorOutput = GetErrorOutput();
				if (errorOutput != null)
				{
					RemoveOutputColumn(errorOutput, columnName);
				}
			}

			protected DynamicSameSchemaOutputsSource(MainPipe pipe, IDTSConnections100 connections, IDTSVariableDispenser100 dispenser, IDTSComponentEvents100 events, IDTSLogging100 logging, DynamicComponentProperties properties)
				: base(pipe, connections, dispenser, events, logging, properties)
			{
			}

			protected override void Restore()
			{
				List<IDTSOutput100> allOutputs = GetAllOutputs();
				IDTSOutput100 errorOutput = GetErrorOutput();
				if (errorOutput != null)
				{
					allOutputs.Add(errorOutput);
				}
				HashSet<string> collector = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
				foreach (IDTSOutput100 item in allOutputs)
				{
					string[] sourceColumns = GetSourceColumns(item.ID);
					if (sourceColumns == null)
					{
						continue;
					}
					foreach (string value in sourceColumns)
					{
						collector.Add(value);
					}
				}
				foreach (string item2 in collector)
				{
					RemoveColumn(item2);
					WriteLog(string.Format(Res.DataFlowTaskPlus.LogDynamicRemovedColumn_2P, ComponentMetaData.Name, item2));
				}
				foreach (IDTSOutput100 item3 in allOutputs)
				{
					SetSourceColumns(item3.ID, new string[0]);
				}
			}

			private void AddOutputColumns()
			{
				Hashtable hashtable = new Hashtable();
				foreach (IDTSOutput100 allOutput in GetAllOutputs())
				{
					hashtable[allOutput.ID] = GetExistingColumns(allOutput.OutputColumnCollection);
				}
				IDTSOutput100 errorOutput = GetErrorOutput();
				if (errorOutput != null)
				{
					hashtable[errorOutput.ID] = GetExistingColumns(errorOutput.OutputColumnCollection);
				}
				ReintializeOutputs();
				foreach (IDTSOutput100 allOutput2 in GetAllOutputs())
				{
					int count = allOutput2.OutputColumnCollection.Count;
					string[] array = new string[count];
					for (int i = 0; i < count; i++)
					{
						IDTSOutputColumn100 iDTSOutputColumn = allOutput2.OutputColumnCollection[i];
						array[i] = iDTSOutputColumn.Name;
						SetOutputColumnRowDisposition(iDTSOutputColumn);
						OnColumnAdded(allOutput2.Name, iDTSOutputColumn);
					}
					Hashtable dictionary = (Hashtable)hashtable[allOutput2.ID] ?? new Hashtable(StringComparer.OrdinalIgnoreCase);
					string[] value = FilterSource(GetDifference(array, dictionary));
					SetSourceColumns(allOutput2.ID, value);
				}
				if (errorOutput != null)
				{
					ArrayList arrayList = new ArrayList();
					foreach (IDTSOutputColumn100 item in errorOutput.OutputColumnCollection)
					{
						if (item.SpecialFlags == 0)
						{
							arrayList.Add(item.Name);
						}
					}
					Hashtable dictionary2 = (Hashtable)hashtable[errorOutput.ID] ?? new Hashtable(StringComparer.OrdinalIgnoreCase);
					string[] value2 = FilterSource(GetDifference((string[])arrayList.ToArray(typeof(string)), dictionary2));
					SetSourceColumns(errorOutput.ID, value2);
				}
			}

			private void ReintializeOutputs()
			{
				foreach (IDTSCustomProperty100 customProperty in ComponentMetaData.CustomPropertyCollection)
				{
					WriteLog(string.Format(Res.DataFlowTaskPlus.LogComponentProperty_3P, ComponentMetaData.Name, customProperty.Name, customProperty.Value));
				}
				ReinitializeMetadata();
			}

			private List<IDTSOutput100> GetAllOutputs()
			{
				List<IDTSOutput100> list = new List<IDTSOutput100>();
				foreach (IDTSOutput100 item in ComponentMetaData.OutputCollection)
				{
					if (!item.IsErrorOut && item.IsAttached)
					{
						list.Add(item);
					}
				}
				return list;
			}

			private void AddOutputColumnLocal(IDTSOutput100 output, string columnName)
			{
				IDTSExternalMetadataColumn100 iDTSExternalMetadataColumn = null;
				if (output.ExternalMetadataColumnCollection.IsUsed)
				{
					iDTSExternalMetadataColumn = output.ExternalMetadataColumnCollection.New();
					iDTSExternalMetadataColumn.Name = columnName;
				}
				IDTSOutputColumn100 iDTSOutputColumn = output.OutputColumnCollection.New();
				iDTSOutputColumn.Name = columnName;
				if (iDTSExternalMetadataColumn != null)
				{
					iDTSOutputColumn.ExternalMetadataColumnID = iDTSExternalMetadataColumn.ID;
				}
				if (!output.IsErrorOut)
				{
					SetOutputColumnRowDisposition(iDTSOutputColumn);
					OnColumnAdded(output.Name, iDTSOutputColumn);
				}
			}

			private void SetOutputColumnType(IDTSOutput100 output, string columnName, DataType dataType, int length, int precision, int scale, int codePage)
			{
				IDTSOutputColumn100 iDTSOutputColumn = output.OutputColumnCollection[columnName];
				iDTSOutputColumn.SetDataTypeProperties(dataType, length, precision, scale, codePage);
				if (iDTSOutputColumn.ExternalMetadataColumnID != 0)
				{
					IDTSExternalMetadataColumn100 objectByID = output.ExternalMetadataColumnCollection.GetObjectByID(iDTSOutputColumn.ExternalMetadataColumnID);
					objectByID.DataType = dataType;
					objectByID.Length = length;
					objectByID.Precision = precision;
					objectByID.Scale = scale;
					objectByID.CodePage = codePage;
				}
			}

			private IDTSOutputColumn100 GetOutputColumn(IDTSOutput100 output, string columnName)
			{
				try
				{
					return output.OutputColumnCollection[columnName];
				}
				catch
				{
					return null;
				}
			}

			private void RemoveOutputColumn(IDTSOutput100 output, string columnName)
			{
				IDTSOutputColumn100 outputColumn = GetOutputColumn(output, columnName);
				if (outputColumn != null)
				{
					if (outputColumn.ExternalMetadataColumnID != 0)
					{
						output.ExternalMetadataColumnCollection.RemoveObjectByID(outputColumn.ExternalMetadataColumnID);
					}
					else if (!output.IsErrorOut && output.ExternalMetadataColumnCollection.IsUsed)
					{
						output.ExternalMetadataColumnCollection.RemoveObjectByIndex(columnName);
					}
					output.OutputColumnCollection.RemoveObjectByID(outputColumn.ID);
				}
			}
		}
		internal sealed class DynamicScriptComponent : DynamicScriptComponentBase
		{
			public const string Clsid = "WelreRio.SqlServer.SSIS.ScriptComponentHostPlus";
			public DynamicScriptComponent(MainPipe pipe, IDTSConnections100 connections, IDTSVariableDispenser100 dispenser, IDTSComponentEvents100 events, IDTSLogging100 logging, DynamicComponentProperties properties)
				: base(pipe, connections, dispenser, events, logging, properties)
			{
			}
		}
		internal abstract class DynamicScriptComponentBase : DynamicTransformComponent
		{
			public DynamicScriptComponentBase(MainPipe pipe, IDTSConnections100 connections, IDTSVariableDispenser100 dispenser, IDTSComponentEvents100 events, IDTSLogging100 logging, DynamicComponentProperties properties)
				: base(pipe, connections, dispenser, events, logging, properties)
			{
			}

			public override void Setup()
			{
				RemoveThunk();
				foreach (IDTSInput100 item in ComponentMetaData.InputCollection)
				{
					DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns(item.ID);
					if (dynamicColumns.Count != 0)
					{
						foreach (IDTSOutputColumn100 item2 in dynamicColumns)
						{
							UseDynamicColumn(item2, item, DTSUsageType.UT_READWRITE);
						}
					}
				}
				Hashtable hashtable = new Hashtable();
				foreach (IDTSOutput100 item3 in ComponentMetaData.OutputCollection)
				{
					if (item3.IsAttached)
					{
						Hashtable hashtable2 = new Hashtable();
						foreach (IDTSOutputColumn100 item4 in item3.OutputColumnCollection)
						{
							hashtable2[item4.ID] = null;
						}
						hashtable[item3.ID] = hashtable2;
					}
				}
				ReinitializeMetadata();
				foreach (IDTSInput100 item5 in ComponentMetaData.InputCollection)
				{
					DynamicComponent.ListColumns dynamicColumns2 = GetDynamicColumns(item5.ID);
					if (dynamicColumns2.Count != 0)
					{
						foreach (IDTSExternalMetadataColumn100 item6 in item5.ExternalMetadataColumnCollection)
						{
							IDTSOutputColumn100 outputColumn = dynamicColumns2.Find(item6.Name);
							if (outputColumn != null)
							{
								UseDynamicColumn(outputColumn, item5, DTSUsageType.UT_READWRITE).ExternalMetadataColumnID = item6.ID;
							}
						}
					}
				}
				foreach (IDTSOutput100 item7 in ComponentMetaData.OutputCollection)
				{
					if (item7.IsAttached)
					{
						Hashtable hashtable3 = (Hashtable)hashtable[item7.ID];
						DynamicComponent.ListColumns listColumns = new DynamicComponent.ListColumns();
						foreach (IDTSOutputColumn100 item8 in item7.OutputColumnCollection)
						{
							if (!hashtable3.Contains(item8.ID))
							{
								listColumns.Add(item8);
							}
						}
						base.DynamicColumns[item7.ID] = listColumns;
					}
				}
			}

			protected override void Restore()
			{
				foreach (IDTSInput100 item in ComponentMetaData.InputCollection)
				{
					DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns(item.ID);
					foreach (IDTSOutputColumn100 item2 in dynamicColumns)
					{
						IDTSInputColumn100 inputColumnByLineageID = item.InputColumnCollection.GetInputColumnByLineageID(item2.ID);
						item.InputColumnCollection.RemoveObjectByID(inputColumnByLineageID.ID);
					}
				}
				ReinitializeMetadata();
			}

			public override bool SetupThunk()
			{
				bool result = false;
				foreach (IDTSOutput100 item in ComponentMetaData.OutputCollection)
				{
					if (item.SynchronousInputID == 0)
					{
						try
						{
							IDTSOutputColumn100 iDTSOutputColumn = item.OutputColumnCollection[global::AEeio.Gx7Ro.S(183709342)];
							result = true;
							DynamicComponent.ListColumns listColumns = new DynamicComponent.ListColumns();
							listColumns.Add(iDTSOutputColumn);
							base.DynamicColumns[item.ID] = listColumns;
						}
						catch
						{
						}
					}
				}
				return result;
			}

			public override void AddColumn(string columnName)
			{
			}

			public override void RemoveColumn(string columnName)
			{
			}
		}
		internal sealed partial class DynamicSetup : IDisposable
		{
			private DataFlowTaskPlus dataFlowPlusImpl;
			private IDTSConnections100 connections;
			private IDTSVariableDispenser100 dispenser;
			private IDTSComponentEvents100 events;
			private IDTSLogging100 logging;
			private ArrayList dynamicComponents = new ArrayList();
			private MethodInfo addRowColumnPropertyMethod;
			private Dictionary<int, int> pathVisitsCollection;

			public DynamicSetup(DataFlowTaskPlus dataFlowPlusImpl, IDTSConnections100 connections, IDTSVariableDispenser100 dispenser, IDTSComponentEvents100 events, IDTSLogging100 logging)
			{
				this.dataFlowPlusImpl = dataFlowPlusImpl;
				this.connections = connections;
				this.dispenser = dispenser;
				this.events = events;
				this.logging = logging;
				InitializeColumnPropertyMethod();
			}

			public void Setup()
			{
				dynamicComponents = CreateDynamicComponents(bThunkMode: false);
			}

			public void SetupThunks()
			{
				CreateDynamicComponents(bThunkMode: true);
			}

			public void Dispose()
			{
				for (int num = dynamicComponents.Count - 1; num >= 0; num--)
				{
					((IDisposable)dynamicComponents[num]).Dispose();
				}
				dynamicComponents.Clear();
			}

			private void WriteLog(string text)
			{
				if (logging != null)
				{
					byte[] dataCode = null;
					logging.Log(global::AEeio.Gx7Ro.S(183709617), null, null, null, null, null, text, DateTime.Now, DateTime.Now, 0, ref dataCode);
				}
			}

			private ArrayList CreateDynamicComponents(bool bThunkMode)
			{
				ArrayList arrayList = new ArrayList();
				DynamicComponentProperties[] array = (DynamicComponentProperties[])(object)dataFlowPlusImpl.DynamicComponents;
				if (array.Length == 0)
				{
					return arrayList;
				}
				ArrayList arrayList2 = FindEndComponents(source: true); // componets with no inputs
				ArrayList arrayList3 = FindEndComponents(source: false); // componets with no outputs, OR those with inputs and no outputs are connected
				int count4 = arrayList2.Count;
				int count = arrayList3.Count;
				if (count4 == 0 || count == 0)
				{
					return arrayList;
				}
				Hashtable hashtable = new Hashtable();
				// outgoing paths (where the component is a start point) - per component id
				Hashtable hashtable2 = GetOutgoingPaths();
				// all paths that we have to follow
				ArrayList arrayList4 = GetPathsToFollow(hashtable2, arrayList2, arrayList3);
				int count3 = arrayList4.Count;
				for (int i = 0; i < count3; i++)
				{
					Path[] array2 = (Path[])arrayList4[i];
					Hashtable hashtable3 = GetPathComponents(array, array2);
					foreach (DictionaryEntry item in hashtable3)
					{
						int num = (int)item.Key;
						DynamicComponentProperties dynamicComponentProperties = (DynamicComponentProperties)item.Value;
						if (dynamicComponentProperties == null)
						{
							PropagateColumns(num, array2, hashtable);
							continue;
						}
						if (ContainsComponent(arrayList, num))
						{
							continue;
						}
						WelreRio.SqlServer.SSIS.DataFlowTaskPlus.DynamicComponent dynamicComponent = WelreRio.SqlServer.SSIS.DataFlowTaskPlus.DynamicComponent.Create(dataFlowPlusImpl, connections, dispenser, events, logging, dynamicComponentProperties);
						dynamicComponent.ColumnAdded += delegate (object sender, DynamicComponent.ColumnAddedEventArgs args)
						{
							if (addRowColumnPropertyMethod != null && dataFlowPlusImpl.COM_dts != null)
							{
								addRowColumnPropertyMethod.Invoke(dataFlowPlusImpl.COM_dts, new object[3]
								{
									args.Component,
									args.IsInput,
									args.Column
								});
							}
						};
						dynamicComponent.SourceInfo += OnSourceInfo;
						dynamicComponent.DynamicColumns = hashtable;
						try
						{
							if (bThunkMode)
							{
								dynamicComponent.SetupThunk();
							}
							else
							{
								dynamicComponent.Setup();
							}
						}
						catch (ApplicationException ex)
						{
							throw new Exception(string.Format(global::AEeio.Gx7Ro.S(183709667), ex.Message, dynamicComponent.ComponentMetaData.Name), ex);
						}
						hashtable = dynamicComponent.DynamicColumns;
						arrayList.Add(dynamicComponent);
					}
					foreach (DictionaryEntry item2 in hashtable3)
					{
						int num2 = (int)item2.Key;
						PropagateColumns(num2, array2, hashtable);
					}
				}
				return arrayList;
			}

			private ArrayList FindEndComponents(bool source)
			{
				ArrayList arrayList = new ArrayList();
				IDTSComponentMetaDataCollection100 componentMetaDataCollection = ((IDTSPipeline100)dataFlowPlusImpl).ComponentMetaDataCollection;
				foreach (DynamicComponentProperties item in (DynamicComponentProperties[])(object)dataFlowPlusImpl.DynamicComponents)
				{
					IDTSComponentMetaData100 objectByID = (IDTSComponentMetaData100)Utils.GetObjectByID(componentMetaDataCollection, (int)item[global::AEeio.Gx7Ro.S(183709206)]);
					if (objectByID == null)
					{
						continue;
					}
					if (source)
					{
						if (objectByID.InputCollection.Count == 0)
						{
							arrayList.Add(item);
						}
						continue;
					}
					if (objectByID.OutputCollection.Count == 0)
					{
						arrayList.Add(item);
						continue;
					}
					if (objectByID.InputCollection.Count > 0)
					{
						bool flag = true;
						foreach (IDTSOutput100 item2 in objectByID.OutputCollection)
						{
							if (item2.IsAttached)
							{
								flag = false;
								break;
							}
						}
						if (flag)
						{
							arrayList.Add(item);
						}
					}
				}
				return arrayList;
			}

			private Hashtable GetPathComponents(DynamicComponentProperties[] components, Path[] path)
			{
				Hashtable hashtable = new Hashtable();
				Path[] array = path;
				for (int i = 0; i < array.Length; i++)
				{
					Path path2 = array[i];
					if (path2 != null)
					{
						DynamicComponentProperties value = Array.Find(components, (DynamicComponentProperties p2) => (int)p2[global::AEeio.Gx7Ro.S(183709206)] == path2.ComponentID);
						hashtable[path2.ComponentID] = value;
					}
				}
				return hashtable;
			}

			private Hashtable GetOutgoingPaths()
			{
				Hashtable hashtable = new Hashtable();
				foreach (IDTSPath100 item in ((IDTSObjectModel100)dataFlowPlusImpl).PathCollection)
				{
					int iD = item.StartPoint.Component.ID;
					if (!hashtable.Contains(iD))
					{
						hashtable[iD] = new ArrayList();
					}
					((ArrayList)hashtable[iD]).Add(item);
				}
				return hashtable;
			}

			private ArrayList GetPathsToFollow(Hashtable connectionMap, ArrayList sources, ArrayList targets)
			{
				ArrayList arrayList = new ArrayList();
				pathVisitsCollection = new Dictionary<int, int>();
				IComparer cmp = (IComparer)new CompareComponents(GetComponentOrder(connectionMap, sources, targets));
				sources.Sort(cmp);
				targets.Sort(cmp);
				foreach (DynamicComponentProperties item in sources)
				{
					foreach (DynamicComponentProperties item2 in targets)
					{
						ArrayList routes = FindRoutes(connectionMap, item, item2);
						int count4 = routes.Count;
						for (int j = 0; j < count4; j++)
						{
							int num = 0;
							IDTSPath100[] array = (IDTSPath100[])routes[j];
							int num2 = array.Length;
							for (int k = 0; k < num2; k++)
							{
								num = AddPathStep(arrayList, num, array[k], true);
								if (k == num2 - 1)
								{
									AddPathStep(arrayList, num, array[k], false);
								}
							}
						}
					}
				}
				int count = arrayList.Count;
				for (int l = 0; l < count; l++)
				{
					arrayList[l] = ((ArrayList)arrayList[l]).ToArray(typeof(Path));
				}
				return arrayList;
			}

			private ArrayList FindRoutes(Hashtable paths, DynamicComponentProperties src, DynamicComponentProperties dst)
			{
				ArrayList arrayList = new ArrayList();
				int iD = (int)src[global::AEeio.Gx7Ro.S(183709206)];
				int iD2 = (int)dst[global::AEeio.Gx7Ro.S(183709206)];
				Hashtable hashtable = new Hashtable();
				Stack stack = new Stack();
				ArrayList arrayList2 = null;
				while (FindNextRoute(paths, hashtable, stack, (ArrayList)paths[iD], iD2))
				{
					ArrayList arrayList3 = new ArrayList((ICollection)stack.ToArray());
					arrayList3.Reverse();
					if (arrayList.Count > 0 && IsSameRoute(arrayList3, (ArrayList)arrayList[arrayList.Count - 1]))
					{
						break;
					}
					arrayList.Add(arrayList3);
					stack.Clear();
					if (arrayList2 == null || arrayList2.Count < arrayList3.Count)
					{
						arrayList2 = arrayList3;
					}
				}
				int count = arrayList.Count;
				for (int i = 0; i < count; i++)
				{
					ArrayList arrayList4 = (ArrayList)arrayList[i];
					if (arrayList4.Count == arrayList2.Count)
					{
						continue;
					}
					for (int j = 0; j < arrayList2.Count && j < arrayList4.Count; j++)
					{
						IDTSPath100 iDTSPath = (IDTSPath100)arrayList2[j];
						IDTSPath100 iDTSPath2 = (IDTSPath100)arrayList4[j];
						if (iDTSPath.StartPoint.Component.ID != iDTSPath2.StartPoint.Component.ID)
						{
							arrayList4.Insert(j, null);
						}
					}
				}
				for (int k = 0; k < count; k++)
				{
					ArrayList arrayList5 = (ArrayList)arrayList[k];
					arrayList[k] = arrayList5.ToArray(typeof(IDTSPath100));
				}
				return arrayList;
			}
		}
	}
}
