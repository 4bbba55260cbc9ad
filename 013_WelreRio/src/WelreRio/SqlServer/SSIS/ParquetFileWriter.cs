/*
 * Converts rows from the component's own row model (DataFileRowGroup, DataFileRow, DataFileField)
 * into Parquet.Net Row objects and writes them through a ParquetFileManager. The manager is built
 * in the constructor from the same schema that WriteData uses for each Table, so rows and file
 * always share one layout. Each WriteData call turns one row group into one Table and hands it to
 * WriteTable. ParseDataField recurses through list and struct fields, and also converts
 * UTC-adjusted timestamps. InitializeWriter, Flush and Dispose pass straight through to the
 * manager.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Parquet.Rows;
using Parquet.Schema;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class ParquetFileWriter :
        IDataFileWriter
    {
        private readonly ParquetSchema m_schema;
        /// <summary>
        /// Owns the file handle and writer state, and is disposed together with this writer.
        /// </summary>
        private readonly ParquetFileManager m_parquetFileManager;
        public ParquetFileWriter(string filePath, ParquetSchema schema, ComponentHelper componentHelper)
        {
            m_schema = schema;
            m_parquetFileManager = new ParquetFileManager(filePath, m_schema, componentHelper);
        }

        public void InitializeWriter()
        {
            m_parquetFileManager.InitializeWriter();
        }

        public void InitializeWriter(string filePath)
        {
            m_parquetFileManager.InitializeWriter(filePath);
        }

        public void Flush()
        {
            m_parquetFileManager.Flush();
        }

        public void WriteData(DataFileRowGroup dataRowGroup)
        {
            // A new Table is built for each row group, so no rows carry over between WriteData
            // calls.
            Table table = new Table(m_schema);
            // DataRows is copied into a List because ToRows needs Count and index access.
            foreach (Row dataRow in ToRows(new List<DataFileRow>(dataRowGroup.DataRows), m_schema.Fields))
            {
                table.Add(dataRow);
            }
            m_parquetFileManager.WriteTable(table);
        }

        private static Row[] ToRows(List<DataFileRow> dataRows, IReadOnlyList<Field> fields)
        {
            Row[] rows = new Row[dataRows.Count];
            for (int i = 0; i < dataRows.Count; i++)
            {
                object[] rowData = ToRowObjects(dataRows[i].DataFields, fields);
                rows[i] = new Row(rowData);
            }
            return rows;
        }

        private static object[] ToRowObjects(List<DataFileField> dataFields, IReadOnlyList<Field> fields)
        {
            // The array is sized from the schema and filled by position, so data field i must
            // match schema field i. If a row supplies fewer fields, the remaining slots stay null.
            object[] data = new object[fields.Count];
            for (int i = 0; i < dataFields.Count; i++)
            {
                DataFileField dataGroupField = dataFields[i];
                Field field = fields[i];
                data[i] = ParseDataField(dataGroupField, field);
            }
            return data;
        }

        private static object ParseDataField(DataFileField dataField, Field field)
        {
            object value = dataField.Value;
            if (field is ListField listField)
            {
                // Any non-list value, including null, becomes an empty array of the kind the item
                // field expects, so a list column is never written as null.
                if (!(value is List<DataFileRow> listRows))
                {
                    // An item that is neither a StructField nor a DataField leaves the value as it
                    // is.
                    switch (listField.Item)
                    {
                        case StructField _:
                            value = Array.Empty<Row>();
                            break;
                        
                        case DataField _:
                            value = Array.Empty<object>();
                            break;
                    }
                }
                else
                {
                    switch (listField.Item)
                    {
                        case StructField structField:
                        {
                            Row[] rows = new Row[listRows.Count];
                            for (int i = 0; i < listRows.Count; i++)
                            {
                                List<DataFileField> fieldList = listRows[i].DataFields;
                                // A struct element may arrive as a single field that wraps the
                                // real field list. In that case it is unwrapped so the positions
                                // line up with structField.Fields.
                                if (fieldList.Count == 1)
                                {
                                    if (fieldList[0].Value is List<DataFileField> fields)
                                    {
                                        fieldList = fields;
                                    }
                                }
                                object[] elementValue = ToRowObjects(fieldList, structField.Fields);
                                rows[i] = new Row(elementValue);
                            }
                            value = rows;
                            break;
                        }
                        
                        case DataField field1:
                        {
                            // The element type comes from GetGenericType, so an int item builds an
                            // int?[] array that can hold null elements.
                            Array arr = Array.CreateInstance(GetGenericType(field1.ClrType), listRows.Count);
                            for (int i = 0; i < listRows.Count; i++)
                            {
                                DataFileRow listRow = listRows[i];
                                // Only the first field of each list row is read, because every
                                // list row holds a single element value. The recursion also
                                // applies the struct and timestamp handling to each element.
                                arr.SetValue(ParseDataField(listRow.DataFields[0], field1), i);
                            }
                            value = arr;
                            break;
                        }
                    }
                }
            }
            else if (field is StructField structField && value != null)
            {
                // A struct value must be a List<DataFileField>. It is mapped by position to the
                // struct's child fields and becomes a nested Row.
                value = new Row(ToRowObjects((List<DataFileField>)value, structField.Fields));
            }

            // For UTC-adjusted timestamps the value must be a DateTimeOffset. A value of 10:00 at
            // +02:00 becomes a DateTime of 08:00 with Kind Utc.
            if (value != null && field is DateTimeDataField { DateTimeFormat: DateTimeFormat.Timestamp, IsAdjustedToUTC: true } dateTimeDataField )
            {
                value = ((DateTimeOffset)value).UtcDateTime;
            }

            return value;
        }

        /// <summary>
        /// Makes a value type nullable and leaves other types as they are. For example, int becomes
        /// int?, int? stays int?, and string stays string.
        /// </summary>
        private static Type GetGenericType(Type clrType)
        {
            if (Nullable.GetUnderlyingType(clrType) != null)
            {
                return clrType;
            }
            if (IntrospectionExtensions.GetTypeInfo(clrType).IsClass)
            {
                return clrType;
            }
            return typeof(Nullable<>).MakeGenericType(clrType);
        }

        public void Dispose()
        {
            m_parquetFileManager.Dispose();
        }
    }
}
