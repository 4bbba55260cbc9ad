/*
 * Output events of the state machine, numbered from zero: indications and confirmations, followed
 * by network connect, data and disconnect requests.
 */
namespace OftpConnector.control
{
    public enum OutEvent
    {
        F_DATA_IND,
        F_CONNECT_IND,
        F_START_FILE_IND,
        F_CLOSE_FILE_IND,
        F_EERP_IND,
        F_CONNECT_CF,
        F_START_FILE_CF,
        F_CLOSE_FILE_CF,
        F_CD_IND,
        F_ABORT_IND,
        F_NERP_IND,
        F_RELEASE_IND,
        F_DATA_CF,
        F_RTR_CF,
        N_CON_RQ,
        N_CON_RS,
        N_DATA_RQ,
        N_DISC_RQ
    }
}
