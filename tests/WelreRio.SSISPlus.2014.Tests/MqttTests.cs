using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using WelreRio.MessageQueue;
using WelreRio.SqlServer.SSIS;
using Xunit;

namespace WelreRio.SSISPlus.Tests
{
    /// <summary>The MQTT connection against RabbitMQ's MQTT plugin on 127.0.0.1:1883 (started by CI, guest/guest).</summary>
    public class MqttTests
    {
        static WelreRio.MQTT.Connection Acquire(string clientId)
        {
            var manager = new MQTTConnectionManager
            {
                ConnectionString = "Host=127.0.0.1;Port=1883;Protocol=V311;Username=guest;RequestedConnectionTimeout=10000;ClientID=" + clientId,
                Password = "guest",
            };
            // what AcquireConnection hands out once past its licence check: a clone of the manager's connection
            var connection = (WelreRio.MQTT.Connection)typeof(MQTTConnectionManager)
                .GetField("connection", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(manager);
            return connection.PartialClone();
        }

        // A subscription gets the messages of its topic, and through a wildcard filter those of the topics it matches.
        [Theory]
        [InlineData("", "")]
        [InlineData("/+", "/orders")]
        public void Connection_PublishedMessageArrivesOnTheSubscription(string filter, string published)
        {
            string topic = "welrerio/mqtt-test/" + Guid.NewGuid().ToString("N");
            WelreRio.MQTT.Connection receiving = Acquire("sub-" + Guid.NewGuid().ToString("N")), sending = Acquire("pub-" + Guid.NewGuid().ToString("N"));
            try
            {
                IConsumer consumer = receiving.GetConsumer(new Dictionary<string, string>(), topic + filter, true);
                Assert.Null(consumer.Consume(0)); // subscribes
                sending.GetProducer(new Dictionary<string, string>(), topic + published, "cm").Produce(Encoding.UTF8.GetBytes("hello"));

                IMessage message = consumer.Consume(5000);

                Assert.NotNull(message);
                Assert.Equal("hello", Encoding.UTF8.GetString((byte[])message.Value));
            }
            finally
            {
                receiving.Close();
                sending.Close();
            }
        }
    }
}
