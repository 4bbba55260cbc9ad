/*
 * COM-visible connection contract in the Crm namespace. Connect and Close open and end a session.
 * The query and metadata calls return strings, string arrays, IAttribute arrays or IEntity
 * descriptors to COM callers. The properties carry host, credential, organization, timeout,
 * sharing and proxy settings.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace WelreRio.Dynamics.Crm
{
  /// <summary>
  /// The fixed Guid is the interface ID that COM clients bind to, so changing it or reordering
  /// members breaks callers that are already compiled.
  /// </summary>
  [ComVisible(true)]
  [Guid("C0B84652-A8F2-45A9-9F09-9EB6ADB75C91")]
  public interface IConnection
  {
    void Connect();
    void Close();
    bool IsConnected();
    object GetService( int service );
    string[] GetOrganizations();
    string[] GetEntityList( int privilege );
    string Fetch( string fetchXML );
    IAttribute[] GetAttributes( string fetchXML );
    IEntity GetEntity( string name );

		int DeploymentType { get; set; }
    string ServerHost { get; set; }
    string ServerUser { get; set; }
		string ServerPassword { get; set; }
    string OrganizationName { get; set; }
		int ServerTimeout { get; set; }
    bool RetainSameConnection { get; set; }
    bool Compression { get; set; }
    bool ConnectionSharing { get; set; }
		/// <summary>
		/// LiveUrl is hidden from IntelliSense, and any compiled use of it raises an obsolete
		/// warning.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		[Obsolete( "Deprecated. Use ServerHost instead." )]
    string LiveUrl { get; set; }
    string CallerId { get; set; }
    string OrganizationUrl { get; set; }
    string ProxyHost { get; set; }
    int ProxyPort { get; set; }
    string ProxyUser { get; set; }
    string ProxyPassword { get; set; }
    string ProxyBypassList { get; set; }
    bool ProxyBypassLocal { get; set; }
  }
}
