/*
 * Holds the outcome of one operation: an ID, code and message that can be set at any time, plus a
 * growing list of records describing values that were compared but did not match. Each mismatch
 * record is fixed at construction and keeps values and runtime type names as strings for
 * reporting.
 */
using System;
using System.Collections.Generic;

namespace WelreRio.Dynamics.Crm
{
	//
	//	Status structure.
	//
	internal sealed class IgnoreUnchangedMismatch
	{
		string m_operationName;
		Guid m_entityId;
		string m_entityName;
		string m_newValue;
		string m_currentValue;
		string m_newType;
		string m_currentType;

		public IgnoreUnchangedMismatch(string operationName, Guid entityId, string entityName, string newValue, string currentValue, object newType, object currentType)
		{
			OperationName = operationName;
			EntityId = entityId;
			EntityName = entityName;
			// A null type object forces both value and type to the text "null", whatever string
			// was passed; e.g. newType null with newValue "5" gives NewValue and NewType both
			// "null".
			NewValue = newType == null ? "null" : newValue;
			CurrentValue = currentType == null ? "null" : currentValue;
			// Records the runtime type's full name, so a boxed int gives System.Int32.
			NewType = newType == null ? "null" : newType.GetType().FullName;
			CurrentType = currentType == null ? "null" : currentType.GetType().FullName;
		}

		public string OperationName
		{
			get { return m_operationName; }
			private set { m_operationName = value; }
		}

		public Guid EntityId
		{
			get { return m_entityId; }
			private set { m_entityId = value; }
		}

		public string EntityName
		{
			get { return m_entityName; }
			private set { m_entityName = value; }
		}

		public string NewValue
		{
			get { return m_newValue; }
			private set { m_newValue = value; }
		}

		public string CurrentValue
		{
			get { return m_currentValue; }
			private set { m_currentValue = value; }
		}

		public string NewType
		{
			get { return m_newType; }
			private set { m_newType = value; }
		}

		public string CurrentType
		{
			get { return m_currentType; }
			private set { m_currentType = value; }
		}
	}

	internal sealed class Status : IStatus
	{
		string m_uniqueIdentifier;
		int m_code;
		string m_message;
		List<IgnoreUnchangedMismatch> m_ignoreUnchangedMismatches = new List<IgnoreUnchangedMismatch>();

		public Status()
		{
		}

		/// <summary>
		/// ID
		/// </summary>
		public string ID
		{
			get { return m_uniqueIdentifier; }
			set { m_uniqueIdentifier = value; }
		}

		/// <summary>
		/// Error code
		/// </summary>
		public int Code
		{
			get { return m_code; }
			set { m_code = value; }
		}

		/// <summary>
		/// Message
		/// </summary>
		public string Message
		{
			get { return m_message; }
			set { m_message = value; }
		}

		/// <summary>
		/// Returns the live list, so callers adding to it change this status directly.
		/// </summary>
		internal IList<IgnoreUnchangedMismatch> IgnoreUnchangedMismatches
		{
			get { return m_ignoreUnchangedMismatches; }
		}

		internal void AddIgnoreUnchangedMismatches(IList<IgnoreUnchangedMismatch> collection)
		{
			// A null collection is skipped; entries are appended without removing duplicates.
			if (collection != null)
				m_ignoreUnchangedMismatches.AddRange(collection);
		}
	}
}
