/*
 * Wraps a Confluent consumer of byte-array keys and values as a pooled IConsumer.
 * GetConsumerWrapper keys the pool by a hash of the configuration and the sorted topics. The
 * constructor builds the native consumer, routes its log to the connection and subscribes it.
 * Reading turns each non-empty message into a QueueMessage and stores its offset. Commits either
 * follow each read or wait for ConfirmMessagesDelivery, depending on the confirm flag. Static
 * helpers find pooled consumers by their originating connection manager id in order to confirm or
 * release them.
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
    public sealed class ConsumerWrapper : Poolable, IConsumer
    {
      /// <summary>
      /// Offsets are stored and committed explicitly here because Connection disables both
      /// automatic modes.
      /// </summary>
      private IConsumer<byte[], byte[]> m_consumer;
      private readonly int m_hashCode;
      private readonly string m_originConnectionManager;
      private readonly bool m_confirmMessageWasSet;

      /// <summary>
      /// Topics are subscribed at construction, so a wrapper reads the same topic set for its whole
      /// lifetime.
      /// </summary>
      private ConsumerWrapper(ConsumerConfig config, bool confirmMessageWasSet, string originConnectionManager, Action<LogMessage> log, params string[] topics)
      {
        m_consumer = new ConsumerBuilder<byte[], byte[]>(config)
        .SetLogHandler((o, logMessage) => log(logMessage))
        .Build();
        m_hashCode = CalculateHashCode(config, topics);

        m_consumer.Subscribe(topics);

        m_originConnectionManager = originConnectionManager;
        m_confirmMessageWasSet = confirmMessageWasSet;
      }

      /// <summary>
      /// The pool key covers configuration entries and topics only; the confirm flag, origin
      /// manager id and log callback do not change it.
      /// </summary>
      public static IConsumer GetConsumerWrapper(bool retainSameConnection, ConsumerConfig consumerConfig, 
        bool confirmMessage, string originConnectionManager, Action<LogMessage> log, params string[] topics)
      {
        return (ConsumerWrapper) Poolable.GetInstance(CalculateHashCode(consumerConfig, topics),
          () => new ConsumerWrapper(consumerConfig, confirmMessage, originConnectionManager, log, topics), retainSameConnection);
      }

      /// <summary>
      /// Returns null on timeout or on a message with a null or empty value, and such a message's
      /// offset is not stored.
      /// </summary>
      public IMessage Consume(int timeout)
      {
        var consumerResult = m_consumer.Consume(timeout);

        if (IsConsumerHaveResult(consumerResult))
        {
          var retMessage =
          new QueueMessage(
            GetHeadersFrom(consumerResult.Message.Headers),
            consumerResult.Message.Key,
            consumerResult.Message.Value);

          // Storing the offset only after the message is wrapped means a commit covers only
          // messages already handed out.
          m_consumer.StoreOffset(consumerResult);

          // In non-manual mode each read is committed at once; otherwise stored offsets wait for
          // ConfirmMessagesDelivery.
          if (!IsManualCommit())
          {
            m_consumer.Commit();
          }

          return retMessage;
        }

        return null;
      }

      /// <summary>
      /// Each Consume call waits up to timeout, so a batch can take up to batchSize waits. The loop
      /// runs at least once, so a batchSize of 0 or less still reads one message. The first empty
      /// result ends the batch early: with batchSize 3 and two messages available, two messages are
      /// returned after one extra wait.
      /// </summary>
      public List<IMessage> ConsumeBatch(int batchSize, int timeout)
      {
        var ret = new List<IMessage> ();

        do
        {
          var consumerResult = m_consumer.Consume(timeout);

          if (!IsConsumerHaveResult(consumerResult))
          {
            break;
          }
          
          var retMessage =
            new QueueMessage(
              GetHeadersFrom(consumerResult.Message.Headers),
              consumerResult.Message.Key,
              consumerResult.Message.Value);
          m_consumer.StoreOffset(consumerResult);

          ret.Add(retMessage);
        } while (ret.Count < batchSize);

        // One commit covers the whole batch. An empty batch has no stored offsets to commit.
        if (!IsManualCommit() && ret.Count > 0)
        {
          m_consumer.Commit();
        }

        return ret;
      }

      /// <summary>
      /// When a header key repeats, the last value wins.
      /// </summary>
      private static Dictionary<string, byte[]> GetHeadersFrom(Headers headers)
      {
        var dkVals = new Dictionary<string, byte[]>();

        foreach (var header in headers)
        {
          dkVals[header.Key] = header.GetValueBytes(); 
        }

        return dkVals;
      }

      /// <summary>
      /// With no matching consumer, the result is true with a count of 0. With several matches, the
      /// flag combines all results, while commitedCount holds only the last consumer's count.
      /// </summary>
      public static bool ConfirmMessagesByConnectionManagerId(string connectionManagerId, out long commitedCount)
      {
        var ret = true;
        commitedCount = 0;

        foreach (var connection in Poolable.g_objectPool.Objects.Where(o => o.Value is ConsumerWrapper && ((ConsumerWrapper)o.Value).m_originConnectionManager == connectionManagerId))
        {
          ret &= ((ConsumerWrapper)connection.Value).ConfirmMessagesDelivery(out commitedCount);
        }

        return ret;
      }

      /// <summary>
      /// Commit without arguments commits all stored offsets, and the count is the number of
      /// partition offsets returned, not the number of messages. In non-manual mode it returns
      /// false without committing.
      /// </summary>
      public bool ConfirmMessagesDelivery(out long commitedCount)
      {
        commitedCount = 0;

        if (!IsManualCommit())
        {
          return false;
        }

        commitedCount = m_consumer.Commit().Count;

        return true;
      }

      /// <summary>
      /// True when the confirm flag was passed as false.
      /// </summary>
      private bool IsManualCommit()
      {
        return !m_confirmMessageWasSet;
      }

      public static void CloseConnectionByManagerId(string connectionManagerId)
      {
        foreach (var connection in Poolable.g_objectPool.Objects.Where(o => o.Value is ConsumerWrapper && ((ConsumerWrapper)o.Value).m_originConnectionManager == connectionManagerId))
        {
          ((ConsumerWrapper)connection.Value).ReleaseResources();
        }
      }

      public override void GoIdle()
      {
      }

      /// <summary>
      /// Close leaves the consumer group before the native handle is disposed.
      /// </summary>
      public override void ReleaseResources()
      {
        m_consumer?.Close();
        (m_consumer as IDisposable)?.Dispose();
      }

      public void Close()
      {
        this.Dispose();
      }

      public override bool Equals(object other)
      {
        return Equals(other as ConsumerWrapper);
      }

      /// <summary>
      /// Equality is hash equality, matching the pool key.
      /// </summary>
      public bool Equals(ConsumerWrapper other)
      {
        return (null != other) && (m_hashCode == other.GetHashCode());
      }

      public override int GetHashCode()
      {
        return m_hashCode;
      }

      /// <summary>
      /// Each configuration entry contributes its key and value concatenated, and topics are sorted
      /// first, so "b,a" and "a,b" hash the same.
      /// </summary>
      private static int CalculateHashCode(ConsumerConfig config, string[] topics)
      {
        var hc = Utils.HashCode.OfEach(config.Select(x => x.Key + x.Value))
          .AndEach(topics.OrderBy(f => f))
          .And(af.S.A.bme(-516172286));

        return (int)hc;
      }

      /// <summary>
      /// A message whose value is null or zero-length counts as no result.
      /// </summary>
      private static bool IsConsumerHaveResult(ConsumeResult<byte[], byte[]> consumerResult)
      {
        return null != consumerResult && null != consumerResult.Message && null != consumerResult.Message.Value && consumerResult.Message.Value.Length > 0;
      }
    }
  }
}
