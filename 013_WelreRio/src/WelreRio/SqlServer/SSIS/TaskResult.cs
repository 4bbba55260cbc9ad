namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Error codes a task fires through TaskHelper.FireErrorWithArgs.
    /// </summary>
    internal enum TaskResult
    {
        // DTS_E_TASKEXECUTION_FAILED style code every task fires with an exception message (0xC002F304)
        Failed = unchecked((int)0xC002F304)
    }
}
