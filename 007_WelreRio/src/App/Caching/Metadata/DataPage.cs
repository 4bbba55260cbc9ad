using System.Collections.Generic;
using App.Formats;
using Sas.Binary.Pages.Chunks;

namespace App.Caching.Metadata
{
    internal class DataPage : DataPage3
    {
        private List<VariableChunk> variableChunks;
        private int totalItems;
        private int totalVariableChunks;

        internal DataPage(int start, int length)
            : base(start, length)
        {
            Name = Resources2.GetString("﻿");
            Description = Resources2.GetString("﻿​");
        }

        internal List<VariableChunk> VariableChunks { get => variableChunks; set => variableChunks = value; }
        internal int TotalItems { get => totalItems; set => totalItems = value; }
        internal int TotalVariableChunks { get => totalVariableChunks; set => totalVariableChunks = value; }

        internal void LoadRaw()
        {
            RawData = BinaryHelpers.ReadHex(Parent.RawStream, Start, Length);
            PageId = Parent.SasHeader.PageId ^ 1;
            VariableChunks = new List<VariableChunk>();
        }

        private void ReadHeader()
        {
            Id = System.BitConverter.ToString(BinaryHelpers.Subset(RawData, 0, 4));
            Parent.WorkingData = RawData;
            PageId = ValueConverter.GetIntValue((object)BinaryHelpers.Subset(RawData, 0, 4));
            TotalFillerSpace = ValueConverter.GetIntValue((object)BinaryHelpers.Subset(RawData, 12, 4));
            PageContentType = (MetaDataMode)ValueConverter.GetIntValue((object)BinaryHelpers.Subset(RawData, 16, 2));
            TotalItems = ValueConverter.GetIntValue((object)BinaryHelpers.Subset(RawData, 20, 2)) - 1;
            VariableChunks = new List<VariableChunk>();
        }

        internal void ReadPage()
        {
            ReadHeader();
            ReadVariableChunks();
            OrderVariablesForReading();
            ReadObservations(DataStartByte, RawData);
        }

        private void OrderVariablesForReading()
        {
            Parent.VariablesInReadOrder = new List<WelreRio.Sas.SasVariable>();
            foreach (WelreRio.Sas.SasVariable numericVariable in Parent.Variables.FindAll((WelreRio.Sas.SasVariable variable) => variable.VariableType == WelreRio.Sas.SasVariableType.Numeric))
                Parent.VariablesInReadOrder.Add(numericVariable);
            foreach (WelreRio.Sas.SasVariable characterVariable in Parent.Variables.FindAll((WelreRio.Sas.SasVariable variable) => variable.VariableType == WelreRio.Sas.SasVariableType.Character))
                Parent.VariablesInReadOrder.Add(characterVariable);
        }

        private void ReadVariableChunks()
        {
            int variableCount = Parent.Variables.Count;
            for (int index = 0; index < TotalItems; ++index)
            {
                VariableChunk chunk = new VariableChunk();
                chunk.Parent = Parent;
                chunk.Name = ((index + variableCount).ToString(Resources2.GetString("")) + Resources2.GetString(""));
                chunk.ReadSection();
            }
        }
    }
}
