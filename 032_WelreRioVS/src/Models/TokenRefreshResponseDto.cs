/*
 * Token refresh result: an access token and the time it expires.
 */
namespace WelreRio.VS.Models
{
    using System;

    public class TokenRefreshResponseDto
    {
        public string AccessToken { get; set; }

        public DateTime ExpirationTime { get; set; }
    }
}
