/*
 * Handles one per-variable section. Reading creates a new SasVariable from the section's Start and
 * fills its format and informat lengths. It also records table, offset and length fields for the
 * informat, format and label names, then appends the variable to Parent.Variables, so the list
 * follows the order these sections are read. Writing needs currentVariable set, with a non-null
 * MiniChunk. It writes the table fields as 0, each non-zero offset less 4, and the name lengths
 * taken from the strings.
 */
using System;
using System.IO;

namespace WelreRio.Sas.Internal.Sections
{
    class VariableChunk : Section
    {
        /// <summary>
        /// Must be set before WriteSection; if it is null, the first field access there throws
        /// NullReferenceException.
        /// </summary>
        internal SasVariable currentVariable;

        internal VariableChunk()
        {
            this.Description = "Contains the variable data.";
            this.ChunkType = Sas.ChunkType.Variable;
            // Every instance gets Id 99, and no Name is set here.
            this.Id = 99;
        }

        internal override void ReadSection()
        {
            GetRawData();
            // Start is cast to int when the variable is created.
            SasVariable v = new SasVariable((int)Start);
            v.FormatLengthInteger = Parent.GetValue("Format Length Integer", 12, 2, MetaDataType.MiniChunk, 0);
            v.FormatLengthDecimal = Parent.GetValue("Format Length Decimal", 14, 2, MetaDataType.MiniChunk, 0);
            v.InformatLengthInteger = Parent.GetValue("Informat Length Integer", 16, 2, MetaDataType.MiniChunk, 0);
            v.InformatLengthDecimal = Parent.GetValue("Informat Length Decimal", 18, 2, MetaDataType.MiniChunk, 0);
            v.MiniChunk = new VariableChunkValue();
            // The informat, format and label names each use three 2-byte fields: table, offset,
            // length, at 28, 34 and 40.
            v.MiniChunk.InformatTable = Parent.GetValue("Informat Table", 28, 2, MetaDataType.MiniChunk, 0);
            v.MiniChunk.InformatNameOffset = Parent.GetValue("Informat Offset", 30, 2, MetaDataType.MiniChunk, 0);
            v.MiniChunk.InformatNameLength = Parent.GetValue("Informat Name Length", 32, 2, MetaDataType.MiniChunk, 0);
            v.MiniChunk.FormatTable = Parent.GetValue("Format Table", 34, 2, MetaDataType.MiniChunk, 0);
            v.MiniChunk.FormatNameOffset = Parent.GetValue("Format Offset", 36, 2, MetaDataType.MiniChunk, 0);
            v.MiniChunk.FormatNameLength = Parent.GetValue("Format Name Length", 38, 2, MetaDataType.MiniChunk, 0);
            v.MiniChunk.LabelTable = Parent.GetValue("Label Table", 40, 2, MetaDataType.MiniChunk, 0);
            v.MiniChunk.LabelOffset = Parent.GetValue("Label Offset", 42, 2, MetaDataType.MiniChunk, 0);
            v.MiniChunk.LabelLength = Parent.GetValue("Label Length", 44, 2, MetaDataType.MiniChunk, 0);
            // The append order is the index Chunk5 uses to match its entries to variables.
            Parent.Variables.Add(v);
        }

        internal override void WriteSection(long start)
        {
            Start = start;

            this.Marker = "FEFBFFFF";
            using (MemoryStream m = new MemoryStream(this.Length))
            {
                using (BinaryWriter w = new BinaryWriter(m))
                {
                    SasVariable v = this.currentVariable;
                    Binary.WriteHex(w, 0, this.Marker);
                    // The four length fields are cast to short and written as 2-byte values.
                    Binary.WriteHex(w, 12, (short)v.FormatLengthInteger);
                    Binary.WriteHex(w, 14, (short)v.FormatLengthDecimal);
                    Binary.WriteHex(w, 16, (short)v.InformatLengthInteger);
                    Binary.WriteHex(w, 18, (short)v.InformatLengthDecimal);
                    // Table fields are always written as 0, whatever was read.
                    Binary.WriteHex(w, 28, (short)0);
                    // A stored offset of 0 stays 0; any other is written 4 lower, so 40 becomes
                    // 36. The format and label offsets below work the same way.
                    Binary.WriteHex(w, 30, v.MiniChunk.InformatNameOffset == 0 ? 0 : v.MiniChunk.InformatNameOffset - 4);
                    // A name length is written only when the string is non-empty; otherwise that
                    // field is not written.
                    if(!string.IsNullOrEmpty(v.InformatName))
                        Binary.WriteHex(w, 32, (short)v.InformatName.Length);
                    Binary.WriteHex(w, 34, (short)0);
                    Binary.WriteHex(w, 36, v.MiniChunk.FormatNameOffset == 0 ? 0 : v.MiniChunk.FormatNameOffset - 4);
                    if(!string.IsNullOrEmpty(v.FormatName))
                        Binary.WriteHex(w, 38, (short)v.FormatName.Length);
                    Binary.WriteHex(w, 40, (short)0);
                    Binary.WriteHex(w, 42, v.MiniChunk.LabelOffset == 0 ? 0 : v.MiniChunk.LabelOffset - 4);
                    if(!string.IsNullOrEmpty(v.Label))
                        Binary.WriteHex(w, 44, (short)v.Label.Length);
                }
                RawData = m.ToArray();
            }
        }
    }
}
