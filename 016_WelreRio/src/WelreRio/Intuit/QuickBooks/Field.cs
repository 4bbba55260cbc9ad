/*
 * Guesses an SSIS column type for a qbXML field path from the last dotted segment of its name. The
 * name patterns are tested in a fixed order and the first match wins. Only string columns receive
 * a length.
 */
#region Using Directives

using System;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Wrapper = Microsoft.SqlServer.Dts.Runtime.Wrapper;

#endregion

namespace WelreRio.Intuit.QuickBooks
{
    internal sealed class Field : IField
    {
        #region Fields

        private string m_name;
        private Wrapper.DataType m_dataType;
        private int m_length;
        private int m_precision;
        private int m_scale;

        #endregion

        #region Constructor

        /// <summary>
        /// Starts with a Unicode string type and zero sizes. When there is no dot, LastIndexOf
        /// returns -1, so the whole name is tested. Because the checks run in order, "IsActive"
        /// becomes a boolean before any suffix test and "DueDate" becomes a date.
        /// </summary>
        public Field(string name)
        {
            m_name = name;
            m_dataType = Wrapper.DataType.DT_WSTR;
            m_length = 0;
            m_precision = 0;
            m_scale = 0;

            var o = m_name.Substring(m_name.LastIndexOf(".") + 1);
            if (o.StartsWith("Is"))
            {
                m_dataType = Wrapper.DataType.DT_BOOL;
                return;
            }

            if (o.StartsWith("ORNamePaired"))
            {
                m_dataType = Wrapper.DataType.DT_DBTIMESTAMP;
                return;
            }

            if (o.EndsWith("Amount"))
            {
                m_dataType = Wrapper.DataType.DT_R8;
                return;
            }

            if (o.EndsWith("Date"))
            {
                m_dataType = Wrapper.DataType.DT_DBDATE;
                return;
            }

            // Because && binds tighter than ||, the final test means "contains Time but is not
            // ListTimeStamp". So TimeCreated becomes a double, while ListTimeStamp falls through
            // to a string.
            if (o.Equals("AccountNumber") ||
                o.Equals("OpenBalance") ||
                o.Equals("BalanceRemaining") ||
                o.EndsWith("ExchangeRate") ||
                o.EndsWith("Quantity") ||
                o.EndsWith("Rate") ||
                o.StartsWith("Avg") ||
                o.StartsWith("Total") ||
                o.EndsWith("Total") ||
                o.StartsWith("Percent") ||
                o.EndsWith("Percent") ||
                o.Contains("Assets") ||
                o.Contains("Abilities") ||
                !o.Equals("ListTimeStamp") &&
                o.Contains("Time"))
            {
                m_dataType = Wrapper.DataType.DT_R8;
                return;
            }

            // Only this fallback string type gets a length (250); every other type keeps length 0.
            m_length = Connection.Consts.DefaultStringColumnLen;
        }

        #endregion

        #region Properties

        public string Name
        {
            get { return m_name; }
        }

        /// <summary>
        /// Compares the whole name, ignoring case, so a dotted path ending in TxnID is not treated
        /// as a key.
        /// </summary>
        public bool IsKey
        {
            get
            {
                return m_name.Equals(Connection.Consts.ListIdProp, StringComparison.OrdinalIgnoreCase) ||
                       m_name.Equals(Connection.Consts.TxnIdProp, StringComparison.OrdinalIgnoreCase) ||
                       m_name.Equals(Connection.Consts.TxnLineIdProp, StringComparison.OrdinalIgnoreCase);
            }
        }

        public int FieldType
        {
            get { return (int) m_dataType; }
        }

        public int Length
        {
            get { return m_length; }
        }

        public int Precision
        {
            get { return m_precision; }
        }

        public int Scale
        {
            get { return m_scale; }
        }

        #endregion
    }
}
