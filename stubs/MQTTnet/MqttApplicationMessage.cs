// Stand-in for MQTTnet 4's application message and its builder (MQTTnet 4 is not served for net48).
using System;
using MQTTnet.Protocol;

namespace MQTTnet
{
    public class MqttApplicationMessage
    {
        public string Topic { get; set; }

        public ArraySegment<byte> PayloadSegment { get; set; }

        internal MqttQualityOfServiceLevel QualityOfServiceLevel { get; set; }
    }

    public class MqttApplicationMessageBuilder
    {
        string topic;
        byte[] payload;
        MqttQualityOfServiceLevel qos;

        public MqttApplicationMessageBuilder WithTopic(string topic)
        {
            this.topic = topic;
            return this;
        }

        public MqttApplicationMessageBuilder WithPayload(byte[] payload)
        {
            this.payload = payload;
            return this;
        }

        public MqttApplicationMessageBuilder WithQualityOfServiceLevel(MqttQualityOfServiceLevel qualityOfServiceLevel)
        {
            qos = qualityOfServiceLevel;
            return this;
        }

        public MqttApplicationMessage Build() => new MqttApplicationMessage
        {
            Topic = topic,
            PayloadSegment = new ArraySegment<byte>(payload ?? new byte[0]),
            QualityOfServiceLevel = qos
        };
    }

    public class MqttFactory
    {
        public MQTTnet.Client.IMqttClient CreateMqttClient() => new MQTTnet.Client.MqttClient();
    }
}
