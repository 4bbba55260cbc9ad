/*
 * Holds one column's metadata in mutable fields behind internal properties: an id, a parent name
 * and its own name, a start offset and length, a value with its runtime type, a chunk type and a
 * guess string. The empty constructor leaves every field at its default, so callers fill it
 * through the setters.
 */
using System;
using App.Formats;

namespace App.Caching.Metadata
{
    internal class ColumnDescriptor
    {
        private int id;
        private string parentName;
        private string name;
        private int start;
        private int length;
        private object value;
        private Type typeOfVariable;
        private ChunkType metaDataType;
        private string guess;

        internal ColumnDescriptor()
        {
        }

        internal int Id { get => id; set => id = value; }
        internal string ParentName { get => parentName; set => parentName = value; }
        internal string Name { get => name; set => name = value; }
        internal int Start { get => start; set => start = value; }
        internal int Length { get => length; set => length = value; }
        internal object Value { get => this.value; set => this.value = value; }
        internal Type TypeOfVariable { get => typeOfVariable; set => typeOfVariable = value; }
        internal ChunkType MetaDataType { get => metaDataType; set => metaDataType = value; }
        internal string Guess { get => guess; set => guess = value; }
    }
}
