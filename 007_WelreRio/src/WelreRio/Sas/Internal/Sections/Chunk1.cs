/*
 * Reads and writes a one-field chunk whose four bytes after the marker hold the number of variable
 * chunks. ReadSection stores the count on Parent.FirstDataPage.TotalVariableChunks. WriteSection
 * emits that same FirstDataPage value rather than NumberOfVariables, so the first data page
 * carries the value in both directions.
 */
namespace WelreRio.Sas.Internal.Sections
{
    using System.Linq;
    using System.IO;

    internal class Chunk1 : Section
    {
        #region Constructor

        internal Chunk1()
            : base()
        {
            this.Name = "01 - Number of Variable Chunks";
            this.Id = 1;
            this.Description = "The total number of variable chunks.";
            this.ChunkType = ChunkType.Core;
        }

        #endregion Constructor

        #region Properties

        internal int NumberOfVariables { get { return this._numberOfVariables; } set { this._numberOfVariables = value; } }
        private int _numberOfVariables;

        #endregion

        #region Public Methods

        internal override void ReadSection()
        {
            this.GetRawData();

            this.NumberOfVariables = this.Parent.GetValue("Number of variable chunks", 4, 4, MetaDataType.Core, 0);

            // The count is narrowed to short, so a value above 32767 is not stored unchanged.
            Parent.FirstDataPage.TotalVariableChunks = (short)this.NumberOfVariables;
        }

        internal override void WriteSection(long start)
        {
            this.Start = start;
            this.Marker = "F6F6F6F6";

            using (MemoryStream ms = new MemoryStream(this.Length))
            {
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    Binary.WriteHex(bw, 0, this.Marker);
                    Binary.WriteHex(bw, 4, this.Parent.FirstDataPage.TotalVariableChunks);

                    this.RawData = ms.ToArray();
                }
            }
        }

        #endregion
    }
}
