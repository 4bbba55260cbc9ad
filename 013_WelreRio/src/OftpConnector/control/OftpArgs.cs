/*
 * Defines the argument objects passed into the state machine and out to control-event subscribers.
 * Each nested class fixes its InEvent id in its constructor and adds the fields for that request,
 * response or indication. OutPair couples an out event with optional arguments for
 * Controller.ReportOutEvents.
 */
using OftpConnector.data;
using System;

namespace OftpConnector.control
{
   
   internal sealed class OftpArgs
   {
      public OftpArgs()
      {
      }

      /// <summary>
      /// Abort request. The three constructors differ only in how the ReasonInfo is built: from a
      /// ready object, from a session reason code or from a file reason code.
      /// </summary>
      public sealed class F_ABORT_RQ:F_BASE
      {
         public ReasonInfo Reason;
         public AbortOrigin Origin;

         public F_ABORT_RQ(ReasonInfo reasonInfo, AbortOrigin origin)
            :base(InEvent.F_ABORT_RQ)
         {
            Reason = reasonInfo;
            Origin = origin;
         }

         public F_ABORT_RQ(AbortOrigin origin, SessionReasonCode sc, string reason=null):base(InEvent.F_ABORT_RQ)
         {
            Reason = new ReasonInfo(sc, reason);
            Origin = origin;
         }

         public F_ABORT_RQ(AbortOrigin origin, FileReasonCode fc, string text = null)
            : base(InEvent.F_ABORT_RQ)
         {
            Reason = new ReasonInfo(fc, text);
            Origin = origin;
         }
      }

      /// <summary>
      /// Root of all event arguments. EventId is set once at construction and cannot change
      /// afterwards.
      /// </summary>
      public class F_BASE
      {
         public readonly InEvent EventId;

         public F_BASE(InEvent id)
         {
            EventId = id;
         }
      }

      public sealed class F_CD_RQ:F_BASE
      {
         public F_CD_RQ() : base(InEvent.F_CD_RQ) { }
      }

      public sealed class F_CLOSE_FILE_RQ:F_BASE
      {
         public long RecordCount;
         public long UnitCount;

         public F_CLOSE_FILE_RQ() : base(InEvent.F_CLOSE_FILE_RQ) { }
      }

      public sealed class F_CLOSE_FILE_RS : F_CONFIRM
      {
         public bool ChangeDirection;
         public ReasonInfo Reason;
         public F_CLOSE_FILE_RS() : base(InEvent.F_CLOSE_FILE_RS) { }
      }

      /// <summary>
      /// Adds a Confirmed flag to responses. The constructor is internal, so only this assembly can
      /// derive from it.
      /// </summary>
      public class F_CONFIRM : F_BASE
      {
         public bool Confirmed;
         internal F_CONFIRM(InEvent id) : base(id) {}
      }

      public class F_CONNECT_RQ : F_BASE
      {
         public TransferMode Mode;
         public string Password;
         public bool AllowCompression;
         public bool UseAuthentication;
         public bool UseSpecialLogic;
         public bool CanRestart;
         public OftpIdCode Id;
         public F_CONNECT_RQ() : base(InEvent.F_CONNECT_RQ) { }
         /// <summary>
         /// This protected constructor lets F_CONNECT_RS reuse all the connect fields under its own
         /// event id.
         /// </summary>
         protected F_CONNECT_RQ(InEvent id):base(id) { }
      }
      public sealed class F_CONNECT_RS:F_CONNECT_RQ
      {
         public F_CONNECT_RS() : base(InEvent.F_CONNECT_RS) { }
      }

      public sealed class F_DATA_RQ : F_BASE
      {
         public F_DATA_RQ() : base(InEvent.F_DATA_RQ) { }
      }

      public sealed class F_ENERP_IND:F_ENERP_RQ
      {
         public string DatasetName;
         public OftpIdCode Destination;
         public OftpIdCode Originator;
         public OftpDateTime DateTime;
         public byte[] FileHash;
         public byte[] Signature;
         /// <summary>
         /// A null reason makes this an EERP event, and any reason makes it a NERP event.
         /// </summary>
         public F_ENERP_IND(ReasonInfo reason):base(reason == null?InEvent.EERP:InEvent.NERP)
         {
            Reason = reason;
         }
      }

      public class F_ENERP_RQ : F_BASE
      {
         public string UserData;
         public ReasonInfo Reason;

         public F_ENERP_RQ(InEvent id)
            :base(id)
         {}

         /// <summary>
         /// Requests follow the same rule: a null reason gives F_EERP_RQ, otherwise F_NERP_RQ.
         /// </summary>
         public F_ENERP_RQ(ReasonInfo reason)
            : base(reason == null?InEvent.F_EERP_RQ:InEvent.F_NERP_RQ)
         {
            Reason = reason;
         }
      }

      public sealed class F_RELEASE_RQ:F_BASE
      {
         public SessionReasonCode Code;
         public string Reason;
         public F_RELEASE_RQ():base(InEvent.F_RELEASE_RQ)
         {}
      }

      public sealed class F_RTR_RS:F_BASE
      {
         public F_RTR_RS() : base(InEvent.F_RTR_RS) { }
      }

      public sealed class F_START_FILE_RQ:F_BASE
      {
         public CompressionType Compression;
         public EnvelopeFormat Envelope;
         public SecurityLevel SecurityLevel;
         public CipherSelection Cipher;
         public string DatasetName;
         public OftpIdCode Destination;
         public OftpIdCode Originator;
         /// <summary>
         /// Offset the transfer restarts from; Networker sends it unchanged in SFID.
         /// </summary>
         public long RestartPos;
         public OftpDateTime DateTime;
         public string Description;
         /// <summary>
         /// Byte counts. Networker converts both to 1024-byte units, rounded up, when building
         /// SFID.
         /// </summary>
         public long CompressedSize;
         public long Size;
         /// <summary>
         /// Networker caps this value at 99999 when sending.
         /// </summary>
         public int MaxRecordSize;
         // OFTP2
         public FileFormat Format;
         public bool ShouldSign;

         public F_START_FILE_RQ():base(InEvent.F_START_FILE_RQ)
         {
         }
      }
      public sealed class F_START_FILE_RS : F_CONFIRM
      {
         public bool RetryLater;
         /// <summary>
         /// Position accepted by the receiver, sent back as the SFPA answer count.
         /// </summary>
         public long RestartPos;
         public ReasonInfo Reason;
         public F_START_FILE_RS() : base(InEvent.F_START_FILE_RS) { }
      }
   }

   internal struct OutPair
   {
      public OutEvent Event;
      public OftpArgs.F_BASE Args;

      /// <summary>
      /// Args defaults to null for events that carry no data.
      /// </summary>
      internal OutPair(OutEvent eid, OftpArgs.F_BASE oma = null)
      {
         Event = eid;
         Args   = oma;
      }
   }
}
