/*
 * Handles the variable table chunk, which holds an optional dataset label and each variable's
 * name, label, format and informat strings. ReadSection takes the pertinent byte count and the
 * datastep marker. It then fills the existing Parent.Variables from offsets held in the Chunk4
 * mini chunks and in each variable's own MiniChunk. WriteSection lays the strings out back to back
 * after a fixed header and records where each label, format and informat landed.
 * CalculatePertinentBytes sets the PertinentBytes value that Chunk2 writes.
 */
namespace WelreRio.Sas.Internal.Sections
{
    using System;
    using System.Linq;
    using System.IO;

    internal class Chunk3 : Section
    {
        #region Constructor

        internal Chunk3()
            : base()
        {
            this.Id = 3;
            this.Name = "03 - Variable Table";
            this.Description = "Describes the variables (formats, informats, lengths)";
            this.ChunkType = ChunkType.HostDependent;
        }

        #endregion Constructor

        #region Properties

        internal int PertinentBytes { get { return this._pertinentBytes; } set { this._pertinentBytes = value; } }
        private int _pertinentBytes;

        internal DataStepType DataStepMarker { get { return this._dataStepMarker; } set { this._dataStepMarker = value; } }
        private DataStepType _dataStepMarker;

        #endregion Properties

        #region Public Methods

        internal override void ReadSection()
        {
            this.GetRawData();

            this.PertinentBytes = this.Parent.GetValue("Pertinent Bytes", 4, 2, MetaDataType.Core, 0);

            DataStepType? type = null;
            // When parsing fails, type stays null.
            Standard.TryParse(this.Parent.GetValue("DataStep Marker", 32, 8, MetaDataType.Core, string.Empty), out type);
            
            // A null parse result maps to the enum value 0.
            this.DataStepMarker = (DataStepType)(type != null ? (int)type : 0);

            this.DetermineDataSetLabel();
            this.AddMiniChunks();
        }

        private void DetermineDataSetLabel()
        {
        }

        /// <summary>
        /// Finds the section whose Name starts with the token "04"; when several match, the last
        /// one wins. The cast throws if a section of another type carries that token. When no
        /// section matches, no variable changes. Variables are only updated here, never created.
        /// </summary>
        internal void AddMiniChunks()
        {
            Chunk4 chunk = null;

            foreach (Section section in this.Parent.FirstDataPage.Chunks)
            {
                if (section.Name.Split(' ')[0] == "04")
                {
                    chunk = (Chunk4)section;
                }
            }

            if (chunk != null)
            {
                for (int i = 0; i < chunk.MiniChunks.Count; i++)
                {
                    Chunk4.MiniChunk miniChunk = chunk.MiniChunks[i];

                    // Compares the two totals, so the result is the same on every pass. For
                    // example, 3 variables and 4 mini chunks leave every variable unchanged.
                    if (this.Parent.Variables.Count >= chunk.MiniChunks.Count)
                    {
                        SasVariable variable = this.Parent.Variables[i];
                        // Every stored offset, here and in the three reads below, is read four
                        // bytes further on.
                        int start = miniChunk.NameStart + 4;

                        variable.Id = i;
                        variable.Name = this.Parent.GetValue("Name", start, miniChunk.NameLength, MetaDataType.MiniChunk, string.Empty);
                        // The format, informat and label use the variable's own MiniChunk rather
                        // than Chunk4's. Those offsets and lengths must already be set on each
                        // variable.
                        variable.FormatName = this.Parent.GetValue("Format Name", variable.MiniChunk.FormatNameOffset + 4, variable.MiniChunk.FormatNameLength, MetaDataType.MiniChunk, string.Empty);
                        variable.InformatName = this.Parent.GetValue("Informat Name", variable.MiniChunk.InformatNameOffset + 4, variable.MiniChunk.InformatNameLength, MetaDataType.MiniChunk, string.Empty);
                        variable.Label = this.Parent.GetValue("Label", variable.MiniChunk.LabelOffset + 4, variable.MiniChunk.LabelLength, MetaDataType.MiniChunk, string.Empty);
                    }
                }
            }
        }

        internal override void WriteSection(long start)
        {
            this.Start = start;
            this.Marker = "FDFFFFFF";

            using (MemoryStream ms = new MemoryStream(this.Length))
            {
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    Binary.WriteHex(bw, 0, this.Marker);
                    // The count comes from Parent.Chunk3RecordSize, not from the strings written
                    // below, so the two can differ.
                    Binary.WriteHex(bw, 4, this.CalculatePertinentBytes());
                    Binary.WriteHex(bw, 14, 15872);
                    Binary.WriteString(bw, 16, new string(' ', 16)); //16-32
                    int offset = 32;
                    Binary.WriteString(bw, offset, "DATASTEP"); //32 datastep marker

                    offset += 8;

                    // With no dataset label, nothing is written here and the first variable name
                    // starts at offset 40.
                    if (this.Parent.Label != null)
                    {
                        Binary.WriteString(bw, offset, this.Parent.Label);
                        offset += this.Parent.GetByteAdjustment(this.Parent.Label);
                    }

                    foreach (SasVariable variable in this.Parent.Variables)
                    {
                        if (variable.Name != null)
                        {
                            Binary.WriteString(bw, offset, variable.Name);
                            // Each string advances the offset by Parent.GetByteAdjustment for that
                            // string. The name's offset is not recorded on the MiniChunk.
                            offset += this.Parent.GetByteAdjustment(variable.Name);
                        }

                        if (string.IsNullOrEmpty(variable.Label) == false && variable.Label != variable.Name)
                        {
                            ////Only add the label if it is different as it adds size to the table
                            Binary.WriteString(bw, offset, variable.Label);
                            // Offsets recorded on the MiniChunk count from the start of this
                            // section, marker included. When a label is skipped, for example label
                            // "AGE" on variable "AGE", LabelOffset keeps its earlier value.
                            variable.MiniChunk.LabelOffset = offset;
                            offset += this.Parent.GetByteAdjustment(variable.Label);
                        }

                        if (variable.FormatName != null)
                        {
                            Binary.WriteString(bw, offset, variable.FormatName);
                            variable.MiniChunk.FormatNameOffset = offset;
                            offset += this.Parent.GetByteAdjustment(variable.FormatName);
                        }

                        if (variable.InformatName != null)
                        {
                            Binary.WriteString(bw, offset, variable.InformatName);
                            variable.MiniChunk.InformatNameOffset = offset;
                            offset += this.Parent.GetByteAdjustment(variable.InformatName);
                        }
                    }

                    ////end of variable table marker
                    Binary.WriteString(bw, offset, new string(' ', 8));

                    this.RawData = ms.ToArray();
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The result is 28 bytes, plus Parent.Chunk3RecordSize, plus 8 bytes. A record size of 100
        /// gives 136. The result is also stored in PertinentBytes, which Chunk2.GetChunk3Bytes
        /// reads.
        /// </summary>
        internal int CalculatePertinentBytes()
        {
            int recordSize = this.Parent.Chunk3RecordSize;

            this.PertinentBytes = 28 + recordSize + 8;
            return this.PertinentBytes;
        }

        #endregion Private Methods
    }
}
