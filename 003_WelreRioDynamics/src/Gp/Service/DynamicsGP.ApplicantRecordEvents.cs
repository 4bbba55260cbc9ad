namespace WelreRio.Dynamics.Gp.Service
{
	public partial class DynamicsGP : System.Web.Services.Protocols.SoapHttpClientProtocol {
        // The completion events' delegate fields, which their add and remove accessors below change.
        private DeleteApplicantCompletedEventHandler fi;
        private GetApplicantApplicationByKeyCompletedEventHandler fj;
        private GetApplicantApplicationListCompletedEventHandler fk;
        private DeleteApplicantApplicationCompletedEventHandler fl;
        private GetApplicantEducationByKeyCompletedEventHandler fm;
        private GetApplicantEducationListCompletedEventHandler fn;
        private CreateApplicantEducationCompletedEventHandler fo;
        private UpdateApplicantEducationCompletedEventHandler fp;
        private DeleteApplicantEducationCompletedEventHandler fq;
        private GetApplicantReferenceByKeyCompletedEventHandler fr;
        private GetApplicantReferenceListCompletedEventHandler fs;
        private CreateApplicantReferenceCompletedEventHandler ft;
        private UpdateApplicantReferenceCompletedEventHandler fu;
        private DeleteApplicantReferenceCompletedEventHandler fv;
        private GetApplicantInterviewByKeyCompletedEventHandler fw;
        private GetApplicantInterviewListCompletedEventHandler fx;
        private CreateApplicantInterviewCompletedEventHandler fy;
        private UpdateApplicantInterviewCompletedEventHandler fz;
        private DeleteApplicantInterviewCompletedEventHandler ga;
        private GetApplicantTestByKeyCompletedEventHandler gb;
        private GetApplicantTestListCompletedEventHandler gc;
        private CreateApplicantTestCompletedEventHandler gd;
        private UpdateApplicantTestCompletedEventHandler ge;
        private DeleteApplicantTestCompletedEventHandler gf;
        private GetApplicantWorkHistoryByKeyCompletedEventHandler gg;
        private GetApplicantWorkHistoryListCompletedEventHandler gh;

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
        public event DeleteApplicantCompletedEventHandler DeleteApplicantCompleted {
            // Each event owns its own backing field. Pairing add and remove with different fields
            // would leave handlers that can never be removed.
            add { CombineHandler(ref fi, value); }
            remove { RemoveHandler(ref fi, value); }
        }
        /// <remarks/>
        public event GetApplicantApplicationByKeyCompletedEventHandler GetApplicantApplicationByKeyCompleted {
            add { CombineHandler(ref fj, value); }
            remove { RemoveHandler(ref fj, value); }
        }
        /// <remarks/>
        public event GetApplicantApplicationListCompletedEventHandler GetApplicantApplicationListCompleted {
            add { CombineHandler(ref fk, value); }
            remove { RemoveHandler(ref fk, value); }
        }
        /// <remarks/>
        public event DeleteApplicantApplicationCompletedEventHandler DeleteApplicantApplicationCompleted {
            add { CombineHandler(ref fl, value); }
            remove { RemoveHandler(ref fl, value); }
        }
        /// <remarks/>
        public event GetApplicantEducationByKeyCompletedEventHandler GetApplicantEducationByKeyCompleted {
            add { CombineHandler(ref fm, value); }
            remove { RemoveHandler(ref fm, value); }
        }
        /// <remarks/>
        public event GetApplicantEducationListCompletedEventHandler GetApplicantEducationListCompleted {
            add { CombineHandler(ref fn, value); }
            remove { RemoveHandler(ref fn, value); }
        }
        /// <remarks/>
        public event CreateApplicantEducationCompletedEventHandler CreateApplicantEducationCompleted {
            add { CombineHandler(ref fo, value); }
            remove { RemoveHandler(ref fo, value); }
        }
        /// <remarks/>
        public event UpdateApplicantEducationCompletedEventHandler UpdateApplicantEducationCompleted {
            add { CombineHandler(ref fp, value); }
            remove { RemoveHandler(ref fp, value); }
        }
        /// <remarks/>
        public event DeleteApplicantEducationCompletedEventHandler DeleteApplicantEducationCompleted {
            add { CombineHandler(ref fq, value); }
            remove { RemoveHandler(ref fq, value); }
        }
        /// <remarks/>
        public event GetApplicantReferenceByKeyCompletedEventHandler GetApplicantReferenceByKeyCompleted {
            add { CombineHandler(ref fr, value); }
            remove { RemoveHandler(ref fr, value); }
        }
        /// <remarks/>
        public event GetApplicantReferenceListCompletedEventHandler GetApplicantReferenceListCompleted {
            add { CombineHandler(ref fs, value); }
            remove { RemoveHandler(ref fs, value); }
        }
        /// <remarks/>
        public event CreateApplicantReferenceCompletedEventHandler CreateApplicantReferenceCompleted {
            add { CombineHandler(ref ft, value); }
            remove { RemoveHandler(ref ft, value); }
        }
        /// <remarks/>
        public event UpdateApplicantReferenceCompletedEventHandler UpdateApplicantReferenceCompleted {
            add { CombineHandler(ref fu, value); }
            remove { RemoveHandler(ref fu, value); }
        }
        /// <remarks/>
        public event DeleteApplicantReferenceCompletedEventHandler DeleteApplicantReferenceCompleted {
            add { CombineHandler(ref fv, value); }
            remove { RemoveHandler(ref fv, value); }
        }
        /// <remarks/>
        public event GetApplicantInterviewByKeyCompletedEventHandler GetApplicantInterviewByKeyCompleted {
            add { CombineHandler(ref fw, value); }
            remove { RemoveHandler(ref fw, value); }
        }
        /// <remarks/>
        public event GetApplicantInterviewListCompletedEventHandler GetApplicantInterviewListCompleted {
            add { CombineHandler(ref fx, value); }
            remove { RemoveHandler(ref fx, value); }
        }
        /// <remarks/>
        public event CreateApplicantInterviewCompletedEventHandler CreateApplicantInterviewCompleted {
            add { CombineHandler(ref fy, value); }
            remove { RemoveHandler(ref fy, value); }
        }
        /// <remarks/>
        public event UpdateApplicantInterviewCompletedEventHandler UpdateApplicantInterviewCompleted {
            add { CombineHandler(ref fz, value); }
            remove { RemoveHandler(ref fz, value); }
        }
        /// <remarks/>
        public event DeleteApplicantInterviewCompletedEventHandler DeleteApplicantInterviewCompleted {
            add { CombineHandler(ref ga, value); }
            remove { RemoveHandler(ref ga, value); }
        }
        /// <remarks/>
        public event GetApplicantTestByKeyCompletedEventHandler GetApplicantTestByKeyCompleted {
            add { CombineHandler(ref gb, value); }
            remove { RemoveHandler(ref gb, value); }
        }
        /// <remarks/>
        public event GetApplicantTestListCompletedEventHandler GetApplicantTestListCompleted {
            add { CombineHandler(ref gc, value); }
            remove { RemoveHandler(ref gc, value); }
        }
        /// <remarks/>
        public event CreateApplicantTestCompletedEventHandler CreateApplicantTestCompleted {
            add { CombineHandler(ref gd, value); }
            remove { RemoveHandler(ref gd, value); }
        }
        /// <remarks/>
        public event UpdateApplicantTestCompletedEventHandler UpdateApplicantTestCompleted {
            add { CombineHandler(ref ge, value); }
            remove { RemoveHandler(ref ge, value); }
        }
        /// <remarks/>
        public event DeleteApplicantTestCompletedEventHandler DeleteApplicantTestCompleted {
            add { CombineHandler(ref gf, value); }
            remove { RemoveHandler(ref gf, value); }
        }
        /// <remarks/>
        public event GetApplicantWorkHistoryByKeyCompletedEventHandler GetApplicantWorkHistoryByKeyCompleted {
            add { CombineHandler(ref gg, value); }
            remove { RemoveHandler(ref gg, value); }
        }
        /// <remarks/>
        public event GetApplicantWorkHistoryListCompletedEventHandler GetApplicantWorkHistoryListCompleted {
            add { CombineHandler(ref gh, value); }
            remove { RemoveHandler(ref gh, value); }
        }
    }
}
