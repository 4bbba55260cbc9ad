/*
 * Converts groups of generic data-file rows into Parquet rows and passes them to a
 * ParquetFileManager, which owns the file and is built in the constructor with the same schema.
 * InitializeWriter, Flush and Dispose forward straight to that manager, so it has to be
 * initialized before WriteData is called. WriteData builds one Table per call and converts each
 * row field by field against the schema's top-level fields. Nested lists and structs are converted
 * recursively through _GetParquetSimpleValue and _GetParquetRowForDataRow, which call each other.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Parquet.Rows;
using Parquet.Schema;

// ReSharper disable once CheckNamespace

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class ParquetFileWriter :
        IDataFileWriter,
        IDisposable
    {
        /// <summary>
        /// Used both to build each Table and to match row fields by position, so it has to agree
        /// with the schema given to the file manager.
        /// </summary>
        private readonly ParquetSchema schema;
        private readonly ParquetFileManager fileManager;

        public ParquetFileWriter(
            string filePath,
            ParquetSchema schema,
            ComponentHelper componentHelper)
        {
            this.schema = schema;
            fileManager = new ParquetFileManager(
                filePath,
                this.schema,
                componentHelper);
        }

        public void InitializeWriter()
        {
            fileManager.InitializeWriter();
        }

        public void InitializeWriter(string filePath)
        {
            fileManager.InitializeWriter(filePath);
        }

        public void Flush()
        {
            fileManager.Flush();
        }

        public void WriteData(DataFileRowGroup dataRowGroup)
        {
            // Each call builds and writes its own Table, so no rows carry over from one WriteData
            // call to the next.
            var table = new Table(schema);

            // DataRows must really be a List<DataFileRow>; any other collection type fails this
            // cast.
            foreach (Row row in GetParquetRowsForDataRows(
                (List<DataFileRow>)dataRowGroup.DataRows,
                schema.Fields))
            {
                table.Add(row);
            }

            fileManager.WriteTable(table);
        }

        private static Row[] GetParquetRowsForDataRows(
            List<DataFileRow> dataRows,
            IReadOnlyList<Field> fields)
        {
            var rows = new Row[dataRows.Count];

            for (int i = 0; i < dataRows.Count; i++)
            {
                object[] parquetFields = _GetParquetRowForDataRow(dataRows[i].DataFields, fields);

                rows[i] = new Row(parquetFields);
            }

            return rows;
        }

        /// <summary>
        /// Fields are matched by position, so row field i is converted with schema field i. The
        /// array is sized by the schema, not the row: a row of 2 fields against 3 schema fields
        /// leaves the last slot null.
        /// </summary>
        private static object[] _GetParquetRowForDataRow(List<DataFileField> dataFields, IReadOnlyList<Field> fields)
        {
            object[] parquetFields = new object[fields.Count];

            for (int i = 0; i < dataFields.Count; i++)
            {
                DataFileField dataField = dataFields[i];
                Field field = fields[i];

                parquetFields[i] = _GetParquetSimpleValue(dataField, field);
            }

            return parquetFields;
        }

        private static object _GetParquetSimpleValue(DataFileField dataField, Field field)
        {
            // The value passes through unchanged unless the schema field is a list, a non-null
            // struct or a UTC-adjusted timestamp.
            object parquetValue = dataField.Value;

            switch (field)
            {
                case ListField listField:
                    // Any value that is not a list of rows, null included, is replaced by an empty
                    // array whose element type follows the list's item field.
                    if (parquetValue is not List<DataFileRow> dataRows)
                    {
                        // add empty list of specific type to avoid
                        // null reference exceptions not to empty array.
                        if (listField.Item is StructField)
                        {
                            parquetValue = Array.Empty<Row>();
                        }
                        else if (listField.Item is DataField)
                        {
                            parquetValue = Array.Empty<object>();
                        }
                    }
                    else
                    {
                        switch (listField.Item)
                        {
                            case StructField structItemField:
                                var structFields = new Row[dataRows.Count];

                                for (int structItemIdx = 0; structItemIdx < dataRows.Count; structItemIdx++)
                                {
                                    List<DataFileField> dataItemFields = dataRows[structItemIdx].DataFields;

                                    // A struct item given as a single field that itself holds a
                                    // List<DataFileField> is unwrapped, so a row of one field
                                    // wrapping two fields is converted as those two fields.
                                    if (dataItemFields.Count == 1)
                                    {
                                        if (dataItemFields[0].Value is List<DataFileField> sructItemFields)
                                        {
                                            dataItemFields = sructItemFields;
                                        }
                                    }

                                    object[] parquetFields = _GetParquetRowForDataRow(dataItemFields,
                                        structItemField.Fields);

                                    structFields[structItemIdx] = new Row(parquetFields);
                                }

                                parquetValue = structFields;

                                break;
                            case DataField itemField:
                                // The element type is made nullable so that null item values fit
                                // in the typed array; an int item field, for example, gives an
                                // int? array.
                                var dataFields = Array.CreateInstance(_ToNullable(itemField.ClrType), dataRows.Count);

                                for (int dataItemIdx = 0; dataItemIdx < dataRows.Count; dataItemIdx++)
                                {
                                    DataFileRow dataItemRow = dataRows[dataItemIdx];
                                    // Only the first field of each item row is read as the item
                                    // value, and it is converted recursively with the item field.
                                    DataFileField dataItemField = dataItemRow.DataFields[0];
                                    dataFields.SetValue(_GetParquetSimpleValue(dataItemField, itemField), dataItemIdx);
                                }

                                parquetValue = dataFields;
                                break;
                        }
                    }

                    break;
                // A null struct value matches no case and is returned as null.
                case StructField structField when parquetValue != null:
                    // The value must already be a List of DataFileField; any other type fails
                    // the cast.
                    parquetValue = new Row(_GetParquetRowForDataRow(
                        (List<DataFileField>)parquetValue,
                        structField.Fields));

                    break;
                case DateTimeDataField dateTimeDataField:
                    // The value must be a DateTimeOffset or null; it is replaced by its UTC
                    // DateTime, so a value at +02:00 is moved back two hours.
                    if (parquetValue != null &&
                        dateTimeDataField.DateTimeFormat == DateTimeFormat.Timestamp &&
                        dateTimeDataField.IsAdjustedToUTC)
                    {
                        // Parquet breaks if the date is converted already into other than UTC value.
                        parquetValue = ((DateTimeOffset?)parquetValue)?.UtcDateTime;
                    }

                    break;
            }

            return parquetValue;
        }

        /// <summary>
        ///  This logic not to break nullable types by Array.CreateInstance.
        /// </summary>
        private static Type _ToNullable(Type type)
        {
            // For example, int? is returned as it is, string is returned as it is because it is a
            // class, and int becomes int?.
            if (Nullable.GetUnderlyingType(type) != null)
            {
                return type;
            }

            if (IntrospectionExtensions.GetTypeInfo(type).IsClass)
            {
                return type;
            }

            return typeof(Nullable<>).MakeGenericType(type);
        }

        #region IDisposable

        /// <summary>
        /// Releases the file manager, which this writer created and owns.
        /// </summary>
        public void Dispose()
        {
            fileManager.Dispose();
        }

        #endregion
    }
}
