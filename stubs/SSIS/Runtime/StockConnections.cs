// Stand-in for SSIS: the inner objects of the stock FILE, FLATFILE and ADO.NET connection managers (their properties and columns).
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace Microsoft.SqlServer.Dts.Runtime
{
    /// <summary>A file or folder path; FileUsageType is a DTSFileConnectionUsageType value.</summary>
    internal sealed class FileConnection
    {
        public int FileUsageType { get; set; }
    }

    /// <summary>An ADO.NET connection manager's inner object: components read the schema over a connection of its type.</summary>
    internal sealed class AdoNetConnection : IDTSConnectionManagerDatabaseParameters100
    {
        public ConnectionManager Owner { get; set; }

        public object GetConnectionForSchema() { return Owner.AcquireConnection(null); }
    }

    internal sealed class FlatFileColumn : IDTSConnectionManagerFlatFileColumn100, IDTSName100
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string ID { get; } = Guid.NewGuid().ToString("B").ToUpperInvariant();
        public string CreationName { get { return "FlatFileColumn"; } }
        public DataType DataType { get; set; } = DataType.DT_STR;
        public int MaximumWidth { get; set; } = 50;
        public int DataPrecision { get; set; }
        public int DataScale { get; set; }
        public string ColumnDelimiter { get; set; } = ",";
        public string ColumnType { get; set; } = "Delimited";
        public int ColumnWidth { get; set; }
        public bool TextQualified { get; set; } = true;
    }

    internal sealed class FlatFileColumns : IDTSConnectionManagerFlatFileColumns100
    {
        readonly List<FlatFileColumn> items = new List<FlatFileColumn>();

        public int Count { get { return items.Count; } }

        public IDTSConnectionManagerFlatFileColumn100 this[object index]
        {
            get { return index is string s ? items.Find(c => c.Name == s) : items[Convert.ToInt32(index)]; }
        }

        public IDTSConnectionManagerFlatFileColumn100 Add()
        {
            var c = new FlatFileColumn { Name = "Column " + items.Count };
            items.Add(c);
            return c;
        }

        public void Remove(object index) { items.Remove((FlatFileColumn)this[index]); }

        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }

    /// <summary>A delimited, fixed-width or ragged-right text file and how its rows and columns are laid out.</summary>
    internal sealed class FlatFileConnection : IDTSConnectionManagerFlatFile100
    {
        public string Format { get; set; } = "Delimited";
        public string TextQualifier { get; set; } = "\"";
        public string RowDelimiter { get; set; } = "\r\n";
        public string HeaderRowDelimiter { get; set; } = "\r\n";
        public bool Unicode { get; set; }
        public int LocaleID { get; set; } = 1033;
        public int CodePage { get; set; } = 1252;
        public int HeaderRowsToSkip { get; set; }
        public int DataRowsToSkip { get; set; }
        public bool ColumnNamesInFirstDataRow { get; set; }
        public bool AlwaysCheckForRowDelimiters { get; set; } = true;
        public IDTSConnectionManagerFlatFileColumns100 Columns { get; } = new FlatFileColumns();
    }
}
