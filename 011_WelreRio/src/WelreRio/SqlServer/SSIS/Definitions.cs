using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// IPop3Connection interface.
	/// </summary>
	[ComVisible(true), Guid("049D52C4-13D4-4318-AFDF-78D80D44098E")]
	public interface IPop3Connection
	{
		object Connect();

		void Close();

		bool IsConnected();

		#region Properties

		/// <summary>
		/// The meaning of these int codes is set by the implementing connection manager.
		/// </summary>
		int ConnectionType
		{
			get;
			set;
		}

		/// <summary>
		/// Mail server host name.
		/// </summary>
		string ServerHost
		{
			get;
			set;
		}

		int ServerPort
		{
			get;
			set;
		}

		/// <summary>
		/// Mail server user name.
		/// </summary>
		string ServerUser
		{
			get;
			set;
		}

		/// <summary>
		/// Mail server password.
		/// </summary>
		string ServerPassword
		{
			get;
			set;
		}

		/// <summary>
		/// Mail server timeout.
		/// </summary>
		int ServerTimeout
		{
			get;
			set;
		}

		int AuthenticationType
		{
			get;
			set;
		}

		string LogFile
		{
			get;
			set;
		}

		/// <summary>
		/// When true, one open connection is reused across calls instead of reconnecting each time.
		/// </summary>
		bool RetainSameConnection
		{
			get;
			set;
		}

		string ProxyHost
		{
			get;
			set;
		}

		int ProxyPort
		{
			get;
			set;
		}

		string ProxyUser
		{
			get;
			set;
		}

		string ProxyPassword
		{
			get;
			set;
		}
		#endregion
	}

	/// <summary>
	/// IMailClient interface.
	/// </summary>
	[ComVisible(true), Guid("69099B91-D024-4b28-9347-C04D0D87CA2B")]
	public interface IMailClient : IDisposable
	{
		/// <summary>
		/// Connect returns object rather than a concrete type, keeping the COM-visible contract
		/// free of library types.
		/// </summary>
		object Connect();

		void GetMail(IMailInfo mi, string fileName);

		object GetMailStream(IMailInfo mi);

		void DeleteMail(IMailInfo mi);

		/// <summary>
		/// The search string is passed through to the implementation unchanged.
		/// </summary>
		IMailInfo[] GetMails(string search);

		void SendMail(string mail);

		/// <summary>
		/// Takes object so a stream can be passed across the COM boundary.
		/// </summary>
		void SendStream(object mail);

		void CopyMail(IMailInfo mi, string destinationFolder);

		void CreateFolder(string folder);

		void DeleteFolder(string folder);

		string[] GetFolders(string parent);

		IMailInfo GetMailInfo(string id);

		void SetMailSeen(IMailInfo mi, bool seen);
	}

	/// <summary>
	/// Read-only message snapshot shared by the mail clients and the enterprise mail connection.
	/// </summary>
	[ComVisible(true), Guid("2206628D-7A49-40a9-88FC-66FCF69A46B2")]
	public interface IMailInfo
	{
		string ID { get;}
		/// <summary>
		/// Kept for existing callers; the false flag makes use a warning, not a build error.
		/// </summary>
		[System.Obsolete("Deprecated. Use SentDate instead.", false)]
		DateTime Date { get;}
		/// <summary>
		/// New code reads SentDate; ReceivedDate is a separate value.
		/// </summary>
		DateTime SentDate { get;}
		DateTime ReceivedDate { get;}
		long Size { get;}
		string From { get;}
		string To { get;}
		string CC { get;}
		string ReplyTo { get;}
		string Subject { get;}
		string BodyText { get;}
		string BodyHtml { get;}
		bool HasAttachments { get;}
		IDictionary Headers { get;}
		string[] Attachments { get;}
		void GetAttachments(string folder, bool overwrite);
	}

	/// <summary>
	/// ICrmEntity interface.
	/// </summary>
	[ComVisible(true), Guid("166B681C-1946-4046-8F01-943124572EBC")]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	[System.Obsolete("Deprecated. Use WelreRio.Dynamics.Crm.IEntity interface instead.", false)]
	public interface ICrmEntity
	{
		/// <summary>
		/// Legacy index-based members stay for callers outside this assembly; they are hidden from
		/// IntelliSense and flagged obsolete without breaking builds.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.Obsolete("Deprecated. Use SetupAttribute method instead.", false)]
		int AddProperty(string name, int attributeType, string refType);

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.Obsolete("Deprecated. Use GetAttributesCount method instead.", false)]
		int GetPropertiesCount();

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.Obsolete("Deprecated. Use SetAttributeValue method instead.", false)]
		void SetPropertyValue(int index, object value);

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.Obsolete("Deprecated. Use GetAttributeValue method instead.", false)]
		object GetPropertyValue(int index);

		/// <summary>
		/// The analyzer warning is suppressed because this member is still called from outside.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2243:AttributeStringLiteralsShouldParseCorrectly", MessageId = "WelreRio.SqlServer.SSIS.CrmEntity", Justification = "Keeping this here as it is used from outside.")]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[System.Obsolete("Deprecated. Use GetAttributeValue method instead.", false)]
		object GetPropertyValue(string name);

		/// <summary>
		/// Returns object so the COM contract does not depend on the CRM SDK types.
		/// </summary>
		object ConstructDynamicEntity();

		ICrmEntity Clone();

		/// <summary>
		/// Add new attribute.
		/// </summary>
		/// <param name="name">Attribute name.</param>
		/// <param name="refType">Reference type.</param>
		/// <returns>Attribute index.</returns>
		int SetupAttribute(string name, string refType);

		/// <summary>
		/// Gets attribute count.
		/// </summary>
		/// <returns>Attribute count.</returns>
		int GetAttributesCount();

		/// <summary>
		/// Sets attribute value.
		/// </summary>
		/// <param name="index">Attribute index.</param>
		/// <param name="value">Attribute value.</param>
		void SetAttributeValue(int index, object value);

		/// <summary>
		/// Sets attribute value.
		/// </summary>
		/// <param name="name">Attribute name.</param>
		/// <param name="value">Attribute value.</param>
		void SetAttributeValue(string name, object value);

		/// <summary>
		/// Gets attribute value.
		/// </summary>
		/// <param name="index">Attribute index.</param>
		/// <returns>Attribute value.</returns>
		object GetAttributeValue(int index);

		/// <summary>
		/// Gets attribute value.
		/// </summary>
		/// <param name="name">Attribute name.</param>
		/// <returns>Attribute value</returns>
		object GetAttributeValue(string name);

		/// <summary>
		/// Gets attribute name.
		/// </summary>
		/// <param name="index">Attribute index.</param>
		/// <returns>Attribute name.</returns>
		string GetAttributeName(int index);

		string Name { get; }
	}

	/// <summary>
	/// ISshChannel interface.
	/// </summary>
	[ComVisible(true), Guid("71FC7B79-15BC-47e9-9D06-D8331AFAE031")]
	public interface ISshChannel : IDisposable
	{
		/// <summary>
		/// Sends count bytes starting at offset in buffer.
		/// </summary>
		void SendData(byte[] buffer, int offset, int count);

		/// <summary>
		/// The return value is how many bytes were read into buffer, which can be fewer than count.
		/// </summary>
		int ReceiveData(byte[] buffer, int offset, int count);
	}

	/// <summary>
	/// ISshExecute interface.
	/// </summary>
	[ComVisible(true), Guid("79BA1E11-7906-4a1d-A88D-D27ABF26EDDA")]
	public interface ISshExecute : IDisposable
	{
		/// <summary>
		/// Returns an int status alongside the command's text output.
		/// </summary>
		int RunCommand(string command, out string response);
	}

	/// <summary>
	/// IScpClient interface.
	/// </summary>
	[ComVisible(true), Guid("DEC3B001-AF8D-4522-86FB-B4C9F4C0C2C7")]
	public interface IScpClient : IDisposable
	{
		/// <summary>
		/// With recursive set, a whole directory tree is copied instead of one file.
		/// </summary>
		void Send(string src, string dest, bool recursive);

		void Receive(string src, string dest, bool recursive);
	}

	/// <summary>
	/// IExchangeConnection interface.
	/// </summary>
	[ComVisible(true), Guid("6117C54D-F85E-4aa4-A331-EC7FBFCE236A")]
	public interface IExchangeConnection
	{
		object Connect();

		void Close();

		bool IsConnected();

		/// <summary>
		/// Returns an instance of ExchangeService object.
		/// </summary>
		/// <returns>An instance of ExchangeService object.</returns>
		object GetService();

		void DeleteMail(IMailInfo mi);

		void CopyMail(IMailInfo mi, string destinationFolder);

		void CreateFolder(string folder);

		void DeleteFolder(string folder);

		string[] GetFolders(string parent);

		IMailInfo GetMailInfo(string id);

		#region Properties

		/// <summary>
		/// When true, the endpoint is discovered automatically instead of being taken from
		/// ServerHost.
		/// </summary>
		bool AutoDiscover
		{
			get;
			set;
		}

		string ServerHost
		{
			get;
			set;
		}

		string ServerUser
		{
			get;
			set;
		}

		string ServerPassword
		{
			get;
			set;
		}

		string Mailbox
		{
			get;
			set;
		}

		int ServerTimeout
		{
			get;
			set;
		}

		bool RetainSameConnection
		{
			get;
			set;
		}

		bool Compression
		{
			get;
			set;
		}

		/// <summary>
		/// Mail operations run as this user rather than as ServerUser.
		/// </summary>
		string ImpersonatedUser
		{
			get;
			set;
		}

		string ProxyHost
		{
			get;
			set;
		}

		int ProxyPort
		{
			get;
			set;
		}

		string ProxyUser
		{
			get;
			set;
		}

		string ProxyPassword
		{
			get;
			set;
		}

		#endregion Properties
	}

	/// <summary>
	/// ICacheConnection interface.
	/// </summary>
	[ComVisible(true), Guid("5BFD4F02-1CD0-4193-9F29-24A222C2914A")]
	public interface ICacheConnection
	{
		object Connect();

		void Close();

		bool IsConnected();

		#region Properties

		/// <summary>
		/// Cache client configuration.
		/// </summary>
		string Configuration
		{
			get;
			set;
		}

		string Cache
		{
			get;
			set;
		}

		string Region
		{
			get;
			set;
		}

		bool RetainSameConnection
		{
			get;
			set;
		}
		#endregion
	}

	#region Native methods
#pragma warning disable 1591
	/// <summary>
	/// Thin wrappers over OLE Automation variant routines; each HandleRef keeps its managed owner
	/// alive until the native call returns.
	/// </summary>
	internal static class NativeMethods
	{
		/// <summary>
		/// VariantInit returns nothing, so it keeps PreserveSig; elsewhere PreserveSig is false, so a
		/// failing HRESULT is raised as a managed exception rather than returned.
		/// </summary>
		[DllImport("oleaut32.dll")]
		public static extern void VariantInit(HandleRef pObject);

		[DllImport("oleaut32.dll", PreserveSig = false)]
		public static extern void VariantClear(HandleRef pObject);

		/// <summary>
		/// PreserveSig is left on here, so the raw comparison result comes back as an int and the
		/// caller must interpret it and any failure code.
		/// </summary>
		[DllImport("oleaut32.dll")]
		public static extern int VarCmp(HandleRef left, HandleRef right, int lcid, uint dwFlags);

		/// <summary>
		/// The result variant should be initialized before the call and cleared afterwards, or any
		/// resources it holds leak.
		/// </summary>
		[DllImport("oleaut32.dll", PreserveSig = false)]
		public static extern void VarAdd(HandleRef left, HandleRef right, HandleRef result);

		[DllImport("oleaut32.dll", PreserveSig = false)]
		public static extern void VarSub(HandleRef left, HandleRef right, HandleRef result);

		/// <summary>
		/// Like the other arithmetic calls, a failure such as a zero divisor surfaces as an
		/// exception because PreserveSig is false.
		/// </summary>
		[DllImport("oleaut32.dll", PreserveSig = false)]
		public static extern void VarMod(HandleRef left, HandleRef right, HandleRef result);
	}

	//
	// Summary:
	//     Supports cross-process exception information reporting.
	[ComImport, Guid("DF0B3D60-548F-101B-8E65-08002B2BD119"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	internal interface ISupportErrorInfo
	{
		//
		// Summary:
		//     Determines whether an interface supports the IErrorInfo interface.
		//
		// Parameters:
		//   riid:
		//     The identifier of the interface to be investigated.
		//
		// Returns:
		//     HRESULT. NOERROR if IErrorInfo is supported. S_FALSE if IErrorInfo is not supported.
		[PreserveSig]
		int InterfaceSupportsErrorInfo([In] ref Guid riid);
	}
#pragma warning restore 1591
	#endregion Native methods
}
