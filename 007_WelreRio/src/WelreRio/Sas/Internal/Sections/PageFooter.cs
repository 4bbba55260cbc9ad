/*
 * Keeps a page footer's raw bytes as read without parsing any field. On write it rebuilds RawData
 * holding only the current Marker at offset 0, and Start is left unchanged.
 */
using System.Linq;
using System.IO;

using WelreRio.Sas.Internal;

namespace WelreRio.Sas.Internal.Sections
{
    class PageFooter : Section
    {
        internal PageFooter()
        {
            this.Name = "88 - Page Footer";
            this.Id = 88;
            this.Description = "The total number of variable chunks.";
            this.ChunkType = Sas.ChunkType.Other;
        }

        internal override void ReadSection()
        {
            // No fields are parsed; only the raw bytes are kept.
            GetRawData();
        }

        internal override void WriteSection(long start)
        {
            
            using (System.IO.MemoryStream m = new System.IO.MemoryStream(Length))
            {
                using (System.IO.BinaryWriter w = new System.IO.BinaryWriter(m))
                {
                    // Marker is not assigned in this method, so whatever value the section already
                    // holds is written.
                    Binary.WriteHex(w, 0, this.Marker);

                    RawData = m.ToArray();
                }
            }
                        
        }
    }
}
