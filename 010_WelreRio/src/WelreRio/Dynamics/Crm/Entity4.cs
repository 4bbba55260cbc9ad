/*
 * Reads and writes records of one named entity through a CRM web service, with each row held as a
 * dictionary that maps attribute names to values. Attribute metadata is fetched once per entity
 * name and kept in the connection's entity cache. The nested Property helper uses that metadata to
 * turn each column into a typed service property, and the rows are then sent as create, update,
 * delete, retrieve-duplicates or retrieve-multiple requests. The batch methods check the
 * connection and then handle rows one at a time, recording a status for each row, so a service
 * failure on one row does not stop the others. Upsert decides between create and update by primary
 * key, by alternate keys, or by the service's duplicate detection. CustomUpdate holds static
 * tables of per-entity create and delete replacements, plus per-attribute follow-up requests that
 * run after the main write.
 */
using System;
using System.Collections;

namespace WelreRio.Dynamics.Crm
{
	/// <summary>
	/// Binds an entity name to a connection. Rows handed out and accepted here are plain
	/// IDictionary objects, not typed records, so any row passed in must be a dictionary keyed by
	/// attribute logical name.
	/// </summary>
	class Entity4 : IEntity
	{
		/// <summary>
		/// Supplies the services, the per-entity metadata cache, lookup resolution and
		/// record-existence checks used by every operation below.
		/// </summary>
		protected Connection	m_connection;
		protected string		m_name;
		protected ArrayList		m_props = new ArrayList();
		protected Hashtable		m_nameToProp = new Hashtable();

        /// <summary>
        /// Only stores its arguments. The connection state is not checked until an operation runs.
        /// </summary>
        public Entity4(Connection connection, string name)
		{
			m_connection	= connection;
			m_name			= name;
		}

		public string Name
		{
			get
			{
				return m_name;
			}
		}

		/// <summary>
		/// Gets entity attributes.
		/// </summary>
		/// <returns>Array of attributes.</returns>
		public IAttribute[] GetAttributes()
		{
			// Metadata can only be fetched over a live connection, so a disconnected connection
			// fails before any service call is made.
			if (!m_connection.IsConnected())
				throw new Exception(Res.Connections.ErrNotConnected);

			// The cache comes from the connection and is keyed by entity name, so every instance
			// for the same name on that connection shares one attribute array after the first
			// fetch.
			Connection.EntityCache	cache = m_connection.GetEntityCache(this.Name);
			if (cache.Attributes == null)
			{
				ArrayList cs = new ArrayList();
				MetadataService.MetadataService service = (MetadataService.MetadataService)m_connection.GetService(Connection.ServiceType.MetadataService);
				MetadataService.RetrieveEntityRequest request = new MetadataService.RetrieveEntityRequest();
				// Asks only for attribute metadata, which is all this method reads from the
				// response.
				request.EntityItems = MetadataService.EntityItems.IncludeAttributes;
				request.LogicalName = this.Name;
				MetadataService.RetrieveEntityResponse response = (MetadataService.RetrieveEntityResponse)service.Execute(request);
				foreach (MetadataService.AttributeMetadata attr in response.EntityMetadata.Attributes)
					cs.Add(new Attribute4Legacy(attr));
				// Stored in the shared cache entry so that later calls, and _GetAttribute, skip
				// the metadata request.
				cache.Attributes = (IAttribute[])cs.ToArray(typeof(IAttribute));
			}
			return SqlServer.SSIS.Utils.CloneArray<IAttribute>(cache.Attributes);
		}

		/// <summary>
		/// Construct new entity.
		/// </summary>
		/// <returns>New entity.</returns>
		public object NewEntity()
		{
			// An empty Hashtable serves as the row. SetAttributeValue, GetAttributeValue and every
			// write method cast their input to IDictionary, so this is the shape they all expect.
			return new System.Collections.Hashtable();
		}

		/// <summary>
		/// Sets value of the entity attribute.
		/// </summary>
		/// <param name="entity">Entity.</param>
		/// <param name="name">Attribute name.</param>
		/// <param name="value">New value.</param>
		public void SetAttributeValue(object entity, string name, object value)
		{
			IDictionary props = (IDictionary)entity;
			// The indexer adds a missing key or overwrites an existing one. A null value is stored
			// as a key with a null value and is still sent to the service as a null attribute.
			props[name] = value;
		}

		/// <summary>
		/// Gets value of the entity attribute.
		/// </summary>
		/// <param name="entity">Entity.</param>
		/// <param name="name">Attribute name.</param>
		/// <returns>Value</returns>
		public object GetAttributeValue(object entity, string name)
		{
			IDictionary props = (IDictionary)entity;
			// Hashtable returns null for a missing key, so an absent attribute and one explicitly
			// set to null read the same here.
			return props[name];
		}

		/// <summary>
		/// Create an entities.
		/// </summary>
		/// <param name="list">List of entities.</param>
		/// <param name="options">Options used for the creation of the entities.</param>
		/// <returns>The statuses of the operations.</returns>
		public IStatus[] Create(object[] list, UpdateOptions options)
		{
			// Argument and connection checks throw straight to the caller. After that, each row
			// gets one Status in input order, so the result has the same length as the list unless
			// a non-dictionary item aborts the whole call.
			ArrayList	statuses	= new ArrayList();
			if (list == null)
				throw new ArgumentNullException("list");
			if (!m_connection.IsConnected())
				throw new Exception(Res.Connections.ErrNotConnected);

            foreach (var item in list)
            {
                IDictionary props = item as IDictionary;
                // A row of the wrong type throws out of the loop, and the statuses already
                // collected are discarded together with it.
                if (props == null)
                    throw new ArgumentOutOfRangeException("list");

                Status status = new Status();
                try
                {
                    // The ID is the new record's Guid as a string. It is Guid.Empty when no
                    // property survived entity construction, or when a custom handler returns
                    // that.
                    status.ID = _CreateRecord(props, options).ToString();
                }
                catch (Exception ex)
                {
                    // Code 1 marks a failed row and carries the exception text, and the ID is left
                    // unset. Exceptions from the service are caught here, so later rows still run.
                    status.Code = 1;
                    status.Message = ex.Message;
                }
                statuses.Add(status);
			}
			return (IStatus[])statuses.ToArray(typeof(IStatus));
		}

		/// <summary>
		/// Update multiple entities per operation.
		/// </summary>
		/// <param name="list">List of entities to update.</param>
		/// <param name="options">Options used for the update of the entities.</param>
		/// <returns>The statuses of the operations.</returns>
        public IStatus[] Update(object[] list, UpdateOptions options)
        {
            // Same per-row status contract as Create. Each row must contain the entity's primary
            // key, because _UpdateRecord throws without it.
            ArrayList statuses = new ArrayList();
            if (list == null)
                throw new ArgumentNullException("list");
            if (!m_connection.IsConnected())
                throw new Exception(Res.Connections.ErrNotConnected);

            foreach (var item in list)
            {
                IDictionary props = item as IDictionary;
                if (props == null)
                    throw new ArgumentOutOfRangeException("list");

                Status status = new Status();
                try
                {
                    // Returns the primary key parsed from the row, so the status ID echoes the
                    // updated record's id.
                    status.ID = _UpdateRecord(props, options).ToString();
                }
                catch (Exception ex)
                {
                    status.Code = 1;
                    status.Message = ex.Message;
                }
                statuses.Add(status);
            }
            return (IStatus[])statuses.ToArray(typeof(IStatus));
        }

		/// <summary>
		/// Upserts entities.
		/// </summary>
		/// <param name="list">Entities for upsert.</param>
		/// <param name="options">Options used for the upsert of the entities.</param>
		/// <returns>The statuses of the operations.</returns>
		public IStatus[] Upsert(object[] list, UpdateOptions options)
		{
			ArrayList	statuses	= new ArrayList();
			if (list == null)
				throw new ArgumentNullException("list");
			if (!m_connection.IsConnected())
				throw new Exception(Res.Connections.ErrNotConnected);

			// Prepare option details.
			if (options.UpsertMatch == UpsertMatch.AlternateKeys)
			{
				if (options.UpsertAlternateKeys == null || options.UpsertAlternateKeys.Length == 0)
					throw new ArgumentOutOfRangeException("options.UpsertAlternateKeys");
			}
			else
				options.UpsertAlternateKeys = null;

			// Needed only for the name of the primary-key column used by the PrimaryKey mode.
			Connection.EntityCache	cache = m_connection.GetEntityCache(this.Name);

			// Iterate rows to insert.
			foreach (object item in list)
			{
				IDictionary props = item as IDictionary;
				if (props == null)
					throw new ArgumentOutOfRangeException("list");

				Status		status		= new Status();
				try
				{
					switch (options.UpsertMatch)
					{
						case UpsertMatch.PrimaryKey:
							// A row without a primary key cannot match an existing record, so it
							// is created directly without a lookup.
							object key = props[cache.PrimaryKey];
							if (key == null)
								status.ID	= _CreateRecord(props, options).ToString();
							else
							{
								// Reuses the alternate-key lookup with the primary key as the
								// single key. This changes the caller's options object for the
								// length of the lookup.
								options.UpsertAlternateKeys = new string[] { cache.PrimaryKey };
								Crm.Service.DynamicEntity[] res = _GetWithKeys(props, options);
								// Cleared before the create or update. If it stayed set,
								// _UpdateRecord would remove the primary key from the row after
								// reading it, and the update entity would be built without its
								// key.
								options.UpsertAlternateKeys	= null;

								// No record with that id exists, so the row is created with the
								// same props. Its primary key column is then sent as part of the
								// create.
								if (res.Length == 0)
									status.ID = _CreateRecord(props, options).ToString();
								else
									status.ID = _UpdateRecord(props, options).ToString();
							}
							break;
						case UpsertMatch.AlternateKeys:
							// Finds records whose key columns all equal the row's values. Zero
							// matches means create, and one or more go to _UpdateMulti, which
							// applies the MultipleMatch policy. The keys stay set here, so
							// _UpdateRecord drops those columns before updating.
							Crm.Service.DynamicEntity[]	list1	= _GetWithKeys(props, options);
							if (list1.Length == 0)
								status.ID	= _CreateRecord(props, options).ToString();
							else
								status.ID	= _UpdateMulti(props, list1, options).ToString();
							break;
						case UpsertMatch.DuplicateDetectionRules:
							Crm.Service.DynamicEntity[] list2;
							try
							{
								// The flag is written into the shared options object, so it stays
								// on for later rows until a duplicate branch turns it off again.
								options.DetectDuplicate	= true;
								status.ID	= _CreateRecord(props, options).ToString();
							}
							catch (Exception ex2)
							{
								// A duplicate rejection is recognised only by these case-sensitive
								// substrings of the exception message. Any other failure is
								// rethrown and becomes this row's error status through the outer
								// catch.
								if (ex2.Message.Contains("HasDuplicates") || ex2.Message.Contains("duplicate"))
								{
									// The search is built from the same row, minus its primary
									// key, which _GetDuplicates removes from the row itself.
									list2		= _GetDuplicates(props);
									// Turned off so that the following update is sent without the
									// duplicate-check optional parameters.
									options.DetectDuplicate	= false;

									status.ID	= _UpdateMulti(props, list2, options).ToString();
								}
								else
									throw;
							}
							break;
						default:
							// An unknown mode throws inside the per-row try, so it becomes an
							// error status on every row rather than failing the call.
							throw new Exception(string.Format(Res.Common.UnhandledType_1P, options.UpsertMatch));
					}
				}
				catch (Exception ex)
				{
					status.Code		= 1;
					status.Message	= ex.Message;
				}
				statuses.Add(status);
			}
			return (IStatus[])statuses.ToArray(typeof(IStatus));
		}

		/// <summary>
		/// Delete an entities.
		/// </summary>
		/// <param name="list">List of deleted entities.</param>
		/// <returns>The statuses of the operations.</returns>
        public IStatus[] Delete(object[] list)
        {
            // Same per-row status contract as Create. A row needs its primary key unless the
            // entity has a custom delete handler, and those handlers need their own columns.
            ArrayList statuses = new ArrayList();
            if (list == null)
                throw new ArgumentNullException("list");
            if (!m_connection.IsConnected())
                throw new Exception(Res.Connections.ErrNotConnected);

            foreach (var item in list)
            {
                IDictionary props = item as IDictionary;
                if (props == null)
                    throw new ArgumentOutOfRangeException("list");

                Status status = new Status();
                try
                {
                    // The status ID is the deleted record's id as read from the row or returned by
                    // the custom handler.
                    status.ID = _DeleteRecord(props).ToString();
                }
                catch (Exception ex)
                {
                    status.Code = 1;
                    status.Message = ex.Message;
                }
                statuses.Add(status);
			}
			return (IStatus[])statuses.ToArray(typeof(IStatus));
		}

		/// <summary>
		/// Returns true when a reference property should be left out of the entity because what it
		/// points to does not exist. A single lookup is dropped when EntityHasRecord says its
		/// record is missing. A party list is filtered instead: for example, with three entries of
		/// which one is a lookup to a missing record, the array is rewritten to the two survivors
		/// and false is returned. True is returned only when no entries remain.
		/// </summary>
		private bool _RemoveMissingId(Crm.Service.Property prop)
		{
			ArrayList	new_values	= new ArrayList();

			Crm.Service.DynamicEntityArrayProperty	de_prop	= prop as Crm.Service.DynamicEntityArrayProperty;
			Crm.Service.LookupProperty				l_prop	= prop as Crm.Service.LookupProperty;
			if (de_prop != null)
			{
				new_values	= new ArrayList();
				foreach (Crm.Service.DynamicEntity de in de_prop.Value)
				{
					// Only the first property of each party entry is examined. Entries whose first
					// property is not a lookup, such as the addressused string form built by
					// _GetPartyList, are kept without a check.
					l_prop = de.Properties[0] as Crm.Service.LookupProperty;
					if (l_prop != null)
					{
						// One existence query per lookup entry, so a long party list means one
						// service call per entry.
						bool	exists = m_connection.EntityHasRecord(l_prop.Value.type, l_prop.Value.Value);
						if (!exists)
							continue;
					}
					new_values.Add(de);
				}
				if (new_values.Count == 0)
					return true;

				de_prop.Value	= (Crm.Service.DynamicEntity[])new_values.ToArray(typeof(Crm.Service.DynamicEntity));
			}
			else if (l_prop != null)
			{
				bool	exists = m_connection.EntityHasRecord(l_prop.Value.type, l_prop.Value.Value);
				if (!exists)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Runs after the value has been set, and fixes the entity type that each reference points
		/// to. Customer, lookup and owner properties take their type from companion columns in the
		/// row, falling back to the type already set. An objecttypecode reference has its value
		/// translated by GetEntityName.
		/// </summary>
		private void _SetReference(Crm.Service.Property prop, IDictionary props)
		{
			Crm.Service.CustomerProperty		c_prop	= prop as Crm.Service.CustomerProperty;
			Crm.Service.LookupProperty			l_prop	= prop as Crm.Service.LookupProperty;
			Crm.Service.OwnerProperty			o_prop	= prop as Crm.Service.OwnerProperty;
			Crm.Service.EntityNameReferenceProperty n_prop	= prop as Crm.Service.EntityNameReferenceProperty;
			
			if (c_prop != null)
				c_prop.Value.type	= _GetLookupType(props, c_prop.Name, c_prop.Value.type);
			else if (l_prop != null)
				l_prop.Value.type	= _GetLookupType(props, l_prop.Name, l_prop.Value.type);
			else if (o_prop != null)
				o_prop.Value.type	= _GetLookupType(props, o_prop.Name, o_prop.Value.type);
			else if (n_prop != null)
				n_prop.Value.Value	= m_connection.GetEntityName(n_prop.Value.Value);
		}

		/// <summary>
		/// Tries the companion columns name+"type", name+"typecode" and name+"objecttypecode" in
		/// that order, each normalised by GetCorrectAttributeName, and the first non-null one wins.
		/// For "customerid" that means "customeridtype", then "customeridtypecode", then
		/// "customeridobjecttypecode". The value found is mapped to an entity name, and if none is
		/// found the metadata default is kept.
		/// </summary>
		private string _GetLookupType(IDictionary props, string name, string defaultType)
		{
			string prop_name	= Connection.GetCorrectAttributeName(name + "type");
			object type			= props[prop_name];
			if (type == null)
			{
				prop_name	= Connection.GetCorrectAttributeName(name + "typecode");
				type		= props[prop_name];
			}
			if (type == null)
			{
				prop_name	= Connection.GetCorrectAttributeName(name + "objecttypecode");
				type		= props[prop_name];
			}
			if (type == null)
				return defaultType;

			return m_connection.GetEntityName(type);
		}

		private Guid _CreateRecord(IDictionary props, UpdateOptions options)
		{
			Guid	id	= Guid.Empty;

			// A registered handler replaces the generic create entirely. In that case no
			// properties are built and the statecode follow-up below is not run.
			CustomUpdate.CreateRecord	custom	= CustomUpdate.GetCreateRecord(this.Name);
			if (custom != null)
				id	= custom(m_connection, props);
			else
			{
				Crm.Service.DynamicEntity	entity	= _ConstructDynamicEntity(props, options.IgnoreMissingId);
				// If every column was filtered out, nothing is sent and Guid.Empty is returned as
				// the id.
				if (entity.Properties.Length > 0)
				{
					Crm.Service.TargetCreateDynamic	t	= new Crm.Service.TargetCreateDynamic();
					t.Entity	= entity;
					
					Crm.Service.CreateRequest	r	= new Crm.Service.CreateRequest();
					r.Target	= t;

					// Sends CreateDuplicates=false and PersistInSync=true. The Upsert
					// duplicate-detection mode relies on the exception that a rejected duplicate
					// produces.
					if (options.DetectDuplicate)
					{
						Crm.Service.CreateDuplicatesOptionalParameter	p1	= new Crm.Service.CreateDuplicatesOptionalParameter();
						p1.Value	= false;
						Crm.Service.PersistInSyncOptionalParameter		p2	= new Crm.Service.PersistInSyncOptionalParameter();
						p2.Value	= true;
						r.OptionalParameters	= new Crm.Service.OptionalParameter[] { p1, p2 };
					}

					Connection.CrmService4	service	= (Connection.CrmService4)m_connection.GetService(Connection.ServiceType.CrmService);
					Crm.Service.CreateResponse		response	= (Crm.Service.CreateResponse)service.Execute(r);
					id	= response.id;

					// State and status columns are skipped in _ConstructDynamicEntity, so they are
					// applied by a separate request after the record exists. Only the statecode
					// handler runs on create, not the whole update list.
					CustomUpdate.GetUpdateRequest	del	= CustomUpdate.GetUpdateDelegate("statecode");
					Crm.Service.Request	u	= del(m_connection, this.Name, props, id);
					// The handler returns null when the row has no usable state, and then no
					// second request is sent.
					if (u != null)
						service.Execute(u);
				}
			}
			return id;
		}

		private Guid _UpdateRecord(IDictionary props, UpdateOptions options)
		{
			// The row must carry the primary key, and its string form must parse as a Guid. If it
			// does not, the constructor throws and the row gets an error status.
			Connection.EntityCache	cache	= m_connection.GetEntityCache(this.Name);
			object					key		= props[cache.PrimaryKey];
			if (key == null)
				throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, cache.PrimaryKey));
			Guid					id		= new Guid(key.ToString());

			// Runs before the entity is built, so whatever the connection does to the row affects
			// which properties are sent.
			if (options.IgnoreUnchanged)
				m_connection.ExcludeUnchanged(this.Name, id, props);

			// Ids could be left to be able to find the existing record but
			// they have to be removed to prevent errors.
			if (options.UpsertAlternateKeys != null)
			{
				foreach (string s in options.UpsertAlternateKeys)
					props.Remove(s);
			}

			Crm.Service.DynamicEntity		entity	= _ConstructDynamicEntity(props, options.IgnoreMissingId);

			Connection.CrmService4			service	= (Connection.CrmService4)m_connection.GetService(Connection.ServiceType.CrmService);

			// When the row still carries its primary key, that key is one of the properties, so
			// more than one property means there is at least one field to change. Otherwise the
			// update request is skipped, but the follow-up requests below still run.
			if (entity.Properties.Length > 1)
			{
				Crm.Service.TargetUpdateDynamic	t	= new Crm.Service.TargetUpdateDynamic();
				t.Entity	= entity;
			
				Crm.Service.UpdateRequest	r	= new Crm.Service.UpdateRequest();
				r.Target	= t;

				if (options.DetectDuplicate)
				{
					Crm.Service.CreateDuplicatesOptionalParameter	p1	= new Crm.Service.CreateDuplicatesOptionalParameter();
					p1.Value	= false;
					Crm.Service.PersistInSyncOptionalParameter		p2	= new Crm.Service.PersistInSyncOptionalParameter();
					p2.Value	= true;
					r.OptionalParameters	= new Crm.Service.OptionalParameter[] { p1, p2 };
				}

				service.Execute(r);
			}

			// Every registered follow-up handler runs for every entity. Each one returns null when
			// its column is absent from the row, so only columns present in the row produce extra
			// requests.
			foreach (DictionaryEntry kv in CustomUpdate.GetUpdateList())
			{
				CustomUpdate.GetUpdateRequest	del	= (CustomUpdate.GetUpdateRequest)kv.Value;
				// Null entries, such as owneridtype, exist only so that IsAttributeUpdateable
				// accepts those columns.
				if (del != null)
				{
					Crm.Service.Request	u	= del(m_connection, this.Name, props, id);
					// Each follow-up request runs on its own after the main update. A failure here
					// throws after earlier requests have already been applied, and the row reports
					// the error.
					if (u != null)
						service.Execute(u);
				}
			}
			return id;
		}

		private Guid _DeleteRecord(IDictionary props)
		{
			Guid	id	= Guid.Empty;

			// Campaign items, campaign activity items and list members are removed through their
			// own requests, and the handler returns the id it removed.
			CustomUpdate.DeleteRecord	custom	= CustomUpdate.GetDeleteRecord(this.Name);
			if (custom != null)
				id	= custom(m_connection, props);
			else
			{
				Connection.EntityCache	cache	= m_connection.GetEntityCache(this.Name);
				object					key		= props[cache.PrimaryKey];
				if (key == null)
					throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, cache.PrimaryKey));
				// Any string that parses as a Guid is accepted. Whether the record exists is
				// decided by the service when it runs the request.
				id	= new Guid(key.ToString());

				Connection.CrmService4		service	= (Connection.CrmService4)m_connection.GetService(Connection.ServiceType.CrmService);

				Crm.Service.TargetDeleteDynamic	t	= new Crm.Service.TargetDeleteDynamic();
				t.EntityName	= this.Name;
				t.EntityId		= id;

				Crm.Service.DeleteRequest		r	= new Crm.Service.DeleteRequest();
				r.Target	= t;

				service.Execute(r);
			}
			return id;
		}

		/// <summary>
		/// Applies the MultipleMatch policy to the records that matched the row. With more than one
		/// match, UpdateNone returns Guid.Empty without writing, and Fail throws. Any other value
		/// updates the matches in order, stopping after the first for UpdateFirst. The id of the
		/// last record updated is returned.
		/// </summary>
		private Guid _UpdateMulti(IDictionary props, Crm.Service.DynamicEntity[] list, UpdateOptions options)
		{
			Guid	id			= Guid.Empty;

			Connection.EntityCache			cache	= m_connection.GetEntityCache(this.Name);

			if (list.Length > 1)
			{
				switch (options.MultipleMatch)
				{
					case UpsertMulti.UpdateNone:
						return Guid.Empty;
					case UpsertMulti.Fail:
						throw new Exception(Res.Connections.MultipleMatchFound);
				}
			}

			foreach (Crm.Service.DynamicEntity de in list)
			{
				Crm.Service.Property[]	properties	= de.Properties;
				// _GetWithKeys retrieves only the primary-key column, so each match carries
				// exactly the KeyProperty searched for here.
				Crm.Service.KeyProperty	p		= (Crm.Service.KeyProperty)Array.Find<Crm.Service.Property>(properties, 
					delegate(Crm.Service.Property item)
					{
						return item.Name.Equals(cache.PrimaryKey);
					}
				);
				// A fresh copy for each match, so that the removals made by _UpdateRecord and the
				// injected key do not leak into the next match or back into the caller's row.
				Hashtable				newProps = new Hashtable(props);
				// Targets this match regardless of any primary key the incoming row had.
				newProps[cache.PrimaryKey]	= p.Value.Value;
				id	= _UpdateRecord(newProps, options);
				if (options.MultipleMatch == UpsertMulti.UpdateFirst)
					break;
			}
			return id;
		}

		/// <summary>
		/// Asks the service for records that duplicate the row under its duplicate-detection rules.
		/// The row is changed in place: its primary key is removed so that the search is built from
		/// the other columns. _UpdateMulti then sets each duplicate's key on its own copy.
		/// </summary>
		private Crm.Service.DynamicEntity[] _GetDuplicates(IDictionary props)
		{
			Connection.EntityCache			cache		= m_connection.GetEntityCache(this.Name);
			props.Remove(cache.PrimaryKey);

			Crm.Service.RetrieveDuplicatesRequest	request		= new Crm.Service.RetrieveDuplicatesRequest();
			request.MatchingEntityName	= this.Name;
			request.BusinessEntity		= _ConstructDynamicEntity(props, false);
			request.PagingInfo			= new Crm.Service.PagingInfo();
			// Only the first page of up to 2000 duplicates is requested, so at most that many can
			// be updated.
			request.PagingInfo.Count	= 2000;
			request.PagingInfo.PageNumber = 1;
			request.ReturnDynamicEntities = true;
			Connection.CrmService4				service		= (Connection.CrmService4)m_connection.GetService(Connection.ServiceType.CrmService);
			Crm.Service.RetrieveDuplicatesResponse	response	= (Crm.Service.RetrieveDuplicatesResponse)service.Execute(request);
			// The response array is typed as business entities. Copying it through an ArrayList
			// lets it be returned as DynamicEntity, which ReturnDynamicEntities asks the service
			// to supply.
			return (Crm.Service.DynamicEntity[])new ArrayList(response.DuplicateCollection.BusinessEntities).ToArray(typeof(Crm.Service.DynamicEntity));
		}

		/// <summary>
		/// Builds the name-to-attribute map on first use from GetAttributes, then keeps it per
		/// instance. Hashtable keys here compare case-sensitively, so every row column must exactly
		/// match an attribute name, or the row fails with PropertyNotFound.
		/// </summary>
		private IAttribute _GetAttribute(string name)
		{
			if (m_nameToAttr == null)
			{
				IAttribute[]	attrs	= this.GetAttributes();
				m_nameToAttr			= new Hashtable();
				foreach (IAttribute attr in attrs)
					m_nameToAttr[attr.Name]	= attr;
			}
			if (!m_nameToAttr.Contains(name))
				throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, name));
			return (IAttribute)m_nameToAttr[name];
		}

		/// <summary>
		/// Null until the first _GetAttribute call fills it.
		/// </summary>
		private Hashtable				m_nameToAttr;

		private Crm.Service.DynamicEntity _ConstructDynamicEntity(IDictionary props, bool ignoreMissingId)
		{
			// Turns a row into the service's DynamicEntity. One Property helper is reused for all
			// columns, and each SetType call builds a new service property object, so each one
			// added to the list is distinct.
			Crm.Service.DynamicEntity		entity	= new Crm.Service.DynamicEntity();
			entity.Name			= this.Name;
			ArrayList		ps	= new ArrayList();
			Property		prop	= new Property(m_connection);
			foreach (DictionaryEntry de in props)
			{
				string			name	= (string)de.Key;

				// Throws for a column that is not an attribute of this entity, which fails the
				// whole row.
				IAttribute		attr	= this._GetAttribute(name);
				MetadataService.AttributeType	attr4Type	= (MetadataService.AttributeType)attr.CrmType;
				// State and status are never sent inside the entity. Instead, the statecode
				// follow-up request applies them after the create or update.
				if (attr4Type == MetadataService.AttributeType.State || attr4Type == MetadataService.AttributeType.Status)
					continue;

				// The name must be set before SetType, which reads it for the objecttypecode case
				// and copies it onto the new service property.
				prop.Name		= name;
				prop.SetType(attr4Type, attr.Reference);
				try
				{
					prop.Value		= de.Value;
				}
				catch (Exception ex)
				{
					// Wraps conversion failures with the column name and the offending value, so
					// the row's status message says which column failed.
					throw new Exception(string.Format(Res.Connections.FailedAttributeSet_3P, prop.Name, de.Value, ex.Message));
				}

				Crm.Service.Property	crm_prop	= prop.CrmProperty;
				// Needs the whole row, not just this column, because reference types come from
				// companion columns.
				this._SetReference(crm_prop, props);

				// Without IgnoreMissingId, references to missing records are sent as they are and
				// left for the service to reject.
				if (ignoreMissingId && this._RemoveMissingId(crm_prop))
					continue;
				ps.Add(crm_prop);
			}

			entity.Properties	= (Crm.Service.Property[])ps.ToArray(typeof(Crm.Service.Property));

			return entity;
		}

		/// <summary>
		/// Builds an AND of equality conditions, one per key column, each comparing against the
		/// string form of the row's value, and retrieves only the primary-key column. For keys
		/// {"a","b"} with row values 5 and "x", a record matches only if a equals "5" and b equals
		/// "x". No paging info is set.
		/// </summary>
		private Crm.Service.DynamicEntity[] _GetWithKeys(IDictionary props, UpdateOptions parameters)
		{
			Connection.EntityCache			cache	= m_connection.GetEntityCache(this.Name);

			Crm.Service.ColumnSet			columns	= new Crm.Service.ColumnSet();
			columns.Attributes						= new string[] { cache.PrimaryKey };

			int								count	= parameters.UpsertAlternateKeys.Length;
			Crm.Service.FilterExpression	filter	= new Crm.Service.FilterExpression();
			filter.FilterOperator					= Crm.Service.LogicalOperator.And;
			filter.Conditions						= new Crm.Service.ConditionExpression[count];
			for (int i = 0; i < count; i++)
			{
				string				name	= parameters.UpsertAlternateKeys[i];
				object				value	= props[name];
				// A key column missing from the row throws, so alternate-key upserts need every
				// key column filled in.
				if (value == null)
					throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, name));
				Crm.Service.ConditionExpression	condition	= new Crm.Service.ConditionExpression();
				condition.Operator				= Crm.Service.ConditionOperator.Equal;
				condition.AttributeName			= parameters.UpsertAlternateKeys[i];
				condition.Values				= new string[] { value.ToString() };
				filter.Conditions[i]			= condition;
			}

			Crm.Service.QueryExpression	query	= new Crm.Service.QueryExpression();
			query.EntityName	= this.Name;
			query.ColumnSet		= columns;
			query.Criteria		= filter;

			Crm.Service.RetrieveMultipleRequest	request		= new Crm.Service.RetrieveMultipleRequest();
			request.Query					= query;
			request.ReturnDynamicEntities	= true;

			Connection.CrmService4	service	= (Connection.CrmService4)m_connection.GetService(Connection.ServiceType.CrmService);
			Crm.Service.RetrieveMultipleResponse	response	= (Crm.Service.RetrieveMultipleResponse)service.Execute(request);
			return (Crm.Service.DynamicEntity[])new ArrayList(response.BusinessEntityCollection.BusinessEntities).ToArray(typeof(Crm.Service.DynamicEntity));
		}

		/// <summary>
		/// Wraps one typed service property. SetType must be called first: it chooses the service
		/// class from the metadata type and starts it in its null state. The Value setter then
		/// converts the input into that property. Lookup-style properties keep the reference entity
		/// type for resolving ids.
		/// </summary>
		protected class Property
		{
			private Connection						m_connection;
			private Crm.Service.Property			m_property;
			private object							m_value;
            public string Name = string.Empty;
			private MetadataService.AttributeType	m_type = MetadataService.AttributeType.Internal;
			private string							m_reference = string.Empty;

			public Property(Connection connection)
			{
				m_connection		= connection;
			}

			/// <summary>
			/// Also resets the cached value to null, so that the next Value assignment is not
			/// skipped by the equality check in the setter.
			/// </summary>
			public void SetType(MetadataService.AttributeType type, string reference)
			{
				m_type			= type;
				m_reference		= reference;
				m_value			= null;
				switch (m_type)
				{
					case MetadataService.AttributeType.Boolean:
						Crm.Service.CrmBooleanProperty	b	= new Crm.Service.CrmBooleanProperty();
						b.Value							= new Crm.Service.CrmBoolean();
						b.Value.IsNull					= true;
						b.Value.IsNullSpecified			= true;
						m_property						= b;
						break;
					case MetadataService.AttributeType.Customer:
						Crm.Service.CustomerProperty	c	= new Crm.Service.CustomerProperty();
						c.Value							= new Crm.Service.Customer();
						// Customer, lookup and owner properties start with the metadata's
						// reference type, which _SetReference may later override from the row.
						c.Value.type					= reference;
						c.Value.IsNull					= true;
						c.Value.IsNullSpecified			= true;
						m_property						= c;
						break;
					case MetadataService.AttributeType.DateTime:
						Crm.Service.CrmDateTimeProperty	d	= new Crm.Service.CrmDateTimeProperty();
						d.Value							= new Crm.Service.CrmDateTime();
						d.Value.IsNull					= true;
						d.Value.IsNullSpecified			= true;
						m_property						= d;
						break;
					case MetadataService.AttributeType.Decimal:
						Crm.Service.CrmDecimalProperty	e	= new Crm.Service.CrmDecimalProperty();
						e.Value							= new Crm.Service.CrmDecimal();
						e.Value.IsNull					= true;
						e.Value.IsNullSpecified			= true;
						m_property						= e;
						break;
					case MetadataService.AttributeType.Float:
						Crm.Service.CrmFloatProperty	f	= new Crm.Service.CrmFloatProperty();
						f.Value							= new Crm.Service.CrmFloat();
						f.Value.IsNull					= true;
						f.Value.IsNullSpecified			= true;
						m_property						= f;
						break;
					case MetadataService.AttributeType.Integer:
						Crm.Service.CrmNumberProperty	g	= new Crm.Service.CrmNumberProperty();
						g.Value							= new Crm.Service.CrmNumber();
						g.Value.IsNull					= true;
						g.Value.IsNullSpecified			= true;
						m_property						= g;
						break;
					case MetadataService.AttributeType.Lookup:
						Crm.Service.LookupProperty		l	= new Crm.Service.LookupProperty();
						l.Value							= new Crm.Service.Lookup();
						l.Value.type					= reference;
						l.Value.IsNull					= true;
						l.Value.IsNullSpecified			= true;
						m_property						= l;
						break;
					case MetadataService.AttributeType.Money:
						Crm.Service.CrmMoneyProperty	m	= new Crm.Service.CrmMoneyProperty();
						m.Value							= new Crm.Service.CrmMoney();
						m.Value.IsNull					= true;
						m.Value.IsNullSpecified			= true;
						m_property						= m;
						break;
					case MetadataService.AttributeType.Owner:
						Crm.Service.OwnerProperty		o	= new Crm.Service.OwnerProperty();
						o.Value							= new Crm.Service.Owner();
						o.Value.type					= reference;
						o.Value.IsNull					= true;
						o.Value.IsNullSpecified			= true;
						m_property						= o;
						break;
					case MetadataService.AttributeType.Picklist:
						// A picklist named objecttypecode is sent as an entity-name reference
						// rather than a numeric option. _SetReference later translates its value.
						if (Name.Equals("objecttypecode", StringComparison.OrdinalIgnoreCase))
						{
							Crm.Service.EntityNameReferenceProperty	n	= new Crm.Service.EntityNameReferenceProperty();
							n.Value							= new Crm.Service.EntityNameReference();
							n.Value.IsNull					= true;
							n.Value.IsNullSpecified			= true;
							m_property						= n;
						}
						else
						{
							Crm.Service.PicklistProperty	p	= new Crm.Service.PicklistProperty();
							p.Value							= new Crm.Service.Picklist();
							p.Value.IsNull					= true;
							p.Value.IsNullSpecified			= true;
							m_property						= p;
						}
						break;
					case MetadataService.AttributeType.PrimaryKey:
						// Key values have no null flags. A null input becomes Guid.Empty instead.
						Crm.Service.KeyProperty			u	= new Crm.Service.KeyProperty();
						u.Value							= new Crm.Service.Key();
						m_property						= u;
						break;
					case MetadataService.AttributeType.State:
						Crm.Service.StateProperty		st	= new Crm.Service.StateProperty();
						st.Value						= string.Empty;
						m_property						= st;
						break;
					case MetadataService.AttributeType.Status:
						Crm.Service.StatusProperty		ss	= new Crm.Service.StatusProperty();
						ss.Value						= new Crm.Service.Status();
						ss.Value.IsNull					= true;
						ss.Value.IsNullSpecified		= true;
						m_property						= ss;
						break;
					case MetadataService.AttributeType.Memo:
					case MetadataService.AttributeType.String:
						Crm.Service.StringProperty		s	= new Crm.Service.StringProperty();
						s.Value							= string.Empty;
						m_property						= s;
						break;
					case MetadataService.AttributeType.UniqueIdentifier:
						Crm.Service.UniqueIdentifierProperty			ui	= new Crm.Service.UniqueIdentifierProperty();
						ui.Value						= new Crm.Service.UniqueIdentifier();
						ui.Value.IsNull					= true;
						ui.Value.IsNullSpecified		= true;
						m_property						= ui;
						break;
					case MetadataService.AttributeType.PartyList:
						Crm.Service.DynamicEntityArrayProperty		pl	= new Crm.Service.DynamicEntityArrayProperty();
						// Starts as an empty list, so an empty or null input sends no parties.
						pl.Value						= new Crm.Service.DynamicEntity[0];
						m_property						= pl;
						break;
					default:
						// Types without a case here, including the Internal default, fail the row
						// when such a column appears in it.
						throw new Exception(string.Format(Res.Common.UnhandledType_1P, m_type));
                }

				// Every branch above sets m_property, so the name is copied for whichever type was
				// chosen.
				m_property.Name		= this.Name;
			}

			public MetadataService.AttributeType GetAttributeType()
			{
				return m_type;
			}

			public string GetReference()
			{
				return m_reference;
			}

			public Crm.Service.Property CrmProperty
			{
				get
				{
					return m_property;
				}
			}

			public object Value
			{
				get
				{
					return m_value;
				}
				set
				{
					// A reference comparison. Assigning null right after SetType returns here,
					// which leaves the null state that SetType already set up.
					if (m_value == value)
						return;
					m_value	= value;
					switch (m_type)
					{
						case MetadataService.AttributeType.Boolean:
							Crm.Service.CrmBooleanProperty	b	= (Crm.Service.CrmBooleanProperty)m_property;
							if (m_value == null)
							{
								b.Value.IsNull			= true;
								b.Value.IsNullSpecified = true;
								b.Value.Value			= false;
							}
							else
							{
								b.Value.IsNull			= false;
								b.Value.IsNullSpecified = false;
								// Convert.ToBoolean accepts booleans, numbers (non-zero is true)
								// and the strings "True" and "False" in any case. Other strings
								// throw and are reported with the column name.
								b.Value.Value			= Convert.ToBoolean(m_value);
							}
							break;
						case MetadataService.AttributeType.Customer:
							Crm.Service.CustomerProperty	c	= (Crm.Service.CustomerProperty)m_property;
							c.Value.IsNull			= false;
							c.Value.IsNullSpecified = false;
							c.Value.Value			= Guid.Empty;
							if (m_value != null)
								c.Value.Value			= m_connection.GetLookupId(m_reference, m_value);
							if (c.Value.Value == Guid.Empty)
							{
								c.Value.IsNull			= true;
								c.Value.IsNullSpecified = true;
							}
							break;
						case MetadataService.AttributeType.DateTime:
							Crm.Service.CrmDateTimeProperty	d	= (Crm.Service.CrmDateTimeProperty)m_property;
							if (m_value == null)
							{
								d.Value.IsNull			= true;
								d.Value.IsNullSpecified = true;
								d.Value.Value			= null;
							}
							else
							{
								d.Value.IsNull			= false;
								d.Value.IsNullSpecified = false;
								// The "s" format gives the sortable
								// year-month-day-T-hours:minutes:seconds form, with no zone offset
								// and no fractional seconds.
								d.Value.Value			= Convert.ToDateTime(m_value).ToString("s");
							}
							break;
						case MetadataService.AttributeType.Decimal:
							Crm.Service.CrmDecimalProperty	e	= (Crm.Service.CrmDecimalProperty)m_property;
							if (m_value == null)
							{
								e.Value.IsNull			= true;
								e.Value.IsNullSpecified = true;
								e.Value.Value			= 0;
							}
							else
							{
								e.Value.IsNull			= false;
								e.Value.IsNullSpecified = false;
								e.Value.Value			= Convert.ToDecimal(m_value);
							}
							break;
						case MetadataService.AttributeType.Float:
							Crm.Service.CrmFloatProperty	f	= (Crm.Service.CrmFloatProperty)m_property;
							if (m_value == null)
							{
								f.Value.IsNull			= true;
								f.Value.IsNullSpecified = true;
								f.Value.Value			= 0;
							}
							else
							{
								f.Value.IsNull			= false;
								f.Value.IsNullSpecified = false;
								f.Value.Value			= Convert.ToDouble(m_value);
							}
							break;
						case MetadataService.AttributeType.Integer:
							Crm.Service.CrmNumberProperty	g	= (Crm.Service.CrmNumberProperty)m_property;
							if (m_value == null)
							{
								g.Value.IsNull			= true;
								g.Value.IsNullSpecified = true;
								g.Value.Value			= 0;
							}
							else
							{
								g.Value.IsNull			= false;
								g.Value.IsNullSpecified = false;
								// Convert.ToInt32 rounds fractional inputs to the nearest even
								// integer, so 2.5 becomes 2 and 3.5 becomes 4, and it throws for
								// values outside the Int32 range.
								g.Value.Value			= Convert.ToInt32(m_value);
							}
							break;
						case MetadataService.AttributeType.Lookup:
							Crm.Service.LookupProperty	l	= (Crm.Service.LookupProperty)m_property;
							l.Value.IsNull			= false;
							l.Value.IsNullSpecified = false;
							l.Value.Value			= Guid.Empty;
							if (m_value != null)
								l.Value.Value			= m_connection.GetLookupId(m_reference, m_value);
							if (l.Value.Value == Guid.Empty)
							{
								l.Value.IsNull			= true;
								l.Value.IsNullSpecified = true;
							}
							break;
						case MetadataService.AttributeType.Money:
							Crm.Service.CrmMoneyProperty	m	= (Crm.Service.CrmMoneyProperty)m_property;
							if (m_value == null)
							{
								m.Value.IsNull			= true;
								m.Value.IsNullSpecified = true;
								m.Value.Value			= 0;
							}
							else
							{
								m.Value.IsNull			= false;
								m.Value.IsNullSpecified = false;
								m.Value.Value			= Convert.ToDecimal(m_value);
							}
							break;
						case MetadataService.AttributeType.Owner:
							Crm.Service.OwnerProperty	o	= (Crm.Service.OwnerProperty)m_property;
							o.Value.IsNull			= false;
							o.Value.IsNullSpecified = false;
							o.Value.Value			= Guid.Empty;
							if (m_value != null)
								o.Value.Value	= m_connection.GetLookupId(m_reference, m_value);
							if (o.Value.Value == Guid.Empty)
							{
								o.Value.IsNull			= true;
								o.Value.IsNullSpecified = true;
							}
							break;
						case MetadataService.AttributeType.Picklist:
							if (Name.Equals("objecttypecode", StringComparison.OrdinalIgnoreCase))
							{
								Crm.Service.EntityNameReferenceProperty	n	= (Crm.Service.EntityNameReferenceProperty)m_property;
								if (m_value == null)
								{
									n.Value.IsNull			= true;
									n.Value.IsNullSpecified	= true;
									n.Value.Value			= null;
								}
								else
								{
									n.Value.IsNull			= false;
									n.Value.IsNullSpecified = false;
									n.Value.Value			= Convert.ToString(m_value);
								}
							}
							else
							{
								Crm.Service.PicklistProperty		p	= (Crm.Service.PicklistProperty)m_property;
								if (m_value == null)
								{
									p.Value.IsNull			= true;
									p.Value.IsNullSpecified = true;
									p.Value.Value			= 0;
								}
								else
								{
									p.Value.IsNull			= false;
									p.Value.IsNullSpecified = false;
									// Set value as string first, if it is numerical then move it to value.
									p.Value.name			= Convert.ToString(m_value);
									// For example, "7" ends with Value 7 and an empty name, while
									// "Red" keeps name "Red" and Value stays at its initial 0. The
									// break below leaves the switch early for non-numeric text.
									int val					= 0;
									if (!int.TryParse(p.Value.name, out val))
										break;
									p.Value.name			= string.Empty;
									p.Value.Value			= val;
								}
							}
							break;
						case MetadataService.AttributeType.PrimaryKey:
							Crm.Service.KeyProperty		ke	= (Crm.Service.KeyProperty)m_property;
							// A non-Guid string throws here, and the caller wraps that as a failed
							// attribute set.
							ke.Value.Value		= (m_value == null) ? Guid.Empty : new Guid(Convert.ToString(m_value));
							break;
						case MetadataService.AttributeType.State:
							Crm.Service.StateProperty	st	= (Crm.Service.StateProperty)m_property;
							if (m_value == null)
								m_value	= string.Empty;
							st.Value	= Convert.ToString(m_value);
							break;
						case MetadataService.AttributeType.Status:
							Crm.Service.StatusProperty	ss	= (Crm.Service.StatusProperty)m_property;
							if (m_value == null)
							{
								ss.Value.IsNull			= true;
								ss.Value.IsNullSpecified = true;
								ss.Value.Value			= 0;
							}
							else
							{
								ss.Value.IsNull			= false;
								ss.Value.IsNullSpecified = false;
								ss.Value.Value			= Convert.ToInt32(m_value);
							}
							break;
						case MetadataService.AttributeType.Memo:
						case MetadataService.AttributeType.String:
							Crm.Service.StringProperty	s	= (Crm.Service.StringProperty)m_property;
							if (m_value == null)
								m_value	= string.Empty;
							s.Value	= Convert.ToString(m_value);
							break;
						case MetadataService.AttributeType.UniqueIdentifier:
							Crm.Service.UniqueIdentifierProperty	u	= (Crm.Service.UniqueIdentifierProperty)m_property;
							if (m_value == null)
							{
								u.Value.IsNull			= true;
								u.Value.IsNullSpecified = true;
								u.Value.Value			= Guid.Empty;
							}
							else
							{
								u.Value.IsNull			= false;
								u.Value.IsNullSpecified = false;
								u.Value.Value			= new Guid(Convert.ToString(m_value));
							}
							break;
						case MetadataService.AttributeType.PartyList:
							Crm.Service.DynamicEntityArrayProperty	pl	= (Crm.Service.DynamicEntityArrayProperty)m_property;
							// The whole party list is rebuilt from the string form of the value on
							// every assignment.
							pl.Value		= _GetPartyList();
							break;
						default:
							break;
					}
				}
			}

			/// <summary>
			/// Parses a semicolon-separated list of parties. An entry of the form type:id becomes
			/// an activityparty with a partyid lookup, whose type is trimmed and lowercased and
			/// whose id is parsed as a Guid. An entry without a colon becomes an activityparty with
			/// addressused set to the raw text. For "Contact: &lt;id&gt; ;text" the result is a
			/// contact lookup followed by an addressused of "text".
			/// </summary>
			private Crm.Service.DynamicEntity[] _GetPartyList()
			{
				Crm.Service.DynamicEntity[]	de	= null;

				string						s	= Convert.ToString(m_value);
				// RemoveEmptyEntries drops empty segments such as those from ";;" or a trailing
				// ";", but entries made only of spaces are kept.
				string[]					p	= (string.IsNullOrEmpty(s)) ? new string[] { } : s.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
				int							len	= p.Length;
				if (len == 0)
					return new Crm.Service.DynamicEntity[0];

				de	= new Crm.Service.DynamicEntity[len];
				for (int ip = 0; ip < len; ip++)
				{
					string[]		values	= p[ip].Split(new string[] { ":" }, StringSplitOptions.None);

					Crm.Service.DynamicEntity		de1	= new Crm.Service.DynamicEntity();
					de1.Name						= Crm.Service.EntityName.activityparty.ToString();
					Crm.Service.Property			prop	= null;
					if (values.Length == 1)
					{
						Crm.Service.StringProperty		sp	= new Crm.Service.StringProperty();
						sp.Name							= "addressused";
						sp.Value						= values[0];
						prop							= sp;
					}
					else
					{
						Crm.Service.LookupProperty		lp	= new Crm.Service.LookupProperty();
						lp.Name							= "partyid";
						lp.Value						= new Crm.Service.Lookup();
						lp.Value.type					= values[0].Trim().ToLower();
						// Only the first two colon-separated parts are used, and a second part
						// that is not a Guid throws.
						lp.Value.Value					= new Guid(values[1].Trim());
						prop							= lp;
					}
					de1.Properties					= new Crm.Service.Property[] { prop };
					de[ip]							= de1;
				}

				return de;
			}
		}

		/// <summary>
		/// Static registries built once in the static constructor and shared by every entity
		/// instance. Create and delete handlers replace the generic request for whole entities.
		/// Update handlers are keyed by attribute and return an extra request, or null, for a row
		/// that has already been written. The Is* methods use the same tables to decide which
		/// columns may be created, updated or treated as keys.
		/// </summary>
		public class CustomUpdate
		{
			public delegate Guid CreateRecord(Connection connection, IDictionary props);
			public delegate Guid DeleteRecord(Connection connection, IDictionary props);
			public delegate Crm.Service.Request GetUpdateRequest(Connection connection, string entity, IDictionary props, Guid id);

			/// <summary>
			/// Entity name to replacement create handler. Entities listed here also count as not
			/// updateable.
			/// </summary>
			private static Hashtable	g_createList;
			/// <summary>
			/// Attribute name to follow-up request builder. _UpdateRecord runs all of them after
			/// every update.
			/// </summary>
			private static Hashtable	g_updateList;
			private static Hashtable	g_deleteList;
			/// <summary>
			/// Entity name to extra columns that count as creatable even when the metadata says
			/// otherwise.
			/// </summary>
			private static Hashtable	g_creatable;
			/// <summary>
			/// Entity name to extra columns that count as primary keys, which the entities with
			/// custom handlers use to identify their parent records.
			/// </summary>
			private static Hashtable	g_primaryKey;

			static CustomUpdate()
			{
				g_createList	= new Hashtable();
				g_createList["campaignactivityitem"]	= new CreateRecord(_AddCampaignActivityItem);
				g_createList["campaignitem"]			= new CreateRecord(_AddCampaignItem);
				g_createList["listmember"]				= new CreateRecord(_AddMemberList);
				g_createList["stringmap"]				= new CreateRecord(_AddOptionValue);

				g_updateList	= new Hashtable();
				g_updateList["statecode"]				= new GetUpdateRequest(_UpdateState);
				g_updateList["ownerid"]					= new GetUpdateRequest(_UpdateOwner);
				// Registered with a null handler, so the column counts as updateable.
				// _UpdateRecord skips the null, and _UpdateOwner reads the column instead.
				g_updateList["owneridtype"]				= null;
				g_updateList["parentsystemuserid"]		= new GetUpdateRequest(_UpdateParentSystemuser);
				g_updateList["businessunitid"]			= new GetUpdateRequest(_UpdateBusinessunitId);
				g_updateList["parentbusinessunitid"]	= new GetUpdateRequest(_UpdateParentBusinessunit);
				g_updateList["isdisabled"]				= new GetUpdateRequest(_UpdateSystemUserIsDisabled);

				g_deleteList	= new Hashtable();
				g_deleteList["campaignactivityitem"]	= new DeleteRecord(_RemoveCampaignActivityItem);
				g_deleteList["campaignitem"]			= new DeleteRecord(_RemoveCampaignItem);
				g_deleteList["listmember"]				= new DeleteRecord(_RemoveMemberList);

				// http://social.microsoft.com/Forums/en-US/crmdev/thread/9be10b69-6abb-4233-9d35-3cdf430f6d28/.
				g_creatable		= new Hashtable();
				g_creatable["stringmap"]	= new string[] { "attributename", 
					"attributevalue", "langid", "objecttypecode", "value" };

				g_primaryKey	= new Hashtable();
				g_primaryKey["campaignactivityitem"]	= new string[] { "campaignactivityid" };
				g_primaryKey["campaignitem"]			= new string[] { "campaignid" };
				g_primaryKey["listmember"]				= new string[] { "listid" };
			}

			/// <summary>
			/// Returns null for entities that use the generic create. The lookup is case-sensitive
			/// on the name passed in.
			/// </summary>
			public static CreateRecord GetCreateRecord(string entity)
			{
				CreateRecord		createMethod	= null;
				if (g_createList.Contains(entity))
					createMethod	= (CreateRecord)g_createList[entity];
				return createMethod;
			}

			/// <summary>
			/// Returns null for unregistered attributes and for owneridtype. _CreateRecord calls
			/// the statecode result directly, and that entry is always registered.
			/// </summary>
			public static GetUpdateRequest GetUpdateDelegate(string attribute)
			{
				GetUpdateRequest	updateMethod	= 
					(GetUpdateRequest)g_updateList[attribute];
				return updateMethod;
			}

			public static DeleteRecord GetDeleteRecord(string entity)
			{
				DeleteRecord		deleteMethod	= null;
				if (g_deleteList.Contains(entity))
					deleteMethod	= (DeleteRecord)g_deleteList[entity];
				return deleteMethod;
			}

			/// <summary>
			/// Checked in this order: valid-for-create, or the statecode column, gives true.
			/// Otherwise a key column gives false. Otherwise the column must be listed for its
			/// entity in g_creatable. ValidForCreate.Value is read directly, so the metadata flag
			/// must be present.
			/// </summary>
			public static bool IsAttributeCreateable(MetadataService.AttributeMetadata attribute)
			{
				bool	valid	= false;

				if (attribute.ValidForCreate.Value || 
					attribute.LogicalName.Equals("statecode", StringComparison.OrdinalIgnoreCase))
				{
					valid		= true;
				}
				else if (IsAttributePrimaryKey(attribute))
				{
					valid		= false;
				}
				else
				{
					string entity	= attribute.EntityLogicalName.ToLower();
					if (g_creatable.Contains(entity))
					{
						string[]	attrs	= (string[])g_creatable[entity];
						valid	= Array.Exists(attrs, 
							delegate(string item)
							{
								return item.Equals(attribute.LogicalName, StringComparison.OrdinalIgnoreCase);
							});
					}
				}
				return valid;
			}

			/// <summary>
			/// Entities with a custom create handler are never updateable. Otherwise a column
			/// qualifies if the metadata allows updates, if it is a key, or if it has an entry in
			/// the update-handler table, even a null one.
			/// </summary>
			public static bool IsAttributeUpdateable(MetadataService.AttributeMetadata attribute)
			{
				bool	valid		= false;
				if (g_createList.Contains(attribute.EntityLogicalName.ToLower()))
					valid	= false;
				else if (attribute.ValidForUpdate.Value || IsAttributePrimaryKey(attribute))
					valid	= true;
				else
					valid	= g_updateList.Contains(attribute.LogicalName.ToLower());
				return valid;
			}

			/// <summary>
			/// True for real primary-key attributes, and for the extra key columns registered per
			/// entity in g_primaryKey, compared without regard to case.
			/// </summary>
			public static bool IsAttributePrimaryKey(MetadataService.AttributeMetadata attribute)
			{
				bool	isKey	= false;
				if (attribute.AttributeType.Value == MetadataService.AttributeType.PrimaryKey)
					isKey	= true;
				else
				{
					string	entity	= attribute.EntityLogicalName.ToLower();
					if (g_primaryKey.Contains(entity))
					{
						string[]	attrs	= (string[])g_primaryKey[entity];
						isKey	= Array.Exists(attrs, 
							delegate(string item)
							{
								return item.Equals(attribute.LogicalName, StringComparison.OrdinalIgnoreCase);
							});
					}
				}
				return isKey;
			}

			/// <summary>
			/// Returns the static table itself, which _UpdateRecord iterates for every updated row.
			/// </summary>
			public static Hashtable GetUpdateList()
			{
				return g_updateList;
			}

			private static Crm.Service.Request _UpdateState(Connection connection, string entity, IDictionary props, Guid id)
			{
				// -1 is treated as "no state to apply", so the row gets no state request.
				int		state	= connection.GetAttributeCode(entity, "statecode", props["statecode"]);
				if (state == -1)
					return null;

				// A missing status code is passed on as -1.
				object	status	= props["statuscode"];
				if (status == null)
					status		= -1;

				// Opportunity, sales order and incident use their own state-change requests. Every
				// other entity gets a generic set-state request that carries the state's name
				// rather than its code.
				if (entity.Equals("opportunity", StringComparison.OrdinalIgnoreCase))
					return _UpdateOpportunity(id, (Crm.Service.OpportunityState)state, Convert.ToInt32(status));
				else if (entity.Equals("salesorder", StringComparison.OrdinalIgnoreCase))
					return _UpdateSalesOrder(id, (Crm.Service.SalesOrderState)state, Convert.ToInt32(status));
				else if (entity.Equals("incident", StringComparison.OrdinalIgnoreCase))
					return _UpdateIncident(id, (Crm.Service.IncidentState)state, Convert.ToInt32(status));
				else
				{
					Crm.Service.Moniker		moniker	= new Crm.Service.Moniker();
					moniker.Name	= entity;
					moniker.Id		= id;
					Crm.Service.SetStateDynamicEntityRequest	r	= new Crm.Service.SetStateDynamicEntityRequest();
					r.Entity		= moniker;
					r.State			= connection.GetAttributeCodeName(entity, "statecode", state);
					r.Status		= Convert.ToInt32(status);
					return r;
				}
			}

			private static Crm.Service.Request _UpdateOwner(Connection connection, string entity, IDictionary props, Guid id)
			{
				object				oldOwnerId		= props["ownerid"];
				if (oldOwnerId == null)
					return null;

				object				oldOwnerIdType	= props["owneridtype"];
				if (oldOwnerIdType == null)
					oldOwnerIdType	= 8;

				Crm.Service.SecurityPrincipal	p	= new Crm.Service.SecurityPrincipal();
				p.Type			= (Convert.ToInt32(oldOwnerIdType) == 8) ? 
					Crm.Service.SecurityPrincipalType.User : Crm.Service.SecurityPrincipalType.Team;
				p.PrincipalId	= new Guid(oldOwnerId.ToString());
				Crm.Service.TargetOwnedDynamic	target	= new Crm.Service.TargetOwnedDynamic();
				target.EntityName	= entity;
				target.EntityId		= id;
				Crm.Service.AssignRequest		r		= new Crm.Service.AssignRequest();
				r.Assignee	= p;
				r.Target	= target;

				return r;
			}

			private static Crm.Service.Request _UpdateParentSystemuser(Connection connection, string entity, IDictionary props, Guid id)
			{
				object				parent	= props["parentsystemuserid"];
				if (parent == null)
					return null;
				Crm.Service.SetParentSystemUserRequest	r = new Crm.Service.SetParentSystemUserRequest();
				r.UserId	= id;
				r.ParentId	= new Guid(parent.ToString());
				return r;
			}

			private static Crm.Service.Request _UpdateBusinessunitId(Connection connection, string entity, IDictionary props, Guid id)
			{
				object				businessId	= props["businessunitid"];
				if (businessId == null)
					return null;
				Crm.Service.Request	r			= null;
				// Only systemuser, team and equipment have a business-unit request. For any other
				// entity, null is returned and nothing extra is sent.
				switch (entity)
				{
					case "systemuser":
						Crm.Service.SetBusinessSystemUserRequest	r1	= new Crm.Service.SetBusinessSystemUserRequest();
						r1.UserId				= id;
						r1.BusinessId			= new Guid(businessId.ToString());
						r1.ReassignPrincipal	= new Crm.Service.SecurityPrincipal();
						// The user's own id is given as the reassign principal for the
						// business-unit change.
						r1.ReassignPrincipal.PrincipalId	= id;
						r1.ReassignPrincipal.Type			= Crm.Service.SecurityPrincipalType.User;
						r						= r1;
						break;
					case "team":
						Crm.Service.SetParentTeamRequest			r2	= new Crm.Service.SetParentTeamRequest();
						r2.TeamId				= id;
						r2.BusinessId			= new Guid(businessId.ToString());
						r						= r2;
						break;
					case "equipment":
						Crm.Service.SetBusinessEquipmentRequest		r3	= new Crm.Service.SetBusinessEquipmentRequest();
						r3.EquipmentId			= id;
						r3.BusinessUnitId		= new Guid(businessId.ToString());
						r						= r3;
						break;
				}
				return r;
			}

			private static Crm.Service.Request _UpdateParentBusinessunit(Connection connection, string entity, IDictionary props, Guid id)
			{
				object				parent	= props["parentbusinessunitid"];
				if (parent == null)
					return null;
				Crm.Service.SetParentBusinessUnitRequest	r	= new Crm.Service.SetParentBusinessUnitRequest();
				r.BusinessUnitId	= id;
				r.ParentId			= new Guid(parent.ToString());
				return r;
			}

			/// <summary>
			/// Registered for every entity, but it only produces a request when the row has an
			/// isdisabled column. The boolean is mapped to a state name through the connection, and
			/// the status is left at -1.
			/// </summary>
			private static Crm.Service.Request _UpdateSystemUserIsDisabled(Connection connection, string entity, IDictionary props, Guid id)
			{
				object				isdisabled	= props["isdisabled"];
				if (isdisabled == null)
					return null;

				Crm.Service.Moniker		moniker	= new Crm.Service.Moniker();
				moniker.Name	= entity;
				moniker.Id		= id;
				Crm.Service.SetStateDynamicEntityRequest	r	= new Crm.Service.SetStateDynamicEntityRequest();
				r.Entity		= moniker;
				r.State			= connection.GetAttributeCodeName(entity, "isdisabled", Convert.ToBoolean(isdisabled));
				r.Status		= -1;

				return r;
			}

			private static Crm.Service.Request _UpdateOpportunity(Guid id, Crm.Service.OpportunityState state, int status)
			{
				Crm.Service.Request		r	= null;

				Crm.Service.opportunityclose	opportunityClose	= new Crm.Service.opportunityclose();
				opportunityClose.opportunityid	= new Crm.Service.Lookup();
				opportunityClose.opportunityid.type	= Crm.Service.EntityName.opportunity.ToString();
				opportunityClose.opportunityid.Value	= id;

				// Won and Lost close the opportunity through an opportunityclose activity that
				// refers to it. Open uses a plain set-state request, and any other state throws,
				// failing the row.
				switch (state)
				{
					case Crm.Service.OpportunityState.Won:
						Crm.Service.WinOpportunityRequest	r1	= new Crm.Service.WinOpportunityRequest();
						r1.OpportunityClose	= opportunityClose;
						r1.Status			= status;
						r					= r1;
						break;
					case Crm.Service.OpportunityState.Lost:
						Crm.Service.LoseOpportunityRequest	r2	= new Crm.Service.LoseOpportunityRequest();
						r2.OpportunityClose	= opportunityClose;
						r2.Status			= status;
						r					= r2;
						break;
					case Crm.Service.OpportunityState.Open:
						Crm.Service.SetStateOpportunityRequest	r3 = new Crm.Service.SetStateOpportunityRequest();
						r3.EntityId			= id;
						r3.OpportunityState = Crm.Service.OpportunityState.Open;
						r3.OpportunityStatus = status;
						r					= r3;
						break;
					default:
						throw new Exception(string.Format(Res.Common.UnhandledType_1P, state));
				}

				return r;
			}

			/// <summary>
			/// Adds an item to a campaign activity. The activity id, the item id and the item's
			/// type are all required columns. The type is mapped to an entity name and must match
			/// an EntityName member after lowercasing, or Enum.Parse throws.
			/// </summary>
			private static Guid _AddCampaignActivityItem(Connection connection, IDictionary props)
			{
				Crm.Service.AddItemCampaignActivityRequest	request		= new Crm.Service.AddItemCampaignActivityRequest();
				object						o	= null;

				o	= _GetProperty(props, "campaignactivityid");
				request.CampaignActivityId		= new Guid(o.ToString());
				o	= _GetProperty(props, "itemid");
				request.ItemId					= new Guid(o.ToString());
				o	= _GetProperty(props, "itemobjecttypecode");
				request.EntityName			= (Crm.Service.EntityName)Enum.Parse(typeof(Crm.Service.EntityName), connection.GetEntityName(o).ToLower());

				Connection.CrmService4		service	= (Connection.CrmService4)connection.GetService(Connection.ServiceType.CrmService);
				Crm.Service.AddItemCampaignActivityResponse	response = (Crm.Service.AddItemCampaignActivityResponse)service.Execute(request);
				return response.CampaignActivityItemId;
			}

			/// <summary>
			/// Removes the item given by campaignactivityitemid from the activity, and returns that
			/// id as the row's status ID.
			/// </summary>
			private static Guid _RemoveCampaignActivityItem(Connection connection, IDictionary props)
			{
				Crm.Service.RemoveItemCampaignActivityRequest	request	= new Crm.Service.RemoveItemCampaignActivityRequest();
				object						o	= null;
				o			= _GetProperty(props, "campaignactivityid");
				request.CampaignActivityId		= new Guid(o.ToString());
				o			= _GetProperty(props, "campaignactivityitemid");
				Guid		id	= new Guid(o.ToString());
				request.ItemId					= id;

				Connection.CrmService4		service	= (Connection.CrmService4)connection.GetService(Connection.ServiceType.CrmService);
				service.Execute(request);
				return id;
			}

			/// <summary>
			/// Same pattern as the campaign activity case, using campaignid, entityid and
			/// entitytype. It returns the new campaign item id.
			/// </summary>
			private static Guid _AddCampaignItem(Connection connection, IDictionary props)
			{
				Crm.Service.AddItemCampaignRequest	request		= new Crm.Service.AddItemCampaignRequest();
				object						o	= null;

				o	= _GetProperty(props, "campaignid");
				request.CampaignId		= new Guid(o.ToString());
				o	= _GetProperty(props, "entityid");
				request.EntityId		= new Guid(o.ToString());
				o	= _GetProperty(props, "entitytype");
				request.EntityName		= (Crm.Service.EntityName)Enum.Parse(typeof(Crm.Service.EntityName), connection.GetEntityName(o).ToLower());

				Connection.CrmService4		service	= (Connection.CrmService4)connection.GetService(Connection.ServiceType.CrmService);
				Crm.Service.AddItemCampaignResponse	response = (Crm.Service.AddItemCampaignResponse)service.Execute(request);
				return response.CampaignItemId;
			}

			/// <summary>
			/// Removes the campaignitemid entity from the campaign, and returns that id.
			/// </summary>
			private static Guid _RemoveCampaignItem(Connection connection, IDictionary props)
			{
				Crm.Service.RemoveItemCampaignRequest	request	= new Crm.Service.RemoveItemCampaignRequest();
				object						o	= null;
				o			= _GetProperty(props, "campaignid");
				request.CampaignId		= new Guid(o.ToString());
				o			= _GetProperty(props, "campaignitemid");
				Guid		id	= new Guid(o.ToString());
				request.EntityId		= id;

				Connection.CrmService4		service	= (Connection.CrmService4)connection.GetService(Connection.ServiceType.CrmService);
				service.Execute(request);
				return id;
			}

			/// <summary>
			/// Adds an entity to a marketing list, and returns the id from the response.
			/// </summary>
			private static Guid _AddMemberList(Connection connection, IDictionary props)
			{
				Crm.Service.AddMemberListRequest	request		= new Crm.Service.AddMemberListRequest();
				object						o	= null;

				o	= _GetProperty(props, "listid");
				request.ListId			= new Guid(o.ToString());
				o	= _GetProperty(props, "entityid");
				request.EntityId		= new Guid(o.ToString());

				Connection.CrmService4		service	= (Connection.CrmService4)connection.GetService(Connection.ServiceType.CrmService);

				Crm.Service.AddMemberListResponse response = (Crm.Service.AddMemberListResponse)service.Execute(request);
				return response.Id;
			}

			/// <summary>
			/// Inserts a new picklist option through the metadata service rather than creating a
			/// record. The label is given in the single language named by langid, and the option
			/// value comes from attributevalue. No record id exists, so Guid.Empty is returned.
			/// </summary>
			private static Guid _AddOptionValue(Connection connection, IDictionary props)
			{
				MetadataService.InsertOptionValueRequest	request	= new MetadataService.InsertOptionValueRequest();
				object						o	= null;
				o			= _GetProperty(props, "objecttypecode");
				request.EntityLogicalName	= o.ToString();
				o			= _GetProperty(props, "attributename");
				request.AttributeLogicalName	= o.ToString();
				o			= _GetProperty(props, "langid");
				MetadataService.CrmNumber	langId	= new MetadataService.CrmNumber();
				langId.Value				= Convert.ToInt32(o);
				o			= _GetProperty(props, "value");
				MetadataService.LocLabel	newLabel	= new MetadataService.LocLabel();
				newLabel.LanguageCode		= langId;
				newLabel.Label				= o.ToString();
				MetadataService.CrmLabel	newCrmLabel	= new MetadataService.CrmLabel();
				newCrmLabel.LocLabels		= new MetadataService.LocLabel[] { newLabel };
				request.Label				= newCrmLabel;
				o			= _GetProperty(props, "attributevalue");
				MetadataService.CrmNumber	value	= new MetadataService.CrmNumber();
				value.Value					= Convert.ToInt32(o);
				request.Value				= value;

				Connection.MetadataService4	service	= (Connection.MetadataService4)connection.GetService(Connection.ServiceType.MetadataService);
				service.Execute(request);
				return Guid.Empty;
			}

			/// <summary>
			/// Removes the listmemberid entity from the list, and returns that id.
			/// </summary>
			private static Guid _RemoveMemberList(Connection connection, IDictionary props)
			{
				Crm.Service.RemoveMemberListRequest	request	= new Crm.Service.RemoveMemberListRequest();
				object						o	= null;
				o			= _GetProperty(props, "listid");
				request.ListId			= new Guid(o.ToString());
				o			= _GetProperty(props, "listmemberid");
				Guid		id	= new Guid(o.ToString());
				request.EntityId		= id;

				Connection.CrmService4		service	= (Connection.CrmService4)connection.GetService(Connection.ServiceType.CrmService);
				service.Execute(request);
				return id;
			}

			private static Crm.Service.Request _UpdateSalesOrder(Guid id, Crm.Service.SalesOrderState state, int status)
			{
				Crm.Service.Request		r	= null;

				Crm.Service.orderclose	orderclose	= new Crm.Service.orderclose();
				orderclose.salesorderid			= new Crm.Service.Lookup();
				orderclose.salesorderid.type	= Crm.Service.EntityName.salesorder.ToString();
				orderclose.salesorderid.Value	= id;

				// Active and New use a set-state request, Canceled and Fulfilled close the order
				// through an orderclose activity, and Invoiced converts the order to an invoice.
				// Any other state returns null, so no request is sent.
				switch (state)
				{
					case Crm.Service.SalesOrderState.Active:
					case Crm.Service.SalesOrderState.New:
						Crm.Service.SetStateSalesOrderRequest		r1	= new Crm.Service.SetStateSalesOrderRequest();
						r1.EntityId			= id;
						r1.SalesOrderState	= state;
						r1.SalesOrderStatus	= status;
						r					= r1;
						break;
					case Crm.Service.SalesOrderState.Canceled:
						Crm.Service.CancelSalesOrderRequest			r2	= new Crm.Service.CancelSalesOrderRequest();
						r2.OrderClose		= orderclose;
						r2.Status			= status;
						r					= r2;
						break;
					case Crm.Service.SalesOrderState.Fulfilled:
						Crm.Service.FulfillSalesOrderRequest		r3	= new Crm.Service.FulfillSalesOrderRequest();
						r3.OrderClose		= orderclose;
						r3.Status			= status;
						r					= r3;
						break;
					case Crm.Service.SalesOrderState.Invoiced:
						Crm.Service.ConvertSalesOrderToInvoiceRequest	r4	= new Crm.Service.ConvertSalesOrderToInvoiceRequest();
						r4.SalesOrderId		= id;
						Crm.Service.ColumnSet		columns	= new Crm.Service.ColumnSet();
						columns.Attributes			= new string[] { "invoiceid", "totalamount" };
						r4.ColumnSet		= columns;
						r					= r4;
						break;
				}

				return r;
			}

			private static Crm.Service.Request _UpdateIncident(Guid id, Crm.Service.IncidentState state, int status)
			{
				Crm.Service.Request		r	= null;
				// Resolved closes the case with an incident-resolution record that points to it.
				// Every other state uses a direct set-state request.
				if (state == Crm.Service.IncidentState.Resolved)
				{
					Crm.Service.CloseIncidentRequest			cr	= new Crm.Service.CloseIncidentRequest();
					Crm.Service.incidentresolution				resolution	= new Crm.Service.incidentresolution();
					resolution.incidentid						= new Crm.Service.Lookup();
					resolution.incidentid.Value	= id;
					cr.Status					= status;
					cr.IncidentResolution		= resolution;
					r							= cr;
				}
				else
				{
					Crm.Service.SetStateIncidentRequest			sr	= new Crm.Service.SetStateIncidentRequest();
					sr.EntityId					= id;
					sr.IncidentState			= state;
					sr.IncidentStatus			= status;
					r							= sr;
				}

				return r;
			}

			/// <summary>
			/// Treats a missing key and a null value alike, throwing PropertyNotFound so that the
			/// custom handlers fail the row with the column name.
			/// </summary>
			private static object _GetProperty(IDictionary props, string name)
			{
				object	val	= props[name];
				if (val == null)
					throw new Exception(string.Format(Res.Connections.PropertyNotFound_1P, name));
				return val;
			}
		}
	}
}
