/*
 * Holds the shared strings the cloud client uses: the base and endpoint addresses, the
 * refresh-token cookie name and where the token is stored, the DtUtil command layout, form field
 * labels and user-facing messages. Each address is built once, when the type is first touched,
 * from BaseUrl. Changing the environment variable after that has no effect. Values with {0}-style
 * placeholders are filled with string.Format by the callers.
 */
namespace WelreRio.VS.API.Constants
{
    /// <summary>
    /// Endpoints are absolute URLs; RestSharp uses an absolute resource as-is instead of joining it
    /// to BaseApiUrl. The environment variable WELRERIO_CLOUD_URL, when set, points them all at
    /// another base address.
    /// </summary>
    public class CloudConsts
    {
        /// <summary>
        /// The fallback applies only when the variable is unset. An override must end with a slash,
        /// because the suffixes below are appended with no separator.
        /// </summary>
        public static readonly string BaseUrl = System.Environment.GetEnvironmentVariable("WELRERIO_CLOUD_URL") ?? "https://app.deploy-cloud.example/";
        /// <summary>
        /// Consumer uses this as the base address of its shared RestClient.
        /// </summary>
        public static readonly string BaseApiUrl = BaseUrl + "api/";
        public const string CloudDocumentationUrl = "https://docs.deploy-cloud.example/concepts-features/vs-deploy";
        public static readonly string SignInEndpoint = BaseUrl + "api/auth/sign-in";
        public static readonly string SignOutEndpoint = BaseUrl + "api/auth/sign-out";
        /// <summary>
        /// Unlike most entries, this one and PackageDetailsEndpoint have no api/ segment.
        /// </summary>
        public static readonly string SignUpEndpoint = BaseUrl + "auth/sign-up";
        public static readonly string RefreshTokenEndpoint = BaseUrl + "api/auth/token/refresh";
        public static readonly string UploadPackageEndpoint = BaseUrl + "api/package";
        /// <summary>
        /// UpgradePackage fills {0} with the package's base id.
        /// </summary>
        public static readonly string UpgradePackageEndpoint = BaseUrl + "api/package/{0}/upgrade";
        public static readonly string PackageDetailsEndpoint = BaseUrl + "package/details/{0}";
        public static readonly string GetFoldersEndpoint = BaseUrl + "api/package/folders";
        public static readonly string AccountGetInfoEndpoint = BaseUrl + "api/account/info";
        public static readonly string GetAgentsEndpoint = BaseUrl + "api/agent/on-premises/list/availability";
        /// <summary>
        /// Read from sign-in and refresh responses, and sent back as a cookie when refreshing.
        /// </summary>
        public const string RefreshTokenCookie = ".AspNetCore.Identity.RefreshToken";
        /// <summary>
        /// Resolved under the user's ApplicationData folder. The backslash separators assume
        /// Windows paths.
        /// </summary>
        public const string CurrentUserTokensDir = "WelreRio\\Tokens";
        public const string TokenFile = "token.txt";
        public const string SSISExtensionsDir = "CommonExtensions\\Microsoft\\SSIS";
        public const string DtUtilExe = "Binn\\DtUtil.exe";
        /// <summary>
        /// Takes four placeholders for string.Format. The quotes around the first two keep paths
        /// that contain spaces as single arguments.
        /// </summary>
        public const string DtUtilCommandArguments = "/Q /FILE \"{0}\" /ENCRYPT file;\"{1}\";{2};{3}";
        public const string EncryptedData = "EncryptedData";
        public const string ProtectionLevelAttribute = "DTS:ProtectionLevel";
        /// <summary>
        /// {0} takes the HTTP status code and {1} the RestSharp response status.
        /// </summary>
        public const string SignInErrorMessage = "Sign in has failed. \n Response status: {0}:{1} ";
        public const string PackageUploadSuccessMessage = "Package created successfully.";
        public const string PackageUploadFailedMessage = "Deploying package has failed. \n{0}";
        public const string PackageUpgradeSuccessMessage = "Package upgraded successfully.";
        public const string PackageUpgradeFailedMessage = "Upgrading package has failed. \n{0}";
        public const string PackageEncryptFailedMessage = "Loaded package encryption has failed. \n{0}";
        public const string Email = "Email";
        public const string Password = "Password";
        /// <summary>
        /// {0} takes a field label such as Email or Password.
        /// </summary>
        public const string PropertyIsRequired = "{0} is required.";
        public const string ContentType = "Content-Type";
        public const string MultiPartFormDataContentType = "multipart/form-data";
        public const string ApplicationJsonContentType = "application/json";
        public const string ErrorRetrievingData = "Unable to retrieve data from server. Please try again later.";
        public const string ErrorExecutionCommand = "Unable to perform the operation. Please try again later.";
        public const string UploadPackageCommandName = "Deploy Package";
        public const string UpgradePackageCommandName = "Upgrade Package";
        public const string UploadFormHeadingText = "Deploy to your {0} account";
        public const string UserKeyEncryptedPackageWarningMessage = "Your package is encrypted with user key. Your sensitive data will be truncated unless you re-encrypt with password.";
    }
}
