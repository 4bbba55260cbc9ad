/*
 * Writes SSIS log events to a file named by a File connection manager, as one JSON object per
 * line. InitializeLogProvider stores the connections and event sink. Validate resolves the manager
 * named in ConfigString and stores it, and OpenLog reads it, so Validate must run before OpenLog,
 * followed by Log for each event and then CloseLog.
 */
using System;
using System.IO;
using Microsoft.SqlServer.Dts.Runtime;
using LitJson;

namespace WelreRio.SqlServer.SSIS
{
    [DtsLogProvider(Description = "Writes log entries for events to a JSON file. Please specify a connection manager name in the 'Configuration' field.",
       DisplayName = "WELRERIO log provider for JSON files",
       LogProviderType = "Custom",
       LogProviderContact = "JSON log provider; WELRERIO LLC; SSIS+; © 2006-2025 WELRERIO LLC; All Rights Reserved; http://www.welrerio.com/;")]
    public class JsonLogger : LogProviderBase
    {
        Connections pgConns;
        /// <summary>
        /// Set only by Validate, once ConfigString names a FILE connection manager.
        /// </summary>
        ConnectionManager logPath;
        IDTSInfoEvents pgEvents;
        /// <summary>
        /// Stays null when OpenLog fails, which makes Log and CloseLog do nothing with the file.
        /// </summary>
        StreamWriter logToFile;
        public JsonLogger()
        {

        }

        public override
        void InitializeLogProvider(Connections connections, IDTSInfoEvents events, ObjectReferenceTracker refTracker)
        {
            pgConns = connections;
            pgEvents = events;
        }

        public override void OpenLog()
        {
            // With FileUsageType 2 or 3, the path is treated as a folder: it is created if needed,
            // and entries go to a daily file named with eight digits for year, month and day plus
            // .txt.
            int locationType = Int32.Parse(logPath.Properties["FileUsageType"].GetValue(logPath).ToString());
            string name = logPath.AcquireConnection(null).ToString();
            if (locationType == 3 || locationType == 2)
            {
                Directory.CreateDirectory(name);
                string logFile = string.Format("{0:yyyyMMdd}.txt", DateTime.Today); //New file based on time if specified folder.
                name = Path.Combine(name, logFile);
            }
            try
            {
                // Append mode keeps earlier entries in a reused file. A failure is raised as an
                // error event rather than thrown.
                logToFile = new StreamWriter(name, true);
            }
            catch (Exception msg)
            {
                pgEvents.FireError(0, string.Empty, string.Format(Res.Logger.ErrStreamWriterCreationFailed_1P, msg.Message), string.Empty, 0);
            }
        }

        /// <summary>
        /// Times use the round-trip "O" format. dataBytes is written as base64 text, or as null
        /// when absent.
        /// </summary>
        public override void Log(string logEntryName, string computerName, string operatorName,
            string sourceName, string sourceID,  string executionID, string messageText,
            DateTime startTime, DateTime endTime, int dataCode, byte[] dataBytes)
        {
            // build json
            string json = JsonMapper.ToJson(new LitJson.JsonData
            {
                ["logEntryName"] = logEntryName,
                ["computerName"] = computerName,
                ["operatorName"] = operatorName,
                ["sourceName"] = sourceName,
                ["sourceID"] = sourceID,
                ["executionID"] = executionID,
                ["messageText"] = messageText,
                ["startTime"] = startTime.ToString("O"),
                ["endTime"] = endTime.ToString("O"),
                ["dataCode"] = dataCode,
                ["dataBytes"] = dataBytes != null ? Convert.ToBase64String(dataBytes) : null,
            });

            logToFile?.WriteLine(json);
        }

        /// <summary>
        /// Fails when ConfigString is blank or not a known connection, names a manager that is not
        /// FILE, or has an empty path. A wrong type returns at once without storing logPath, while
        /// an empty path still stores it.
        /// </summary>
        public override DTSExecResult Validate(IDTSInfoEvents events)
        {
            DTSExecResult dtsValidateResult = base.Validate(events);
            if (string.IsNullOrWhiteSpace(ConfigString) || !pgConns.Contains(ConfigString))
            {
                events.FireError(0, string.Empty, string.Format(Res.Logger.ErrInvalidConfigString_1P, ConfigString), string.Empty, 0);
                dtsValidateResult = DTSExecResult.Failure;
            }
            else
            {
                ConnectionManager cm = pgConns[ConfigString];
                if (cm.CreationName != @"FILE")
                {
                    events.FireError(0, string.Empty, string.Format(Res.Logger.ErrInvalidConnectionManagerType_1P, ConfigString), string.Empty, 0);
                    return DTSExecResult.Failure;
                }
                if (string.IsNullOrEmpty(cm.AcquireConnection(null).ToString()))
                {
                    events.FireError(0, string.Empty, string.Format(Res.Logger.ErrInvalidConnectionManagerPath_1P, ConfigString), string.Empty, 0);
                    dtsValidateResult = DTSExecResult.Failure;
                }
                logPath = cm;
            }
            return dtsValidateResult;
        }

        public override void CloseLog()
        {
            base.CloseLog();
            logToFile?.Dispose();
        }
    }
}
