/*
 * Parses one SAS metadata page. LoadRawPage copies the page's bytes from the parent's stream. Read
 * then decodes the header, reads one VariableChunk per item, rebuilds the parent's variable read
 * order and reads observations. Results are kept on Parent rather than returned, so LoadRawPage
 * must run before Read.
 */
using System;
using System.Collections.Generic;
using App.Formats;
using WelreRio.Sas;
using Sas.Binary.Pages.Chunks;

namespace App.Caching.Metadata
{
    class SasMetadataPage : DataPage3
    {
        internal SasMetadataPage(int start, int length) : base(start, length) { Name = ""; Description = ""; }
        internal List<VariableChunk> VariableChunks { get; set; }
        internal int TotalItems { get; set; }
        internal int TotalVariableChunks { get; set; }
        internal void LoadRawPage()
        {
            this.RawData = BinaryHelpers.ReadHex(Parent.RawStream, this.Start, this.Length);

            // The header's PageId with its lowest bit flipped; ReadHeader later replaces this with
            // bytes 0–3 of the page.
            this.PageId = Parent.SasHeader.PageId ^ 1;

            this.VariableChunks = new List<VariableChunk>();
        }
        private void ReadHeader()
        {
            // BitConverter.ToString gives dash-separated hex of the first four bytes, such as
            // "0A-1B-2C-3D".
            this.Id = BitConverter.ToString(this.RawData.Subset(0, 4));
            this.Parent.WorkingData = this.RawData;

            this.PageId = ValueConverter.GetIntValue(this.RawData.Subset(0, 4));
            this.TotalFillerSpace = ValueConverter.GetIntValue(this.RawData.Subset(12, 4));
            this.PageContentType = (MetaDataMode)ValueConverter.GetIntValue(this.RawData.Subset(16, 2));
            // The stored count is reduced by one: a stored 5 reads 4 chunks, and a stored 0 gives
            // -1, so no chunks are read.
            this.TotalItems = ValueConverter.GetIntValue(this.RawData.Subset(20, 2)) - 1;
            this.VariableChunks = new List<VariableChunk>();
        }
        internal void Read()
        {
            // The header must come first because TotalItems bounds the chunk loop.
            ReadHeader();
            this.ReadVariableChunks();
            this.OrderVariables();

            ReadObservations(this.DataStartByte, this.RawData);
        }
        private void OrderVariables()
        {
            Parent.VariablesInReadOrder = new List<SasVariable>();

            // Numeric variables come first, then character ones, each in Parent.Variables order;
            // variables of any other type are dropped.
            foreach (var item in Parent.Variables.FindAll(a => a.VariableType == SasVariableType.Numeric))
            {
                Parent.VariablesInReadOrder.Add(item);
            }
            foreach (var item in Parent.Variables.FindAll(a => a.VariableType == SasVariableType.Character))
            {
                Parent.VariablesInReadOrder.Add(item);
            }

        }
        private void ReadVariableChunks()
        {
            // Chunk names continue from the variables already present: with 3 existing, the first
            // chunk is named from 3.
            int existingVars = Parent.Variables.Count;
            for (int i = 0; i < this.TotalItems; i++)
            {
                VariableChunk c = new VariableChunk();
                c.Parent = Parent;
                c.Name = (i + existingVars).ToString(StringLookup.ww("4ĳȲ̱")) + "";
                c.ReadSection();
            }

            // Each item takes 12 bytes after a 24-byte header, counting the item removed in
            // ReadHeader: TotalItems 4 gives (5 * 12) + 24 = 84.
            Parent.StartOfDataByteInLastMetadataPage = ((this.TotalItems + 1) * 12) + 24;
        }
    }
}
