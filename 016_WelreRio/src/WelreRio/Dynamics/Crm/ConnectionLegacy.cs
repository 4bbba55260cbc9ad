/*
 * Gives the inherited Connection members the IConnection and ICrmConnection record and metadata
 * operations. Create, update, delete and upsert follow one pattern. Each checks that it is
 * connected and builds a native entity object through SetProperties. It passes that object as a
 * one-item array to the entity's operation, reads the single returned status, and throws its
 * message when the code is not 0.
 */
using System;
using System.Collections;
using WelreRio.SqlServer.SSIS;

using Ciloci.Flee;

namespace WelreRio.Dynamics.Crm
{
	#region ConnectionLegacy

	/// <summary>
	/// Summary description for LegacyConnection.
	/// </summary>
    internal sealed class ConnectionLegacy : Connection, IConnection, ICrmConnection
	{
		#region Constructors

		public ConnectionLegacy() : base() {}

		#endregion

		#region IConnection Members

		public ICrmEntity ConstructEntity(string entityName)
		{
			return (ICrmEntity)GetEntity(entityName);
		}

		/// <summary>
		/// Returns a list of attributes that should be added as columns to current entity.
		/// </summary>
		/// <param name="entityName">The entity user has selected in the available entity dropdown list.</param>
		public ICrmAttribute[] GetEntityAttributes(string entityName)
		{
			// Copies the entity's attributes into a typed ICrmAttribute array.
			ArrayList list = new ArrayList(GetEntity(entityName).GetAttributes());
			return (ICrmAttribute[])list.ToArray(typeof(ICrmAttribute));
		}

		/// <summary>
		/// Returns a list of attributes for the specified fetch query.
		/// </summary>
		public ICrmAttribute[] GetFetchAttributes(string fetch)
		{
			ArrayList list = new ArrayList(GetAttributes(fetch));
			return (ICrmAttribute[])list.ToArray(typeof(ICrmAttribute));
		}

        public string CreateEntityRecord(ICrmEntity entity, bool ignoreMissingId, bool detectDuplicate)
		{
			if(!IsConnected())
				throw new Exception(Res.Connections.ErrNotConnected);

			UpdateOptions opt = new UpdateOptions();
			opt.IgnoreMissingId = ignoreMissingId;
			opt.DetectDuplicate = detectDuplicate;

			// Only the first status is read, because exactly one record is sent.
			IStatus status = GetEntity(entity.Name).Create(new object[] { SetProperties(entity) }, opt)[0];
			if (status.Code != 0)
				throw new Exception(status.Message);

			// Create and update return the record's id, while upsert returns the status text.
			return status.ID;
		}

        public string UpdateEntityRecord(ICrmEntity entity, bool ignoreMissingId, bool detectDuplicate)
		{
			if(!IsConnected())
				throw new Exception(Res.Connections.ErrNotConnected);

			UpdateOptions opt = new UpdateOptions();
			opt.IgnoreMissingId = ignoreMissingId;
			opt.DetectDuplicate = detectDuplicate;

			IStatus status = GetEntity(entity.Name).Update(new object[] { SetProperties(entity) }, opt)[0];
			if (status.Code != 0)
				throw new Exception(status.Message);

			return status.ID;
		}

		public void DeleteEntityRecord(ICrmEntity entity)
		{
			if(!IsConnected())
				throw new Exception(Res.Connections.ErrNotConnected);

			// The delete sends the whole built object, not just an id.
			IStatus status = GetEntity(entity.Name).Delete(new object[] { SetProperties(entity) })[0];
			if (status.Code != 0)
				throw new Exception(status.Message);
		}

        public string UpsertEntityRecord(ICrmEntity entity, bool ignoreMissingId)
		{
			if(!IsConnected())
				throw new Exception(Res.Connections.ErrNotConnected);

			UpdateOptions opt = new UpdateOptions();
			opt.IgnoreMissingId = ignoreMissingId;

			// Upsert takes IgnoreMissingId only; DetectDuplicate is left at its default.
			IStatus status = GetEntity(entity.Name).Upsert(new object[] { SetProperties(entity) }, opt)[0];
			if (status.Code != 0)
				throw new Exception(status.Message);

			return status.ToString();
		}

		int WelreRio.SqlServer.SSIS.ICrmConnection.DeploymentType
		{
			// Exposes the DeploymentTypes enum as an int, casting in both directions.
			get { return (int)DeploymentType; }
			set { DeploymentType = (WelreRio.SqlServer.SSIS.CrmConnectionManager.DeploymentTypes)value; }
		}

		#endregion

		#region Private methods

		private object SetProperties(ICrmEntity entity)
		{
			// Starts from a fresh object made by NewEntity for the named entity and copies
			// attributes by index from 0 to count-1, so a count of 0 gives an object with no
			// attributes set.
			IEntity crmEntity = GetEntity(entity.Name);
			object newEntity = crmEntity.NewEntity();
			int count = entity.GetAttributesCount();
			for (int i=0; i<count; i++)
			{
				string name = entity.GetAttributeName(i);
				object val = entity.GetAttributeValue(i);
				crmEntity.SetAttributeValue(newEntity, name, val);
			}
			return newEntity;
		}

		#endregion
	}

	#endregion
}
