/*
 * COM-visible connection contract in the Gp namespace. Connect, GetService and GetContext return
 * untyped objects, and the list calls return names that GetObject turns into IObject descriptors.
 * The properties carry host, credential, company, culture, currency, role, timeout and proxy
 * settings.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.Dynamics.Gp
{
  [ComVisible( true )]
  [Guid( "93F3E563-DC75-4D87-A53C-0B29AD6D28DE" )]
  public interface IConnection
  {
    object Connect();
    void Close();
    bool IsConnected();
    object GetService();
    object GetContext();
    string[] GetCompanies();
    /// <summary>
    /// operation is an unsigned code, unlike the signed ints used elsewhere in this contract.
    /// </summary>
    string[] GetObjectList( uint operation );
    string[] GetCompositeObjectList( string root );
    IObject GetObject( string name );

    string ServerHost { get; set; }
    string ServerUser { get; set; }
    string ServerPassword { get; set; }
    string CompanyName { get; set; }
    int ServerTimeout { get; set; }
    string WorkOnBehalfOf { get; set; }
    string CultureName { get; set; }
    int CurrencyType { get; set; }
    string RoleId { get; set; }
    bool RetainSameConnection { get; set; }
    bool Compression { get; set; }
    bool ConnectionSharing { get; set; }
    string ProxyHost { get; set; }
    int ProxyPort { get; set; }
    string ProxyUser { get; set; }
    string ProxyPassword { get; set; }
  }
}
