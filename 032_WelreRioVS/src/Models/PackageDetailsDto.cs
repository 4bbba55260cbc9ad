/*
 * Package details from an upload response: id, name, description, folder, a non-decrypted
 * sensitive values flag, execution agent type and upload status.
 */
namespace WelreRio.VS.Models
{
    using API.Enums;

    public class PackageDetailsDto
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Folder { get; set; }
        public bool HasNonDecryptedSensitiveValues { get; set; }
        public ExecutionAgentType ExecutionAgentType { get; set; }
        public PackageUploadStatus UploadStatus { get; set; }
    }
}
