using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
  [DtsTask(
    DisplayName = "CDC Task Plus",
    IconResource = "CDC.Task.Icon.ico",
    TaskContact = "CDC Task Plus; WELRERIO LLC; SSIS+; © 2006-2025 WELRERIO LLC; All Rights Reserved; http://www.welrerio.example/;",
    TaskType = "DTS100",
    LocalizationType = typeof (CDCTaskPlus),
    UITypeName = "WelreRio.SqlServer.SSIS.CDCTaskUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
  [EditorBrowsable( EditorBrowsableState.Never )]
  [System.Runtime.InteropServices.Guid("9BAF8015-AC92-489F-A197-9935DFFCC853")]
  public class CDCTaskPlus : Task, IDTSComponentPersist, IDTSBreakpointSite, IDTSSuspend
  {
    #region Constants

        public const string ConnectionTypeValue = "ADO.NET";

    #endregion


    #region Fields


    #region Core

    private readonly TaskHelper _taskHelper;

    private Connections _connections;
    private SsisConnection _connection;

    #endregion


    #region Auxiliary

    private int _resultRows;
    private bool _fireAgain = true;
    private CDCHelper.DBType _dbType;

    #endregion


    #region Properties

    private bool _stopOnFailure = true;
    private string _connectionType = ConnectionTypeValue;
    private string _conection = string.Empty;
    private string _database = string.Empty;
    private string _operation = string.Empty;
    private string _variable = string.Empty;
    private string _SQLServerLSN = string.Empty;
    private bool _autoStoreState = true;
    private string _stateTable = string.Empty;
    private string _stateName = string.Empty;
    #endregion


    #endregion


    #region Constructor

    /// <summary>
    /// The constructor.
    /// </summary>
    public CDCTaskPlus()
    {
      _taskHelper = new TaskHelper(Res.CDCTaskPlus.Task);
    }

    #endregion


    #region Execution tasks

    /// <summary>
    /// Initializes the task every time before validating the task, executing the task or scheduling the task for execution
    /// so that new information such as the properties value set for the task at the design-time can be used
    /// in the coming method’s operations.
    /// </summary>
    /// <param name="connections">
    /// A variable containing a collection of connections that the package uses.
    /// </param>
    /// <param name="variableDispenser">A collection of available package variables.</param>
    /// <param name="events">
    /// An object generating the run-time's events that can be caught by the task or passed to any of
    /// the task's methods in order to generate events.
    /// </param>
    /// <param name="log">
    /// A log that the task can use to create log entries. The task's Execute caller requires any
    /// outputs of the task run during validation to be captured in the log.
    /// </param>
    /// <param name="eventInfos">Information used later by the task's Validate method.</param>
    /// <param name="logEntryInfos">Information used later by the task's Validate method.</param>
    /// <param name="refTracker">Track references by runtime.</param>
    public override void InitializeTask(
      Connections connections,
      VariableDispenser variableDispenser,
      IDTSInfoEvents events,
      IDTSLogging log,
      EventInfos eventInfos,
      LogEntryInfos logEntryInfos,
      ObjectReferenceTracker refTracker)
    {
      _connections = connections;

      base.InitializeTask(connections, variableDispenser, events, log, eventInfos, logEntryInfos, refTracker);
      _taskHelper.TrackInitialize();
      logEntryInfos.Add(Res.CDCTaskPlus.Task, Res.CDCTaskPlus.LogEntryDesc, DTSLogEntryFrequency.Consistent);
    }

    /// <summary>
    /// Validates that the task was configured correctly.
    /// </summary>
    /// <param name="connections">The IDTSConnections object that stores all connections.</param>
    /// <param name="variableDispenser">
    /// The IDTSVariableDispenser90 object that contains variables that the task can access.
    /// </param>
    /// <param name="events">
    /// An environment-supplied object that implements the IDTSComponentEvents90 interface, that can be called
    /// to notify the user interface when errors and warnings occur.
    /// </param>
    /// <param name="log">
    /// An environment-supplied object that implements the IDTSLogging90 interface, that can be called to log
    /// entries into the run-time log of the package.
    /// </param>
    /// <returns>
    /// One of the following DTSExecResult values, describing the overall result of the validation:
    ///  () Success().
    ///  () Failure().
    ///  () Completion().
    ///  () Cancel().
    /// </returns>
    public override DTSExecResult Validate(
      Connections connections,
      VariableDispenser variableDispenser,
      IDTSComponentEvents events,
      IDTSLogging log)
    {
      DTSExecResult ret = base.Validate(connections, variableDispenser, events, log);
      _fireAgain = true;
      try
      {
        _taskHelper.Init(connections, variableDispenser, events, log, false);

        // validate task
        if( !ValidateTask() )
        {
          ret = DTSExecResult.Failure;
        }
      }
      catch( Exception )
      {
        ret = DTSExecResult.Failure;
      }
      finally
      {
        _taskHelper.Release();
      }
      return ret;
    }

    /// <summary>
    /// The main method of execution.
    /// </summary>
    /// <param name="connections">The IDTSConnections90 object that stores all connections.</param>
    /// <param name="varDispenser">
    /// The IDTSVariableDispenser90 object that contains variables that the task can access.
    /// </param>
    /// <param name="events">
    /// An environment-supplied object that implements the IDTSComponentEvents90 interface, that can be called
    /// to notify the user interface when errors and warnings occur.
    /// </param>
    /// <param name="log">
    /// An environment-supplied object that implements the IDTSLogging90 interface, that can be called to log
    /// entries into the run-time log of the package.
    /// </param>
    /// <param name="transaction">
    /// Contains a transaction object so the task can participate in the transactions created by the package.
    /// </param>
    /// <returns>
    /// One of the following DTSExecResult values, describing the overall results of the execution to the runtime:
    ///  () Success.
    ///  () Failure.
    ///  () Completion.
    ///  () Cancel.
    /// </returns>
    public override DTSExecResult Execute(
      Connections connections,
      VariableDispenser varDispenser,
      IDTSComponentEvents events,
      IDTSLogging log,
      object transaction)
    {
      DTSExecResult ret = DTSExecResult.Success;
      _fireAgain = true;
      int progress = 100;
      try
      {
        _taskHelper.Init(connections, varDispenser, events, log, true);

        _connection = new SsisConnection();
        _connection.Events = events;
        _connection.ErrSupport = _taskHelper.ErrorSupport;
        _connection.Log = log;
        _connection.Connections = connections;
        _connection.Transaction = transaction;
        _connection.ConnectionName = this.Connection;

        if( !_connection.Init(true) )
        {
          return DTSExecResult.Failure;
        }
        
        // The raw connection is treated as PostgreSQL when its type is named "Connection" or is a
        // PostgreSQL.Connection; any other provider is handled as SQL Server.
        _dbType = _connection.RawConnection.GetType().Name == "Connection" || _connection.RawConnection is PostgreSQL.Connection ? CDCHelper.DBType.PostgreSQL : CDCHelper.DBType.SQLServer;

        if (_dbType == CDCHelper.DBType.SQLServer)
        {
          // Only SQL Server switches database here, so every later unqualified query for SQL
          // Server runs in this database; the name is bracket-escaped so a "]" in it cannot end
          // the identifier.
          _connection.ExecuteQuery(string.Format("USE [{0}]", EscapeSqlIdentifier(this.Database)));
        }

        _taskHelper.WriteLog(Res.Common.LogDatabaseAcquired);

        // reset the progress counters
        _resultRows = 0;

        // report task
        _taskHelper.WriteLog(string.Format(Res.CDCTaskPlus.ExecutingOperation_1P, this.Operation.ToString()));

        progress = 1;
        bool success = true;

        if (AutoStoreState)
        {
          // On PostgreSQL, MarkProcessedRange takes the state already in the variable rather than
          // reloading it from the state table, so the table is not read for that pair.
          if (_dbType != CDCHelper.DBType.PostgreSQL || this.Operation != "MarkProcessedRange")
          {
            // Get stored CDC state
            var cdcState = GetCdcState();

            // Set Variable state
            Variables variables = null;
            try
            {
              // The stored state replaces the variable before the operation runs, so every
              // operation below works from the table's copy rather than whatever the package put
              // in the variable. A missing row gives an empty string.
              varDispenser.LockOneForWrite(this.Variable, ref variables);
              variables[this.Variable].Value = cdcState;
            }
            finally
            {
              // If LockOneForWrite throws before assigning, variables is still null here and
              // Unlock raises a NullReferenceException that masks the first error.
              variables.Unlock();
            }
          }
        }

        switch (this.Operation)
        {
          case "MarkProcessedRange":
            success = MarkProcessedRange(varDispenser);
            break;
          case "GetProcessingRange":
            success = GetProcessingRange(varDispenser);
            break;
          case "GetProcessedRange":
            success = GetProcessedRange(varDispenser);
            break;
          case "ReprocessTransaction":
            success = ReprocessTransaction(varDispenser);
            break;
          case "MarkInitialLoadEnd":
            success = MarkInitialLoadEnd(varDispenser);
            break;
          // An unknown operation returns Failure directly without firing an error, and the
          // connection is still disposed by the finally block.
          default:
            return DTSExecResult.Failure;
        }

        _connection.Done();

        if (success == true)
        {
          _resultRows++;
        }
        else
        {
          // With StopOnFailure set the task fails quietly; only when it is cleared is an error
          // fired while execution carries on.
          if (this.StopOnFailure)
          {
            return DTSExecResult.Failure;
          }

          _taskHelper.FireError(Res.CDCTaskPlus.ActionExecuteFailed);
        }

        if( events != null )
        {
          if( _fireAgain )
          {
            _fireAgain = false;
            // progress is 1 here, so this reports 100 percent of a single step.
            events.FireProgress(Res.CDCTaskPlus.ActionComplete, ( progress * 100 ) / ( 1 ), 0, 1, null, ref _fireAgain);
          }

          if( events.FireQueryCancel() )
          {
            return DTSExecResult.Canceled;
          }
        }
      }
      catch( Exception ex )
      {
        // Any exception becomes Failure with its message passed as the second argument of the
        // error.
        _taskHelper.FireErrorWithArgs(-1073548784, new object[] { string.Empty, ex.Message });
        ret = DTSExecResult.Failure;
      }
      finally
      {
        // If Init threw before the connection was created, _connection is null here and Dispose
        // throws from the finally block.
        _connection.Dispose();
        _connection = null;
        _taskHelper.Release();
      }

      return ret;
    }

    /// <summary>
    /// Gets the Execute(...) return value
    /// </summary>
    /// <value>
    /// The Execute(...) return value.
    /// </value>
    public override object ExecutionValue
    {
      get
      {
        // One if the operation succeeded, otherwise zero.
        return _resultRows;
      }
    }
    #endregion


    #region IDTSComponentPersist Members

    /// <summary>
    /// Loads the task from an XML node.
    /// </summary>
    /// <param name="rootElement">The native cover XML element.</param>
    /// <param name="events">The reference to an Integration services events handler.</param>
    public void LoadFromXML(System.Xml.XmlElement rootElement, IDTSInfoEvents events)
    {
      _taskHelper.LoadFromXml(rootElement, "CDCTaskPlus");

      if( rootElement.HasAttribute("StopOnFailure", string.Empty) )
      {
        this.StopOnFailure = Convert.ToBoolean(rootElement.GetAttribute("StopOnFailure", string.Empty));
      }

      if( rootElement.HasAttribute("ConnectionType", string.Empty) )
      {
        ConnectionType = rootElement.GetAttribute("ConnectionType", string.Empty);
      }
      else
      {
        ConnectionType = ConnectionTypeValue;
      }

      this.Connection = rootElement.GetAttribute("Connection", string.Empty);
      this.Database = rootElement.GetAttribute("Database", string.Empty);
      this.Operation = rootElement.GetAttribute("Operation", string.Empty);
      this.Variable = rootElement.GetAttribute("Variable", string.Empty);
      SQLServerLSN = rootElement.GetAttribute("SQLServerLSN", string.Empty);
      // Like StopOnFailure this attribute is read only when present; otherwise the default stays.
      if( rootElement.HasAttribute("AutoStoreState", string.Empty) )
      {
        this.AutoStoreState = Convert.ToBoolean(rootElement.GetAttribute("AutoStoreState", string.Empty));
      }
      this.StateTable = rootElement.GetAttribute("StateTable", string.Empty);
      this.StateName = rootElement.GetAttribute("StateName", string.Empty);
    }

    /// <summary>
    /// Saves the task to an XML node.
    /// </summary>
    /// <param name="doc">The native cover XML document.</param>
    /// <param name="events">The reference to an Integration services events handler.</param>
    public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
    {
      // root element
      var rootElement = _taskHelper.CreateRootElement(doc, "CDCTaskPlus");

      rootElement.SetAttribute("StopOnFailure", null, this.StopOnFailure.ToString());
      // The element was just created, so this check normally finds no attribute and the constant
      // is written rather than _connectionType.
      if( rootElement.HasAttribute("ConnectionType", string.Empty) )
      {
        rootElement.SetAttribute("ConnectionType", null, _connectionType);
      }
      else
      {
        rootElement.SetAttribute("ConnectionType", null, ConnectionTypeValue);
      }

      // The stored connection ID is written, not the display name returned by Connection.
      rootElement.SetAttribute("Connection", null, _conection);
      rootElement.SetAttribute("Database", null, this.Database);
      rootElement.SetAttribute("Operation", null, this.Operation);
      rootElement.SetAttribute("Variable", null, this.Variable);
      rootElement.SetAttribute("SQLServerLSN", null, this.SQLServerLSN);
      rootElement.SetAttribute("AutoStoreState", null, this.AutoStoreState.ToString());
      rootElement.SetAttribute("StateTable", null, this.StateTable);
      rootElement.SetAttribute("StateName", null, this.StateName);
    }
    #endregion


    #region IDTSBreakpointSite Members

    /// <summary>
    /// Must be implemented by tasks and data flow components that support the breakpoint and debugging features of SQL Server Integration Services.
    /// </summary>
    /// <param name="manager">Accepts a breakpoint manager object that allows containers to set breakpoints from example from the designer.</param>
    public void AcceptBreakpointManager(BreakpointManager manager)
    {
      _taskHelper.BreakpointManager = manager;
    }
    /// <summary>
    /// Gets or sets a boolean indicating debug mode.
    /// </summary>
    /// <value>The debug mode.</value>
    public bool DebugMode
    {
      get
      {
        return _taskHelper.DebugMode;
      }
      set
      {
        _taskHelper.DebugMode = value;
      }
    }
    /// <summary>
    /// Resumes execution of a container that has been suspended.
    /// </summary>
    public void ResumeExecution()
    {
      _taskHelper.ResumeExecution();
    }
    /// <summary>
    /// Suspends execution of a container.
    /// </summary>
    public void SuspendExecution()
    {
      _taskHelper.SuspendExecution();
    }
    #endregion


    #region IDTSSuspend Members

    /// <summary>
    /// Gets or sets a value, that indicates whether task execution must be suspended at a breaktest.
    /// </summary>
    /// <value>Indicates whether task execution must be suspended at a breaktest.</value>
    public bool SuspendRequired
    {
      get
      {
        return _taskHelper.SuspendRequired;
      }
      set
      {
        _taskHelper.SuspendRequired = value;
      }
    }
    #endregion


    #region Properties

    #region Static properties

    /// <summary>
    /// Gets task display name.
    /// </summary>
    [Browsable(false)]
    public static string TaskDisplayName
    {
      get
      {
        return Res.CDCTaskPlus.Task;
      }
    }

    /// <summary>
    /// Gets task description.
    /// </summary>
    [Browsable(false)]
    public static string TaskDescription
    {
      get
      {
        return Res.CDCTaskPlus.TaskDescription;
      }
    }

    #endregion

    public bool StopOnFailure
    {
      get
      {
        return _stopOnFailure;
      }
      set
      {
        _stopOnFailure = value;
      }
    }

    public string ConnectionType
    {
      get => _connectionType;
      set => _connectionType = value; 
    }
    public string Connection
    {
      get
      {
        // The field holds the connection ID; the getter maps it back to a name and the setter maps
        // a name to an ID, both against the connections seen at InitializeTask.
        return GetConnectionName(_connections, _conection);
      }
      set
      {
        _conection = GetConnectionID(_connections, value);
      }
    }
    public string Database
    {
      get
      {
        return _database;
      }
      set
      {
        _database = value;
      }
    }
    public string Operation
    {
      get
      {
        return _operation;
      }
      set
      {
        _operation = value;
      }
    }
    public string Variable
    {
      get
      {
        return _variable;
      }
      set
      {
        _variable = value;
      }
    }
    public string SQLServerLSN
    {
      get
      {
        return _SQLServerLSN;
      }
      set
      {
        _SQLServerLSN = value;
      }
    }
    public bool AutoStoreState
    {
      get
      {
        return _autoStoreState;
      }
      set
      {
        _autoStoreState = value;
      }
    }
    public string StateTable
    {
      get { return _stateTable; }
      set { _stateTable = value; }
    }

    public string StateName
    {
      get { return _stateName; }
      set { _stateName = value; }
    }
    #endregion

    #region Helpers

    /// <summary>
    /// Checks stop at the first missing setting, so only one error is fired per validation. State
    /// table and name are required only when AutoStoreState is on.
    /// </summary>
    private bool ValidateTask()
    {
      bool task_valid = true;

      if( String.IsNullOrEmpty(this.Database) )
      {
        task_valid = false;
        _taskHelper.FireError(Res.CDCTaskPlus.DatabaseIsInvalid);
      }
      else if( String.IsNullOrEmpty(this.Operation) )
      {
        task_valid = false;
        _taskHelper.FireError(Res.CDCTaskPlus.OperationIsInvalid);
      }
      else if( String.IsNullOrEmpty(this.Variable) )
      {
        task_valid = false;
        _taskHelper.FireError(Res.CDCTaskPlus.Variable);
      }
      else if( AutoStoreState )
      {
        if( string.IsNullOrEmpty(StateTable) )
        {
          task_valid = false;
          _taskHelper.FireError(Res.CDCTaskPlus.StateTableIsInvalid);
        }
        else if( string.IsNullOrEmpty(StateName) )
        {
          task_valid = false;
          _taskHelper.FireError(Res.CDCTaskPlus.StateNameIsInvalid);
        }
      }

      return task_valid;
    }


    private string GetCdcState()
    {
      // Both queries return the first column of the first row; the state name is escaped as a
      // literal and the table as an identifier for the current database type.
      const string postgreSql = @"SELECT ""State"" FROM ""{0}"" WHERE ""StateName"" = '{1}'";

      const string sqlServer = @"SELECT [State] FROM [{0}] WHERE [StateName] = N'{1}'";
      // get stored CDC state
      object state =
        _connection.ExecuteQuery(string.Format(this._dbType == CDCHelper.DBType.PostgreSQL ? postgreSql : sqlServer,
            EscapeSqlIdentifier(this.StateTable), EscapeSqlLiteral(this.StateName)),
          (object[])null, true);
      return state != null ? state.ToString() : string.Empty;
    }

    private string GetSqlServerMaxLSN()
    {
      var maxLsn = _connection.ExecuteQuery("SELECT sys.fn_cdc_get_max_lsn();", (object[])null, true);
      // Returns null when CDC reports no maximum LSN; byte arrays and SqlBinary values are padded
      // to 10 bytes and rendered as an uppercase 0x hex string.
      if (maxLsn == null || maxLsn == (object)DBNull.Value)
        return (string) null;
      if (maxLsn is byte[] maxLsnBytes)
        return CDCStateUtil.GetByteArrayAsString(maxLsnBytes);
      if (maxLsn is SqlBinary maxLsnSqlBinary)
        return CDCStateUtil.GetByteArrayAsString(maxLsnSqlBinary.Value);
      return maxLsn.ToString();
    }

    private bool ReprocessTransaction(VariableDispenser vars)
    {
      string lsn = GetSqlServerMaxLSN();

      if (!string.IsNullOrEmpty(lsn))
      {
        // Marks the start of an initial load with the current maximum LSN as the initial-range
        // start; fails when no LSN is available.
        SetTaskVariable(vars, CDCStateUtil.IlStart, string.Empty, string.Empty, lsn, string.Empty, string.Empty);

        return true;
      }

      return false;
    }

    private bool MarkInitialLoadEnd(VariableDispenser vars)
    {
      string state = GetStateFromVariable(vars);
      string irstart = CDCStateUtil.GetIrStart(state);

      // An initial load can only be ended from no state, ILSTART or ILUPDATE; otherwise, or
      // without a maximum LSN, ILEND is still written but with an empty end and the method reports
      // failure.
      if (string.IsNullOrEmpty(state) || state.StartsWith(CDCStateUtil.IlStart, StringComparison.Ordinal) ||
          state.StartsWith(CDCStateUtil.IlUpdate, StringComparison.Ordinal))
      {
        string lsn = GetSqlServerMaxLSN();

        if (!string.IsNullOrEmpty(lsn))
        {
          SetTaskVariable(vars, CDCStateUtil.IlEnd, string.Empty, string.Empty, irstart, lsn, string.Empty);

          return true;
        }
      }

      SetTaskVariable(vars, CDCStateUtil.IlEnd, string.Empty, string.Empty, irstart, string.Empty, string.Empty);

      return false;
    }

    private bool GetProcessedRange(VariableDispenser vars)
    {
      if (_dbType == CDCHelper.DBType.PostgreSQL)
      {
        string range = GetPostgreCdcState();

        SetTaskVariable(vars, range, true);
      }
      else
      {
        string lsn = string.Empty;

        // With no LSN configured the current maximum LSN is used; a configured value that matches
        // the hex pattern is taken as an LSN, anything else as a snapshot (transaction) name.
        if (string.IsNullOrEmpty(this.SQLServerLSN))
        {
          lsn = GetSqlServerMaxLSN();
        }
        else
        {
          switch (GetOperationParameterType())
          {
            case CDCHelper.OperationParameterType.Lsn:
              // This check cannot fail, since GetOperationParameterType only returns Lsn after the
              // same check passed.
              if (!CheckIfLsnIsValid(this.SQLServerLSN)) return false;
              lsn = CDCStateUtil.ConvertHexValueToUpperCase(this.SQLServerLSN);
              break;
            case CDCHelper.OperationParameterType.Snapshot:
              lsn = GetLsnFromSnapshot(this.SQLServerLSN);
              break;
          }
        }

        SetTaskVariable(vars, CDCStateUtil.TfEnd, lsn, string.Empty, string.Empty, string.Empty, string.Empty);
      }

      return true;
    }

    private bool GetProcessingRange(VariableDispenser vars)
    {
      string state;

      if (_dbType == CDCHelper.DBType.PostgreSQL)
      {
        // On PostgreSQL the stored state is copied into the variable as is and is not written back
        // to the table.
        state = GetCdcState();

        SetTaskVariable(vars, state, false);

        return (true);
      }
      else
      {
        state = GetStateFromVariable(vars);
      }

      var storedLsn = CDCStateUtil.GetCsLsn(state);
      var storedLsnEnd = CDCStateUtil.GetCeLsn(state);

      string irstart = CDCStateUtil.GetIrStart(state);
      string irend = CDCStateUtil.GetIrEnd(state);

      string lastMaxLsn = this.GetSqlServerMaxLSN();

      // No prior state: the first range starts from the maximum LSN, written as TFEND.
      if (string.IsNullOrEmpty(state))
      {
        // 1. START
        SetTaskVariable(vars, CDCStateUtil.TfEnd, lastMaxLsn, string.Empty, string.Empty, string.Empty, string.Empty);

        return true;
      }

      if (state.StartsWith(CDCStateUtil.IlEnd, StringComparison.Ordinal))
      {
        // After the initial load both bounds of the initial range are capped at the maximum LSN,
        // so the range never goes past the latest change held by CDC.
        string startingLsn = CDCStateUtil.GetMinOfLsns(irstart, lastMaxLsn),
               endingLsn = CDCStateUtil.GetMinOfLsns(irend, lastMaxLsn);
        // 2. ILEND
        SetTaskVariable(vars, CDCStateUtil.IlUpdate, startingLsn, endingLsn, irstart, irend, string.Empty);

        return true;
      }

      if (state.StartsWith(CDCStateUtil.IlUpdate, StringComparison.Ordinal) || state.StartsWith(CDCStateUtil.TfEnd, StringComparison.Ordinal) ||
          state.StartsWith(CDCStateUtil.TfStart, StringComparison.Ordinal) || state.StartsWith(CDCStateUtil.TfRedo, StringComparison.Ordinal))
      {
        string
              startingLsn = CDCStateUtil.GetMinOfLsns(storedLsn, lastMaxLsn),
               endingLsn = lastMaxLsn,
               stage;

        // TFEND moves to TFSTART, and TFSTART or TFREDO move to TFREDO, so a range handed out but
        // not marked processed is handed out again as a redo.
        if (state.StartsWith(CDCStateUtil.TfEnd, StringComparison.Ordinal))
        {
          stage = CDCStateUtil.TfStart;
        }
        else if (state.StartsWith(CDCStateUtil.TfStart, StringComparison.Ordinal))
        {
          stage = CDCStateUtil.TfRedo;
        }
        else if (state.StartsWith(CDCStateUtil.TfRedo, StringComparison.Ordinal))
        {
          stage = CDCStateUtil.TfRedo;
        }
        else
        {
          stage = CDCStateUtil.IlUpdate;
        }

        // 3. ILUPDATE/TFEND/TFSTART/TFREDO
        SetTaskVariable(vars, stage, startingLsn, endingLsn, irstart, irend, string.Empty);

        return true;
      }

      // 4. Any other state
      SetTaskVariable(vars, CDCStateUtil.IlUpdate, storedLsn, storedLsnEnd, irstart, irend, string.Empty);

      return false;
    }

    private bool MarkProcessedRange(VariableDispenser vars)
    {
      string state = GetStateFromVariable(vars);

      string irstart = CDCStateUtil.GetIrStart(state);
      string irend = CDCStateUtil.GetIrEnd(state);
      string csLsn = CDCStateUtil.GetCsLsn(state);
      string ceLsn = CDCStateUtil.GetCeLsn(state);

      if (_dbType == CDCHelper.DBType.PostgreSQL)
      {
        // On PostgreSQL the variable's state is written back unchanged and stored in the table.
        SetTaskVariable(vars, state, true);
      } 
      else if (state.StartsWith(CDCStateUtil.TfStart, StringComparison.Ordinal) || state.StartsWith(CDCStateUtil.TfRedo, StringComparison.Ordinal))
      {
        // 1. (TFSTART/TFREDO)
        SetTaskVariable(vars, CDCStateUtil.TfEnd, ceLsn, string.Empty, string.Empty, string.Empty, string.Empty);
      }
      else if (state.StartsWith(CDCStateUtil.IlUpdate, StringComparison.Ordinal))
      {
        // 2. (ILUPDATE)
        if (csLsn == ceLsn)
        {
          SetTaskVariable(vars, CDCStateUtil.IlEnd, string.Empty, string.Empty, irstart, irend, string.Empty);
        }
        else if (string.Compare(ceLsn, irend, StringComparison.OrdinalIgnoreCase) < 0)
        {
          SetTaskVariable(vars, CDCStateUtil.IlEnd, string.Empty, string.Empty, ceLsn, irend, string.Empty);
        }
        else
        {
          SetTaskVariable(vars, CDCStateUtil.TfEnd, ceLsn, string.Empty, string.Empty, string.Empty, string.Empty);
        }
      }
      else
      {
        // 3. (Not ILUPDATE && Not TFSTART && Not TFREDO)
        SetTaskVariable(vars, CDCStateUtil.TfEnd, csLsn, ceLsn, irstart, irend, string.Empty);

        return false;
      }

      return true;
    }

    private string GetPostgreCdcState()
    {
      return _connection.ExecuteQuery("SELECT cdc.map.get_cdc_state()", (object[])null, true).ToString();
    }

    /// <summary>
    /// Builds the state string as stage/CS/start/end,CS/irs/ire,CLTU&lt;time&gt;[,extra]. For
    /// example TFEND with start 0xAB and no end gives
    /// "TFEND/CS/0xAB,CLTU2024-01-01T00:00:00.0000000". Empty parts are left out.
    /// </summary>
    private void SetTaskVariable(VariableDispenser vars, string stage, string startingLsn, string endingLsn, string irs, string ire, string cdctlt)
    {
      Variables variablesCdcProcessedRange = null;
      try
      {
        string oldState = string.Empty;

        if (AutoStoreState)
        {
          // The previous value is read before the write lock is taken, because reading needs its
          // own lock on the same variable.
          oldState = GetStateFromVariable(vars);
        }
        
        vars.LockOneForWrite(this.Variable, ref variablesCdcProcessedRange);

        string ctlt = GetCurrentUtcDateTime();

        string csLnLsn = string.Empty;
        string ceLnLsn = string.Empty;
        string irLsn = string.Empty;

        if (!string.IsNullOrEmpty(startingLsn))
        {
          csLnLsn = string.Format("/{0}", startingLsn);
        }

        if (!string.IsNullOrEmpty(endingLsn))
        {
          ceLnLsn = string.Format("/{0}", endingLsn);
        }

        if (!string.IsNullOrEmpty(irs) || !string.IsNullOrEmpty(ire))
        {
          irLsn = string.Format(",CS/{0}/{1}", irs, ire);
        }

        if (!string.IsNullOrEmpty(cdctlt))
        {
          cdctlt = string.Format(",{0}", cdctlt);
        }

        string returnString = stage + "/CS" + csLnLsn + ceLnLsn + irLsn + ",CLTU" + ctlt + cdctlt;
        variablesCdcProcessedRange[0].Value = returnString;

        if (AutoStoreState)
        {
          // The new state is stored with the previous one, which SQL Server keeps in OldState.
          StoreCdcState(StateTable, StateName, variablesCdcProcessedRange[0].Value.ToString().Trim(), oldState);
        }
      }
      finally
      {
        // unlock anyway
        if (variablesCdcProcessedRange != null)
        {
          if (variablesCdcProcessedRange.Locked)
          {
            variablesCdcProcessedRange.Unlock();
          }
          else
          {
            // If the variable was never locked, the dispenser's pending lock list is cleared so
            // later lock calls start fresh.
            vars.Reset();
          }
        }
      }
    }

    private void SetTaskVariable(VariableDispenser vars, string state, bool storeStateFromPackageVariables)
    {
      Variables variables = null;
      try
      {
        vars.LockOneForWrite(this.Variable, ref variables);

        variables[this.Variable].Value = state;

        if (AutoStoreState && storeStateFromPackageVariables)
        {
          StoreCdcState(StateTable, StateName, variables[0].Value.ToString().Trim(), string.Empty);
        }
      }
      finally
      {
        if (variables != null)
        {
          if (variables.Locked)
          {
            variables.Unlock();
          }
          else
          {
            vars.Reset();
          }
        }
      }
    }

    private void StoreCdcState(string table, string stateName, string state, string oldState)
    {
      string tableName = EscapeSqlIdentifier(table);
      string stateNameValue = EscapeSqlLiteral(stateName);
      string stateValue = EscapeSqlLiteral(state);

      // Updates the row when it already exists, otherwise inserts it. The check and the write are
      // separate statements, so two tasks sharing a state name can both insert.
      if (CdcStateRowExists(table, stateName))
      {
        if (_dbType == CDCHelper.DBType.PostgreSQL)
        {
          string query =
            $@"UPDATE ""{tableName}"" SET ""State"" = '{stateValue}' WHERE ""StateName"" = '{stateNameValue}'";

          _connection.ExecuteQuery(query, null, false);
        }
        else
        {
          // Only SQL Server keeps the previous state, in OldState.
          const string updateQuery =
            @"UPDATE [{0}] SET [State] = '{1}', [OldState] = '{3}' WHERE StateName = '{2}'";

          _connection.ExecuteQuery(string.Format(updateQuery, new object[] { tableName, stateValue, stateNameValue, EscapeSqlLiteral(oldState) }), null,
            false);
        }
      }
      else
      {
        string query = this._dbType == CDCHelper.DBType.PostgreSQL ? 
          $@"INSERT INTO ""{tableName}"" (""StateName"", ""State"") VALUES ('{stateNameValue}', '{stateValue}')" 
          : 
          $@"INSERT INTO [{tableName}] (StateName, State) VALUES ('{stateNameValue}', '{stateValue}')";

        _connection.ExecuteQuery(query, null, false);
      }
    }

    private bool CdcStateRowExists(string table, string stateName)
    {
      const string sqlServerCdcState =
        @"SELECT COUNT(*) FROM [{0}] WHERE StateName = N'{1}'";

      const string postgreCdcState =
        @"SELECT COUNT(*) FROM ""{0}"" WHERE ""StateName"" = '{1}'";

      int count =
        Convert.ToInt32(
          _connection.ExecuteQuery(
            string.Format(this._dbType == CDCHelper.DBType.PostgreSQL ? postgreCdcState : sqlServerCdcState, EscapeSqlIdentifier(table), EscapeSqlLiteral(stateName)),
            null, true));

      return count > 0;
    }

    private string GetStateFromVariable(VariableDispenser vars)
    {
      Variables variables = null;
      try
      {
        vars.LockOneForRead(this.Variable, ref variables);

        // A null value throws here; the finally still unlocks.
        return variables[0].Value.ToString();
      }
      finally
      {
        variables.Unlock();
      }
    }

    private string GetCurrentUtcDateTime()
    {
      // The round-trip "O" format always ends in Z for UtcNow; it is removed so the time is stored
      // without a zone marker.
      string ctlt = DateTime.UtcNow.ToString("O", CultureInfo.InvariantCulture);

      if (ctlt[ctlt.Length - 1] == 'Z')
      {
        ctlt = ctlt.Remove(ctlt.Length - 1);
      }

      return ctlt;
    }

    private CDCHelper.OperationParameterType GetOperationParameterType()
    {
      if (!CheckIfLsnIsValid(this.SQLServerLSN))
      {
        return CDCHelper.OperationParameterType.Snapshot;
      }

      return CDCHelper.OperationParameterType.Lsn;
    }

    private bool CheckIfLsnIsValid(string lsn)
    {
      // Only a whole string of two or more hex digits, with or without a 0x prefix, passes.
      return !string.IsNullOrEmpty(new Regex(@"^([A-Fa-f0-9]{2,})$").Match(lsn).Value) ||
             !string.IsNullOrEmpty(new Regex(@"^((0x)[A-Fa-f0-9]{2,})$").Match(lsn).Value);
    }

    private static string EscapeSnapshotName(string rawName)
    {
      return rawName?.Replace("'", "''");
    }

    private static string EscapeSqlLiteral(string value)
    {
      return value?.Replace("'", "''");
    }

    private string EscapeSqlIdentifier(string name)
    {
      if (name == null)
      {
        return null;
      }

      return _dbType == CDCHelper.DBType.PostgreSQL ? name.Replace("\"", "\"\"") : name.Replace("]", "]]");
    }

    /// <summary>
    /// Maps a transaction ID to the first LSN at or after its end time, returned as an uppercase
    /// 0x-prefixed string, or null when no such row exists.
    /// </summary>
    private string GetLsnFromSnapshot(string snapshotName)
    {
      string lsnFromSnapshotQuery =
        $@"
          SELECT [cdc].[fn_cdc_map_time_to_lsn]('smallest greater than or equal', [tran_end_time]) AS [tran_begin_lsn]  
            FROM [cdc].[lsn_time_mapping]
           WHERE [tran_id] = '{EscapeSnapshotName(snapshotName)}';";

      var lsn = _connection.ExecuteQuery(lsnFromSnapshotQuery, null, true);
      if (lsn == DBNull.Value || lsn == null)
        return null;
      if (lsn is byte[] lsnBytes)
        return CDCStateUtil.GetByteArrayAsString(lsnBytes);

      string cdcLsn = CDCStateUtil.ConvertHexValueToUpperCase(lsn.ToString());
      return cdcLsn.StartsWith("0x", StringComparison.Ordinal) ? cdcLsn : $"0x{cdcLsn}";
    }

    #endregion
  }
}
