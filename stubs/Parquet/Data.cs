// Stand-in for Parquet.Net's column data (Parquet.Data.DataColumn, BigDecimal): one field's values with their levels.
using System;
using Parquet.Schema;

namespace Parquet.Data
{
    public sealed class DataColumn
    {
        public DataColumn(DataField field, Array data) : this(field, data, null)
        {
        }

        public DataColumn(DataField field, Array data, int[] repetitionLevels)
        {
            Field = field ?? throw new ArgumentNullException(nameof(field));
            Data = data ?? throw new ArgumentNullException(nameof(data));
            RepetitionLevels = repetitionLevels;
            // A value is defined at the field's deepest level, a null one level above it.
            DefinitionLevels = new int[data.Length];
            for (int i = 0; i < data.Length; i++)
                DefinitionLevels[i] = data.GetValue(i) == null ? field.MaxDefinitionLevel - 1 : field.MaxDefinitionLevel;
        }

        public DataField Field { get; }

        public Array Data { get; }

        public int[] RepetitionLevels { get; }

        public int[] DefinitionLevels { get; }
    }

    /// <summary>Decimal wider than System.Decimal. This stand-in reads every decimal column as System.Decimal, so no field carries it.</summary>
    public struct BigDecimal
    {
    }
}
