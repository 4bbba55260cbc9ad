/*
 * Reads and writes a small chunk that carries the variable count. ReadSection takes four bytes at
 * offset 4 and stores them on Parent.FirstDataPage. WriteSection writes the marker at offset 0 and
 * that page value at offset 4, so the page's value, not the local property, is what gets written.
 */
using System.IO;
using App.Formats;

namespace Sas.Binary.Pages.Chunks
{
  internal class VariableCountChunk : SasChunk
  {
    int numberOfVariables;

    internal int NumberOfVariables
    {
      get { return numberOfVariables; }
      set { numberOfVariables = value; }
    }

    internal VariableCountChunk()
    {
      Name = "part3";
      Id = 1;
      Description = "";
      ChunkType = FormatCategory.Core;
    }

    internal override void ReadSection()
    {
      LoadRawData();

      // 1
      NumberOfVariables = Parent.AddMetaData("", 4, 4, App.Formats.ChunkType.Core, 0);

      // The cast narrows to short; in the default unchecked context, counts above 32767 wrap.
      Parent.FirstDataPage.TotalVariableChunks = (short)NumberOfVariables;
    }

    internal override void WriteSection(long offset)
    {
      Start = offset;
      Marker = "F6F6F6F6";

      using (MemoryStream ms = new MemoryStream(Length))
      {
        using (BinaryWriter bw = new BinaryWriter(ms))
        {
          bw.WriteHex(0x00, Marker);
          bw.WriteHex(0x04, Parent.FirstDataPage.TotalVariableChunks);
        }

        RawData = ms.ToArray();
      }
    }
  }
}
