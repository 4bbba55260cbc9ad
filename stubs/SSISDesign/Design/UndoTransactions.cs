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

namespace Microsoft.DataTransformationServices.Design.Undo
{
    /// <summary>The undo transactions of a package in the designer; the stand-in replays nothing.</summary>
    public class VsUndoTransactionManager
    {
        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<object, VsUndoTransactionManager> instances = new System.Runtime.CompilerServices.ConditionalWeakTable<object, VsUndoTransactionManager>();

        /// <summary>The manager of the package that holds the object.</summary>
        public static VsUndoTransactionManager GetInstance(object container) =>
            container == null ? null : instances.GetValue(container, _ => new VsUndoTransactionManager());

        /// <summary>True while an undo or redo is replayed; there is no replay here.</summary>
        public bool IsExecutingUndoOrRedo => false;
    }
}
