/*
 * Builds and checks the column layout that a data-file source or destination exposes to an SSIS
 * pipeline, working from a tree of SchemaNode objects in which "fields" holds struct members and
 * "list" holds repeated elements. IsSchemaValid preprocesses and parses schema text, then walks
 * the tree and collects every rule violation into one message. The static helpers turn the tree
 * into output or input column sets: leaf nodes reached through structs become columns, and each
 * list opens a new child output or input keyed by a path ending in "_Id". Other helpers serialize
 * the tree back to JSON, convert legacy element lists, expand pipe-separated or wildcard file
 * names, and graft a dotted column path onto an existing tree.
 */
namespace WelreRio.SqlServer.SSIS
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.Specialized;
	using System.IO;
	using System.Linq;
	using System.Text;
	using WelreRio.MongoDb;
	using Microsoft.SqlServer.Dts.Runtime.Wrapper;
	using MongoDB.Bson;
	using MongoDB.Bson.IO;

	internal abstract class BaseFileHelper : IDataFileHelper
	{
		/// <summary>
		/// Lowercase legacy type names mapped to DataType values;
		/// ConvertLegacyElementsToSchemaNodes reads it after lowercasing the element type, and
		/// names missing here leave the node's type empty.
		/// </summary>
		private static readonly Dictionary<string, DataType> mapping = new Dictionary<string, DataType> {
			{ "xml", DataType.DT_WSTR },
			{ "number", DataType.DT_BOOL },
			{ "date-time", DataType.DT_UI1 },
			{ "datetime", DataType.DT_UI1 },
			{ "timestamp", DataType.DT_I1 },
			{ "timestamptz", DataType.DT_UI2 },
			{ "timespan", DataType.DT_I2 },
			{ "timestamp-ms", DataType.DT_I2 },
			{ "integer", DataType.DT_UI4 },
			{ "general", DataType.DT_I4 },
			{ "decimal", DataType.DT_UI8 },
			{ "int64", DataType.DT_I8 },
			{ "objectid", DataType.DT_DECIMAL },
			{ "long", DataType.DT_R4 },
			{ "float32", DataType.DT_R8 },
			{ "float64", DataType.DT_BYTES },
			{ "object", DataType.DT_WSTR },
			{ "varbinary", DataType.DT_NUMERIC },
			{ "bson", DataType.DT_DBTIMESTAMPOFFSET },
			{ "nvarchar", DataType.DT_DBTIMESTAMP2 },
			{ "string", DataType.DT_DBDATE },
			{ "bool", DataType.DT_DBTIME2 },
			{ "boolean", DataType.DT_DBTIME2 },
			{ "int32", DataType.DT_BYTES },
			{ "list", DataType.DT_NTEXT },
			{ "struct", DataType.DT_NTEXT }
		};

		protected BaseFileHelper()
		{
		}

		public virtual string GetFormatName()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Steps run in a fixed order: empty check, subclass preprocessing, JSON syntax check, node
		/// extraction, then rule validation. Each stage returns false with its own message, and
		/// later stages never see input that failed an earlier one.
		/// </summary>
		public bool IsSchemaValid(string schema, out string message)
		{
			if (string.IsNullOrWhiteSpace(schema))
			{
				message = _EmptySchemaError;
				return false;
			}

			string processed_schema = _PreprocessSchema(schema);

			if (!BsonHelper.IsValidJsonSyntax(processed_schema, true, out message))
				return false;

			List<SchemaNode> nodes;
			try
			{
				// The base ExtractSchemaNodes throws NotImplementedException, so without an
				// override this catch turns that into a failed validation with the exception text.
				nodes = ExtractSchemaNodes(processed_schema);
			}
			catch (Exception ex)
			{
				message = ex.Message;
				return false;
			}

			StringBuilder sb = new StringBuilder();
			if (ValidateSchemaNodes(null, nodes, sb))
			{
				message = string.Empty;
				return true;
			}
			else
			{
				// ValidateSchemaNodes writes a line break before each error, so the leading break
				// is trimmed and errors stay one per line.
				message = sb.ToString().TrimStart(new[] { '\r', '\n' });
				return false;
			}
		}

		public virtual List<SchemaNode> ExtractSchemaNodes(string schema)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Climbs the Parent chain from the node, collecting names leaf first, then reverses them.
		/// A leaf "city" inside struct "addr" at the root gives "addr.city". The climb stops at a
		/// node holding a list, so names inside a list are relative to that list.
		/// </summary>
		public static string GetColumnName(SchemaNode sn, bool skipStructInList = false)
		{
			List<string> names = new List<string>();
			__PrepareColumnName(names, sn, skipStructInList);

			names.Reverse();
			return string.Join(".", names);
		}

		public static List<RefreshColumn> GetMetadataFromSchemaNodes(List<SchemaNode> sns, bool skipStructInList = false)
		{
			List<RefreshColumn> columns = new List<RefreshColumn>();
			if (sns == null)
				return columns;

			// Only leaves reached through structs become columns; nodes under a list are left out
			// here and handled as a separate child output or input.
			columns.AddRange(_GetLeafSchemaNodes(sns).Select(sn => {
				return GetRefreshColumn(sn, GetColumnName(sn, skipStructInList));
			}));
			return columns;
		}

		public static RefreshColumn GetRefreshColumn(SchemaNode sn, string name)
		{
			DataType dataType = DataType.DT_WSTR;
			// Enum.Parse throws on a type name that is not a DataType member, so the schema is
			// expected to have passed ValidateSchemaNodes first.
			if (!string.IsNullOrWhiteSpace(sn.type))
				dataType = (DataType)Enum.Parse(typeof(DataType), sn.type);

			RefreshColumn column = new RefreshColumn
			{
				Name = name,
				DataType = dataType,
				Length = sn.length,
				Precision = sn.precision,
				Scale = sn.scale
			};

			// A string column with no length gets 250, so a blank type plus zero length yields
			// DT_WSTR(250).
			if (column.Length == 0 && column.DataType == DataType.DT_WSTR)
				column.Length = 250;

			return column;
		}

		/// <summary>
		/// metadataList maps object ids to ArrayLists of RefreshColumn, and
		/// metadataList[parentObjectId] must already hold one. Structs only extend the property
		/// path; each list adds a child entry that copies the parent's columns except "Id" and
		/// appends the list's leaf columns, then recurses with the child as parent.
		/// </summary>
		public static void PrepareChildOutputsColumns(List<SchemaNode> sns, OrderedDictionary metadataList,
			Dictionary<string, string> idObjectMap, string parentObjectId, string propertiesPath = "",
			bool isV2 = false)
		{
			if (sns == null || sns.Count == 0)
				return;

			// The V2 id columns are added to the parent before the loop below copies the parent's
			// columns into child outputs, so children inherit them.
			if (isV2 && (sns[0].Parent == null || sns[0].Parent.list != null))
			{
				__ProcessOutputParentV2(sns, metadataList, parentObjectId, propertiesPath);
			}

			foreach (SchemaNode sn in sns)
			{
				if (sn.fields != null)
				{
					string propertiesPath2 = propertiesPath + sn.name + ".";
					PrepareChildOutputsColumns(sn.fields, metadataList, idObjectMap, parentObjectId, propertiesPath2,
						isV2);
				}
				else if (sn.list != null)
				{
					// For a top-level list "Items" the key path is "Items_Id", and its leaf
					// columns are renamed by prefixing that string directly.
					string key_path = propertiesPath + sn.name + "_Id";

					List<RefreshColumn> columns = GetMetadataFromSchemaNodes(sn.list);
					foreach (RefreshColumn rc in columns)
						rc.Name = key_path + rc.Name;

					ArrayList parentMetadata = new ArrayList();
					foreach (RefreshColumn rc in (ArrayList)metadataList[parentObjectId])
					{
						if (rc.Name != "Id")
							parentMetadata.Add(rc);
					}
					parentMetadata.AddRange(columns);

					string objectId = CompositePath.GetValidObjectName(key_path, "_Id", "Outputs");
					metadataList[objectId] = parentMetadata;
					idObjectMap[objectId] = key_path;

					PrepareChildOutputsColumns(sn.list, metadataList, idObjectMap, objectId, key_path, isV2);
				}
			}
		}

		/// <summary>
		/// Adds one DT_NTEXT column to the parent's metadata for each list found at this level or
		/// inside its structs, named by the struct path plus the list name; it does not descend
		/// into lists.
		/// </summary>
		private static void __ProcessOutputParentV2(List<SchemaNode> sns, OrderedDictionary metadataList,
			string parentObjectId, string propertiesPath)
		{
			if (sns == null)
				return;

			foreach (SchemaNode sn in sns)
			{
				if (sn.fields != null)
				{
					string propertiesPath2 = propertiesPath + sn.name + ".";
					__ProcessOutputParentV2(sn.fields, metadataList, parentObjectId, propertiesPath2);
				}
				else if (sn.list != null)
				{
					RefreshColumn idColumn = new RefreshColumn
					{
						Name = propertiesPath + sn.name,
						DataType = DataType.DT_NTEXT
					};
					((ArrayList)metadataList[parentObjectId]).Add(idColumn);
				}
			}
		}

		/// <summary>
		/// Each list becomes an InputDefinition appended to idefs, and its leaves become that
		/// input's columns. With isV2, pe must be non-null whenever a list is met, because an id
		/// column is added to pe for it; the top-level call gets null by default.
		/// </summary>
		public static void PrepareChildInputsColumns(List<SchemaNode> sns, List<InputDefinition> idefs,
			string propertiesPath = "", InputDefinition pe = null, bool isV2 = false)
		{
			if (sns == null)
				return;

			foreach (SchemaNode sn in sns)
			{
				if (sn.fields != null)
				{
					string propertiesPath2;
					// In V2 a struct that is the only element of a list and shares the list's name
					// adds nothing to the path, so its members are named as if they sat in the
					// list directly.
					if (isV2 && sn.Parent != null && sn.Parent.list != null && sn.Parent.list.Count == 1 && sn.name == sn.Parent.name)
					{
						propertiesPath2 = propertiesPath;
					}
					else
					{
						propertiesPath2 = propertiesPath + sn.name + ".";
					}

					PrepareChildInputsColumns(sn.fields, idefs, propertiesPath2, pe, isV2);
				}
				else if (sn.list != null)
				{
					string path = propertiesPath + sn.name + "_Id";

					List<RefreshColumn> columns = GetMetadataFromSchemaNodes(sn.list, isV2);
					if (isV2)
					{
						// A temporary node carrying the list's name and parent lets GetColumnName
						// build the id column's name from the list's position.
						SchemaNode sn_id = new SchemaNode
						{
							name = sn.name,
							Parent = sn.Parent
						};
						RefreshColumn idColumn = new RefreshColumn
						{
							Name = GetColumnName(sn_id, true),
							DataType = DataType.DT_NTEXT
						};
						pe.Columns.Add(idColumn);
					}
					InputDefinition ide = GetInputDefinition(path, columns);
					idefs.Add(ide);

					PrepareChildInputsColumns(sn.list, idefs, path, ide, isV2);
				}
			}
		}

		/// <summary>
		/// Subclasses can override this text and the unsupported-type list below; names in that
		/// list are matched without regard to case.
		/// </summary>
		protected virtual string _EmptySchemaError {
			get {
				return Res.DataFileSource.SchemaNotSpecifiedMessage;
			}
		}

		protected virtual string[] _NotSupportedTypes {
			get {
				return new string[] { "date", "datetimeoffset" };
			}
		}

		/// <summary>
		/// Hook that lets a subclass rewrite the schema text before the JSON syntax check and
		/// extraction; the base returns it unchanged.
		/// </summary>
		protected virtual string _PreprocessSchema(string schema)
		{
			return schema;
		}

		/// <summary>
		/// Validates one sibling level and recurses, appending every error rather than stopping at
		/// the first. path is null at the root, where messages name the root resource instead.
		/// </summary>
		private bool ValidateSchemaNodes(string path, List<SchemaNode> sns, StringBuilder error)
		{
			bool isValid = true;
			List<string> names = new List<string>();

			foreach (SchemaNode sn in sns)
			{
				if (string.IsNullOrWhiteSpace(sn.name))
				{
					error.AppendLine();
					error.AppendFormat(Res.DataFileSource.EmptyNamePropertyInSchema_1P, path ?? Res.DataFileSource.Root);
					isValid = false;
				}

				string name = sn.name;
				if (string.IsNullOrWhiteSpace(name))
					name = Res.DataFileSource.EmptyName;
				string path2 = path == null ? name : path + "." + name;

				// Leaf rules as coded: length is allowed only with a blank type, "string" or
				// "varbinary"; precision only with "decimal"; scale only with the float, decimal,
				// time, datetime2 and datetimeoffset names. Strings take 0 to 4000, varbinary 1 to
				// 8000, time-like scales 0 to 7 and float scale 0 to 28.
				if (sn.fields == null && sn.list == null)
				{
					if (!string.IsNullOrWhiteSpace(sn.type))
					{
						if (!Enum.TryParse(sn.type, out DataType dt) || !Enum.IsDefined(typeof(DataType), dt))
						{
							error.AppendLine();
							error.AppendFormat(Res.DataFileSource.InvalidTypePropertyInSchema_1P, path2);
							isValid = false;
							// An unparsable or unsupported type skips the remaining checks for
							// this node, including recording its name for the duplicate check.
							continue;
						}
					}

					if (_NotSupportedTypes.Contains(sn.type, StringComparer.OrdinalIgnoreCase))
					{
						error.AppendLine();
						error.AppendFormat(Res.DataFileSource.NotSupportedTypePropertyInSchema_2P, sn.type, path2);
						isValid = false;
						continue;
					}

					if (!string.IsNullOrWhiteSpace(sn.type) && sn.type != "string" && sn.type != "varbinary" &&
						sn.length != 0)
					{
						error.AppendLine();
						error.AppendFormat(Res.DataFileSource.InvalidLengthPropertyInSchema_1P, path2);
						isValid = false;
					}
					if (sn.type != "decimal" && sn.precision != 0)
					{
						error.AppendLine();
						error.AppendFormat(Res.DataFileSource.InvalidPrecisionPropertyInSchema_1P, path2);
						isValid = false;
					}
					if (sn.type != "float" && sn.type != "decimal" && sn.type != "time" && sn.type != "datetime2" &&
						sn.type != "datetimeoffset" && sn.scale != 0)
					{
						error.AppendLine();
						error.AppendFormat(Res.DataFileSource.InvalidScalePropertyInSchema_1P, path2);
						isValid = false;
					}

					if (string.IsNullOrWhiteSpace(sn.type) || sn.type == "string")
					{
						if (sn.length < 0 || sn.length > 4000)
						{
							error.AppendLine();
							error.AppendFormat(Res.DataFileSource.ExceedingLengthPropertyInSchema_2P, 4000, path2);
							isValid = false;
						}
					}
					if (sn.type == "varbinary")
					{
						if (sn.length < 1 || sn.length > 8000)
						{
							error.AppendLine();
							error.AppendFormat(Res.DataFileSource.ExceedingLengthPropertyInSchema_2P, 8000, path2);
							isValid = false;
						}
					}
					if (sn.type == "time" || sn.type == "datetime2" || sn.type == "datetimeoffset")
					{
						if (sn.scale < 0 || sn.scale > 7)
						{
							error.AppendLine();
							error.AppendFormat(Res.DataFileSource.ExceedingScalePropertyInSchema_2P, 7, path2);
							isValid = false;
						}
					}
					if (sn.type == "float")
					{
						if (sn.scale < 0 || sn.scale > 28)
						{
							error.AppendLine();
							error.AppendFormat(Res.DataFileSource.ExceedingScalePropertyInSchema_2P, 28, path2);
							isValid = false;
						}
					}
					if (sn.type == "decimal")
					{
						// Decimal precision must be 1 to 38, and scale may not exceed it.
						// Precision 10 with scale 12 reports a limit of 10; with precision out of
						// range, the scale limit stays 38.
						int max_prec = 38;
						if (sn.precision < 1 || sn.precision > 38)
						{
							error.AppendLine();
							error.AppendFormat(Res.DataFileSource.ExceedingPrecisionPropertyInSchema_2P, 38, path2);
							isValid = false;
						}
						else
						{
							max_prec = sn.precision;
						}
						if (sn.scale < 0 || sn.scale > max_prec)
						{
							error.AppendLine();
							error.AppendFormat(Res.DataFileSource.ExceedingScalePropertyInSchema_2P, max_prec, path2);
							isValid = false;
						}
					}
				}
				else if (!string.IsNullOrWhiteSpace(sn.type) || sn.length != 0 || sn.precision != 0 || sn.scale != 0)
				{
					error.AppendLine();
					error.AppendFormat(Res.DataFileSource.ListStructTypeNotAllowed_1P, path2);
					isValid = false;
				}

				if (!string.IsNullOrWhiteSpace(sn.name))
				{
					// Duplicate names are checked only among siblings; blank names are reported
					// above and skipped here.
					if (names.Contains(sn.name))
					{
						error.AppendLine();
						error.AppendFormat(Res.DataFileSource.DuplicatedNodeName_2P, sn.name, path ?? Res.DataFileSource.Root);
						isValid = false;
					}
					else
					{
						names.Add(sn.name);
					}
				}

				if (sn.fields != null)
					isValid = ValidateSchemaNodes(path2, sn.fields, error) && isValid;
				if (sn.list != null)
					isValid = ValidateSchemaNodes(path2, sn.list, error) && isValid;
			}

			return isValid;
		}

		/// <summary>
		/// Returns nodes that have neither fields nor list, descending through structs in order but
		/// not into lists.
		/// </summary>
		private static List<SchemaNode> _GetLeafSchemaNodes(List<SchemaNode> sns)
		{
			List<SchemaNode> leaves = new List<SchemaNode>();
			if (sns == null)
				return leaves;

			foreach (SchemaNode sn in sns)
			{
				if (sn.fields == null)
				{
					if (sn.list == null)
						leaves.Add(sn);
				}
				else
				{
					leaves.AddRange(_GetLeafSchemaNodes(sn.fields));
				}
			}
			return leaves;
		}

		private static InputDefinition GetInputDefinition(string name, List<RefreshColumn> columns)
		{
			InputDefinition id = new InputDefinition();
			id.Name = CompositePath.GetValidObjectName(name, "_Id", "Inputs");
			id.HasSideEffects = true;
			id.Columns = columns;

			// The unsanitized path is kept in the "Sequence" property, while Name holds the form
			// returned by CompositePath.
			id.Properties = new PropertyDefinition[] {
				new PropertyDefinition {
					Name = "Sequence",
					Description = "Description",
					Value = name
				}
			};

			return id;
		}

		private static void __PrepareColumnName(List<string> names, SchemaNode sn, bool skipStructInList)
		{
			if (sn == null)
				return;
			if (sn.list != null)
				return;
			// Applied only when skipStructInList is set, this stops the climb at a struct that is
			// the sole, same-named element of a list, so neither the struct nor the list name
			// appears.
			if (skipStructInList && sn.fields != null && sn.Parent != null &&  sn.Parent.list != null && sn.Parent.list.Count == 1 && sn.name == sn.Parent.name)
				return;

			names.Add(sn.name);

			__PrepareColumnName(names, sn.Parent, skipStructInList);
		}

		/// <summary>
		/// Serializes the nodes with ToBsonDocument, strips defaults, and returns indented JSON.
		/// </summary>
		public static string GetSchemaJsonFromNodes(List<SchemaNode> sns)
		{
			BsonArray ba = new BsonArray(sns.Select(sn => sn.ToBsonDocument()));
			__RemoveSchemaDefaultProperties(ba);
			return Utils.FormatJsonPretty(ba.ToJson());
		}

		private static void __RemoveSchemaDefaultProperties(BsonValue bv)
		{
			if (bv is BsonArray v_arr)
			{
				foreach (BsonValue v in v_arr)
					__RemoveSchemaDefaultProperties(v);
				return;
			}

			if (bv is BsonDocument v_doc)
			{
				// A "type" of "string" is removed, and a length of 250 is removed only together
				// with it; fields and list are then processed recursively.
				if (v_doc.TryGetValue("type", out BsonValue v_tp) && v_tp.IsString && v_tp.AsString == "string")
				{
					v_doc.Remove("type");
					if (v_doc.TryGetValue("length", out BsonValue v_len) && v_len.ToInt32() == 250)
						v_doc.Remove("length");
				}
				if (v_doc.TryGetValue("fields", out BsonValue v_fld))
					__RemoveSchemaDefaultProperties(v_fld);
				if (v_doc.TryGetValue("list", out BsonValue v_lst))
					__RemoveSchemaDefaultProperties(v_lst);
			}
		}

		public static List<SchemaNode> ConvertLegacyElementsToSchemaNodes(List<LegacySchemaElement> lses)
		{
			List<SchemaNode> sns = new List<SchemaNode>();
			foreach (LegacySchemaElement ls in lses)
			{
				SchemaNode sn = new SchemaNode
				{
					name = ls.Name,
					length = ls.Length,
					precision = ls.Precision,
					scale = ls.Scale
				};
				string tp = ls.Type?.ToLower();
				// "list" and "struct" become containers only when Fields is non-null; otherwise
				// they are looked up in the mapping like any other type name.
				if (tp == "list" && ls.Fields != null)
				{
					sn.list = ConvertLegacyElementsToSchemaNodes(ls.Fields);
				}
				else if (tp == "struct" && ls.Fields != null)
				{
					sn.fields = ConvertLegacyElementsToSchemaNodes(ls.Fields);
				}
				else if (tp != null && mapping.TryGetValue(tp, out DataType dt))
				{
					sn.type = dt.ToString();

					if (sn.type == "string" && sn.length == 0)
						sn.length = 500;
					if (sn.type == "decimal")
					{
						if (sn.precision == 0)
							sn.precision = 18;
						if (sn.scale == 0)
							sn.scale = 2;
					}
				}
				sns.Add(sn);
			}
			return sns;
		}

		/// <summary>
		/// Returns the first entry of a pipe-separated list, the first wildcard match, or the name
		/// itself. Only the first pipe entry is considered, so an empty wildcard match there gives
		/// an empty string even if later entries would match; null also gives empty.
		/// </summary>
		public static string GetFirstFile(string fileName)
		{
			if (fileName == null)
				return string.Empty;

			if (fileName.Contains("|"))
			{
				string[] files = fileName.Split(new char[] { '|' });
				if (files.Length != 0)
					return GetFirstFile(files[0]);
			}
			else if (Utils.IsWildcard(fileName))
			{
				using (IEnumerator<string> enumerator2 = Utils.GetFilesWildcard(fileName).GetEnumerator())
				{
					if (enumerator2.MoveNext())
					{
						return enumerator2.Current;
					}
				}
			}
			else
			{
				return fileName;
			}

			return string.Empty;
		}

		/// <summary>
		/// Lazily yields each pipe-separated entry, expanding wildcards and passing other names
		/// through without checking that they exist.
		/// </summary>
		public static IEnumerable<string> GetAllFiles(string fileName)
		{
			if (fileName.Contains("|"))
			{
				string[] files = fileName.Split(new char[] { '|' });
				foreach (string file in files)
				{
					foreach (string f in GetAllFiles(file))
					{
						yield return f;
					}
				}
			}
			else
			{
				if (Utils.IsWildcard(fileName))
				{
					foreach (string path in Utils.GetFilesWildcard(fileName))
					{
						yield return path;
					}
				}
				else
				{
					yield return fileName;
				}
			}
		}
		/// <summary>
		/// Returns null for a single plain name so callers can open it themselves; otherwise the
		/// streams are opened immediately and the caller owns and must dispose them all. Inside a
		/// pipe list, plain entries are opened here.
		/// </summary>
		public static IEnumerable<FileStream> GetEnumerableMultipleFiles(string fileName)
		{
			if (fileName.Contains("|"))
			{
				List<FileStream> fls = new List<FileStream>();
				string[] files = fileName.Split(new char[] { '|' });
				foreach (string file in files)
				{
					IEnumerable<FileStream> ff = GetEnumerableMultipleFiles(file);
					if (ff == null)
						fls.Add(File.OpenRead(file));
					else
						fls.AddRange(ff);
				}
				return fls;
			}
			else if (Utils.IsWildcard(fileName))
			{
				List<FileStream> fls = new List<FileStream>();
				foreach (string path in Utils.GetFilesWildcard(fileName))
				{
					fls.Add(File.OpenRead(path));
				}
				return fls;
			}
			return null;
		}

		/// <summary>
		/// Walks the dotted path from sn, creating missing structs, lists and the final leaf, where
		/// a "_Id" part marks the preceding part as a list. For "Items._Id.Price", "Items" gets a
		/// list and "Price" becomes a leaf inside it. The starting node needs a non-null fields or
		/// list, since lookups run on whichever is set.
		/// </summary>
		public static void AddColumnToSchema(SchemaNode sn, bool isV2,  string path, string type, int length,
			int precision, int scale)
		{
			string[] parts = __ClearPath(path).Split(new[] { '.' });
			SchemaNode curr = sn;
			for (int i = 0; i < parts.Length; i++)
			{
				string part = parts[i];

				if (part == "_Id")
					continue;

				bool isList = false;
				// A part counts as a list only when the next part is "_Id" and that "_Id" is not
				// the final part.
				if (i + 1 < parts.Length - 1)
				{
					isList = parts[i + 1] == "_Id";
				}

				bool isLast = i == parts.Length - 1;

				List<SchemaNode> cns = curr.fields ?? curr.list;
				var csn = cns.FirstOrDefault(k => k.name == part);


				// In V2 a list whose first element is a same-named struct holds its members in
				// that struct, so when a later "_Id" follows, the lookup moves into that struct's
				// fields.
				if (isV2 && curr.list != null && curr.list.Count > 0 && curr.list[0].fields != null &&
				    curr.list[0].name == curr.name)
				{
					for (int j = i + 1; j < parts.Length; j++)
					{
						if (parts[j] == "_Id")
						{
							cns = curr.list[0].fields;
							csn = cns.FirstOrDefault(q => q.name == part);
							break;
						}
					}
				}

				if (csn == null)
				{
					csn = new SchemaNode
					{
						name = part
					};
					if (isLast)
					{
						csn.type = type;
						csn.length = length;
						csn.precision = precision;
						csn.scale = scale;
					}
					else
					{
						if (isList)
						{
							csn.list = new List<SchemaNode>();
						}
						else
						{
							csn.fields = new List<SchemaNode>();
						}
					}

					cns.Add(csn);
				}
				else
				{
					if (isList)
					{
						if (csn.list == null)
						{
							csn.list = new List<SchemaNode>();
							csn.type = string.Empty;
							csn.length = 0;
							csn.precision = 0;
							csn.scale = 0;
						}
					}
					else
					{
						if (isLast)
						{
							// In V2 an existing struct node with the final name receives a new
							// same-named leaf inside it.
							if (isV2 && csn.fields != null)
							{
								SchemaNode sn2 = new SchemaNode { name = part, type = type, length = length, precision = precision, scale = scale };
								csn.fields.Add(sn2);
							}
						}
						else
						{
							if (csn.fields == null)
							{
								if (isV2)
								{
									// In V2 a leaf turned into a struct keeps a copy of itself as
									// its first member before its own type settings are cleared.
									SchemaNode sn2 = new SchemaNode(csn);
									csn.fields = new List<SchemaNode>() { sn2 };
								}
								else
								{
									csn.fields = new List<SchemaNode>();
								}
								csn.type = string.Empty;
								csn.length = 0;
								csn.precision = 0;
								csn.scale = 0;
							}
						}
					}
				}

				curr = csn;
			}
		}

		/// <summary>
		/// Turns "[0]." and "[0]" into dots and an escaped "\." into "_", so index markers and
		/// escaped dots do not produce extra path parts.
		/// </summary>
		private static string __ClearPath(string path)
		{
			return path.Replace("[0].", ".").Replace("[0]", ".").Replace("\\.", "_");
		}
	}
}
