/*
 * Exposes a System.Net.Mail.SmtpClient to Jurassic scripts as an SMTPConnection object whose
 * functions and properties forward to the one client held in smtp. Scripts create it through
 * JavaScriptSMTPConnectionConstructor, whose Construct overloads each build a wrapper around a new
 * SmtpClient, with or without host and port, using the constructor's instance prototype.
 * Synchronous sends return when the client does. Each asynchronous send hooks the client's
 * SendCompleted event; the handler unhooks itself and then calls whatever function the script
 * stored in sendCompleted. Some values cross the boundary through TypeUtilities wrapping or
 * unwrapping, while others are handed back as raw CLR objects.
 */
namespace WelreRio.SqlServer.SSIS
{
	using Jurassic;
	using Jurassic.Library;

	using System;
	using System.ComponentModel;
	using System.Linq;
	using System.Net;
	using System.Net.Mail;
	using System.Net.Security;
	using System.Security.Cryptography.X509Certificates;

	[System.Diagnostics.DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
	[System.Diagnostics.DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
	public class JavaScriptSMTPConnection : ObjectInstance
	{
		// Net API
		private SmtpClient smtp;

		/// <summary>
		/// Script callback for asynchronous completion. It stays null until a script assigns
		/// sendCompleted, and it is kept across sends rather than cleared after use.
		/// </summary>
		private FunctionInstance _SendCompleted;

		/// <summary>
		/// Wraps an existing client as is, so host, port and other settings made on it beforehand
		/// stay in effect.
		/// </summary>
		internal JavaScriptSMTPConnection(ScriptEngine engine, SmtpClient smtp)
			: base(engine)
		{
			// Set the underling object - all method calls will be sent to this object
			this.smtp = smtp;
			// Registers this class's JSFunction and JSProperty members on the object so scripts
			// can reach them; every constructor ends with this call.
			PopulateFunctions();
		}

		/// <summary>
		/// Used by the parameterless Construct: the argument is the prototype for the new object,
		/// and the client starts with SmtpClient's default settings.
		/// </summary>
		internal JavaScriptSMTPConnection(ObjectInstance engine)
			: base(engine)
		{
			// Set the underling object - all method calls will be sent to this object
			this.smtp = new SmtpClient();
			PopulateFunctions();
		}

		internal JavaScriptSMTPConnection(ObjectInstance engine, string host)
			: base(engine)
		{
			// Set the underling object - all method calls will be sent to this object
			this.smtp = new SmtpClient(host);
			PopulateFunctions();
		}

		internal JavaScriptSMTPConnection(ObjectInstance engine, string host, int port)
			: base(engine)
		{
			// Set the underling object - all method calls will be sent to this object
			this.smtp = new SmtpClient(host, port);
			PopulateFunctions();
		}

		/// <summary>
		/// Disposes the wrapped client; the smtp field still refers to it afterwards.
		/// </summary>
		[JSFunction(Name = "dispose")]
		public void Dispose()
		{
			smtp.Dispose();
		}

		/// <summary>
		/// Both overloads share the script name send, and the engine picks one by the arguments
		/// given. This one takes a message object, which is unwrapped and cast to MailMessage
		/// before sending.
		/// </summary>
		[JSFunction(Name = "send")]
		#region "Send (2 Overloads)"
		public void Send(object /*MailMessage*/ message)
		{
			smtp.Send((MailMessage)TypeUtilities.UnwrapClrValues(message));
		}

		[JSFunction(Name = "send")]
		public void Send(string from, string recipients, string subject, string body)
		{
			smtp.Send(from, recipients, subject, body);
		}
		#endregion // Send

		/// <summary>
		/// Removes its own subscription first, so the handler added by one sendAsync call does not
		/// fire again for a later send.
		/// </summary>
		private void smtp_SendCompleted(object sender, AsyncCompletedEventArgs e)
		{
			smtp.SendCompleted -= smtp_SendCompleted;

			// The callback is read at completion time, so assigning sendCompleted after sendAsync
			// still takes effect; it is called with this wrapper as this and the completion error
			// (null when the send succeeded) as its only argument.
			if (null != SendCompleted)
				SendCompleted.Call(this, null == e.Error ? (object)Null.Value : TypeUtilities.WrapClrValues(this.Engine, e.Error));
		}

		/// <summary>
		/// Subscribes before starting the send so the handler is attached before the completion
		/// event can be raised. The user token is unwrapped and handed to SmtpClient, but the
		/// script callback never receives it, because the handler passes only e.Error.
		/// </summary>
		[JSFunction(Name = "sendAsync")]
		#region "SendAsync (2 Overloads)"
		public void SendAsync(object /*MailMessage*/ message, object userToken)
		{
			smtp.SendCompleted += smtp_SendCompleted;
			smtp.SendAsync((MailMessage)TypeUtilities.UnwrapClrValues(message), TypeUtilities.UnwrapClrValues(userToken));
		}

		[JSFunction(Name = "sendAsync")]
		public void SendAsync(string from, string recipients, string subject, string body, object userToken)
		{
			smtp.SendCompleted += smtp_SendCompleted;
			smtp.SendAsync(from, recipients, subject, body, TypeUtilities.UnwrapClrValues(userToken));
		}
		#endregion //SendAsync

		/// <summary>
		/// Unhooks the completion handler before cancelling, so the completion event caused by the
		/// cancellation does not reach the script's sendCompleted function.
		/// </summary>
		[JSFunction(Name = "sendAsyncCancel")]
		public void SendAsyncCancel()
		{
			smtp.SendCompleted -= smtp_SendCompleted;
			smtp.SendAsyncCancel();
		}

		[JSProperty(Name = "sendCompleted", IsConfigurable = false)]
		public FunctionInstance SendCompleted
		{
			get { return _SendCompleted; }

			set { _SendCompleted = value; }
		}

		/// <summary>
		/// Read-only; hands the client's certificate collection to the script without TypeUtilities
		/// wrapping.
		/// </summary>
		[JSProperty(Name = "clientCertificates", IsConfigurable = false)]
		public object ClientCertificates
		{
			get { return smtp.ClientCertificates; }
		}

		[JSProperty(Name = "enableSsl", IsConfigurable = false)]
		public bool EnableSsl
		{
			get { return smtp.EnableSsl; }
			set { smtp.EnableSsl = value; }
		}

		[JSProperty(Name = "pickupDirectoryLocation", IsConfigurable = false)]
		public string PickupDirectoryLocation
		{
			get { return smtp.PickupDirectoryLocation; }
			set { smtp.PickupDirectoryLocation = value; }
		}

		/// <summary>
		/// The getter wraps the SmtpDeliveryMethod enum for the script, and the setter unwraps the
		/// script value and casts it back to that enum.
		/// </summary>
		[JSProperty(Name = "deliveryMethod", IsConfigurable = false)]
		public object DeliveryMethod
		{
			get { return TypeUtilities.WrapClrValues(this.Engine, smtp.DeliveryMethod); }
			set { smtp.DeliveryMethod = (SmtpDeliveryMethod)TypeUtilities.UnwrapClrValues(value); }
		}

		[JSProperty(Name = "servicePoint", IsConfigurable = false)]
		public object ServicePoint
		{
			get { return smtp.ServicePoint; }
		}

		[JSProperty(Name = "timeout", IsConfigurable = false)]
		public int Timeout
		{
			get { return smtp.Timeout; }
			set { smtp.Timeout = value; }
		}

		/// <summary>
		/// The setter needs the unwrapped value to implement ICredentialsByHost, as
		/// NetworkCredential does; any other object makes the cast throw.
		/// </summary>
		[JSProperty(Name = "credentials", IsConfigurable = false)]
		public object Credentials
		{
			get { return TypeUtilities.WrapClrValues(this.Engine, smtp.Credentials); }
			set { smtp.Credentials = (ICredentialsByHost)TypeUtilities.UnwrapClrValues(value); }
		}

		[JSProperty(Name = "useDefaultCredentials", IsConfigurable = false)]
		public bool UseDefaultCredentials
		{
			get { return smtp.UseDefaultCredentials; }
			set { smtp.UseDefaultCredentials = value; }
		}

		[JSProperty(Name = "port", IsConfigurable = false)]
		public int Port
		{
			get { return smtp.Port; }
			set { smtp.Port = value; }
		}

		[JSProperty(Name = "host", IsConfigurable = false)]
		public string Host
		{
			get { return smtp.Host; }
			set { smtp.Host = value; }
		}

		[JSProperty(Name = "targetName", IsConfigurable = false)]
		public string TargetName
		{
			get { return smtp.TargetName; }
			set { smtp.TargetName = value; }
		}
	}

	/// <summary>
	/// Script constructor function named SMTPConnection. Each JSConstructorFunction overload
	/// creates a connection backed by a fresh SmtpClient.
	/// </summary>
	public class JavaScriptSMTPConnectionConstructor : ClrFunction
	{
		internal JavaScriptSMTPConnectionConstructor(ScriptEngine engine, JavaScriptSMTPConnection instancePrototype)
			: base(((FunctionInstance)engine.Function).InstancePrototype, "SMTPConnection", instancePrototype)
		{
		}

		internal JavaScriptSMTPConnectionConstructor(ObjectInstance prototype, JavaScriptSMTPConnection instancePrototype)
			: base(prototype, "SMTPConnection", instancePrototype)
		{
		}

		[JSConstructorFunction]
		public JavaScriptSMTPConnection Construct()
		{
			JavaScriptSMTPConnection connection = new JavaScriptSMTPConnection(this.InstancePrototype);
			// The constructor object built here is not kept, so this line matters only for what
			// ClrFunction's constructor does with the connection it receives as instance
			// prototype.
			new JavaScriptSMTPConnectionConstructor(this.InstancePrototype, connection);
			return connection;
		}

		[JSConstructorFunction]
		public JavaScriptSMTPConnection Construct(string host)
		{
			JavaScriptSMTPConnection connection = new JavaScriptSMTPConnection(this.InstancePrototype, host);
			new JavaScriptSMTPConnectionConstructor(this.InstancePrototype, connection);
			return connection;
		}

		/// <summary>
		/// With both a host and a port, as in new SMTPConnection(h, 587), the client targets that
		/// port instead of its default.
		/// </summary>
		[JSConstructorFunction]
		public JavaScriptSMTPConnection Construct(string host, int port)
		{
			JavaScriptSMTPConnection connection = new JavaScriptSMTPConnection(this.InstancePrototype, host, port);
			new JavaScriptSMTPConnectionConstructor(this.InstancePrototype, connection);
			return connection;
		}
	}
}
