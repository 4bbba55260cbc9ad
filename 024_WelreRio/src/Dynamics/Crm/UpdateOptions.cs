namespace WelreRio.Dynamics.Crm
{
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Options file for Upsert, Create and Update.
/// </summary>
[ComVisibleAttribute(true), Guid("1B230CC9-80EF-43ef-B06C-ECA6CE5E1962")]
public struct UpdateOptions
{
    /// <summary>
    /// Struct exposed to COM, so field order is part of the binary layout and must not change.
    /// </summary>
    public bool IgnoreUnchanged;
    public bool IgnoreMissingId;
    public bool DetectDuplicate;
    public UpsertMulti MultipleMatch;
    public UpsertMatch UpsertMatch;
    /// <summary>
    /// Used only when UpsertMatch is AlternateKeys.
    /// </summary>
    public string[] UpsertAlternateKeys;
}

/// <summary>
/// Upsert match types.
/// </summary>
public enum UpsertMatch
{
    PrimaryKey = 0,
    AlternateKeys = 1,
    DuplicateDetectionRules = 2
}

/// <summary>
/// Upsert multiple match options.
/// </summary>
[ComVisibleAttribute(true)]
public enum UpsertMulti
{
    /// <summary>
    /// Decides what upsert does when more than one record matches.
    /// </summary>
    UpdateFirst = 0,
    UpdateNone = 1,
    UpdateAll = 2,
    Fail = 3
}
}
