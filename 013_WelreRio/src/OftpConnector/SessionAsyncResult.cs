/*
 * Lets a caller wait on a controller: targets name the outgoing events or states to wait for, and
 * each match dequeues and runs one follow-up task with the event arguments or the triggering input
 * event. Tasks can set new targets to chain further steps; once a match comes with the queue
 * empty, targets are cleared and the wait handle is set. Cancel drops the chain and leaves the
 * exception in AsyncState, the only way it becomes non-null.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using OftpConnector.control;

namespace OftpConnector {
    internal sealed class SessionAsyncResult : IAsyncResult, IDisposable {
        private readonly Controller controller;

        private readonly Queue<Action<object>> followupTasks;
        private ManualResetEvent completedEvent;
        private object result;
        private bool completedSync;
        private HashSet<OutEvent> targetEvents;
        private HashSet<State> targetStates;

        public SessionAsyncResult(Controller controller) {
            // Starts signaled, so the object reads as completed until a target is set.
            completedEvent = new ManualResetEvent(true);
            followupTasks = new Queue<Action<object>>();
            result = null;
            completedSync = false;

            this.controller = controller;
            controller.OnTransition += OnStateTransition;
            controller.OnControlEvent += OnControlInEvent;
        }

        public SessionAsyncResult AddFollowupTask(Action<object> task) {
            followupTasks.Enqueue(task);
            return this;
        }

        public SessionAsyncResult SetTargetEvents(params OutEvent[] events) {
            targetEvents = new HashSet<OutEvent>(events);
            targetStates = null;
            result = null;
            completedSync = false;
            completedEvent.Reset();
            return this;
        }

        public SessionAsyncResult SetTargetStates(params State[] states) {
            result = null;
            targetEvents = null;
            targetStates = new HashSet<State>(states);
            // If the controller is already in a target state, the wait completes at once and no
            // task runs.
            if ((completedSync = targetStates.Contains(controller.CurrentState)))
                completedEvent.Set();
            else
                completedEvent.Reset();
            return this;
        }

        /// <summary>
        /// Counts as synchronous completion and runs the next queued task with a null argument, or
        /// completes if none is queued.
        /// </summary>
        public SessionAsyncResult SetFree() {
            completedSync = true;
            InvokeNextTask(null);
            return this;
        }

        /* --- Реализация IAsyncResult ---*/
        public object AsyncState => result;
        public WaitHandle AsyncWaitHandle => completedEvent;
        public bool CompletedSynchronously => completedSync;
        /// <summary>
        /// A zero timeout polls the event without blocking.
        /// </summary>
        public bool IsCompleted => completedEvent.WaitOne(0);

        /* --- Конец IAsyncResult ---*/

        /* --- Реализация IDisposable ---*/
        public void Dispose() {
            // Unsubscribing first keeps controller events from running tasks after disposal.
            controller.OnControlEvent -= OnControlInEvent;
            controller.OnTransition -= OnStateTransition;
            SetFree();
        }
        /* --- Конец IDisposable ---*/

        public void Cancel(Exception ex) {
            followupTasks.Clear();
            result = ex;
            completedEvent.Set();
            targetEvents = null;
            targetStates = null;
        }

        private void OnControlInEvent(OutEvent e, OftpArgs.F_BASE args) {
            if (targetEvents?.Contains(e) ?? false)
                InvokeNextTask(args);
        }

        private void OnStateTransition(State oldState, State newState, InEvent inEvent) {
            Console.WriteLine("{0} -> {1} ({2})", oldState, newState, inEvent);
            if (targetStates?.Contains(newState) ?? false)
                InvokeNextTask(inEvent);
        }

        /// <summary>
        /// Only one task runs per match; the rest wait for later matches or SetFree.
        /// </summary>
        private void InvokeNextTask(object tArgs) {
            if (followupTasks.Count > 0) {
                var nextTask = followupTasks.Dequeue();
                nextTask.Invoke(tArgs);
            }
            else {
                targetStates = null;
                targetEvents = null;
                result = null;
                completedEvent.Set();
            }
        }
    }
}
