/*
 * Runs a connection's package on a worker thread and hands the result back through a field.
 * Execute is the thread entry started by PackageConnection.Execute; it stores any failure in
 * ExecutionException and signals the connection, whose WaitToFinish reads the field after the
 * wait.
 */
using System;
using Microsoft.SqlServer.Dts.Runtime;


namespace WelreRio.SqlServer.SSIS
{
    //---------------------------------------------------------------------
    // PackageExecutionContext
    //---------------------------------------------------------------------
    internal sealed class PackageExecutionContext
    {
        //---------------------------------------------------------------------
        // Private members
        private PackageConnection packageConnection;

        // Execution exception to be read from outside working thread
        public Exception ExecutionException;

        //---------------------------------------------------------------------
        // PackageExecutionContext
        //---------------------------------------------------------------------
        public PackageExecutionContext(PackageConnection packageConnection)
        {
            this.packageConnection = packageConnection;
        }

        //---------------------------------------------------------------------
        // Execute
        //---------------------------------------------------------------------
        [MTAThread]
        public void Execute()
        {
            try
            {
                // Any result other than Success becomes a NoExecute error, and nothing is thrown
                // on the worker thread.
                if (((Package)packageConnection.GetPackage()).Execute() != DTSExecResult.Success)
                    throw new Exception(Res.Connections.NoExecute);
            }
            catch (Exception ex)
            {
                // Kept for WaitToFinish, which rethrows it on the calling thread.
                ExecutionException = ex;
            }

            // Notify the calling thread
            packageConnection.ThreadFinished();
        }
    }
}
