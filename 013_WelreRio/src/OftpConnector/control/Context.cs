/*
 * Holds the per-session state that Controller, Networker and the state machine share: negotiated
 * capabilities, credits, identity, the raw data buffer and the input and output exchange buffers.
 * BufferSize starts at 1024 until it is negotiated.
 */
using System;
using OftpConnector.data;

namespace OftpConnector.control
{
   public class Context
   {
      internal string CalledAddr;
      internal string CallingAddr;
      internal bool UseCompression;
      internal bool UseAuthentication;
      internal bool UseSpecialLogic;
      internal bool IsCaller;
      internal bool CanRestart;
      internal long RestartPos;

      internal int BufferSize;
      internal int CreditListener;
      internal int CreditSpeaker;
      internal int CreditWindow;

      internal OftpIdCode Id;

      internal TransferMode Mode;
      internal string Password;
      internal byte[] AuthChallenge;

      internal OftpArgs.F_BASE EventArgs;

      internal ExchangeBuffer inputBuf;
      internal ExchangeBuffer outputBuf;

      internal byte[] rawBuffer;

      internal VirtualFile VirtualFile;

      public Context()
      {
         IsCaller        = false;
         inputBuf        = new ExchangeBuffer();
         outputBuf       = new ExchangeBuffer();
         BufferSize      = 1024;
      }

      /// <summary>
      /// Replaces any earlier buffer. Controller.ReserveBuffers passes the size.
      /// </summary>
      public void AllocateBuffer(int size)
      {
         rawBuffer       = new byte[size];
      }

      internal void SetupFile(VirtualFile o, IOftpHasher hash)
      {
         // Both exchange buffers get the same DataContent instance, built over rawBuffer, so
         // AllocateBuffer must run first. The assignment also stores the file in VirtualFile.
         inputBuf.DataHandler = 
         outputBuf.DataHandler = new DataContent(rawBuffer, VirtualFile = o, hash, UseCompression, UseSpecialLogic);
      }
   }
}
