using System;
using System.Globalization;
using System.IO;
using System.Xml;
using Microsoft.SqlServer.Dts.Pipeline;
#if !Script
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
#endif

namespace WelreRio.SqlServer.SSIS
{
    sealed class PipelineBufferWS
    {
        PipelineBuffer wrapped;
        DataType[] bufColTypes;
        CultureInfo culture;

        public PipelineBufferWS(PipelineBuffer buffer, CultureInfo culture)
        {
            this.wrapped = buffer;
            this.culture = culture;

            // precache column types of this buffer

            int cnt = wrapped.ColumnCount;
            bufColTypes = new DataType[cnt];
            for (int i = 0; i < cnt; i++)
                bufColTypes[i] = wrapped.GetColumnInfo(i).DataType;
        }

        public void AddRow()
        {
            wrapped.AddRow();
        }

        public void SetEndOfRowset()
        {
            wrapped.SetEndOfRowset();
        }

        public void SetNull(int col)
        {
            wrapped.SetNull(col);
        }

        public DataType GetColumnType(int col)
        {
            return bufColTypes[col];
        }

        public bool IsNull(int col)
        {
            return wrapped.IsDbNull(col);
        }

        public string GetString(int col)
        {
            if (IsNull(col)) return null;
            return Convert.ToString(this[col], culture);
        }

        public object this[int col]
        {
            get
            {
                if (IsNull(col)) return null;
                object val = wrapped[col];
                DataType dataType = bufColTypes[col];
                switch (dataType)
                {
                    // replace invalid XML chars in string values
                    case DataType.DT_STR:
                    case DataType.DT_WSTR:
                    case DataType.DT_TEXT:
                    case DataType.DT_NTEXT:
                        val = Utils.ReplaceInvalidXmlCharsWithSpace(wrapped.GetString(col));
                        break;
                    // convert blob data to Base64 string
                    case DataType.DT_IMAGE:
                    case DataType.DT_BYTES:
                        BlobColumn blobCol = (BlobColumn)val;
                        val = Convert.ToBase64String(blobCol.GetBlobData(0, (int)blobCol.Length));
                        break;
                    // format dates
                    case DataType.DT_DATE:
                    case DataType.DT_DBDATE:
                        val = ((DateTime)val).ToString("yyyy-MM-dd HH:mm:ss");
                        break;
                    case DataType.DT_DBTIMESTAMP:
                        val = XmlConvert.ToString((DateTime)val, XmlDateTimeSerializationMode.RoundtripKind);
                        break;
                    case DataType.DT_BOOL:
                        val = castAsDbBool(Convert.ToString(val));
                        break;
                }
                return val;
            }
            set
            {
                if (value == null)
                {
                    wrapped.SetNull(col);
                    return;
                }
                DataType dataType = bufColTypes[col];
                switch (dataType)
                {
                    case DataType.DT_BOOL:
                        wrapped[col] = castAsDbBool(Convert.ToString(value));
                        break;
                    case DataType.DT_R8:
                        wrapped[col] = Convert.ToDouble(value, culture);
                        break;
                    case DataType.DT_I4:
                        wrapped[col] = Convert.ToInt32(value, culture);
                        break;
                    case DataType.DT_DBDATE:
                    case DataType.DT_DBTIMESTAMP:
                        wrapped[col] = Convert.ToDateTime(value, culture);
                        break;
                    case DataType.DT_GUID:
                        wrapped[col] = new Guid(Convert.ToString(value));
                        break;
                    // parse decimal types
                    case DataType.DT_DECIMAL:
                    case DataType.DT_CY:
                    case DataType.DT_NUMERIC:
                        wrapped[col] = decimal.Parse(Convert.ToString(value, culture), NumberStyles.Any, culture);
                        break;
                    // Base64 string to BLOB
                    case DataType.DT_IMAGE:
                    case DataType.DT_BYTES:
                        if (value is byte[])
                        {
                            wrapped[col] = value;
                        }
                        else if (value is Stream)
                        {
                            using (Stream stream = (Stream)value)
                            {
                                BlobColumn blobCol = (BlobColumn)wrapped[col];
                                byte[] buffer = new byte[4096];
                                int cb = 0;
                                while ((cb = stream.Read(buffer, 0, buffer.Length)) > 0)
                                {
                                    blobCol.AddBlobData(buffer, cb);
                                }
                            }
                        }
                        else
                        {
                            wrapped[col] = Convert.FromBase64String(Convert.ToString(value));
                        }
                        break;
                    case DataType.DT_DBTIME:
                    case DataType.DT_DBTIME2:
                        TimeSpan? ts = value as TimeSpan?;
                        if (ts == null) ts = Convert.ToDateTime(value, culture).TimeOfDay;
                        wrapped[col] = (TimeSpan)ts;
                        break;
                    default:
                        wrapped[col] = value;
                        break;
                }
            }
        }

        public PipelineBuffer Wrapped
        {
            get { return wrapped; }
        }

        bool castAsDbBool(string val)
        {
            val = val.ToLower();
            return val.Equals("true") || val.Equals("y") || val.Equals("1");
        }
    }
}
