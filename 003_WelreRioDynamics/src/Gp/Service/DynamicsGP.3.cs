namespace WelreRio.Dynamics.Gp.Service {
    using System.Web.Services;
    using System.Xml.Serialization;
    using System;
    
    
    public partial class DynamicsGP : System.Web.Services.Protocols.SoapHttpClientProtocol {
        
        /// <summary>
        /// Adds or removes a subscriber on the given backing delegate field without a lock,
        /// retrying until no other thread has changed the field in between. T is a delegate type in
        /// every caller here; the class constraint allows the CompareExchange and the as casts.
        /// </summary>
        private static void ChangeHandler<T>(ref T handler, T value, bool subscribe) where T : class {
            // Reads the field once so the loop starts from a single snapshot rather than rereading
            // a value another thread may be writing.
            T current = handler;
            T original;
            do {
                // Each pass builds the new list from the snapshot it last saw, so a subscriber
                // added or removed by another thread since then is never lost.
                original = current;
                // Combine and Remove return a new delegate and leave the snapshot unchanged.
                // Combine with a null side returns the other side, so the first subscriber becomes
                // the whole list. Remove of a handler that was never added returns the list
                // unchanged, and removing the last one gives null.
                Delegate changed = subscribe
                    ? Delegate.Combine(original as Delegate, value as Delegate)
                    : Delegate.Remove(original as Delegate, value as Delegate);
                // Stores the new list only if the field still holds the snapshot; otherwise it
                // returns the newer value, which becomes the next snapshot. For example, if two
                // threads both read A and both try to add one handler, only one store succeeds and
                // the other thread retries from the updated list.
                current = System.Threading.Interlocked.CompareExchange(ref handler, changed as T, original);
            } while (current != original);
        }

        public event UpdateEmployeeCompletedEventHandler UpdateEmployeeCompleted;

        public event GetEmployeeAddressByKeyCompletedEventHandler GetEmployeeAddressByKeyCompleted;

        public event GetEmployeeAddressListCompletedEventHandler GetEmployeeAddressListCompleted;

        public event CreateEmployeeAddressCompletedEventHandler CreateEmployeeAddressCompleted;

        public event UpdateEmployeeAddressCompletedEventHandler UpdateEmployeeAddressCompleted;
        
        public event DeleteEmployeeAddressCompletedEventHandler DeleteEmployeeAddressCompleted;
        
        public event GetEmployeePayCodeByKeyCompletedEventHandler GetEmployeePayCodeByKeyCompleted;

        public event GetEmployeePayCodeListCompletedEventHandler GetEmployeePayCodeListCompleted;

        public event CreateEmployeePayCodeCompletedEventHandler CreateEmployeePayCodeCompleted;

        public event UpdateEmployeePayCodeCompletedEventHandler UpdateEmployeePayCodeCompleted;

        public event GetHRRequisitionByKeyCompletedEventHandler GetHRRequisitionByKeyCompleted;

        public event GetHRRequisitionListCompletedEventHandler GetHRRequisitionListCompleted;

        public event CreateHRRequisitionCompletedEventHandler CreateHRRequisitionCompleted;

        public event UpdateHRRequisitionCompletedEventHandler UpdateHRRequisitionCompleted;

        public event GetSkillByKeyCompletedEventHandler GetSkillByKeyCompleted;

        public event GetSkillListCompletedEventHandler GetSkillListCompleted;

        public event CreateSkillCompletedEventHandler CreateSkillCompleted;

        public event UpdateSkillCompletedEventHandler UpdateSkillCompleted;

        public event DeleteSkillCompletedEventHandler DeleteSkillCompleted;

        public event GetSkillSetByKeyCompletedEventHandler GetSkillSetByKeyCompleted;

        public event GetSkillSetListCompletedEventHandler GetSkillSetListCompleted;

        public event CreateSkillSetCompletedEventHandler CreateSkillSetCompleted;

        public event UpdateSkillSetCompletedEventHandler UpdateSkillSetCompleted;

        public event GetApplicantByKeyCompletedEventHandler GetApplicantByKeyCompleted;

        public event GetApplicantListCompletedEventHandler GetApplicantListCompleted;

        public event CreateApplicantCompletedEventHandler CreateApplicantCompleted;

        public event UpdateApplicantCompletedEventHandler UpdateApplicantCompleted;
    }
}
