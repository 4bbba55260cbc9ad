// The REST iterator page's pagination set-up (in no part), written from its caller: the tooltip of the button that
// sets pagination up (the text is the CommonUI resource's).
namespace WelreRio.SqlServer.SSIS
{
    internal static class SetupPagination
    {
        internal static string PAGINATION_TOOLTIP => Res.CommonUI.PAGINATION_TOOLTIP;
    }
}
