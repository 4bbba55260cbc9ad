// Stand-in for Parquet.Net's row model (Parquet.Rows): rows, tables, and the column-to-row converter for flat columns.
using System;
using System.Collections.Generic;
using Parquet.Data;
using Parquet.Schema;

namespace Parquet.Rows
{
    public sealed class Row
    {
        public Row(object[] values) : this(null, values)
        {
        }

        internal Row(Field[] schema, object[] values)
        {
            Schema = schema;
            Values = values;
        }

        /// <summary>The field of each value (set on rows built by DataColumnsToRowsConverter).</summary>
        public Field[] Schema { get; }

        public object[] Values { get; }
    }

    public sealed class Table
    {
        private readonly List<Row> rows = new List<Row>();

        public Table(ParquetSchema schema)
        {
            Schema = schema;
        }

        public ParquetSchema Schema { get; }

        internal IReadOnlyList<Row> Rows => rows;

        public void Add(Row row)
        {
            rows.Add(row);
        }
    }

    /// <summary>Turns column slices into rows. Each column holds one value per row: only flat fields are read by this stand-in.</summary>
    public sealed class DataColumnsToRowsConverter
    {
        private readonly DataColumn[] columns;
        private readonly long rowCount;

        public DataColumnsToRowsConverter(ParquetSchema schema, DataColumn[] columns, long rowCount)
        {
            this.columns = columns;
            this.rowCount = rowCount;
        }

        public IReadOnlyList<Row> Convert()
        {
            var fields = new Field[columns.Length];
            for (int j = 0; j < columns.Length; j++)
            {
                fields[j] = columns[j].Field;
                if (columns[j].Data.Length != rowCount)
                    throw new InvalidOperationException(string.Format("column '{0}' holds {1} values for {2} rows", fields[j].Path, columns[j].Data.Length, rowCount));
            }
            var rows = new List<Row>((int)rowCount);
            for (int i = 0; i < rowCount; i++)
            {
                var values = new object[columns.Length];
                for (int j = 0; j < columns.Length; j++)
                    values[j] = columns[j].Data.GetValue(i);
                rows.Add(new Row(fields, values));
            }
            return rows;
        }
    }
}
