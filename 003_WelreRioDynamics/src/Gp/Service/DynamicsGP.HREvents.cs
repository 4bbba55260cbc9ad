/*
 * Holds one private delegate field for each completion event of a SOAP client class derived from
 * SoapHttpClientProtocol, and exposes each field as a public event with hand-written add and
 * remove accessors. Every accessor forwards to the static ChangeHandler helper. It passes the
 * backing field by reference and a flag that chooses subscribing or unsubscribing. The helper
 * updates the field with a compare-and-swap retry loop instead of a lock, so subscribers on
 * different threads cannot overwrite each other's changes. Each event touches only its own field.
 */
namespace WelreRio.Dynamics.Gp.Service {
    using System.Web.Services;
    using System.Xml.Serialization;
    using System;
    
    
    public partial class DynamicsGP : System.Web.Services.Protocols.SoapHttpClientProtocol {
        // The completion events' delegate fields, which their add and remove accessors below change.
        private UpdateEmployeeCompletedEventHandler updateEmployeeCompleted;
        /// <summary>
        /// Each field starts as null, meaning no subscribers. It holds a multicast delegate once
        /// handlers are added and goes back to null when the last one is removed, so code that
        /// invokes a field needs a null check first.
        /// </summary>
        private GetEmployeeAddressByKeyCompletedEventHandler getEmployeeAddressByKeyCompleted;
        private GetEmployeeAddressListCompletedEventHandler getEmployeeAddressListCompleted;
        private CreateEmployeeAddressCompletedEventHandler createEmployeeAddressCompleted;
        private UpdateEmployeeAddressCompletedEventHandler updateEmployeeAddressCompleted;
        private DeleteEmployeeAddressCompletedEventHandler deleteEmployeeAddressCompleted;
        private GetEmployeePayCodeByKeyCompletedEventHandler getEmployeePayCodeByKeyCompleted;
        private GetEmployeePayCodeListCompletedEventHandler getEmployeePayCodeListCompleted;
        private CreateEmployeePayCodeCompletedEventHandler createEmployeePayCodeCompleted;
        private UpdateEmployeePayCodeCompletedEventHandler updateEmployeePayCodeCompleted;
        private GetHRRequisitionByKeyCompletedEventHandler getHRRequisitionByKeyCompleted;
        private GetHRRequisitionListCompletedEventHandler getHRRequisitionListCompleted;
        private CreateHRRequisitionCompletedEventHandler createHRRequisitionCompleted;
        private UpdateHRRequisitionCompletedEventHandler updateHRRequisitionCompleted;
        private GetSkillByKeyCompletedEventHandler getSkillByKeyCompleted;
        private GetSkillListCompletedEventHandler getSkillListCompleted;
        private CreateSkillCompletedEventHandler createSkillCompleted;
        private UpdateSkillCompletedEventHandler updateSkillCompleted;
        private DeleteSkillCompletedEventHandler deleteSkillCompleted;
        private GetSkillSetByKeyCompletedEventHandler getSkillSetByKeyCompleted;
        private GetSkillSetListCompletedEventHandler getSkillSetListCompleted;
        private CreateSkillSetCompletedEventHandler createSkillSetCompleted;
        private UpdateSkillSetCompletedEventHandler updateSkillSetCompleted;
        private GetApplicantByKeyCompletedEventHandler getApplicantByKeyCompleted;
        private GetApplicantListCompletedEventHandler getApplicantListCompleted;
        private CreateApplicantCompletedEventHandler createApplicantCompleted;
        private UpdateApplicantCompletedEventHandler updateApplicantCompleted;

        
        /// <summary>
        /// Stores in handler either its current delegate plus value (subscribe true) or its current
        /// delegate with value taken out (subscribe false). It retries until no other thread has
        /// written the field in between. The class constraint lets T be used with the as casts and
        /// with the generic Interlocked.CompareExchange overload.
        /// </summary>
        private static void ChangeHandler<T>(ref T handler, T value, bool subscribe) where T : class {
            // This is a snapshot of the field. Each pass builds its new value from this copy
            // rather than the live field, so the exchange below can detect a write made meanwhile.
            T current = handler;
            T original;
            do {
                // original is the value this pass assumes the field still holds; on a retry it
                // becomes whatever CompareExchange found there.
                original = current;
                // Combine and Remove build a new delegate and leave the old invocation list
                // untouched. Combine with a null original returns value itself, so the first
                // subscriber is stored as is. Remove drops the last occurrence of value and
                // returns null when nothing is left. If value was never added, Remove returns
                // original, the swap still succeeds and the field keeps its handlers. Adding the
                // same handler twice stores it twice, and one removal takes out one copy.
                Delegate changed = subscribe
                    ? Delegate.Combine(original as Delegate, value as Delegate)
                    : Delegate.Remove(original as Delegate, value as Delegate);
                // CompareExchange writes changed only if the field still refers to original, and
                // it returns what the field held before the call. Example: the field holds A and
                // this call adds B, building A+B. If another thread stored A+C meanwhile, the
                // returned A+C differs from A, so nothing is written and the next pass builds
                // A+C+B from A+C. The loop test is a reference comparison because T has only the
                // class constraint, matching the check CompareExchange makes.
                current = System.Threading.Interlocked.CompareExchange(ref handler, changed as T, original);
            } while (current != original);
        }

        /// <summary>
        /// These accessors replace the compiler's default field-like event. Each one passes its own
        /// backing field and value, with true in add and false in remove.
        /// </summary>
        public event UpdateEmployeeCompletedEventHandler UpdateEmployeeCompleted {
            add { ChangeHandler(ref updateEmployeeCompleted, value, true); }
            remove { ChangeHandler(ref updateEmployeeCompleted, value, false); }
        }

        public event GetEmployeeAddressByKeyCompletedEventHandler GetEmployeeAddressByKeyCompleted {
            add { ChangeHandler(ref getEmployeeAddressByKeyCompleted, value, true); }
            remove { ChangeHandler(ref getEmployeeAddressByKeyCompleted, value, false); }
        }

        public event GetEmployeeAddressListCompletedEventHandler GetEmployeeAddressListCompleted {
            add { ChangeHandler(ref getEmployeeAddressListCompleted, value, true); }
            remove { ChangeHandler(ref getEmployeeAddressListCompleted, value, false); }
        }

        public event CreateEmployeeAddressCompletedEventHandler CreateEmployeeAddressCompleted {
            add { ChangeHandler(ref createEmployeeAddressCompleted, value, true); }
            remove { ChangeHandler(ref createEmployeeAddressCompleted, value, false); }
        }

        public event UpdateEmployeeAddressCompletedEventHandler UpdateEmployeeAddressCompleted {
            add { ChangeHandler(ref updateEmployeeAddressCompleted, value, true); }
            remove { ChangeHandler(ref updateEmployeeAddressCompleted, value, false); }
        }
        
        public event DeleteEmployeeAddressCompletedEventHandler DeleteEmployeeAddressCompleted {
            add { ChangeHandler(ref deleteEmployeeAddressCompleted, value, true); }
            remove { ChangeHandler(ref deleteEmployeeAddressCompleted, value, false); }
        }
        
        public event GetEmployeePayCodeByKeyCompletedEventHandler GetEmployeePayCodeByKeyCompleted {
            add { ChangeHandler(ref getEmployeePayCodeByKeyCompleted, value, true); }
            remove { ChangeHandler(ref getEmployeePayCodeByKeyCompleted, value, false); }
        }

        public event GetEmployeePayCodeListCompletedEventHandler GetEmployeePayCodeListCompleted {
            add { ChangeHandler(ref getEmployeePayCodeListCompleted, value, true); }
            remove { ChangeHandler(ref getEmployeePayCodeListCompleted, value, false); }
        }

        public event CreateEmployeePayCodeCompletedEventHandler CreateEmployeePayCodeCompleted {
            add { ChangeHandler(ref createEmployeePayCodeCompleted, value, true); }
            remove { ChangeHandler(ref createEmployeePayCodeCompleted, value, false); }
        }

        public event UpdateEmployeePayCodeCompletedEventHandler UpdateEmployeePayCodeCompleted {
            add { ChangeHandler(ref updateEmployeePayCodeCompleted, value, true); }
            remove { ChangeHandler(ref updateEmployeePayCodeCompleted, value, false); }
        }

        /// <summary>
        /// The events differ only in delegate type and backing field. A new event follows the same
        /// pattern: a private field of its delegate type and the same pair of ChangeHandler calls,
        /// with true only in add.
        /// </summary>
        public event GetHRRequisitionByKeyCompletedEventHandler GetHRRequisitionByKeyCompleted {
            add { ChangeHandler(ref getHRRequisitionByKeyCompleted, value, true); }
            remove { ChangeHandler(ref getHRRequisitionByKeyCompleted, value, false); }
        }

        public event GetHRRequisitionListCompletedEventHandler GetHRRequisitionListCompleted {
            add { ChangeHandler(ref getHRRequisitionListCompleted, value, true); }
            remove { ChangeHandler(ref getHRRequisitionListCompleted, value, false); }
        }

        public event CreateHRRequisitionCompletedEventHandler CreateHRRequisitionCompleted {
            add { ChangeHandler(ref createHRRequisitionCompleted, value, true); }
            remove { ChangeHandler(ref createHRRequisitionCompleted, value, false); }
        }

        public event UpdateHRRequisitionCompletedEventHandler UpdateHRRequisitionCompleted {
            add { ChangeHandler(ref updateHRRequisitionCompleted, value, true); }
            remove { ChangeHandler(ref updateHRRequisitionCompleted, value, false); }
        }

        public event GetSkillByKeyCompletedEventHandler GetSkillByKeyCompleted {
            add { ChangeHandler(ref getSkillByKeyCompleted, value, true); }
            remove { ChangeHandler(ref getSkillByKeyCompleted, value, false); }
        }

        public event GetSkillListCompletedEventHandler GetSkillListCompleted {
            add { ChangeHandler(ref getSkillListCompleted, value, true); }
            remove { ChangeHandler(ref getSkillListCompleted, value, false); }
        }

        public event CreateSkillCompletedEventHandler CreateSkillCompleted {
            add { ChangeHandler(ref createSkillCompleted, value, true); }
            remove { ChangeHandler(ref createSkillCompleted, value, false); }
        }

        public event UpdateSkillCompletedEventHandler UpdateSkillCompleted {
            add { ChangeHandler(ref updateSkillCompleted, value, true); }
            remove { ChangeHandler(ref updateSkillCompleted, value, false); }
        }

        /// <summary>
        /// Passing a null handler to add or remove changes nothing, because Combine and Remove
        /// return the other operand when one side is null.
        /// </summary>
        public event DeleteSkillCompletedEventHandler DeleteSkillCompleted {
            add { ChangeHandler(ref deleteSkillCompleted, value, true); }
            remove { ChangeHandler(ref deleteSkillCompleted, value, false); }
        }

        public event GetSkillSetByKeyCompletedEventHandler GetSkillSetByKeyCompleted {
            add { ChangeHandler(ref getSkillSetByKeyCompleted, value, true); }
            remove { ChangeHandler(ref getSkillSetByKeyCompleted, value, false); }
        }

        public event GetSkillSetListCompletedEventHandler GetSkillSetListCompleted {
            add { ChangeHandler(ref getSkillSetListCompleted, value, true); }
            remove { ChangeHandler(ref getSkillSetListCompleted, value, false); }
        }

        public event CreateSkillSetCompletedEventHandler CreateSkillSetCompleted {
            add { ChangeHandler(ref createSkillSetCompleted, value, true); }
            remove { ChangeHandler(ref createSkillSetCompleted, value, false); }
        }

        public event UpdateSkillSetCompletedEventHandler UpdateSkillSetCompleted {
            add { ChangeHandler(ref updateSkillSetCompleted, value, true); }
            remove { ChangeHandler(ref updateSkillSetCompleted, value, false); }
        }

        public event GetApplicantByKeyCompletedEventHandler GetApplicantByKeyCompleted {
            add { ChangeHandler(ref getApplicantByKeyCompleted, value, true); }
            remove { ChangeHandler(ref getApplicantByKeyCompleted, value, false); }
        }

        public event GetApplicantListCompletedEventHandler GetApplicantListCompleted {
            add { ChangeHandler(ref getApplicantListCompleted, value, true); }
            remove { ChangeHandler(ref getApplicantListCompleted, value, false); }
        }

        public event CreateApplicantCompletedEventHandler CreateApplicantCompleted {
            add { ChangeHandler(ref createApplicantCompleted, value, true); }
            remove { ChangeHandler(ref createApplicantCompleted, value, false); }
        }

        /// <summary>
        /// Removing a handler that was never added, or removing from an event with no subscribers,
        /// leaves the field as it was without throwing.
        /// </summary>
        public event UpdateApplicantCompletedEventHandler UpdateApplicantCompleted {
            add { ChangeHandler(ref updateApplicantCompleted, value, true); }
            remove { ChangeHandler(ref updateApplicantCompleted, value, false); }
        }
    }
}
