/*
 * Entity Framework Core context holding the ASP.NET Core Identity tables for the default
 * IdentityUser type, configured entirely by the options it is given.
 */
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Identity.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore;

namespace WelreRio.Bridge.AspNetCore.Authentication.Identity.Data {
    public class AppIdentityContext : IdentityDbContext<IdentityUser> {
        public AppIdentityContext(DbContextOptions<AppIdentityContext> options) : base(options) {
        }
    }
}
