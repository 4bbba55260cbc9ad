// Strongly typed access to the LookupPlus UI strings and images (Res/LookupPlus.resx).
namespace WelreRio.SqlServer.SSIS.Res
{
    internal sealed class LookupPlus
    {
        static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("WelreRio.SqlServer.SSIS.Res.LookupPlus", typeof(LookupPlus).Assembly));

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        internal static string BuilderTT => ResourceManager.GetString("BuilderTT", Culture);
        internal static string Description => ResourceManager.GetString("Description", Culture);
        internal static string DisplayName => ResourceManager.GetString("DisplayName", Culture);
        internal static string ErrDuplicateResultColumn => ResourceManager.GetString("ErrDuplicateResultColumn", Culture);
        internal static string ErrGetLookupSqlCommand => ResourceManager.GetString("ErrGetLookupSqlCommand", Culture);
        internal static string ErrInputColumnNotSpecified => ResourceManager.GetString("ErrInputColumnNotSpecified", Culture);
        internal static string ErrInvalidColumnIndex_2G => ResourceManager.GetString("ErrInvalidColumnIndex_2G", Culture);
        internal static string ErrInvalidComponentName => ResourceManager.GetString("ErrInvalidComponentName", Culture);
        internal static string ErrInvalidLookupReference => ResourceManager.GetString("ErrInvalidLookupReference", Culture);
        internal static string ErrInvalidLookupResult => ResourceManager.GetString("ErrInvalidLookupResult", Culture);
        internal static string ErrInvalidNoMatch_1P => ResourceManager.GetString("ErrInvalidNoMatch_1P", Culture);
        internal static string ErrInvalidOnNull_1P => ResourceManager.GetString("ErrInvalidOnNull_1P", Culture);
        internal static string ErrSpecifyKeyColumn => ResourceManager.GetString("ErrSpecifyKeyColumn", Culture);
        internal static string ErrSpecifySql => ResourceManager.GetString("ErrSpecifySql", Culture);
        internal static string ErrSpecifyTable => ResourceManager.GetString("ErrSpecifyTable", Culture);
        internal static string ErrSpecifyValueColumn => ResourceManager.GetString("ErrSpecifyValueColumn", Culture);
        internal static string ErrSpecifyVariable => ResourceManager.GetString("ErrSpecifyVariable", Culture);
        internal static string ErrUnknownErrorType => ResourceManager.GetString("ErrUnknownErrorType", Culture);
        internal static global::System.Drawing.Icon LookupIcon => (global::System.Drawing.Icon)ResourceManager.GetObject("LookupIcon", Culture);
        internal static string ReferenceTT_4P => ResourceManager.GetString("ReferenceTT_4P", Culture);
        internal static global::System.Drawing.Icon Refresh => (global::System.Drawing.Icon)ResourceManager.GetObject("Refresh", Culture);
        internal static string SqlBanner => ResourceManager.GetString("SqlBanner", Culture);
        internal static string SuccessLookupsRefresh => ResourceManager.GetString("SuccessLookupsRefresh", Culture);
        internal static string ValidateTT => ResourceManager.GetString("ValidateTT", Culture);
    }
}
