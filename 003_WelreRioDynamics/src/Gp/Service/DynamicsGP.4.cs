namespace WelreRio.Dynamics.Gp.Service
{
	public partial class DynamicsGP : System.Web.Services.Protocols.SoapHttpClientProtocol {
        /// <summary>
        /// Lock-free add for an event backing field. T must be a delegate type; the casts through
        /// object fail at run time for any other reference type. Delegates are immutable, so each
        /// pass builds a new list rather than changing the shared one.
        /// </summary>
        private static void CombineHandler<T>(ref T field, T value) where T : class {
            // One volatile-free read is enough here. A stale value only costs an extra loop pass,
            // because CompareExchange returns the field's actual contents.
            T current = field;
            T previous;
            do {
                previous = current;
                // Delegate.Combine appends value after previous, so handlers run in subscription
                // order. A null previous (no subscribers yet) yields value itself, and a null
                // value leaves the list unchanged.
                T combined = (T)(object)System.Delegate.Combine((System.Delegate)(object)previous, (System.Delegate)(object)value);
                // The new list is published only if the field still holds the snapshot this pass
                // read. If another thread swapped it in the meantime, current comes back different
                // and the loop retries on that newer list, so no concurrent subscription is lost.
                current = System.Threading.Interlocked.CompareExchange<T>(ref field, combined, previous);
            } while (current != previous);
        }

        /// <summary>
        /// Lock-free counterpart of CombineHandler, with the same delegate-type requirement on T.
        /// </summary>
        private static void RemoveHandler<T>(ref T field, T value) where T : class {
            T current = field;
            T previous;
            do {
                previous = current;
                // Delegate.Remove takes out only the last matching occurrence of value. A handler
                // that was added twice stays subscribed once. An unknown handler leaves the list
                // as it was, and removing the sole handler yields null, which is the "no
                // subscribers" state.
                T remaining = (T)(object)System.Delegate.Remove((System.Delegate)(object)previous, (System.Delegate)(object)value);
                // The same compare-and-retry as in CombineHandler. Without it, a removal racing
                // with an add could write back a stale list and drop the other thread's change.
                current = System.Threading.Interlocked.CompareExchange<T>(ref field, remaining, previous);
            } while (current != previous);
        }

        /// <remarks/>
        public event DeleteApplicantCompletedEventHandler DeleteApplicantCompleted;
        /// <remarks/>
        public event GetApplicantApplicationByKeyCompletedEventHandler GetApplicantApplicationByKeyCompleted;
        /// <remarks/>
        public event GetApplicantApplicationListCompletedEventHandler GetApplicantApplicationListCompleted;
        /// <remarks/>
        public event DeleteApplicantApplicationCompletedEventHandler DeleteApplicantApplicationCompleted;
        /// <remarks/>
        public event GetApplicantEducationByKeyCompletedEventHandler GetApplicantEducationByKeyCompleted;
        /// <remarks/>
        public event GetApplicantEducationListCompletedEventHandler GetApplicantEducationListCompleted;
        /// <remarks/>
        public event CreateApplicantEducationCompletedEventHandler CreateApplicantEducationCompleted;
        /// <remarks/>
        public event UpdateApplicantEducationCompletedEventHandler UpdateApplicantEducationCompleted;
        /// <remarks/>
        public event DeleteApplicantEducationCompletedEventHandler DeleteApplicantEducationCompleted;
        /// <remarks/>
        public event GetApplicantReferenceByKeyCompletedEventHandler GetApplicantReferenceByKeyCompleted;
        /// <remarks/>
        public event GetApplicantReferenceListCompletedEventHandler GetApplicantReferenceListCompleted;
        /// <remarks/>
        public event CreateApplicantReferenceCompletedEventHandler CreateApplicantReferenceCompleted;
        /// <remarks/>
        public event UpdateApplicantReferenceCompletedEventHandler UpdateApplicantReferenceCompleted;
        /// <remarks/>
        public event DeleteApplicantReferenceCompletedEventHandler DeleteApplicantReferenceCompleted;
        /// <remarks/>
        public event GetApplicantInterviewByKeyCompletedEventHandler GetApplicantInterviewByKeyCompleted;
        /// <remarks/>
        public event GetApplicantInterviewListCompletedEventHandler GetApplicantInterviewListCompleted;
        /// <remarks/>
        public event CreateApplicantInterviewCompletedEventHandler CreateApplicantInterviewCompleted;
        /// <remarks/>
        public event UpdateApplicantInterviewCompletedEventHandler UpdateApplicantInterviewCompleted;
        /// <remarks/>
        public event DeleteApplicantInterviewCompletedEventHandler DeleteApplicantInterviewCompleted;
        /// <remarks/>
        public event GetApplicantTestByKeyCompletedEventHandler GetApplicantTestByKeyCompleted;
        /// <remarks/>
        public event GetApplicantTestListCompletedEventHandler GetApplicantTestListCompleted;
        /// <remarks/>
        public event CreateApplicantTestCompletedEventHandler CreateApplicantTestCompleted;
        /// <remarks/>
        public event UpdateApplicantTestCompletedEventHandler UpdateApplicantTestCompleted;
        /// <remarks/>
        public event DeleteApplicantTestCompletedEventHandler DeleteApplicantTestCompleted;
        /// <remarks/>
        public event GetApplicantWorkHistoryByKeyCompletedEventHandler GetApplicantWorkHistoryByKeyCompleted;
        /// <remarks/>
        public event GetApplicantWorkHistoryListCompletedEventHandler GetApplicantWorkHistoryListCompleted;
    }
}
