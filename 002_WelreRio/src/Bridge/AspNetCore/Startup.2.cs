/*
 * Sets up ASP.NET Core for the web bridge. The constructor binds the Hosting section, then loads
 * and validates the bridge configuration using the same config key and default as Main.
 * ConfigureServices registers authentication, routing and MVC from that configuration, and
 * Configure assembles the request pipeline. Routes are mapped against ExecutionContextManager's
 * current context, so that context must already be started when Configure runs.
 */
using System.IO;
using System.Reflection;
using WelreRio.AspNetCoreBridge.Configuration;
using WelreRio.Bridge.AspNetCore;
using WelreRio.Bridge.AspNetCore.Configuration;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Rewrite;
using Microsoft.AspNetCore.Routing;
using WelreRio.Bridge.AspNetCore.Utils;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Bridge.AspNetCore
{
    public class Startup
    {
        private static class Consts
        {
            internal const string ArgumentNameConfig = "config";
            internal const string DefaultConfigValue = "default-config.xml";
        }

        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly WebBridgeConfiguration m_bridgeConfiguration;
        private readonly HostingConfiguration m_hostingConfiguration;

        public Startup(Microsoft.Extensions.Configuration.IConfiguration configuration)
        {
            m_hostingConfiguration = new HostingConfiguration();
            configuration.Bind("Hosting", m_hostingConfiguration);

            var configPath = configuration.GetValue<string>(Consts.ArgumentNameConfig, Consts.DefaultConfigValue);
            // The path is resolved against the current directory, which Main has already moved to
            // the assembly folder in service mode, so both resolve to the same absolute path.
            var bridgeConfigurationPath = Path.GetFullPath(configPath);
            Log.Info($"Loading configuration \"{bridgeConfigurationPath}\"");
            m_bridgeConfiguration = WebBridgeConfiguration.ValidateAndLoad(bridgeConfigurationPath);
        }

        // This method gets called by the runtime. Use this method to add services to the container.
        public void ConfigureServices(IServiceCollection services)
        {
            services.AddBridgeAuthentication(m_bridgeConfiguration);
            services.AddRouting();
            services.AddMvc();
        }

        // This method gets called by the runtime. Use this method to configure the HTTP request pipeline.
        public void Configure(IApplicationBuilder app,
                              IHostingEnvironment env)
        {
            // ForceSsl is only consulted outside Development, so a development run never adds HSTS
            // or an HTTPS redirect.
            if (env.IsDevelopment())
            {
                app.UseDeveloperExceptionPage();
            }
            else if (m_hostingConfiguration.ForceSsl)
            {
                app.UseHsts();
                app.UseHttpsRedirection();
            }

            var rewriteOptions = new RewriteOptions()
                .Add(RewriteRouteRules.SkipDoubleSlashes);

            // The rewriter is added before the router so that routes match the path after repeated
            // slashes have been collapsed.
            app.UseRewriter(rewriteOptions);

            var routeBuilder = new RouteBuilder(app)
                .MapRoutesFromConfiguration(m_bridgeConfiguration, ExecutionContextManager.ExecutionContext)
                .MapOAuthRouteFromConfigurationIfAny(m_bridgeConfiguration);
                
            app.UseRouter(routeBuilder.Build());

            // Middleware runs in the order it is added: rewriting, routing, bridge authentication
            // and then MVC.
            app.UseBridgeAuthentication(m_bridgeConfiguration);

            app.UseMvc();
        }
    }
}
