namespace WelreRio.Dynamics.Gp.Service {
    using System.Web.Services;
    using System.Xml.Serialization;
    using System;
    
    
    public partial class DynamicsGP : System.Web.Services.Protocols.SoapHttpClientProtocol {
        // The completion events' delegate fields, which their add and remove accessors below change.
        private UpdateEmployeeCompletedEventHandler eh;
        private GetEmployeeAddressByKeyCompletedEventHandler ei;
        private GetEmployeeAddressListCompletedEventHandler ej;
        private CreateEmployeeAddressCompletedEventHandler ek;
        private UpdateEmployeeAddressCompletedEventHandler el;
        private DeleteEmployeeAddressCompletedEventHandler em;
        private GetEmployeePayCodeByKeyCompletedEventHandler en;
        private GetEmployeePayCodeListCompletedEventHandler eo;
        private CreateEmployeePayCodeCompletedEventHandler ep;
        private UpdateEmployeePayCodeCompletedEventHandler eq;
        private GetHRRequisitionByKeyCompletedEventHandler er;
        private GetHRRequisitionListCompletedEventHandler es;
        private CreateHRRequisitionCompletedEventHandler et;
        private UpdateHRRequisitionCompletedEventHandler eu;
        private GetSkillByKeyCompletedEventHandler ev;
        private GetSkillListCompletedEventHandler ew;
        private CreateSkillCompletedEventHandler ex;
        private UpdateSkillCompletedEventHandler ey;
        private DeleteSkillCompletedEventHandler ez;
        private GetSkillSetByKeyCompletedEventHandler fa;
        private GetSkillSetListCompletedEventHandler fb;
        private CreateSkillSetCompletedEventHandler fc;
        private UpdateSkillSetCompletedEventHandler fd;
        private GetApplicantByKeyCompletedEventHandler fe;
        private GetApplicantListCompletedEventHandler ff;
        private CreateApplicantCompletedEventHandler fg;
        private UpdateApplicantCompletedEventHandler fh;

        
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

        /// <summary>
        /// Every completion event below follows this pattern: its accessors pass its own backing
        /// field to ChangeHandler, so subscribing and unsubscribing are atomic per event. Pairing
        /// an event with a different field's name would route its subscribers to another
        /// operation's notifications.
        /// </summary>
        public event UpdateEmployeeCompletedEventHandler UpdateEmployeeCompleted {
            // Subscribing the same handler twice adds it twice, and it is then called once for
            // each time it was added.
            add { ChangeHandler(ref eh, value, true); }
            // Each removal takes away only the last matching entry, so a handler added twice must
            // be removed twice.
            remove { ChangeHandler(ref eh, value, false); }
        }

        public event GetEmployeeAddressByKeyCompletedEventHandler GetEmployeeAddressByKeyCompleted {
            add { ChangeHandler(ref ei, value, true); }
            remove { ChangeHandler(ref ei, value, false); }
        }

        public event GetEmployeeAddressListCompletedEventHandler GetEmployeeAddressListCompleted {
            add { ChangeHandler(ref ej, value, true); }
            remove { ChangeHandler(ref ej, value, false); }
        }

        public event CreateEmployeeAddressCompletedEventHandler CreateEmployeeAddressCompleted {
            add { ChangeHandler(ref ek, value, true); }
            remove { ChangeHandler(ref ek, value, false); }
        }

        public event UpdateEmployeeAddressCompletedEventHandler UpdateEmployeeAddressCompleted {
            add { ChangeHandler(ref el, value, true); }
            remove { ChangeHandler(ref el, value, false); }
        }
        
        public event DeleteEmployeeAddressCompletedEventHandler DeleteEmployeeAddressCompleted {
            add { ChangeHandler(ref em, value, true); }
            remove { ChangeHandler(ref em, value, false); }
        }
        
        public event GetEmployeePayCodeByKeyCompletedEventHandler GetEmployeePayCodeByKeyCompleted {
            add { ChangeHandler(ref en, value, true); }
            remove { ChangeHandler(ref en, value, false); }
        }

        public event GetEmployeePayCodeListCompletedEventHandler GetEmployeePayCodeListCompleted {
            add { ChangeHandler(ref eo, value, true); }
            remove { ChangeHandler(ref eo, value, false); }
        }

        public event CreateEmployeePayCodeCompletedEventHandler CreateEmployeePayCodeCompleted {
            add { ChangeHandler(ref ep, value, true); }
            remove { ChangeHandler(ref ep, value, false); }
        }

        public event UpdateEmployeePayCodeCompletedEventHandler UpdateEmployeePayCodeCompleted {
            add { ChangeHandler(ref eq, value, true); }
            remove { ChangeHandler(ref eq, value, false); }
        }

        public event GetHRRequisitionByKeyCompletedEventHandler GetHRRequisitionByKeyCompleted {
            add { ChangeHandler(ref er, value, true); }
            remove { ChangeHandler(ref er, value, false); }
        }

        public event GetHRRequisitionListCompletedEventHandler GetHRRequisitionListCompleted {
            add { ChangeHandler(ref es, value, true); }
            remove { ChangeHandler(ref es, value, false); }
        }

        public event CreateHRRequisitionCompletedEventHandler CreateHRRequisitionCompleted {
            add { ChangeHandler(ref et, value, true); }
            remove { ChangeHandler(ref et, value, false); }
        }

        public event UpdateHRRequisitionCompletedEventHandler UpdateHRRequisitionCompleted {
            add { ChangeHandler(ref eu, value, true); }
            remove { ChangeHandler(ref eu, value, false); }
        }

        public event GetSkillByKeyCompletedEventHandler GetSkillByKeyCompleted {
            add { ChangeHandler(ref ev, value, true); }
            remove { ChangeHandler(ref ev, value, false); }
        }

        public event GetSkillListCompletedEventHandler GetSkillListCompleted {
            add { ChangeHandler(ref ew, value, true); }
            remove { ChangeHandler(ref ew, value, false); }
        }

        public event CreateSkillCompletedEventHandler CreateSkillCompleted {
            add { ChangeHandler(ref ex, value, true); }
            remove { ChangeHandler(ref ex, value, false); }
        }

        public event UpdateSkillCompletedEventHandler UpdateSkillCompleted {
            add { ChangeHandler(ref ey, value, true); }
            remove { ChangeHandler(ref ey, value, false); }
        }

        public event DeleteSkillCompletedEventHandler DeleteSkillCompleted {
            add { ChangeHandler(ref ez, value, true); }
            remove { ChangeHandler(ref ez, value, false); }
        }

        public event GetSkillSetByKeyCompletedEventHandler GetSkillSetByKeyCompleted {
            add { ChangeHandler(ref fa, value, true); }
            remove { ChangeHandler(ref fa, value, false); }
        }

        public event GetSkillSetListCompletedEventHandler GetSkillSetListCompleted {
            add { ChangeHandler(ref fb, value, true); }
            remove { ChangeHandler(ref fb, value, false); }
        }

        public event CreateSkillSetCompletedEventHandler CreateSkillSetCompleted {
            add { ChangeHandler(ref fc, value, true); }
            remove { ChangeHandler(ref fc, value, false); }
        }

        public event UpdateSkillSetCompletedEventHandler UpdateSkillSetCompleted {
            add { ChangeHandler(ref fd, value, true); }
            remove { ChangeHandler(ref fd, value, false); }
        }

        public event GetApplicantByKeyCompletedEventHandler GetApplicantByKeyCompleted {
            add { ChangeHandler(ref fe, value, true); }
            remove { ChangeHandler(ref fe, value, false); }
        }

        public event GetApplicantListCompletedEventHandler GetApplicantListCompleted {
            add { ChangeHandler(ref ff, value, true); }
            remove { ChangeHandler(ref ff, value, false); }
        }

        public event CreateApplicantCompletedEventHandler CreateApplicantCompleted {
            add { ChangeHandler(ref fg, value, true); }
            remove { ChangeHandler(ref fg, value, false); }
        }

        public event UpdateApplicantCompletedEventHandler UpdateApplicantCompleted {
            add { ChangeHandler(ref fh, value, true); }
            remove { ChangeHandler(ref fh, value, false); }
        }
    }
}
