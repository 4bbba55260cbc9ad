namespace WelreRio.Rest
{
/// <summary>
/// Execution log event handler signature. 
/// </summary>
public delegate void ExecutionLogEventHandler(string type, string message);

/// <summary>
/// Request event handler signature. 
/// </summary>
public delegate void RequestEventHandler();
}
