/*
 * Describes one named authentication scheme of an imported API, with its authentication, token and
 * refresh URLs.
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
