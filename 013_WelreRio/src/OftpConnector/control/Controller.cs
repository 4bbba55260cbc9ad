/*
 * Coordinates one session: it owns the shared Context, the Crypter, the Networker and an Automata
 * state machine whose Performer calls back into this controller. Frames arrive on the Networker's
 * receive thread through QueueBuffer. QueueBuffer waits on processingWaitHandle, so only one event
 * at a time is fed to the state machine. The state machine's outputs come back through OnOutEvent,
 * which raises OnControlEvent and then starts or releases the network. SetFile must run before a
 * file transfer so that hashing, signing and the data handler are bound.
 */
using System;
using System.Threading;
using OftpConnector.data;

namespace OftpConnector.control
{
   internal sealed class Controller:IDisposable
   { 
      private readonly Context context;
      private readonly Networker networker;
      private readonly Crypter crypter;
      private readonly Automata stateMachine;
      private readonly OftpConfig config;

      /// <summary>
      /// Starts signalled, meaning no event is being processed. PostEvent clears it for the
      /// duration of DoEvent.
      /// </summary>
      private readonly ManualResetEvent processingWaitHandle;

      private ControlEventDelegate controlEvent;
      private Action<Exception> errorHandler;
      private StateTransitionDelegate onTransition;

      public Controller(OftpConfig cfg, IOftpNetClient nc, IOftpSecurity ns)
      {
         config = cfg;
         context = new Context();
         crypter = new Crypter(ns);
         networker = new Networker(nc, context, cfg, QueueBuffer, onNetworkerError);
         stateMachine = new Automata(new Performer(config, context, this, networker, crypter));

         processingWaitHandle = new ManualResetEvent(true);
      }

      public ControlEventDelegate OnControlEvent
      {
         get { return controlEvent; } 
         set { controlEvent = value; }
      }

      public Action<Exception> OnError
      {
         get { return errorHandler; }
         set { errorHandler = value; }
      }

      /// <summary>
      /// True in any of the five idle states. IsSpeaker narrows this to the two speaker idle
      /// states.
      /// </summary>
      public bool IsIdle { get { return stateMachine.CurrentState == State.IDLE || stateMachine.CurrentState == State.IDLELI 
                                        || stateMachine.CurrentState == State.IDLESP || stateMachine.CurrentState == State.IDLELICD 
                                        || stateMachine.CurrentState == State.IDLESPCD; } }
      public bool IsSpeaker { get { return stateMachine.CurrentState == State.IDLESP || stateMachine.CurrentState == State.IDLESPCD; } }

      public long BytesSent { get { return networker.BytesSent;} }
      public long BytesReceived { get { return networker.BytesReceived; } }

      public OftpConfig Config { get { return config; } }

      // Perform friend methods
      internal VirtualFile CurrentFile { get { return context.VirtualFile; } }

      internal DataContent InputDataHandler { get { return context.inputBuf.DataHandler; } }
      internal DataContent OutputDataHandler { get { return context.outputBuf.DataHandler; } }

      internal IOftpNetClient NetworkClient { get { return networker.Client; } }
      internal IOftpSecurity NetworkSecurity { get { return crypter.SecurityHandler; } }

      public void SetFile(IOftpFile obj, OftpFileDescriptor df, bool asSnd)
      {
         // The crypter is set up first so that its hasher matches the file's cipher before
         // DataContent receives the crypter as its hasher.
         crypter.Setup(df.Cipher, asSnd);
         context.SetupFile(new VirtualFile(obj, df,asSnd), crypter);
         context.inputBuf.BufferSigner = context.outputBuf.BufferSigner = crypter;
      }
      // Debug clutter
      internal string Name { get { return context.IsCaller?"CLI>":"SRV>"; }}
      internal void DOut(string f, params object[]p) { }

      public void Dispose()
      {
         DOut("Controller clears the processing semaphore");
         // Pending output is flushed only while the client is connected. It then waits up to
         // config.Timeout for any event still inside DoEvent.
         if (networker.Client.IsConnected)
            networker.Release();
         processingWaitHandle.WaitOne(config.Timeout);
      }

      internal State CurrentState { get { return stateMachine.CurrentState; } }
      internal StateTransitionDelegate OnTransition
      {
         get { return onTransition; }
         set { onTransition = value; }
      }

      internal WaitHandle ProcessingWaitHandle { get { return processingWaitHandle; } }

      /// <summary>
      /// Reset and Set bracket DoEvent so QueueBuffer callers block while an event is being
      /// processed; the handle is set again even if DoEvent throws.
      /// </summary>
      internal void PostEvent(OftpArgs.F_BASE e)
      {
         processingWaitHandle.Reset();
         try
         {
            DOut("Controller initiated processing event {0:X4}", e.EventId);
            stateMachine.DoEvent(e);
         }
         finally
         {
            processingWaitHandle.Set();
         }
      }

      internal void QueueBuffer(OftpArgs.F_BASE e)
      {
         // Called from the receive thread. It blocks until the event in progress has finished,
         // then posts the next one.
         processingWaitHandle.WaitOne();
         PostEvent(e);
      }

      internal bool ReserveBuffers()
      {
         try
         {
            var isTcpIp = networker.Client.NetworkType == NetType.TCPIP;
            // Example: with BufferSize 1024 the raw buffer is 1019 bytes over TCP/IP and 1023
            // otherwise. The 4 extra bytes go only where Networker frames streams with a header.
            // If allocation fails, the exception goes to OnError and the method returns false.
            context.AllocateBuffer(context.BufferSize - (isTcpIp?4:0) - 1);
         }
         catch (Exception ex)
         {
            OnError?.Invoke(ex); return false;
         }
         return true;
      }

      internal void ReportError(SessionReasonCode sc, string reason = null)
      {
         // Without reason text, the enum name is used. The abort is first reported locally as
         // F_ABORT_IND, then ESID is sent to the peer.
         var ri = new ReasonInfo(sc, reason??sc.ToString());
         OnOutEvent(OutEvent.F_ABORT_IND, new OftpArgs.F_ABORT_RQ(ri, AbortOrigin.Local));
         networker.SendESID(ri);
      }

      internal void ReportOutEvents(params OutPair[] s)
      {
         foreach (var o in s)
            OnOutEvent(o.Event,o.Args);
      }

      internal void OnOutEvent(OutEvent eid, OftpArgs.F_BASE oargs = null)
      {
         // Subscribers see every out event before the network reacts. For N_CON_RQ the network is
         // launched and N_CON_CF is fed straight into the state machine, outside PostEvent and its
         // wait handle. N_CON_RS only launches the network.
         OnControlEvent?.Invoke(eid, oargs);

         switch (eid)
         {
            case OutEvent.N_CON_RQ:
               networker.Launch();
               stateMachine.DoEvent(new OftpArgs.F_BASE(InEvent.N_CON_CF));
               break;
            case OutEvent.N_DISC_RQ:
               networker.Release();
               break;
            case OutEvent.N_CON_RS:
               networker.Launch();
               break;
         }
      }

      private void onNetworkerError(Exception oops)
      {
         OnError?.Invoke(oops);
      }

      internal delegate void ControlEventDelegate(OutEvent action, OftpArgs.F_BASE args);
      internal delegate void StateTransitionDelegate(State origin, State destination, InEvent trigger);
   }
}
