/*
 * Chunk Id 88, category Other: reading only loads its raw bytes, and writing replaces RawData with
 * just the Marker at offset 0, leaving Start unchanged.
 */
namespace Sas.Binary.Pages.Chunks
{
	using System.IO;

	using App.Formats;

	internal class OtherChunk : SasChunk
	{

		internal OtherChunk()
		{
			this.Name = "";
			this.Id = 88;
			this.Description = "";
			this.ChunkType = FormatCategory.Other;
		}

		internal override void ReadSection()
		{
			LoadRawData();
		}

		internal override void WriteSection(long position)
		{
			using (MemoryStream memStream = new MemoryStream(this.Length))
			{
				using (BinaryWriter writer = new BinaryWriter(memStream))
				{
					BinaryHelpers.WriteHex(writer, (long)0, this.Marker);
					this.RawData = memStream.ToArray();
				}
			}
		}
	}
}
