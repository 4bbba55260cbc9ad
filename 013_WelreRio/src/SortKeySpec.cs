using System.Globalization;

/// <summary>
/// Defines the comparison rules for a sort key column.
/// </summary>
internal sealed class SortKeySpec
{
    int _ordinal;
    Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType _dataType;
    int _length;
    bool _descending;
    System.Globalization.CompareOptions _compareOptions;
    bool _ignoreNulls;
    CultureInfo _cultureInfo;

    /// <summary>
    /// Ordinal and length start at -1. Data type, descending, compare options and ignore-nulls keep
    /// their field defaults.
    /// </summary>
    public SortKeySpec()
    {
        SetCulture(CultureInfo.InvariantCulture);
        SetOrdinal(-1);
        SetLength(-1);
    }

    /// <summary>
    /// Every setter is private, so a spec cannot change after construction.
    /// </summary>
    public SortKeySpec(
        int ordinal,
        int length,
        Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dataType,
        bool descending,
        CultureInfo cultureInfo,
        System.Globalization.CompareOptions compareOptions,
        bool ignoreNulls)
    {
        SetOrdinal(ordinal);
        SetLength(length);
        SetDataType(dataType);
        SetDescending(descending);
        SetCompareOptions(compareOptions);
        SetIgnoreNulls(ignoreNulls);
        // The culture is stored as given. A null here is not replaced by the invariant culture the
        // parameterless constructor uses.
        SetCulture(cultureInfo);
    }

    /// <summary>Gets the column ordinal.</summary>
    public int GetOrdinal()
    {
        return _ordinal;
    }

    void SetOrdinal(int value)
    {
        _ordinal = value;
    }

    /// <summary>Gets the data type for a column.</summary>
    public Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType GetDataType()
    {
        return _dataType;
    }

    void SetDataType(Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType value)
    {
        _dataType = value;
    }

    /// <summary>Gets the maximum length for string columns.</summary>
    public int GetLength()
    {
        return _length;
    }

    void SetLength(int value)
    {
        _length = value;
    }

    /// <summary>Gets if the sort order is descending.</summary>
    public bool IsDescending()
    {
        return _descending;
    }

    void SetDescending(bool value)
    {
        _descending = value;
    }

    /// <summary>Gets the CompareOptions object.</summary>
    public System.Globalization.CompareOptions GetCompareOptions()
    {
        return _compareOptions;
    }

    void SetCompareOptions(System.Globalization.CompareOptions value)
    {
        _compareOptions = value;
    }

    /// <summary>Gets if nulls are ignored.</summary>
    public bool GetIgnoreNulls()
    {
        return _ignoreNulls;
    }

    void SetIgnoreNulls(bool value)
    {
        _ignoreNulls = value;
    }

    /// <summary>Gets the CultureInfo object.</summary>
    public CultureInfo GetCulture()
    {
        return _cultureInfo;
    }

    void SetCulture(CultureInfo value)
    {
        _cultureInfo = value;
    }
}
