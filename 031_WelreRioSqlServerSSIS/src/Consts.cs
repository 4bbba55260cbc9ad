namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Assembly-qualified names of the designer services the editors look up by reflection: the
    /// error reporting service (as the SQL Server 2019 and 2016 designers name it) and the property
    /// expressions designer service.
    /// </summary>
    internal static class Consts
    {
        public const string ErrorServiceNamespaceSql19 = "Microsoft.DataWarehouse.Design.IErrorReportingService, Microsoft.SqlServer.Dts.Design";
        public const string ErrorServiceNamespaceSql16 = "Microsoft.DataWarehouse.Design.IErrorReportingService, Microsoft.SqlServer.Dts.Design";
        public const string PropertyExpressionsDesignerServiceType = "Microsoft.DataTransformationServices.Design.PropertyExpressionsDesignerService, Microsoft.SqlServer.Dts.Design";
        // the XML model's names as the runtime's schema importer gives them: an input's XPath property, a column's XPath property
        public const string ProprtyXpath = XmlExtensions.PROPERTY_XPATH;
        public static readonly string OutputPathName = global::Res.XmlDestination.ColumnXPathName;
    }
}
