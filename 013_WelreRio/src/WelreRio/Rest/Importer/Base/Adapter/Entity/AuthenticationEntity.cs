/*
 * Holds one authentication scheme from a specification. Its name and description come through
 * BaseEntity, and the authentication, token and refresh URLs stay null until set.
 */
namespace WelreRio.Rest.Importer.Base.Adapter.Entity
{
    internal sealed class AuthenticationEntity : BaseEntity, IAuthenticationEntity
    {
        private string authenticationUrl;
        private string tokenUrl;
        private string refreshUrl;

        public AuthenticationEntity(string name, string description)
            : base(name)
        {
            // Description is assigned after base construction because BaseEntity takes only the
            // name.
            Description = description;
        }

        public string AuthenticationUrl
        {
            get { return authenticationUrl; }
            set { authenticationUrl = value; }
        }

        public string TokenUrl
        {
            get { return tokenUrl; }
            set { tokenUrl = value; }
        }

        public string RefreshUrl
        {
            get { return refreshUrl; }
            set { refreshUrl = value; }
        }
    }
}
