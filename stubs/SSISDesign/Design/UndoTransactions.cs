// Stand-in for the SSIS designer: its undo transactions (the stand-in designer keeps no undo history; a transaction only knows whether it was committed).
using System;

namespace Microsoft.SqlServer.IntegrationServices.Designer.Undo
{
    public enum TransactionMode
    {
        TxDefault
    }

    public interface IUndoTransactionManager
    {
        UndoTransaction CreateUndoTransaction(TransactionMode mode, string description);
    }

    public class UndoTransaction : IDisposable
    {
        public UndoTransaction(TransactionMode mode, string description)
        {
            Mode = mode;
            Description = description;
        }

        public TransactionMode Mode { get; private set; }
        public string Description { get; private set; }
        public bool Committed { get; private set; }

        public void Commit()
        {
            Committed = true;
        }

        public void Dispose()
        {
        }
    }
}
