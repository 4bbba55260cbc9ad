/*
 * Describes the Kafka-specific settings shown in the property grid for a message queue task.
 * Attributes give each property its localized name, description and category. They limit the
 * consumer id and auto offset reset to receive actions and the partition id to send actions, and
 * they name the keys under which values are serialized. The overrides report that messages carry
 * keys and headers but no message context.
 */
using System.ComponentModel;
using WelreRio.MessageQueue;
using WelreRio.SqlServer.SSIS;

namespace WelreRio.Kafka
{
  internal partial class Connection
  {
    private sealed class SpecificConnectionUIProperties : ConnectionUIPropertiesSet
    {
      /// <summary>
      /// Defaults to Earliest, the enum's zero value.
      /// </summary>
      private KafkaSpecificProperties.AutoOffsetResetType m_autoOffsetReset;
      private string m_consumerIdOrGroup = string.Empty;
      private string m_partitionid = string.Empty;

      /// <summary>
      /// Has no Serialize attribute and stores into m_queueId rather than a field of its own;
      /// RefreshProperties.All makes the grid refresh every property after a change.
      /// </summary>
      [RefreshProperties(RefreshProperties.All)]
      [LocalizablePropertyDescription(typeof(Res.MessageQueue), "TopicsDescription")]
      [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "KafkaCategory", 3, 4)]
      [LocalizablePropertyName(typeof(Res.MessageQueue), "Topics")]
      [Browsable(true)]
      public string Topics
      {
        get
        {
          return m_queueId;
        }

        set
        {
          m_queueId = value;
        }
      }

      /// <summary>
      /// Serialized under group.id, the Kafka client's consumer group key, and shown only for
      /// receive actions.
      /// </summary>
      [Serialize(KafkaSpecificProperties.GroupId)]
      [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "KafkaCategory", 3, 4)]
      [Browsable(true)]
      [LocalizablePropertyDescription(typeof(Res.MessageQueue), "ConsumerIdentificationDescription")]
      [ActionType(MessageQueueTaskPlus.ActionTypes.Receive)]
      [LocalizablePropertyName(typeof(Res.MessageQueue), "ConsumerIdentification")]
      public string ConsumerIdOrGroup
      {
        get
        {
          return m_consumerIdOrGroup;
        }

        set
        {
          m_consumerIdOrGroup = value;
        }
      }

      /// <summary>
      /// Serialized under auto.offset.reset and shown only for receive actions.
      /// </summary>
      [ActionType(MessageQueueTaskPlus.ActionTypes.Receive)]
      [Browsable(true)]
      [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "KafkaCategory", 3, 4)]
      [LocalizablePropertyDescription(typeof(Res.MessageQueue), "AutoOffsetResetDescription")]
      [LocalizablePropertyName(typeof(Res.MessageQueue), "AutoOffsetReset")]
      [Serialize(KafkaSpecificProperties.AutoOffsetReset)]
      public KafkaSpecificProperties.AutoOffsetResetType AutoOffsetReset
      {
        get
        {
          return m_autoOffsetReset;
        }

        set
        {
          m_autoOffsetReset = value;
        }
      }

      /// <summary>
      /// Kept as free text with no validation here, and shown only for send actions.
      /// </summary>
      [Browsable(true)]
      [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "KafkaCategory", 3, 4)]
      [LocalizablePropertyDescription(typeof(Res.MessageQueue), "KafkaPartitionIdDescription")]
      [LocalizablePropertyName(typeof(Res.MessageQueue), "KafkaPartitionId")]
      [Serialize(KafkaSpecificProperties.PartitionId)]
      [ActionType(MessageQueueTaskPlus.ActionTypes.Send)]
      public string PartitionId
      {
        get
        {
          return m_partitionid;
        }

        set
        {
          m_partitionid = value;
        }
      }

      /// <summary>
      /// Has no Serialize attribute and stores into m_additionalOptions, shown for every action
      /// type.
      /// </summary>
      [LocalizablePropertyDescription(typeof(Res.MessageQueue), "AdditionalOptionsDescription")]
      [LocalizablePropertyName(typeof(Res.MessageQueue), "AdditionalOptions")]
      [Browsable(true)]
      [SortedLocalizablePropertyCategory(typeof(Res.MessageQueue), "KafkaCategory", 3, 4)]
      public string AdditionalOptions 
      { 
        get
        {
          return m_additionalOptions;
        }
        
        set 
        {
          m_additionalOptions = value;
        }
      }

      public override bool IsKeyAvailable()
      {
        return true;
      }

      public override bool IsHeaderAvailable()
      {
        return true;
      }

      public override bool IsMessageContextAvailable()
      {
        return false;
      }

      public static class KafkaSpecificProperties
      {
        public const string GroupId = "group.id";
        public const string AutoOffsetReset = "auto.offset.reset";
        public const string PartitionId = "partition.id";

        /// <summary>
        /// Each member carries its display text in a Description attribute, used together with the
        /// converter named here.
        /// </summary>
        [TypeConverter(typeof(EnumDescriptionConverter))]
        public enum AutoOffsetResetType
        {
            [Description("Read from earliest message")]
          Earliest,
            [Description("Read from latest message")]
          Latest
        }
      }
    }
  }
}
