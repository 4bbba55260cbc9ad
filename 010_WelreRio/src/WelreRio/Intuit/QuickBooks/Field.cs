/*
 * Derives an SSIS column type for a dotted field name from the name alone. The segment after the
 * last dot is matched against prefix, suffix and exact-name rules, and the result is exposed with
 * a flag for identifier columns. Precision and scale stay zero, and only the string fallback gets
 * a nonzero length.
 */
using System;

namespace WelreRio.Intuit.QuickBooks
{
    internal class Field : IField
    {
        private string                                     m_name;
        private Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType m_type;
        private int                                        m_length;
        private int                                        m_precision;
        private int                                        m_scale;

        /// <summary>
        /// Starts as a zero-length wide string, then the rule chain below may narrow the type. Only
        /// the final else sets the 250-character length.
        /// </summary>
        public Field(string name)
        {
            m_name                                              = name;
            m_type                            = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR;
            m_length                                            = 0;
            m_precision                                         = 0;
            m_scale                                             = 0;

            // Only the text after the last dot is tested. With no dot, LastIndexOf gives -1, so
            // the whole name is used. For "Invoice.TxnDate" the tested part is "TxnDate", which
            // becomes a date.
            string fieldName    = m_name.Substring(m_name.LastIndexOf(".") + 1);

            // The first matching rule wins. A name starting with "Time" and ending with "Date"
            // becomes a timestamp, not a date. Among the double rules, "CostBasis" is the one name
            // containing "Cost" kept out, so "UnitCost" is numeric while "CostBasis" falls through
            // to a 250-character string.
            if (fieldName.StartsWith("Is"))
                m_type              = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_BOOL;

            else if (fieldName.StartsWith("Time"))
                m_type                = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMP;
            
            else if (fieldName.EndsWith("Date"))
                m_type                = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBDATE;

            else if (fieldName.EndsWith("GUID"))
                m_type                = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_GUID;
            
            else if (fieldName.Equals("Subtotal") ||
                fieldName.Equals("UnusedPayment") ||
                fieldName.Equals("UnusedCredits") ||
                fieldName.EndsWith("Percentage") ||
                fieldName.EndsWith("Rate") ||
                fieldName.EndsWith("Price") ||
                fieldName.StartsWith("CreditRemaining") ||
                fieldName.StartsWith("Quantity") ||
                fieldName.EndsWith("Quantity") ||
                fieldName.StartsWith("Amount") ||
                fieldName.EndsWith("Amount") ||
                fieldName.Contains("Total") ||
                fieldName.Contains("Balance") ||
                ! fieldName.Equals("CostBasis") && fieldName.Contains("Cost"))

                m_type              = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_R8;
            
            else
                m_length            = 250;
        }

        public string Name
        {
            get { return m_name; }
        }

        /// <summary>
        /// Compares the whole name, dotted prefix included, without regard to case, against "Id",
        /// "ListID" and "TxnID". So "Invoice.TxnID" is not a key, while a bare "txnid" is.
        /// </summary>
        public bool   IsKey
        {
            get { return m_name.Equals(WelreRio.Intuit.QuickBooks.OnlineConnection.Consts.IdProp, StringComparison.OrdinalIgnoreCase) ||
                m_name.Equals("ListID", StringComparison.OrdinalIgnoreCase) || 
                m_name.Equals("TxnID", StringComparison.OrdinalIgnoreCase);}
        }

        public int FieldType
        {
            // Returns the DataType enum cast to its raw int value.
            get { return (int)m_type; }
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
    }
}
