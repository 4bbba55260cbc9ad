/*
 * States of the protocol state machine, numbered sequentially from zero in declaration order and
 * ending with UserError. No member has an explicit value.
 */
namespace OftpConnector.control
{
    public enum State
    {
        A_NC_ONLY,
        A_WF_CONRS,
        CDSTWFCD,
        NRSTWFCD,
        ERSTWFCD,
        IDLE,
        IDLELI,
        IDLELICD,
        IDLESP,
        IDLESPCD,
        I_WF_NC,
        I_WF_RM,
        I_WF_SSID,
        CLIP,
        CLOP,
        OPI,
        OPIP,
        OPO,
        OPOP,
        OPOWFC,
        RTRP,
        SFSTWFCD,
        WF_CD,
        WF_RTR,
        WF_NDISC,
        WF_SECD,
        WF_AUCH,
        WF_AURP,
        UserError
    }
}
