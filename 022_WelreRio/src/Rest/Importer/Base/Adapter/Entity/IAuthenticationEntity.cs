/*
 * One authentication scheme of an API: its authorization, token and refresh URLs, with a name and
 * description.
 */
namespace WelreRio.Rest.Importer.Base.Adapter.Entity
{
    internal interface IAuthenticationEntity
    {
        string AuthenticationUrl { get; set; }

        string TokenUrl { get; set; }

        string RefreshUrl { get; set; }

        string Name { get; }

        string Description { get; set; }
    }
}
