// Stand-in for the CometD client: the Bayeux message, channel and listener types the bridge uses.
namespace CometD.NetCore.Bayeux
{
    public interface IMessage
    {
        string Channel { get; }
        /// <summary>The whole Bayeux message as JSON text.</summary>
        string Json { get; }
    }
}

namespace CometD.NetCore.Bayeux.Client
{
    using CometD.NetCore.Bayeux;

    public interface IClientSessionChannel
    {
        string Id { get; }
    }

    public interface IMessageListener
    {
        void OnMessage(IClientSessionChannel channel, IMessage message);
    }
}
