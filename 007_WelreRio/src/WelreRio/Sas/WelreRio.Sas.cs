using System.Data;
using System.Data.Common;
using System.Data.SqlTypes;

namespace WelreRio.Sas
{
    //-------------------------------------------------------------------------
    //  SAS row update support
    //-------------------------------------------------------------------------

    /// <summary>
    /// SAS row updating event args handler.
    /// </summary>
    public class SasRowUpdatingEventArgs : RowUpdatingEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the WelreRio.Sas.SasRowUpdatingEventArgs
        /// class.
        /// </summary>
        public SasRowUpdatingEventArgs(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping) : base(dataRow, command, statementType, tableMapping) { }

        /// <summary>
        /// Gets or sets the WelreRio.Sas.SasCommand to execute when performing the Update.
        /// </summary>
        new public SasCommand Command { get { return (SasCommand)base.Command; } set { base.Command = value; } }
    }

    /// <summary>
    /// SAS row updated event args handler.
    /// </summary>
    public class SasRowUpdatedEventArgs : RowUpdatedEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the WelreRio.Sas.SasRowUpdatedEventArgs
        /// class.
        /// </summary>
        public SasRowUpdatedEventArgs(DataRow dataRow, IDbCommand command, StatementType statementType, DataTableMapping tableMapping) : base(dataRow, command, statementType, tableMapping) { }

        /// <summary>
        /// Gets the WelreRio.Sas.SasCommand executed when Update is called.
        /// </summary>
        new public SasCommand Command { get { return (SasCommand)base.Command; } }
    }
}
