// Written from its callers (OftpConnection) and the Controller beside it: one OFTP session over a connected network client.
using System;
using OftpConnector.control;
using OftpConnector.data;

namespace OftpConnector
{
    /// <summary>
    /// Each call posts its request to the controller and returns a result that completes when the
    /// session reaches the matching event or state. Files the partner sends are accepted at any time
    /// and opened through the file factory.
    /// </summary>
    public sealed class OftpSession
    {
        private readonly Controller controller;
        private readonly OftpFileFactory fileFactory;
        private SessionAsyncResult current;
        private VirtualFile sending;

        public OftpSession(OftpConfig config, OftpFileFactory fileFactory, IOftpNetClient netClient, IOftpSecurity security)
        {
            this.fileFactory = fileFactory;
            controller = new Controller(config, netClient, security);
            controller.OnControlEvent += OnControlEvent;
            controller.OnError += ex => current?.Cancel(ex);
        }

        /// <summary>Connects as initiator; completes when the partner confirms the session.</summary>
        public IAsyncResult Initiate()
        {
            var cfg = controller.Config;
            var ar = Start().SetTargetEvents(OutEvent.F_CONNECT_CF);
            controller.PostEvent(new OftpArgs.F_CONNECT_RQ
            {
                Mode = cfg.AllowedModes,
                Password = cfg.UserPass,
                Id = cfg.UserId,
                AllowCompression = cfg.AllowCompression,
                UseAuthentication = false,
                UseSpecialLogic = cfg.SpecialLogicCaps == Capabilities.Required,
                CanRestart = cfg.AllowRestart
            });
            return ar;
        }

        /// <summary>Answers an accepted connection as responder; completes once this side listens.</summary>
        public IAsyncResult Respond()
        {
            var cfg = controller.Config;
            var ar = Start().SetTargetEvents(OutEvent.F_CONNECT_IND);
            ar.AddFollowupTask(a =>
            {
                var rq = (OftpArgs.F_CONNECT_RQ)a;
                ar.SetTargetStates(State.IDLELI);
                controller.PostEvent(new OftpArgs.F_CONNECT_RS
                {
                    Mode = rq.Mode,
                    Password = cfg.UserPass,
                    Id = cfg.UserId,
                    AllowCompression = rq.AllowCompression,
                    UseAuthentication = rq.UseAuthentication,
                    UseSpecialLogic = rq.UseSpecialLogic,
                    CanRestart = rq.CanRestart
                });
            });
            controller.PostEvent(new OftpArgs.F_BASE(InEvent.N_CON_IND));
            return ar;
        }

        /// <summary>Sends the file the factory opens for fd; completes when the partner confirms its end.</summary>
        public IAsyncResult Upload(OftpFileDescriptor fd)
        {
            fd.IsSource = true;
            var file = fileFactory(fd);
            controller.SetFile(file, fd, true);
            sending = controller.CurrentFile;
            var ar = Start().SetTargetEvents(OutEvent.F_CLOSE_FILE_CF);
            controller.PostEvent(new OftpArgs.F_START_FILE_RQ
            {
                DatasetName = fd.DatasetName,
                Format = fd.Format,
                DateTime = fd.DateTime,
                RestartPos = fd.RestartPos,
                Cipher = fd.Cipher,
                Compression = fd.Compression,
                Description = fd.Description,
                Envelope = fd.Envelope,
                SecurityLevel = fd.SecurityLevel,
                Destination = fd.Destination,
                Originator = fd.Originator,
                ShouldSign = fd.ShouldSign,
                Size = file.Size,
                CompressedSize = file.CompressedSize,
                MaxRecordSize = file.MaxRecordSize
            });
            return ar;
        }

        /// <summary>Hands the turn to the partner; completes when a file it sends is closed, or it ends the session.</summary>
        public IAsyncResult Download(OftpFileDescriptor fd)
        {
            var ar = Start().SetTargetEvents(OutEvent.F_CLOSE_FILE_IND, OutEvent.F_RELEASE_IND);
            controller.PostEvent(new OftpArgs.F_CD_RQ());
            return ar;
        }

        /// <summary>Completes when the partner hands the turn to this side.</summary>
        public IAsyncResult BecomeSpeaker()
        {
            return Start().SetTargetStates(State.IDLESP, State.IDLESPCD);
        }

        /// <summary>Ends the session; a reason ends it as an error.</summary>
        public IAsyncResult Close(string reason)
        {
            var ar = Start().SetTargetStates(State.WF_NDISC, State.IDLE);
            controller.PostEvent(new OftpArgs.F_RELEASE_RQ
            {
                Code = reason == null ? SessionReasonCode.None : SessionReasonCode.UnavailableResource,
                Reason = reason
            });
            return ar;
        }

        private SessionAsyncResult Start()
        {
            current?.Dispose();
            return current = new SessionAsyncResult(controller);
        }

        private void OnControlEvent(OutEvent e, OftpArgs.F_BASE args)
        {
            switch (e)
            {
                case OutEvent.F_START_FILE_CF:
                    var rs = (OftpArgs.F_START_FILE_RS)args;
                    if (!rs.Confirmed)
                    {
                        sending.Finish();
                        current?.Cancel(new InvalidOperationException(rs.Reason?.ToString()));
                        break;
                    }
                    sending.CurrentPosition = rs.RestartPos;
                    controller.PostEvent(new OftpArgs.F_DATA_RQ());
                    break;
                case OutEvent.F_DATA_CF:
                    if (controller.CurrentState == State.OPOWFC)
                        break;
                    controller.PostEvent(sending.EndOfFile ? (OftpArgs.F_BASE)new OftpArgs.F_CLOSE_FILE_RQ() : new OftpArgs.F_DATA_RQ());
                    break;
                case OutEvent.F_CLOSE_FILE_CF:
                    sending?.Finish();
                    sending = null;
                    break;
                case OutEvent.F_START_FILE_IND:
                    var sf = (OftpArgs.F_START_FILE_RQ)args;
                    var fd = new OftpFileDescriptor
                    {
                        DatasetName = sf.DatasetName,
                        Format = sf.Format,
                        DateTime = sf.DateTime,
                        RestartPos = sf.RestartPos,
                        Cipher = sf.Cipher,
                        Compression = sf.Compression,
                        Description = sf.Description,
                        Envelope = sf.Envelope,
                        SecurityLevel = sf.SecurityLevel,
                        Destination = sf.Destination,
                        Originator = sf.Originator,
                        ShouldSign = sf.ShouldSign,
                        IsSource = false
                    };
                    controller.SetFile(fileFactory(fd), fd, false);
                    controller.PostEvent(new OftpArgs.F_START_FILE_RS { Confirmed = true, RestartPos = 0 });
                    break;
                case OutEvent.F_CLOSE_FILE_IND:
                    controller.CurrentFile.Finish();
                    controller.PostEvent(new OftpArgs.F_CLOSE_FILE_RS { Confirmed = true, ChangeDirection = false });
                    break;
                case OutEvent.F_ABORT_IND:
                    current?.Cancel(new InvalidOperationException((args as OftpArgs.F_ABORT_RQ)?.ToString()));
                    break;
            }
        }
    }
}
