/*
 * Public enum giving each database column type a fixed integer code. The codes are explicit and
 * have gaps, so a member's number is not its position, and inserting a member renumbers nothing.
 * Two pairs are aliases that share one code: Real with SmallFloat at 4, and LVarChar with
 * LongVarChar at 101. A cast from either shared code gives one value, and Enum.ToString may name
 * it by either alias. Members marked Obsolete are still ordinary values: naming one in code raises
 * warning CS0618, but casting its code does not.
 */
namespace WelreRio.SqlServer.SSIS
{
    public enum IfxType
    {
        Char = 0,
        SmallInt = 1,
        Integer = 2,
        Float = 3,
        Real = 4,
        /// <summary>
        /// SmallFloat is the same constant as Real, so a switch cannot list both as case labels;
        /// doing so is a duplicate-label compile error.
        /// </summary>
        SmallFloat = 4,
        Decimal = 5,
        Serial = 6,
        Date = 7,
        Money = 8,
        Null = 9,
        DateTime = 10,
        Byte = 11,
        Text = 12,
        VarChar = 13,
        /// <summary>
        /// No member has code 14, so (IfxType)14 is still a legal value, but Enum.IsDefined returns
        /// false for it.
        /// </summary>
        NChar = 15,
        NVarChar = 16,
        Int8 = 17,
        Serial8 = 18,
        [System.Obsolete("Current incompatabality between the IBM Data Server Provider for .NET and the Client SDK IBM Informix .NET Provider")]
        Set = 19,
        [System.Obsolete("Current incompatabality between the IBM Data Server Provider for .NET and the Client SDK IBM Informix .NET Provider")]
        MultiSet = 20,
        [System.Obsolete("Current incompatabality between the IBM Data Server Provider for .NET and the Client SDK IBM Informix .NET Provider")]
        List = 21,
        [System.Obsolete("Current incompatabality between the IBM Data Server Provider for .NET and the Client SDK IBM Informix .NET Provider")]
        Row = 22,
        [System.Obsolete("Current incompatabality between the IBM Data Server Provider for .NET and the Client SDK IBM Informix .NET Provider")]
        SQLUDTVar = 40,
        [System.Obsolete("Current incompatabality between the IBM Data Server Provider for .NET and the Client SDK IBM Informix .NET Provider")]
        SQLUDTFixed = 41,
        /// <summary>
        /// Other at 99 is a plain member; an unknown code cast to this enum keeps its own number
        /// and does not become Other.
        /// </summary>
        Other = 99,
        LVarChar = 101,
        /// <summary>
        /// LongVarChar is the same value as LVarChar, so IfxType.LVarChar == IfxType.LongVarChar is
        /// always true.
        /// </summary>
        LongVarChar = 101,
        Blob = 110,
        Clob = 111,
        [System.Obsolete("Current incompatabality between the IBM Data Server Provider for .NET and the Client SDK IBM Informix .NET Provider")]
        SmartLOBLocator = 112,
        Boolean = 126,
        Invalid = 200,
        BigInt = 203,
        Double = 205,
        Numeric = 208,
        Time = 210,
        Timestamp = 211,
        Binary = 215,
        VarBinary = 216,
        LongVarBinary = 217,
        [System.Obsolete("Unsupported type. Will be removed in the next fixpack")]
        Graphic = 218,
        [System.Obsolete("Unsupported type. Will be removed in the next fixpack")]
        VarGraphic = 219,
        [System.Obsolete("Unsupported type. Will be removed in the next fixpack")]
        LongVarGraphic = 220,
        [System.Obsolete("Unsupported type. Will be removed in the next fixpack")]
        DbClob = 223,
        [System.Obsolete("Unsupported type. Will be removed in the next fixpack")]
        Datalink = 224,
        RowId = 225,
        [System.Obsolete("Unsupported type. Will be removed in the next fixpack")]
        Xml = 226,
        [System.Obsolete("Unsupported type. Will be removed in the next fixpack")]
        Real370 = 227,
        DecimalFloat = 228,
        [System.Obsolete("Unsupported type. Will be removed in the next fixpack")]
        DynArray = 229,
        BigSerial = 230,
        [System.Obsolete("Current incompatabality between the IBM Data Server Provider for .NET and the Client SDK IBM Informix .NET Provider")]
        Char1 = 1001,
        [System.Obsolete("Current incompatabality between the IBM Data Server Provider for .NET and the Client SDK IBM Informix .NET Provider")]
        IntervalYearMonth = 1400,
        [System.Obsolete("Current incompatabality between the IBM Data Server Provider for .NET and the Client SDK IBM Informix .NET Provider")]
        IntervalDayFraction = 1499,
    }
}
