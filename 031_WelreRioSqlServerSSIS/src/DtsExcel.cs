namespace WelreRio.SqlServer.SSIS
{
    // Help keywords of the Excel source editor's pages (ExcelSourceUI names the columns page's keyword here).
    internal static class DtsExcel
    {
        internal const string ErrorRowDisposition = "ExcelSource.ErrorRowDisposition";
    }
}
