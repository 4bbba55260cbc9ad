/*
 * Package reference with id, name, folder and execution agent type, plus flags for deleted,
 * non-decrypted sensitive values and upgrading.
 */
namespace WelreRio.VS.Models
{
    using API.Enums;

    public class PackageReferenceDto
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Folder { get; set; }
        public bool IsDeleted { get; set; }
        public bool HasNonDecryptedSensitiveValues { get; set; }
        public bool IsUpgrading { get; set; }

        public ExecutionAgentType ExecutionAgentType { get; set; }
    }
}
