/*
 * Credentials for a sign-in request: a user name and a password.
 */
namespace WelreRio.VS.Models
{
    public class SignInRequestDto
    {
        public string UserName { get; set; }

        public string Password { get; set; }
    }
}
