/*
 * Maps an SData resource kind onto a flat property and record model, and reads, creates, updates
 * and deletes its records through an SData service. The schema must be assigned through Schema
 * before any method runs, because property lists, resource kind names and nested types are all
 * looked up there. A name with dots, such as "Invoices.Lines", selects a child collection inside
 * one root record: reads then fetch the root with its collections included, and writes refuse
 * composite names except through UpdateComposite. Create, Update and Delete return one entry per
 * record, either its key or an HttpStatusCode, and 203 marks a response that carries no status.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using WelreRio.AddressDB;
using WelreRio.SqlServer.SSIS;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Sage.SData.Client.Atom;
using Sage.SData.Client.Core;
using Sage.SData.Client.Extensions;
using Sage.SData.Client.Framework;
using Sage.SData.Client.Metadata;

using HttpMethod = Sage.SData.Client.Framework.HttpMethod;

namespace WelreRio.Sage
{
	class Entity : IEntity
	{
		#region Fields

		private SDataService m_service;
		private SDataSchema m_schema;
		private string m_name;
		/// <summary>
		/// Cached list item name of the final type in Name, filled on the first call to _GetEntity
		/// and reused after that.
		/// </summary>
		private string m_entity = null;

		#endregion

		#region Constructor

		public Entity(SDataService service)
		{
			m_service = service;
		}

		#endregion

		/// <summary>
		/// Pages through a collection request, where Count is the page size and StartIndex is the
		/// running 1-based position of the current record.
		/// </summary>
		public class FeedEnumator : IEnumerator
		{
			private SDataResourceCollectionRequest m_req;
			private AtomFeed m_feed;

			public FeedEnumator(SDataResourceCollectionRequest req)
			{
				m_req = req;
			}

			public object Current
			{
				get
				{
					if(m_feed == null)
					{
						throw new InvalidOperationException("Enum not initialized.");
					}
					// The position within the current page comes from the same formula as
					// MoveNext, so record 101 with Count 100 maps to index 0 of the second page.
					return m_feed[(int)(m_req.StartIndex - 1) % (int)m_req.Count];
				}
			}

			public bool MoveNext()
			{
				// Trace with Count 100: the first call raises StartIndex from 0 to 1, pos is 0 and
				// page one is read; calls 2 to 100 give pos 1 to 99; call 101 gives pos 0 again
				// and reads the next page at StartIndex 101.
				int pos = (int)(++m_req.StartIndex - 1) % (int)m_req.Count;
				if(pos == 0)
				{
					m_feed = m_req.Read();
				}
				int count = m_feed.Entries.Count;
				// A short last page ends the enumeration once pos passes its entry count, and an
				// empty page ends it at once.
				return count > 0 && pos < count;
			}

			public void Reset()
			{
				// Clearing the feed makes Current throw until MoveNext runs again, and StartIndex
				// 0 makes that next MoveNext read the first page.
				m_req.StartIndex = 0;
				m_feed = null;
			}
		}

		#region Public Properties

		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public bool IsComposite
		{
			// A dot in the name marks a child collection path, which switches Read, Create,
			// Update, Delete and UpdateComposite to their composite rules.
			get { return m_name.Contains("."); }
		}

		#endregion

		#region Public Methods

		public IProperty[] GetProperties()
		{
			ArrayList list = new ArrayList();
			// The root is the list item type of the last segment in Name, so a composite entity
			// lists the fields of its child records.
			_GetProperties(_GetEntity() + "--type", string.Empty, false, list);
			return (IProperty[])list.ToArray(typeof(IProperty));
		}

		/// <summary>
		/// Flattens a schema type into properties. Each level starts with its own synthetic string
		/// Key, and fields of single related records are added with dotted prefixes such as
		/// "Customer.Name" and marked read-only.
		/// </summary>
		private void _GetProperties(string entity, string root, bool readOnly, ArrayList result)
		{
			Property p = null;
			p = _NewStringProperty(root + "Key");
			p.IsKey = true;
			result.Add(p);
			SDataSchemaComplexType schema = m_schema.ComplexTypes[entity];
			foreach (SDataSchemaProperty sp in schema.Properties)
			{
				SDataSchemaValueProperty vp;
				SDataSchemaRelationshipProperty rp;
				String rootNew;
				DataType t;

				if (sp is SDataSchemaValueProperty)
				{
					vp = (SDataSchemaValueProperty)sp;

					p = new Property();
					p.Name = root + vp.Name;
					// Only unique keys at the top level count as keys, so key fields of related
					// records stay ordinary columns.
					p.IsKey = string.IsNullOrEmpty(root) && vp.IsUniqueKey;
					p.IsReadOnly = readOnly || vp.IsReadOnly;
					t = WelreRio.SqlServer.SSIS.Utils.GetDataTypeFromXmlType(vp.Type.QualifiedName.Name);
					p.PropertyType = (int)t;
					p.Length = vp.MaxLength;	
					p.Precision = vp.TotalDigits;
					if (t == DataType.DT_NUMERIC && p.Precision == 0)
						p.Precision = 17;
					p.Scale = vp.FractionDigits;	
					p.RawProperty = vp;
					result.Add(p);
				}
				else if (sp is SDataSchemaRelationshipProperty)
				{
					rp = (SDataSchemaRelationshipProperty)sp;

					// Collections are never flattened. The recursion into single related records
					// stops once Connection.CompositeDepth of the current prefix goes above 1.
					if (!rp.IsCollection && Connection.CompositeDepth(root) <= 1) // add depth to avoid infinite recursion
					{
						rootNew = root + rp.Name + ".";
						_GetProperties(rp.Type.QualifiedName.Name, rootNew, true, result);
					}
				}
				else
				{
					throw new Exception(string.Format(Res.Common.UnhandledType_1P, sp.GetType().Name));
				}
			}
		}

		/// <summary>
		/// Turns text of the form "name=value", one pair per line, into query values. Each line is
		/// split at its first '=', so "where=Qty=1" gives the name "where" and the value "Qty=1".
		/// Blank lines are skipped.
		/// </summary>
		private void _SetupQueryParams(string source, IDictionary<string, string> target)
		{
			// unescape special char
			source = Regex.Unescape(source);

			string[] a1 = source.Split(new string[] { "\n" }, StringSplitOptions.None);
			foreach (string s in a1)
			{
				string s1 = s.Trim();
				if (!string.IsNullOrEmpty(s1))
				{
					int pos = s1.IndexOf("=");
					string name = s1.Substring(0, pos);
					string value = s1.Substring(pos + 1);
					target.Add(name, value);
				}
			}
		}

		private Property _NewStringProperty(string name)
		{
			// Key columns use a wide string type of length 500 whatever the server's key format
			// is.
			return new Property() { Name = name, PropertyType = (int)DataType.DT_WSTR, Length = 500 };
		}

		/// <summary>
		/// Writes a dotted path into a payload. Each segment before the last must be a relationship
		/// property in the current schema type, and a missing nested payload is created under that
		/// name. For example, "Customer.Name" creates a Customer payload if needed and then sets
		/// Name in it.
		/// </summary>
		public void SetPropertyValue(object entity, string property, string value)
		{
			if (entity == null)
			{
				throw new ArgumentNullException("entity");
			}
			if (string.IsNullOrEmpty(property))
			{
				throw new ArgumentNullException("property");
			}
			SDataPayload payload = entity is AtomEntry ? ((AtomEntry)entity).GetSDataPayload() : (SDataPayload)entity;
			SDataSchemaComplexType schema = m_schema.ComplexTypes[payload.ResourceName + "--type"];
			string[] a1 = property.Split(new string[] { "." }, StringSplitOptions.None);
			int len = a1.Length;
			for (int i = 0; i < len; i++)
			{
				string s = a1[i];
				if (i == len - 1)
				{
					// A final "Key" segment, matched without regard to case, sets the payload key
					// instead of a value entry.
					if (s.Equals("Key", StringComparison.OrdinalIgnoreCase))
					{
						payload.Key = value;
					}
					else
					{
						payload.Values[s] = value;
					}
				}
				else
				{
					// The schema is advanced at every level, so a missing level below an existing
					// one is looked up in its own type.
					SDataSchemaRelationshipProperty rp = (SDataSchemaRelationshipProperty)schema.Properties[s];
					if (!payload.Values.ContainsKey(s))
					{
						payload.Values.Add(s, _NewPayload(rp.Name));
					}
					schema = m_schema.ComplexTypes[rp.Type.QualifiedName.Name];
					payload = (SDataPayload)payload.Values[s];
				}
			}
		}

		/// <summary>
		/// Reads a dotted path and returns null as soon as a segment is absent. The final value is
		/// cast to string, so a path must end on a plain value or on Key.
		/// </summary>
		public string GetPropertyValue(object entity, string property)
		{
			if (entity == null)
			{
				throw new ArgumentNullException("entity");
			}
			if (string.IsNullOrEmpty(property))
			{
				throw new ArgumentNullException("property");
			}
			Object result = null;
			SDataPayload payload = entity is AtomEntry ? ((AtomEntry)entity).GetSDataPayload() : (SDataPayload)entity;
			string[] a1 = property.Split(new string[] { "." }, StringSplitOptions.None);
			int len = a1.Length;
			for (int i = 0; i < len; i++)
			{
				string s = a1[i];
				if (i == len - 1)
				{
					if (s.Equals("Key", StringComparison.OrdinalIgnoreCase))
					{
						return payload.Key;
					}
				}
				if (!payload.Values.ContainsKey(s))
				{
					return null;
				}
				result = payload.Values[s];
				if (result is SDataPayload)
				{
					payload = (SDataPayload)result;
				}
			}
			return (string)result;
		}

		public IEnumerator Read(object query, int batchSize)
		{
			if (IsComposite)
			{
				// For a composite entity the query is not a filter. It is the record id, which
				// _GetCompositeData splits and resolves.
				return _GetCompositeData(query);
			}

			SDataResourceCollectionRequest req = new SDataResourceCollectionRequest(m_service);
			req.ResourceKind = m_schema.ResourceTypes[this.Name].PluralName;
			_SetupQueryParams(query.ToString(), req.QueryValues);
			// StartIndex starts at 0 so that the first MoveNext moves it to 1 and reads the first
			// page.
			req.StartIndex = 0;
			req.Count = batchSize;

			return new FeedEnumator(req);
		}

		public object NewEntity()
		{
			AtomEntry entry = new AtomEntry();
			Collection<ISyndicationExtension> exts = new Collection<ISyndicationExtension>();
			entry.Extensions = exts;
			exts.Add(new SDataHttpExtension());
			SDataExtensionContext ctx = new SDataExtensionContext();
			// The empty payload is named after the list item type of the last name segment, which
			// is the same type that GetProperties describes.
			ctx.Payload = _NewPayload(_GetEntity());
			SDataExtension sde = new SDataExtension();
			sde.Context = ctx;
			exts.Add(sde);
			entry.Authors.Add(new AtomPersonConstruct(Res.Common.LibraryTitle));
			return entry;
		}

		/// <summary>
		/// Posts new records, either a sequence of entries as one batch or a single entry. The
		/// result holds one key or status per entry returned by the server.
		/// </summary>
		public object[] Create(object entity)
		{
			if (this.IsComposite)
			{
				throw new Exception(Res.Connections.CompositeObject);
			}

			ArrayList res = new ArrayList();

			SDataSingleResourceRequest rootReq = new SDataSingleResourceRequest(m_service);
			rootReq.ResourceKind = m_schema.ResourceTypes[this.Name].PluralName;
			string rootUrl = rootReq.ToString();

			if (entity is IEnumerable)
			{
				using(SDataBatchRequest batch = new SDataBatchRequest(m_service))
				{
					batch.ResourceKind = rootReq.ResourceKind;

					IEnumerable list = (IEnumerable)entity;
					foreach (AtomEntry item in list)
					{
						SDataPayload payload = item.GetSDataPayload();

						// Nested collections receive URIs under the collection URL before posting,
						// so the server can place their items.
						_SetupPayloadUrl(rootUrl, payload);;

						SDataBatchRequestItem bri = new SDataBatchRequestItem();
						bri.Url = rootUrl;
						bri.Method = HttpMethod.Post;
						bri.Entry = item;
						batch.Items.Add(bri);
					}
					AtomFeed f = batch.Commit();
					res = _GetResult(f);
				}
			}
			else if(entity is AtomEntry)
			{
				AtomEntry item = (AtomEntry)entity;
				SDataPayload payload = item.GetSDataPayload();

				_SetupPayloadUrl(rootUrl, payload);

				AtomEntry i = m_service.CreateEntry(rootReq, item);
				AtomFeed f = new AtomFeed();
				f.AddEntry(i);
				res = _GetResult(f);
				// A single create response without an HTTP status is counted as a success, so the
				// default 203 from _GetResult is replaced with the new key.
				if (i.GetSDataHttpStatus() == null)
					res[0] = i.GetSDataPayload().Key;
			}
			else
			{
				throw new Exception("Unhandled entity.");
			}

			return res.ToArray();
		}

		public object[] Update(object entity)
		{
			if (this.IsComposite)
			{
				throw new Exception(Res.Connections.CompositeObject);
			}

			ArrayList res = new ArrayList();

			SDataSingleResourceRequest rootReq = new SDataSingleResourceRequest(m_service);
			rootReq.ResourceKind = m_schema.ResourceTypes[this.Name].PluralName;

			if (entity is IEnumerable)
			{
				using(SDataBatchRequest batch = new SDataBatchRequest(m_service))
				{
					batch.ResourceKind = rootReq.ResourceKind;

					IEnumerable list = (IEnumerable)entity;
					foreach (AtomEntry item in list)
					{
						SDataPayload payload = item.GetSDataPayload();
						// Each record is addressed by its quoted key. The ETag goes with it, and
						// the entry id is set to the same URL.
						rootReq.ResourceSelector = string.Format("'{0}'", payload.Key);
						string rootUrl = rootReq.ToString();
						_SetupPayloadUrl(rootUrl, payload);

						SDataBatchRequestItem bri = new SDataBatchRequestItem();
						bri.Url = rootUrl;
						bri.Method = HttpMethod.Put;
						bri.Entry = item;
						bri.ETag = item.GetSDataHttpETag();
						item.Id = new AtomId(new Uri(bri.Url));
						batch.Items.Add(bri);
					}
					AtomFeed f = batch.Commit();
					res = _GetResult(f);
				}
			}
			else if (entity is AtomEntry)
			{
				AtomEntry item = (AtomEntry)entity;
				SDataPayload payload = item.GetSDataPayload();
				rootReq.ResourceSelector = string.Format("'{0}'", payload.Key);
				string rootUrl = rootReq.ToString();

				_SetupPayloadUrl(rootUrl, payload);

				AtomEntry i = m_service.UpdateEntry(rootReq, item);
				AtomFeed f = new AtomFeed();
				f.AddEntry(i);
				res = _GetResult(f);
				if (i.GetSDataHttpStatus() == null)
					res[0] = i.GetSDataPayload().Key;
			}
			else
			{
				throw new Exception("Unhandled entity.");
			}

			return res.ToArray();
		}

		/// <summary>
		/// Appends child entries to a nested collection inside an already loaded root entry. Here
		/// id holds only the keys of the intermediate levels, separated by semicolons. For Name
		/// "Orders.Lines.Details" and id "L1", the Lines collection is searched for key L1 and the
		/// list is added to that line's Details collection.
		/// </summary>
		public void UpdateComposite(object entity, string id, object[] list)
		{
			if (!this.IsComposite)
			{
				throw new Exception(Res.Connections.NotCompositeObject);
			}

			string[] a1 = this.Name.Split(new string[] { "." }, StringSplitOptions.None);
			string[] a2 = id.Split(new string[] { ";" }, StringSplitOptions.None);

			SDataPayload payload = ((AtomEntry)entity).GetSDataPayload();

			SDataSchemaComplexType schema = m_schema.ComplexTypes[a1[0] + "--type"];

			SDataPayloadCollection plist = null;

			for(int i = 1; i < a1.Length; i++)
			{
				string entityName = a1[i];
				SDataSchemaProperty sp = schema.Properties[entityName];
				schema = m_schema.ComplexTypes[sp.Type.QualifiedName.Name];

				if (payload.Values.ContainsKey(entityName))
				{
					plist = payload.Values[entityName] as SDataPayloadCollection;
				}
				else
				{
					// A collection missing from the payload is created empty and flagged
					// DeleteMissing.
					plist = new SDataPayloadCollection();
					plist.ResourceName = schema.ListItemName;
					plist.DeleteMissing = true;
					payload.Values[entityName] = plist;
				}

				if (i == a1.Length - 1) // last?
				{
					break;
				}

				// Level i uses id part i-1, so an id with fewer parts than intermediate levels is
				// rejected here.
				if (a2.Length == i-1)
				{
					throw new Exception(Res.Connections.IncompleteCompositeId);
				}

				string id2 = a2[i-1];

				bool found = false;
				foreach (SDataPayload subentity in plist)
				{
					if (subentity.Key.Equals(id2))
					{
						payload = subentity;
						found = true;
						break;
					}
				}
				if (!found)
				{
					throw new Exception(string.Format(Res.Connections.ObjectNotFoundForKey_1P, id2));
				}
			}

			foreach (AtomEntry item in list)
			{
				SDataPayload subentity = item.GetSDataPayload();
				plist.Add(subentity);
			}
		}

		/// <summary>
		/// Deletes records by key. The result starts with one key per entry, and a position is
		/// replaced by the server status when that status is present and not 200.
		/// </summary>
		public object[] Delete(object entity)
		{
			if (this.IsComposite)
			{
				throw new Exception(Res.Connections.CompositeObject);
			}

			ArrayList res = new ArrayList();

			SDataSingleResourceRequest rootReq = new SDataSingleResourceRequest(m_service);
			rootReq.ResourceKind = m_schema.ResourceTypes[this.Name].PluralName;

			if (entity is IEnumerable)
			{
				using (SDataBatchRequest batch = new SDataBatchRequest(m_service))
				{
					batch.ResourceKind = rootReq.ResourceKind;

					IEnumerable list = (IEnumerable)entity;
					foreach (AtomEntry item in list)
					{
						SDataPayload payload = item.GetSDataPayload();
						rootReq.ResourceSelector = string.Format("'{0}'", payload.Key);
						res.Add(payload.Key);

						SDataBatchRequestItem bri = new SDataBatchRequestItem();
						bri.Url = rootReq.ToString();
						bri.Method = HttpMethod.Delete;
						batch.Items.Add(bri);
					}
					AtomFeed f = batch.Commit();
					int i = 0;
					// This pairing assumes the batch response lists its entries in request order.
					foreach (AtomEntry item in f.Entries)
					{
						object status = item.GetSDataHttpStatus();
						if(status != null && (HttpStatusCode)status != HttpStatusCode.OK)
						{
							res[i] = status;
						}
						i++;
					}
				}
			}
			else if (entity is AtomEntry)
			{
				AtomEntry item = (AtomEntry)entity;
				SDataPayload payload = item.GetSDataPayload();
				rootReq.ResourceSelector = string.Format("'{0}'", payload.Key);
				bool ret = m_service.DeleteEntry(rootReq, item);
				if (ret)
				{
					res.Add(payload.Key);
				}
				else // consistent with SOAP and batch error
				{
					// A failed single delete reports 203, the same marker _GetResult uses for a
					// response without a status.
					res.Add(HttpStatusCode.NonAuthoritativeInformation);
				}
			}
			else
			{
				throw new Exception("Unhandled entity.");
			}

			return res.ToArray();
		}

		#endregion

		#region Public Properties

		public SDataSchema Schema
		{
			set { m_schema = value; }
			get { return m_schema; }
		}

		#endregion

		#region Private Methods

		private SDataPayload _NewPayload(string name)
		{
			return new SDataPayload() { Namespace = m_schema.TargetNamespace, ResourceName = name };
		}

		/// <summary>
		/// Converts a response feed into the result list: the key for 200, the status code
		/// otherwise, and 203 when an entry has no status at all.
		/// </summary>
		private ArrayList _GetResult(AtomFeed feed)
		{
			ArrayList list = new ArrayList();
			foreach (AtomEntry item in feed.Entries)
			{
				object status = item.GetSDataHttpStatus();
				if(status == null)
				{
					status = HttpStatusCode.NonAuthoritativeInformation;
				}
				if ((HttpStatusCode)status == HttpStatusCode.OK)
				{
					list.Add(item.GetSDataPayload().Key);
				}
				else
				{
					list.Add(status);
				}
			}
			return list;
		}

		/// <summary>
		/// Walks the segments of Name from the root type through each property's type and returns
		/// the list item name of the last type. For "Invoices.Lines" this is the item name of the
		/// type of the Lines property. The result is cached in m_entity.
		/// </summary>
		private string _GetEntity()
		{
			if (string.IsNullOrEmpty(m_entity))
			{
				string[] a1 = this.Name.Split(new string[] {"."}, StringSplitOptions.None);
				
				// entity can be composite, e.g. "Invoices.Lines"
				SDataSchemaComplexType schema = m_schema.ComplexTypes[a1[0] + "--type"];

				// need to get the last "property" so it's easier to handle error
				// %xxx.%yyy => the last "%yyy" provides the entity
				if (this.IsComposite)
				{
					for (int i = 1; i < a1.Length; i++)
					{
						string entityName = a1[i];
						if(schema == null)
						{
							break;
						}
						SDataSchemaProperty sp = schema.Properties[entityName];
						schema = m_schema.ComplexTypes[sp.Type.QualifiedName.Name];
					}
				}

				if(schema == null)
				{
					throw new Exception(Res.Connections.InvalidEntity);
				}
				m_entity = schema.ListItemName;
			}
			return m_entity;
		}

		/// <summary>
		/// The id is either "rootKey;childKey;..." or an entry or payload whose Key is the root
		/// key. The root is read with a where clause on id, and the remaining segments are joined
		/// with "/" into include, so "Orders.Lines.Details" includes "Lines/Details". The nested
		/// ids then select one child per intermediate level, and the collection at the last level
		/// is enumerated.
		/// </summary>
		private IEnumerator _GetCompositeData(object id)
		{
			SDataPayloadCollection list = null;
			string[] a1 = this.Name.Split(new string[] { "." }, StringSplitOptions.None);
			string[] a2 = null;
			
			if (id is string)
			{
				a2 = id.ToString().Split(new string[] { ";" }, StringSplitOptions.None);
			}
			else
			{
				SDataPayload entityx = id is AtomEntry ? ((AtomEntry)id).GetSDataPayload() : (SDataPayload)id;
				a2 = new string[] { entityx.Key };
			}

			// fetch the root entity with related collections
			SDataResourceCollectionRequest req = new SDataResourceCollectionRequest(m_service);
			req.ResourceKind = m_schema.ResourceTypes[a1[0]].PluralName;
			// Single quotes in the key are doubled so they stay inside the quoted literal.
			req.QueryValues["where"] = string.Format("id eq '{0}'", a2[0] == null ? null : a2[0].Replace("'", "''"));
			req.QueryValues["include"] = string.Join("/", a1, 1, a1.Length - 1);
			req.StartIndex = 0;
			req.Count = 1;
			AtomFeed feed = req.Read();
			if (feed.Entries.Count == 0)
			{
				throw new Exception(string.Format(Res.Connections.ObjectNotFoundForKey_1P, a2[0]));
			}

			SDataPayload entity = feed.Entries[0].GetSDataPayload();

			// the first id selects the root entity, so nested ids start at index 1
			int j = 1;
			for(int i = 1; i < a1.Length; i++)
			{
				string entityName = a1[i];
				object item = null;
				// A segment absent from the payload is passed over, and list keeps the last
				// collection that was found.
				if (entity.Values.TryGetValue(entityName, out item))
				{
					list = item as SDataPayloadCollection;

					if (i == a1.Length - 1) // last?
					{
						break;
					}

					// Nested ids are consumed through j, one per intermediate level, so a missing
					// part is rejected here.
					if (a2.Length == j)
					{
						throw new Exception(Res.Connections.IncompleteCompositeId);
					}

					string id2 = a2[j];
					j++;
					// If no child matches the key, an exception is thrown.
					bool found = false;
					foreach (SDataPayload subentity in list)
					{
						if (subentity.Key.Equals(id2))
						{
							entity = subentity;
							found = true;
							break;
						}
					}
					if (!found)
					{
						throw new Exception(string.Format(Res.Connections.ObjectNotFoundForKey_1P, id2));
					}
				}
			}

			return list.GetEnumerator();
		}

		/// <summary>
		/// Gives every nested collection a URI of the form parent/propertyName and recurses into
		/// its items. An item with a key is addressed by that key in quotes, and an item without
		/// one gets an empty selector, which addresses the collection itself.
		/// </summary>
		private void _SetupPayloadUrl(string parent, SDataPayload payload)
		{
			SDataSingleResourceRequest req = new SDataSingleResourceRequest(m_service);
			
			foreach (KeyValuePair<string, object> kvp in payload.Values)
			{
				SDataPayloadCollection sdpc = kvp.Value as SDataPayloadCollection;
				if (sdpc != null)
				{
					sdpc.Uri = new Uri(string.Format("{0}/{1}", parent, kvp.Key));
					req.ResourceKind = m_schema.ResourceTypes[sdpc.ResourceName].PluralName;

					foreach (SDataPayload item in sdpc)
					{
						req.ResourceSelector = string.IsNullOrEmpty(item.Key) ? string.Empty : string.Format("'{0}'", item.Key);
						_SetupPayloadUrl(req.ToString(), item);
					}
				}
			}
		}

		#endregion
	}
}
