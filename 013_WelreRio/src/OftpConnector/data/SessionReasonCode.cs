/*
 * Session end reasons: zero for none, one to twelve for command, authentication, resource, timing,
 * capability and security failures, and ninety-nine for unspecified.
 */
namespace OftpConnector.data
{
    public enum SessionReasonCode
    {
        None = 0,
        UnrecognizedCommand = 1,
        ProtocolViolation = 2,
        UnknownUserCode = 3,
        InvalidPassword = 4,
        LocalSiteEmergencyClosed = 5,
        InvalidCommandData = 6,
        ErroneousBufferSize = 7,
        UnavailableResource = 8,
        TimeOut = 9,
        IncompatibleCapabilitiesMode = 10,
        InvalidChallengeResponse = 11,
        IncompatibleSecureRequirements = 12,
        Unspecified = 99
    }
}
