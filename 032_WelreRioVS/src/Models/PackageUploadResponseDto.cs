/*
 * Upload result: package details, warning messages and a base package id, which is null when
 * absent.
 */
namespace WelreRio.VS.Models
{
    public class PackageUploadResponseDto
    {
        public PackageDetailsDto PackageData { get; set; }

        public string[] Warnings { get; set; }

        public string BasePackageId { get; set; }
    }
}
