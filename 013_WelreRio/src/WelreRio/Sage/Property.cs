/*
 * Describes one column with a name, key and read-only flags, a type, length, precision, scale and
 * the raw source object. The type is kept as a DataType but read and written as an int. The Length
 * setter adjusts its value from whatever type is stored at that moment, so PropertyType must be
 * set before Length.
 */
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.Sage
{
    #region Helper Classes

    sealed class Property : IProperty
    {
        string _name;

        public string Name
        {
            set { _name = value; }
            get { return _name; }
        }

        bool _isKey;

        public bool IsKey
        {
            set { _isKey = value; }
            get { return _isKey; }
        }

        bool _isReadOnly;

        public bool IsReadOnly
        {
            set { _isReadOnly = value; }
            get { return _isReadOnly; }
        }

        DataType _propertyType;

        /// <summary>
        /// Setting PropertyType later does not revisit an earlier Length, so a DT_WSTR of 5000 set
        /// in the wrong order is never turned into DT_NTEXT.
        /// </summary>
        public int PropertyType
        {
            set { _propertyType = (DataType)value; }
            get { return (int)_propertyType; }
        }

        int _length;

        public int Length
        {
            set
            {
                _length = value;

                // special case strings
                if (_propertyType == DataType.DT_WSTR && _length == 0)
                {
                    // A DT_WSTR given length 0 stores 500, which then passes the 4000 check below
                    // unchanged.
                    _length = 500;
                }

                // change wide string to clob function
                if (_propertyType == DataType.DT_WSTR && _length > 4000)
                {
                    // A wide string over 4000 characters becomes an unbounded text column with
                    // length 0. For example, a DT_WSTR of length 5000 ends
                    // up as DT_NTEXT with length 0.
                    _propertyType = DataType.DT_NTEXT;
                    _length = 0;
                }
                else if (_propertyType == DataType.DT_IMAGE)
                {
                    // A DT_IMAGE keeps length 0 whatever value is passed.
                    _length = 0;
                }
            }
            get { return _length; }
        }

        int _precision;

        public int Precision
        {
            set { _precision = value; }
            get { return _precision; }
        }

        int _scale;

        public int Scale
        {
            set { _scale = value; }
            get { return _scale; }
        }

        object _rawProperty;

        public object RawProperty
        {
            set { _rawProperty = value; }
            get { return _rawProperty; }
        }
    }

    #endregion
}
