/*
 * Wraps one Confluent producer per topic as a pooled IProducer. GetProducerWrapper keys the pool
 * by a hash of the configuration, the sorted topics and the optional partition id. The constructor
 * builds every producer from the same configuration with the connection's log callback. Produce
 * sends the same message to each topic in turn and blocks on each delivery. ReleaseResources
 * disposes the producers and empties the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Confluent.Kafka;
using WelreRio.MessageQueue;
using WelreRio.SqlServer.SSIS;

namespace WelreRio.Kafka
{
  internal partial class Connection
  {
    public sealed class ProducerWrapper : Poolable, IProducer
    {
      /// <summary>
      /// Pairs a native producer with the single topic it sends to.
      /// </summary>
      struct ProducerWithTopic
      {
        private readonly IProducer<byte[], byte[]> m_Producer;

        private readonly string m_Topic;

        public ProducerWithTopic(IProducer<byte[], byte[]> producer, string topic)
        {
          m_Producer = producer;
          m_Topic = topic;
        }

        public IProducer<byte[], byte[]> Producer
        {
          get
          {
            return m_Producer;
          }
        }
        public string Topic
        {
          get
          {
            return m_Topic;
          }
        }
      }

      /// <summary>
      /// One entry per topic, in the order the topics were given.
      /// </summary>
      private List<ProducerWithTopic> m_producers;

      private readonly int m_hashCode;

      /// <summary>
      /// When set, every message goes to this partition of each topic; when null, the client picks
      /// the partition.
      /// </summary>
      private readonly int? m_partitionId;

      private ProducerWrapper(ProducerConfig config, Action<LogMessage> log, int? partitionId, params string[] topics)
      {
        m_producers = new List<ProducerWithTopic>();

        foreach (var topic in topics)
        {
          var _topic = topic;

          m_producers.Add(new ProducerWithTopic(new ProducerBuilder<byte[], byte[]>(config)
          .SetLogHandler((o, logMessage) => log(logMessage))
          .Build(), _topic));
        }

        m_partitionId = partitionId;
        m_hashCode = CalculateHashCode(config, partitionId, topics);
      }

      public static IProducer GetProducerWrapper(bool retainSameConnection, ProducerConfig producerConfig, Action<LogMessage> log, int? partitionId, params string[] topics)
      {
        return (ProducerWrapper)Poolable.GetInstance(
          CalculateHashCode(producerConfig, partitionId, topics),
          () => new ProducerWrapper(producerConfig, log, partitionId, topics), retainSameConnection);
      }

      /// <summary>
      /// Sends one topic at a time and blocks on each delivery result, so a failed delivery throws
      /// out of GetResult and later topics are not sent. After ReleaseResources the list is empty
      /// and this does nothing.
      /// </summary>
      public void Produce(byte[] value, byte[] key, Dictionary<string, byte[]> headers = null, Dictionary<string, string> properties = null)
      {
        foreach (var producerWithTopic in m_producers)
        {
          // A fresh Headers object for each topic keeps the messages' header lists independent.
          var hdr = new Headers();

          if (headers != null)
          foreach (var h in headers)
          {
            hdr.Add(h.Key, h.Value);
          }

          var msg = new Message<byte[], byte[]>
          {
            Key = key,
            Value = value,
            Headers = hdr
          };

          var task = m_partitionId.HasValue ? 
            producerWithTopic.Producer.ProduceAsync(new TopicPartition(producerWithTopic.Topic, new Partition(m_partitionId.Value)), msg) :
            producerWithTopic.Producer.ProduceAsync(producerWithTopic.Topic, msg);

          task.GetAwaiter().GetResult();
        }
      }

      public override void GoIdle()
      {
      }

      /// <summary>
      /// Disposes every producer and clears the list, so a repeated call finds nothing left to
      /// dispose.
      /// </summary>
      public override void ReleaseResources()
      {
        foreach (var producerWithTopic in m_producers)
        {
          (producerWithTopic.Producer as IDisposable).Dispose();
        }

        m_producers.Clear();
      }

      public override bool Equals(object other)
      {
        return Equals(other as ProducerWrapper);
      }

      public bool Equals(ProducerWrapper other)
      {
        return (null != other) && (m_hashCode == other.GetHashCode());
      }

      public override int GetHashCode()
      {
        return m_hashCode;
      }

      /// <summary>
      /// Like the consumer hash but also mixes in the partition id, so the same topics with a
      /// different partition get a separate pool entry.
      /// </summary>
      private static int CalculateHashCode(ProducerConfig config, int? partitionId, string [] topics)
      {
        var hc = Utils.HashCode.OfEach(config.Select(x => x.Key + x.Value))
          .AndEach(topics.OrderBy(f => f))
          .And(partitionId)
          .And(af.S.A.bme(-516175703));

        return (int)hc;
      }

    }
  }
}
