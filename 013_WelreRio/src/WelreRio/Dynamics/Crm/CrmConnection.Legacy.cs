/*
 * Exposes the base Connection's entity objects through ICrmConnection. Each record operation
 * checks the connection and copies the ICrmEntity attributes onto a new native entity object with
 * GetObjects. It then sends that object as a one-element batch to the IEntity method and turns a
 * nonzero status code into an exception carrying the status message.
 */
using System;
using System.Collections;
using WelreRio.SqlServer.SSIS;

namespace WelreRio.Dynamics.Crm
{
	internal sealed class ConnectionLegacy : Connection, IConnection, ICrmConnection
	{
		public ConnectionLegacy()
		{
		}

		public ICrmEntity ConstructEntity(string entityName)
		{
			return (ICrmEntity)GetEntity(entityName);
		}

		/// <summary>
		/// The attributes come from the entity named entityName and are copied into an
		/// ICrmAttribute array.
		/// </summary>
		public ICrmAttribute[] GetEntityAttributes(string entityName)
		{
			return ((ICrmAttribute[])new ArrayList(
				GetEntity(entityName).GetAttributes()).
				ToArray(typeof(ICrmAttribute)));
		}

		public ICrmAttribute[] GetFetchAttributes(string fetchXml)
		{
			return ((ICrmAttribute[])new ArrayList(
				GetAttributes(fetchXml)).
				ToArray(typeof(ICrmAttribute)));
		}

		/// <summary>
		/// The two flags travel in UpdateOptions; only the first status of the single-record batch
		/// is checked.
		/// </summary>
		public string CreateEntityRecord(ICrmEntity entity, bool ignoreMissingId,
			bool detectDuplicate)
		{
			Guid id = Guid.Empty;

			if (!IsConnected())
			{
				throw (new Exception(Res.Connections.ErrNotConnected));
			}

			UpdateOptions options = new UpdateOptions();
			options.IgnoreMissingId = ignoreMissingId;
			options.DetectDuplicate = detectDuplicate;

			IEntity e = GetEntity(entity.Name);
			IStatus status = e.Create(new object[] { GetObjects(entity) }, options)[0];

			if (status.Code != 0)
			{
				throw (new Exception(status.Message));
			}

			// Create and Update return the record's ID, while Upsert returns the status text.
			return (status.ID);
		}

		public string UpdateEntityRecord(ICrmEntity entity,
			bool ignoreMissingId, bool detectDuplicate)
		{
			Guid id = Guid.Empty;

			if (!IsConnected())
			{
				throw (new Exception(Res.Connections.ErrNotConnected));
			}

			UpdateOptions options = new UpdateOptions();
			options.IgnoreMissingId = ignoreMissingId;
			options.DetectDuplicate = detectDuplicate;

			IEntity e = GetEntity(entity.Name);
			IStatus status = e.Update(new object[] { GetObjects(entity) }, options)[0];

			if (status.Code != 0)
			{
				throw (new Exception(status.Message));
			}

			return (status.ID);
		}

		/// <summary>
		/// Delete takes no options; a nonzero status code throws with the server's message.
		/// </summary>
		public void DeleteEntityRecord(ICrmEntity entity)
		{
			if (!IsConnected())
			{
				throw (new Exception(Res.Connections.ErrNotConnected));
			}

			IStatus status = GetEntity(entity.Name).Delete(
				new object[] { GetObjects(entity) })[0];

			if (status.Code != 0)
			{
				throw (new Exception(status.Message));
			}
		}

		/// <summary>
		/// Unlike Create and Update, no duplicate-detection flag is passed.
		/// </summary>
		public string UpsertEntityRecord(ICrmEntity entity, bool ignoreMissingId)
		{
			Guid id = Guid.Empty;

			if (!IsConnected())
			{
				throw (new Exception(Res.Connections.ErrNotConnected));
			}

			UpdateOptions options = new UpdateOptions();
			options.IgnoreMissingId = ignoreMissingId;

			IEntity e = GetEntity(entity.Name);
			IStatus status = e.Upsert(new object[] { GetObjects(entity) }, options)[0];

			if (status.Code != 0)
			{
				throw (new Exception(status.Message));
			}

			return (status.ToString());
		}

		#region ICrmConnection Members

		/// <summary>
		/// The int maps to the DeploymentTypes enum by a plain cast, so any value is accepted and
		/// converted without a range check.
		/// </summary>
		int ICrmConnection.DeploymentType
		{
			get
			{
				return ((int)this.DeploymentType);
			}
			set
			{
				this.DeploymentType = (CrmConnectionManager.DeploymentTypes)value;
			}
		}

		#endregion


		#region private methods

		/// <summary>
		/// Attributes are copied in index order from the ICrmEntity onto a fresh native object
		/// created by the IEntity for that entity name.
		/// </summary>
		private object GetObjects(ICrmEntity entity)
		{
			IEntity crmEntity = GetEntity(entity.Name);
			object objEntity = crmEntity.NewEntity();

			for (int i = 0, count = entity.GetAttributesCount(); i < count; i++)
			{
				string attribName = entity.GetAttributeName(i);
				object attribVal = entity.GetAttributeValue(i);
				crmEntity.SetAttributeValue(objEntity, attribName, attribVal);
			}

			return (objEntity);
		}

		#endregion
	}
}
