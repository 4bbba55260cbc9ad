/*
 * Configures the ODBC writer for a DatabaseDestination. Init copies the connection, table, batch
 * size, timeout and flags into m_parameters, takes the culture from the component locale, and
 * calls _Init, so Init must run before Process.
 */
using System;
using System.Data.Odbc;

using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
  /// <summary>
  /// Database writer for Odbc
  /// </summary>
  internal sealed class OdbcDatabaseWriter: OdbcDataWriter
  {
    #region Constructor

    /// <summary>
    /// Constructor
    /// </summary>
    public OdbcDatabaseWriter()
		{ }

    public void Init(DatabaseDestination component, string tableName, 
      Boolean identityInsert,
      Boolean replaceStartingAt)
    {
      this.m_destinationComponent = component;
      this.m_formatProvider = System.Globalization.CultureInfo.GetCultureInfo(
          component.ComponentMetaData.LocaleID);
      m_parameters.Connection = 
        (OdbcConnection)component.Connection;
      m_parameters.DestinationTableName = tableName;
      m_parameters.BatchSize = component.BatchSize;
      m_parameters.BulkCopyTimeout = component.Timeout;
      // Bulk operations are always off here. Batches above size 1 still go through OdbcBulkCopy,
      // and the one timeout value serves both bulk and command execution.
      m_parameters.UseBulkOperations = false;
      m_parameters.CommandTimeout = component.Timeout;
      m_parameters.IdentityInsert = identityInsert;
      m_parameters.ReplaceStartingAt = replaceStartingAt;

      // Init engine
      this._Init();
    }
    #endregion
  }
}
