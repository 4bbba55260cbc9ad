/*
 * Writes SSIS log entries to a file named by a file connection manager, one JSON object per line.
 * The runtime is expected to call InitializeLogProvider, then Validate, then OpenLog, Log and
 * CloseLog. InitializeLogProvider keeps the connection collection and event sink. Validate
 * resolves ConfigString to a FILE connection manager and stores it for OpenLog. OpenLog opens the
 * writer that Log and CloseLog share.
 */
using LitJson;
using Microsoft.SqlServer.Dts.Runtime;
using System;
using System.ComponentModel;
using System.IO;

namespace WelreRio.SqlServer.SSIS
{
    [DtsLogProvider(
        Description = "Writes log entries for events to a JSON file. Please specify a connection manager name in the 'Configuration' field.",
        DisplayName = @"WELRERIO log provider for JSON files",
        LogProviderType = "Custom", LogProviderContact = "JSON log provider; WELRERIO LLC; SSIS+; © 2006-2025 WELRERIO LLC; All Rights Reserved; http://www.welrerio.example/;")]
    public class JsonLogger : LogProviderBase
    {
        Connections _connections;
        ConnectionManager _connectionManager = null;
        IDTSInfoEvents _events = null;
        StreamWriter _output = null;

        public JsonLogger()
        {
        }

        public override void InitializeLogProvider(Connections connections, IDTSInfoEvents events, ObjectReferenceTracker refTracker)
        {
            this._connections = connections;
            this._events = events;
        }

        public override void OpenLog()
        {
            // Check access mode for log entries
            int accessMode = int.Parse(_connectionManager.Properties["AccessMode"].GetValue(_connectionManager).ToString());

            string path = _connectionManager.AcquireConnection(null).ToString();

            // For access modes 2 and 3 the acquired string is treated as a folder, and a daily
            // file named from today's date in yyyyMMdd form is placed inside it.
            if (accessMode == 3 || accessMode == 2)
            {
                // The folder might not exist
                Directory.CreateDirectory(path);

                string logFileName = string.Format("{0:yyyyMMdd}.txt", DateTime.Today);
                // The path specified is a folder, not a full path to the file
                path = Path.Combine(path, logFileName);
            }

            // Use a StreamWriter object to save data to a log file
            try
            {
                // Opening with append true means repeated runs on the same day add to one file.
                _output = new StreamWriter(path, true);
            }
            catch (Exception ex)
            {
                // Failure is reported rather than thrown, so _output stays null and Log and
                // CloseLog then skip it through the null-conditional calls.
                _events.FireError(0, string.Empty, string.Format(Res.Logger.ErrStreamWriterCreationFailed_1P, ex.Message), string.Empty, 0);
            }
        }

        public override void Log(string logEntryName, string computerName, string operatorName, string sourceName, string sourceID, string executionID, string messageText, DateTime startTime, DateTime endTime, int dataCode, byte[] dataBytes)
        {
            // Times use the "u" universal sortable format, and binary data is Base64-encoded, or
            // null when absent.
            string data = JsonMapper.ToJson(new JsonData()
            {
                ["eventName"] = logEntryName,
                ["computerName"] = computerName,
                ["operatorName"] = operatorName,
                ["sourceName"] = sourceName,
                ["sourceID"] = sourceID,
                ["executionID"] = executionID,
                ["messageText"] = messageText,
                ["startTime"] = startTime.ToString("u"),
                ["endTime"] = endTime.ToString("u"),
                ["dataCode"] = dataCode,
                ["dataBytes"] = dataBytes != null ? Convert.ToBase64String(dataBytes) : null
            });
            _output?.WriteLine(data);
        }

        public override DTSExecResult Validate(IDTSInfoEvents events)
        {
            DTSExecResult res = base.Validate(events);

            // ConfigString must name an existing connection manager, or validation fails before
            // any lookup.
            if (string.IsNullOrWhiteSpace(ConfigString) || !_connections.Contains(ConfigString))
            {
                events.FireError(0, string.Empty, string.Format(Res.Logger.ErrInvalidConfigString_1P, ConfigString), string.Empty, 0);
                return DTSExecResult.Failure;
            }
            ConnectionManager connectionManager = _connections[ConfigString];

            if (connectionManager.CreationName != "FILE")
            {
                events.FireError(0, string.Empty, string.Format(Res.Logger.ErrInvalidConnectionManagerType_1P, ConfigString), string.Empty, 0);
                return DTSExecResult.Failure;
            }

            // An empty path marks the result as failed, but unlike the checks above, the manager
            // is still stored below.
            if (string.IsNullOrEmpty(connectionManager.AcquireConnection(null).ToString()))
            {
                events.FireError(0, string.Empty, string.Format(Res.Logger.ErrInvalidConnectionManagerPath_1P, ConfigString), string.Empty, 0);
                res = DTSExecResult.Failure;
            }

            // OpenLog reads the access mode and path from this stored manager.
            this._connectionManager = connectionManager;
            return res;
        }

        public override void CloseLog()
        {
            base.CloseLog();
            // Disposing the writer flushes any buffered entries and closes the file.
            _output?.Dispose();
        }
    }
}
