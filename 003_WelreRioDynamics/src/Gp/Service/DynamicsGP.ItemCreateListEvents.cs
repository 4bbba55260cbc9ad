/*
 * Lets code subscribe and unsubscribe handlers for the completion events of a SOAP client that
 * derives from SoapHttpClientProtocol, with every change to a subscription list made without
 * locks. Each event keeps its handler list in its own private delegate field. Its add and remove
 * accessors follow one pattern: read the field, build a new delegate with Delegate.Combine or
 * Delegate.Remove, then publish it with Interlocked.CompareExchange, retrying from the newer value
 * whenever another thread changed the field in between. No accessor touches another event's field,
 * so the events are independent and calls may come from any thread in any order.
 */
namespace WelreRio.Dynamics.Gp.Service {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;
    
    
    public partial class DynamicsGP : System.Web.Services.Protocols.SoapHttpClientProtocol {
        // The completion events' delegate fields, which their add and remove accessors below change.
        private CreateApplicantWorkHistoryCompletedEventHandler createApplicantWorkHistoryCompleted;
        private UpdateApplicantWorkHistoryCompletedEventHandler updateApplicantWorkHistoryCompleted;
        private CreateKitCompletedEventHandler createKitCompleted;
        private CreateFeeCompletedEventHandler createFeeCompleted;
        private CreateServiceCompletedEventHandler createServiceCompleted;
        private CreatePricingCompletedEventHandler createPricingCompleted;
        private CreateItemVendorCompletedEventHandler createItemVendorCompleted;
        private CreateItemWarehouseCompletedEventHandler createItemWarehouseCompleted;
        private CreateItemCurrencyCompletedEventHandler createItemCurrencyCompleted;
        private CreateInventoryAdjustmentCompletedEventHandler createInventoryAdjustmentCompleted;
        private CreateInventoryVarianceCompletedEventHandler createInventoryVarianceCompleted;
        private CreateInventoryTransferCompletedEventHandler createInventoryTransferCompleted;
        private UpdateItemVendorCompletedEventHandler updateItemVendorCompleted;
        /// <summary>
        /// These remaining fields, like the ones before them, start as null, which is the state
        /// with no subscribers. Each is written only by the CompareExchange call in its own event's
        /// accessors, which is what keeps concurrent add and remove calls on one event from losing
        /// each other's changes.
        /// </summary>
        private GetWarehouseListCompletedEventHandler getWarehouseListCompleted;
        private GetItemListCompletedEventHandler getItemListCompleted;
        private GetInventoriedItemListCompletedEventHandler getInventoriedItemListCompleted;
        private GetFeeListCompletedEventHandler getFeeListCompleted;
        private GetServiceListCompletedEventHandler getServiceListCompleted;
        private GetPricingListCompletedEventHandler getPricingListCompleted;
        private GetUofMScheduleListCompletedEventHandler getUofMScheduleListCompleted;
        private GetItemVendorListCompletedEventHandler getItemVendorListCompleted;
        private GetItemWarehouseListCompletedEventHandler getItemWarehouseListCompleted;
        private GetItemCurrencyListCompletedEventHandler getItemCurrencyListCompleted;
        private GetPriceLevelListCompletedEventHandler getPriceLevelListCompleted;
        private GetPriceLevelByKeyCompletedEventHandler getPriceLevelByKeyCompleted;
        private GetItemClassListCompletedEventHandler getItemClassListCompleted;
        private GetInventoryAdjustmentListCompletedEventHandler getInventoryAdjustmentListCompleted;
        private GetInventoryVarianceListCompletedEventHandler getInventoryVarianceListCompleted;

        
        /// <summary>
        /// Explicit add and remove accessors keep the handler list in a private field, so outside
        /// code can only attach or detach handlers with += and -=; it cannot read, overwrite or
        /// clear the list. The accessor pattern explained here is repeated for every event below,
        /// differing only in the delegate type and the field.
        /// </summary>
        public event CreateApplicantWorkHistoryCompletedEventHandler CreateApplicantWorkHistoryCompleted {
            // Appends value to the handler list. The result is a new delegate that invokes the old
            // handlers first and value last. The old delegate is left as it was, because delegates
            // are immutable and Combine returns a new instance whenever both operands are
            // non-null.
            add {
                // Takes one snapshot of the field before the loop; every later pass works from the
                // value CompareExchange reported instead of reading the field again.
                CreateApplicantWorkHistoryCompletedEventHandler CreateApplicantWorkHistoryCompletedEvent2 = this.createApplicantWorkHistoryCompleted;
                // Holds the list the current attempt is built from; CompareExchange uses it as the
                // expected value, and the loop compares against it to decide whether the write
                // landed.
                CreateApplicantWorkHistoryCompletedEventHandler CreateApplicantWorkHistoryCompletedEvent3;
                // Worked race: the field holds A, and two threads add B and C at once. Both take
                // the snapshot A. Thread one builds A+B and its exchange succeeds, so the field
                // becomes A+B. Thread two builds A+C, but its exchange finds A+B instead of A,
                // writes nothing and returns A+B. The loop condition sees the mismatch, so thread
                // two rebuilds from A+B, gets A+B+C and succeeds, and neither handler is lost.
                do  {
					// On the first pass this is the initial read; on each retry it is the newer
					// list that the failed exchange returned, so no attempt is built on a stale
					// value.
					CreateApplicantWorkHistoryCompletedEvent3 = CreateApplicantWorkHistoryCompletedEvent2;
                    // Combine treats null as an empty list: with no subscribers yet the result is
                    // value itself, and a null value leaves the result equal to the snapshot. The
                    // cast back cannot fail, since both operands have this handler type.
                    CreateApplicantWorkHistoryCompletedEventHandler CreateApplicantWorkHistoryCompletedEvent4 = ((CreateApplicantWorkHistoryCompletedEventHandler)(System.Delegate.Combine(CreateApplicantWorkHistoryCompletedEvent3, value)));
                    // Atomically stores the new list only if the field still refers to the exact
                    // snapshot object, and returns whatever the field held just before. A returned
                    // value other than the snapshot means another thread got in first and this
                    // attempt must be redone.
                    CreateApplicantWorkHistoryCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.createApplicantWorkHistoryCompleted, CreateApplicantWorkHistoryCompletedEvent4, CreateApplicantWorkHistoryCompletedEvent3);
                }
				while ((CreateApplicantWorkHistoryCompletedEvent2 != CreateApplicantWorkHistoryCompletedEvent3));
            }
            // Detaches value using the same read, rebuild and compare-exchange loop as add. A
            // removal racing with an add or another removal on this event therefore retries
            // instead of overwriting the other change.
            remove {
                CreateApplicantWorkHistoryCompletedEventHandler CreateApplicantWorkHistoryCompletedEvent2 = this.createApplicantWorkHistoryCompleted;
                CreateApplicantWorkHistoryCompletedEventHandler CreateApplicantWorkHistoryCompletedEvent3;
                // If another thread adds D while this accessor removes B from A+B+C, the exchange
                // finds A+B+C+D, fails and returns it. The next pass removes B from that list and
                // stores A+C+D, keeping D.
                do {
					CreateApplicantWorkHistoryCompletedEvent3 = CreateApplicantWorkHistoryCompletedEvent2;
                    // Remove deletes the last occurrence of value's invocation list from the
                    // snapshot. Removing the only handler yields null, returning the event to its
                    // no-subscriber state. Removing a handler that is not present, or a null
                    // value, yields the snapshot unchanged, and a null snapshot stays null.
                    CreateApplicantWorkHistoryCompletedEventHandler CreateApplicantWorkHistoryCompletedEvent4 = ((CreateApplicantWorkHistoryCompletedEventHandler)(System.Delegate.Remove(CreateApplicantWorkHistoryCompletedEvent3, value)));
                    // When Remove changed nothing, this writes the same reference back, which
                    // succeeds at once if no other thread intervened. Detaching an absent handler
                    // therefore costs one pass and raises no error.
                    CreateApplicantWorkHistoryCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.createApplicantWorkHistoryCompleted, CreateApplicantWorkHistoryCompletedEvent4, CreateApplicantWorkHistoryCompletedEvent3);
                }
				while ((CreateApplicantWorkHistoryCompletedEvent2 != CreateApplicantWorkHistoryCompletedEvent3));
            }
        }
        
        /// <summary>
        /// Adding the same handler twice puts two entries in the list, so it runs twice per
        /// invocation. One -= then removes only the later entry, and the handler still runs once.
        /// </summary>
        public event UpdateApplicantWorkHistoryCompletedEventHandler UpdateApplicantWorkHistoryCompleted {
            // Adds use exactly this loop whatever the number of existing handlers; only the work
            // inside Combine grows with the length of the list.
            add {
                UpdateApplicantWorkHistoryCompletedEventHandler UpdateApplicantWorkHistoryCompletedEvent2 = this.updateApplicantWorkHistoryCompleted;
                UpdateApplicantWorkHistoryCompletedEventHandler UpdateApplicantWorkHistoryCompletedEvent3;
                do {
					UpdateApplicantWorkHistoryCompletedEvent3 = UpdateApplicantWorkHistoryCompletedEvent2;
                    UpdateApplicantWorkHistoryCompletedEventHandler UpdateApplicantWorkHistoryCompletedEvent4 = ((UpdateApplicantWorkHistoryCompletedEventHandler)(System.Delegate.Combine(UpdateApplicantWorkHistoryCompletedEvent3, value)));
                    // If the exchange fails, UpdateApplicantWorkHistoryCompletedEvent2 now holds
                    // the other thread's list, and the loop condition sends control back to
                    // rebuild from it.
                    UpdateApplicantWorkHistoryCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.updateApplicantWorkHistoryCompleted, UpdateApplicantWorkHistoryCompletedEvent4, UpdateApplicantWorkHistoryCompletedEvent3);
                }
				while ((UpdateApplicantWorkHistoryCompletedEvent2 != UpdateApplicantWorkHistoryCompletedEvent3));
            }
            remove {
                UpdateApplicantWorkHistoryCompletedEventHandler UpdateApplicantWorkHistoryCompletedEvent2 = this.updateApplicantWorkHistoryCompleted;
                UpdateApplicantWorkHistoryCompletedEventHandler UpdateApplicantWorkHistoryCompletedEvent3;
                do {
					UpdateApplicantWorkHistoryCompletedEvent3 = UpdateApplicantWorkHistoryCompletedEvent2;
                    UpdateApplicantWorkHistoryCompletedEventHandler UpdateApplicantWorkHistoryCompletedEvent4 = ((UpdateApplicantWorkHistoryCompletedEventHandler)(System.Delegate.Remove(UpdateApplicantWorkHistoryCompletedEvent3, value)));
                    // A removal here never blocks a thread. Under heavy contention one thread may
                    // go round several times, but each failure means some other thread's change
                    // was stored, so the threads as a group always make progress.
                    UpdateApplicantWorkHistoryCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.updateApplicantWorkHistoryCompleted, UpdateApplicantWorkHistoryCompletedEvent4, UpdateApplicantWorkHistoryCompletedEvent3);
                }
				while ((UpdateApplicantWorkHistoryCompletedEvent2 != UpdateApplicantWorkHistoryCompletedEvent3));
            }
        }
        
        /// <summary>
        /// Handlers run in subscription order. For example, adding X, then Y, then Z leaves X+Y+Z
        /// in the field, so invoking it calls X, Y and Z in turn; removing Y gives X+Z and keeps
        /// that order.
        /// </summary>
        public event CreateKitCompletedEventHandler CreateKitCompleted {
            add {
                // Reading the field into a local first matters: the field may change at any
                // moment, and every later step must work from one consistent value rather than
                // re-reading it.
                CreateKitCompletedEventHandler CreateKitCompletedEvent2 = this.createKitCompleted;
                CreateKitCompletedEventHandler CreateKitCompletedEvent3;
                do {
					CreateKitCompletedEvent3 = CreateKitCompletedEvent2;
                    CreateKitCompletedEventHandler CreateKitCompletedEvent4 = ((CreateKitCompletedEventHandler)(System.Delegate.Combine(CreateKitCompletedEvent3, value)));
                    // Interlocked.CompareExchange acts as a full memory barrier, so the new
                    // delegate is completely constructed before any other thread can read it from
                    // the field.
                    CreateKitCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.createKitCompleted, CreateKitCompletedEvent4, CreateKitCompletedEvent3);
                }
				while ((CreateKitCompletedEvent2 != CreateKitCompletedEvent3));
            }
            // When the event has no subscribers the snapshot is null, Remove(null, value) is null,
            // and the exchange of null for null ends the loop at once.
            remove {
                CreateKitCompletedEventHandler CreateKitCompletedEvent2 = this.createKitCompleted;
                CreateKitCompletedEventHandler CreateKitCompletedEvent3;
                do {
					CreateKitCompletedEvent3 = CreateKitCompletedEvent2;
                    CreateKitCompletedEventHandler CreateKitCompletedEvent4 = ((CreateKitCompletedEventHandler)(System.Delegate.Remove(CreateKitCompletedEvent3, value)));
                    // If this exchange fails, the returned list already contains the other
                    // thread's change, so retrying from it loses nothing.
                    CreateKitCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.createKitCompleted, CreateKitCompletedEvent4, CreateKitCompletedEvent3);
                }
				while ((CreateKitCompletedEvent2 != CreateKitCompletedEvent3));
            }
        }
        
        /// <summary>
        /// Passing a null handler to += leaves the list as it was: Combine returns the snapshot
        /// when value is null, so the exchange rewrites the same object.
        /// </summary>
        public event CreateFeeCompletedEventHandler CreateFeeCompleted {
            add {
                CreateFeeCompletedEventHandler CreateFeeCompletedEvent2 = this.createFeeCompleted;
                CreateFeeCompletedEventHandler CreateFeeCompletedEvent3;
                do {
					CreateFeeCompletedEvent3 = CreateFeeCompletedEvent2;
                    CreateFeeCompletedEventHandler CreateFeeCompletedEvent4 = ((CreateFeeCompletedEventHandler)(System.Delegate.Combine(CreateFeeCompletedEvent3, value)));
                    CreateFeeCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.createFeeCompleted, CreateFeeCompletedEvent4, CreateFeeCompletedEvent3);
                }
				while ((CreateFeeCompletedEvent2 != CreateFeeCompletedEvent3));
            }
            // Removal matches by target object and method, not by delegate instance. Writing -=
            // with a fresh method-group conversion for the same method on the same object
            // therefore detaches the handler added earlier.
            remove {
                CreateFeeCompletedEventHandler CreateFeeCompletedEvent2 = this.createFeeCompleted;
                CreateFeeCompletedEventHandler CreateFeeCompletedEvent3;
                do {
					CreateFeeCompletedEvent3 = CreateFeeCompletedEvent2;
                    CreateFeeCompletedEventHandler CreateFeeCompletedEvent4 = ((CreateFeeCompletedEventHandler)(System.Delegate.Remove(CreateFeeCompletedEvent3, value)));
                    CreateFeeCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.createFeeCompleted, CreateFeeCompletedEvent4, CreateFeeCompletedEvent3);
                }
				while ((CreateFeeCompletedEvent2 != CreateFeeCompletedEvent3));
            }
        }
        
        /// <summary>
        /// A change to the loop here has to be mirrored by hand in every accessor of this class,
        /// since each event carries its own copy of the same code.
        /// </summary>
        public event CreateServiceCompletedEventHandler CreateServiceCompleted {
            add {
                CreateServiceCompletedEventHandler CreateServiceCompletedEvent2 = this.createServiceCompleted;
                CreateServiceCompletedEventHandler CreateServiceCompletedEvent3;
                do {
					CreateServiceCompletedEvent3 = CreateServiceCompletedEvent2;
                    // Combine runs again on every retry, because a retry's snapshot differs from
                    // the previous one and the earlier candidate no longer reflects the field.
                    CreateServiceCompletedEventHandler CreateServiceCompletedEvent4 = ((CreateServiceCompletedEventHandler)(System.Delegate.Combine(CreateServiceCompletedEvent3, value)));
                    // The delegate stored here is never changed afterwards. A thread that copied
                    // an older value from the field still holds a complete, consistent list, just
                    // without later subscriptions.
                    CreateServiceCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.createServiceCompleted, CreateServiceCompletedEvent4, CreateServiceCompletedEvent3);
                }
				while ((CreateServiceCompletedEvent2 != CreateServiceCompletedEvent3));
            }
            // Removing the last handler leaves null in the field, exactly the state before any
            // subscription, so a later += starts again from an empty list.
            remove {
                CreateServiceCompletedEventHandler CreateServiceCompletedEvent2 = this.createServiceCompleted;
                CreateServiceCompletedEventHandler CreateServiceCompletedEvent3;
                do {
					CreateServiceCompletedEvent3 = CreateServiceCompletedEvent2;
                    CreateServiceCompletedEventHandler CreateServiceCompletedEvent4 = ((CreateServiceCompletedEventHandler)(System.Delegate.Remove(CreateServiceCompletedEvent3, value)));
                    CreateServiceCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.createServiceCompleted, CreateServiceCompletedEvent4, CreateServiceCompletedEvent3);
                }
				while ((CreateServiceCompletedEvent2 != CreateServiceCompletedEvent3));
            }
        }
        
        /// <summary>
        /// Worked removal: with A+B+C subscribed, -= B makes Remove return A+C, and the exchange
        /// stores it if the field still holds A+B+C.
        /// </summary>
        public event CreatePricingCompletedEventHandler CreatePricingCompleted {
            add {
                CreatePricingCompletedEventHandler CreatePricingCompletedEvent2 = this.createPricingCompleted;
                CreatePricingCompletedEventHandler CreatePricingCompletedEvent3;
                do {
					CreatePricingCompletedEvent3 = CreatePricingCompletedEvent2;
                    CreatePricingCompletedEventHandler CreatePricingCompletedEvent4 = ((CreatePricingCompletedEventHandler)(System.Delegate.Combine(CreatePricingCompletedEvent3, value)));
                    CreatePricingCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.createPricingCompleted, CreatePricingCompletedEvent4, CreatePricingCompletedEvent3);
                }
				while ((CreatePricingCompletedEvent2 != CreatePricingCompletedEvent3));
            }
            // A multicast value is removed only where it appears as a contiguous run, taking the
            // last such match. From A+B+C, removing B+C leaves A, but removing A+C leaves A+B+C
            // unchanged because A and C are not adjacent.
            remove {
                CreatePricingCompletedEventHandler CreatePricingCompletedEvent2 = this.createPricingCompleted;
                CreatePricingCompletedEventHandler CreatePricingCompletedEvent3;
                do {
					CreatePricingCompletedEvent3 = CreatePricingCompletedEvent2;
                    CreatePricingCompletedEventHandler CreatePricingCompletedEvent4 = ((CreatePricingCompletedEventHandler)(System.Delegate.Remove(CreatePricingCompletedEvent3, value)));
                    CreatePricingCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.createPricingCompleted, CreatePricingCompletedEvent4, CreatePricingCompletedEvent3);
                }
				while ((CreatePricingCompletedEvent2 != CreatePricingCompletedEvent3));
            }
        }
        
        /// <summary>
        /// Each event has its own field, so a subscription here never forces a retry on another
        /// event's accessors; contention arises only between calls on this same event.
        /// </summary>
        public event CreateItemVendorCompletedEventHandler CreateItemVendorCompleted {
            add {
                CreateItemVendorCompletedEventHandler CreateItemVendorCompletedEvent2 = this.createItemVendorCompleted;
                CreateItemVendorCompletedEventHandler CreateItemVendorCompletedEvent3;
                do {
					CreateItemVendorCompletedEvent3 = CreateItemVendorCompletedEvent2;
                    CreateItemVendorCompletedEventHandler CreateItemVendorCompletedEvent4 = ((CreateItemVendorCompletedEventHandler)(System.Delegate.Combine(CreateItemVendorCompletedEvent3, value)));
                    // Before this exchange the candidate is visible to no other thread, so
                    // building it needs no synchronisation of its own.
                    CreateItemVendorCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.createItemVendorCompleted, CreateItemVendorCompletedEvent4, CreateItemVendorCompletedEvent3);
                }
				while ((CreateItemVendorCompletedEvent2 != CreateItemVendorCompletedEvent3));
            }
            // When an add and a removal of the same handler race on this event, the final state
            // depends on which exchange lands first: add then remove leaves no copy, while remove
            // then add leaves one.
            remove {
                CreateItemVendorCompletedEventHandler CreateItemVendorCompletedEvent2 = this.createItemVendorCompleted;
                CreateItemVendorCompletedEventHandler CreateItemVendorCompletedEvent3;
                do {
					CreateItemVendorCompletedEvent3 = CreateItemVendorCompletedEvent2;
                    CreateItemVendorCompletedEventHandler CreateItemVendorCompletedEvent4 = ((CreateItemVendorCompletedEventHandler)(System.Delegate.Remove(CreateItemVendorCompletedEvent3, value)));
                    // When the returned value matches the snapshot, the new list is in place and
                    // the loop ends. The accessor returns nothing, so callers cannot tell whether
                    // a retry happened.
                    CreateItemVendorCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.createItemVendorCompleted, CreateItemVendorCompletedEvent4, CreateItemVendorCompletedEvent3);
                }
				while ((CreateItemVendorCompletedEvent2 != CreateItemVendorCompletedEvent3));
            }
        }
        
        /// <summary>
        /// Combine rejects delegates of different types with an ArgumentException. Both operands
        /// here are the same handler type, so that case cannot arise.
        /// </summary>
        public event CreateItemWarehouseCompletedEventHandler CreateItemWarehouseCompleted {
            add {
                CreateItemWarehouseCompletedEventHandler CreateItemWarehouseCompletedEvent2 = this.createItemWarehouseCompleted;
                CreateItemWarehouseCompletedEventHandler CreateItemWarehouseCompletedEvent3;
                do {
					CreateItemWarehouseCompletedEvent3 = CreateItemWarehouseCompletedEvent2;
                    CreateItemWarehouseCompletedEventHandler CreateItemWarehouseCompletedEvent4 = ((CreateItemWarehouseCompletedEventHandler)(System.Delegate.Combine(CreateItemWarehouseCompletedEvent3, value)));
                    CreateItemWarehouseCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.createItemWarehouseCompleted, CreateItemWarehouseCompletedEvent4, CreateItemWarehouseCompletedEvent3);
                }
				while ((CreateItemWarehouseCompletedEvent2 != CreateItemWarehouseCompletedEvent3));
            }
            // The snapshot variables are locals, so each call works on its own copy of the list
            // reference, and two concurrent calls never overwrite each other's intermediate
            // values.
            remove {
                CreateItemWarehouseCompletedEventHandler CreateItemWarehouseCompletedEvent2 = this.createItemWarehouseCompleted;
                CreateItemWarehouseCompletedEventHandler CreateItemWarehouseCompletedEvent3;
                do {
					CreateItemWarehouseCompletedEvent3 = CreateItemWarehouseCompletedEvent2;
                    CreateItemWarehouseCompletedEventHandler CreateItemWarehouseCompletedEvent4 = ((CreateItemWarehouseCompletedEventHandler)(System.Delegate.Remove(CreateItemWarehouseCompletedEvent3, value)));
                    CreateItemWarehouseCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.createItemWarehouseCompleted, CreateItemWarehouseCompletedEvent4, CreateItemWarehouseCompletedEvent3);
                }
				while ((CreateItemWarehouseCompletedEvent2 != CreateItemWarehouseCompletedEvent3));
            }
        }
        
        /// <summary>
        /// A plain read followed by a write would not do: two threads adding B and C to A could
        /// both read A and write A+B and A+C, and whichever wrote second would erase the other's
        /// handler. The compare-exchange loop turns that lost update into a retry.
        /// </summary>
        public event CreateItemCurrencyCompletedEventHandler CreateItemCurrencyCompleted {
            add {
                CreateItemCurrencyCompletedEventHandler CreateItemCurrencyCompletedEvent2 = this.createItemCurrencyCompleted;
                CreateItemCurrencyCompletedEventHandler CreateItemCurrencyCompletedEvent3;
                do {
					CreateItemCurrencyCompletedEvent3 = CreateItemCurrencyCompletedEvent2;
                    CreateItemCurrencyCompletedEventHandler CreateItemCurrencyCompletedEvent4 = ((CreateItemCurrencyCompletedEventHandler)(System.Delegate.Combine(CreateItemCurrencyCompletedEvent3, value)));
                    // This code sets no bound on the number of passes under contention; each
                    // retry, though, is caused by another call's successful exchange on this
                    // field.
                    CreateItemCurrencyCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.createItemCurrencyCompleted, CreateItemCurrencyCompletedEvent4, CreateItemCurrencyCompletedEvent3);
                }
				while ((CreateItemCurrencyCompletedEvent2 != CreateItemCurrencyCompletedEvent3));
            }
            // A thread that already copied the field keeps the old delegate, so a handler removed
            // here can still be called through that earlier copy.
            remove {
                CreateItemCurrencyCompletedEventHandler CreateItemCurrencyCompletedEvent2 = this.createItemCurrencyCompleted;
                CreateItemCurrencyCompletedEventHandler CreateItemCurrencyCompletedEvent3;
                do {
					CreateItemCurrencyCompletedEvent3 = CreateItemCurrencyCompletedEvent2;
                    CreateItemCurrencyCompletedEventHandler CreateItemCurrencyCompletedEvent4 = ((CreateItemCurrencyCompletedEventHandler)(System.Delegate.Remove(CreateItemCurrencyCompletedEvent3, value)));
                    CreateItemCurrencyCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.createItemCurrencyCompleted, CreateItemCurrencyCompletedEvent4, CreateItemCurrencyCompletedEvent3);
                }
				while ((CreateItemCurrencyCompletedEvent2 != CreateItemCurrencyCompletedEvent3));
            }
        }
        
        /// <summary>
        /// Each pass allocates a new delegate even if the exchange then fails. A failed attempt's
        /// delegate is simply dropped, and the cost grows with the number of subscribers because
        /// Combine builds a fresh invocation list.
        /// </summary>
        public event CreateInventoryAdjustmentCompletedEventHandler CreateInventoryAdjustmentCompleted {
            add {
                CreateInventoryAdjustmentCompletedEventHandler CreateInventoryAdjustmentCompletedEvent2 = this.createInventoryAdjustmentCompleted;
                CreateInventoryAdjustmentCompletedEventHandler CreateInventoryAdjustmentCompletedEvent3;
                do {
					CreateInventoryAdjustmentCompletedEvent3 = CreateInventoryAdjustmentCompletedEvent2;
                    CreateInventoryAdjustmentCompletedEventHandler CreateInventoryAdjustmentCompletedEvent4 = ((CreateInventoryAdjustmentCompletedEventHandler)(System.Delegate.Combine(CreateInventoryAdjustmentCompletedEvent3, value)));
                    // A failed exchange does not change the field. The only effect of this line is
                    // either storing the candidate or reporting the newer list.
                    CreateInventoryAdjustmentCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.createInventoryAdjustmentCompleted, CreateInventoryAdjustmentCompletedEvent4, CreateInventoryAdjustmentCompletedEvent3);
                }
				while ((CreateInventoryAdjustmentCompletedEvent2 != CreateInventoryAdjustmentCompletedEvent3));
            }
            remove {
                CreateInventoryAdjustmentCompletedEventHandler CreateInventoryAdjustmentCompletedEvent2 = this.createInventoryAdjustmentCompleted;
                CreateInventoryAdjustmentCompletedEventHandler CreateInventoryAdjustmentCompletedEvent3;
                do {
					CreateInventoryAdjustmentCompletedEvent3 = CreateInventoryAdjustmentCompletedEvent2;
                    // Removing a handler that another thread removed a moment earlier is harmless:
                    // the retry finds it gone, and Remove then leaves the list as it is.
                    CreateInventoryAdjustmentCompletedEventHandler CreateInventoryAdjustmentCompletedEvent4 = ((CreateInventoryAdjustmentCompletedEventHandler)(System.Delegate.Remove(CreateInventoryAdjustmentCompletedEvent3, value)));
                    CreateInventoryAdjustmentCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.createInventoryAdjustmentCompleted, CreateInventoryAdjustmentCompletedEvent4, CreateInventoryAdjustmentCompletedEvent3);
                }
				while ((CreateInventoryAdjustmentCompletedEvent2 != CreateInventoryAdjustmentCompletedEvent3));
            }
        }
        
        /// <summary>
        /// The loop ends as soon as CompareExchange reports the snapshot it expected. Otherwise
        /// control returns to the top with Event2 holding the newer list, and nothing else needs
        /// resetting between passes.
        /// </summary>
        public event CreateInventoryVarianceCompletedEventHandler CreateInventoryVarianceCompleted {
            add {
                CreateInventoryVarianceCompletedEventHandler CreateInventoryVarianceCompletedEvent2 = this.createInventoryVarianceCompleted;
                CreateInventoryVarianceCompletedEventHandler CreateInventoryVarianceCompletedEvent3;
                do {
					CreateInventoryVarianceCompletedEvent3 = CreateInventoryVarianceCompletedEvent2;
                    CreateInventoryVarianceCompletedEventHandler CreateInventoryVarianceCompletedEvent4 = ((CreateInventoryVarianceCompletedEventHandler)(System.Delegate.Combine(CreateInventoryVarianceCompletedEvent3, value)));
                    CreateInventoryVarianceCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.createInventoryVarianceCompleted, CreateInventoryVarianceCompletedEvent4, CreateInventoryVarianceCompletedEvent3);
                }
				while ((CreateInventoryVarianceCompletedEvent2 != CreateInventoryVarianceCompletedEvent3));
            }
            // Remove never throws for an absent handler, so callers may detach in cleanup code
            // without checking whether they subscribed.
            remove {
                CreateInventoryVarianceCompletedEventHandler CreateInventoryVarianceCompletedEvent2 = this.createInventoryVarianceCompleted;
                CreateInventoryVarianceCompletedEventHandler CreateInventoryVarianceCompletedEvent3;
                do {
					CreateInventoryVarianceCompletedEvent3 = CreateInventoryVarianceCompletedEvent2;
                    CreateInventoryVarianceCompletedEventHandler CreateInventoryVarianceCompletedEvent4 = ((CreateInventoryVarianceCompletedEventHandler)(System.Delegate.Remove(CreateInventoryVarianceCompletedEvent3, value)));
                    CreateInventoryVarianceCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.createInventoryVarianceCompleted, CreateInventoryVarianceCompletedEvent4, CreateInventoryVarianceCompletedEvent3);
                }
				while ((CreateInventoryVarianceCompletedEvent2 != CreateInventoryVarianceCompletedEvent3));
            }
        }
        
        /// <summary>
        /// Subscribing from one thread while another unsubscribes from the same event is supported:
        /// both run the same lock-free loop on this event's field, and neither waits for the other.
        /// </summary>
        public event CreateInventoryTransferCompletedEventHandler CreateInventoryTransferCompleted {
            add {
                CreateInventoryTransferCompletedEventHandler CreateInventoryTransferCompletedEvent2 = this.createInventoryTransferCompleted;
                CreateInventoryTransferCompletedEventHandler CreateInventoryTransferCompletedEvent3;
                do {
					CreateInventoryTransferCompletedEvent3 = CreateInventoryTransferCompletedEvent2;
                    CreateInventoryTransferCompletedEventHandler CreateInventoryTransferCompletedEvent4 = ((CreateInventoryTransferCompletedEventHandler)(System.Delegate.Combine(CreateInventoryTransferCompletedEvent3, value)));
                    // No lock object is involved, so an add can run while the calling thread holds
                    // any other lock and cannot deadlock with it.
                    CreateInventoryTransferCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.createInventoryTransferCompleted, CreateInventoryTransferCompletedEvent4, CreateInventoryTransferCompletedEvent3);
                }
				while ((CreateInventoryTransferCompletedEvent2 != CreateInventoryTransferCompletedEvent3));
            }
            remove {
                CreateInventoryTransferCompletedEventHandler CreateInventoryTransferCompletedEvent2 = this.createInventoryTransferCompleted;
                CreateInventoryTransferCompletedEventHandler CreateInventoryTransferCompletedEvent3;
                do {
					CreateInventoryTransferCompletedEvent3 = CreateInventoryTransferCompletedEvent2;
                    CreateInventoryTransferCompletedEventHandler CreateInventoryTransferCompletedEvent4 = ((CreateInventoryTransferCompletedEventHandler)(System.Delegate.Remove(CreateInventoryTransferCompletedEvent3, value)));
                    CreateInventoryTransferCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.createInventoryTransferCompleted, CreateInventoryTransferCompletedEvent4, CreateInventoryTransferCompletedEvent3);
                }
				while ((CreateInventoryTransferCompletedEvent2 != CreateInventoryTransferCompletedEvent3));
            }
        }
        
        /// <summary>
        /// A handler attached to several events is stored independently in each event's field, so
        /// detaching it here leaves it attached to every other event.
        /// </summary>
        public event UpdateItemVendorCompletedEventHandler UpdateItemVendorCompleted {
            add {
                UpdateItemVendorCompletedEventHandler UpdateItemVendorCompletedEvent2 = this.updateItemVendorCompleted;
                UpdateItemVendorCompletedEventHandler UpdateItemVendorCompletedEvent3;
                do {
					UpdateItemVendorCompletedEvent3 = UpdateItemVendorCompletedEvent2;
                    UpdateItemVendorCompletedEventHandler UpdateItemVendorCompletedEvent4 = ((UpdateItemVendorCompletedEventHandler)(System.Delegate.Combine(UpdateItemVendorCompletedEvent3, value)));
                    UpdateItemVendorCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.updateItemVendorCompleted, UpdateItemVendorCompletedEvent4, UpdateItemVendorCompletedEvent3);
                }
				while ((UpdateItemVendorCompletedEvent2 != UpdateItemVendorCompletedEvent3));
            }
            remove {
                UpdateItemVendorCompletedEventHandler UpdateItemVendorCompletedEvent2 = this.updateItemVendorCompleted;
                UpdateItemVendorCompletedEventHandler UpdateItemVendorCompletedEvent3;
                do {
					UpdateItemVendorCompletedEvent3 = UpdateItemVendorCompletedEvent2;
                    UpdateItemVendorCompletedEventHandler UpdateItemVendorCompletedEvent4 = ((UpdateItemVendorCompletedEventHandler)(System.Delegate.Remove(UpdateItemVendorCompletedEvent3, value)));
                    UpdateItemVendorCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.updateItemVendorCompleted, UpdateItemVendorCompletedEvent4, UpdateItemVendorCompletedEvent3);
                }
				while ((UpdateItemVendorCompletedEvent2 != UpdateItemVendorCompletedEvent3));
            }
        }
        
        /// <summary>
        /// The events from here on follow the add and remove loops above without change; only the
        /// handler type and the backing field differ.
        /// </summary>
        public event GetWarehouseListCompletedEventHandler GetWarehouseListCompleted {
            add {
                GetWarehouseListCompletedEventHandler GetWarehouseListCompletedEvent2 = this.getWarehouseListCompleted;
                GetWarehouseListCompletedEventHandler GetWarehouseListCompletedEvent3;
                do {
					GetWarehouseListCompletedEvent3 = GetWarehouseListCompletedEvent2;
                    GetWarehouseListCompletedEventHandler GetWarehouseListCompletedEvent4 = ((GetWarehouseListCompletedEventHandler)(System.Delegate.Combine(GetWarehouseListCompletedEvent3, value)));
                    // After a successful exchange, GetWarehouseListCompletedEvent2 is the same
                    // object as GetWarehouseListCompletedEvent3, the snapshot the new list was
                    // built from, and that equality ends the loop.
                    GetWarehouseListCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.getWarehouseListCompleted, GetWarehouseListCompletedEvent4, GetWarehouseListCompletedEvent3);
                }
				while ((GetWarehouseListCompletedEvent2 != GetWarehouseListCompletedEvent3));
            }
            remove {
                GetWarehouseListCompletedEventHandler GetWarehouseListCompletedEvent2 = this.getWarehouseListCompleted;
                GetWarehouseListCompletedEventHandler GetWarehouseListCompletedEvent3;
                do {
					GetWarehouseListCompletedEvent3 = GetWarehouseListCompletedEvent2;
                    GetWarehouseListCompletedEventHandler GetWarehouseListCompletedEvent4 = ((GetWarehouseListCompletedEventHandler)(System.Delegate.Remove(GetWarehouseListCompletedEvent3, value)));
                    GetWarehouseListCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.getWarehouseListCompleted, GetWarehouseListCompletedEvent4, GetWarehouseListCompletedEvent3);
                }
				while ((GetWarehouseListCompletedEvent2 != GetWarehouseListCompletedEvent3));
            }
        }
        
        /// <summary>
        /// Subscribing three handlers and removing one leaves an invocation list of two. Removing
        /// the other two sets the field back to null rather than to an empty delegate.
        /// </summary>
        public event GetItemListCompletedEventHandler GetItemListCompleted {
            add {
                GetItemListCompletedEventHandler GetItemListCompletedEvent2 = this.getItemListCompleted;
                GetItemListCompletedEventHandler GetItemListCompletedEvent3;
                do {
					GetItemListCompletedEvent3 = GetItemListCompletedEvent2;
                    GetItemListCompletedEventHandler GetItemListCompletedEvent4 = ((GetItemListCompletedEventHandler)(System.Delegate.Combine(GetItemListCompletedEvent3, value)));
                    // A retry rebuilds from the full newer list, so handlers added by other
                    // threads in the meantime keep their places ahead of value.
                    GetItemListCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.getItemListCompleted, GetItemListCompletedEvent4, GetItemListCompletedEvent3);
                }
				while ((GetItemListCompletedEvent2 != GetItemListCompletedEvent3));
            }
            remove {
                GetItemListCompletedEventHandler GetItemListCompletedEvent2 = this.getItemListCompleted;
                GetItemListCompletedEventHandler GetItemListCompletedEvent3;
                do {
					GetItemListCompletedEvent3 = GetItemListCompletedEvent2;
                    GetItemListCompletedEventHandler GetItemListCompletedEvent4 = ((GetItemListCompletedEventHandler)(System.Delegate.Remove(GetItemListCompletedEvent3, value)));
                    GetItemListCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.getItemListCompleted, GetItemListCompletedEvent4, GetItemListCompletedEvent3);
                }
				while ((GetItemListCompletedEvent2 != GetItemListCompletedEvent3));
            }
        }
        
        /// <summary>
        /// An add succeeds on the first pass unless another add or remove on this event lands
        /// between the initial read and the exchange; only that window causes a retry.
        /// </summary>
        public event GetInventoriedItemListCompletedEventHandler GetInventoriedItemListCompleted {
            add {
                GetInventoriedItemListCompletedEventHandler GetInventoriedItemListCompletedEvent2 = this.getInventoriedItemListCompleted;
                GetInventoriedItemListCompletedEventHandler GetInventoriedItemListCompletedEvent3;
                do {
					GetInventoriedItemListCompletedEvent3 = GetInventoriedItemListCompletedEvent2;
                    GetInventoriedItemListCompletedEventHandler GetInventoriedItemListCompletedEvent4 = ((GetInventoriedItemListCompletedEventHandler)(System.Delegate.Combine(GetInventoriedItemListCompletedEvent3, value)));
                    GetInventoriedItemListCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.getInventoriedItemListCompleted, GetInventoriedItemListCompletedEvent4, GetInventoriedItemListCompletedEvent3);
                }
				while ((GetInventoriedItemListCompletedEvent2 != GetInventoriedItemListCompletedEvent3));
            }
            remove {
                GetInventoriedItemListCompletedEventHandler GetInventoriedItemListCompletedEvent2 = this.getInventoriedItemListCompleted;
                GetInventoriedItemListCompletedEventHandler GetInventoriedItemListCompletedEvent3;
                do {
					GetInventoriedItemListCompletedEvent3 = GetInventoriedItemListCompletedEvent2;
                    GetInventoriedItemListCompletedEventHandler GetInventoriedItemListCompletedEvent4 = ((GetInventoriedItemListCompletedEventHandler)(System.Delegate.Remove(GetInventoriedItemListCompletedEvent3, value)));
                    // Two threads removing different handlers at once both succeed. From A+B+C,
                    // removing A and C in parallel leaves B; with only these two calls, whichever
                    // thread loses the race retries once.
                    GetInventoriedItemListCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.getInventoriedItemListCompleted, GetInventoriedItemListCompletedEvent4, GetInventoriedItemListCompletedEvent3);
                }
				while ((GetInventoriedItemListCompletedEvent2 != GetInventoriedItemListCompletedEvent3));
            }
        }
        
        /// <summary>
        /// A handler kept in this field holds a strong reference to its target. An object whose
        /// method is attached here therefore stays reachable from this client until it is detached.
        /// </summary>
        public event GetFeeListCompletedEventHandler GetFeeListCompleted {
            add {
                GetFeeListCompletedEventHandler GetFeeListCompletedEvent2 = this.getFeeListCompleted;
                GetFeeListCompletedEventHandler GetFeeListCompletedEvent3;
                do {
					GetFeeListCompletedEvent3 = GetFeeListCompletedEvent2;
                    // Example with no prior subscribers: the snapshot is null, Combine(null,
                    // value) returns value, and the exchange of value for null succeeds in one
                    // pass, leaving value as the sole handler.
                    GetFeeListCompletedEventHandler GetFeeListCompletedEvent4 = ((GetFeeListCompletedEventHandler)(System.Delegate.Combine(GetFeeListCompletedEvent3, value)));
                    GetFeeListCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.getFeeListCompleted, GetFeeListCompletedEvent4, GetFeeListCompletedEvent3);
                }
				while ((GetFeeListCompletedEvent2 != GetFeeListCompletedEvent3));
            }
            remove {
                GetFeeListCompletedEventHandler GetFeeListCompletedEvent2 = this.getFeeListCompleted;
                GetFeeListCompletedEventHandler GetFeeListCompletedEvent3;
                do {
					GetFeeListCompletedEvent3 = GetFeeListCompletedEvent2;
                    GetFeeListCompletedEventHandler GetFeeListCompletedEvent4 = ((GetFeeListCompletedEventHandler)(System.Delegate.Remove(GetFeeListCompletedEvent3, value)));
                    GetFeeListCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.getFeeListCompleted, GetFeeListCompletedEvent4, GetFeeListCompletedEvent3);
                }
				while ((GetFeeListCompletedEvent2 != GetFeeListCompletedEvent3));
            }
        }
        
        /// <summary>
        /// A static method can be subscribed too; its delegate has no target object, so Remove
        /// matches it by method alone.
        /// </summary>
        public event GetServiceListCompletedEventHandler GetServiceListCompleted {
            add {
                GetServiceListCompletedEventHandler GetServiceListCompletedEvent2 = this.getServiceListCompleted;
                GetServiceListCompletedEventHandler GetServiceListCompletedEvent3;
                do {
					GetServiceListCompletedEvent3 = GetServiceListCompletedEvent2;
                    GetServiceListCompletedEventHandler GetServiceListCompletedEvent4 = ((GetServiceListCompletedEventHandler)(System.Delegate.Combine(GetServiceListCompletedEvent3, value)));
                    GetServiceListCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.getServiceListCompleted, GetServiceListCompletedEvent4, GetServiceListCompletedEvent3);
                }
				while ((GetServiceListCompletedEvent2 != GetServiceListCompletedEvent3));
            }
            remove {
                GetServiceListCompletedEventHandler GetServiceListCompletedEvent2 = this.getServiceListCompleted;
                GetServiceListCompletedEventHandler GetServiceListCompletedEvent3;
                do {
					GetServiceListCompletedEvent3 = GetServiceListCompletedEvent2;
                    GetServiceListCompletedEventHandler GetServiceListCompletedEvent4 = ((GetServiceListCompletedEventHandler)(System.Delegate.Remove(GetServiceListCompletedEvent3, value)));
                    GetServiceListCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.getServiceListCompleted, GetServiceListCompletedEvent4, GetServiceListCompletedEvent3);
                }
				while ((GetServiceListCompletedEvent2 != GetServiceListCompletedEvent3));
            }
        }
        
        /// <summary>
        /// Combine with a multicast value appends its whole invocation list. Adding P+Q to X yields
        /// X+P+Q, and P and Q are then called after X, in that order.
        /// </summary>
        public event GetPricingListCompletedEventHandler GetPricingListCompleted {
            add {
                GetPricingListCompletedEventHandler GetPricingListCompletedEvent2 = this.getPricingListCompleted;
                GetPricingListCompletedEventHandler GetPricingListCompletedEvent3;
                do {
					GetPricingListCompletedEvent3 = GetPricingListCompletedEvent2;
                    GetPricingListCompletedEventHandler GetPricingListCompletedEvent4 = ((GetPricingListCompletedEventHandler)(System.Delegate.Combine(GetPricingListCompletedEvent3, value)));
                    GetPricingListCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.getPricingListCompleted, GetPricingListCompletedEvent4, GetPricingListCompletedEvent3);
                }
				while ((GetPricingListCompletedEvent2 != GetPricingListCompletedEvent3));
            }
            remove {
                GetPricingListCompletedEventHandler GetPricingListCompletedEvent2 = this.getPricingListCompleted;
                GetPricingListCompletedEventHandler GetPricingListCompletedEvent3;
                do {
					GetPricingListCompletedEvent3 = GetPricingListCompletedEvent2;
                    GetPricingListCompletedEventHandler GetPricingListCompletedEvent4 = ((GetPricingListCompletedEventHandler)(System.Delegate.Remove(GetPricingListCompletedEvent3, value)));
                    GetPricingListCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.getPricingListCompleted, GetPricingListCompletedEvent4, GetPricingListCompletedEvent3);
                }
				while ((GetPricingListCompletedEvent2 != GetPricingListCompletedEvent3));
            }
        }
        
        /// <summary>
        /// Concurrent adds of many handlers all end up in the list. Their relative order follows
        /// the order in which the exchanges succeeded, not the order in which the calls began.
        /// </summary>
        public event GetUofMScheduleListCompletedEventHandler GetUofMScheduleListCompleted {
            add {
                GetUofMScheduleListCompletedEventHandler GetUofMScheduleListCompletedEvent2 = this.getUofMScheduleListCompleted;
                GetUofMScheduleListCompletedEventHandler GetUofMScheduleListCompletedEvent3;
                do {
					GetUofMScheduleListCompletedEvent3 = GetUofMScheduleListCompletedEvent2;
                    GetUofMScheduleListCompletedEventHandler GetUofMScheduleListCompletedEvent4 = ((GetUofMScheduleListCompletedEventHandler)(System.Delegate.Combine(GetUofMScheduleListCompletedEvent3, value)));
                    // Combine does not look for existing entries, so a handler already present is
                    // appended again.
                    GetUofMScheduleListCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.getUofMScheduleListCompleted, GetUofMScheduleListCompletedEvent4, GetUofMScheduleListCompletedEvent3);
                }
				while ((GetUofMScheduleListCompletedEvent2 != GetUofMScheduleListCompletedEvent3));
            }
            remove {
                GetUofMScheduleListCompletedEventHandler GetUofMScheduleListCompletedEvent2 = this.getUofMScheduleListCompleted;
                GetUofMScheduleListCompletedEventHandler GetUofMScheduleListCompletedEvent3;
                do {
					GetUofMScheduleListCompletedEvent3 = GetUofMScheduleListCompletedEvent2;
                    GetUofMScheduleListCompletedEventHandler GetUofMScheduleListCompletedEvent4 = ((GetUofMScheduleListCompletedEventHandler)(System.Delegate.Remove(GetUofMScheduleListCompletedEvent3, value)));
                    GetUofMScheduleListCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.getUofMScheduleListCompleted, GetUofMScheduleListCompletedEvent4, GetUofMScheduleListCompletedEvent3);
                }
				while ((GetUofMScheduleListCompletedEvent2 != GetUofMScheduleListCompletedEvent3));
            }
        }
        
        /// <summary>
        /// A -= made while a list read earlier from this field is being invoked does not alter that
        /// list; the removal only produces a new list for later readers.
        /// </summary>
        public event GetItemVendorListCompletedEventHandler GetItemVendorListCompleted {
            add {
                GetItemVendorListCompletedEventHandler GetItemVendorListCompletedEvent2 = this.getItemVendorListCompleted;
                GetItemVendorListCompletedEventHandler GetItemVendorListCompletedEvent3;
                do {
					GetItemVendorListCompletedEvent3 = GetItemVendorListCompletedEvent2;
                    GetItemVendorListCompletedEventHandler GetItemVendorListCompletedEvent4 = ((GetItemVendorListCompletedEventHandler)(System.Delegate.Combine(GetItemVendorListCompletedEvent3, value)));
                    GetItemVendorListCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.getItemVendorListCompleted, GetItemVendorListCompletedEvent4, GetItemVendorListCompletedEvent3);
                }
				while ((GetItemVendorListCompletedEvent2 != GetItemVendorListCompletedEvent3));
            }
            remove {
                GetItemVendorListCompletedEventHandler GetItemVendorListCompletedEvent2 = this.getItemVendorListCompleted;
                GetItemVendorListCompletedEventHandler GetItemVendorListCompletedEvent3;
                do {
					GetItemVendorListCompletedEvent3 = GetItemVendorListCompletedEvent2;
                    GetItemVendorListCompletedEventHandler GetItemVendorListCompletedEvent4 = ((GetItemVendorListCompletedEventHandler)(System.Delegate.Remove(GetItemVendorListCompletedEvent3, value)));
                    GetItemVendorListCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.getItemVendorListCompleted, GetItemVendorListCompletedEvent4, GetItemVendorListCompletedEvent3);
                }
				while ((GetItemVendorListCompletedEvent2 != GetItemVendorListCompletedEvent3));
            }
        }
        
        /// <summary>
        /// Nothing limits how many handlers may be attached. Each add lengthens the invocation list
        /// by the number of entries in value, and each remove shortens it by the same number when a
        /// match is found.
        /// </summary>
        public event GetItemWarehouseListCompletedEventHandler GetItemWarehouseListCompleted {
            add {
                GetItemWarehouseListCompletedEventHandler GetItemWarehouseListCompletedEvent2 = this.getItemWarehouseListCompleted;
                GetItemWarehouseListCompletedEventHandler GetItemWarehouseListCompletedEvent3;
                do {
					GetItemWarehouseListCompletedEvent3 = GetItemWarehouseListCompletedEvent2;
                    GetItemWarehouseListCompletedEventHandler GetItemWarehouseListCompletedEvent4 = ((GetItemWarehouseListCompletedEventHandler)(System.Delegate.Combine(GetItemWarehouseListCompletedEvent3, value)));
                    GetItemWarehouseListCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.getItemWarehouseListCompleted, GetItemWarehouseListCompletedEvent4, GetItemWarehouseListCompletedEvent3);
                }
				while ((GetItemWarehouseListCompletedEvent2 != GetItemWarehouseListCompletedEvent3));
            }
            remove {
                GetItemWarehouseListCompletedEventHandler GetItemWarehouseListCompletedEvent2 = this.getItemWarehouseListCompleted;
                GetItemWarehouseListCompletedEventHandler GetItemWarehouseListCompletedEvent3;
                do {
					GetItemWarehouseListCompletedEvent3 = GetItemWarehouseListCompletedEvent2;
                    GetItemWarehouseListCompletedEventHandler GetItemWarehouseListCompletedEvent4 = ((GetItemWarehouseListCompletedEventHandler)(System.Delegate.Remove(GetItemWarehouseListCompletedEvent3, value)));
                    GetItemWarehouseListCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.getItemWarehouseListCompleted, GetItemWarehouseListCompletedEvent4, GetItemWarehouseListCompletedEvent3);
                }
				while ((GetItemWarehouseListCompletedEvent2 != GetItemWarehouseListCompletedEvent3));
            }
        }
        
        /// <summary>
        /// The three temporaries have fixed roles: Event2 holds the latest observed list, Event3
        /// the expected list for this pass, and Event4 the candidate replacement.
        /// </summary>
        public event GetItemCurrencyListCompletedEventHandler GetItemCurrencyListCompleted {
            add {
                GetItemCurrencyListCompletedEventHandler GetItemCurrencyListCompletedEvent2 = this.getItemCurrencyListCompleted;
                GetItemCurrencyListCompletedEventHandler GetItemCurrencyListCompletedEvent3;
                do {
					GetItemCurrencyListCompletedEvent3 = GetItemCurrencyListCompletedEvent2;
                    GetItemCurrencyListCompletedEventHandler GetItemCurrencyListCompletedEvent4 = ((GetItemCurrencyListCompletedEventHandler)(System.Delegate.Combine(GetItemCurrencyListCompletedEvent3, value)));
                    // This read, build and exchange sequence is all the synchronisation this event
                    // has; no other field or lock guards it.
                    GetItemCurrencyListCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.getItemCurrencyListCompleted, GetItemCurrencyListCompletedEvent4, GetItemCurrencyListCompletedEvent3);
                }
				while ((GetItemCurrencyListCompletedEvent2 != GetItemCurrencyListCompletedEvent3));
            }
            remove {
                GetItemCurrencyListCompletedEventHandler GetItemCurrencyListCompletedEvent2 = this.getItemCurrencyListCompleted;
                GetItemCurrencyListCompletedEventHandler GetItemCurrencyListCompletedEvent3;
                do {
					GetItemCurrencyListCompletedEvent3 = GetItemCurrencyListCompletedEvent2;
                    GetItemCurrencyListCompletedEventHandler GetItemCurrencyListCompletedEvent4 = ((GetItemCurrencyListCompletedEventHandler)(System.Delegate.Remove(GetItemCurrencyListCompletedEvent3, value)));
                    GetItemCurrencyListCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.getItemCurrencyListCompleted, GetItemCurrencyListCompletedEvent4, GetItemCurrencyListCompletedEvent3);
                }
				while ((GetItemCurrencyListCompletedEvent2 != GetItemCurrencyListCompletedEvent3));
            }
        }
        
        /// <summary>
        /// A handler of this event may itself subscribe another one. The new handler goes into a
        /// new list and is not called during an invocation of the list already in use.
        /// </summary>
        public event GetPriceLevelListCompletedEventHandler GetPriceLevelListCompleted {
            add {
                GetPriceLevelListCompletedEventHandler GetPriceLevelListCompletedEvent2 = this.getPriceLevelListCompleted;
                GetPriceLevelListCompletedEventHandler GetPriceLevelListCompletedEvent3;
                do {
					GetPriceLevelListCompletedEvent3 = GetPriceLevelListCompletedEvent2;
                    GetPriceLevelListCompletedEventHandler GetPriceLevelListCompletedEvent4 = ((GetPriceLevelListCompletedEventHandler)(System.Delegate.Combine(GetPriceLevelListCompletedEvent3, value)));
                    GetPriceLevelListCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.getPriceLevelListCompleted, GetPriceLevelListCompletedEvent4, GetPriceLevelListCompletedEvent3);
                }
				while ((GetPriceLevelListCompletedEvent2 != GetPriceLevelListCompletedEvent3));
            }
            remove {
                GetPriceLevelListCompletedEventHandler GetPriceLevelListCompletedEvent2 = this.getPriceLevelListCompleted;
                GetPriceLevelListCompletedEventHandler GetPriceLevelListCompletedEvent3;
                do {
					GetPriceLevelListCompletedEvent3 = GetPriceLevelListCompletedEvent2;
                    GetPriceLevelListCompletedEventHandler GetPriceLevelListCompletedEvent4 = ((GetPriceLevelListCompletedEventHandler)(System.Delegate.Remove(GetPriceLevelListCompletedEvent3, value)));
                    GetPriceLevelListCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.getPriceLevelListCompleted, GetPriceLevelListCompletedEvent4, GetPriceLevelListCompletedEvent3);
                }
				while ((GetPriceLevelListCompletedEvent2 != GetPriceLevelListCompletedEvent3));
            }
        }
        
        /// <summary>
        /// Add and remove are not idempotent: each += adds one entry and each -= takes away at most
        /// one, so subscriptions should be balanced one to one.
        /// </summary>
        public event GetPriceLevelByKeyCompletedEventHandler GetPriceLevelByKeyCompleted {
            add {
                GetPriceLevelByKeyCompletedEventHandler GetPriceLevelByKeyCompletedEvent2 = this.getPriceLevelByKeyCompleted;
                GetPriceLevelByKeyCompletedEventHandler GetPriceLevelByKeyCompletedEvent3;
                do {
					GetPriceLevelByKeyCompletedEvent3 = GetPriceLevelByKeyCompletedEvent2;
                    GetPriceLevelByKeyCompletedEventHandler GetPriceLevelByKeyCompletedEvent4 = ((GetPriceLevelByKeyCompletedEventHandler)(System.Delegate.Combine(GetPriceLevelByKeyCompletedEvent3, value)));
                    GetPriceLevelByKeyCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.getPriceLevelByKeyCompleted, GetPriceLevelByKeyCompletedEvent4, GetPriceLevelByKeyCompletedEvent3);
                }
				while ((GetPriceLevelByKeyCompletedEvent2 != GetPriceLevelByKeyCompletedEvent3));
            }
            remove {
                GetPriceLevelByKeyCompletedEventHandler GetPriceLevelByKeyCompletedEvent2 = this.getPriceLevelByKeyCompleted;
                GetPriceLevelByKeyCompletedEventHandler GetPriceLevelByKeyCompletedEvent3;
                do {
					GetPriceLevelByKeyCompletedEvent3 = GetPriceLevelByKeyCompletedEvent2;
                    GetPriceLevelByKeyCompletedEventHandler GetPriceLevelByKeyCompletedEvent4 = ((GetPriceLevelByKeyCompletedEventHandler)(System.Delegate.Remove(GetPriceLevelByKeyCompletedEvent3, value)));
                    GetPriceLevelByKeyCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.getPriceLevelByKeyCompleted, GetPriceLevelByKeyCompletedEvent4, GetPriceLevelByKeyCompletedEvent3);
                }
				while ((GetPriceLevelByKeyCompletedEvent2 != GetPriceLevelByKeyCompletedEvent3));
            }
        }
        
        /// <summary>
        /// Worked duplicate removal: with H+H subscribed, one -= H leaves a single H, a second
        /// leaves null, and a third finds nothing and leaves null in place.
        /// </summary>
        public event GetItemClassListCompletedEventHandler GetItemClassListCompleted {
            add {
                GetItemClassListCompletedEventHandler GetItemClassListCompletedEvent2 = this.getItemClassListCompleted;
                GetItemClassListCompletedEventHandler GetItemClassListCompletedEvent3;
                do {
					GetItemClassListCompletedEvent3 = GetItemClassListCompletedEvent2;
                    GetItemClassListCompletedEventHandler GetItemClassListCompletedEvent4 = ((GetItemClassListCompletedEventHandler)(System.Delegate.Combine(GetItemClassListCompletedEvent3, value)));
                    // Because lists are rebuilt on each change, frequent add and remove calls on a
                    // long list allocate a new invocation list every time, including on failed
                    // passes.
                    GetItemClassListCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.getItemClassListCompleted, GetItemClassListCompletedEvent4, GetItemClassListCompletedEvent3);
                }
				while ((GetItemClassListCompletedEvent2 != GetItemClassListCompletedEvent3));
            }
            remove {
                GetItemClassListCompletedEventHandler GetItemClassListCompletedEvent2 = this.getItemClassListCompleted;
                GetItemClassListCompletedEventHandler GetItemClassListCompletedEvent3;
                do {
					GetItemClassListCompletedEvent3 = GetItemClassListCompletedEvent2;
                    GetItemClassListCompletedEventHandler GetItemClassListCompletedEvent4 = ((GetItemClassListCompletedEventHandler)(System.Delegate.Remove(GetItemClassListCompletedEvent3, value)));
                    GetItemClassListCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.getItemClassListCompleted, GetItemClassListCompletedEvent4, GetItemClassListCompletedEvent3);
                }
				while ((GetItemClassListCompletedEvent2 != GetItemClassListCompletedEvent3));
            }
        }
        
        /// <summary>
        /// Between calls the field is left in a consistent state: it holds either the old list or
        /// the complete new one, never a partial update, because the only write is a single
        /// reference exchange.
        /// </summary>
        public event GetInventoryAdjustmentListCompletedEventHandler GetInventoryAdjustmentListCompleted {
            add {
                GetInventoryAdjustmentListCompletedEventHandler GetInventoryAdjustmentListCompletedEvent2 = this.getInventoryAdjustmentListCompleted;
                GetInventoryAdjustmentListCompletedEventHandler GetInventoryAdjustmentListCompletedEvent3;
                do {
					GetInventoryAdjustmentListCompletedEvent3 = GetInventoryAdjustmentListCompletedEvent2;
                    GetInventoryAdjustmentListCompletedEventHandler GetInventoryAdjustmentListCompletedEvent4 = ((GetInventoryAdjustmentListCompletedEventHandler)(System.Delegate.Combine(GetInventoryAdjustmentListCompletedEvent3, value)));
                    GetInventoryAdjustmentListCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.getInventoryAdjustmentListCompleted, GetInventoryAdjustmentListCompletedEvent4, GetInventoryAdjustmentListCompletedEvent3);
                }
				while ((GetInventoryAdjustmentListCompletedEvent2 != GetInventoryAdjustmentListCompletedEvent3));
            }
            remove {
                GetInventoryAdjustmentListCompletedEventHandler GetInventoryAdjustmentListCompletedEvent2 = this.getInventoryAdjustmentListCompleted;
                GetInventoryAdjustmentListCompletedEventHandler GetInventoryAdjustmentListCompletedEvent3;
                do {
					GetInventoryAdjustmentListCompletedEvent3 = GetInventoryAdjustmentListCompletedEvent2;
                    GetInventoryAdjustmentListCompletedEventHandler GetInventoryAdjustmentListCompletedEvent4 = ((GetInventoryAdjustmentListCompletedEventHandler)(System.Delegate.Remove(GetInventoryAdjustmentListCompletedEvent3, value)));
                    // The loop does not need to reread the field after a failed exchange, since
                    // CompareExchange already returned the latest value it saw.
                    GetInventoryAdjustmentListCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.getInventoryAdjustmentListCompleted, GetInventoryAdjustmentListCompletedEvent4, GetInventoryAdjustmentListCompletedEvent3);
                }
				while ((GetInventoryAdjustmentListCompletedEvent2 != GetInventoryAdjustmentListCompletedEvent3));
            }
        }
        
        /// <summary>
        /// This event repeats the pattern once more; its add and remove loops read and write only
        /// getInventoryVarianceListCompleted.
        /// </summary>
        public event GetInventoryVarianceListCompletedEventHandler GetInventoryVarianceListCompleted {
            add {
                GetInventoryVarianceListCompletedEventHandler GetInventoryVarianceListCompletedEvent2 = this.getInventoryVarianceListCompleted;
                GetInventoryVarianceListCompletedEventHandler GetInventoryVarianceListCompletedEvent3;
                do {
					GetInventoryVarianceListCompletedEvent3 = GetInventoryVarianceListCompletedEvent2;
                    GetInventoryVarianceListCompletedEventHandler GetInventoryVarianceListCompletedEvent4 = ((GetInventoryVarianceListCompletedEventHandler)(System.Delegate.Combine(GetInventoryVarianceListCompletedEvent3, value)));
                    // Subscriptions to this event can be made before or after those of any other
                    // event; these accessors require no ordering between events.
                    GetInventoryVarianceListCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.getInventoryVarianceListCompleted, GetInventoryVarianceListCompletedEvent4, GetInventoryVarianceListCompletedEvent3);
                }
				while ((GetInventoryVarianceListCompletedEvent2 != GetInventoryVarianceListCompletedEvent3));
            }
            // As in every remove accessor here, the value stored is a fresh list or null. The
            // delegate that held the removed handler stays valid for any thread that had already
            // read it.
            remove {
                GetInventoryVarianceListCompletedEventHandler GetInventoryVarianceListCompletedEvent2 = this.getInventoryVarianceListCompleted;
                GetInventoryVarianceListCompletedEventHandler GetInventoryVarianceListCompletedEvent3;
                do {
					GetInventoryVarianceListCompletedEvent3 = GetInventoryVarianceListCompletedEvent2;
                    GetInventoryVarianceListCompletedEventHandler GetInventoryVarianceListCompletedEvent4 = ((GetInventoryVarianceListCompletedEventHandler)(System.Delegate.Remove(GetInventoryVarianceListCompletedEvent3, value)));
                    // After the successful exchange the field holds either the reduced list or
                    // null, and the loop exits.
                    GetInventoryVarianceListCompletedEvent2 = System.Threading.Interlocked.CompareExchange(ref this.getInventoryVarianceListCompleted, GetInventoryVarianceListCompletedEvent4, GetInventoryVarianceListCompletedEvent3);
                }
				while ((GetInventoryVarianceListCompletedEvent2 != GetInventoryVarianceListCompletedEvent3));
            }
        }
    }
}
