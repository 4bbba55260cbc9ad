// Stand-in for MQTTnet 4's QoS levels (MQTTnet 4 is not served for net48): the levels the callers publish and subscribe with.
namespace MQTTnet.Protocol
{
    public enum MqttQualityOfServiceLevel
    {
        AtMostOnce = 0,
        AtLeastOnce = 1
    }
}
