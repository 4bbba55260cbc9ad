/*
 * Base for the chunks of a page: it holds a chunk's id, marker, position, length, raw bytes and
 * owning dataset. Subclasses implement ReadSection to decode the chunk from the parent's stream
 * and WriteSection to rebuild RawData from the parent's state.
 */
using App.Formats;
using WelreRio.Sas;

namespace Sas.Binary.Pages.Chunks
{
    internal abstract class SasChunk
    {
        private int id;
        private string marker;
        private long start;
        private int length;
        private string name;
        private string description;
        private byte[] rawData;
        private FormatCategory chunkType;
        private SasDataSet parent;

        internal abstract void ReadSection();

        internal abstract void WriteSection(long position);

        internal int Id { get => id; set => id = value; }
        internal string Marker { get => marker; set => marker = value; }
        internal long Start { get => start; set => start = value; }
        internal int Length { get => length; set => length = value; }
        internal string Name { get => name; set => name = value; }
        internal string Description { get => description; set => description = value; }
        internal byte[] RawData { get => rawData; set => rawData = value; }
        internal FormatCategory ChunkType { get => chunkType; set => chunkType = value; }
        internal SasDataSet Parent { get => parent; set => parent = value; }

        /// <summary>
        /// Reads Length bytes at Start from the parent's stream and makes them the parent's
        /// WorkingData; the chunk classes call this first in ReadSection, before their AddMetaData
        /// calls, and Marker is then set from the signature.
        /// </summary>
        internal void LoadRawData()
        {
            RawData = BinaryHelpers.ReadHex(Parent.RawStream, Start, Length);
            Parent.WorkingData = RawData;
            Marker = Parent.AddSignatureMetaData();
        }

        protected SasChunk()
        {
        }
    }
}
