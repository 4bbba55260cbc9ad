/*
 * User profile fields: username, email, first and last name, a permissions list, time zone, an
 * on-premises flag and organization.
 */
namespace WelreRio.VS.Models
{
    using System.Collections.Generic;

    public class UserInfoResponseDto
    {
        public string Username { get; set; }

        public string Email { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public List<string> Permissions { get; set; }

        public string TimeZone { get; set; }

        public bool OnPremises { get; set; }

        public string Organization { get; set; }
    }
}
