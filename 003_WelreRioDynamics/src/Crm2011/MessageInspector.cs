namespace WelreRio.Dynamics.Crm2011
{
	using System.ServiceModel;
	using System.ServiceModel.Channels;
	using System.ServiceModel.Description;
	using System.ServiceModel.Dispatcher;

	/// <summary>
	/// Hands every outgoing request message to a handler before it is sent, so a client can add
	/// its headers to it.
	/// </summary>
	public class MessageInspector : IClientMessageInspector
	{
		public delegate void Handler(Message request);

		private readonly Handler m_handler;

		public MessageInspector(Handler handler)
		{
			m_handler = handler;
		}

		public object BeforeSendRequest(ref Message request, IClientChannel channel)
		{
			m_handler(request);
			return null;
		}

		public void AfterReceiveReply(ref Message reply, object correlationState)
		{
		}
	}

	/// <summary>
	/// Endpoint behaviour that installs a MessageInspector on the client.
	/// </summary>
	public class InspectorBehavior : IEndpointBehavior
	{
		private readonly MessageInspector.Handler m_handler;

		public InspectorBehavior(MessageInspector.Handler handler)
		{
			m_handler = handler;
		}

		public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime)
		{
			clientRuntime.MessageInspectors.Add(new MessageInspector(m_handler));
		}

		public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters)
		{
		}

		public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher)
		{
		}

		public void Validate(ServiceEndpoint endpoint)
		{
		}
	}
}
