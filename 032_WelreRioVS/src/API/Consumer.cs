/*
 * Wraps the cloud REST API around one shared, lazily created RestClient. SignIn or RefreshToken
 * has to succeed before the other calls, because only they install the bearer authenticator on
 * that shared client, and later requests reuse it. Both also keep the refresh-token cookie as a
 * file under ApplicationData, encrypted with DPAPI for the current Windows user. RefreshToken
 * reads that file back and SignOut deletes it. The upload, upgrade and folder calls return the raw
 * IRestResponse, so callers check the status code and the deserialized Data themselves.
 */
using WelreRio.VS.API.Constants;
using WelreRio.VS.Models;
using LitJson;
using RestSharp;
using RestSharp.Authenticators;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace WelreRio.VS.API
{
    public static class Consumer
    {
        private const string TokenType = "Bearer";
        private const string FileParameter = "file";
        private const string IgnoreWarningsParameter = "ignoreWarnings";
        private const string NameParameter = "name";
        private const string FolderParameter = "folder";
        private const string PasswordParameter = "password";
        private const string IncludeEmptyParameter = "includeEmpty";

        /// <summary>
        /// Set on the first read of RestClient and reused after that, so the authenticator stays in
        /// place across calls.
        /// </summary>
        private static RestClient restClient;

        public static RestClient RestClient
        {
            get
            {
                // The first read creates the client on BaseApiUrl. Later reads return the same
                // instance.
                var client = restClient ?? new RestClient(CloudConsts.BaseApiUrl);
                restClient = client;
                return client;
            }
        }

        /// <summary>
        /// On 200 it swaps in the new access token and stores the refresh cookie. On any other
        /// status the response is returned untouched and the current authenticator is left as it
        /// was.
        /// </summary>
        public static IRestResponse SignIn(string userName, string password)
        {
            var signInRequest = new SignInRequestDto { UserName = userName, Password = password };

            var request = new RestRequest(CloudConsts.SignInEndpoint, Method.POST);
            // For a RequestBody parameter, RestSharp takes the parameter name as the body's
            // content type, so this sends the LitJson output as application/json.
            request.AddParameter(CloudConsts.ApplicationJsonContentType, JsonMapper.ToJson(signInRequest), ParameterType.RequestBody);

            var response = RestClient.Execute<SignInResponseDto>(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                var data = response.Data;
                RestClient.Authenticator = new OAuth2AuthorizationRequestHeaderAuthenticator(data.AccessToken, TokenType);
                SaveRefreshToken(response);
            }

            return response;
        }

        /// <summary>
        /// Returns true only on 200, and only then removes the stored token file.
        /// </summary>
        public static bool SignOut()
        {
            var isSignedOut = false;

            var request = new RestRequest(CloudConsts.SignOutEndpoint, Method.POST);
            if (RestClient.Execute(request).StatusCode == HttpStatusCode.OK)
            {
                isSignedOut = true;
                DeleteRefreshToken();
            }

            return isSignedOut;
        }

        /// <summary>
        /// With no stored token it returns false without any network call. The caller then falls
        /// back to the sign-in form.
        /// </summary>
        public static bool RefreshToken()
        {
            var refreshToken = LoadRefreshToken();
            if (string.IsNullOrEmpty(refreshToken))
            {
                return false;
            }

            var request = new RestRequest(CloudConsts.RefreshTokenEndpoint, Method.POST);
            request.AddHeader(CloudConsts.ContentType, CloudConsts.ApplicationJsonContentType);
            request.AddCookie(CloudConsts.RefreshTokenCookie, refreshToken);

            var response = RestClient.Execute<TokenRefreshResponseDto>(request);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                var data = response.Data;
                RestClient.Authenticator = new OAuth2AuthorizationRequestHeaderAuthenticator(data.AccessToken, TokenType);
                // The file is overwritten only if the response carries a fresh cookie. Otherwise
                // the old token file stays.
                SaveRefreshToken(response);
            }

            return response.StatusCode == HttpStatusCode.OK;
        }

        /// <summary>
        /// Returns only the deserialized Data, so status codes and transport errors are not visible
        /// to the caller.
        /// </summary>
        public static T ExecuteRestRequest<T>(string endpoint, Method method) where T : new()
        {
            var request = new RestRequest(endpoint, method);
            return RestClient.Execute<T>(request).Data;
        }

        public static IRestResponse UploadPackage(PackageUploadDto packageUploadDto, bool ignoreWarnings)
        {
            var request = new RestRequest(CloudConsts.UploadPackageEndpoint, Method.POST);
            request.AlwaysMultipartFormData = true;
            request.AddHeader(CloudConsts.ContentType, CloudConsts.MultiPartFormDataContentType);
            request.AddFile(FileParameter, packageUploadDto.Path);
            // Only ignoreWarnings goes in the query string. Name, folder and password are sent as
            // multipart form fields next to the file.
            request.AddParameter(IgnoreWarningsParameter, ignoreWarnings, ParameterType.QueryString);
            request.AddParameter(NameParameter, packageUploadDto.Name);
            request.AddParameter(FolderParameter, packageUploadDto.Folder);
            request.AddParameter(PasswordParameter, packageUploadDto.Password);

            return RestClient.Execute<PackageUploadResponseDto>(request);
        }

        public static IRestResponse UpgradePackage(string baseId, PackageUpgradeDto packageUpgradeDto, bool ignoreWarnings)
        {
            var request = new RestRequest(string.Format(CloudConsts.UpgradePackageEndpoint, baseId), Method.POST);
            request.AlwaysMultipartFormData = true;
            request.AddHeader(CloudConsts.ContentType, CloudConsts.MultiPartFormDataContentType);
            request.AddFile(FileParameter, packageUpgradeDto.Path);
            // With no parameter type given on a POST, this is sent as a form field rather than in
            // the query string as in UploadPackage.
            request.AddParameter(IgnoreWarningsParameter, ignoreWarnings);
            request.AddParameter(PasswordParameter, packageUpgradeDto.Password);
            // Forces the JSON deserializer whatever content type the server declares.
            request.OnBeforeDeserialization = response =>
            {
                response.ContentType = CloudConsts.ApplicationJsonContentType;
            };

            return RestClient.Execute<PackageUploadResponseDto>(request);
        }

        public static IRestResponse GetFolders()
        {
            var request = new RestRequest(CloudConsts.GetFoldersEndpoint, Method.GET);
            // On a GET this default parameter goes into the query string as includeEmpty=False.
            request.AddParameter(IncludeEmptyParameter, false);

            return RestClient.Execute<List<PackageFolderDto>>(request);
        }

        /// <summary>
        /// Writes only when the named cookie is present and non-empty. DPAPI with CurrentUser scope
        /// means only the same Windows user can decrypt the file.
        /// </summary>
        private static void SaveRefreshToken(IRestResponse response)
        {
            var refreshToken = response.Cookies
                .FirstOrDefault(cookie => cookie.Name == CloudConsts.RefreshTokenCookie)?.Value;

            if (!string.IsNullOrEmpty(refreshToken))
            {
                var protectedToken = ProtectedData.Protect(Encoding.UTF8.GetBytes(refreshToken), null, DataProtectionScope.CurrentUser);
                var tokensDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), CloudConsts.CurrentUserTokensDir);
                // Does nothing if the directory already exists, so repeated saves are fine.
                Directory.CreateDirectory(tokensDir);
                File.WriteAllBytes(Path.Combine(tokensDir, CloudConsts.TokenFile), protectedToken);
            }
        }

        /// <summary>
        /// Returns an empty string when no file exists, which RefreshToken treats as signed out. If
        /// decryption fails, the CryptographicException from Unprotect reaches the caller.
        /// </summary>
        private static string LoadRefreshToken()
        {
            var tokenPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), CloudConsts.CurrentUserTokensDir, CloudConsts.TokenFile);
            if (!File.Exists(tokenPath))
            {
                return string.Empty;
            }

            var refreshToken = ProtectedData.Unprotect(File.ReadAllBytes(tokenPath), null, DataProtectionScope.CurrentUser);
            return Encoding.UTF8.GetString(refreshToken);
        }

        /// <summary>
        /// Does nothing when there is no token file.
        /// </summary>
        private static void DeleteRefreshToken()
        {
            var tokenPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), CloudConsts.CurrentUserTokensDir, CloudConsts.TokenFile);
            if (File.Exists(tokenPath))
            {
                File.Delete(tokenPath);
            }
        }
    }
}
