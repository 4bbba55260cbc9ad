/*
 * Maps one variable descriptor chunk (Id 99) to a SasVariable. ReadSection builds a new
 * SasVariable from the chunk start, fills its format and informat lengths and a MiniChunkLayout of
 * table, offset and length values through Parent.AddMetaData, and appends it to Parent.Variables.
 * WriteSection goes the other way and takes its values from Record, which therefore must be set
 * before writing, since ReadSection does not set it.
 */
namespace Sas.Binary.Pages.Chunks
{
	using System;
	using System.IO;

	using WelreRio.Sas;
	using App.Formats;

	internal class VariableChunk : SasChunk
	{
		/// <summary>
		/// Source of every value WriteSection emits; if it is null, WriteSection throws on its
		/// first member access.
		/// </summary>
		internal SasVariable Record;

		internal VariableChunk()
		{
			Description = "";
			ChunkType = FormatCategory.Variable;
			Id = 99;
		}

		internal override void ReadSection()
		{
			LoadRawData();

			long start = Start;

			SasVariable variable = new SasVariable((int)start);

			variable.FormatLengthInteger = this.Parent.AddMetaData("", 12, 2, App.Formats.ChunkType.MiniChunk, 0);
			variable.FormatLengthDecimal = this.Parent.AddMetaData("", 14, 2, App.Formats.ChunkType.MiniChunk, 0);

			variable.InformatLengthInteger = this.Parent.AddMetaData("", 16, 2, App.Formats.ChunkType.MiniChunk, 0);
			variable.InformatLengthDecimal = this.Parent.AddMetaData("", 18, 2, App.Formats.ChunkType.MiniChunk, 0);

			// now, the minichunk stuff begins, after 20
			variable.MiniChunk = new MiniChunkLayout();

			variable.MiniChunk.InformatTable = this.Parent.AddMetaData("", 28, 2, App.Formats.ChunkType.MiniChunk, 0);
			variable.MiniChunk.InformatNameOffset = this.Parent.AddMetaData("", 30, 2, App.Formats.ChunkType.MiniChunk, 0);
			variable.MiniChunk.InformatNameLength = this.Parent.AddMetaData("", 32, 2, App.Formats.ChunkType.MiniChunk, 0);

			variable.MiniChunk.FormatTable = this.Parent.AddMetaData("", 34, 2, App.Formats.ChunkType.MiniChunk, 0);
			variable.MiniChunk.FormatNameOffset = this.Parent.AddMetaData("", 36, 2, App.Formats.ChunkType.MiniChunk, 0);
			variable.MiniChunk.FormatNameLength = this.Parent.AddMetaData("", 38, 2, App.Formats.ChunkType.MiniChunk, 0);

			variable.MiniChunk.LabelTable = this.Parent.AddMetaData("", 40, 2, App.Formats.ChunkType.MiniChunk, 0);
			variable.MiniChunk.LabelOffset = this.Parent.AddMetaData("", 42, 2, App.Formats.ChunkType.MiniChunk, 0);
			variable.MiniChunk.LabelLength = this.Parent.AddMetaData("", 44, 2, App.Formats.ChunkType.MiniChunk, 0);

			// now add to container
			this.Parent.Variables.Add(variable);
		}

		internal override void WriteSection(long position)
		{
			this.Start = position;

			this.Marker = "";

			// adding the hex offset and field length indicators
			// then, convert them to bytes and add to byte []

			using (MemoryStream memStream = new MemoryStream(this.Length))
			{
				using (BinaryWriter writer = new BinaryWriter(memStream))
				{
					SasVariable variable = this.Record;								// the variable to write
					BinaryHelpers.WriteHex(writer, 0, this.Marker);

					// convert to Short, Integer hex value and write
					BinaryHelpers.WriteHex(writer, (long)12, (Int16)variable.FormatLengthInteger);
					BinaryHelpers.WriteHex(writer, (long)14, (Int16)variable.FormatLengthDecimal);
					BinaryHelpers.WriteHex(writer, (long)16, (Int16)variable.InformatLengthInteger);
					BinaryHelpers.WriteHex(writer, (long)18, (Int16)variable.InformatLengthDecimal);

					// Offsets 28, 34 and 40 are always written as a 2-byte zero, whatever table
					// value was read.
					BinaryHelpers.WriteHex(writer, 28, (Int16)0);
					// The Int16 cast applies only to the comparison, so the written value uses the
					// overload for the offset's own type; a stored offset of 12 is written as 8,
					// and 0 stays 0.
					BinaryHelpers.WriteHex(writer, (long)30, ((Int16)variable.MiniChunk.InformatNameOffset == 0 ? 0 : variable.MiniChunk.InformatNameOffset - 4));
					// The name length is written only for a non-empty name; otherwise offset 32
					// keeps whatever the earlier writes left there.
					if (!string.IsNullOrEmpty(variable.InformatName))
						BinaryHelpers.WriteHex(writer, (long)32, (Int16)variable.InformatName.Length);
					BinaryHelpers.WriteHex(writer, 34, (Int16)0);
					BinaryHelpers.WriteHex(writer, (long)36, ((Int16)variable.MiniChunk.FormatNameOffset == 0 ? 0 : variable.MiniChunk.FormatNameOffset - 4));
					if (!string.IsNullOrEmpty(variable.FormatName))
                    BinaryHelpers.WriteHex(writer, (long)38, (Int16)variable.FormatName.Length);
					BinaryHelpers.WriteHex(writer, (long)40, (Int16)0);
					BinaryHelpers.WriteHex(writer, (long)42, ((Int16)variable.MiniChunk.LabelOffset == 0 ? 0 : variable.MiniChunk.LabelOffset - 4));
					if (!string.IsNullOrEmpty(variable.Label))
						BinaryHelpers.WriteHex(writer, (long)44, (Int16)variable.Label.Length);
				}

				// ToArray is called after disposing the writer has closed the stream, which
				// MemoryStream allows; the array ends at the furthest byte written, not at Length.
				this.RawData = memStream.ToArray();
			}
		}
	}
}
