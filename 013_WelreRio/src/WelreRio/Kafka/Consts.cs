/*
 * Named strings for native library paths, defaults, the options separator and the partition key.
 */
namespace WelreRio.Kafka
{
  partial class Connection
  {
    private static class Consts
    {
        public const string KafkaNativeLibrarySubPath32 = "librdkafka\\x86\\librdkafka.dll";
        public const string KafkaNativeLibrarySubPath64 = "librdkafka\\x64\\librdkafka.dll";
      public const string DefaultSecurityProtocol = "SASL_SSL";
      public const string DefaultSaslMechanism = "PLAIN";
      public const string AdditionalOptionsNameValueSeparator = "&";
      public const string PartitionId = "partition.id";
    }
  }
}
