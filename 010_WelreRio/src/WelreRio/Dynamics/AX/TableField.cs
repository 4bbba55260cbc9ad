/*
 * Holds one AX field's id, name, base type, string length, rights and array size as plain values.
 * The constructor copies all six from a DictField object through Call, so the caller can dispose
 * that object right after construction, as _GetTableFields does. FieldType and Length feed
 * Connection.GetDtsTypeFromField, where Length matters only for types that stay DT_WSTR.
 */
namespace WelreRio.Dynamics.AX
{
    internal class TableField : ITableField
    {
        private int m_id;
        private string m_name;
        private int m_type;
        private int m_length;
        private int m_rights;
        private int m_arraySize;

        public TableField(AxaptaObject axField)
        {
            m_id = (int)axField.Call("id");
            m_name = (string)axField.Call("name");
            m_type = (int)axField.Call("baseType");
            // stringLen is read for every field, whatever its base type.
            m_length = (int)axField.Call("stringLen");

            m_rights = (int)axField.Call("rights");
            m_arraySize = (int)axField.Call("arraySize");
        }

        public int Id
        {
            get
            {
                return m_id;
            }
        }

        public string Name
        {
            get
            {
                return m_name;
            }
        }

        public int FieldType
        {
            get
            {
                return m_type;
            }
        }

        public int Length
        {
            get
            {
                return m_length;
            }
        }

        public int Rights
        {
            get
            {
                return m_rights;
            }
        }

        public int ArraySize
        {
            get
            {
                return m_arraySize;
            }
        }
    }
}
