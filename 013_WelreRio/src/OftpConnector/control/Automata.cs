/*
 * Drives a session protocol as a Stateless state machine over State and InEvent, handing guards,
 * destination choices, timer control and outgoing events to a Performer. The constructor registers
 * the argument-carrying triggers and configures each state's permitted events. Many states share
 * three common sets of entries. It also routes unhandled triggers to the performer and reports
 * completed transitions back to it. Callers feed events through DoEvent, OnTimeout and
 * ResetUserError, each firing under one lock. Guards double as actions: they emit events or adjust
 * the timer, and their boolean result decides whether the transition is taken.
 */
using System.Collections.Generic;
using OftpConnector.data;
using Stateless;


namespace OftpConnector.control
{
    /// <summary>
    /// Firing is serialized on _sync, so events arriving from different threads are processed one
    /// at a time against the single machine this instance owns.
    /// </summary>
    internal sealed class Automata
    {
        /// <summary>
        /// Supplies the guards, dynamic destination selectors, outgoing-event reporting, timer
        /// control and error and transition callbacks that every state configuration below binds.
        /// </summary>
        private readonly Performer _performer;
        /// <summary>
        /// Held around each Fire so that a timeout and an incoming event cannot run transitions at
        /// the same time.
        /// </summary>
        private readonly object _sync = new object();

        // State machine
        private readonly SM _sm;
        /// <summary>
        /// State that ResetError returns to when leaving UserError; the entry action of UserError
        /// sets it to the transition's source. Starts as IDLE, which is also the machine's initial
        /// state.
        /// </summary>
        private State _savedState;

        /// <summary>
        /// Maps each InEvent that carries an argument to its typed trigger; DoEvent uses membership
        /// here to choose between a bare Fire and a Fire with the event args. Filled only by
        /// SetTriggerParameters.
        /// </summary>
        private readonly Dictionary<InEvent, StateMachine<State, InEvent>.TriggerWithParameters> _whenDoSpecialTriggers;
        /// <summary>
        /// Typed triggers: a state that binds one of these receives the event's argument in its
        /// guard or destination selector.
        /// </summary>
        private readonly StateMachine<State, InEvent>.TriggerWithParameters<OftpArgs.F_CONNECT_RQ> _initiateSessionTrigger;
        private readonly StateMachine<State, InEvent>.TriggerWithParameters<OftpArgs.F_RELEASE_RQ> _checkSessionTrigger;
        private readonly StateMachine<State, InEvent>.TriggerWithParameters<OftpArgs.F_START_FILE_RQ> _requestStartFileTrigger;
        private readonly StateMachine<State, InEvent>.TriggerWithParameters<OftpArgs.F_CLOSE_FILE_RQ> _requestCloseFileTrigger;
        /// <summary>
        /// EERP and NERP requests share the F_ENERP_RQ argument type but are separate triggers, so
        /// states can route them apart, as WF_CD does to ERSTWFCD and NRSTWFCD.
        /// </summary>
        private readonly StateMachine<State, InEvent>.TriggerWithParameters<OftpArgs.F_ENERP_RQ> _reqERPTrigger;
        private readonly StateMachine<State, InEvent>.TriggerWithParameters<OftpArgs.F_ENERP_RQ> _reqNERPTrigger;
        private readonly StateMachine<State, InEvent>.TriggerWithParameters<OftpArgs.F_CONNECT_RS> _connectionResponseTrigger;
        private readonly StateMachine<State, InEvent>.TriggerWithParameters<OftpArgs.F_START_FILE_RS> _startFileResponseTrigger;
        private readonly StateMachine<State, InEvent>.TriggerWithParameters<OftpArgs.F_CLOSE_FILE_RS> _closeFileResponseTrigger;

        /// <summary>
        /// Order matters here: _sm must exist before SetTriggerParameters registers triggers on it,
        /// and all typed triggers must be assigned before the Configure_ methods read them.
        /// Registering the same InEvent twice would make Dictionary.Add throw.
        /// </summary>
        internal Automata(Performer performer)
        {
            _performer = performer;
            _savedState = State.IDLE;
            _whenDoSpecialTriggers = new Dictionary<InEvent, StateMachine<State, InEvent>.TriggerWithParameters>();

            // The machine starts in IDLE, the same value held in _savedState.
            _sm = new SM(_savedState);
            _initiateSessionTrigger = SetTriggerParameters<OftpArgs.F_CONNECT_RQ>(InEvent.F_CONNECT_RQ);
            _checkSessionTrigger = SetTriggerParameters<OftpArgs.F_RELEASE_RQ>(InEvent.F_RELEASE_RQ);
            _requestStartFileTrigger = SetTriggerParameters<OftpArgs.F_START_FILE_RQ>(InEvent.F_START_FILE_RQ);
            _requestCloseFileTrigger = SetTriggerParameters<OftpArgs.F_CLOSE_FILE_RQ>(InEvent.F_CLOSE_FILE_RQ);
            _reqERPTrigger = SetTriggerParameters<OftpArgs.F_ENERP_RQ>(InEvent.F_EERP_RQ);
            _reqNERPTrigger = SetTriggerParameters<OftpArgs.F_ENERP_RQ>(InEvent.F_NERP_RQ);
            _connectionResponseTrigger = SetTriggerParameters<OftpArgs.F_CONNECT_RS>(InEvent.F_CONNECT_RS);
            _startFileResponseTrigger = SetTriggerParameters<OftpArgs.F_START_FILE_RS>(InEvent.F_START_FILE_RS);
            _closeFileResponseTrigger = SetTriggerParameters<OftpArgs.F_CLOSE_FILE_RS>(InEvent.F_CLOSE_FILE_RS);

            // One method per state; each lists that state's own transitions and adds whichever
            // common sets it needs. Each configures a different state, so their relative order
            // does not matter.
            Configure_IDLE();
            Configure_A_NC_ONLY();
            Configure_A_WF_CONRS();
            Configure_I_WF_NC();
            Configure_I_WF_RM();
            Configure_I_WF_SSID();
            Configure_OPI();
            Configure_OPIP();
            Configure_OPO();
            Configure_OPOP();
            Configure_OPOWFC();
            Configure_CLIP();
            Configure_CLOP();
            Configure_WF_CD();
            Configure_WF_RTR();
            Configure_WF_NDISC();
            Configure_WF_SECD();
            Configure_WF_AUCH();
            Configure_WF_AURP();
            Configure_CDSTWFCD();
            Configure_SFSTWFCD();
            Configure_NRSTWFCD();
            Configure_ERSTWFCD();
            Configure_RTRP();
            Configure_IDLELI();
            Configure_IDLELICD();
            Configure_IDLESP();
            Configure_IDLESPCD();
            // A trigger with no transition in the current state, or whose guards all return false,
            // is passed to OnUnhandledEvent instead of raising an exception, and the state stays
            // as it was.
            _sm.OnUnhandledTrigger(_performer.OnUnhandledEvent);

            // UserError is entered through the plain Permit entries for user-side events that are
            // wrong in the current state. Its entry action reports the offending trigger and
            // source, then remembers the source. Only ResetError leaves it; any other trigger
            // there goes to the unhandled handler.
            _sm.Configure(State.UserError)
                .OnEntry(t =>
                          {
                              _performer.OnWrongEvent(t.Source, t.Trigger);
                              _savedState = t.Source;
                          })
                .PermitDynamic(InEvent.ResetError, UserErrorStateRestorer);

            // Runs after each completed transition and reports its source, destination and trigger
            // to the performer.
            _sm.OnTransitionCompleted(NotifyTransition);
        }

        /// <summary>
        /// Fires TIME_OUT without arguments. States with the common network set report a local
        /// time-out abort and request disconnect; WF_NDISC only requests disconnect; IDLE, I_WF_NC
        /// and UserError have no TIME_OUT entry, so there it reaches OnUnhandledEvent.
        /// </summary>
        internal void OnTimeout()
        {
            lock (_sync)
            {
                _sm.Fire(InEvent.TIME_OUT);
            }
        }

        /// <summary>
        /// Leaves UserError for _savedState. ResetError is configured only on UserError, so in any
        /// other state it reaches OnUnhandledEvent and changes nothing.
        /// </summary>
        internal void ResetUserError()
        {
            lock (_sync)
            {
                _sm.Fire(InEvent.ResetError);
            }
        }

        /// <summary>
        /// True from a wrong user event until the next ResetUserError.
        /// </summary>
        internal bool HasUserError => _sm.IsInState(State.UserError);

        internal State CurrentState => _sm.State;

        /// <summary>
        /// Routes an event by its EventId. Events registered in _whenDoSpecialTriggers are fired
        /// with eventArgs as their typed parameter, so guards and selectors receive it; any other
        /// event is fired bare and eventArgs is not passed on. Example: F_CONNECT_RQ in IDLE
        /// reaches Conn_A with its args, while N_CON_IND reaches Conn_B with none.
        /// </summary>
        internal void DoEvent(OftpArgs.F_BASE eventArgs)
        {
            var eventId = eventArgs.EventId;
            lock (_sync)
            {
                // The lookup and the Fire share one hold of the lock, so no other event can slip
                // in between them.
                if (!_whenDoSpecialTriggers.ContainsKey(eventId))
                {
                    _sm.Fire(eventId);
                    return;
                }

                // Stateless hands eventArgs to the guard or destination selector bound to this
                // trigger in the current state.
                _sm.Fire(_whenDoSpecialTriggers[eventId], eventArgs);
            }
        }

        /// <summary>
        /// Used as a guard: adjusts the timer as told, reports the given outgoing events through
        /// ReportManyEvents, and returns true so the guarded transition is always taken. Because it
        /// runs as the guard is evaluated, the outputs are emitted before the state changes.
        /// Example: TIME_OUT in OPI passes None and two pairs, so the timer is left alone,
        /// F_ABORT_IND with a local time-out reason and N_DISC_RQ are reported, then the machine
        /// enters IDLE.
        /// </summary>
        private bool FireOutsWithTimerAction(TimerAct timerIsDo, OutPair[] events)
        {
            // Only Stop and Reset touch the timer; None skips both calls.
            if (timerIsDo == TimerAct.Stop)
                _performer.StopTimer();
            else if (timerIsDo == TimerAct.Reset)
                _performer.ResetTimer();

            _performer.ReportManyEvents(events);

            return true;
        }

        /// <summary>
        /// Shared protocol-violation exit: stops the timer, reports a local abort with
        /// ProtocolViolation plus a disconnect request, and returns true so the caller's PermitIf
        /// proceeds to IDLE. Bound to a stray SSID in the session set and in A_WF_CONRS, to ESID
        /// during connection and security exchange, and to N_RST_IND in the network set.
        /// </summary>
        private bool Terminate() =>
            FireOutsWithTimerAction(TimerAct.Stop,
                new[]
                    {
                        new OutPair(OutEvent.F_ABORT_IND,
                            new OftpArgs.F_ABORT_RQ(AbortOrigin.Local, SessionReasonCode.ProtocolViolation, null)),
                        new OutPair(OutEvent.N_DISC_RQ, null)
                    });

        /// <summary>
        /// Creates the typed trigger on _sm and records it in _whenDoSpecialTriggers under the same
        /// event id, so DoEvent later knows to pass arguments. An event registered twice makes
        /// Dictionary.Add throw.
        /// </summary>
        private StateMachine<State, InEvent>.TriggerWithParameters<ArgType> SetTriggerParameters<ArgType>(InEvent evId)
        {
            var twp = _sm.SetTriggerParameters<ArgType>(evId);
            _whenDoSpecialTriggers.Add(evId, twp);
            return twp;
        }

        /// <summary>
        /// Added to the transfer and waiting states, not to the connection-setup states, which list
        /// their own handling. A stray SSID terminates the session, while F_CONNECT_RS, AUCH, AURP
        /// and SECD are treated as wrong events and park the machine in UserError.
        /// </summary>
        private void Configure_Common_SessionEvents(StateMachine<State, InEvent>.StateConfiguration config)
        {
            config
                .PermitIf(InEvent.SSID, State.IDLE, Terminate)
                .Permit(InEvent.F_CONNECT_RS, State.UserError)
                .Permit(InEvent.AUCH, State.UserError)
                .Permit(InEvent.AURP, State.UserError)
                .Permit(InEvent.SECD, State.UserError);
        }

        /// <summary>
        /// Transport-level entries shared by most non-idle states, all ending the session. TIME_OUT
        /// leaves the timer as is and reports a local time-out abort plus disconnect. F_ABORT_RQ
        /// stops the timer and only requests disconnect. N_RST_IND terminates as a protocol
        /// violation. N_DISC_IND stops the timer and reports an unspecified local abort without a
        /// disconnect request. InvalidBuffer goes to WF_NDISC only if Error_I returns true.
        /// </summary>
        private void Configure_Common_NetworkEvents(StateMachine<State, InEvent>.StateConfiguration config)
        {
            config
                .PermitIf(InEvent.TIME_OUT, State.IDLE, () => FireOutsWithTimerAction
                (TimerAct.None, new[]
                                     {
                                         new OutPair(OutEvent.F_ABORT_IND, new OftpArgs.F_ABORT_RQ(AbortOrigin.Local, SessionReasonCode.TimeOut, null)),
                                         new OutPair(OutEvent.N_DISC_RQ, null)
                                     })
                )
                .PermitIf(InEvent.F_ABORT_RQ, State.IDLE, () => FireOutsWithTimerAction
                (TimerAct.Stop, new[] {new OutPair(OutEvent.N_DISC_RQ, null)})
                )
                .PermitIf(InEvent.N_RST_IND, State.IDLE, Terminate)
                .PermitIf(InEvent.N_DISC_IND, State.IDLE, () => FireOutsWithTimerAction
                (TimerAct.Stop, new[]
                                     {
                                         new OutPair(OutEvent.F_ABORT_IND, new OftpArgs.F_ABORT_RQ(AbortOrigin.Local, SessionReasonCode.Unspecified, null))
                                     })
                )
                .PermitIf(InEvent.InvalidBuffer, State.WF_NDISC, _performer.Error_I);
        }

        /// <summary>
        /// User requests go to UserError, while SFPA, SFNA, CDT and RTR are reported as protocol
        /// errors and lead to WF_NDISC if ReportProtocolError returns true. F_RELEASE_RQ is handed
        /// with its argument to Speaker_Q, which picks the next state. States that accept any of
        /// these events themselves list the set inline instead of adding it.
        /// </summary>
        private void Configure_Common_UserEvents(StateMachine<State, InEvent>.StateConfiguration config)
        {
            config
                .Permit(InEvent.F_EERP_RQ, State.UserError)
                .Permit(InEvent.F_NERP_RQ, State.UserError)
                .Permit(InEvent.F_START_FILE_RQ, State.UserError)
                .PermitIf(InEvent.SFPA, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(InEvent.SFNA, State.WF_NDISC, _performer.ReportProtocolError)
                .Permit(InEvent.F_DATA_RQ, State.UserError)
                .PermitIf(InEvent.CDT, State.WF_NDISC, _performer.ReportProtocolError)
                .Permit(InEvent.F_CD_RQ, State.UserError)
                .PermitDynamic(_checkSessionTrigger, _performer.Speaker_Q)
                .PermitIf(InEvent.RTR, State.WF_NDISC, _performer.ReportProtocolError);
        }

        /// <summary>
        /// A local F_CONNECT_RQ lets Conn_A pick the next state from its argument; an incoming
        /// network connection lets Conn_B pick it. IDLE has no network set, so TIME_OUT, aborts and
        /// disconnects there reach the unhandled handler.
        /// </summary>
        private void Configure_IDLE()
        {
            var idle = _sm.Configure(State.IDLE)
                .PermitDynamic(_initiateSessionTrigger, _performer.Conn_A)
                .PermitDynamic(InEvent.N_CON_IND, _performer.Conn_B)
                .PermitIf(InEvent.CD, State.WF_NDISC, _performer.ReportProtocolError);

            Configure_Common_UserEvents(idle);
        }

        /// <summary>
        /// The peer's SSID lets Conn_E choose the next state. The session set is not added, so
        /// AUCH, AURP and SECD here reach the unhandled handler.
        /// </summary>
        private void Configure_A_NC_ONLY()
        {
            var wf = _sm.Configure(State.A_NC_ONLY)
                .PermitDynamic(InEvent.SSID, _performer.Conn_E)
                .Permit(InEvent.F_CONNECT_RS, State.UserError)
                .PermitIf(InEvent.CD, State.WF_NDISC, _performer.ReportProtocolError);

            Configure_Common_NetworkEvents(wf);
            Configure_Common_UserEvents(wf);
        }

        /// <summary>
        /// Waits for the user's F_CONNECT_RS, whose argument goes to Conn_G to choose the next
        /// state; another SSID meanwhile terminates the session.
        /// </summary>
        private void Configure_A_WF_CONRS()
        {
            var wf = _sm.Configure(State.A_WF_CONRS)
                .PermitIf(InEvent.SSID, State.IDLE, Terminate)
                .PermitDynamic(_connectionResponseTrigger, _performer.Conn_G)
                .PermitIf(InEvent.CD, State.WF_NDISC, _performer.ReportProtocolError);

            Configure_Common_NetworkEvents(wf);
            Configure_Common_UserEvents(wf);
        }

        /// <summary>
        /// N_CON_CF moves to I_WF_RM if ResetTimer returns true. This state lists its own
        /// F_ABORT_RQ, which requests disconnect without touching the timer, and its own
        /// N_DISC_IND, and has no network set, so TIME_OUT, N_RST_IND and InvalidBuffer reach the
        /// unhandled handler.
        /// </summary>
        private void Configure_I_WF_NC()
        {
            var wf = _sm.Configure(State.I_WF_NC)
                .PermitIf(InEvent.N_CON_CF, State.I_WF_RM, _performer.ResetTimer)
                .Permit(InEvent.F_CONNECT_RS, State.UserError)
                .PermitIf(InEvent.F_ABORT_RQ, State.IDLE, () => FireOutsWithTimerAction
                (TimerAct.None, new[] {new OutPair(OutEvent.N_DISC_RQ, null)})
                )
                .PermitIf(InEvent.N_DISC_IND, State.IDLE, () => FireOutsWithTimerAction
                (TimerAct.Stop, new[]
                                     {
                                         new OutPair(OutEvent.F_ABORT_IND, new OftpArgs.F_ABORT_RQ(AbortOrigin.Local, SessionReasonCode.Unspecified, null))
                                     })
                )
                .PermitIf(InEvent.CD, State.WF_NDISC, _performer.ReportProtocolError);

            Configure_Common_UserEvents(wf);
        }

        /// <summary>
        /// SSRM moves to I_WF_SSID if Conn_H returns true. F_CONNECT_RS, AUCH, AURP and SECD are
        /// listed here rather than via the session set, so an SSID in this state reaches the
        /// unhandled handler.
        /// </summary>
        private void Configure_I_WF_RM()
        {
            var wf = _sm.Configure(State.I_WF_RM)
                .PermitIf(InEvent.SSRM, State.I_WF_SSID, _performer.Conn_H)
                .Permit(InEvent.F_CONNECT_RS, State.UserError)
                .Permit(InEvent.AUCH, State.UserError)
                .Permit(InEvent.AURP, State.UserError)
                .Permit(InEvent.SECD, State.UserError)
                .PermitIf(InEvent.CD, State.WF_NDISC, _performer.ReportProtocolError);

            Configure_Common_NetworkEvents(wf);
            Configure_Common_UserEvents(wf);
        }

        /// <summary>
        /// The peer's SSID lets Conn_D choose the next state; ESID ends the session through
        /// Terminate.
        /// </summary>
        private void Configure_I_WF_SSID()
        {
            var wf = _sm.Configure(State.I_WF_SSID)
                .PermitDynamic(InEvent.SSID, _performer.Conn_D)
                .Permit(InEvent.F_CONNECT_RS, State.UserError)
                .PermitIf(InEvent.ESID, State.IDLE, Terminate)
                .Permit(InEvent.AUCH, State.UserError)
                .Permit(InEvent.AURP, State.UserError)
                .Permit(InEvent.SECD, State.UserError)
                .PermitIf(InEvent.CD, State.WF_NDISC, _performer.ReportProtocolError);

            Configure_Common_NetworkEvents(wf);
            Configure_Common_UserEvents(wf);
        }

        /// <summary>
        /// Each DATA lets Listener_I choose the state; EFID resets the timer and reports
        /// F_CLOSE_FILE_IND to the user before moving to CLIP; ESID goes to IDLE if Listener_D
        /// returns true. EERP or NERP here is a protocol error but leads to RTRP, not WF_NDISC.
        /// </summary>
        private void Configure_OPI()
        {
            var wf = _sm.Configure(State.OPI)
                .PermitIf(InEvent.SFID, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitDynamic(InEvent.DATA, _performer.Listener_I)
                .PermitIf(InEvent.EFID, State.CLIP, () => FireOutsWithTimerAction
                    (TimerAct.Reset, new[]
                                         {
                                             new OutPair(OutEvent.F_CLOSE_FILE_IND, null)
                                         })
                )
                .Permit(InEvent.F_START_FILE_RS, State.UserError)
                .Permit(InEvent.F_CLOSE_FILE_RS, State.UserError)
                .PermitIf(InEvent.CD, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(InEvent.ESID, State.IDLE, _performer.Listener_D)
                .PermitIf(InEvent.EERP, State.RTRP, _performer.ReportProtocolError)
                .PermitIf(InEvent.NERP, State.RTRP, _performer.ReportProtocolError)
                .Permit(InEvent.F_RTR_RS, State.UserError);

            Configure_Common_SessionEvents(wf);
            Configure_Common_NetworkEvents(wf);
            Configure_Common_UserEvents(wf);
        }

        /// <summary>
        /// Waits for the user's F_START_FILE_RS, whose argument goes to Listener_H to choose the
        /// next state; any file message from the peer meanwhile is a protocol error.
        /// </summary>
        private void Configure_OPIP()
        {
            var wf = _sm.Configure(State.OPIP)
                .PermitIf(InEvent.SFID, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(InEvent.DATA, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(InEvent.EFID, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitDynamic(_startFileResponseTrigger, _performer.Listener_H)
                .Permit(InEvent.F_CLOSE_FILE_RS, State.UserError)
                .PermitIf(InEvent.CD, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(InEvent.ESID, State.IDLE, _performer.Listener_D)
                .PermitIf(InEvent.EERP, State.RTRP, _performer.ReportProtocolError)
                .PermitIf(InEvent.NERP, State.RTRP, _performer.ReportProtocolError)
                .Permit(InEvent.F_RTR_RS, State.UserError);

            Configure_Common_SessionEvents(wf);
            Configure_Common_NetworkEvents(wf);
            Configure_Common_UserEvents(wf);
        }

        /// <summary>
        /// F_DATA_RQ lets Speaker_M choose the state, and F_CLOSE_FILE_RQ, with its argument, moves
        /// to CLOP if Speaker_A2 returns true. The user events are listed inline with F_DATA_RQ
        /// accepted, so the common user set, which sends F_DATA_RQ to UserError, is not added.
        /// </summary>
        private void Configure_OPO()
        {
            var wf = _sm.Configure(State.OPO)
                .Permit(InEvent.F_EERP_RQ, State.UserError)
                .Permit(InEvent.F_NERP_RQ, State.UserError)
                .Permit(InEvent.F_START_FILE_RQ, State.UserError)
                .PermitIf(InEvent.SFPA, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(InEvent.SFNA, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(InEvent.CD, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitDynamic(InEvent.F_DATA_RQ, _performer.Speaker_M)
                .PermitIf(InEvent.CDT, State.WF_NDISC, _performer.ReportProtocolError)
                .Permit(InEvent.F_CD_RQ, State.UserError)
                .PermitDynamic(_checkSessionTrigger, _performer.Speaker_Q)
                .PermitIf(InEvent.RTR, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(_requestCloseFileTrigger, State.CLOP, _performer.Speaker_A2)
                .PermitIf(InEvent.EFPA, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(InEvent.EFNA, State.WF_NDISC, _performer.ReportProtocolError);

            Configure_Common_SessionEvents(wf);
            Configure_Common_NetworkEvents(wf);
        }

        /// <summary>
        /// SFPA lets Speaker_K choose the next state; SFNA moves to IDLESP if Speaker_L returns
        /// true.
        /// </summary>
        private void Configure_OPOP()
        {
            var wf = _sm.Configure(State.OPOP)
                .Permit(InEvent.F_EERP_RQ, State.UserError)
                .Permit(InEvent.F_NERP_RQ, State.UserError)
                .Permit(InEvent.F_START_FILE_RQ, State.UserError)
                .PermitDynamic(InEvent.SFPA, _performer.Speaker_K)
                .PermitIf(InEvent.SFNA, State.IDLESP, _performer.Speaker_L)
                .PermitIf(InEvent.CD, State.WF_NDISC, _performer.ReportProtocolError)
                .Permit(InEvent.F_DATA_RQ, State.UserError)
                .PermitIf(InEvent.CDT, State.WF_NDISC, _performer.ReportProtocolError)
                .Permit(InEvent.F_CD_RQ, State.UserError)
                .PermitDynamic(_checkSessionTrigger, _performer.Speaker_Q)
                .PermitIf(InEvent.RTR, State.WF_NDISC, _performer.ReportProtocolError);

            Configure_Common_SessionEvents(wf);
            Configure_Common_NetworkEvents(wf);
        }
        
        /// <summary>
        /// Sending is held until CDT, which returns to OPO if Speaker_O returns true; data and
        /// close requests meanwhile are user errors.
        /// </summary>
        private void Configure_OPOWFC()
        {
            var wf = _sm.Configure(State.OPOWFC)
                .Permit(InEvent.F_EERP_RQ, State.UserError)
                .Permit(InEvent.F_NERP_RQ, State.UserError)
                .Permit(InEvent.F_START_FILE_RQ, State.UserError)
                .PermitIf(InEvent.SFPA, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(InEvent.SFNA, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(InEvent.CD, State.WF_NDISC, _performer.ReportProtocolError)
                .Permit(InEvent.F_DATA_RQ, State.UserError)
                .PermitIf(InEvent.CDT, State.OPO, _performer.Speaker_O)
                .Permit(InEvent.F_CD_RQ, State.UserError)
                .PermitDynamic(_checkSessionTrigger, _performer.Speaker_Q)
                .PermitIf(InEvent.RTR, State.WF_NDISC, _performer.ReportProtocolError)
                .Permit(InEvent.F_CLOSE_FILE_RQ, State.UserError)
                .PermitIf(InEvent.EFPA, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(InEvent.EFNA, State.WF_NDISC, _performer.ReportProtocolError);

            Configure_Common_SessionEvents(wf);
            Configure_Common_NetworkEvents(wf);
        }

        /// <summary>
        /// Waits for the user's F_CLOSE_FILE_RS, whose argument goes to Listener_K to choose the
        /// next state; further file messages from the peer are protocol errors.
        /// </summary>
        private void Configure_CLIP()
        {
            var wf = _sm.Configure(State.CLIP)
                .PermitIf(InEvent.SFID, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(InEvent.DATA, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(InEvent.EFID, State.WF_NDISC, _performer.ReportProtocolError)
                .Permit(InEvent.F_START_FILE_RS, State.UserError)
                .PermitDynamic(_closeFileResponseTrigger, _performer.Listener_K)
                .PermitIf(InEvent.CD, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(InEvent.ESID, State.IDLE, _performer.Listener_D)
                .PermitIf(InEvent.EERP, State.RTRP, _performer.ReportProtocolError)
                .PermitIf(InEvent.NERP, State.RTRP, _performer.ReportProtocolError)
                .Permit(InEvent.F_RTR_RS, State.UserError);

            Configure_Common_SessionEvents(wf);
            Configure_Common_NetworkEvents(wf);
            Configure_Common_UserEvents(wf);
        }

        /// <summary>
        /// EFPA lets Speaker_C2 choose the next state; EFNA moves to IDLESP if Speaker_D2 returns
        /// true. A second close request is a user error.
        /// </summary>
        private void Configure_CLOP()
        {
            var wf = _sm.Configure(State.CLOP)
                .Permit(InEvent.F_CLOSE_FILE_RQ, State.UserError)
                .PermitIf(InEvent.CD, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitDynamic(InEvent.EFPA, _performer.Speaker_C2)
                .PermitIf(InEvent.EFNA, State.IDLESP, _performer.Speaker_D2);

            Configure_Common_SessionEvents(wf);
            Configure_Common_NetworkEvents(wf);
            Configure_Common_UserEvents(wf);
        }
        
        /// <summary>
        /// EERP and NERP requests go to ERSTWFCD and NRSTWFCD through their guards, a start-file
        /// request lets Speaker_G choose, and F_CD_RQ moves to CDSTWFCD with no guard. An incoming
        /// CD moves to IDLESP if ResetTimer returns true.
        /// </summary>
        private void Configure_WF_CD()
        {
            var wf = _sm.Configure(State.WF_CD)
                .PermitIf(_reqERPTrigger, State.ERSTWFCD, _performer.Speaker_F)
                .PermitIf(_reqNERPTrigger, State.NRSTWFCD, _performer.Speaker_Z)
                .PermitDynamic(_requestStartFileTrigger, _performer.Speaker_G)
                .PermitIf(InEvent.SFPA, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(InEvent.SFNA, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(InEvent.CD, State.IDLESP, _performer.ResetTimer)
                .Permit(InEvent.F_DATA_RQ, State.UserError)
                .PermitIf(InEvent.CDT, State.WF_NDISC, _performer.ReportProtocolError)
                .Permit(InEvent.F_CD_RQ, State.CDSTWFCD)
                .PermitDynamic(_checkSessionTrigger, _performer.Speaker_Q)
                .PermitIf(InEvent.RTR, State.WF_NDISC, _performer.ReportProtocolError);

            Configure_Common_SessionEvents(wf);
            Configure_Common_NetworkEvents(wf);
        }

        /// <summary>
        /// Apart from errors and session end, the only way out is RTR, which reports F_RTR_CF
        /// without touching the timer and moves to IDLESP.
        /// </summary>
        private void Configure_WF_RTR()
        {
            var wf = _sm.Configure(State.WF_RTR)
                .Permit(InEvent.F_EERP_RQ, State.UserError)
                .Permit(InEvent.F_NERP_RQ, State.UserError)
                .Permit(InEvent.F_START_FILE_RQ, State.UserError)
                .PermitIf(InEvent.SFPA, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(InEvent.SFNA, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(InEvent.CD, State.WF_NDISC, _performer.ReportProtocolError)
                .Permit(InEvent.F_DATA_RQ, State.UserError)
                .PermitIf(InEvent.CDT, State.WF_NDISC, _performer.ReportProtocolError)
                .Permit(InEvent.F_CD_RQ, State.UserError)
                .PermitDynamic(_checkSessionTrigger, _performer.Speaker_Q)
                .PermitIf(InEvent.RTR, State.IDLESP, () =>
                                    FireOutsWithTimerAction(TimerAct.None,
                                        new []
                                        {
                                            new OutPair(OutEvent.F_RTR_CF, null)
                                        })
                );

            Configure_Common_SessionEvents(wf);
            Configure_Common_NetworkEvents(wf);
        }

        /// <summary>
        /// Waiting for the network to drop after a protocol error. Late peer messages, user data
        /// and further invalid buffers reenter this state and are otherwise ignored. Its own
        /// TIME_OUT and N_RST_IND just request a disconnect and go to IDLE. It takes no common
        /// network set, so it lists its own N_DISC_IND and F_ABORT_RQ entries, which go to IDLE.
        /// </summary>
        private void Configure_WF_NDISC()
        {
            // Timer handling differs by event: TIME_OUT and N_RST_IND leave it alone, N_DISC_IND
            // and F_ABORT_RQ stop it, and N_DISC_IND reports nothing. F_RELEASE_RQ lets Speaker_S
            // choose the next state, while EERP and NERP requests remain user errors.
            var wf = _sm.Configure(State.WF_NDISC)
                .PermitIf(InEvent.TIME_OUT, State.IDLE, () => FireOutsWithTimerAction
                                                              (TimerAct.None,
                                                               new[]
                                                               {
                                                                   new OutPair(OutEvent.N_DISC_RQ, null)
                                                               }))
                .PermitIf(InEvent.N_RST_IND, State.IDLE, () => FireOutsWithTimerAction
                                                             (TimerAct.None,
                                                              new[]
                                                              {
                                                                  new OutPair(OutEvent.N_DISC_RQ, null)
                                                              }))
                .PermitIf(InEvent.N_DISC_IND, State.IDLE, () => FireOutsWithTimerAction
                                                              (TimerAct.Stop, new OutPair[0]))
                .PermitIf(InEvent.F_ABORT_RQ, State.IDLE, () => FireOutsWithTimerAction
                                                              (TimerAct.Stop,
                                                               new[]
                                                               {
                                                                   new OutPair(OutEvent.N_DISC_RQ, null)
                                                               }))
                .PermitReentry(InEvent.InvalidBuffer)
                .Permit(InEvent.F_EERP_RQ, State.UserError)
                .Permit(InEvent.F_NERP_RQ, State.UserError)
                .PermitReentry(InEvent.SFPA)
                .PermitReentry(InEvent.SFNA)
                .PermitReentry(InEvent.CD)
                .PermitReentry(InEvent.F_DATA_RQ)
                .PermitReentry(InEvent.CDT)
                .PermitDynamic(_checkSessionTrigger, _performer.Speaker_S)
                .PermitReentry(InEvent.RTR)
                ;

            // The session set still applies here, so an SSID terminates and the connect,
            // authentication and security events go to UserError.
            Configure_Common_SessionEvents(wf);
        }

        /// <summary>
        /// SECD moves to WF_AURP if Conn_J returns true; every other setup message is a protocol
        /// error, and ESID terminates.
        /// </summary>
        private void Configure_WF_SECD()
        {
            var wf = _sm.Configure(State.WF_SECD)
                .PermitIf(InEvent.SSRM, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(InEvent.SSID, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(InEvent.ESID, State.IDLE, Terminate)
                .PermitIf(InEvent.AUCH, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(InEvent.AURP, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(InEvent.SECD, State.WF_AURP, _performer.Conn_J)
                .PermitIf(InEvent.CD, State.WF_NDISC, _performer.ReportProtocolError);

            Configure_Common_NetworkEvents(wf);
            Configure_Common_UserEvents(wf);
        }

        /// <summary>
        /// AUCH lets Conn_I choose the next state; other setup messages are protocol errors, and
        /// ESID terminates.
        /// </summary>
        private void Configure_WF_AUCH()
        {
            var wf = _sm.Configure(State.WF_AUCH)
                .PermitIf(InEvent.SSRM, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(InEvent.SSID, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(InEvent.ESID, State.IDLE, Terminate)
                .PermitIf(InEvent.AURP, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(InEvent.SECD, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitDynamic(InEvent.AUCH, _performer.Conn_I)
                .PermitIf(InEvent.CD, State.WF_NDISC, _performer.ReportProtocolError);

            Configure_Common_NetworkEvents(wf);
            Configure_Common_UserEvents(wf);
        }

        /// <summary>
        /// AURP lets Conn_K choose the next state; other setup messages are protocol errors, and
        /// ESID terminates.
        /// </summary>
        private void Configure_WF_AURP()
        {
            var wf = _sm.Configure(State.WF_AURP)
                .PermitIf(InEvent.SSRM, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(InEvent.SSID, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(InEvent.ESID, State.IDLE, Terminate)
                .PermitIf(InEvent.AUCH, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitDynamic(InEvent.AURP, _performer.Conn_K)
                .PermitIf(InEvent.SECD, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(InEvent.CD, State.WF_NDISC, _performer.ReportProtocolError);

            Configure_Common_NetworkEvents(wf);
            Configure_Common_UserEvents(wf);
        }

        /// <summary>
        /// The four states ending in STWFCD share one table and differ only in where CD leads: here
        /// to IDLELICD if Speaker_J returns true.
        /// </summary>
        private void Configure_CDSTWFCD()
        {
            var wf = _sm.Configure(State.CDSTWFCD)
                .Permit(InEvent.F_EERP_RQ, State.UserError)
                .Permit(InEvent.F_NERP_RQ, State.UserError)
                .Permit(InEvent.F_START_FILE_RQ, State.UserError)
                .PermitIf(InEvent.SFPA, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(InEvent.SFNA, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(InEvent.CD, State.IDLELICD, _performer.Speaker_J)
                .Permit(InEvent.F_DATA_RQ, State.UserError)
                .PermitIf(InEvent.CDT, State.WF_NDISC, _performer.ReportProtocolError)
                .Permit(InEvent.F_CD_RQ, State.UserError)
                .PermitDynamic(_checkSessionTrigger, _performer.Speaker_Q)
                .PermitIf(InEvent.RTR, State.WF_NDISC, _performer.ReportProtocolError);

            Configure_Common_SessionEvents(wf);
            Configure_Common_NetworkEvents(wf);
        }

        /// <summary>
        /// CD leads to OPOP if Speaker_I returns true.
        /// </summary>
        private void Configure_SFSTWFCD()
        {
            var wf = _sm.Configure(State.SFSTWFCD)
                .Permit(InEvent.F_EERP_RQ, State.UserError)
                .Permit(InEvent.F_NERP_RQ, State.UserError)
                .Permit(InEvent.F_START_FILE_RQ, State.UserError)
                .PermitIf(InEvent.SFPA, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(InEvent.SFNA, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(InEvent.CD, State.OPOP, _performer.Speaker_I)
                .Permit(InEvent.F_DATA_RQ, State.UserError)
                .PermitIf(InEvent.CDT, State.WF_NDISC, _performer.ReportProtocolError)
                .Permit(InEvent.F_CD_RQ, State.UserError)
                .PermitDynamic(_checkSessionTrigger, _performer.Speaker_Q)
                .PermitIf(InEvent.RTR, State.WF_NDISC, _performer.ReportProtocolError);

            Configure_Common_SessionEvents(wf);
            Configure_Common_NetworkEvents(wf);
        }
        
        /// <summary>
        /// CD leads to WF_RTR if Speaker_Z1 returns true.
        /// </summary>
        private void Configure_NRSTWFCD()
        {
            var wf = _sm.Configure(State.NRSTWFCD)
                .Permit(InEvent.F_EERP_RQ, State.UserError)
                .Permit(InEvent.F_NERP_RQ, State.UserError)
                .Permit(InEvent.F_START_FILE_RQ, State.UserError)
                .PermitIf(InEvent.SFPA, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(InEvent.SFNA, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(InEvent.CD, State.WF_RTR, _performer.Speaker_Z1)
                .Permit(InEvent.F_DATA_RQ, State.UserError)
                .PermitIf(InEvent.CDT, State.WF_NDISC, _performer.ReportProtocolError)
                .Permit(InEvent.F_CD_RQ, State.UserError)
                .PermitDynamic(_checkSessionTrigger, _performer.Speaker_Q)
                .PermitIf(InEvent.RTR, State.WF_NDISC, _performer.ReportProtocolError);

            Configure_Common_SessionEvents(wf);
            Configure_Common_NetworkEvents(wf);
        }

        /// <summary>
        /// CD leads to WF_RTR if Speaker_R returns true.
        /// </summary>
        private void Configure_ERSTWFCD()
        {
            var wf = _sm.Configure(State.ERSTWFCD)
                .Permit(InEvent.F_EERP_RQ, State.UserError)
                .Permit(InEvent.F_NERP_RQ, State.UserError)
                .Permit(InEvent.F_START_FILE_RQ, State.UserError)
                .PermitIf(InEvent.SFPA, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(InEvent.SFNA, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(InEvent.CD, State.WF_RTR, _performer.Speaker_R)
                .Permit(InEvent.F_DATA_RQ, State.UserError)
                .PermitIf(InEvent.CDT, State.WF_NDISC, _performer.ReportProtocolError)
                .Permit(InEvent.F_CD_RQ, State.UserError)
                .PermitDynamic(_checkSessionTrigger, _performer.Speaker_Q)
                .PermitIf(InEvent.RTR, State.WF_NDISC, _performer.ReportProtocolError);

            Configure_Common_SessionEvents(wf);
            Configure_Common_NetworkEvents(wf);
        }

        /// <summary>
        /// Waits for the user's F_RTR_RS, which moves to IDLELI if Listener_M returns true. A
        /// repeated EERP or NERP reenters this state instead of leaving it, and only if
        /// ReportProtocolError returns true.
        /// </summary>
        private void Configure_RTRP()
        {
            var wf = _sm.Configure(State.RTRP)
                .PermitIf(InEvent.SFID, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(InEvent.DATA, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(InEvent.EFID, State.WF_NDISC, _performer.ReportProtocolError)
                .Permit(InEvent.F_START_FILE_RS, State.UserError)
                .Permit(InEvent.F_CLOSE_FILE_RS, State.UserError)
                .PermitIf(InEvent.CD, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(InEvent.ESID, State.IDLE, _performer.Listener_D)
                .PermitReentryIf(InEvent.EERP, _performer.ReportProtocolError)
                .PermitReentryIf(InEvent.NERP, _performer.ReportProtocolError)
                .PermitIf(InEvent.F_RTR_RS, State.IDLELI, _performer.Listener_M)
                ;

            Configure_Common_SessionEvents(wf);
            Configure_Common_NetworkEvents(wf);
            Configure_Common_UserEvents(wf);
        }

        /// <summary>
        /// SFID lets Listener_A choose the next state, CD moves to IDLESPCD if Listener_C returns
        /// true, ESID goes to IDLE through Listener_D, and EERP or NERP go to RTRP through
        /// Listener_E and Listener_L.
        /// </summary>
        private void Configure_IDLELI()
        {
            var wf = _sm.Configure(State.IDLELI)
                .PermitDynamic(InEvent.SFID, _performer.Listener_A)
                .PermitIf(InEvent.DATA, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(InEvent.EFID, State.WF_NDISC, _performer.ReportProtocolError)
                .Permit(InEvent.F_START_FILE_RS, State.UserError)
                .Permit(InEvent.F_CLOSE_FILE_RS, State.UserError)
                .PermitIf(InEvent.CD, State.IDLESPCD, _performer.Listener_C)
                .PermitIf(InEvent.ESID, State.IDLE, _performer.Listener_D)
                .PermitIf(InEvent.EERP, State.RTRP, _performer.Listener_E)
                .PermitIf(InEvent.NERP, State.RTRP, _performer.Listener_L)
                .Permit(InEvent.F_RTR_RS, State.UserError);

            Configure_Common_SessionEvents(wf);
            Configure_Common_NetworkEvents(wf);
            Configure_Common_UserEvents(wf);
        }

        /// <summary>
        /// Same table as IDLELI except that CD is a protocol error here and ESID goes through
        /// Listener_F instead of Listener_D.
        /// </summary>
        private void Configure_IDLELICD()
        {
            var wf = _sm.Configure(State.IDLELICD)
                .PermitDynamic(InEvent.SFID, _performer.Listener_A)
                .PermitIf(InEvent.DATA, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(InEvent.EFID, State.WF_NDISC, _performer.ReportProtocolError)
                .Permit(InEvent.F_START_FILE_RS, State.UserError)
                .Permit(InEvent.F_CLOSE_FILE_RS, State.UserError)
                .PermitIf(InEvent.CD, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(InEvent.ESID, State.IDLE, _performer.Listener_F)
                .PermitIf(InEvent.EERP, State.RTRP, _performer.Listener_E)
                .PermitIf(InEvent.NERP, State.RTRP, _performer.Listener_L)
                .Permit(InEvent.F_RTR_RS, State.UserError);

            Configure_Common_SessionEvents(wf);
            Configure_Common_NetworkEvents(wf);
            Configure_Common_UserEvents(wf);
        }


        /// <summary>
        /// EERP and NERP requests go to WF_RTR through Speaker_A and Speaker_Y, a start-file
        /// request lets Speaker_B choose, F_CD_RQ moves to IDLELICD if Speaker_D returns true, and
        /// F_RELEASE_RQ lets Speaker_Q choose.
        /// </summary>
        private void Configure_IDLESP()
        {
            var wf = _sm.Configure(State.IDLESP)
                .PermitIf(_reqERPTrigger, State.WF_RTR, _performer.Speaker_A)
                .PermitIf(_reqNERPTrigger, State.WF_RTR, _performer.Speaker_Y)
                .PermitDynamic(_requestStartFileTrigger, _performer.Speaker_B)
                .PermitIf(InEvent.SFPA, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(InEvent.SFNA, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(InEvent.CD, State.WF_NDISC, _performer.ReportProtocolError)
                .Permit(InEvent.F_DATA_RQ, State.UserError)
                .PermitIf(InEvent.CDT, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(InEvent.F_CD_RQ, State.IDLELICD, _performer.Speaker_D)
                .PermitDynamic(_checkSessionTrigger, _performer.Speaker_Q)
                .PermitIf(InEvent.RTR, State.WF_NDISC, _performer.ReportProtocolError);

            Configure_Common_SessionEvents(wf);
            Configure_Common_NetworkEvents(wf);
        }

        /// <summary>
        /// Same table as IDLESP except F_RELEASE_RQ, which here moves to WF_NDISC if Speaker_E
        /// returns true.
        /// </summary>
        private void Configure_IDLESPCD()
        {
            var wf = _sm.Configure(State.IDLESPCD)
                .PermitIf(_reqERPTrigger, State.WF_RTR, _performer.Speaker_A)
                .PermitIf(_reqNERPTrigger, State.WF_RTR, _performer.Speaker_Y)
                .PermitDynamic(_requestStartFileTrigger, _performer.Speaker_B)
                .PermitIf(InEvent.SFPA, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(InEvent.SFNA, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(InEvent.CD, State.WF_NDISC, _performer.ReportProtocolError)
                .Permit(InEvent.F_DATA_RQ, State.UserError)
                .PermitIf(InEvent.CDT, State.WF_NDISC, _performer.ReportProtocolError)
                .PermitIf(InEvent.F_CD_RQ, State.IDLELICD, _performer.Speaker_D)
                .PermitIf(_checkSessionTrigger, State.WF_NDISC, _performer.Speaker_E)
                .PermitIf(InEvent.RTR, State.WF_NDISC, _performer.ReportProtocolError);

            Configure_Common_SessionEvents(wf);
            Configure_Common_NetworkEvents(wf);
        }

        /// <summary>
        /// Destination selector for ResetError. Example: F_DATA_RQ in IDLESP enters UserError with
        /// _savedState set to IDLESP, so ResetError leads back to IDLESP.
        /// </summary>
        private State UserErrorStateRestorer()
        {
            return _savedState;
        }

        /// <summary>
        /// OnTransition is optional; with none set, transitions are simply not reported.
        /// </summary>
        private void NotifyTransition(StateMachine<State, InEvent>.Transition t)
        {
            _performer.OnTransition?.Invoke(t.Source, t.Destination, t.Trigger);
        }

        /// <summary>
        /// Thin subclass of the Stateless machine, created with its initial state.
        /// </summary>
        internal sealed class SM : StateMachine<State, InEvent>
        {
            public SM(State stateAccessor) : base(stateAccessor)
            {
            }
        }

        /// <summary>
        /// Tells FireOutsWithTimerAction whether to leave, stop or reset the timer before reporting
        /// events.
        /// </summary>
        private enum TimerAct
        {
            None,
            Stop,
            Reset
        }
    }
}
