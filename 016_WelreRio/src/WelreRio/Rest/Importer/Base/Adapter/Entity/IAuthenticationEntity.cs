/*
 * Holds one authentication scheme's name and description with its authentication, token and
 * refresh URLs, as passed to the builder's authentication methods.
 */
namespace WelreRio.Rest.Importer.Base.Adapter.Entity
{
    interface IAuthenticationEntity
    {
        string AuthenticationUrl { get; set; }

        string TokenUrl { get; set; }

        string RefreshUrl { get; set; }

        string Name { get; }

        string Description { get; set; }
    }
}
