/*
 * Reads attribute metadata and creates, updates, upserts and deletes records of one named Dynamics
 * CRM entity through the organization service, where each record is a dictionary of column name to
 * value. Every write builds a Batch of OrganizationRequests that remembers which record index each
 * request came from. It runs that batch through ExecuteRequests and fills one Status per record
 * from the responses. The statuses array and the records array are shared and changed step by
 * step: upsert runs a lookup, rewrites matched records into lists that carry the found key, then
 * issues creates or updates, and creates end with a pass of owner assignment requests. The nested
 * Attribute converts raw values into typed service values, and CustomUpdate keeps static tables of
 * delegates that replace or add requests for particular entities and columns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security;
using WelreRio.Dynamics.Crm2011;
using WelreRio.Dynamics.Crm2011.OrganizationService;
using WelreRio.SqlServer.SSIS;

namespace WelreRio.Dynamics.Crm
{
	/// <summary>
	/// One instance serves one logical entity name; all metadata and primary key lookups go through
	/// the connection's per-name entity cache, so several instances for the same name share that
	/// cache.
	/// </summary>
	internal class Entity2011: IEntity
	{
		//
		// Entity2011
		//
		protected Connection m_connection;
		protected string m_name;
		protected ArrayList m_attributes = new ArrayList();
		protected Hashtable m_nameToAttr = Utils.CreateCaseInsensitiveHashtable();

		/// <summary>
		/// Only stores its arguments; nothing is checked and no service call is made until metadata
		/// or a write is first needed.
		/// </summary>
		public Entity2011(Connection connection, string name)
		{
			m_connection = connection;
			m_name		 = name;
		}

		//
		// GetAttribute
		//
		private Hashtable m_attributeNames;
		/// <summary>
		/// On the first call, builds a name-to-attribute table from GetAttributes and reuses it for
		/// the life of this instance, so metadata loaded later into the connection cache is not
		/// seen here. The table is a plain Hashtable, so names must match in case, and of two
		/// attributes with the same name the later one wins. CreateEntity calls this for every
		/// column of every record.
		/// </summary>
		public IAttribute GetAttribute(string pName)
		{
			// The first lookup can reach the service and can throw when the connection is down,
			// because GetAttributes checks the connection.
			if (m_attributeNames == null)
			{
				IAttribute[] attrs = GetAttributes();
				m_attributeNames = new Hashtable();
				foreach (IAttribute attr in attrs)
				{
					m_attributeNames[attr.Name] = attr;
				}
			}
			// An unknown column name throws here. Inside CreateEntity that failure is caught by
			// the per-record builders and ends up as that record's status message rather than
			// stopping the batch.
			if (!m_attributeNames.Contains(pName))
			{
				throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, (pName)));
			}
			return (IAttribute)m_attributeNames[pName];
		}

		//
		// Name
		//
		public string Name
		{
			get { return m_name; }
		}

		//
		// GetAttributes
		//
		public IAttribute[] GetAttributes()
		{
			// The connection check comes before the cache check, so a disconnected connection
			// throws even when the metadata is already cached.
			if (!m_connection.IsConnected())
				throw new Exception(Res.Connections.ErrNotConnected);

			// The cache entry is per entity name on the connection, so the RetrieveEntity round
			// trip happens once per name, not once per instance.
			Connection.EntityCache cache = m_connection.GetEntityCache(Name);
			// A null Attributes array means this entity's metadata has not been loaded yet; the
			// request below asks only for attribute metadata of the entity with this logical name.
			if (cache.Attributes == null)
			{
				ArrayList attributes = new ArrayList();

				OrganizationRequest request = new OrganizationRequest();
				request.RequestName = "RetrieveEntity";
				request["MetadataId"] = new Guid();
				request["RetrieveAsIfPublished"] = false;
				request["LogicalName"] = Name;
				request["EntityFilters"] = EntityFilters.Attributes;

				// The response's "EntityMetadata" result holds the attribute list; each entry is
				// wrapped in Attribute2011Legacy before it is stored in the cache.
				OrganizationResponse response = ((OrganizationServiceClient)m_connection.GetService(0)).Execute(request);
				EntityMetadata metadata = (EntityMetadata)response["EntityMetadata"];
				foreach (AttributeMetadata amd in metadata.Attributes)
					attributes.Add(new Attribute2011Legacy(amd));

				cache.Attributes = (IAttribute[])attributes.ToArray(typeof(IAttribute));
			}
			return Utils.CloneArray(cache.Attributes);
		}

		//
		// NewEntity
		//
		public object NewEntity()
		{
			// Records handed to Create, Update, Upsert and Delete are expected to be dictionaries
			// such as this one; any record that is not an IDictionary makes the batch builders
			// throw for the whole call.
			return new Hashtable();
		}

		//
		// SetAttributeValue
		//
		public void SetAttributeValue(object entity, string nameAttribute, object value)
		{
			// The cast throws InvalidCastException when entity is not a dictionary; setting an
			// existing key overwrites it.
			IDictionary recordValues = (IDictionary)entity;
			recordValues[nameAttribute] = value;
		}

		//
		// GetAttributeValue
		//
		public object GetAttributeValue(object entity, string nameAttribute)
		{
			IDictionary recordValues = (IDictionary)entity;
			// A missing key yields null from the dictionary indexer rather than an exception.
			return recordValues[nameAttribute];
		}

		//
		// Create
		//
		public IStatus[] Create(object[] records, UpdateOptions options)
		{
			// Runs three steps in order: build one Create request per record, execute them, then
			// send owner assignments. The last step needs the IDs that execution writes into the
			// statuses.
			if (records == null)
				throw new ArgumentNullException("records");

			// An empty input returns at once, before the connection check, so it succeeds even
			// while disconnected.
			if (records.Length == 0)
				return new Status[0];

			if (!m_connection.IsConnected())
				throw new Exception(Res.Connections.ErrNotConnected);

			// statuses[k] always describes records[k]; request batches map their positions back to
			// k for this.
			Status[] statuses = new Status[records.Length];

			// Create request batch
			Batch requests = CreateCreateRequests(records, options, statuses);

			// Process requests
			ExecuteRequests(requests, statuses);

			// Update statuses
			UpdateCreateStatuses(records, statuses);

			// A record whose build failed has Code 1 and no ID; a record whose create succeeded
			// has Code 0 and the new ID read from the response.
			return statuses;
		}

		//
		// Update
		//
		public IStatus[] Update(object[] records, UpdateOptions options)
		{
			// Unlike Create, no owner pass runs afterwards; ownership changes for updates come
			// from the custom update delegates added inside CreateUpdateRequest.
			if (records == null)
				throw new ArgumentNullException("records");

			if (records.Length == 0)
				return new Status[0];

			if (!m_connection.IsConnected())
				throw new Exception(Res.Connections.ErrNotConnected);

			// The statuses start empty; CreateUpdateRequests fills each slot, and a record without
			// a primary key value is created instead of updated.
			Status[] statuses = new Status[records.Length];

			// Create request batch
			Batch requests = CreateUpdateRequests(records, options, statuses);

			// Process requests
			ExecuteRequests(requests, statuses);

			// For an updated record the ID is the primary key from the input, set before
			// execution, whether or not the service call succeeds.
			return statuses;
		}

		//
		// Upsert
		//
		public IStatus[] Upsert(object[] records, UpdateOptions options)
		{
			// Chooses one of three strategies by options.UpsertMatch; each one fills the statuses
			// and may replace entries of records before the final owner assignment pass.
			if (records == null)
				throw new ArgumentNullException("records");

			if (records.Length == 0)
				return new Status[0];

			if (!m_connection.IsConnected())
				throw new Exception(Res.Connections.ErrNotConnected);

			// For alternate key matching at least one key column is required; for the other modes
			// the key list is cleared so that CreateUpdateRequest does not strip columns from the
			// update values.
			if (options.UpsertMatch == UpsertMatch.AlternateKeys)
			{
				if (options.UpsertAlternateKeys == null || options.UpsertAlternateKeys.Length == 0)
					throw new ArgumentOutOfRangeException("UpsertAlternateKeys");
			}
			else
			{
				options.UpsertAlternateKeys = null;
			}

			// The builder methods overwrite slots of this array, so a later step sees the codes
			// and IDs left by the earlier one.
			Status[] statuses = new Status[records.Length];

			switch (options.UpsertMatch) 
			{
				// Primary key matching runs as a lookup on the primary key column. Trace: a record
				// with a key that matches becomes a list holding a copy with the found key and is
				// updated; a record with a key that matches nothing gets Code 1 and is then
				// created; a record with no key gets no lookup and is created because its key is
				// empty.
				case UpsertMatch.PrimaryKey:
				{
					// Convert to alternate key upsert create request
					Connection.EntityCache cache = m_connection.GetEntityCache(Name);
					// Only the primary key is used as the match column here; CreateUpsertRequests
					// treats a missing value for it as allowed rather than as an error.
					options.UpsertAlternateKeys = new string[]{ cache.PrimaryKey };
					
					// Create
					Batch createRequests = CreateUpsertRequests(records, options, statuses);

					// Post create
					options.UpsertAlternateKeys = null;
					// The key list is cleared before this call so that, in the update step,
					// CreateUpdateRequest keeps the primary key in the values it sends.
					UpsertPostCreate(createRequests, records, options, statuses, string.Empty);

					// Update
					Batch updateRequests = CreateUpdateRequests(records, options, statuses);
					ExecuteRequests(updateRequests, statuses);
					break;
				}

				// Alternate key matching uses the native Upsert message only when unchanged values
				// need not be filtered and the server version is at least Server71; otherwise it
				// uses the same lookup, create and update sequence as primary key matching.
				case UpsertMatch.AlternateKeys:
				{
					// On the emulated path the alternate keys stay set, so updates drop the key
					// columns from their values while creates keep them. A record that lacks any
					// key value makes CreateUpsertRequests throw out of Upsert as a whole.
					if (options.IgnoreUnchanged || m_connection.ServerVersion < Connection.Consts.Server71)
					{
						// Create
						Batch createRequests = CreateUpsertRequests(records, options, statuses);
					
						// Post create
						UpsertPostCreate(createRequests, records, options, statuses, string.Empty);

						// Update
						Batch updateRequests = CreateUpdateRequests(records, options, statuses);
						// Records with Code 1 after the lookup, meaning no match, are sent as
						// creates by this step, and their code is reset to 0 first.
						ExecuteRequests(updateRequests, statuses);
					}
					else
					{
						// Use Upsert API
						Batch upsertRequests = CreateUpsertRequests2(records, options, statuses);
						// The Upsert responses give each record's ID through the "Target|Id" path
						// that CreateUpsertRequests2 sets on the batch.
						ExecuteRequests(upsertRequests, statuses);
					}
					break;
				}

				// Duplicate detection matching first tries a plain create with detection switched
				// on. Records whose failure message contains ErrNoMatchFound are then looked up
				// with RetrieveDuplicates. Matches are updated, and with detection off any record
				// still without an ID and with a failed status is sent again as a create.
				case UpsertMatch.DuplicateDetectionRules:
				{
					// Create
					options.DetectDuplicate = true;
					// Records created successfully here keep their new ID, and
					// CreateUpdateRequests skips them later because their ID is already set.
					Batch createRequests = CreateCreateRequests(records, options, statuses);
					ExecuteRequests(createRequests, statuses);
					
					// Post create
					Batch postCreateRequests = CreateUpsertPostCreateRequests(records, options, statuses);
					// With a non-empty message, a lookup that returns no entity throws that
					// message out of Upsert instead of marking the record.
					UpsertPostCreate(postCreateRequests, records, options, statuses, "Undeleting");

					// Update
					options.DetectDuplicate = false;
					// Detection is switched off so that the updates and the repeated creates in
					// this step do not carry SuppressDuplicateDetection.
					Batch updateRequests = CreateUpdateRequests(records, options, statuses);
					ExecuteRequests(updateRequests, statuses);
				}
				break;
				default:
					// Any other match mode throws before the owner pass runs.
					throw new Exception(string.Format(Res.Common.UnhandledType_1P, options.UpsertMatch));
			}

			// Update statuses
			UpdateCreateStatuses(records, statuses);

			return statuses;
		}

		//
		// Delete
		//
		public IStatus[] Delete(object[] records)
		{
			// Requests are built per record and run in one execution. A record whose key could not
			// be read or parsed has Code 1 and sends no request.
			if (records == null)
				throw new ArgumentNullException("records");

			if (records.Length == 0)
				return new Status[0];

			if (!m_connection.IsConnected())
				throw new Exception(Res.Connections.ErrNotConnected);

			Status[] statuses = new Status[records.Length];

			// Create request batch
			Batch requests = CreateDeleteRequests(records, statuses);

			// Process requests
			ExecuteRequests(requests, statuses);
			
			return statuses;
		}

		//
		// CreateCreateRequests
		//
		private Batch CreateCreateRequests(object[] records, UpdateOptions options, Status[] statuses)
		{
			Batch requests = new Batch();

			// i holds the record count and k walks the records, so k is also the index that the
			// batch stores for each request.
			for (int i = records.Length, k = 0; k < i; k ++)
			{
				IDictionary values = records[k] as IDictionary;
				// This throw is outside the try, so one bad record aborts building for the whole
				// call instead of marking only that record.
				if (values == null)
					throw new ArgumentOutOfRangeException("column values");

				Status status = new Status();

				// A build failure is kept in the status and no request is added, so
				// ExecuteRequests never sends anything for that record.
				try
				{
					CreateCreateRequest(requests, k, values, options);
				}
				catch (Exception exception)
				{
					status.Code = 1;
					status.Message = exception.Message;
				}
				statuses[k] = status;
			}
			return requests;
		}

		//
		// CreateCreateRequest
		//
		private void CreateCreateRequest(Batch requests, int index, IDictionary values, UpdateOptions options)
		{
			OrganizationRequest request = null;

			// Entities that have a registered custom create get their request from the delegate,
			// which also sets the batch's IdAttribute through the out parameter. That field is
			// shared by the batch, so the last record's value is the one used when responses are
			// read.
			CustomUpdate.CreateRecord createRecord = CustomUpdate.GetCreateRecord(Name);
			if (createRecord != null)
			{
				request = createRecord(m_connection, values, out requests.IdAttribute);
			}
			else
			{
				// "Id" is the result key that ExecuteRequests reads from a Create response to fill
				// the status ID.
				requests.IdAttribute = "Id";

				// Remove empty references
				foreach (string name in new ArrayList(values.Keys))
					if (string.IsNullOrEmpty(Convert.ToString(values[name])))
						values.Remove(name);

				// The empty-valued entries were removed from the caller's dictionary just above,
				// iterating a copy of the keys so removal is allowed. A create therefore leaves
				// those columns out, while an update passes null to clear them.
				Entity entity = CreateEntity(values, options.IgnoreMissingId);
				// If every column was removed or skipped, no request is added; the status then
				// stays at Code 0 with no ID.
				if (entity.Attributes.Count > 0)
				{
					request = new OrganizationRequest();
					request.RequestName = "Create";
					request["Target"] = entity;
					// The flag is set to false only when detection is wanted, asking the service
					// to run duplicate detection on this create.
					if (options.DetectDuplicate)
						request["SuppressDuplicateDetection"] = false;
				}
			}

			// Add
			if (request != null)
				requests.AddRequest(index, request);
		}

		//
		// CreateUpdateRequests
		//
		private Batch CreateUpdateRequests(object[] records, UpdateOptions options, Status[] statuses)
		{
			Batch requests = new Batch();
			// The cache supplies the primary key name, which decides between the create and the
			// update path for each item.
			Connection.EntityCache cache = m_connection.GetEntityCache(Name);

			for (int i = records.Length, k = 0; k < i; k ++)
			{
				// Slots may already hold statuses from an earlier upsert step; those are reused so
				// their codes and IDs carry over, and empty slots are filled.
				Status status = statuses[k];
				if (status == null)
				{
					status = new Status();
					statuses[k] = status;
				}

				// Records that already have an ID, such as ones created earlier in the same
				// upsert, and records set to null by the lookup step are left alone.
				if (string.IsNullOrEmpty(status.ID) && records[k] != null)
				{
					// A record may be a list of dictionaries produced by UpsertPostCreate when
					// several matches are kept; a single dictionary is wrapped so both shapes
					// share one loop.
					IList recordList = records[k] as IList;
					if (recordList == null)
					{
						recordList = new ArrayList();
						recordList.Add(records[k]);
					}

					foreach (object item in recordList)
					{
						IDictionary values = item as IDictionary;
						if (values == null)
							throw new ArgumentOutOfRangeException("column values");
						
						try 
						{
							// An item without a primary key value, or whose status shows a failed
							// lookup, is created; otherwise it is updated, and the update path
							// returns the key that becomes the status ID.
							if (string.IsNullOrEmpty(Convert.ToString(values[cache.PrimaryKey])) || status.Code != 0)
								CreateCreateRequest(requests, k, values, options);
							else
								status.ID = CreateUpdateRequest(requests, k, values, options, status).ToString();
							// Resetting the code here turns a Code 1 left by a lookup that found
							// nothing into a fresh attempt, so the earlier failure is not
							// reported.
							status.Code = 0;
						}
						catch (Exception exception)
						{
							status.Code = 1;
							status.Message = exception.Message;
						}
					}
					// GUID should be empty if more than one ID updated
					if (recordList.Count > 1)
						status.ID = Guid.Empty.ToString();
				}
			}
			return requests;
		}

		//
		// CreateUpdateRequest
		//
		private Guid CreateUpdateRequest(Batch requests, int index, IDictionary values, UpdateOptions options, Status status)
		{
			// Reads the primary key name from the entity cache; each update needs that key both to
			// address the record and for the custom update delegates.
			Connection.EntityCache cache = m_connection.GetEntityCache(Name);

			// Get primary key
			object primaryKey = values[cache.PrimaryKey];
			// A missing key throws, and a key that is not Guid text makes the Guid constructor
			// throw FormatException; the caller records either one in the status.
			if (primaryKey == null)
				throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, cache.PrimaryKey));
			Guid id = new Guid(primaryKey.ToString());

			// Remove alternate keys from attributes to update in case of upsert
			if (options.UpsertAlternateKeys != null)
				foreach (string name in options.UpsertAlternateKeys)
					values.Remove(name);

			// Check unchanged values
			if (options.IgnoreUnchanged)
				status.AddIgnoreUnchangedMismatches(m_connection.ExcludeUnchanged(Name, id, values));

			// Alternate key columns were removed from the caller's dictionary above, so the update
			// never rewrites the columns used for matching. With IgnoreUnchanged, ExcludeUnchanged
			// is given the values and its result is stored on the status.
			Entity entity = CreateEntity(values, options.IgnoreMissingId);
			// The primary key is itself one of the converted attributes, so a count above one
			// means another column changes: {key, name} gives 2 and sends an Update, while {key}
			// alone gives 1 and sends none.
			if (entity.Attributes.Count > 1)
			{
				OrganizationRequest request = new OrganizationRequest();
				request.RequestName = "Update";
				request["Target"] = entity;
				if (options.DetectDuplicate)
					request["SuppressDuplicateDetection"] = false;
				requests.AddRequest(index, request);
			}

			// Optional custom update requests
			foreach (DictionaryEntry de in CustomUpdate.GetUpdateList())
			{
				// Every registered column delegate runs for every updated record and returns null
				// when its column is absent from the values. The entry registered with a null
				// delegate is skipped here. Added requests share this record's index, so their
				// failures land on the same status.
				CustomUpdate.GetUpdateRequest getUpdateRequest = (CustomUpdate.GetUpdateRequest)de.Value;
				if (getUpdateRequest != null)
				{
					OrganizationRequest request = getUpdateRequest(m_connection, Name, values, id);
					if (request != null)
						requests.AddRequest(index, request);
				}
			}
			// The key is returned even when no Update request was added, so the status still names
			// the record.
			return id;
		}

		//
		// CreateDeleteRequests
		//
		private Batch CreateDeleteRequests(object[] records, Status[] statuses)
		{
			// Each record gets a status during building; execution later changes only the code and
			// message.
			Batch requests = new Batch();

			for (int i = records.Length, k = 0; k < i; k ++)
			{
				IDictionary values = records[k] as IDictionary;
				if (values == null)
					throw new ArgumentOutOfRangeException("column values");

				Status status = new Status();

				try
				{
					// The ID is known before execution because it comes from the record or from
					// the custom delete delegate.
					status.ID = CreateDeleteRequest(requests, k, values).ToString();
				}
				catch (Exception exception)
				{
					status.Code = 1;
					status.Message = exception.Message;
				}
				statuses[k] = status;
			}
			return requests;
		}

		//
		// CreateDeleteRequest
		//
		private Guid CreateDeleteRequest(Batch requests, int index, IDictionary values)
		{
			// The ID stays Guid.Empty only if a custom delegate sets it so; the standard path
			// parses it from the primary key column.
			OrganizationRequest request = null;
			Guid id = Guid.Empty;

			// Custom delete
			CustomUpdate.DeleteRecord deleteRecord = CustomUpdate.GetDeleteRecord(Name);
			// Entities with a registered custom delete get their request and their ID from the
			// delegate; all others get a standard Delete of an EntityReference to the record.
			if (deleteRecord != null)
			{
				request = deleteRecord(m_connection, values, out id);
			}
			else
			{
				Connection.EntityCache cache = m_connection.GetEntityCache(Name);
				
				// Get primary key
				object primaryKey = values[cache.PrimaryKey];
				// A missing primary key value throws; CreateDeleteRequests catches it and marks
				// only this record as failed.
				if (primaryKey == null)
					throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, cache.PrimaryKey));
				id = new Guid(primaryKey.ToString());

				// Create delete request
				request = new OrganizationRequest();
				request.RequestName = "Delete";
				EntityReference entityReference = new EntityReference();
				entityReference.LogicalName = Name;
				entityReference.Id = id;
				request["Target"] = entityReference;
			}

			// Add
			requests.AddRequest(index, request);
			// The request is added unconditionally, so a custom delegate that returned null would
			// put a null entry into the batch.
			return id;
		}

		//
		// UpdateCreateStatuses
		//
		private void UpdateCreateStatuses(object[] records, Status[] statuses)
		{
			// Builds a separate batch of owner assignment requests, run after the creates or
			// updates because it needs the record IDs they produced.
			Batch requests = new Batch();
			Connection.EntityCache cache = m_connection.GetEntityCache(Name);

			for (int i = records.Length, k = 0; k < i; k ++)
			{
				Status status = statuses[k];
				// Only records whose earlier steps succeeded are considered; failed ones keep
				// their code and message.
				if (status.Code == 0)
				{
					if (records[k] != null)
					{
						IList recordList = records[k] as IList;
						if (recordList == null)
						{
							recordList = new ArrayList();
							recordList.Add(records[k]);
						}

						foreach (object item in recordList)
						{
							IDictionary values = item as IDictionary;
							if (values == null)
								throw new ArgumentOutOfRangeException("column values");
							
							// Check if the primary key has been included in attributes
							// to update after insert.
							object val = values[cache.PrimaryKey];
							// When the record has no primary key value, the ID written by create
							// execution is used instead; with neither, nothing is sent.
							if (val == null)
								val = status.ID;

							if (!string.IsNullOrEmpty(Convert.ToString(val)))
							{
								// Calls the "ownerid" delegate directly; it returns null when the
								// record's owner value gives no type code, and then nothing is
								// added for this item.
								OrganizationRequest request = CustomUpdate.GetUpdateDelegate("ownerid").Invoke(m_connection, Name, values, new Guid(Convert.ToString(val)));
								if (request != null)
									requests.AddRequest(k, request);
							}
						}
					}
				}
			}
			// A failing assignment sets the record's Code and Message even though the record
			// itself was already written.
			ExecuteRequests(requests, statuses);
		}

		//
		// UpsertPostCreate
		//
		private void UpsertPostCreate(Batch requests, object[] records, UpdateOptions options, Status[] statuses, string undeletemessage)
		{
			// Runs the lookup batch and turns each answer into either a list of records to update
			// or a mark telling CreateUpdateRequests to create.
			Connection.EntityCache cache = m_connection.GetEntityCache(Name);

			// Response items carry the position of their request in the batch; GetRequestItem maps
			// that position back to the record index.
			OrganizationResponseCollection responses = ExecuteRequests(requests, statuses);
			for (int i = responses.Count, k = 0; k < i; k ++)
			{
				int requestIndex = requests.GetRequestItem(k);
				// Each response is expected to hold an EntityCollection as its first result, which
				// is what the fetch and RetrieveMultiple requests built for this step return.
				// A failed lookup has no response. Its status already holds the fault, and the record
				// is dropped so that the update step does not create it in its place.
				if (responses[k].Response == null)
				{
					records[requestIndex] = null;
					continue;
				}
				EntityCollection retrieved = (EntityCollection)responses[k].Response.Results[0].Value;
				IDictionary values = records[requestIndex] as IDictionary;
				Status status = statuses[requestIndex];
				// With more than one match, UpdateNone and Fail drop the record from the later
				// steps; any other MultipleMatch value falls through and uses the matches below.
				if (retrieved.Entities.Length > 1)
					switch (options.MultipleMatch)
					{
						case UpsertMulti.UpdateNone:
							records[requestIndex] = null; // Skip update
							continue;
						case UpsertMulti.Fail:
							records[requestIndex] = null; // Skip update
							status.Code = 1;
							status.Message = Res.Connections.MultipleMatchFound;
							continue;
					}
				if (retrieved.Entities.Length > 0)
				{
					// Trace: with UpdateAll and matches A and B, the record becomes a list of two
					// copies keyed A and B; with any other setting only the copy keyed A is kept.
					ArrayList newRecords = new ArrayList();
					foreach (Entity entity in retrieved.Entities)
					{
						// The lookups fetch the primary key column, so each matched entity is
						// expected to carry it as a Guid.
						Guid id = (System.Guid)Connection2011.FindAttribute(entity.Attributes, cache.PrimaryKey);

						// Each copy starts from the record's own values and only the primary key
						// is replaced, so every match receives the same column values.
						IDictionary newValues = new Hashtable(values);
						newValues[cache.PrimaryKey] = id;

						newRecords.Add(newValues);
						if (options.MultipleMatch != UpsertMulti.UpdateAll)
							break;
					}
					// The record slot now holds a list, which CreateUpdateRequests and
					// UpdateCreateStatuses both accept.
					records[requestIndex] = newRecords;
				}
				else
				{
					// With no match, a non-empty message is thrown out of the whole call;
					// otherwise Code 1 without a message is set, which CreateUpdateRequests reads
					// as "create this record".
					if (!string.IsNullOrEmpty(undeletemessage))
						throw new Exception(undeletemessage);
					status.Code = 1;
				}
			}
		}

		//
		// IsAttributeReferenceToMissing
		//
		private bool IsAttributeReferenceToMissing(KeyValuePair<string, object> att)
		{
			// Used only when missing references are to be ignored. A lookup counts as missing when
			// its target record does not exist. A party list counts as missing only when none of
			// its parties remain, and otherwise it is trimmed in place to the parties that exist.
			EntityCollection entityCollection = att.Value as EntityCollection;
			EntityReference entityReference = att.Value as EntityReference;
			if (entityCollection != null)
			{
				// Remove from collection
				ArrayList entities = new ArrayList();
				foreach (Entity entity in entityCollection.Entities)
				{
					// Party entities built by CreateEntityCollection hold a single partyid
					// attribute. A party given as plain text has no EntityReference and is kept
					// without a check.
					entityReference = entity.Attributes[0].Value as EntityReference;
					if (entityReference == null || m_connection.EntityHasRecord(entityReference.LogicalName, entityReference.Id))
						entities.Add(entity);
				}
				if (entities.Count == 0)
					return true;
				entityCollection.Entities = (Entity[])entities.ToArray(typeof (Entity));
			}
			else if (entityReference != null)
			{
				if (!m_connection.EntityHasRecord(entityReference.LogicalName, entityReference.Id))
					return true;
			}
			// A null value, such as a lookup that resolved to nothing, is neither kind of
			// reference and is kept, so it is sent as null.
			return false;
		}

		//
		// AdjustEntityReference
		//
		private void AdjustEntityReference(KeyValuePair<string, object> att, IDictionary values)
		{
			// Lookups that can point at several entity types get their target entity name from a
			// companion type column in the same record, when one is present.
			EntityReference entityReference = att.Value as EntityReference;
			if (entityReference != null)
				entityReference.LogicalName = GetForeignEntityName(values, att.Key, entityReference.LogicalName);
		}

		//
		// GetForeignEntityName
		//
		private string GetForeignEntityName(IDictionary values, string attributeName, string defaultName)
		{
			// Probes companion columns in order, after name correction: attributeName plus
			// "TypeCode", then "Type", then "OwnerType", then "LCType". The first non-null value
			// wins, and its entity name comes from the connection; with none found the metadata
			// reference name stays.
			string s = Connection.GetCorrectAttributeName(attributeName + "TypeCode");
			object o = values[s];
			if (o == null)
			{
				s = Connection.GetCorrectAttributeName(attributeName + "Type");
				o = values[s];
			}

			if (o == null)
			{
				s = Connection.GetCorrectAttributeName(attributeName + "OwnerType");
				o = values[s];
			}

			if (o == null)
			{
				s = Connection.GetCorrectAttributeName(attributeName + "LCType");
				o = values[s];
			}

			if (o == null)
				return defaultName;

			return m_connection.GetEntityName(o);
		}

		//
		// CreateUpsertPostCreateRequests
		//
		private Batch CreateUpsertPostCreateRequests(object[] records, UpdateOptions options, Status[] statuses)
		{
			// Builds one RetrieveDuplicates request per record whose duplicate-detecting create
			// failed with the no-match message; the other records get no request and keep their
			// status.
			Batch requests = new Batch();
			Connection.EntityCache cache = m_connection.GetEntityCache(Name);

			for (int i = records.Length, k = 0; k < i; k ++)
			{
				IDictionary values = records[k] as IDictionary;
				if (values == null)
					throw new ArgumentOutOfRangeException("column values");

				// This slot was set by CreateCreateRequests earlier in the same upsert, so it is
				// never null here.
				Status status = statuses[k];

				// Create retrieve request
				if (status.Code != 0 && status.Message.Contains(Res.Connections.ErrNoMatchFound))
				{
					// Clear status to revert back to 'create'
					status.Code = 0;
					// Clearing the failure lets the update step treat the record as pending; if
					// the lookup later fails, ExecuteRequests sets the code again.
					status.Message = string.Empty;

					// Remove primary key since we are doing a retrieve
					values.Remove(cache.PrimaryKey);

					// Request
					OrganizationRequest request = new OrganizationRequest();
					// The primary key was removed from the caller's dictionary just above, so the
					// duplicate search uses only the record's other columns.
					request.RequestName = "RetrieveDuplicates";
					request["MatchingEntityName"] = Name;
					// Missing references are not filtered out of the search entity, whatever
					// IgnoreMissingId says.
					request["BusinessEntity"] = CreateEntity(values, false);
					PagingInfo pagingInfo = new PagingInfo();
					pagingInfo.Count = 2000; // max page size
					pagingInfo.PageNumber = 1;
					request["PagingInfo"] = pagingInfo;

					// Add
					requests.AddRequest(k, request);
				}
			}
			return requests;
		}

		//
		// CreateEntity
		//
		private Entity CreateEntity(IDictionary values, bool ignoreMissingId)
		{
			// Converts a record into an Entity for this logical name; only columns present in the
			// dictionary are included, and each is converted by its metadata type.
			Entity entity = new Entity();
			entity.LogicalName = Name;
			ArrayList attributes = new ArrayList();

			// One Attribute object is reused for every column; its name, type and value are
			// overwritten each time and read at once through CrmAttribute.
			Attribute attr = new Attribute(m_connection, Name);
			foreach (DictionaryEntry de in values)
			{
				string name = (string)de.Key;
				// An unknown column throws from GetAttribute and is not caught here, so the
				// caller's per-record handler records it.
				IAttribute attrType = GetAttribute(name);
				AttributeTypeCode type = (AttributeTypeCode)attrType.CrmType;

				// Skip over state and status attributes
				if (type != AttributeTypeCode.State && type != AttributeTypeCode.Status)
				{
					// State and Status columns are skipped, so Create and Update never set them,
					// although Attribute can convert those types.
					attr.Name = name;
					attr.SetType(type, attrType.Reference);
					attr.Value = de.Value;

					KeyValuePair<string, object> att;
					try
					{
						// Conversion errors, such as text that is not a number for an Integer
						// column, are rethrown with the column name and the raw value in the
						// message.
						att = attr.CrmAttribute;
					}
					catch (Exception exception)
					{
						throw new Exception(string.Format(Res.Connections.FailedAttributeSet_3P, attr.Name, de.Value, exception.Message));
					}

					// Adjust foreign entity names from lookups
					AdjustEntityReference(att, values);

					// Add to entity
					if (!ignoreMissingId || !IsAttributeReferenceToMissing(att))
						attributes.Add(att);
				}
			}
			// When ignoreMissingId is set, references to records that do not exist were left out
			// above instead of failing the request. The kept pairs are added in the dictionary's
			// enumeration order.
			entity.Attributes = new AttributeCollection();
			entity.Attributes.AddRange((KeyValuePair<string, object>[])attributes.ToArray(typeof (KeyValuePair<string, object>)));
			return entity;
		}

		//
		// ExecuteRequests
		//
		private OrganizationResponseCollection ExecuteRequests(Batch batch, Status[] statuses)
		{
			// Sends a batch and copies each response's outcome into the status of the record it
			// came from; the responses are returned for callers that read results, like
			// UpsertPostCreate.
			OrganizationResponseCollection responses = new OrganizationResponseCollection();
			OrganizationRequestCollection requests = batch.GetRequests();
			// An empty batch returns an empty collection without contacting the service.
			if (requests.Count == 0)
				return responses;

			OrganizationServiceClient svc = (OrganizationServiceClient)m_connection.GetService(0);

			// The choice depends on the number of records, not of requests. A single record that
			// produced an Update and an Assign sends them one at a time, and any larger call sends
			// one ExecuteMultiple.
			if (statuses.Length > 1)
			{
				// Use ExecuteMultiple request
				ExecuteMultipleSettings settings = new ExecuteMultipleSettings();
				// ContinueOnError keeps one failing request from stopping the rest, and
				// ReturnResponses is needed so created IDs and lookup results come back.
				settings.ContinueOnError = true;
				settings.ReturnResponses = true;
				OrganizationRequest request = new OrganizationRequest();
				request.RequestName = "ExecuteMultiple";
				request["Settings"] = settings;
				request["Requests"] = requests;

				responses = (OrganizationResponseCollection)svc.Execute(request)["Responses"];
			}
			else
			{
				// Process requests individually
				for (int i = requests.Count, k = 0; k < i; k ++)
				{
					// One at a time, a request is skipped when its record already failed, for
					// example a custom update request after the Update for the same record threw.
					// The ExecuteMultiple path does not skip.
					Status status = statuses[batch.GetRequestItem(k)];
					if (status.Code == 0)
					{
						ExecuteMultipleResponseItem response = new ExecuteMultipleResponseItem();
						// RequestIndex holds the batch position, matching what ExecuteMultiple
						// returns, so the loop below maps both kinds of result the same way.
						response.RequestIndex = k;
						try
						{
							response.Response = svc.Execute(requests[k]);
						}
						catch(Exception exception)
						{
							// A thrown call becomes a synthetic fault, using the inner exception's
							// message and stack when there is one, so the status loop below
							// handles it like a service fault.
							status.Code = 1;
							response.Fault = new OrganizationServiceFault();
							response.Fault.ErrorCode = 1;
							response.Fault.Message = exception.Message;
							response.Fault.TraceText = exception.StackTrace;
							if (exception.InnerException != null)
							{
								response.Fault.Message = exception.InnerException.Message;
								response.Fault.TraceText = exception.InnerException.StackTrace;
							}
						}
						responses.Add(response);
					}
				}
			}

			// Update status with results
			foreach (ExecuteMultipleResponseItem response in responses)
			{
				// Several requests can map to one record; later responses can overwrite an earlier
				// failure message but not an ID that is already set.
				Status status = statuses[batch.GetRequestItem(response.RequestIndex)];
				if (response.Response != null)
				{
					// The ID is taken only while the status has none and the batch names a result
					// path; updates and deletes set the ID before execution, so only creates and
					// upserts fill it here.
					if (string.IsNullOrEmpty(status.ID) && !string.IsNullOrEmpty(batch.IdAttribute))
					{
						if (response.Response.Results.Count > 0)
						{
							// A result with no value at the path throws out of ExecuteRequests,
							// and with it out of the whole call, instead of marking one record.
							object id = GetResultValue(response.Response, batch.IdAttribute);
							if (id == null)
								throw new Exception(string.Format("Could not find {0} in the results.", batch.IdAttribute));
							status.ID = System.Convert.ToString(id);
						}
					}
				}
				else
				{
					// A response with neither a result nor a fault still counts as failed, with
					// Code 1 and no message.
					status.Code = 1;

					if (response.Fault != null)
					{
						// The fault's error code becomes the status code, and the message gets the
						// trace text and any inner fault message appended.
						status.Code = response.Fault.ErrorCode;
						status.Message = string.Format("{0}{1}Stack: {2}", response.Fault.Message, Environment.NewLine, response.Fault.TraceText);
						if (response.Fault.InnerFault != null)
							status.Message += string.Format("{0}Inner: {1}", Environment.NewLine, response.Fault.InnerFault.Message);
					}
				}
			}

			return responses;
		}

		//
		// CreateUpsertRequests
		//
		private Batch CreateUpsertRequests(object[] records, UpdateOptions options, Status[] statuses)
		{
			// Builds one RetrieveMultiple FetchXML query per record that selects only the primary
			// key and filters on every match column being equal.
			Batch requests = new Batch();
			Connection.EntityCache cache = m_connection.GetEntityCache(Name);

			for (int i = records.Length, k = 0; k < i; k ++)
			{
				IDictionary values = records[k] as IDictionary;
				if (values == null)
					throw new ArgumentOutOfRangeException("column values");

				// Earlier statuses for these records are replaced here, which is why upsert calls
				// this first.
				statuses[k] = new Status();

				// Create upsert request
				OrganizationRequest request = new OrganizationRequest();
				request.RequestName = "RetrieveMultiple";

				// Each value is escaped with SecurityElement.Escape before it goes into the
				// attribute text. For example, columns name = "A&B" and code = 7 give two eq
				// conditions with values "A&amp;B" and "7", joined under filter type "and".
				string alternateKeyFilter = string.Empty;
				foreach (string altKey in options.UpsertAlternateKeys)
				{
					object value = values[altKey];
					if (value == null)
					{
						// Primary key is optional
						if (!(altKey == cache.PrimaryKey))
							throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, (altKey)));
						continue;
					}
					else
						alternateKeyFilter += string.Format("<condition attribute='{0}' operator='eq' value='{1}' />", altKey, SecurityElement.Escape(Convert.ToString(value)));
				}

				// With no conditions, for example primary key matching on a record without a key,
				// no lookup is added; the record keeps Code 0 and is created later because its key
				// is empty.
				if (!string.IsNullOrEmpty(alternateKeyFilter))
				{
					FetchExpression groupFetchExpression = new FetchExpression();
					// Only the first page of at most 2000 rows is read, so any matches beyond
					// 2000 are not seen.
					groupFetchExpression.Query = string.Format("<fetch mapping='logical' count='{0}' page='{1}' {2}><entity name='{3}'><attribute name='{4}'/><filter type='and'>{5}</filter></entity></fetch>",
						2000,
						1,
						string.Empty,
						Name,
						cache.PrimaryKey,
						alternateKeyFilter);
					request["Query"] = groupFetchExpression;

					// Add
					requests.AddRequest(k, request);
				}
			}
			return requests;
		}

		//
		// CreateUpsertRequests2
		//
		private Batch CreateUpsertRequests2(object[] records, UpdateOptions options, Status[] statuses)
		{
			Batch requests = new Batch();

			// This is the path to the record ID in an Upsert response. GetResultValue splits only
			// on "|", so the path is written with "|".
			requests.IdAttribute = "Target|Id";

			for (int i = records.Length, k = 0; k < i; k ++)
			{
				IDictionary values = records[k] as IDictionary;
				if (values == null)
					throw new ArgumentOutOfRangeException("column values");

				// The match columns become KeyAttributes of the Upsert target and are removed from
				// the caller's dictionary, so they select the record but are not written as data.
				KeyAttributeCollection keys = new KeyAttributeCollection();
				foreach (string name in options.UpsertAlternateKeys)
				{
					object val = values[name];
					// This throw is outside the try below, so a record without a key value aborts
					// the whole call rather than failing alone.
					if (val == null)
						throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, (name)));
					keys.Add(new KeyValuePair<string,object>(name, val));
					values.Remove(name); // remove alternate key from update data
				}

				Status status = new Status();
				try
				{
					// Create update request
					Entity entity = CreateEntity(values, options.IgnoreMissingId);
					// A record with nothing to write besides its keys gets no request, keeps Code
					// 0 and receives no ID.
					if (entity.Attributes.Count > 0)
					{
						entity.KeyAttributes = keys;

						OrganizationRequest request = new OrganizationRequest();
						request.RequestName = "Upsert";
						request["Target"] = entity;

						// Add
						requests.AddRequest(k, request);
					}
				}
				catch (Exception exception)
				{
					status.Code = 1;
					status.Message = exception.Message;
				}
				statuses[k] = status;
			}
			return requests;
		}

		/// <summary>
		/// Walks a "|"-separated path: the first part indexes the response results and each later
		/// part reads a property of the previous value. For "Target|Id" it reads
		/// response["Target"], then its Id. A null at any step stops the walk and returns null.
		/// </summary>
		private object GetResultValue(OrganizationResponse response, string name)
		{
			object obj = null;

			// Name is result|property|...
			string[] parts = name.Split(new string[]{"|"}, StringSplitOptions.None);
			obj = response[parts[0]];

			if (obj == null)
				return obj;

			for (int j = parts.Length, k = 1; k < j; ++ k)
			{
				obj = Utils.GetProperty(obj, parts[k]);
				if (obj == null)
					break;
			}
			return obj;
		}

		//
		// class Attribute
		//
		protected sealed class Attribute
		{
			/// <summary>
			/// Name, type, reference and value are set per column by CreateEntity before
			/// CrmAttribute is read; the connection and entity name stay fixed.
			/// </summary>
			public string Name = string.Empty;

			public Attribute(Connection connection, string entityName)
			{
				m_connection = connection;
				m_entityName = entityName;
			}

			public void SetType(AttributeTypeCode type, string reference)
			{
				m_type = type;
				m_reference = reference;
			}

			public AttributeTypeCode GetAttributeType()
			{
				return m_type;
			}

			public string GetReference()
			{
				return m_reference;
			}

			/// <summary>
			/// Builds the name and value pair sent to the service, converting the raw value by the
			/// metadata type. Types not listed in the switch, and Virtual columns that are not
			/// multi-select picklists, pass their raw value through unchanged.
			/// </summary>
			public KeyValuePair<string, object> CrmAttribute
			{
				get
				{
					object v = m_value;
					if (v != null && string.IsNullOrEmpty(Convert.ToString(v)))
						// Pass null instead of empty, because CRM interprets it as a missing value.
						v = null;

					if (v == null)
					{
						// pass null so that CRM clears the attribute
						return new KeyValuePair<string, object>(Name, v);
					}
					else
					{
						// Convert calls throw on text they cannot parse; CreateEntity wraps that
						// failure with the column name and value.
						switch (m_type)
						{
							case AttributeTypeCode.BigInt :
								v = System.Convert.ToInt64(v);
								break;
							case AttributeTypeCode.Boolean :
								v = System.Convert.ToBoolean(v);
								break;
							case AttributeTypeCode.Customer :
							case AttributeTypeCode.Lookup :
							case AttributeTypeCode.Owner :
								EntityReference lookup = new EntityReference();
								lookup.LogicalName = m_reference;
								// The reference's entity name comes from metadata here and may be
								// replaced later by AdjustEntityReference. An ID of Guid.Empty
								// from the connection turns the value into null, which clears the
								// lookup.
								lookup.Id = m_connection.GetLookupId(m_reference, v);
								if (lookup.Id == Guid.Empty)
									lookup = null;
								v = lookup;
								break;
							case AttributeTypeCode.DateTime :
								v = System.Convert.ToDateTime(v);
								break;
							case AttributeTypeCode.Integer :
								v = System.Convert.ToInt32(v);
								break;
							case AttributeTypeCode.Money :
								v = new WelreRio.Dynamics.Crm2011.OrganizationService.Money(){Value=System.Convert.ToDecimal(v)};
								break;
							case AttributeTypeCode.PartyList :
								v = CreateEntityCollection();
								break;
							case AttributeTypeCode.Picklist:
							case AttributeTypeCode.State:
							case AttributeTypeCode.Status:
								OptionSetValue lookup2 = new OptionSetValue();
								// A code of -1 from the connection turns the value into null,
								// which clears the column.
								lookup2.Value = m_connection.GetAttributeCode(m_entityName, Name, v);
								if (lookup2.Value == -1)
									lookup2 = null;
								v = lookup2;
								break;
							case AttributeTypeCode.Uniqueidentifier :
								v = new Guid(System.Convert.ToString(v));
								break;
							case AttributeTypeCode.Memo :
							case AttributeTypeCode.String :
								// Binary data is sent as Base64 text; every other value goes
								// through Convert.ToString.
								if (v is byte[])
									v = System.Convert.ToBase64String((byte[])v);
								v = System.Convert.ToString(v);
								break;
							case AttributeTypeCode.Decimal :
								v = System.Convert.ToDecimal(v);
								break;
							case AttributeTypeCode.Double :
								v = System.Convert.ToDouble(v);
								break;
							case AttributeTypeCode.Virtual :
								// Only a multi-select picklist among Virtual columns is converted,
								// by looking up this column's metadata through the connection's
								// entity for this name.
								if (((Entity2011)m_connection.GetEntity(m_entityName)).GetAttribute(Name).CrmAttribute is MultiSelectPicklistAttributeMetadata)
									v = CreateOptionSetValueCollection();
								break;
						}
						return new KeyValuePair<string,object>(Name, v);
					}
				}
			}

			public object Value
			{
				get {return m_value; }
				set {m_value = value;}
			}

			/// <summary>
			/// Turns the raw value into a list of activityparty entities, one per ";"-separated
			/// item. Trace: "account=&lt;guid&gt;;;x" gives two parties, because the empty item is
			/// dropped. The first is an EntityReference to account with that Guid, and the second
			/// is the plain string "x" as partyid.
			/// </summary>
			private EntityCollection CreateEntityCollection()
			{
				EntityCollection entityCollection = new EntityCollection();
				entityCollection.EntityName = "activityparty";

				// Parse parties
				// <entity1>=<value1>;<entity2>=<value2>;...;<entityN>=<valueN>
				// Example: account=GUID1;contact=GUID2;systemuser=GUID3
				string[] parties = System.Convert.ToString(m_value).Split(new string[]{";"}, StringSplitOptions.RemoveEmptyEntries);
				int count = parties.Length;
				entityCollection.Entities = new Entity[count];

				for (int i = 0; i < count; i ++)
				{
					// Text after a second "=" is ignored, and the Guid constructor throws when the
					// part after the first "=" is not Guid text.
					string[] parts  = parties[i].Split(new string[]{"="}, StringSplitOptions.None);
					Entity entity2 = new Entity();
					entity2.LogicalName = entityCollection.EntityName;
					KeyValuePair<string, object> att;
					if (parts.Length == 1)
					{
						att = new KeyValuePair<string, object>("partyid", parts[0]);
					}
					else
					{
						EntityReference entityReference = new EntityReference();
						entityReference.LogicalName = parts[0].Trim().ToLower();
						entityReference.Id = new Guid(parts[1].Trim());
						att = new KeyValuePair<string, object>("partyid", entityReference);
					}
					entity2.Attributes = new AttributeCollection();
					entity2.Attributes.Add(att);
					entityCollection.Entities[i] = entity2;
				}
				return entityCollection;
			}

			/// <summary>
			/// Each ";"-separated value is mapped to its option code through the connection. Unlike
			/// the single picklist case, a code of -1 is added as it is.
			/// </summary>
			private OptionSetValueCollection CreateOptionSetValueCollection()
			{
				OptionSetValueCollection valueCollection = new OptionSetValueCollection();

				// Parse values
				// <value1>;<value2>;...;<valueN>
				string[] values = System.Convert.ToString(m_value).Split(new string[]{";"}, StringSplitOptions.RemoveEmptyEntries);
				foreach (string v in values)
				{
					OptionSetValue value = new OptionSetValue();
					value.Value = m_connection.GetAttributeCode(m_entityName, Name, v);
					valueCollection.Add(value);
				}

				return valueCollection;
			}

			/// <summary>
			/// Set once by the constructor; used for lookup IDs, option codes and the metadata
			/// checked by the Virtual case.
			/// </summary>
			private Connection	m_connection;
			private string		m_entityName;
			/// <summary>
			/// Target entity name for lookup columns, taken from metadata through SetType.
			/// </summary>
			private string      m_reference = string.Empty;
			private AttributeTypeCode	m_type;
			private object		m_value;
		}

		//
		// class Batch
		//
		private sealed class Batch
		{
			//
			// Batch
			//
			public Batch()
			{
				// m_indexMap maps each request's position in m_requests to the record index it
				// came from; one record can own several positions, while each position belongs to
				// exactly one record.
				m_indexMap = new Hashtable();
				m_requests = new OrganizationRequestCollection();
			}

			//
			// AddRequest
			//
			public void AddRequest(int index, OrganizationRequest request)
			{
				// The position is the collection's count after adding; e.g. an Update and an
				// Assign for record 3, added at positions 5 and 6, both map to 3.
				m_requests.Add(request);
				m_indexMap[m_requests.Count - 1] = index;
			}

			//
			// GetRequests
			//
			public OrganizationRequestCollection GetRequests()
			{
				return m_requests;
			}

			//
			// GetRequestItem
			//
			public int GetRequestItem(int index)
			{
				// Position numbers are the ones used by ExecuteMultiple response items and by the
				// one-at-a-time path.
				return (int)m_indexMap[index];
			}

			//
			// IdAttribute
			//
			public string IdAttribute;

			//
			// data
			//
			private Hashtable						m_indexMap;
			private OrganizationRequestCollection	m_requests;
		}

		//
		// class CustomUpdate
		//
		public sealed class CustomUpdate
		{
			//
			// CreateRecord
			//
			public delegate OrganizationRequest CreateRecord(Connection connection, IDictionary values, out string type);

			//
			// GetUpdateRequest
			//
			public delegate OrganizationRequest GetUpdateRequest(Connection connection, string entityName, IDictionary values, Guid id);

			//
			// DeleteRecord
			//
			public delegate OrganizationRequest DeleteRecord(Connection connection, IDictionary values, out Guid id);

			/// <summary>
			/// The Hashtables declared at the end of the class are created before this body runs,
			/// because static field initializers run before a static constructor. Keys are
			/// lowercase, and the default Hashtable comparison is case-sensitive.
			/// </summary>
			static CustomUpdate()
			{
				m_createRecords["emails"] = new CreateRecord(OnEmailsCreate);
				m_createRecords["incidentresolution"] = new CreateRecord(OnCaseResolutionCreate);
				m_createRecords["quoteclose"] = new CreateRecord(OnQuoteCloseCreate);
				m_createRecords["systemuser"] = new CreateRecord(OnSystemUserCreate);

				m_getUpdateRequest["ownerid"] = new GetUpdateRequest(OnOwnerUpdate);
				m_getUpdateRequest["primarycontactid"] = new GetUpdateRequest(OnPrimaryContactUpdate);
				// Registered with a null delegate, so IsAttributeUpdateable counts the column as
				// updateable while CreateUpdateRequest skips it when issuing requests.
				m_getUpdateRequest["primarycontacttype"] = null;
				m_getUpdateRequest["regardingobjectid"] = new GetUpdateRequest(OnRegardingUpdate);
				m_getUpdateRequest["defaultpricelevelid"] = new GetUpdateRequest(OnPriceListUpdate);
				m_getUpdateRequest["parentpricelevelid"] = new GetUpdateRequest(OnParentPriceListUpdate);
				m_getUpdateRequest["disabled"] = new GetUpdateRequest(OnDisabled);

				// Despite the table's name, these entries are the delete delegates returned by
				// GetDeleteRecord.
				m_updateRecords["emails"] = new DeleteRecord(OnDeleteEmails);
				m_updateRecords["incidentresolution"] = new DeleteRecord(OnDeleteCaseResolution);
				m_updateRecords["quoteclose"] = new DeleteRecord(OnDeleteQuoteClose);

				// Attributes that are createable (normally readonly)
				m_validForCreate["systemuser"] = new string[]
					{
						"BusinessUnitId",
						"TimeZoneCode",
						"UserSettingsId",
						"OwnerType",
						"ParentSystemUserId"
					};

				// Extra per-entity columns that IsAttributePrimaryKey treats as keys in addition
				// to every Uniqueidentifier column; names are compared ignoring case.
				m_primaryKey["emails"] = new string[]
					{
						"salesliteratureid"
					};
				m_primaryKey["incidentresolution"] = new string[]
					{
						"invoicedetailid"
					};
				m_primaryKey["quoteclose"] = new string[]
					{
						"invoiceid"
					};					  
			}

			//
			// GetCreateRecord
			//
			public static CreateRecord GetCreateRecord(string entity)
			{
				// Returns null when no custom create is registered, which sends
				// CreateCreateRequest down the standard Create path.
				CreateRecord createRecord = null;
				if (m_createRecords.Contains(entity))
					createRecord = (CreateRecord)m_createRecords[entity];
				return createRecord;
			}

			//
			// GetUpdateDelegate
			//
			public static GetUpdateRequest GetUpdateDelegate(string name)
			{
				// Returns null for unknown names as well as for the entry registered as null; the
				// only caller in this code asks for "ownerid".
				return (GetUpdateRequest)m_getUpdateRequest[name];
			}

			//
			// GetDeleteRecord
			//
			public static DeleteRecord GetDeleteRecord(string entity)
			{
				// Returns null when no custom delete is registered, which sends
				// CreateDeleteRequest down the standard Delete path.
				DeleteRecord deleteRecord = null;
				if (m_updateRecords.Contains(entity))
					deleteRecord = (DeleteRecord)m_updateRecords[entity];
				return deleteRecord;
			}

			//
			// IsAttributeCreateable
			//
			public static bool IsAttributeCreateable(AttributeMetadata attribute)
			{
				// Checks run in order: the metadata flag or the owner column makes it createable;
				// otherwise a key column is not; otherwise the entity's extra list decides. A
				// Uniqueidentifier column that is flagged as valid for create is therefore still
				// createable.
				bool b = false;
				if (attribute.IsValidForCreate.Value || attribute.LogicalName.Equals("ownerid", StringComparison.OrdinalIgnoreCase))
					b = true;
				else if (CustomUpdate.IsAttributePrimaryKey(attribute))
					b = false;
				else
				{
					string logicalName = attribute.EntityLogicalName.ToLower();
					if (m_validForCreate.Contains(logicalName))
						b = Array.Exists((string[])m_validForCreate[logicalName], delegate(string item){return item.Equals(attribute.LogicalName, StringComparison.OrdinalIgnoreCase);});
				}
				return b;
			}

			//
			// IsAttributeUpdateable
			//
			public static bool IsAttributeUpdateable(AttributeMetadata attribute)
			{
				// Every column of an entity with a custom create is read-only. Otherwise the
				// metadata flag or a key column makes it updateable, and failing those, a
				// registered custom update delegate, even a null one, does.
				bool b = false;
				if (m_createRecords.Contains(attribute.EntityLogicalName.ToLower()))
					b = false; // readonly for records that are created using custom update
				else if (attribute.IsValidForUpdate.Value || CustomUpdate.IsAttributePrimaryKey(attribute))
					b = true;
				else
					b = m_getUpdateRequest.Contains(attribute.LogicalName.ToLower());
				return b;
			}

			//
			// IsAttributePrimaryKey
			//
			public static bool IsAttributePrimaryKey(AttributeMetadata attribute)
			{
				// Any Uniqueidentifier column counts as a key, so lookups typed that way count
				// too; otherwise the entity's extra key list decides.
				bool b = false;
				if (attribute.AttributeType.Value == AttributeTypeCode.Uniqueidentifier)
					b = true;
				else
				{
					string logicalName = attribute.EntityLogicalName.ToLower();
					if (m_primaryKey.Contains(logicalName))
						b = Array.Exists((string[])m_primaryKey[logicalName], delegate(string item){return item.Equals(attribute.LogicalName, StringComparison.OrdinalIgnoreCase);});
				}
				return b;
			}

			//
			// GetUpdateList
			//
			public static Hashtable GetUpdateList()
			{
				// Returns the live table rather than a copy, and enumeration follows Hashtable
				// order, not the order of registration.
				return m_getUpdateRequest;
			}

			//
			// OnOwnerUpdate
			//
			private static OrganizationRequest OnOwnerUpdate(Connection connection, string entityName, IDictionary values, Guid id)
			{
				// Returns null when the owner value gives the code -1, so no request is added.
				// Otherwise a few entities may get a special request, and whenever none is built a
				// generic Assign is sent. Trace: for an entity without special handling, with code
				// 2 and no ownertype, the Assign carries Assignee 2 and OwnerType -1.
				OrganizationRequest request = null;

				int objectTypeCode = connection.GetAttributeCode(entityName, "ownerid", values["ownerid"]);
				if (objectTypeCode == -1)
					return request;

				// A missing ownertype becomes -1 and is passed on to every request built below.
				object objectType = values["ownertype"];
				if (objectType == null)
					objectType = -1; // invalid

				// The systemuser special case applies only when the code is 1; other codes for
				// systemuser use the generic Assign.
				if (entityName.Equals("queueitem", StringComparison.OrdinalIgnoreCase))
					request = OnQueueItemUpdate(id, objectTypeCode, Convert.ToInt32(objectType));
				else if (entityName.Equals("team",  StringComparison.OrdinalIgnoreCase))
					request = OnTeamUpdate(id, objectTypeCode, Convert.ToInt32(objectType));
				else if (entityName.Equals("systemuser", StringComparison.OrdinalIgnoreCase) && objectTypeCode == 1)
					request = OnUpdateUserOwnerAssign(id, Convert.ToInt32(objectType));
				else if (entityName.Equals("customer",   StringComparison.OrdinalIgnoreCase))
					request = OnCustomerAssign(id, objectTypeCode, Convert.ToInt32(objectType));
				if (request != null)
					return request;

				request = new OrganizationRequest();
				request.RequestName = "Assign";
				EntityReference entityReference = new EntityReference();
				entityReference.LogicalName = entityName;
				entityReference.Id = id;
				request["Target"] = entityReference;
				OptionSetValue assignee = new OptionSetValue();
				assignee.Value = objectTypeCode;
				request["Assignee"] = assignee;
				OptionSetValue owner = new OptionSetValue();
				owner.Value = Convert.ToInt32(objectType);
				request["OwnerType"] = owner;
				return request;
			}

			//
			// GetObject
			//
			private static object GetObject(IDictionary values, string name)
			{
				// Reads a required column and throws PropertyNotFound when it is absent; in create
				// builders that throw becomes the record's failure.
				object o = values[name];
				if (o == null)
					throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, (name)));
				return o;
			}

			//
			// OnPrimaryContactUpdate
			//
			private static OrganizationRequest OnPrimaryContactUpdate(Connection connection, string entityName, IDictionary values, Guid id)
			{
				// Returns null when the column is absent. The type defaults to 8, which makes the
				// reference a contact; any other type makes it an account.
				object contact = values["primarycontactid"];
				if (contact == null)
					return null;

				object type = values["primarycontacttype"];
				if (type == null)
					type = 8;

				OrganizationRequest request = new OrganizationRequest{RequestName="SetParentAccount"};
				EntityReference accountReference = new EntityReference();
				accountReference.LogicalName = System.Convert.ToInt32(type) == 8 ? "contact": "account";
				accountReference.Id = new Guid(contact.ToString());
				request["Account"] = accountReference;
				EntityReference accountReference2 = new EntityReference();
				accountReference2.LogicalName = entityName;
				accountReference2.Id = id;
				request["Target"] = accountReference2;
				return request;
			}

			//
			// OnRegardingUpdate
			//
			private static OrganizationRequest OnRegardingUpdate(Connection connection, string entityName, IDictionary values, Guid id)
			{
				// Returns null when the column is absent; otherwise the activity ID and the parsed
				// regarding Guid go in one request with setallattachments false.
				object value = values["regardingobjectid"];

				if (value == null)
					return null;

				return new OrganizationRequest{RequestName="setregardingobjectid", ["activityid"]=id, ["regarding"]=new Guid(value.ToString()), ["setallattachments"]=false};
			}

			//
			// OnPriceListUpdate
			//
			private static OrganizationRequest OnPriceListUpdate(Connection connection, string entityName, IDictionary values, Guid id)
			{
				// Returns null when the column is absent or the entity name matches none of the
				// branches below.
				object value = values["defaultpricelevelid"];

				if (value == null)
					return null;

				OrganizationRequest request = new OrganizationRequest();
				if (entityName == "contact")
				{
					request.RequestName = "";
					request["activityid"] = id;
					request[""] = new Guid(value.ToString());
					EntityReference entityReference = new EntityReference();
					entityReference.LogicalName = "contact";
					entityReference.Id = id;
					request[""] = entityReference;
				}
				else if (entityName == "account")
				{
					request.RequestName = "";
					request[""] = id;
					request[""] = new Guid(value.ToString());
				}
				else if (entityName == "")
				{
					request.RequestName = "";
					request[""] = id;
					request[""] = new Guid(value.ToString());
				}
				else
				{
					request = null;
				}
				return request;
			}

			//
			// OnParentPriceListUpdate
			//
			private static OrganizationRequest OnParentPriceListUpdate(Connection connection, string entityName, IDictionary values, Guid id)
			{
				// Returns null when the column is absent; otherwise the parent value is parsed as
				// a Guid, which throws on other text.
				object value = values["parentpricelevelid"];

				if (value == null)
					return null;

				return new OrganizationRequest{RequestName="", [""]=id, ["regarding"]=new Guid(value.ToString())};
			}

			//
			// OnDisabled
			//
			private static OrganizationRequest OnDisabled(Connection connection, string entityName, IDictionary values, Guid id)
			{
				// Returns null when the column is absent. Text that is not a boolean makes
				// Convert.ToBoolean throw, which fails the record; "True" gives State 1 and
				// "False" gives State 0.
				object value = values["disabled"];

				if (value == null)
					return null;

				OrganizationRequest request = new OrganizationRequest{RequestName="SetState"};
				EntityReference entityReference = new EntityReference();
				entityReference.LogicalName = entityName;
				entityReference.Id = id;
				request["EntityMoniker"] = entityReference;
				OptionSetValue state = new OptionSetValue();
				// The boolean is sent as 1 or 0 in State, with -1 as Status.
				state.Value = Convert.ToInt32(Convert.ToBoolean(value));
				request["State"] = state;
				OptionSetValue status = new OptionSetValue();
				status.Value = -1;
				request["Status"] = status;
				return request;
			}

			//
			// OnQueueItemUpdate
			//
			private static OrganizationRequest OnQueueItemUpdate(Guid id, int objectTypeCode, int objectType)
			{
				// Reached from OnOwnerUpdate for queueitem records; code 0 returns null so the
				// generic Assign is used, and codes other than 0, 1 and 2 throw.
				OrganizationRequest request = new OrganizationRequest();
				EntityReference entityReference = new EntityReference();
				entityReference.LogicalName = "queueitem";
				entityReference.Id = id;
				Entity entity = new Entity();
				entity.LogicalName = "";
				entity.Attributes = new AttributeCollection();
				entity.Attributes.Add(new KeyValuePair<string, object>("", entityReference));
				request[""] = entity;
				OptionSetValue owner = new OptionSetValue();
				owner.Value = objectType;
				request["OwnerType"] = owner;

				switch (objectTypeCode)
				{
					case 0:
						request = null;
						break;
					case 1:
						request.RequestName = "";
						break;
					case 2:
						request.RequestName = "";
						break;
					default:
						throw new Exception(string.Format(Res.Common.UnhandledType_1P, objectTypeCode));
				}
				return request;
			}

			//
			// OnTeamUpdate
			//
			private static OrganizationRequest OnTeamUpdate(Guid id, int objectTypeCode, int objectType)
			{
				// Reached for team records; codes 0 and 1 return null so OnOwnerUpdate falls back
				// to the generic Assign.
				OrganizationRequest request = new OrganizationRequest();
				EntityReference entityReference = new EntityReference();
				entityReference.LogicalName = "team";
				entityReference.Id = id;
				Entity entity = new Entity();
				entity.LogicalName = "";
				entity.Attributes = new AttributeCollection();
				entity.Attributes.Add(new KeyValuePair<string, object>("", entityReference));

				switch (objectTypeCode)
				{
					case 0:
					case 1:
						request = null;
						break;
					case 2:
					{
						request.RequestName = "";
						request[""] = entity;
						OptionSetValue owner = new OptionSetValue();
						owner.Value = objectType;
						request["OwnerType"] = owner;
						break;
					}
					case 3:
					{
						request.RequestName = "";
						request[""] = entity;
						OptionSetValue owner = new OptionSetValue();
						owner.Value = objectType;
						request["OwnerType"] = owner;
						break;
					}
					case 4:
					{
						request.RequestName = "";
						request[""] = id;
						ColumnSet columnSet = new ColumnSet();
						columnSet.Columns = new string[]{"", ""};
						request[""] = columnSet;
						break;
					}
				}
				return request;
			}

			//
			// OnUpdateUserOwnerAssign
			//
			private static OrganizationRequest OnUpdateUserOwnerAssign(Guid ownerId, int objectType)
			{
				// Reached only for systemuser records whose owner code is 1; the record's ID
				// becomes the systemuser reference.
				OrganizationRequest request = new OrganizationRequest{RequestName=""};
				OptionSetValue owner = new OptionSetValue();
				owner.Value = objectType;
				request["OwnerType"] = owner;
				EntityReference entityReference = new EntityReference();
				entityReference.LogicalName = "systemuser";
				entityReference.Id = ownerId;
				Entity entity = new Entity();
				entity.LogicalName = "";
				entity.Attributes = new AttributeCollection();
				entity.Attributes.Add(new KeyValuePair<string, object>("", entityReference));
				request[""] = entity;
				return request;
			}

			//
			// OnCustomerAssign
			//
			private static OrganizationRequest OnCustomerAssign(Guid id, int objectTypeCode, int objectType)
			{
				// Reached for customer records. Code 0 builds a request only when ownertype was
				// missing, and code 0 with a type or code 1 returns null so the generic Assign is
				// used. Codes other than 0 to 3 throw.
				OrganizationRequest request = new OrganizationRequest();
				EntityReference entityReference = new EntityReference();
				entityReference.LogicalName = "customer";
				entityReference.Id = id;
				Entity entity = new Entity();
				entity.LogicalName = "";
				entity.Attributes = new AttributeCollection();
				entity.Attributes.Add(new KeyValuePair<string, object>("", entityReference));
				OptionSetValue owner = new OptionSetValue();
				owner.Value = objectType;

				switch (objectTypeCode)
				{
					case 0:
						if (objectType == -1)
						{
							request.RequestName = "";
							request[""] = id;
							request[""] = new ColumnSet(){AllColumns = true};
						}
						else
						{
							request = null;
						}
						break;
					case 1:
						request = null;
						break;
					case 2:
						request.RequestName = "";
						request[""] = entity;
						request["OwnerType"] = owner;
						break;
					case 3:
						request.RequestName = "";
						request[""] = entity;
						request["OwnerType"] = owner;
						break;
					default:
						throw new Exception(string.Format(Res.Common.UnhandledType_1P, objectTypeCode));
				}
				return request;
			}

			//
			// OnSystemUserCreate
			//
			private static OrganizationRequest OnSystemUserCreate(Connection connection, IDictionary values, out string type)
			{
				// The ID path is set empty, so ExecuteRequests reads no ID from this response and
				// the status ID stays unset.
				type = string.Empty;

				OrganizationRequest request = new OrganizationRequest();
				request.RequestName = "";

				object value = null;
				// OwnerType is optional, while BusinessUnitId, UserSettingsId and
				// ParentSystemUserId are required, and a missing one throws through GetObject.
				// UserSettingsId must convert to an int, since it becomes the label's language
				// code.
				value = values["OwnerType"];
				if (value != null)
				{
					request[""] = connection.GetEntityName(value);
					value = GetObject(values, "BusinessUnitId");
					request[""] = Convert.ToString(value);
				}
				else
				{
					value = GetObject(values, "BusinessUnitId");
					request[""] = Convert.ToString(value);
				}

				value = GetObject(values, "UserSettingsId");
				int languageCode = Convert.ToInt32(value);

				value = GetObject(values, "ParentSystemUserId");
				LocalizedLabel localizedLabel = new LocalizedLabel();
				localizedLabel.LanguageCode = languageCode;
				localizedLabel.Label = Convert.ToString(value);
				Label label = new Label();
				label.LocalizedLabels = new LocalizedLabelCollection();
				label.LocalizedLabels.Add(localizedLabel);
				request[""] = label;

				// TimeZoneCode is optional and is added only when present, converted to an int.
				value = values["TimeZoneCode"];
				if (value != null)
					request[""] = Convert.ToInt32(value);

				return request;
			}

			//
			// OnEmailsCreate
			//
			private static OrganizationRequest OnEmailsCreate(Connection connection, IDictionary values, out string type)
			{
				type = "";

				OrganizationRequest request = new OrganizationRequest{RequestName=""};
				object value = null;
				// salesliteratureid is required and must be Guid text; a missing or malformed
				// value fails this record during building.
				value = GetObject(values, "salesliteratureid");
				request[""] = new Guid(value.ToString());
				value = GetObject(values, "");
				request[""] = new Guid(value.ToString());
				value = GetObject(values, "");
				request[""] = connection.GetEntityName(value);
				return request;
			}

			//
			// OnCaseResolutionCreate
			//
			private static OrganizationRequest OnCaseResolutionCreate(Connection connection, IDictionary values, out string type)
			{
				type = "";

				OrganizationRequest request = new OrganizationRequest{RequestName=""};
				object value = null;
				// invoicedetailid is required and must be Guid text; a missing or malformed value
				// fails this record during building.
				value = GetObject(values, "invoicedetailid");
				request[""] = new Guid(value.ToString());
				value = GetObject(values, "");
				request[""] = new Guid(value.ToString());
				value = GetObject(values, "");
				request[""] = connection.GetEntityName(value);
				return request;
			}

			//
			// OnQuoteCloseCreate
			//
			private static OrganizationRequest OnQuoteCloseCreate(Connection connection, IDictionary values, out string type)
			{
				type = "";

				OrganizationRequest request = new OrganizationRequest{RequestName=""};
				object value = null;
				// invoiceid is required and must be Guid text; a missing or malformed value fails
				// this record during building.
				value = GetObject(values, "invoiceid");
				request[""] = new Guid(value.ToString());
				value = GetObject(values, "");
				request[""] = new Guid(value.ToString());
				return request;
			}

			//
			// OnDeleteEmails
			//
			private static OrganizationRequest OnDeleteEmails(Connection connection, IDictionary values, out Guid id)
			{
				// The ID handed back to Delete is parsed from the record, so it appears in the
				// status whether or not the request succeeds.
				OrganizationRequest request = new OrganizationRequest{RequestName=""};
				object value = null;
				value = GetObject(values, "salesliteratureid");
				request[""] = new Guid(value.ToString());
				value = GetObject(values, "");
				id = new Guid(value.ToString());
				request[""] = id;
				return request;
			}

			//
			// OnDeleteCaseResolution
			//
			private static OrganizationRequest OnDeleteCaseResolution(Connection connection, IDictionary values, out Guid id)
			{
				// Same shape as OnDeleteEmails, keyed by invoicedetailid; a missing column throws
				// and CreateDeleteRequests records it for this record.
				OrganizationRequest request = new OrganizationRequest{RequestName=""};
				object value = null;
				value = GetObject(values, "invoicedetailid");
				request[""] = new Guid(value.ToString());
				value = GetObject(values, "");
				id = new Guid(value.ToString());
				request[""] = id;
				return request;
			}

			//
			// OnDeleteQuoteClose
			//
			private static OrganizationRequest OnDeleteQuoteClose(Connection connection, IDictionary values, out Guid id)
			{
				// Same shape as OnDeleteEmails, keyed by invoiceid; a missing column throws and
				// CreateDeleteRequests records it for this record.
				OrganizationRequest request = new OrganizationRequest{RequestName=""};
				object value = null;
				value = GetObject(values, "invoiceid");
				request[""] = new Guid(value.ToString());
				value = GetObject(values, "");
				id = new Guid(value.ToString());
				request[""] = id;
				return request;
			}

			/// <summary>
			/// Entity name to custom create delegate; entities listed here also have every column
			/// reported as not updateable.
			/// </summary>
			static Hashtable m_createRecords = new Hashtable();
			/// <summary>
			/// Column name to custom update delegate; entries are run for every updated record, and
			/// a null entry only affects IsAttributeUpdateable.
			/// </summary>
			static Hashtable m_getUpdateRequest = new Hashtable();
			static Hashtable m_updateRecords = new Hashtable();

			/// <summary>
			/// Entity name to extra column names that IsAttributeCreateable accepts even though
			/// metadata does not flag them as createable.
			/// </summary>
			static Hashtable m_validForCreate = new Hashtable();

			static Hashtable m_primaryKey = new Hashtable();
		}
	}
}
