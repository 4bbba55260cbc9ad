/*
 * SQL and PL/SQL text for a LogMiner read: the current SCN, a forced archive of the online redo
 * log, the archived log that covers a start SCN, and registering that log. It then holds a session
 * bounded by a start and end SCN, one table's committed INSERT, UPDATE and DELETE rows in SCN
 * order, and ending the session. Parameters are bound by their :p_ names.
 */
namespace WelreRio.SqlServer.SSIS
{
	static class LogMinerCommands
	{
		public const string GetCurrentSCN = "SELECT current_scn FROM v$database";

		public const string ArchiveCurrentOnlineRedo = "BEGIN EXECUTE IMMEDIATE 'ALTER SYSTEM ARCHIVE LOG CURRENT'; END;";

		/// <summary>
		/// The match is half-open, first_change# &lt;= scn &lt; next_change#, so scn 500 fits a log
		/// spanning 400 to 600 but not one spanning 400 to 500.
		/// </summary>
		public const string FindLogForStartSCN = @"
							SELECT sequence#, name, first_change#, next_change#
							FROM v$archived_log
							WHERE name IS NOT NULL
							  AND first_change# <= :p_startScn
							  AND next_change#  > :p_startScn
							ORDER BY first_change# DESC
							FETCH FIRST 1 ROWS ONLY";

		public const string AddLogFile = @"
							BEGIN
							  DBMS_LOGMNR.ADD_LOGFILE(
								LOGFILENAME => :p_file,
								OPTIONS     => DBMS_LOGMNR.NEW
							  );
							END;";

		public const string StartLogMinerSession = @"
							BEGIN
							  DBMS_LOGMNR.START_LOGMNR(
								STARTSCN => :p_startScn,
								ENDSCN   => :p_endScn,
								OPTIONS  => DBMS_LOGMNR.DICT_FROM_ONLINE_CATALOG
										 + DBMS_LOGMNR.COMMITTED_DATA_ONLY
							  );
							END;";

		public const string ReadTableChanges = @"
							SELECT
							  scn,
							  timestamp,
							  operation,
							  operation_code,
							  sql_redo,
							  sql_undo
							FROM v$logmnr_contents
							WHERE scn BETWEEN :p_startScn AND :p_endScn
							  AND seg_owner = :p_owner
							  AND table_name = :p_table
							  AND operation IN ('INSERT','UPDATE','DELETE')
							ORDER BY scn";

		/// <summary>
		/// The handler swallows any error, so ending does not fail when no session is open.
		/// </summary>
		public const string EndLogMinerSession = @"
							BEGIN
							  DBMS_LOGMNR.END_LOGMNR;
							EXCEPTION WHEN OTHERS THEN NULL;
							END;";
	}
}
