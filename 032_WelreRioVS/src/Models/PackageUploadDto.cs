/*
 * Input for a package upload: name, target folder, password, file path and execution agent type.
 */
namespace WelreRio.VS.Models
{
    using API.Enums;

    public class PackageUploadDto
    {
        public string Name { get; set; }

        public string Folder { get; set; }

        public string Password { get; set; }

        public string Path { get; set; }

        public ExecutionAgentType ExecutionAgentType { get; set; }
    }
}
