/*
 * Keeps the subscriber lists for the completion events of applicant-related asynchronous
 * operations on a SOAP web-service client. Each event's add and remove accessors pass the event's
 * own private delegate field by reference to one of two shared helpers. The helpers update that
 * field without locks, retrying until their change lands on the value they read, so threads can
 * subscribe and unsubscribe at once without losing each other's handlers. A null field means the
 * event has no subscribers.
 */
namespace WelreRio.Dynamics.Gp.Service
{
	public partial class DynamicsGP : System.Web.Services.Protocols.SoapHttpClientProtocol {
        // The completion events' delegate fields, which their add and remove accessors below change.
        private DeleteApplicantCompletedEventHandler deleteApplicantCompleted;
        private GetApplicantApplicationByKeyCompletedEventHandler getApplicantApplicationByKeyCompleted;
        private GetApplicantApplicationListCompletedEventHandler getApplicantApplicationListCompleted;
        private DeleteApplicantApplicationCompletedEventHandler deleteApplicantApplicationCompleted;
        private GetApplicantEducationByKeyCompletedEventHandler getApplicantEducationByKeyCompleted;
        private GetApplicantEducationListCompletedEventHandler getApplicantEducationListCompleted;
        private CreateApplicantEducationCompletedEventHandler createApplicantEducationCompleted;
        private UpdateApplicantEducationCompletedEventHandler updateApplicantEducationCompleted;
        private DeleteApplicantEducationCompletedEventHandler deleteApplicantEducationCompleted;
        private GetApplicantReferenceByKeyCompletedEventHandler getApplicantReferenceByKeyCompleted;
        private GetApplicantReferenceListCompletedEventHandler getApplicantReferenceListCompleted;
        private CreateApplicantReferenceCompletedEventHandler createApplicantReferenceCompleted;
        private UpdateApplicantReferenceCompletedEventHandler updateApplicantReferenceCompleted;
        private DeleteApplicantReferenceCompletedEventHandler deleteApplicantReferenceCompleted;
        private GetApplicantInterviewByKeyCompletedEventHandler getApplicantInterviewByKeyCompleted;
        private GetApplicantInterviewListCompletedEventHandler getApplicantInterviewListCompleted;
        private CreateApplicantInterviewCompletedEventHandler createApplicantInterviewCompleted;
        private UpdateApplicantInterviewCompletedEventHandler updateApplicantInterviewCompleted;
        private DeleteApplicantInterviewCompletedEventHandler deleteApplicantInterviewCompleted;
        private GetApplicantTestByKeyCompletedEventHandler getApplicantTestByKeyCompleted;
        private GetApplicantTestListCompletedEventHandler getApplicantTestListCompleted;
        private CreateApplicantTestCompletedEventHandler createApplicantTestCompleted;
        private UpdateApplicantTestCompletedEventHandler updateApplicantTestCompleted;
        private DeleteApplicantTestCompletedEventHandler deleteApplicantTestCompleted;
        private GetApplicantWorkHistoryByKeyCompletedEventHandler getApplicantWorkHistoryByKeyCompleted;
        /// <summary>
        /// Each field starts null; it becomes non-null after the first subscription and returns to
        /// null once its last handler is removed, because Delegate.Remove yields null when nothing
        /// is left.
        /// </summary>
        private GetApplicantWorkHistoryListCompletedEventHandler getApplicantWorkHistoryListCompleted;

        /// <summary>
        /// Adds value to the delegate in field with a compare-and-swap retry loop; the class
        /// constraint is required because Interlocked.CompareExchange&lt;T&gt; accepts only
        /// reference types.
        /// </summary>
        private static void CombineHandler<T>(ref T field, T value) where T : class {
            // The field is read once before the loop; later passes take their starting value from
            // what CompareExchange reports instead of reading the field again.
            T current = field;
            T previous;
            do {
                previous = current;
                // Delegates are immutable, so Combine builds a new instance holding previous's
                // handlers followed by value; with previous null it returns value itself, and with
                // value null it returns previous. The casts through object are needed because a
                // generic T cannot be cast straight to Delegate.
                T combined = (T)(object)System.Delegate.Combine((System.Delegate)(object)previous, (System.Delegate)(object)value);
                // The new delegate is stored only if the field still holds previous, and the value
                // actually found is returned either way. Example: thread A reads null and builds
                // h1 while thread B stores h2 first; A's exchange fails and returns h2, so A
                // retries with previous = h2 and stores h2+h1, keeping both handlers.
                current = System.Threading.Interlocked.CompareExchange<T>(ref field, combined, previous);
            } while (current != previous);
        }

        /// <summary>
        /// Takes value out of the delegate in field with the same compare-and-swap retry loop as
        /// CombineHandler, so a removal that races with an add or another removal is recomputed
        /// rather than overwriting the other thread's result.
        /// </summary>
        private static void RemoveHandler<T>(ref T field, T value) where T : class {
            T current = field;
            T previous;
            do {
                previous = current;
                // Remove drops the last occurrence of value's invocation list from previous. If
                // value is not present, or is null, previous comes back unchanged; if value was
                // the only handler, the result is null.
                T remaining = (T)(object)System.Delegate.Remove((System.Delegate)(object)previous, (System.Delegate)(object)value);
                // Reference comparison in the loop condition is what detects interference: any
                // successful add or remove by another thread puts a different delegate instance in
                // the field, forcing a retry with that newer value.
                current = System.Threading.Interlocked.CompareExchange<T>(ref field, remaining, previous);
            } while (current != previous);
        }

        /// <remarks/>
        public event DeleteApplicantCompletedEventHandler DeleteApplicantCompleted {
            // Subscribing the same handler twice stores it twice, so it runs twice per completion,
            // and one removal takes away only one of the copies.
            add { CombineHandler(ref deleteApplicantCompleted, value); }
            // Removing a handler that was never added still goes through the exchange; it writes
            // back the same reference and the loop ends after one pass.
            remove { RemoveHandler(ref deleteApplicantCompleted, value); }
        }
        /// <remarks/>
        public event GetApplicantApplicationByKeyCompletedEventHandler GetApplicantApplicationByKeyCompleted {
            add { CombineHandler(ref getApplicantApplicationByKeyCompleted, value); }
            remove { RemoveHandler(ref getApplicantApplicationByKeyCompleted, value); }
        }
        /// <remarks/>
        public event GetApplicantApplicationListCompletedEventHandler GetApplicantApplicationListCompleted {
            add { CombineHandler(ref getApplicantApplicationListCompleted, value); }
            remove { RemoveHandler(ref getApplicantApplicationListCompleted, value); }
        }
        /// <remarks/>
        public event DeleteApplicantApplicationCompletedEventHandler DeleteApplicantApplicationCompleted {
            add { CombineHandler(ref deleteApplicantApplicationCompleted, value); }
            remove { RemoveHandler(ref deleteApplicantApplicationCompleted, value); }
        }
        /// <remarks/>
        public event GetApplicantEducationByKeyCompletedEventHandler GetApplicantEducationByKeyCompleted {
            add { CombineHandler(ref getApplicantEducationByKeyCompleted, value); }
            remove { RemoveHandler(ref getApplicantEducationByKeyCompleted, value); }
        }
        /// <remarks/>
        public event GetApplicantEducationListCompletedEventHandler GetApplicantEducationListCompleted {
            add { CombineHandler(ref getApplicantEducationListCompleted, value); }
            remove { RemoveHandler(ref getApplicantEducationListCompleted, value); }
        }
        /// <remarks/>
        public event CreateApplicantEducationCompletedEventHandler CreateApplicantEducationCompleted {
            add { CombineHandler(ref createApplicantEducationCompleted, value); }
            remove { RemoveHandler(ref createApplicantEducationCompleted, value); }
        }
        /// <remarks/>
        public event UpdateApplicantEducationCompletedEventHandler UpdateApplicantEducationCompleted {
            add { CombineHandler(ref updateApplicantEducationCompleted, value); }
            remove { RemoveHandler(ref updateApplicantEducationCompleted, value); }
        }
        /// <remarks/>
        public event DeleteApplicantEducationCompletedEventHandler DeleteApplicantEducationCompleted {
            add { CombineHandler(ref deleteApplicantEducationCompleted, value); }
            remove { RemoveHandler(ref deleteApplicantEducationCompleted, value); }
        }
        /// <remarks/>
        public event GetApplicantReferenceByKeyCompletedEventHandler GetApplicantReferenceByKeyCompleted {
            // Like every event here, handlers run in the order they were subscribed, because
            // Combine appends each new handler after the existing ones.
            add { CombineHandler(ref getApplicantReferenceByKeyCompleted, value); }
            remove { RemoveHandler(ref getApplicantReferenceByKeyCompleted, value); }
        }
        /// <remarks/>
        public event GetApplicantReferenceListCompletedEventHandler GetApplicantReferenceListCompleted {
            add { CombineHandler(ref getApplicantReferenceListCompleted, value); }
            remove { RemoveHandler(ref getApplicantReferenceListCompleted, value); }
        }
        /// <remarks/>
        public event CreateApplicantReferenceCompletedEventHandler CreateApplicantReferenceCompleted {
            add { CombineHandler(ref createApplicantReferenceCompleted, value); }
            remove { RemoveHandler(ref createApplicantReferenceCompleted, value); }
        }
        /// <remarks/>
        public event UpdateApplicantReferenceCompletedEventHandler UpdateApplicantReferenceCompleted {
            add { CombineHandler(ref updateApplicantReferenceCompleted, value); }
            remove { RemoveHandler(ref updateApplicantReferenceCompleted, value); }
        }
        /// <remarks/>
        public event DeleteApplicantReferenceCompletedEventHandler DeleteApplicantReferenceCompleted {
            add { CombineHandler(ref deleteApplicantReferenceCompleted, value); }
            remove { RemoveHandler(ref deleteApplicantReferenceCompleted, value); }
        }
        /// <remarks/>
        public event GetApplicantInterviewByKeyCompletedEventHandler GetApplicantInterviewByKeyCompleted {
            add { CombineHandler(ref getApplicantInterviewByKeyCompleted, value); }
            remove { RemoveHandler(ref getApplicantInterviewByKeyCompleted, value); }
        }
        /// <remarks/>
        public event GetApplicantInterviewListCompletedEventHandler GetApplicantInterviewListCompleted {
            add { CombineHandler(ref getApplicantInterviewListCompleted, value); }
            remove { RemoveHandler(ref getApplicantInterviewListCompleted, value); }
        }
        /// <remarks/>
        public event CreateApplicantInterviewCompletedEventHandler CreateApplicantInterviewCompleted {
            add { CombineHandler(ref createApplicantInterviewCompleted, value); }
            remove { RemoveHandler(ref createApplicantInterviewCompleted, value); }
        }
        /// <remarks/>
        public event UpdateApplicantInterviewCompletedEventHandler UpdateApplicantInterviewCompleted {
            add { CombineHandler(ref updateApplicantInterviewCompleted, value); }
            remove { RemoveHandler(ref updateApplicantInterviewCompleted, value); }
        }
        /// <remarks/>
        public event DeleteApplicantInterviewCompletedEventHandler DeleteApplicantInterviewCompleted {
            add { CombineHandler(ref deleteApplicantInterviewCompleted, value); }
            remove { RemoveHandler(ref deleteApplicantInterviewCompleted, value); }
        }
        /// <remarks/>
        public event GetApplicantTestByKeyCompletedEventHandler GetApplicantTestByKeyCompleted {
            // Each accessor passes only its own field, so changes to one event's subscribers never
            // affect another event even when both change at the same moment.
            add { CombineHandler(ref getApplicantTestByKeyCompleted, value); }
            remove { RemoveHandler(ref getApplicantTestByKeyCompleted, value); }
        }
        /// <remarks/>
        public event GetApplicantTestListCompletedEventHandler GetApplicantTestListCompleted {
            add { CombineHandler(ref getApplicantTestListCompleted, value); }
            remove { RemoveHandler(ref getApplicantTestListCompleted, value); }
        }
        /// <remarks/>
        public event CreateApplicantTestCompletedEventHandler CreateApplicantTestCompleted {
            add { CombineHandler(ref createApplicantTestCompleted, value); }
            remove { RemoveHandler(ref createApplicantTestCompleted, value); }
        }
        /// <remarks/>
        public event UpdateApplicantTestCompletedEventHandler UpdateApplicantTestCompleted {
            add { CombineHandler(ref updateApplicantTestCompleted, value); }
            remove { RemoveHandler(ref updateApplicantTestCompleted, value); }
        }
        /// <remarks/>
        public event DeleteApplicantTestCompletedEventHandler DeleteApplicantTestCompleted {
            add { CombineHandler(ref deleteApplicantTestCompleted, value); }
            remove { RemoveHandler(ref deleteApplicantTestCompleted, value); }
        }
        /// <remarks/>
        public event GetApplicantWorkHistoryByKeyCompletedEventHandler GetApplicantWorkHistoryByKeyCompleted {
            add { CombineHandler(ref getApplicantWorkHistoryByKeyCompleted, value); }
            remove { RemoveHandler(ref getApplicantWorkHistoryByKeyCompleted, value); }
        }
        /// <remarks/>
        public event GetApplicantWorkHistoryListCompletedEventHandler GetApplicantWorkHistoryListCompleted {
            // A handler stays referenced by this client until it is removed with the matching
            // remove accessor, since the delegate field keeps the handler's target object
            // reachable.
            add { CombineHandler(ref getApplicantWorkHistoryListCompleted, value); }
            remove { RemoveHandler(ref getApplicantWorkHistoryListCompleted, value); }
        }
    }
}
