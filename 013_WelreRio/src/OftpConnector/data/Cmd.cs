/*
 * Command identifiers whose values are the ASCII codes of single characters; for example, SSRMCMD
 * is 'I', which is 73. InEvent reuses these codes as bytes.
 */
namespace OftpConnector.data
{
    enum Cmd
    {
        SSRMCMD = 'I',
        SSIDCMD = 'X',
        SFIDCMD = 'H',
        SFPACMD = '2',
        SFNACMD = '3',
        DATACMD = 'D',
        CDTCMD = 'C',
        EFIDCMD = 'T',
        EFPACMD = '4',
        EFNACMD = '5',
        ESIDCMD = 'F',
        CDCMD = 'R',
        EERPCMD = 'E',
        NERPCMD = 'N',
        RTRCMD = 'P',
        SECDCMD = 'J',
        AUCHCMD = 'A',
        AURPCMD = 'S'
    }
}
