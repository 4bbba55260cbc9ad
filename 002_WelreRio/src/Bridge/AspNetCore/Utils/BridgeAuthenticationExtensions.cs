using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Claims;
using System.Text;
using System.Text.Encodings.Web;
using System.Threading.Tasks;
using System.Xml.Linq;
using WelreRio.Bridge.AspNetCore.Authentication.Identity.Data;
using WelreRio.Bridge.AspNetCore.DataModel.Configuration;
using log4net;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Routing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json.Linq;

namespace WelreRio.Bridge.AspNetCore.Utils
{
    /// <summary>
    /// Sets up the authentication that the configuration's Authentication section names (an API key, ASP.NET Core
    /// Identity, OAuth2 tokens issued by the bridge's login route, or a custom handler); routes with AuthRequired
    /// check it through HttpContext.AuthenticateAsync.
    /// </summary>
    public static class BridgeAuthenticationExtensions
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(BridgeAuthenticationExtensions));

        internal const string ApiKeyScheme = "ApiKey";
        internal const string OAuth2Scheme = "OAuth2";
        internal const string CustomScheme = "Custom";

        public static IServiceCollection AddBridgeAuthentication(this IServiceCollection services, WebBridgeConfiguration configuration)
        {
            var authentication = configuration?.Authentication;
            if (authentication == null)
                return services;

            if (authentication.ApiKeyAuthentication != null)
            {
                Log.Info("Authentication: API key.");
                services.AddSingleton(authentication.ApiKeyAuthentication);
                services.AddAuthentication(ApiKeyScheme)
                    .AddScheme<AuthenticationSchemeOptions, ApiKeyAuthenticationHandler>(ApiKeyScheme, null);
            }
            else if (authentication.OAuth2 != null)
            {
                Log.Info("Authentication: OAuth2 access tokens.");
                services.AddSingleton(authentication.OAuth2);
                services.AddAuthentication(OAuth2Scheme)
                    .AddScheme<AuthenticationSchemeOptions, OAuth2AccessTokenHandler>(OAuth2Scheme, null);
            }
            else if (authentication.AspNetCoreIdentity != null)
            {
                Log.Info("Authentication: ASP.NET Core Identity.");
                var identity = authentication.AspNetCoreIdentity;
                services.AddDbContext<AppIdentityContext>(options => options.UseSqlServer(identity.ConnectionString));
                services.AddIdentity<IdentityUser, IdentityRole>(options => _ApplyIdentityOptions(options, identity))
                    .AddEntityFrameworkStores<AppIdentityContext>()
                    .AddDefaultTokenProviders();
                services.ConfigureApplicationCookie(options => _ApplyCookieOptions(options, identity.AuthCookies));
            }
            else if (authentication.Custom != null)
            {
                var custom = authentication.Custom;
                Log.Info($"Authentication: custom handler {custom.AuthImplementationType} from {custom.AuthAssemblyName}.");
                var handlerType = Assembly.Load(custom.AuthAssemblyName).GetType(custom.AuthImplementationType, throwOnError: true);
                services.AddSingleton<IReadOnlyDictionary<string, string>>(custom.Settings.ToDictionary(s => s.Name, s => s.Value));
                services.AddAuthentication(options =>
                {
                    options.AddScheme(CustomScheme, scheme => scheme.HandlerType = handlerType);
                    options.DefaultScheme = CustomScheme;
                });
            }
            return services;
        }

        public static IApplicationBuilder UseBridgeAuthentication(this IApplicationBuilder app, WebBridgeConfiguration configuration)
        {
            if (configuration?.Authentication != null)
                app.UseAuthentication();
            return app;
        }

        /// <summary>
        /// With OAuth2 configured, maps its login route: the request's credentials are checked by the external
        /// validation service and, when it accepts them, an access token is handed back.
        /// </summary>
        public static IRouteBuilder MapOAuthRouteFromConfigurationIfAny(this IRouteBuilder routeBuilder, WebBridgeConfiguration configuration)
        {
            var oauth = configuration?.Authentication?.OAuth2;
            if (oauth?.Login == null)
                return routeBuilder;
            return routeBuilder.MapVerb(oauth.Login.Method, oauth.Login.Path.TrimStart('/'), context => OAuth2Login.HandleAsync(context, oauth));
        }

        private static void _ApplyIdentityOptions(IdentityOptions options, AspNetCoreIdentity identity)
        {
            identity.User?.AllowedUserNameCharacters?.Apply(v => options.User.AllowedUserNameCharacters = v);
            var password = identity.Password;
            if (password != null)
            {
                password.RequiredLength?.Apply(v => options.Password.RequiredLength = v);
                password.RequiredUniqueChars?.Apply(v => options.Password.RequiredUniqueChars = v);
                password.RequireNonAlphanumeric?.Apply(v => options.Password.RequireNonAlphanumeric = v);
                password.RequireLowercase?.Apply(v => options.Password.RequireLowercase = v);
                password.RequireUppercase?.Apply(v => options.Password.RequireUppercase = v);
                password.RequireDigit?.Apply(v => options.Password.RequireDigit = v);
            }
            var lockout = identity.Lockout;
            if (lockout != null)
            {
                lockout.AllowedForNewUsers?.Apply(v => options.Lockout.AllowedForNewUsers = v);
                lockout.MaxFailedAccessAttempts?.Apply(v => options.Lockout.MaxFailedAccessAttempts = v);
                lockout.DefaultLockoutTime?.Apply(v => options.Lockout.DefaultLockoutTimeSpan = TimeSpan.FromMinutes(v));
            }
            identity.SignIn?.RequireConfirmedEmail?.Apply(v => options.SignIn.RequireConfirmedEmail = v);
            identity.SignIn?.RequireConfirmedPhoneNumber?.Apply(v => options.SignIn.RequireConfirmedPhoneNumber = v);
            var tokens = identity.Tokens;
            if (tokens != null)
            {
                tokens.EmailConfirmationTokenProvider?.Apply(v => options.Tokens.EmailConfirmationTokenProvider = v);
                tokens.PasswordResetTokenProvider?.Apply(v => options.Tokens.PasswordResetTokenProvider = v);
                tokens.ChangeEmailTokenProvider?.Apply(v => options.Tokens.ChangeEmailTokenProvider = v);
                tokens.ChangePhoneNumberTokenProvider?.Apply(v => options.Tokens.ChangePhoneNumberTokenProvider = v);
                tokens.AuthenticatorTokenProvider?.Apply(v => options.Tokens.AuthenticatorTokenProvider = v);
            }
            identity.Stores?.MaxLengthForKeys?.Apply(v => options.Stores.MaxLengthForKeys = v);
        }

        private static void _ApplyCookieOptions(Microsoft.AspNetCore.Authentication.Cookies.CookieAuthenticationOptions options, AuthCookiesOptions cookies)
        {
            if (cookies == null)
                return;
            cookies.SlidingExpiration?.Apply(v => options.SlidingExpiration = v);
            cookies.LoginPath?.Apply(v => options.LoginPath = v);
            cookies.LogoutPath?.Apply(v => options.LogoutPath = v);
            cookies.AccessDeniedPath?.Apply(v => options.AccessDeniedPath = v);
            cookies.ReturnUrlParameter?.Apply(v => options.ReturnUrlParameter = v);
            cookies.ExpireTime?.Apply(v => options.ExpireTimeSpan = TimeSpan.FromMinutes(v));
        }

        /// <summary>
        /// A named value of the request from the given source ("anywhere" or an unknown source searches them all).
        /// </summary>
        internal static async Task<string> ReadRequestValueAsync(HttpContext context, string source, string name)
        {
            var request = new HttpContextWrapper(context);
            switch (source)
            {
                case "querystring": return request.TryGetValueFromRequestQueryString(name);
                case "http-header": return request.TryGetValueFromRequestHttpHeader(name);
                case "form-data": return request.TryGetValueFromRequestFormData(name);
                case "url-path": return request.TryGetValueFromRequestUrlPath(name)?.ToString();
                case "cookie":
                case "cookies": return request.TryGetValueFromRequestCookie(name);
                case "xml-body":
                case "json-body":
                {
                    context.Request.EnableBuffering();
                    var body = await new StreamReader(context.Request.Body, Encoding.UTF8, false, 1024, leaveOpen: true).ReadToEndAsync();
                    context.Request.Body.Position = 0;
                    if (body.Length == 0)
                        return null;
                    return source == "xml-body"
                        ? XDocument.Parse(body).Descendants(name).FirstOrDefault()?.Value
                        : JToken.Parse(body).SelectToken(name)?.ToString();
                }
                default:
                    return request.TryGetValueFromRequestQueryString(name)
                           ?? request.TryGetValueFromRequestUrlPath(name)?.ToString()
                           ?? request.TryGetValueFromRequestHttpHeader(name)
                           ?? request.TryGetValueFromRequestFormData(name)
                           ?? request.TryGetValueFromRequestCookie(name);
            }
        }
    }

    /// <summary>
    /// Authenticates a request whose secret key (read from the configured source and name) is one of the configured keys.
    /// </summary>
    public class ApiKeyAuthenticationHandler : AuthenticationHandler<AuthenticationSchemeOptions>
    {
        private readonly ApiKeyAuthentication m_settings;

        public ApiKeyAuthenticationHandler(IOptionsMonitor<AuthenticationSchemeOptions> options, ILoggerFactory logger,
            UrlEncoder encoder, ApiKeyAuthentication settings)
            : base(options, logger, encoder)
        {
            m_settings = settings;
        }

        protected override async Task<AuthenticateResult> HandleAuthenticateAsync()
        {
            var key = await BridgeAuthenticationExtensions.ReadRequestValueAsync(Context, m_settings.ReadSecretKeyFrom, m_settings.SecretKeyPropertyName);
            if (key == null)
                return AuthenticateResult.NoResult();
            if (!m_settings.SecretKey.Any(k => k.Value == key))
                return AuthenticateResult.Fail("Invalid secret key.");

            var identity = new ClaimsIdentity(new[] { new Claim(ClaimTypes.Name, "api-key") }, Scheme.Name);
            return AuthenticateResult.Success(new AuthenticationTicket(new ClaimsPrincipal(identity), Scheme.Name));
        }
    }

    /// <summary>
    /// Authenticates a request that carries an access token issued by the bridge's OAuth2 login route.
    /// </summary>
    public class OAuth2AccessTokenHandler : AuthenticationHandler<AuthenticationSchemeOptions>
    {
        private readonly OAuth2BridgeAuthService m_settings;

        public OAuth2AccessTokenHandler(IOptionsMonitor<AuthenticationSchemeOptions> options, ILoggerFactory logger,
            UrlEncoder encoder, OAuth2BridgeAuthService settings)
            : base(options, logger, encoder)
        {
            m_settings = settings;
        }

        protected override async Task<AuthenticateResult> HandleAuthenticateAsync()
        {
            var accessToken = m_settings.AccessToken;
            var token = await BridgeAuthenticationExtensions.ReadRequestValueAsync(Context, accessToken?.Source ?? "cookies", OAuth2Login.TokenName(m_settings));
            if (token == null)
                return AuthenticateResult.NoResult();

            var result = await new JsonWebTokenHandler().ValidateTokenAsync(token, OAuth2Login.ValidationParameters(m_settings));
            if (!result.IsValid)
                return AuthenticateResult.Fail(result.Exception?.Message ?? "Invalid access token.");
            return AuthenticateResult.Success(new AuthenticationTicket(new ClaimsPrincipal(result.ClaimsIdentity), Scheme.Name));
        }
    }

    /// <summary>
    /// The OAuth2 login route: passes the request's credentials to the external validation service, checks its answer
    /// and hands back a signed access token for the user it names.
    /// </summary>
    internal static class OAuth2Login
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(OAuth2Login));
        private static readonly HttpClient Http = new HttpClient();

        internal static string TokenName(OAuth2BridgeAuthService settings) => settings.AccessToken?.PropertyName ?? "access_token";

        private static SymmetricSecurityKey SigningKey(OAuth2BridgeAuthService settings)
        {
            // HMAC keys need at least 256 bits: the secret is hashed to that length.
            return new SymmetricSecurityKey(System.Security.Cryptography.SHA256.HashData(Encoding.UTF8.GetBytes(settings.Secret)));
        }

        internal static TokenValidationParameters ValidationParameters(OAuth2BridgeAuthService settings) => new TokenValidationParameters
        {
            ValidateIssuer = false,
            ValidateAudience = false,
            IssuerSigningKey = SigningKey(settings),
            ValidAlgorithms = new[] { settings.AccessToken?.SigningAlgorithm ?? SecurityAlgorithms.HmacSha256 }
        };

        internal static async Task HandleAsync(HttpContext context, OAuth2BridgeAuthService settings)
        {
            var login = settings.Login;
            var authRequest = login.AuthRequest;

            // The request to the external validation service, with the values taken from the login request.
            var url = authRequest.Url;
            var message = new HttpRequestMessage(new HttpMethod((authRequest.Method ?? "post").ToUpperInvariant()), url);
            var body = authRequest.BodyTemplate?.Untyped.Value;
            var query = new List<string>();
            foreach (var parameter in authRequest.Parameter)
            {
                var value = parameter.Value ?? await BridgeAuthenticationExtensions.ReadRequestValueAsync(context, parameter.ReadFrom, parameter.Name);
                if (value == null)
                {
                    context.Response.StatusCode = StatusCodes.Status400BadRequest;
                    await context.Response.WriteAsync($"Missing parameter '{parameter.Name}'!");
                    return;
                }
                var target = parameter.AuthParameterName ?? parameter.Name;
                switch (parameter.WriteTo)
                {
                    case "http-header":
                        message.Headers.TryAddWithoutValidation(target, value);
                        break;
                    case "body-template":
                        body = body?.Replace("${" + target + "}", value);
                        break;
                    default:
                        query.Add(Uri.EscapeDataString(target) + "=" + Uri.EscapeDataString(value));
                        break;
                }
            }
            if (query.Count > 0)
                message.RequestUri = new Uri(url + (url.Contains('?') ? "&" : "?") + string.Join("&", query));
            if (body != null)
                message.Content = new StringContent(body, Encoding.UTF8, login.AuthResponse?.Format == "xml" ? "application/xml" : "application/json");

            var response = await Http.SendAsync(message);
            var responseBody = await response.Content.ReadAsStringAsync();
            var userId = response.IsSuccessStatusCode ? _CheckResponse(login.AuthResponse, response, responseBody) : null;
            if (userId == null)
            {
                Log.Info($"Login refused by the validation service ({(int)response.StatusCode}).");
                context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                return;
            }

            var lifetime = settings.AccessToken?.Lifetime ?? 3000;
            var token = new JsonWebTokenHandler().CreateToken(new SecurityTokenDescriptor
            {
                Subject = new ClaimsIdentity(new[] { new Claim(ClaimTypes.Name, userId) }),
                Expires = DateTime.UtcNow.AddSeconds(lifetime),
                SigningCredentials = new SigningCredentials(SigningKey(settings), settings.AccessToken?.SigningAlgorithm ?? SecurityAlgorithms.HmacSha256)
            });

            var name = TokenName(settings);
            switch (settings.AccessToken?.Source ?? "cookies")
            {
                case "cookies":
                    context.Response.Cookies.Append(name, token, new CookieOptions { HttpOnly = true, MaxAge = TimeSpan.FromSeconds(lifetime) });
                    break;
                case "http-header":
                    context.Response.Headers[name] = token;
                    break;
            }
            var json = new JObject { [name] = token, ["expires_in"] = lifetime, ["user"] = userId };
            if (login.ResponseFormat == "xml")
            {
                context.Response.ContentType = "application/xml";
                await context.Response.WriteAsync(new XElement("Login", json.Properties().Select(p => new XElement(p.Name, p.Value.ToString()))).ToString());
            }
            else
            {
                context.Response.ContentType = "application/json";
                await context.Response.WriteAsync(json.ToString());
            }
        }

        /// <summary>The user id when the validation service's answer holds every required property; otherwise null.</summary>
        private static string _CheckResponse(ExternalAuthResponse expected, HttpResponseMessage response, string body)
        {
            if (expected == null)
                return "user";

            string Read(string source, string name)
            {
                if (source == "http-header")
                    return response.Headers.TryGetValues(name, out var values) ? values.FirstOrDefault() : null;
                if (body.Length == 0)
                    return null;
                return expected.Format == "xml"
                    ? XDocument.Parse(body).Descendants(name).FirstOrDefault()?.Value
                    : JToken.Parse(body).SelectToken(name)?.ToString();
            }

            foreach (var property in expected.RequiredProperty)
            {
                var value = Read(property.ReadFrom, property.Name);
                if (value == null || property.ExpectedValue != null && value != property.ExpectedValue)
                    return null;
            }
            return expected.UserIdPropertyName == null ? "user" : Read(expected.UserIdSource, expected.UserIdPropertyName);
        }
    }
}
