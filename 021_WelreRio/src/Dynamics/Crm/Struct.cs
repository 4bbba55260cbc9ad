/*
 * Options passed to the entity Create, Update and Upsert methods. They hold three flags and
 * settings that choose how an upsert finds its match and what it does when several records match.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.Dynamics.Crm {
	[ComVisible(true), Guid("25076802-C19C-4C4C-86DC-9B4B2C9BA4DB")]
	public struct UpdateOptions {
		public bool IgnoreUnchanged;
		public bool IgnoreMissingId;
		public bool DetectDuplicate;

		public UpsertMulti MultipleMatch;
		public UpsertMatch UpsertMatch;
		public string[] UpsertAlternateKeys;
	}

	public enum UpsertMatch {
		PrimaryKey,
		AlternateKeys,
		DuplicateDetectionRules
	}

	[ComVisible(true)]
	public enum UpsertMulti {
		UpdateFirst,
		UpdateNone,
		UpdateAll,
		Fail
	}
}
