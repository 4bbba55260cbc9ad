/*
 * Input for a package upgrade: the package path and its password.
 */
namespace WelreRio.VS.Models
{
    public class PackageUpgradeDto
    {
        public string Path { get; set; }
        public string Password { get; set; }
    }
}
