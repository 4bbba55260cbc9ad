/*
 * Input events of the protocol state machine. The first twenty-one members take sequential values
 * from zero and cover request and response primitives, network indications, time-out and two error
 * cases. The remaining members reuse the command codes.
 */
namespace OftpConnector.control
{
    public enum InEvent
    {
        F_DATA_RQ,
        F_CONNECT_RQ,
        F_START_FILE_RQ,
        F_CLOSE_FILE_RQ,
        F_EERP_RQ,
        F_CONNECT_RS,
        F_START_FILE_RS,
        F_CLOSE_FILE_RS,
        F_NERP_RQ,
        F_ABORT_RQ,
        F_CD_RQ,
        F_RELEASE_RQ,
        F_RTR_RS,
        N_CON_IND,
        N_CON_CF,
        N_DATA_IND,
        N_DISC_IND,
        N_RST_IND,
        TIME_OUT,
        InvalidBuffer,
        ResetError,
        /// <summary>
        /// From here on, each value is the character code of the matching Cmd member; for example,
        /// SSID takes 'X', which is 88. Every such code is at least 50, so none collides with the
        /// sequential values 0 to 20 above.
        /// </summary>
        SSID = (byte)data.Cmd.SSIDCMD,
        SFID = (byte)data.Cmd.SFIDCMD,
        SFPA = (byte)data.Cmd.SFPACMD,
        SFNA = (byte)data.Cmd.SFNACMD,
        EFID = (byte)data.Cmd.EFIDCMD,
        EFPA = (byte)data.Cmd.EFPACMD,
        EFNA = (byte)data.Cmd.EFNACMD,
        DATA = (byte)data.Cmd.DATACMD,
        ESID = (byte)data.Cmd.ESIDCMD,
        EERP = (byte)data.Cmd.EERPCMD,
        RTR = (byte)data.Cmd.RTRCMD,
        CD = (byte)data.Cmd.CDCMD,
        CDT = (byte)data.Cmd.CDTCMD,
        SSRM = (byte)data.Cmd.SSRMCMD,
        NERP = (byte)data.Cmd.NERPCMD,
        SECD = (byte)data.Cmd.SECDCMD,
        AUCH = (byte)data.Cmd.AUCHCMD,
        AURP = (byte)data.Cmd.AURPCMD
    }
}
