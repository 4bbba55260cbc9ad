/*
 * Moves OFTP command buffers between the session's exchange buffers and the network client. Launch
 * builds the framed input and output TransmissionStreams and starts a thread-pool loop. That loop
 * reads each incoming buffer into context.inputBuf and reports its command code as an event. Each
 * Send method fills an OFTP command from Context and the request arguments, stages it in
 * context.outputBuf and writes it out. The byte counters grow with each read and write.
 */
using System;
using System.IO;
using System.Threading;
using OftpConnector.data;
using static OftpConnector.data.Bufs;

namespace OftpConnector.control
{
   internal sealed class Networker
   {
      public delegate void OnEventHandler(OftpArgs.F_BASE e);
      public delegate void OnErrorHandler(Exception x);

      private Context context;
      private OftpConfig configuration;

      private OnEventHandler onEvent;
      private OnErrorHandler onError;

      private IOftpNetClient client;

      private long receivedBytes;
      private long sentBytes;

      private TransmissionStream tsOut;
      private TransmissionStream tsIn;

      public Networker(IOftpNetClient nc, Context ctx, OftpConfig cfg, OnEventHandler evh, OnErrorHandler erh)
      {
         context = ctx;
         configuration = cfg;
         client = nc;
         onEvent = evh;
         onError = erh;

         receivedBytes = sentBytes = 0;
      }

      public Stream InputStream { get { return client.GetInputStream(); } }
      public Stream OutputStream { get { return client.GetOutputStream(); } }
      public long BytesSent { get { return sentBytes; } }
      public long BytesReceived { get { return receivedBytes; } }
      public IOftpNetClient Client { get { return client; } }

      public void Launch()
      {
         // An unconnected client is reported through onError, and nothing starts.
         if (!client.IsConnected)
         {
            onError(new ApplicationException());
            return;
         }

         SetupStreams();
         Receive();
      }

      public void Release()
      {
         // Only flushes pending output; the client itself is not closed here.
         tsOut.Flush();
      }

      private void Receive()
      {
         var ts = context.inputBuf;

         // The receive loop runs on a pool thread and always fills the shared context.inputBuf.
         ThreadPool.QueueUserWorkItem(rxThread, ts);
      }

      /*
      *  The actual networking code
      */
      internal void SetupStreams()
      {
         // Only TCP/IP streams are framed with a header. Both streams are sized from
         // context.BufferSize as it stands now; ResetBuffer resizes them later.
         var hasHeader = client.NetworkType == NetType.TCPIP;
         tsIn = new TransmissionStream(client.GetInputStream(), context.BufferSize, true, hasHeader);
         tsOut = new TransmissionStream(client.GetOutputStream(), context.BufferSize, false, hasHeader);
      }

      internal void ResetBuffer()
      {
         tsIn.ResetBuffer(context.BufferSize);
         tsOut.ResetBuffer(context.BufferSize);
      }

      internal void Send(IOftpBuf buffer)
      {
         context.outputBuf.SetBuffer(buffer);
         // Every command is staged in context.outputBuf and then serialised to tsOut.
         // WriteBuffer's result accumulates in sentBytes.
         sentBytes += context.outputBuf.WriteBuffer(tsOut);
      }

      internal void SendSSID()
      {
         // Advertises this side's capabilities, buffer size and credit window from Context, always
         // at the OFTP_20 protocol level.
         Send(new SSID
         {
            AuthenticationCaps = context.UseAuthentication.Bool2Confirm(),
            BufferCompressionCaps = context.UseCompression.Bool2Confirm(),
            RestartCaps = context.CanRestart.Bool2Confirm(),
            DataBufferSize = context.BufferSize,
            Credit = context.CreditWindow,
            Initiator = context.Id,
            InitiatorPassword = context.Password,
            SendReceiveCaps = context.Mode,
            SpecialLogicCaps = context.UseSpecialLogic.Bool2Confirm(),
            UserData = configuration.UserData,
            ProtocolLevel = OftpVersion.OFTP_20
         });
      }
      internal void SendSFID(OftpArgs.F_START_FILE_RQ a)
      {
         // Sizes are sent in 1024-byte units, rounded up: CompressedSize 1025 gives 2, 1024 gives
         // 1 and 0 gives 0. MaxRecordSize is capped at 99999.
         Send(new SFID
         {
            DatasetName = a.DatasetName,
            Destination = a.Destination,
            DateTime = a.DateTime,
            FileCompression = a.Compression,
            FileDescription = a.Description,
            FileEnvelope = a.Envelope,
            FileFormat = a.Format,
            FileSize = (a.CompressedSize+1023)/1024,
            OriginalFileSize = (a.Size+1023)/1024,
            RestartPos = a.RestartPos,
            SecurityLevel = a.SecurityLevel,
            Originator = context.Id,
            UserData = configuration.UserData,
            CipherSuite = a.Cipher,
            MaxRecordSize = Math.Min(a.MaxRecordSize, 99999),
            ShouldSign = a.ShouldSign.Bool2Confirm()
         });
      }

      internal void SendEFID(OftpArgs.F_CLOSE_FILE_RQ a)
      {
         // The record count is sent as 0 for Binary and Text files and taken from the request
         // otherwise.
         Send(new EFID
         {
            RecordCount = context.VirtualFile.Format == FileFormat.Binary || context.VirtualFile.Format==FileFormat.Text?0:a.RecordCount,
            UnitCount = a.UnitCount
         });
      }
      
      internal void SendESID(ReasonInfo a)
      {
         Send(new ESID
         {
            ReasonCode = (SessionReasonCode)a.Code,
            ReasonText = a.Text??string.Empty
         });
      }

      internal void SendEERP(OftpArgs.F_ENERP_RQ a)
      {
         // Originator and destination are swapped from the file descriptor, so the response is
         // addressed to the file's originator. The hash comes from the input data handler, so
         // SetFile must have bound one.
         var df = context.VirtualFile.Descriptor;
         Send(new EERP
         {
            DateTime = df.DateTime,
            DatasetName = df.DatasetName,
            Destination = df.Originator,
            Originator = df.Destination,
            UserData = a.UserData ?? string.Empty,
            FileHash = context.inputBuf.DataHandler.Hash
         });
      }

      internal void SendNERP(OftpArgs.F_ENERP_RQ a)
      {
         var df = context.VirtualFile.Descriptor;
         Send(new NERP
         {
            DateTime = df.DateTime,
            DatasetName = df.DatasetName,
            Destination = df.Originator,
            Originator = df.Destination,
            AnswerCreator = context.Id,
            ReasonCode = a.Reason.FileCode,
            ReasonText = a.Reason.Text??string.Empty,
            FileHash = context.inputBuf.DataHandler.Hash
         });
      }

      internal void SendSFPA(OftpArgs.F_START_FILE_RS a)
      {
         // The acknowledged restart position is sent as the answer count.
         Send(new SFPA
         {
            AnswerCount = a.RestartPos
         });
      }
      internal void SendSFNA(OftpArgs.F_START_FILE_RS a)
      {
         Send(new SFNA
         {
            CanRetry = a.RetryLater.Bool2Confirm(),
            ReasonCode = (FileReasonCode)a.Reason.Code,
            ReasonText = a.Reason.Text
         });
      }

      internal void SendEFPA(OftpArgs.F_CLOSE_FILE_RS a)
      {
         Send(new EFPA()
         {
            ChangeDirection = a.ChangeDirection.Bool2Confirm()
         });
      }
      internal void SendEFNA(OftpArgs.F_CLOSE_FILE_RS a)
      {
         Send(new EFNA
         {
            ReasonCode = (FileReasonCode)a.Reason.Code,
            ReasonText = a.Reason.Text
         });
      }

      internal void SendAURP(byte[] response)
      {
         Send(new AURP
         {
            AuthResponse = response
         });
      }

      internal void SendAUCH(byte[] challenge)
      {
         Send(new AUCH
         {
            AuthChallenge = challenge
         });
      }

      internal void SendDATA()
      {
         Send(new DATA());
      }

      private void rxThread(object o)
      {
         var ts = (ExchangeBuffer)o;
         try
         {
            // Each pass reads one command buffer and posts an event whose id is the command code
            // cast to InEvent, so the two enumerations must share values. Posting goes through
            // Controller.QueueBuffer, which can block this thread until the previous event has
            // been processed.
            while (client.IsConnected)
            {
               receivedBytes += ts.ReadBuffer(tsIn);
               onEvent(new OftpArgs.F_BASE((InEvent)ts.CurrentCommandCode));
            }
         }
         catch (EndOfStreamException)
         {
            // stop thread normally
            onEvent(new OftpArgs.F_BASE(InEvent.N_RST_IND));
         }
         catch (TimeoutException)
         {
            // clean exit
         }
         catch(Exception x)
         {
            onError(x);
         }
      }
   }
}
