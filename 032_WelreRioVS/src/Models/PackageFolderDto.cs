/*
 * One package folder, holding its name and its package count.
 */
namespace WelreRio.VS.Models
{
    public class PackageFolderDto
    {
        public string Name { get; set; }
        public int PackageCount { get; set; }
    }
}
