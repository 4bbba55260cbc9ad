/*
 * Names two chunk kinds, Core as 0 and MiniChunk as 1.
 */
namespace App.Formats
{
    internal enum ChunkType
    {
        Core = 0,
        MiniChunk = 1,
    }
}
