// Stand-in for SSIS: the native buffer and OLE DB value layouts that some code reads through pointers.
using System;
using System.Runtime.InteropServices;

namespace Microsoft.SqlServer.Dts.Runtime.Wrapper
{
    [StructLayout(LayoutKind.Sequential)]
    public struct DTP_DBDATE { public short year; public ushort month; public ushort day; }

    [StructLayout(LayoutKind.Sequential)]
    public struct DTP_DBTIME { public ushort hour; public ushort minute; public ushort second; }

    [StructLayout(LayoutKind.Sequential)]
    public struct DTP_DBTIME2 { public ushort hour; public ushort minute; public ushort second; public uint fraction; }

    [StructLayout(LayoutKind.Sequential)]
    public struct DTP_DBTIMESTAMP { public short year; public ushort month; public ushort day; public ushort hour; public ushort minute; public ushort second; public uint fraction; }

    [StructLayout(LayoutKind.Sequential)]
    public struct DTP_DBTIMESTAMP2 { public short year; public ushort month; public ushort day; public ushort hour; public ushort minute; public ushort second; public uint fraction; }

    [StructLayout(LayoutKind.Sequential)]
    public struct DTP_DBTIMESTAMPOFFSET { public short year; public ushort month; public ushort day; public ushort hour; public ushort minute; public ushort second; public uint fraction; public short timezone_hour; public short timezone_minute; }

    public enum DBStatus { S_OK = 0, S_ISNULL = 3, S_DEFAULT = 13 }

    [StructLayout(LayoutKind.Explicit)]
    public struct DTP_DATA_UNION
    {
        [FieldOffset(0)] public IntPtr pcharVal;
        [FieldOffset(0)] public IntPtr pbyteVal;
        [FieldOffset(0)] public long llVal;
        [FieldOffset(0)] public double dblVal;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct DTP_VARIANT
    {
        public ushort vt;
        public uint dwLength;
        public DTP_DATA_UNION u;
    }
}

namespace Microsoft.SqlServer.Dts.Pipeline.Wrapper
{
    [StructLayout(LayoutKind.Sequential)]
    public struct DTP_BUFFCOL
    {
        public Runtime.Wrapper.DataType type;
        public int lMaxLength;
        public int lPrecision;
        public int lScale;
        public int lCodePage;
        public int lOffset;
        public int lStatusOffset;
        public int lLengthOffset;
        public int lLineageID;
        public int lFlags;
    }
}
