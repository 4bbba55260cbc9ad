#region Using directives

using System;

using System.Text;

using System.Data;

using System.Linq;

using System.IO;


using System.Collections;

using System.Collections.Generic;

using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

using Microsoft.SqlServer.Dts.Runtime.Wrapper;

using WelreRio.SqlServer.SSIS.Res;

using ADODB;

using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;

#endregion


namespace WelreRio.SqlServer.SSIS
{
	public partial class DataFlowTaskPlus
	{
		#region DynamicDestinationComponent

		internal abstract class DynamicDestinationComponent : DynamicComponent
		{
			#region Constants

			public static class Consts
			{
				public const string IsMappingVariable = "IsMappingVariable";
				public const string Mapping = "Mapping";
			}

			#endregion

			//cached design time mapping
			private Hashtable m_mapping;

			public DynamicDestinationComponent(MainPipe pipe, IDTSConnections100 connections, 
				IDTSVariableDispenser100 dispenser, IDTSComponentEvents100 events,
				IDTSLogging100 log, DynamicComponentProperties properties)
				: base(pipe, connections, dispenser, events, log, properties) { }

			/// <summary>
			/// A destination only needs each dynamic column added as an input. AddColumn skips any
			/// column that maps to an empty name.
			/// </summary>
			public override void Setup()
			{
				ListColumns dynColumns = GetDynamicColumns();

				if (dynColumns.Count == 0)
					return;

				RemoveThunk();

				//pipeline component setup for destinations is pretty straightforward
				foreach (IDTSOutputColumn100 dynCol in dynColumns)
					AddColumn(dynCol.Name);	
			}

			/// <summary>
			/// Returns true only when a placeholder column had to be added because the input had no
			/// columns.
			/// </summary>
			public override bool SetupThunk()
			{
				//we take care of upstream components that don't expose sufficient metadata
				//for our side to generate default external metadata columns by ourselves
				//to make for a better user experience during design time

				bool noCols = false;

				RemoveThunk();

				if (GetInput().InputColumnCollection.Count == 0)
				{
					noCols = true;

					//add a placeholder column
					AddColumn(Res.DataFlowTaskPlus.InfoDynConversionExtMetaCol);

					//boolean needs no length, precision or scale
					SetColumnType(Res.DataFlowTaskPlus.InfoDynConversionExtMetaCol, DataType.DT_BOOL, 0, 0, 0, 0);	
				}

				return noCols;
			}

			#region Hook overrides

			public override void SetColumnType(string name, DataType type, int length, int prec, int scale, int codePage)
			{
				SetColumnType(GetInput(), name, type, length, prec, scale, codePage);
			}

			public override void AddColumn(string name)
			{
				AddColumn(GetInput(), name);
			}

			public override void RemoveColumn(string name)
			{
				RemoveColumn(GetInput(), name);
			}

			protected override void Restore()
			{
				ListColumns dynColumns = GetDynamicColumns();

				if (dynColumns.Count == 0)
					return;

				IDTSInput100 input = GetInput();

				foreach (IDTSOutputColumn100 dynCol in dynColumns)
				{
					// The mapped name is what AddColumn used for the input column, so removal has
					// to look it up the same way.
					string destName = GetMappedColumn(dynCol.Name);

					if (!string.IsNullOrEmpty(destName))
					{
						RemoveColumn(destName);
						WriteLog(string.Format(Res.DataFlowTaskPlus.LogDynamicRemovedColumn_2P, input.Name, destName));
					}
				}

				//make sure to refresh cached dynamic columns
				DynamicColumns = null;
			}

			#endregion

			#region Helper methods

			protected void AdjustAndLogColumn(string sourceName, IDTSOutputColumn100 srcCol, IDTSExternalMetadataColumn100 extCol)
			{
				//switch long strings to LOB types
				switch (extCol.DataType)
				{
					case DataType.DT_STR: //STR
						// Limits: strings over 8000 bytes and wide strings over 4000 characters
						// become LOB types. LOB types carry no length, so Length is set to 0.
						if (extCol.Length > 8000)
						{
							extCol.DataType = DataType.DT_TEXT;
							extCol.Length = 0;
						}
						break;
					case DataType.DT_WSTR: //WSTR
						if (extCol.Length > 4000)
						{
							extCol.DataType = DataType.DT_NTEXT;
							extCol.Length = 0;
						}
						break;
					case DataType.DT_NUMERIC: //NUMERIC
						//adjust numeric types to reasonable limits
						if (extCol.Precision > 38)
							extCol.Precision = 18;
						if (extCol.Scale > 38)
							extCol.Scale = 0;
						break;
					default:
						break;
				}

				WriteLog(string.Format(Res.DataFlowTaskPlus.LogDynamicCol_8P, 
					Res.DataFlowTaskPlus.Destination, sourceName, extCol.Name, 
					extCol.DataType, extCol.Length, 
					extCol.Precision, extCol.Scale, 
					extCol.CodePage));

				//ExcelSource will generate DT_WSTR, i.e. 250 length,
				//which is not handled right by the Excel destination
				if (srcCol.DataType == DataType.DT_WSTR && srcCol.Length == 250)
				{	
					//the dynamic pipeline component
					DynamicComponent dynComp = (DynamicComponent)
						srcCol.CustomPropertyCollection[CultureInfos.CompRef].Value;

					int length = extCol.Length,
						precision = extCol.Precision,
						scale = extCol.Scale;

					//set default values for given types
					switch (extCol.DataType)
					{
						case DataType.DT_I2:
						case DataType.DT_I4:
						case DataType.DT_R4:
						case DataType.DT_R8:
						case DataType.DT_BOOL:
						case DataType.DT_I1:
						case DataType.DT_UI1:
						case DataType.DT_UI2:
						case DataType.DT_UI4:
						case DataType.DT_I8:
						case DataType.DT_UI8:
						case DataType.DT_GUID:
						case DataType.DT_DBDATE:
							//excel destination fails if length is set
							length = 0;
							//don't require either
							precision = 0;
							scale = 0;
							break;

						case DataType.DT_BYTES:
						case DataType.DT_STR:
						case DataType.DT_WSTR:
						case DataType.DT_TEXT:
						case DataType.DT_NTEXT:
							//don't require either
							precision = 0;
							scale = 0;
							break;

						case DataType.DT_DATE:
						case DataType.DT_FILETIME:
						case DataType.DT_DBTIMESTAMP:
						case DataType.DT_DBTIME2:
						case DataType.DT_DBTIMESTAMP2:
						case DataType.DT_DBTIMESTAMPOFFSET:
							//don't require length nor precision
							length = 0;
							precision = 0;
							break;

						case DataType.DT_CY:
						case DataType.DT_DECIMAL:
						case DataType.DT_NUMERIC:
							//don't require length
							length = 0;
							break;
	                    default:
	                        break;

					}

					dynComp.SetColumnType(srcCol.Name, extCol.DataType, 
						length, precision, scale, extCol.CodePage);
				}
			}

			protected virtual void SetColumnType(IDTSInput100 input, string name, 
				DataType type, int length, int prec, int scale, int codePage)
			{
				string destName = GetMappedColumn(name);

				// An unmapped column has no destination column, so there is nothing to type.
				if (string.IsNullOrEmpty(destName))
					return;

				if (input.ExternalMetadataColumnCollection.IsUsed)
				{
					IDTSExternalMetadataColumn100 extCol = input.ExternalMetadataColumnCollection[destName];

					extCol.DataType = type;
					extCol.Length = length;
					extCol.Precision = prec;
					extCol.Scale = scale;
					extCol.CodePage = codePage;
				}
			}

			protected virtual void AddColumn(IDTSInput100 input, string name)
			{
				string destName = GetMappedColumn(name);

				//anything that we have no mapping for, we don't need it
				if (string.IsNullOrEmpty(destName))
					return;

				IDTSOutputColumn100 fromCol = GetDynamicColumns(input.ID).Get(name);

				// The input column is renamed to the destination name, so later lookups by the
				// source name have to go through GetMappedColumn again.
				IDTSInputColumn100 toCol = UseDynamicColumn(fromCol, input, DTSUsageType.UT_READONLY);

				toCol.Name = destName;

				if (input.ExternalMetadataColumnCollection.IsUsed)
				{
					IDTSExternalMetadataColumn100 extCol = 
						input.ExternalMetadataColumnCollection.New();

					//this is most of the time identical to the input column but sometimes not
					//so we might need to match it against the destination metadata afterwards
					extCol.Name = destName;

					//final relation to column
					toCol.ExternalMetadataColumnID = extCol.ID;

					//set data type/length ourselves to avoid component's differed initialization
					SetColumnType(input, name, fromCol.DataType,
						fromCol.Length, fromCol.Precision, fromCol.Scale, fromCol.CodePage);
				}
			
			}

			protected virtual void RemoveColumn(IDTSInput100 input, string name)
			{
				IDTSInputColumn100 foundCol = input.InputColumnCollection[name];

				// An ID of 0 means no external metadata column is linked.
				if(foundCol.ExternalMetadataColumnID != 0)
					input.ExternalMetadataColumnCollection.RemoveObjectByID(foundCol.ExternalMetadataColumnID);

				input.InputColumnCollection.RemoveObjectByID(foundCol.ID);
			}

			//this operates only on the design time dictionary definition and is case insensitive
			protected virtual string GetMappedColumn(string name)
			{
				// A name with no mapping entry maps to itself. An entry with an empty value blocks
				// the column.
				string destName = name;

				if (m_mapping == null)
				{
					// Several threads may start loading at the same time; the lock only serialises
					// the load, so the mapping can be loaded more than once.
					lock (g_syncRoot)
						m_mapping = GetMapping();
				}

				if (m_mapping.Contains(name))
					destName = (string)m_mapping[name];

				return destName;
			}

			#endregion

			//retrieve static columns that we can match dynamic columns with
			protected Hashtable GetExistingColumns(IDTSInput100 input)
			{
				Hashtable colsExist = new Hashtable(StringComparer.OrdinalIgnoreCase);

				IDTSInputColumnCollection100 inCols = input.InputColumnCollection;
				IDTSExternalMetadataColumnCollection100 extCols = input.ExternalMetadataColumnCollection;

				foreach (IDTSInputColumn100 col in inCols)
				{
					string extName = null;

					//some destination do not have external metadata columns
					if (col.ExternalMetadataColumnID != 0 && extCols.IsUsed)
					{
						extName = extCols.GetObjectByID(col.ExternalMetadataColumnID).Name;
					}

					// The keys are the input column names, compared case-insensitively. The value
					// is null when there is no external metadata column.
					colsExist[col.Name] = extName;
				}

				WriteLog(string.Format(Res.DataFlowTaskPlus.LogStaticCols_2P, 
					colsExist.Count, string.Join(Environment.NewLine, (string[])new ArrayList(colsExist.Keys).ToArray(typeof(string)))));

				return colsExist;
			}

			//the design time mapping engine
			//the properties here are named vice versa to the runtime properties as they stem from the old design time component
			private Hashtable GetMapping()
			{
				Hashtable hash = new Hashtable(StringComparer.OrdinalIgnoreCase);
				object mapping = null;

				// The mapping comes from either a variable or a file connection. A file connection
				// with an empty name leaves the mapping empty.
				if ((bool)GetProperty(Consts.IsMappingVariable))
				{
					mapping = GetVariable((string)GetProperty(Consts.Mapping));
				}
				else
				{
					string mappingConn = (string)GetProperty(Consts.Mapping);

					if (!string.IsNullOrEmpty(mappingConn))
					{
						//do a slurp
						mapping = File.ReadAllText(GetFileConnection(mappingConn));
					}
				}

				//this allows for an empty mapping that allows to resolve destination components downstream
				//and/or allows for later on filling in a mapping at execution time and then allow it to come through body initialization
				if (null == mapping)
					return hash;

				if (mapping is string)
				{
					hash = Utils.LoadSimpleKeyValueList((string)mapping);
				}
				else if (mapping is IDictionary)
				{
					// The IDictionary check comes before the generic dictionary check, so a type
					// that implements both takes this branch.
					hash = new Hashtable((IDictionary)mapping, StringComparer.OrdinalIgnoreCase);
				}
				else if (mapping is IDictionary<string, string>)
				{
					foreach (KeyValuePair<string, string> kvp in (IDictionary<string, string>)mapping)
						hash[kvp.Key] = kvp.Value;
				}
				else if (mapping is Recordset)
				{
					Recordset rs = (Recordset)mapping;

					if (rs.Fields.Count < 2)
						throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidParameter_4P,
							ComponentMetaData.Name, Consts.Mapping, Res.DataFlowTaskPlus.InfoTwoColumnSchema, rs.Fields.Count));

					// MoveFirst is skipped on an empty recordset, where both BOF and EOF are true,
					// because it would fail there.
					if (!rs.BOF || !rs.EOF)
						rs.MoveFirst();

					while (!rs.EOF)
					{
						string key = Convert.ToString(rs.Fields[0].Value);
						object oval = rs.Fields[1].Value;
						// Database nulls become null destinations, which block the column just as
						// an empty string does.
						string val = Utils.IsDbNull(oval) ? (string)null : Convert.ToString(oval);

						hash[key] = val;

						rs.MoveNext();
					}
				}
				else if (mapping is DataSet)
				{
					//we only process the first result set
					DataTable dt = ((DataSet)mapping).Tables[0];
					if (dt.Columns.Count < 2)
						throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidParameter_4P,
							ComponentMetaData.Name, Consts.Mapping, Res.DataFlowTaskPlus.InfoTwoColumnSchema, dt.Columns.Count));

					int rows = dt.Rows.Count;
					for (int i = 0; i < rows; i++)
					{
						DataRow row = dt.Rows[i];
						object oval = row[1];
						hash[row[0]] = Utils.IsDbNull(oval) ? (string)null : Convert.ToString(oval);
					}
				}
				else
				{
					throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidParameter_4P,
						ComponentMetaData.Name, Consts.Mapping, Res.DataFlowTaskPlus.InfoTextOrTableVar, mapping.ToString()));
				}

				if (hash.Count > 0)
				{
					StringBuilder sbMap = new StringBuilder();

					foreach (DictionaryEntry de in hash)
						sbMap.Append(string.Format("{0}{1} -> {2}", Environment.NewLine, de.Key, de.Value));

					WriteLog(string.Format(Res.DataFlowTaskPlus.LogLoadedMapping_1P, sbMap.ToString()));
				}

				//add missing mapping with empty destination names
				//making sure our incoming source columns do not get mapped by an existing name but blocked
				ArrayList hashValues = new ArrayList(hash.Values);
				foreach(string val in hashValues)
				{
					if (!string.IsNullOrEmpty(val) && !hash.Contains(val))
	 					hash[val] = string.Empty;
				}

				return hash;
			}

		}//DynamicDestinationComponent

		#endregion
	}

}//namespace
