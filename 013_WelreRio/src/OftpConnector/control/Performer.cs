/*
 * Carries out the actions of the OFTP session state machine. Each method runs for one state and
 * event pair: it reads the received command from the context's input buffer, updates the shared
 * Context, sends protocol commands through the Networker and reports out-events or errors to the
 * Controller. Most action methods return either the next State or true. UserError marks a user
 * request that was refused. Context fields carry values between actions and must be written before
 * they are read: EventArgs is stored by one action and sent later, AuthChallenge by Conn_J for
 * Conn_K, and RestartPos before the peer's answer is checked. A single watchdog timer is restarted
 * on most steps; its expiry is fed back to the Controller as a TIME_OUT event.
 */
using System;
using System.Timers;


namespace OftpConnector.control
{
    using OftpConnector.data;
    using static OftpConnector.data.Bufs;


    /// <summary>
    /// This class manages the finite state automaton used by <c>OftpConnector</c>.
    /// </summary>
    internal sealed class Performer
    {
        Controller      mCtrl;      ///<summary>Calling controller (uplink)</summary>
        Context         mCtxt;      ///<summary>Processing context (inner data)</summary>
        OftpConfig      mConfig;    ///<summary>Per connection configuration</summary>
        Networker       mNwk;       ///<summary>Protocol encoder and transmitter</summary>
        Crypter         mCrypt;     ///<summary>Cryptographic service and operator</summary>
        Timer           mClock;     ///<summary>Watchdog timer</summary>
        /// <summary>
        /// Gates the Elapsed handler: expiry only queues TIME_OUT while this is true, so StopTimer
        /// also silences a tick that is already being delivered.
        /// </summary>
        bool            mResetOnTimeout;    ///<summary>If true, resets the watchdog timer upon expiration</summary>

        /// <summary>
        /// Initializes a new instance of <c>Performer</c> class.
        /// </summary>
        /// <param name="config">Per connection settings</param>
        /// <param name="cntxt">Processing context</param>
        /// <param name="ctrl">Calling controller</param>
        /// <param name="nwk">Protocol encoder and transmitter</param>
        /// <param name="crypt">Cryptographic service</param>
        public Performer(OftpConfig config, Context cntxt,
            Controller ctrl,Networker nwk, Crypter crypt)
        {
            mConfig = config;
            mCtrl = ctrl;
            mNwk = nwk;
            mCrypt = crypt;
            mCtxt = cntxt;

            // The interval comes from the per-connection Timeout and is read in milliseconds by
            // System.Timers.Timer, which rejects intervals of zero or less.
            mClock = new Timer((double)mConfig.Timeout);
            // With AutoReset off the timer fires at most once per Start, so each protocol step
            // must restart it through StartTimer or ResetTimer.
            mClock.AutoReset = false;
            // Elapsed runs on a thread-pool thread, so the handler only queues a TIME_OUT event to
            // the Controller and does no state change itself.
            mClock.Elapsed += new ElapsedEventHandler(delegate
            {
                if (mResetOnTimeout)
                    mCtrl.QueueBuffer(new OftpArgs.F_BASE(InEvent.TIME_OUT));
            });
            mResetOnTimeout = false;
        }
        internal void StartTimer()
        {
            mClock.Start();
            mResetOnTimeout = true;
        }
        internal void StopTimer()
        {
            mClock.Stop();
            mResetOnTimeout = false;
        }
        /// <summary>
        /// Stop then Start restarts the full interval, so every step that calls this gives the peer
        /// a fresh Timeout window.
        /// </summary>
        internal bool ResetTimer()
        {
            StopTimer();
            StartTimer();
            return true;
        }
        /// <summary>
        /// Restarts the watchdog, then asks the Controller to end the session with
        /// ProtocolViolation.
        /// </summary>
        internal bool ReportProtocolError()
        {
            ResetTimer();
            mCtrl.ReportError(SessionReasonCode.ProtocolViolation);
            return true;
        }
        /// <summary>
        /// Builds an InvalidOperationException whose message is formatted from the event and the
        /// state. It is passed to OnError only when a handler is attached; with none it is dropped.
        /// </summary>
        internal bool OnWrongEvent(State currState, InEvent inEvt)
        {
            mCtrl.OnError?.Invoke(new InvalidOperationException(String.Format(af.S.A.bme(-516310740), inEvt.ToString(), currState.ToString())));
            return true;
        }
        internal void OnUnhandledEvent(State state, InEvent eventA)
        {
            mCtrl.OnError?.Invoke(new InvalidOperationException(String.Format(af.S.A.bme(-516310740), eventA.ToString(), state.ToString())));
        }
        internal void ReportOutEvent(OutEvent code, OftpArgs.F_BASE obj = null)
        {
            mCtrl.OnOutEvent(code, obj);
        }
        internal void ReportManyEvents(params OutPair[] outEvents)
        {
            mCtrl.ReportOutEvents(outEvents);
        }
        internal Controller.StateTransitionDelegate OnTransition
        {
            get { return mCtrl.OnTransition; }
        }
        /// <summary>
        /// Initializes and reserves resources using connection request.
        /// </summary>
        /// <param name="argA">Connection request</param>
        /// <returns>True if buffers can be reserved</returns>
        private bool InitValuesISO(OftpArgs.F_CONNECT_RQ argA)
        {
            mCtxt.Mode = argA.Mode;
            mCtxt.Password = argA.Password;
            mCtxt.Id = argA.Id;
            mCtxt.CanRestart = argA.CanRestart;
            mCtxt.UseAuthentication = argA.UseAuthentication;
            mCtxt.UseSpecialLogic = argA.UseSpecialLogic;

            mCtxt.BufferSize = mConfig.MaxBufferSize;
            mCtxt.CreditWindow = mConfig.MaxCredits;
            mCtxt.UseCompression = mConfig.AllowCompression;

            mCtxt.IsCaller = true;

            return mCtrl.ReserveBuffers();
        }
        private bool InitValuesOFTP()
        {
            // Reads the peer's SSID and adopts its advertised capabilities; each Confirmation.Yes
            // becomes true.
            SSID sessA = mCtxt.inputBuf.GetBuffer<SSID>();

            mCtxt.UseAuthentication = sessA.AuthenticationCaps == Confirmation.Yes;
            mCtxt.UseCompression = sessA.BufferCompressionCaps == Confirmation.Yes;
            mCtxt.UseSpecialLogic = sessA.SpecialLogicCaps == Confirmation.Yes;
            mCtxt.CanRestart = sessA.RestartCaps == Confirmation.Yes;

            // Negotiates down to the smaller side, e.g. a peer offering 4096 against a local
            // maximum of 2048 gives 2048; credit is handled the same way.
            mCtxt.BufferSize = Math.Min(sessA.DataBufferSize, mConfig.MaxBufferSize);
            mCtxt.CreditWindow = Math.Min(sessA.Credit, mConfig.MaxCredits);

            // Mirrors the peer's direction: Both stays Both, a peer that only receives makes this
            // side SenderOnly, and any other value makes this side ReceiverOnly.
            if (sessA.SendReceiveCaps == TransferMode.Both)
                mCtxt.Mode = sessA.SendReceiveCaps;
            else
                if (sessA.SendReceiveCaps == TransferMode.ReceiverOnly)
                mCtxt.Mode = TransferMode.SenderOnly;
            else
                mCtxt.Mode = TransferMode.ReceiverOnly;

            return mCtrl.ReserveBuffers();
        }
        /// <summary>
        /// Overwrites the session options with the user's connect response; buffer size, credit
        /// window and IsCaller are left as they were.
        /// </summary>
        private void InitValuesISO(OftpArgs.F_CONNECT_RS argA)
        {
            mCtxt.Password = argA.Password;
            mCtxt.Id = argA.Id;
            mCtxt.CanRestart = argA.CanRestart;
            mCtxt.UseAuthentication = argA.UseAuthentication;
            mCtxt.UseSpecialLogic = argA.UseSpecialLogic;
            mCtxt.UseCompression = argA.AllowCompression;
            mCtxt.Mode = argA.Mode;
        }
        /// <summary>
        /// Returns true when the connect request must be refused. That happens when only the
        /// Responder role is allowed, or when the requested direction is the opposite of a single
        /// allowed mode, e.g. AllowedModes SenderOnly with a ReceiverOnly request.
        /// </summary>
        internal bool Conn_P1(OftpArgs.F_CONNECT_RQ conRq)
        {
            if (mConfig.AllowedRoles == RoleCaps.Responder)
                return true;

            if (mConfig.AllowedModes == TransferMode.SenderOnly && conRq.Mode == TransferMode.ReceiverOnly)
                return true;

            if (mConfig.AllowedModes == TransferMode.ReceiverOnly && conRq.Mode == TransferMode.SenderOnly)
                return true;

            return false;
        }
        /// <summary>
        /// Returns true only when the negotiated context fits local limits: buffer size, direction,
        /// special logic and credit window.
        /// </summary>
        internal bool Conn_P2()
        {
            if (mCtxt.BufferSize > mConfig.MaxBufferSize)
                return false;
            
            if (Conn_P4_Modes())
                return false;
            
            // Supported accepts either choice. None rejects a session that uses special logic. Any
            // other value rejects a session that does not use it. For example, None with
            // UseSpecialLogic true gives !(true ^ true), which is true, so the check fails.
            if (mConfig.SpecialLogicCaps != Capabilities.Supported
                && !(mCtxt.UseSpecialLogic ^ (mConfig.SpecialLogicCaps == Capabilities.None)))
                return false;

            if (mCtxt.CreditWindow > mConfig.MaxCredits)
                return false;

            return true;
        }
        /// <summary>
        /// True means the directions clash: both sides are single-direction and differ, e.g.
        /// context SenderOnly against allowed ReceiverOnly. Either side being Both never clashes.
        /// </summary>
        internal bool Conn_P4_Modes()
        {
            return (
                mCtxt.Mode!=TransferMode.Both&&
                mConfig.AllowedModes!=TransferMode.Both && 
                mCtxt.Mode != mConfig.AllowedModes
                );
        }
        internal State Conn_A(OftpArgs.F_CONNECT_RQ conRq)
        {
            // A refused request or failed buffer reservation is reported to the user as a local
            // abort with UnavailableResource, and no network connection is attempted.
            if (Conn_P1(conRq) || !InitValuesISO(conRq))
            {
                mCtrl.OnOutEvent(OutEvent.F_ABORT_IND, new OftpArgs.F_ABORT_RQ(
                    new ReasonInfo(SessionReasonCode.UnavailableResource), AbortOrigin.Local));
                return State.IDLE;
            }
            mCtrl.OnOutEvent(OutEvent.N_CON_RQ, conRq);
            StartTimer();
            return State.I_WF_NC;
        }
        /// <summary>
        /// Responder side of an incoming network connection: an initiator-only configuration
        /// refuses it with a disconnect. Otherwise it accepts and sends SSRM under the watchdog.
        /// </summary>
        internal State Conn_B()
        {
            if (mConfig.AllowedRoles == RoleCaps.Initiator)
            {
                mCtrl.OnOutEvent(OutEvent.N_DISC_RQ);
                return State.IDLE;
            }
            StartTimer();
            mCtrl.OnOutEvent(OutEvent.N_CON_RS);
            mNwk.Send(new SSRM());
            return State.A_NC_ONLY;
        }
        internal State Conn_D()
        {
            SSID sessA = mCtxt.inputBuf.GetBuffer<SSID>();

            // Captured before InitValuesOFTP overwrites UseAuthentication with the peer's SSID
            // value; without this the comparison below would always match.
            bool requestedAuth = mCtxt.UseAuthentication;
            // The && short-circuits: if buffer reservation fails, Conn_P2 is not evaluated and
            // capsOk is false.
            bool capsOk = InitValuesOFTP() && Conn_P2();
            bool authOk = (sessA.AuthenticationCaps == Confirmation.Yes) == requestedAuth;

            // Compression and restart stay on only when both the peer and the local config allow
            // them.
            mCtxt.UseCompression &= mConfig.AllowCompression;
            mCtxt.CanRestart &= mConfig.AllowRestart;

            ResetTimer();
            mNwk.ResetBuffer();

            if (capsOk && authOk)
            {
                mCtxt.Mode = Tools.MergeModes(mConfig.AllowedModes, mCtxt.Mode);
                if (mCtxt.UseAuthentication)
                {
                    mNwk.Send(new SECD());
                    return State.WF_AUCH;
                }
                else
                {
                    mCtrl.OnOutEvent(OutEvent.F_CONNECT_CF);
                    return State.IDLESP;
                }
            }
            else
            {
                // Only an authentication mismatch on otherwise acceptable capabilities gives
                // IncompatibleCapabilitiesMode; every other failure is a protocol violation.
                mCtrl.ReportError(capsOk && !authOk
                    ? SessionReasonCode.IncompatibleCapabilitiesMode
                    : SessionReasonCode.ProtocolViolation);
                return State.WF_NDISC;
            }
        }
        /// <summary>
        /// Responder side on receiving the peer's SSID: adopts its capabilities and either
        /// disconnects on clashing directions or passes the negotiated values to the user as a
        /// connect indication to be answered.
        /// </summary>
        internal State Conn_E()
        {
            StopTimer();

            InitValuesOFTP();

            mCtxt.UseCompression &= mConfig.AllowCompression;
            mCtxt.CanRestart &= mConfig.AllowRestart;

            // A direction clash ends the session here with a network disconnect before the user is
            // asked.
            if (Conn_P4_Modes())
            {
                mCtxt.Mode = Tools.MergeModes(mConfig.AllowedModes, mCtxt.Mode);
                mCtrl.OnOutEvent(OutEvent.N_DISC_RQ);
                return State.IDLE;
            }
            StartTimer();
            mCtrl.OnOutEvent(OutEvent.F_CONNECT_IND, new OftpArgs.F_CONNECT_RQ()
            {
                CanRestart = mCtxt.CanRestart,
                UseAuthentication = mCtxt.UseAuthentication,
                AllowCompression = mCtxt.UseCompression,
                UseSpecialLogic = mCtxt.UseSpecialLogic,
                Mode = mCtxt.Mode,
                Id = mCtxt.Id,
                Password = mCtxt.Password
            });
            return State.A_WF_CONRS;
        }
        /// <summary>
        /// Applies the user's connect response. As in Conn_D, the previously requested
        /// authentication flag is saved first because InitValuesISO overwrites it.
        /// </summary>
        internal State Conn_G(OftpArgs.F_CONNECT_RS conrs)
        {
            ResetTimer();

            bool requestedAuth = mCtxt.UseAuthentication;
            InitValuesISO(conrs);

            mNwk.ResetBuffer();

            if (Conn_P2() && conrs.UseAuthentication==requestedAuth)
            {
                mCtxt.Mode = Tools.MergeModes(mConfig.AllowedModes, mCtxt.Mode);

                mNwk.SendSSID();

                // Without authentication the responder becomes listener at once; with it, it waits
                // for the caller's SECD.
                if (!conrs.UseAuthentication)
                    return State.IDLELI;

                return State.WF_SECD;
            }
            mCtrl.ReportError(conrs.UseAuthentication != requestedAuth
                ? SessionReasonCode.IncompatibleCapabilitiesMode
                : SessionReasonCode.ProtocolViolation);
            return State.WF_NDISC;
        }
        internal bool Conn_H()
        {
             ResetTimer();
            mNwk.SendSSID();
            return true;
        }
        /// <summary>
        /// Answers the peer's challenge by decrypting it and returning it in AURP. The caller then
        /// waits for the peer's SECD so the peer can be authenticated in turn; the responder's
        /// authentication is then complete.
        /// </summary>
        internal State Conn_I()
        {
            ResetTimer();

            AUCH auchA = mCtxt.inputBuf.GetBuffer<AUCH>();
            mNwk.SendAURP(mCrypt.DecryptBuffer(auchA.AuthChallenge));
            if (!mCtxt.IsCaller)
                return State.IDLELI;

            return State.WF_SECD;
        }
        internal bool Conn_J()
        {
            ResetTimer();
            // The plain challenge is kept in the context because Conn_K verifies the peer's AURP
            // against it; only the encrypted form goes on the wire.
            mCtxt.AuthChallenge = mCrypt.GenerateChallenge();
            mNwk.SendAUCH(mCrypt.EncryptBuffer(mCtxt.AuthChallenge));
            return true;
        }
        /// <summary>
        /// A failed challenge ends the session with InvalidChallengeResponse. On success the caller
        /// confirms the connection, while the responder sends SECD to be authenticated itself.
        /// </summary>
        internal State Conn_K()
        {
            ResetTimer();
            AURP aurpA = mCtxt.inputBuf.GetBuffer<AURP>();
            if (!mCrypt.VerifyChallenge(mCtxt.AuthChallenge, aurpA.AuthResponse))
            {
                mCtrl.ReportError(SessionReasonCode.InvalidChallengeResponse);
                return State.WF_NDISC;
            }
            else
            {
                if (mCtxt.IsCaller)
                {
                    mCtrl.OnOutEvent(OutEvent.F_CONNECT_CF);
                    return State.IDLESP;
                }
                mNwk.Send(new SECD());
                return State.WF_AUCH;
            }
        }
        internal bool Error_I()
        {
            ResetTimer();
            mCtrl.ReportError(SessionReasonCode.UnrecognizedCommand);
            return true;
        }
        internal bool Speaker_A(OftpArgs.F_ENERP_RQ argA)
        {
            ResetTimer();
            mNwk.SendEERP(argA);
            return true;

        }
        /// <summary>
        /// &amp;&amp; binds tighter than ||, so the request is refused when a restart position is
        /// given without restart support, or whenever this side may only receive. A refusal leaves
        /// the timer untouched.
        /// </summary>
        internal State Speaker_B(OftpArgs.F_START_FILE_RQ sfidRq)
        {
            if (sfidRq.RestartPos > 0L && !mCtxt.CanRestart || mCtxt.Mode == TransferMode.ReceiverOnly)
                return State.UserError;

            ResetTimer();

            // Stored so Speaker_K can reject an SFPA answer that goes past the requested position.
            mCtxt.RestartPos = sfidRq.RestartPos;
            mNwk.SendSFID(sfidRq);

            return State.OPOP;
        }
        internal bool Speaker_D()
        {
            ResetTimer();
            mNwk.Send(new CD());
            return true;
        }
        /// <summary>
        /// A release with no reason code sends a plain ESID. Any other code is handled as an abort
        /// through Speaker_Q, whose returned state is discarded here.
        /// </summary>
        internal bool Speaker_E(OftpArgs.F_RELEASE_RQ releaseRq)
        {
            if (releaseRq.Code == SessionReasonCode.None)
            {
                ResetTimer();
                mNwk.SendESID(new ReasonInfo(releaseRq.Code, releaseRq.Reason));
            }
            else
                Speaker_Q(releaseRq);
            return true;

        }
        /// <summary>
        /// Keeps the request in the context to be sent later by Speaker_R, which casts EventArgs
        /// back to F_ENERP_RQ.
        /// </summary>
        internal bool Speaker_F(OftpArgs.F_ENERP_RQ argA)
        {
            mCtxt.EventArgs = argA;
            return true;
        }
        /// <summary>
        /// Same checks as Speaker_B, but the start-file request is only stored, for Speaker_I to
        /// send later.
        /// </summary>
        internal State Speaker_G(OftpArgs.F_START_FILE_RQ sfidRq)
        {
            if (sfidRq.RestartPos > 0L && !mCtxt.CanRestart || mCtxt.Mode == TransferMode.ReceiverOnly)
                return State.UserError;

            mCtxt.EventArgs = sfidRq;

            return State.SFSTWFCD;
        }
        internal bool Speaker_I()
        {
            ResetTimer();
            // EventArgs must hold the request stored by Speaker_G; any other type makes this cast
            // throw InvalidCastException.
            OftpArgs.F_START_FILE_RQ sfidRq = (OftpArgs.F_START_FILE_RQ)mCtxt.EventArgs;
            mCtxt.RestartPos = sfidRq.RestartPos;
            mNwk.SendSFID(sfidRq);
            return true;
        }
        internal bool Speaker_J()
        {
            ResetTimer();
            mNwk.Send(new CD());
            return true;
        }
        internal State Speaker_K()
        {
            ResetTimer();
            SFPA sfpaA = mCtxt.inputBuf.GetBuffer<SFPA>();
            // The peer may only restart at or before the offered position, e.g. offered 1000 and
            // answered 1200 is a protocol violation.
            if (sfpaA.AnswerCount > mCtxt.RestartPos)
            {
                ReportProtocolError();
                return State.WF_NDISC;
            }
            mCtrl.OnOutEvent(OutEvent.F_START_FILE_CF, new OftpArgs.F_START_FILE_RS()
            {
                Confirmed = true,
                RetryLater = false,
                RestartPos = sfpaA.AnswerCount
            });
            // Each confirmed file starts with a full credit window for sending.
            mCtxt.CreditSpeaker = mCtxt.CreditWindow;
            return State.OPO;
        }
        internal bool Speaker_L()
        {
            SFNA sfnaA = mCtxt.inputBuf.GetBuffer<SFNA>();
            mCtrl.OnOutEvent(OutEvent.F_START_FILE_CF, new OftpArgs.F_START_FILE_RS()
            {
                Confirmed = false,
                RetryLater = sfnaA.CanRetry == Confirmation.Yes,
                Reason = new ReasonInfo(sfnaA.ReasonCode, sfnaA.ReasonText)
            });
            return true;
        }
        internal State Speaker_M()
        {
            ResetTimer();

            // One credit is spent per data buffer. With a window of 3, the first two sends confirm
            // F_DATA_CF and stay in OPO, and the third withholds confirmation and waits for
            // credit.
            mNwk.SendDATA();
            mCtxt.CreditSpeaker--;
            if (mCtxt.CreditSpeaker == 0)
                return State.OPOWFC;

            mCtrl.OnOutEvent(OutEvent.F_DATA_CF);
            return State.OPO;
        }
        /// <summary>
        /// Fresh credit from the peer refills the window and releases the confirmation that
        /// Speaker_M withheld.
        /// </summary>
        internal bool Speaker_O()
        {
            mCtxt.CreditSpeaker = mCtxt.CreditWindow;
            mCtrl.OnOutEvent(OutEvent.F_DATA_CF);
            return true;
        }
        /// <summary>
        /// An abort needs a real reason; a None code is a user error. Otherwise ESID carries the
        /// code and the session waits for the network disconnect.
        /// </summary>
        internal State Speaker_Q(OftpArgs.F_RELEASE_RQ releaseRq)
        {
            if (releaseRq.Code == SessionReasonCode.None)
                return State.UserError;

            ResetTimer();
            mNwk.SendESID(new ReasonInfo(releaseRq.Code, releaseRq.Reason));
            return State.WF_NDISC;
        }
        internal bool Speaker_R()
        {
            ResetTimer();
            OftpArgs.F_ENERP_RQ erpRq = (OftpArgs.F_ENERP_RQ)mCtxt.EventArgs;
            mNwk.SendEERP(erpRq);
            return true;
        }
        /// <summary>
        /// While already waiting for disconnect, a release without a reason is reported as
        /// unhandled and refused; one with a reason is absorbed without sending anything.
        /// </summary>
        internal State Speaker_S(OftpArgs.F_RELEASE_RQ rls)
        {
            if (rls.Code == SessionReasonCode.None)
            {
                OnUnhandledEvent(State.WF_NDISC, InEvent.F_RELEASE_RQ);
                return State.UserError;
            }
            return State.WF_NDISC;
        }
        internal bool Speaker_Y(OftpArgs.F_ENERP_RQ erpRq)
        {
            ResetTimer();
            mNwk.SendNERP(erpRq);
            return true;
        }
        internal bool Speaker_Z(OftpArgs.F_ENERP_RQ erpRq)
        {
            mCtxt.EventArgs = erpRq;
            return true;
        }
        /// <summary>
        /// Sends the negative end-to-end response stored earlier by Speaker_Z; EventArgs must hold
        /// an F_ENERP_RQ.
        /// </summary>
        internal bool Speaker_Z1()
        {
            ResetTimer();
            OftpArgs.F_ENERP_RQ erpRq = (OftpArgs.F_ENERP_RQ)mCtxt.EventArgs;
            mNwk.SendNERP(erpRq);
            return true;
        }
        internal bool Speaker_A2(OftpArgs.F_CLOSE_FILE_RQ cfidRq)
        {
            ResetTimer();
            // Credit is cleared so no further data can be sent for this file once EFID is out.
            mCtxt.CreditSpeaker = 0;
            mNwk.SendEFID(cfidRq);
            return true;
        }
        internal State Speaker_C2()
        {
            ResetTimer();
            EFPA efpaA = mCtxt.inputBuf.GetBuffer<EFPA>();

            mCtrl.OnOutEvent(OutEvent.F_CLOSE_FILE_CF, new OftpArgs.F_CLOSE_FILE_RS()
            {
                Confirmed = true,
                ChangeDirection = efpaA.ChangeDirection == Confirmation.Yes
            });

            // When the listener accepts a change of direction, this side sends CD and becomes
            // listener; otherwise it keeps speaking.
            if (efpaA.ChangeDirection == Confirmation.Yes)
            {
                mNwk.Send(new CD());
                return State.IDLELI;
            }
            return State.IDLESP;
        }
        internal bool Speaker_D2()
        {
            ResetTimer();

            EFNA efnaA = mCtxt.inputBuf.GetBuffer<EFNA>();
            mCtrl.OnOutEvent(OutEvent.F_CLOSE_FILE_CF, new OftpArgs.F_CLOSE_FILE_RS()
            {
                Confirmed = false,
                Reason = new ReasonInfo(efnaA.ReasonCode, efnaA.ReasonText)
            });
            return true;
        }
        /// <summary>
        /// Listener side of an incoming SFID: rejects restart without support or a file offered to
        /// a send-only side as a protocol violation. Otherwise it passes the file details to the
        /// user as a start-file indication.
        /// </summary>
        internal State Listener_A()
        {
            ResetTimer();

            SFID sfidA = mCtxt.inputBuf.GetBuffer<SFID>();

            if (sfidA.RestartPos > 0L && !mCtxt.CanRestart || mCtxt.Mode == TransferMode.SenderOnly)
            {
                ReportProtocolError();
                return State.WF_NDISC;
            }

            mCtrl.OnOutEvent(OutEvent.F_START_FILE_IND, new OftpArgs.F_START_FILE_RQ()
            {
                DatasetName = sfidA.DatasetName,
                DateTime = sfidA.DateTime,
                Description = sfidA.FileDescription,
                Destination = sfidA.Destination,
                Originator = sfidA.Originator,
                Format = sfidA.FileFormat,

                CompressedSize = sfidA.FileSize,
                Cipher = sfidA.CipherSuite,
                MaxRecordSize = sfidA.MaxRecordSize,
                Size = sfidA.OriginalFileSize,
                SecurityLevel = sfidA.SecurityLevel,

                Envelope = sfidA.FileEnvelope,
                Compression = sfidA.FileCompression,
                RestartPos = sfidA.RestartPos,

                ShouldSign = Tools.Confirm2Bool(sfidA.ShouldSign)
            });
            // Kept so Listener_H can refuse a user answer that restarts beyond the offered
            // position.
            mCtxt.RestartPos = sfidA.RestartPos;
            return State.OPIP;
        }
        internal bool Listener_C()
        {
            ResetTimer();
            mCtrl.OnOutEvent(OutEvent.F_CD_IND);
            return true;
        }
        /// <summary>
        /// The peer ended the session with a reason: the timer stops, the user sees an abort of
        /// distant origin, and the network connection is closed.
        /// </summary>
        internal bool Listener_D()
        {
            StopTimer();
            ESID esidB = mCtxt.inputBuf.GetBuffer<ESID>();
            mCtrl.OnOutEvent(OutEvent.F_ABORT_IND, new OftpArgs.F_ABORT_RQ(
                new ReasonInfo(esidB.ReasonCode,esidB.ReasonText),
                AbortOrigin.Distant));
            mCtrl.OnOutEvent(OutEvent.N_DISC_RQ);
            return true;
        }
        internal bool Listener_E()
        {
            ResetTimer();
            EERP eerpA = mCtxt.inputBuf.GetBuffer<EERP>();
            mCrypt.VerifySignature(eerpA.Sign, false);
            mCtrl.OnOutEvent(OutEvent.F_EERP_IND, new OftpArgs.F_ENERP_IND(null)
            {
                DatasetName = eerpA.DatasetName,
                DateTime = eerpA.DateTime,
                Destination = eerpA.Destination,
                Originator = eerpA.Originator,
                UserData = eerpA.UserData,
                FileHash = eerpA.FileHash,
                Signature=eerpA.Sign
            });
            return true;
        }
        /// <summary>
        /// An ESID with a reason code is treated as an abort; one without is a normal release that
        /// still closes the network connection.
        /// </summary>
        internal bool Listener_F()
        {
            if (mCtxt.inputBuf.GetBuffer<ESID>().ReasonCode != SessionReasonCode.None)
                Listener_D();
            else
            {
                StopTimer();
                mCtrl.OnOutEvent(OutEvent.F_RELEASE_IND);
                mCtrl.OnOutEvent(OutEvent.N_DISC_RQ);
            }
            return true;
        }
        /// <summary>
        /// The user's answer may not restart past the position the peer offered. Acceptance refills
        /// the listener credit and opens the file for input; refusal returns to idle listening.
        /// </summary>
        internal State Listener_H(OftpArgs.F_START_FILE_RS sfRs)
        {
            if (sfRs.RestartPos > mCtxt.RestartPos)
                return State.UserError;

            ResetTimer();
            if (sfRs.Confirmed)
            {
                mCtxt.CreditListener = mCtxt.CreditWindow;
                mNwk.SendSFPA(sfRs);
                return State.OPI;
            }
            else
            {
                mNwk.SendSFNA(sfRs);
                return State.IDLELI;
            }
        }
        internal State Listener_I()
        {
            // The credit is decremented before the check, so it drops below zero only if it was
            // already zero on arrival, and that data buffer is treated as a protocol violation.
            mCtxt.CreditListener--;

            if (mCtxt.CreditListener < 0)
            {
                ReportProtocolError();
                return State.WF_NDISC;
            }
            ResetTimer();

            // The buffer's CRC is checked only when special logic was negotiated; a mismatch ends
            // the session with ErroneousBufferSize.
            if (mCtxt.UseSpecialLogic && !mCtxt.inputBuf.DataHandler.VerifyCRC())
            {
                mCtrl.ReportError(SessionReasonCode.ErroneousBufferSize);
                return State.WF_NDISC;
            }

            mCtrl.OnOutEvent(OutEvent.F_DATA_IND);
            
            // When the last credit is used, the window is refilled and CDT grants the peer another
            // full window. With a window of 2, every second buffer sends CDT.
            if (mCtxt.CreditListener == 0)
            {
                mCtxt.CreditListener = mCtxt.CreditWindow;
                mNwk.Send(new CDT());
            }
            return State.OPI;
        }
        /// <summary>
        /// Confirms or rejects the end of file at the user's request. A confirmed close that allows
        /// a change of direction waits for the peer's CD instead of idling as listener.
        /// </summary>
        internal State Listener_K(OftpArgs.F_CLOSE_FILE_RS clfRs)
        {
            ResetTimer();

            if (clfRs.Confirmed)
            {
                mNwk.SendEFPA(clfRs);
                if (!clfRs.ChangeDirection) return State.IDLELI;
                return State.WF_CD;
            }
            mNwk.SendEFNA(clfRs);
            return State.IDLELI;
        }
        internal bool Listener_L()
        {
            ResetTimer();
            // Unlike the positive response in Listener_E, the negative response carries a reason,
            // which is passed to the user with the dataset fields.
            NERP nerpB = mCtxt.inputBuf.GetBuffer<NERP>();
            ReasonInfo rsnB = new ReasonInfo(nerpB.ReasonCode, nerpB.ReasonText);
            mCrypt.VerifySignature(nerpB.Sign,false);
            mCtrl.OnOutEvent(OutEvent.F_NERP_IND, new OftpArgs.F_ENERP_IND(rsnB)
            {
                DatasetName = nerpB.DatasetName,
                DateTime = nerpB.DateTime,
                Destination = nerpB.Destination,
                Originator = nerpB.Originator,
                FileHash = nerpB.FileHash,
                Signature=nerpB.Sign
            });
            return true;
        }
        internal bool Listener_M()
        {
            ResetTimer();
            mNwk.Send(new RTR());
            return true;
        }
    }
}
