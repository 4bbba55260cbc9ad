/*
 * Defines the Entity Framework Core identity store for IdentityUser accounts, plus a design-time
 * factory that EF tooling such as migrations uses to build the context on SQL Server outside the
 * running app.
 */
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;
using Microsoft.Extensions.Configuration;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;

namespace WelreRio.Bridge.AspNetCore.Models
{
    public class AppIdentityContext : IdentityDbContext<IdentityUser>
    {
        /// <summary>
        /// Provider and connection come from the caller's options, e.g. dependency-injection
        /// registration or the factory below.
        /// </summary>
        public AppIdentityContext(DbContextOptions<AppIdentityContext> options) : base(options)
        {
        }
    }

    public class AppIdentityContextFactory : IDesignTimeDbContextFactory<AppIdentityContext>
    {
        public AppIdentityContext CreateDbContext(string[] args) {
            var builder = new DbContextOptionsBuilder<AppIdentityContext>();

            builder.UseSqlServer("<your connection string>");
            return new AppIdentityContext(builder.Options);
        }
    }
}
