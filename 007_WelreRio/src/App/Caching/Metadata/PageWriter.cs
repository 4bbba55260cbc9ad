using System.IO;
using App.Formats;
using WelreRio.Sas;

namespace App.Caching.Metadata
{
    internal class PageWriter : DataPage3
    {
        internal PageWriter(long start, int length)
            : base(start, length)
        {
            Name = Resources2.GetString("﻿");
            Description = Resources2.GetString("﻿​");
            Start = start;
            Length = length;
        }

        internal void ReadPage()
        {
            LoadRawData();
            ReadObservations(24, RawData);
        }

        private void LoadRawData()
        {
            RawData = BinaryHelpers.ReadHex(Parent.RawStream, Start, Length);
            Id = System.BitConverter.ToString(BinaryHelpers.Subset(RawData, 0, 4));
            Parent.WorkingData = RawData;
        }

        internal byte[] CreateEmptyPage()
        {
            using (MemoryStream stream = new MemoryStream(Length))
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    writer.Write(new byte[Length], 0, Length);
                    BinaryHelpers.WriteHex(writer, 0L, PageId);
                    BinaryHelpers.WriteHex(writer, 12L, (short)0);
                    BinaryHelpers.WriteHex(writer, 16L, 256);
                    BinaryHelpers.WriteHex(writer, 18L, 0);
                    return stream.ToArray();
                }
            }
        }

        internal byte[] WriteSection(int count, int firstObservation)
        {
            using (MemoryStream stream = new MemoryStream(Length))
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    writer.Write(new byte[Length], 0, Length);
                    BinaryHelpers.WriteHex(writer, 0L, PageId);
                    BinaryHelpers.WriteHex(writer, 12L, (short)0);
                    BinaryHelpers.WriteHex(writer, 16L, 256);
                    BinaryHelpers.WriteHex(writer, 18L, count);
                    WriteObservations(writer, count, firstObservation, 24L);
                    return stream.ToArray();
                }
            }
        }

        internal void WriteObservations(BinaryWriter writer, int count, int firstObservation, long startPosition)
        {
            long position = startPosition;
            System.Collections.Generic.List<SasVariable> variables = new System.Collections.Generic.List<SasVariable>(Parent.Variables);
            variables.Sort((x, y) => x.WriteOrder.CompareTo(y.WriteOrder));
            for (int index = 0; index < count; ++index)
            {
                Observation observation = Parent.Observations[index + firstObservation];
                foreach (SasVariable variable in variables)
                {
                    if (variable.VariableType == SasVariableType.Numeric)
                    {
                        BinaryHelpers.WriteDouble(writer, position, ValueConverter.GetDoubleValue(observation.Cells[variable.Id].Value), variable.Length);
                        position += variable.Length;
                    }
                    else
                    {
                        string text = observation.Cells[variable.Id].Value.ToString();
                        int width = variable.Length <= 0 ? 1 : variable.Length;
                        BinaryHelpers.WriteString(writer, position, text.PadRight(width).Substring(0, width));
                        position += width;
                    }
                }
                position += Parent.ObservationPadding;
            }
        }
    }
}
