/*
 * COM-visible connection contract for NetSuite. Connect returns an untyped handle, and the record
 * list calls take an unsigned operation code. GetRecord and GetSearchRow wrap untyped objects in
 * descriptors. Searches run either from a criteria dictionary or from a search XML string with a
 * validate-only flag. The properties carry both user and password credentials and consumer and
 * token credentials, alongside account, role, application, timeout and proxy settings.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace WelreRio.NetSuite
{
  [ComVisible( true )]
  [Guid( "6B0DA400-13A8-4047-9D58-03697781EC49" )]
  public interface IConnection
  {
    object Connect();
    void Close();
    bool IsConnected();
    object GetService();
    string[] GetRecordList( uint operation );
    string[] GetCompositeRecordList( string root );
    IRecord GetRecord( object record );
    object SearchBasic( string record, IDictionary criteria );
    object Search( string searchXML, bool validateOnly );
    ISearchRow GetSearchRow( object searchRow );
    /// <summary>
    /// GetSavedSearch is keyed by a runtime Type rather than a name.
    /// </summary>
    string[] GetSavedSearch( Type searchType );

    string ServerUrl { get; set; }
    int AuthenticationType { get; set; }
    string ServerUser { get; set; }
    string ServerPassword { get; set; }
    string AccountId { get; set; }
    string RoleId { get; set; }
    string ApplicationId { get; set; }
    int ServerTimeout { get; set; }
    bool RetainSameConnection { get; set; }
    bool Compression { get; set; }
    string ConsumerKey { get; set; }
    string ConsumerSecret { get; set; }
    string TokenId { get; set; }
    string TokenSecret { get; set; }
    string ProxyHost { get; set; }
    int ProxyPort { get; set; }
    string ProxyUser { get; set; }
    string ProxyPassword { get; set; }
  }
}
