// Stand-in for Parquet.Net's schema model (Parquet.Schema): fields, their kinds and levels, and the schema that holds them.
using System;
using System.Collections.Generic;
using System.Linq;
using Parquet.Meta;

namespace Parquet.Schema
{
    public enum SchemaType
    {
        Data,
        Map,
        Struct,
        List
    }

    public enum DateTimeFormat
    {
        /// <summary>96-bit Impala timestamp.</summary>
        Impala,
        /// <summary>Legacy millisecond timestamp.</summary>
        DateAndTime,
        /// <summary>Legacy microsecond timestamp.</summary>
        DateAndTimeMicros,
        Date,
        /// <summary>Timestamp logical type, with a unit and the UTC flag.</summary>
        Timestamp
    }

    public enum DateTimeTimeUnit
    {
        Millis,
        Micros,
        Nanos
    }

    public enum TimeSpanFormat
    {
        MilliSeconds,
        MicroSeconds
    }

    public abstract class Field
    {
        protected Field(string name, SchemaType schemaType)
        {
            Name = name;
            SchemaType = schemaType;
            Path = name;
        }

        public string Name { get; }

        public SchemaType SchemaType { get; }

        /// <summary>Names from the root, dot-separated (list and map containers included).</summary>
        public string Path { get; internal set; }

        public SchemaElement SchemaElement { get; internal set; } = new SchemaElement();

        public int? FieldId
        {
            get => SchemaElement.FieldId;
            set => SchemaElement.FieldId = value;
        }

        public int MaxRepetitionLevel { get; internal set; }

        public int MaxDefinitionLevel { get; internal set; }

        /// <summary>False only for a required node (a required data field, or a group read from a file as required).</summary>
        internal bool IsOptional { get; set; } = true;

        /// <summary>Sets paths and levels below this field; parentDefinition/parentRepetition are the levels of its parent.</summary>
        internal virtual void PropagateLevels(string parentPath, int parentDefinition, int parentRepetition)
        {
            Path = parentPath == null ? Name : parentPath + "." + Name;
            MaxDefinitionLevel = parentDefinition + (IsOptional ? 1 : 0);
            MaxRepetitionLevel = parentRepetition;
        }

        public override string ToString() => Path;
    }

    public class DataField : Field
    {
        public DataField(string name, Type clrType, bool isNullable = true) : base(name, SchemaType.Data)
        {
            ClrType = clrType;
            IsOptional = isNullable;
        }

        public Type ClrType { get; }

        /// <summary>Index of the leaf column in the file (set by the reader).</summary>
        internal int ColumnIndex { get; set; } = -1;
    }

    public sealed class DataField<T> : DataField
    {
        public DataField(string name, bool isNullable = true) : base(name, typeof(T), isNullable)
        {
        }
    }

    public sealed class DateTimeDataField : DataField
    {
        public DateTimeDataField(string name, DateTimeFormat format, bool isAdjustedToUTC = true, DateTimeTimeUnit? unit = null, bool isNullable = true)
            : base(name, typeof(DateTime), isNullable)
        {
            DateTimeFormat = format;
            IsAdjustedToUTC = isAdjustedToUTC;
            Unit = unit;
        }

        public DateTimeFormat DateTimeFormat { get; }

        public bool IsAdjustedToUTC { get; }

        public DateTimeTimeUnit? Unit { get; }
    }

    public sealed class TimeSpanDataField : DataField
    {
        public TimeSpanDataField(string name, TimeSpanFormat format, bool isNullable = true) : base(name, typeof(TimeSpan), isNullable)
        {
            TimeSpanFormat = format;
        }

        public TimeSpanFormat TimeSpanFormat { get; }
    }

    public sealed class DecimalDataField : DataField
    {
        public DecimalDataField(string name, int precision, int scale, bool forceByteArrayEncoding = false, bool isNullable = true)
            : base(name, typeof(decimal), isNullable)
        {
            Precision = precision;
            Scale = scale;
        }

        public int Precision { get; }

        public int Scale { get; }
    }

    public sealed class StructField : Field
    {
        public StructField(string name, params Field[] elements) : base(name, SchemaType.Struct)
        {
            Fields = elements;
        }

        public IReadOnlyList<Field> Fields { get; }

        internal override void PropagateLevels(string parentPath, int parentDefinition, int parentRepetition)
        {
            base.PropagateLevels(parentPath, parentDefinition, parentRepetition);
            foreach (Field field in Fields)
                field.PropagateLevels(Path, MaxDefinitionLevel, MaxRepetitionLevel);
        }
    }

    /// <summary>A list: the list group, its repeated container group, and the item.</summary>
    public sealed class ListField : Field
    {
        public ListField(string name, Field item, string containerName = "list") : base(name, SchemaType.List)
        {
            Item = item;
            ContainerName = containerName;
        }

        public Field Item { get; }

        internal string ContainerName { get; }

        internal override void PropagateLevels(string parentPath, int parentDefinition, int parentRepetition)
        {
            base.PropagateLevels(parentPath, parentDefinition, parentRepetition);
            // The repeated container adds one definition and one repetition level.
            Item.PropagateLevels(Path + "." + ContainerName, MaxDefinitionLevel + 1, MaxRepetitionLevel + 1);
        }
    }

    /// <summary>A map: the map group, its repeated key_value group, and the key and value.</summary>
    public sealed class MapField : Field
    {
        public MapField(string name, Field key, Field value, string containerName = "key_value") : base(name, SchemaType.Map)
        {
            Key = key;
            Value = value;
            ContainerName = containerName;
        }

        public Field Key { get; }

        public Field Value { get; }

        internal string ContainerName { get; }

        internal override void PropagateLevels(string parentPath, int parentDefinition, int parentRepetition)
        {
            base.PropagateLevels(parentPath, parentDefinition, parentRepetition);
            Key.PropagateLevels(Path + "." + ContainerName, MaxDefinitionLevel + 1, MaxRepetitionLevel + 1);
            Value.PropagateLevels(Path + "." + ContainerName, MaxDefinitionLevel + 1, MaxRepetitionLevel + 1);
        }
    }

    public sealed class ParquetSchema
    {
        public ParquetSchema(params Field[] fields) : this((IEnumerable<Field>)fields)
        {
        }

        public ParquetSchema(IEnumerable<Field> fields)
        {
            Fields = fields.ToArray();
            foreach (Field field in Fields)
                field.PropagateLevels(null, 0, 0);
        }

        public IReadOnlyList<Field> Fields { get; }

        /// <summary>The leaf fields in file column order.</summary>
        public DataField[] GetDataFields()
        {
            var result = new List<DataField>();
            foreach (Field field in Fields)
                CollectDataFields(field, result);
            return result.ToArray();
        }

        private static void CollectDataFields(Field field, List<DataField> result)
        {
            switch (field)
            {
                case DataField dataField:
                    result.Add(dataField);
                    break;
                case StructField structField:
                    foreach (Field child in structField.Fields)
                        CollectDataFields(child, result);
                    break;
                case ListField listField:
                    CollectDataFields(listField.Item, result);
                    break;
                case MapField mapField:
                    CollectDataFields(mapField.Key, result);
                    CollectDataFields(mapField.Value, result);
                    break;
            }
        }
    }
}
