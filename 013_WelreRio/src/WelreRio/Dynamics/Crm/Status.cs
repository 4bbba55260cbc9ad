/*
 * Carries the outcome of an operation as an id, a numeric code and a message, plus a growing list
 * of mismatch records. Each IgnoreUnchangedMismatch holds one entity attribute, identified by
 * entity name, id and attribute name, with its old and new values as text and the runtime type
 * names of the raw values. A record is filled entirely by its constructor and its setters are
 * private, so it does not change afterwards. Status gathers these records in batches through
 * AddIgnoreUnchangedMismatches.
 */
using System;
using System.Collections.Generic;

namespace WelreRio.Dynamics.Crm
{
	#region Types
	#region Class IgnoreUnchangedMismatch
	internal sealed class IgnoreUnchangedMismatch
	{
		#region Construction
		/// <summary>
		/// For each side, a null raw value replaces both the text and the type name with the same
		/// fixed placeholder, discarding the text that was passed in. Otherwise the text is kept as
		/// given and only the type name comes from the raw object.
		/// </summary>
		public IgnoreUnchangedMismatch(string entityName, Guid entityId,
			string attributeName, string oldValue, string newValue, object rawOldValue, object rawNewValue)
		{
			this.EntityName = entityName;
			this.EntityId = entityId;
			this.AttributeName = attributeName;
			this.OldValue = (rawOldValue == null ? af.S.A.bme(-516164741) : oldValue);
			this.NewValue = (rawNewValue == null ? af.S.A.bme(-516164741) : newValue);
			// FullName of the runtime type, so a boxed int gives System.Int32.
			this.RawOldValueType = (rawOldValue == null ? af.S.A.bme(-516164741) : rawOldValue.GetType().FullName);
			this.RawNewValueType = (rawNewValue == null ? af.S.A.bme(-516164741) : rawNewValue.GetType().FullName);
		}
		#endregion
		#region Members
		private string _EntityName;
		private Guid _EntityId;
		private string _AttributeName;
		private string _OldValue;
		private string _NewValue;
		private string _RawOldValueType;
		private string _RawNewValueType;
		#endregion

		#region Properties
		public string EntityName
        {
            get { return _EntityName; }
            private set { _EntityName = value; }
        }
        public Guid EntityId
        {
            get { return _EntityId; }
            private set { _EntityId = value; }
        }
        public string AttributeName
        {
            get { return _AttributeName; }
            private set { _AttributeName = value; }
        }
        public string OldValue
        {
            get { return _OldValue; }
            private set { _OldValue = value; }
        }
        public string NewValue
        {
            get { return _NewValue; }
            private set { _NewValue = value; }
        }
        public string RawOldValueType
        {
            get { return _RawOldValueType; }
            private set { _RawOldValueType = value; }
        }
        public string RawNewValueType
        {
            get { return _RawNewValueType; }
            private set { _RawNewValueType = value; }
        }
		#endregion
	}
	#endregion
	#region Class Status
	internal sealed class Status : IStatus
	{
		#region Members
		private string id;
        private int code;
        private string message;
		/// <summary>
		/// Created along with the instance and never replaced, so IgnoreUnchangedMismatches hands
		/// out this live list and callers can change it directly.
		/// </summary>
		private List<IgnoreUnchangedMismatch> ignoreUnchangedMismatches = new List<IgnoreUnchangedMismatch>();
		#endregion

		#region Construction
		public Status()
		{
		}
		#endregion

		#region Properties
		public string ID
        {
            get { return id; }
            set { id = value; }
        }
        public int Code
        {
            get { return code; }
            set { code = value; }
        }
        public string Message
        {
            get { return message; }
            set { message = value; }
        }
		internal IList<IgnoreUnchangedMismatch> IgnoreUnchangedMismatches
		{
			get { return ignoreUnchangedMismatches; }
		}
		#endregion
		#region Class Functions
		/// <summary>
		/// A null argument is a no-op. Entries are appended in order and duplicates are not
		/// filtered out.
		/// </summary>
		internal void AddIgnoreUnchangedMismatches(IList<IgnoreUnchangedMismatch> msgs)
		{
			if(msgs == null)
				return;

			ignoreUnchangedMismatches.AddRange(msgs);
		}
		#endregion
	}
	#endregion
	#endregion
}
