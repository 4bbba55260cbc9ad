/*
 * Adapts the base Connection to ICrmConnection. Each record method first requires an open
 * connection, then copies the caller's attributes into a native entity object by calling
 * _GetEntityData. It passes that object as a one-element batch to the entity's Create, Update,
 * Delete or Upsert method. The first status returned decides the outcome: a nonzero code throws
 * its message.
 */
using System;
using System.Collections;
using WelreRio.SqlServer.SSIS;

namespace WelreRio.Dynamics.Crm
{
    internal class ConnectionLegacy : Connection, IConnection, ICrmConnection
    {
        public ConnectionLegacy()
        {
        }

        #region ICrmConnection Members

        public ICrmEntity ConstructEntity(string name)
        {
            // The cast throws if the base connection's entity object does not implement
            // ICrmEntity.
            return (ICrmEntity)GetEntity(name);
        }

        public ICrmAttribute[] GetEntityAttributes(string name)
        {
            IEntity entity = GetEntity(name);
            // ArrayList.ToArray with a target type throws InvalidCastException if any attribute
            // does not implement ICrmAttribute.
            return (ICrmAttribute[])new ArrayList(entity.GetAttributes()).ToArray(typeof(ICrmAttribute));
        }

        public ICrmAttribute[] GetFetchAttributes(string fetchXML)
        {
            return (ICrmAttribute[])new ArrayList(GetAttributes(fetchXML)).ToArray(typeof(ICrmAttribute));
        }

        public string CreateEntityRecord(ICrmEntity entity, bool ignoreMissingId, bool detectDuplicate)
        {
            if (!IsConnected())
                throw new Exception(Res.Connections.ErrNotConnected);

            // These options carry the caller's missing-ID and duplicate-detection choices into the
            // batch call.
            UpdateOptions updateOptions = new UpdateOptions();
            updateOptions.IgnoreMissingId = ignoreMissingId;
            updateOptions.DetectDuplicate = detectDuplicate;

            IEntity ice = GetEntity(entity.Name);
            // Only one record is sent, so only the first status is read.
            IStatus status = ice.Create(new object[] { _GetEntityData(entity) }, updateOptions)[0];
            if (status.Code != 0)
                throw new Exception(status.Message);
            return status.ID;
        }

        public string UpdateEntityRecord(ICrmEntity entity, bool ignoreMissingId, bool detectDuplicate)
        {
            if (!IsConnected())
                throw new Exception(Res.Connections.ErrNotConnected);

            UpdateOptions updateOptions = new UpdateOptions();
            updateOptions.IgnoreMissingId = ignoreMissingId;
            updateOptions.DetectDuplicate = detectDuplicate;

            IEntity ice = GetEntity(entity.Name);
            IStatus status = ice.Update(new object[] {_GetEntityData(entity)}, updateOptions)[0];
            if (status.Code != 0)
                throw new Exception(status.Message);
            // Returns the record ID, as create does.
            return status.ID;
        }

        public void DeleteEntityRecord(ICrmEntity entity)
        {
            if (!IsConnected())
                throw new Exception(Res.Connections.ErrNotConnected);

            IEntity ice = GetEntity(entity.Name);
            // Delete takes no options; the copied attributes identify the record to remove.
            IStatus status = ice.Delete(new object[] { _GetEntityData(entity) })[0];
            if (status.Code != 0)
                throw new Exception(status.Message);
        }

        public string UpsertEntityRecord(ICrmEntity entity, bool ignoreMissingId)
        {
            if (!IsConnected())
                throw new Exception(Res.Connections.ErrNotConnected);

            UpdateOptions updateOptions = new UpdateOptions();
            // Upsert passes only the missing-ID option; duplicate detection is left at its
            // default.
            updateOptions.IgnoreMissingId = ignoreMissingId;

            IEntity ice = GetEntity(entity.Name);
            IStatus status = ice.Upsert(new object[] { _GetEntityData(entity) }, updateOptions)[0];
            if (status.Code != 0)
                throw new Exception(status.Message);
            return status.ToString();
        }

        /// <summary>
        /// The interface exposes the deployment type as an int and converts it to and from the enum
        /// with casts.
        /// </summary>
        int ICrmConnection.DeploymentType
        {
            set
            {
                DeploymentType = (CrmConnectionManager.DeploymentTypes)value;
            }
            get
            {
                return (int)DeploymentType;
            }
        }

        /// <summary>
        /// Creates an empty native entity and copies each of the caller's attributes into it by
        /// index, from 0 to count minus 1, as name and value pairs.
        /// </summary>
        private object _GetEntityData(ICrmEntity entity)
        {
            IEntity be = GetEntity(entity.Name);
            object result = be.NewEntity();
            int count = entity.GetAttributesCount();
            for (int i = 0; i < count; i++)
            {
                string name = entity.GetAttributeName(i);
                object val = entity.GetAttributeValue(i);
                be.SetAttributeValue(result, name, val);
            }
            return result;
        }

        #endregion
    }
}
