// Stand-in for MQTTnet 4's topic filter comparer (MQTTnet 4 is not served for net48): matches a topic name
// against a subscription filter level by level, '+' standing for one level and a last '#' for the rest.
namespace MQTTnet
{
    public enum MqttTopicFilterCompareResult
    {
        NoMatch,
        IsMatch
    }

    public static class MqttTopicFilterComparer
    {
        public static MqttTopicFilterCompareResult Compare(string topic, string filter)
        {
            string[] names = topic.Split('/'), levels = filter.Split('/');
            for (int i = 0; i < levels.Length; i++)
            {
                if (levels[i] == "#" && i == levels.Length - 1)
                    return MqttTopicFilterCompareResult.IsMatch;
                if (i >= names.Length || (levels[i] != "+" && levels[i] != names[i]))
                    return MqttTopicFilterCompareResult.NoMatch;
            }
            return names.Length == levels.Length ? MqttTopicFilterCompareResult.IsMatch : MqttTopicFilterCompareResult.NoMatch;
        }
    }
}
