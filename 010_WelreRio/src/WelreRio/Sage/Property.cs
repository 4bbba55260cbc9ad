/*
 * Describes one column or field through IProperty: its name, key and read-only flags, SSIS data
 * type, length, precision, scale and an untyped source object. The type is kept as the SSIS
 * DataType enum but read and written as an int. The Length setter checks the type already stored,
 * so PropertyType has to be set before Length; otherwise the string, ntext and image adjustments
 * below act on the old type.
 */
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.Sage
{
    internal class Property : IProperty
    {
        #region Constructor

        public Property()
            : base()
        {
        }

        #endregion

        #region IProperty Members

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public bool IsKey
        {
            get { return m_isKey; }
            set { m_isKey = value; }
        }

        public bool IsReadOnly
        {
            get { return m_isReadOnly; }
            set { m_isReadOnly = value; }
        }

        public int PropertyType
        {
            get { return (int)m_type; }
            // Any int is cast to the enum as given; the value is not checked against the defined
            // DataType members here.
            set { m_type = (DataType)value; }
        }

        public int Length
        {
            get { return m_length; }
            set 
            {
                // The value is stored first and then adjusted by type: DT_WSTR with 0 becomes 500,
                // DT_WSTR with 5000 becomes DT_NTEXT with length 0, DT_WSTR with exactly 4000
                // stays as it is, and DT_IMAGE always ends at 0.
                m_length = value;

                //
                // Must be at least 255 characters to make ssis
                // treat it as a varying string column.
                //
                if (m_type == DataType.DT_WSTR && m_length == 0)
                    m_length = 500;

                //
                // Special case, if we exceed 4000 characters, we need
                // to make it into a ntext.
                //
                else if (m_type == DataType.DT_WSTR && m_length > 4000)
                {
                    m_type = DataType.DT_NTEXT;
                    m_length = 0;
                }

                //
                // Next, special case. If it's image, it must always
                // have length 0.
                //
                else if (m_type == DataType.DT_IMAGE)
                    m_length = 0;
            }
        }

        public int Precision
        {
            get { return m_precision; }
            set { m_precision = value; }
        }

        public int Scale
        {
            get { return m_scale; }
            set { m_scale = value; }
        }

        /// <summary>
        /// Keeps whatever object the caller supplies, untouched, so code that needs the source
        /// description can get it back.
        /// </summary>
        public object RawProperty
        {
            get { return m_prop; }
            set { m_prop = value; }
        }

        #endregion

        #region Fields

        string      m_name;
        bool        m_isKey;
        bool        m_isReadOnly;
        DataType    m_type;
        int         m_length;
        int         m_precision;
        int         m_scale;
        object      m_prop;

        #endregion
    }
}
