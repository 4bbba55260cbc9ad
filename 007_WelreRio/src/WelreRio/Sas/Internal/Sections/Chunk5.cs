/*
 * Reads and writes a section made of one 12-byte entry per variable: a 4-byte length, an indexed
 * flag, a compatibility byte, a type byte, a transcoded flag and a 4-byte position. Reading walks
 * the entries from offset 16 and copies each onto the Parent.Variables item with the same index.
 * The variables must therefore already be in that list, as VariableChunk.ReadSection adds them, or
 * the values are kept only in MiniChunks. Writing goes the other way from Parent.Variables, and
 * each entry's last field takes the next variable's StartByteInObservation.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelreRio.Sas.Internal.Sections
{
    class Chunk5 : Section
    {
        private List<MiniChunk> _miniChunks;
        private int _pertinentBytes;
        /// <summary>
        /// Read from the 2 bytes at offset 12. On write that field is 0 when the first variable is
        /// numeric.
        /// </summary>
        private int _startingByteOfFirstCharacterVariable;

        internal Chunk5()
        {
            Id = 5;
            Name = "05 - Observation Description";
            Description = "Describes the overall dataset such as number of variables and obs details.";
            this.ChunkType = Sas.ChunkType.HostDependent;
        }

        internal List<MiniChunk> MiniChunks
        {
            get { return _miniChunks; }
            set { _miniChunks = value; }
        }

        internal int PertinentBytes
        {
            get { return _pertinentBytes; }
            set { _pertinentBytes = value; }
        }

        internal int StartingByteOfFirstCharacterVariable
        {
            get { return _startingByteOfFirstCharacterVariable; }
            set { _startingByteOfFirstCharacterVariable = value; }
        }

        internal override void ReadSection()
        {
            GetRawData();
            this.MiniChunks = new List<MiniChunk>();
            PertinentBytes = Parent.GetValue("Pertinent Bytes", 4, 2, MetaDataType.Core, 0);
            StartingByteOfFirstCharacterVariable = Parent.GetValue("Pertinent Bytes", 12, 2, MetaDataType.Core, 0);
            AddMiniChunks();
        }

        private void AddMiniChunks()
        {
            // Integer division drops any leftover bytes. PertinentBytes 44 gives 3 entries, at
            // offsets 16, 28 and 40, and it is the value the writer stores for 3 variables.
            int n = PertinentBytes / 12;
            int i = 16;

            for (int j = 0; j < n; j++)
            {
                MiniChunk m = new MiniChunk();
                m.VariableLength = Parent.GetValue("Variable Length", i, 4, MetaDataType.MiniChunk, 0);
                // Entry layout from i: +0 length (4 bytes), +4 indexed, +5 compatibility, +6 type,
                // +7 transcoded, +8 next position (4 bytes).
                m.IsIndexed = Parent.GetValue("Is Indexed", i + 4, 1, MetaDataType.MiniChunk, false);
                m.V6Compatible = DetermineV6Compatibility(Parent.GetValue("V6 Compatible", i + 5, 1, MetaDataType.MiniChunk, 0));
                m.VariableType = DetermineType(i + 6);
                m.Transcoded = Parent.GetValue("Transcoded", i + 7, 1, MetaDataType.MiniChunk, false);
                m.NextWritePosition = Parent.GetValue("Next Write Position", i + 8, 4, MetaDataType.MiniChunk, 0);
                // Entry j is applied to variable j, so the entry order must match the order of
                // Parent.Variables.
                UpdateSasVariables(j, m);
                MiniChunks.Add(m);
                i += 12;
            }
        }

        /// <summary>
        /// If there are fewer variables than entries, the extra entries change nothing, but the
        /// caller still adds them to MiniChunks.
        /// </summary>
        private void UpdateSasVariables(int i, MiniChunk m)
        {
            if(Parent.Variables.Count > i)
            {
                SasVariable v = Parent.Variables[i];
                v.Length = m.VariableLength;
                v.Indexed = m.IsIndexed;
                v.Version6Compatible = m.V6Compatible;
                v.VariableType = m.VariableType;
                v.Transcoded = m.Transcoded;
            }
        }

        /// <summary>
        /// Only byte value 1 means Numeric; any other value, 0 included, reads as Character. The
        /// byte is taken straight from RawData, and a MetaDataValue for it is added to
        /// Parent.MetaData here.
        /// </summary>
        private SasVariableType DetermineType(int pos)
        {
            SasVariableType v;
            byte b = Binary.Subset(RawData, pos, 1)[0];
            if (b == 1)
            {
                v = SasVariableType.Numeric;
            }
            else
            {
                v = SasVariableType.Character;
            }

            MetaDataValue m = new MetaDataValue();
            m.Name = "Variable Type";
            m.Length = 1;
            m.MetaDataType = Sas.MetaDataType.MiniChunk;
            m.Start = pos;
            m.TypeOfVariable = typeof(SasVariableType);
            Parent.MetaData.Add(m);

            return v;
        }

        /// <summary>
        /// Values up to 4 mean compatible and anything above means not. The writer stores 4 or 8,
        /// so a written value reads back the same: 4 gives true, 8 gives false.
        /// </summary>
        private bool DetermineV6Compatibility(int p)
        {
            bool v = true;
            if (p > 4)
            {
                v = false;
            }

            return v;
        }

        private bool IsTranscoded(byte p)
        {
            bool b = true;
            if (p > 0)
            {
                b = false;
            }

            return b;
        }


        internal override void WriteSection(long start)
        {
            Start = start;
            Marker = "FCFFFFFF";


            MiniChunks = new List<MiniChunk>();
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream(Length))
            {
                using (System.IO.BinaryWriter w = new System.IO.BinaryWriter(ms))
                {
                    Binary.WriteHex(w, 0, Marker);
                    int i = 16;

                    // With 3 variables this writes 3 * 12 + 8 = 44, which the reader turns back
                    // into 3 entries.
                    Binary.WriteHex(w, 4, (Parent.Variables.Count * 12) + 8);

                    int nCharVariables = (Parent.Variables.FindAll(v => v.VariableType == SasVariableType.Numeric)).Count;


                    // Parent.Variables[0] throws ArgumentOutOfRangeException when there are no
                    // variables.
                    if (Parent.Variables[0].VariableType == SasVariableType.Numeric)
                    {
                        Binary.WriteHex(w, 12, 0);
                    }
                    else
                    {
                        Binary.WriteHex(w, 12, nCharVariables * 8);
                    }

                    for (int j = 0; j < Parent.Variables.Count; j++)
                    {
                        SasVariable v = Parent.Variables[j];
                        MiniChunk m = new MiniChunk();
                        m.IsIndexed = v.Indexed;
                        m.VariableLength = v.Length;
                        m.V6Compatible = v.Version6Compatible;
                        m.VariableType = v.VariableType;
                        m.Transcoded = v.Transcoded;

                        // The i += n inside the calls run before each write. For the first entry
                        // that puts the fields at 16, 20, 21, 22, 23 and 24, and the i += 4 below
                        // then moves on to 28.
                        Binary.WriteHex(w, i, m.VariableLength);
                        Binary.WriteHex(w, i += 4, m.IsIndexed);
                        if (m.V6Compatible)
                        {
                            Binary.WriteHex(w, i += 1, 4);
                        }
                        else
                        {
                            Binary.WriteHex(w, i += 1, 8);
                        }
                        // The type goes out as the enum's int value, while the reader maps only 1
                        // to Numeric.
                        Binary.WriteHex(w, i += 1, (int)m.VariableType);
                        Binary.WriteHex(w, i += 1, m.Transcoded);

                        // Each entry's last field holds the next variable's
                        // StartByteInObservation. The last entry has no next variable and gets 0.
                        if (j != Parent.Variables.Count - 1)
                        {
                            Binary.WriteHex(w, i += 1, Parent.Variables[j + 1].StartByteInObservation);
                        }
                        else
                        {
                            Binary.WriteHex(w, i += 1, 0);
                        }
                        i += 4;
                        MiniChunks.Add(m);
                    }

                    // i - 4 is the last entry's 4-byte position field. After 3 variables i is 52,
                    // so this writes at 48.
                    Binary.WriteHex(w, i - 4, 0);

                    RawData = ms.ToArray();
                }
            }
        }


        internal class MiniChunk
        {
            private int _variableLength;

            internal int VariableLength
            {
                get { return _variableLength; }
                set { _variableLength = value; }
            }
            private bool _isIndexed;

            internal bool IsIndexed
            {
                get { return _isIndexed; }
                set { _isIndexed = value; }
            }
            private bool _v6Compatible;

            internal bool V6Compatible
            {
                get { return _v6Compatible; }
                set { _v6Compatible = value; }
            }
            private SasVariableType _variableType;

            internal SasVariableType VariableType
            {
                get { return _variableType; }
                set { _variableType = value; }
            }

            private bool _transcoded;

            internal bool Transcoded
            {
                get { return _transcoded; }
                set { _transcoded = value; }
            }
            /// <summary>
            /// Read from entry offset +8. The writer puts the next variable's start byte in that
            /// field but does not set this property.
            /// </summary>
            private int _nextWritePosition;

            internal int NextWritePosition
            {
                get { return _nextWritePosition; }
                set { _nextWritePosition = value; }
            }

        }
    }
}
