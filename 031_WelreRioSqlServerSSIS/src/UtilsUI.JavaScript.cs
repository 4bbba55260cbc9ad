namespace WelreRio.SqlServer.SSIS
{
    internal static partial class UtilsUI
    {
        /// <summary>
        /// Caption of a dialog's General tab: the same text as the general view of the task dialogs.
        /// </summary>
        public static string TextGeneral => Res.DataFlowTaskPlus.GeneralTab;
    }
}
