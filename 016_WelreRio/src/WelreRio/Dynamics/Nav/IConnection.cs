/*
 * COM-visible connection contract in the Nav namespace whose data calls all work on page names and
 * string arrays. ReadMultiple takes a filter, a bookmark and a size. The create and update calls
 * send and return string arrays, and Delete reports its outcome as a bool. The properties hold
 * host, credential, company, instance and proxy settings.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.Dynamics.Nav
{
  [ComVisible( true )]
  [Guid( "9E074D89-E971-42CC-B07A-B9B53C6C7963" )]
  public interface IConnection
  {
    void Connect();
    void Close();
    bool IsConnected();
    string[] GetCompanies();
    string[] GetPages();
    IPageField[] GetPageFields( string page );
    string[] ReadMultiple( string page, string filter, string bookmark, int size );
    string[] CreateMultiple( string page, string[] data );
    string[] UpdateMultiple( string page, string[] data );
    bool Delete( string page, string key );

    string ServerHost { get; set; }
    string ServerUser { get; set; }
    string ServerPassword { get; set; }
    string CompanyName { get; set; }
    int ServerTimeout { get; set; }
    string InstanceName { get; set; }
    bool RetainSameConnection { get; set; }
    bool Compression { get; set; }
    bool ConnectionSharing { get; set; }
    string ProxyHost { get; set; }
    int ProxyPort { get; set; }
    string ProxyUser { get; set; }
    string ProxyPassword { get; set; }
  }
}
