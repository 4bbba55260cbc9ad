/*
 * Sets up the ASP.NET Core services and request pipeline for the bridge. The constructor binds the
 * "Hosting" section and loads the bridge XML configuration; ConfigureServices registers that
 * configuration, authentication, MVC and, when configured, Salesforce streaming. Configure then
 * orders the middleware: optional HSTS and HTTPS redirection, URL rewriting, configured routes,
 * bridge authentication and MVC. Routes are mapped with ExecutionContextManager.ExecutionContext,
 * so the execution context must be started before the host is built, as BridgeApp does.
 */
using System.IO;
using System.Reflection;
using CometD.NetCore.Salesforce;
using WelreRio.Bridge.AspNetCore.Configuration;
using WelreRio.Bridge.AspNetCore.DataModel.Configuration;
using WelreRio.Bridge.AspNetCore.Salesforce;
using WelreRio.Bridge.AspNetCore.Utils;
using log4net;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Rewrite;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace WelreRio.Bridge.AspNetCore
{
    public class Startup
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        private static class Consts
        {
            internal const string ArgumentNameConfig = "config";
            internal const string DefaultConfigValue = "default-config.xml";
        }

        private readonly WebBridgeConfiguration m_bridgeConfiguration;
        private readonly HostingConfiguration m_hostingConfiguration;

        public Startup(IConfiguration configuration)
        {
            m_hostingConfiguration = new HostingConfiguration();
            configuration.Bind("Hosting", m_hostingConfiguration);

            // Load WebBridgeConfiguration from external config file
            var config = configuration.GetValue(Consts.ArgumentNameConfig, Consts.DefaultConfigValue);
            // This uses the same key and default as BridgeApp, so it resolves the same file as
            // Main, relative to the current working directory.
            var configFile = Path.GetFullPath(config);

            Log.Info($"Loading configuration \"{configFile}\"");
            m_bridgeConfiguration = WebBridgeConfiguration.ValidateAndLoad(configFile);
        }

        public void ConfigureServices(IServiceCollection services)
        {
            // The already loaded instance is registered, so every consumer shares the one
            // configuration object built in the constructor.
            services.AddSingleton(m_bridgeConfiguration);

            // Authentication
            services.AddBridgeAuthentication(m_bridgeConfiguration);
            
            // Routing
            services.AddRouting();

            services.AddMvc(options =>
            {
                // UseMvc in Configure needs endpoint routing turned off.
                options.EnableEndpointRouting = false;
            });

            // Salesforce client
            if (m_bridgeConfiguration.SalesforceStreaming != null)
            {
                // Streaming services are registered only when the configuration has a
                // SalesforceStreaming section; its settings are copied into the client options.
                var salesforceSettings = m_bridgeConfiguration.SalesforceStreaming.Settings;

                services.AddResilientStreamingClient("Salesforce", "", (SalesforceConfiguration options) =>
                    {
                        options.ClientId = salesforceSettings.ClientId;
                        options.ClientSecret = salesforceSettings.ClientSecret;
                        options.RefreshToken = salesforceSettings.RefreshToken;
                        options.LoginUrl = salesforceSettings.LoginUrl;
                        options.OAuthUri = salesforceSettings.OAuthUri;
                        options.CometDUri = salesforceSettings.CometDUri;
                        options.Retry = salesforceSettings.Retry;
                    });

                // A single replay cache is shared by everything that resolves it, including the
                // hosted streaming service registered next.
                services.AddSingleton<IStreamingReplayCache, StreamingReplayCache>();
                services.AddHostedService<StreamingHostedService>();
            }
        }

        public void Configure(IApplicationBuilder app, IWebHostEnvironment env)
        {
            // HSTS and HTTPS redirection apply only outside Development and only when ForceSsl is
            // set.
            if (env.IsDevelopment())
            {
                app.UseDeveloperExceptionPage();
            }
            else if (m_hostingConfiguration.ForceSsl)
            {
                app.UseHsts();
                app.UseHttpsRedirection();
            }

            var rewriteOptions = new Microsoft.AspNetCore.Rewrite.RewriteOptions()
                .Add(RewriteRouteRules.SkipDoubleSlashes);

            // The rewriter is added before the router, so routes match the rewritten path.
            app.UseRewriter(rewriteOptions);

            // Adds the routes described in the bridge configuration, plus an OAuth route when the
            // configuration defines one.
            var routeBuilder = new Microsoft.AspNetCore.Routing.RouteBuilder(app)
                .MapRoutesFromConfiguration(m_bridgeConfiguration, ExecutionContextManager.ExecutionContext)
                .MapOAuthRouteFromConfigurationIfAny(m_bridgeConfiguration);

            app.UseRouter(routeBuilder.Build());

            // Requests handled by a configured route are answered by the router and do not reach
            // this middleware or MVC; only unmatched requests continue here.
            app.UseBridgeAuthentication(m_bridgeConfiguration);

            app.UseMvc();
        }
    }
}
