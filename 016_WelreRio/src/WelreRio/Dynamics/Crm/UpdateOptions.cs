/*
 * Options passed to the IEntity write calls, with two enums that choose how an upsert matches
 * records and what happens on multiple matches.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.Dynamics.Crm
{
  [ComVisible(true)]
  [Guid("A9A10E0E-93E4-4781-84C2-C5ADF44F6C32")]
	public struct UpdateOptions
	{
		public bool IgnoreUnchanged;
		public bool IgnoreMissingId;
		public bool DetectDuplicate;
    public UpsertMulti MultipleMatch;
    public UpsertMatch UpsertMatch;
    public string[] UpsertAlternateKeys;
	}

  public enum UpsertMatch
  {
    PrimaryKey,
    AlternateKeys,
    DuplicateDetectionRules
  }

  [ComVisible( true )]
  public enum UpsertMulti
  {
    UpdateFirst,
    UpdateNone,
    UpdateAll,
    Fail
  }
}
