/*
 * Wraps an SSIS HttpClientConnection for script, forwarding methods and properties to it one for
 * one. Results such as downloaded data and read streams come back as raw CLR objects. The
 * array-typed setters cast the incoming value directly instead of unwrapping it through
 * TypeUtilities as the FTP wrappers do. clone is the one method that builds new script objects: it
 * wraps the connection's Clone() result and pairs that wrapper with a fresh
 * JavaScriptHTTPConnectionConstructor.
 */
using System;
using Microsoft.SqlServer.Dts.Runtime;
using Jurassic;
using Jurassic.Library;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Exposes an HTTP Connection Manager to JavaScript.
    /// </summary>
    [System.Diagnostics.DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
    [System.Diagnostics.DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
    public class JavaScriptHTTPConnection : ObjectInstance
    {
        /// <summary>
        /// The only state; all members act on it directly.
        /// </summary>
        HttpClientConnection connection;

        internal JavaScriptHTTPConnection(ScriptEngine engine, HttpClientConnection httpConnection) : base(engine)
        {
            connection = httpConnection;
            PopulateFunctions();
        }

        [JSFunction(Name = "clone")]
        public JavaScriptHTTPConnection Clone()
        {
            // Wraps the result of the connection's Clone(), then builds a constructor function
            // with that wrapper as its instance prototype before returning the wrapper.
            JavaScriptHTTPConnection javaScriptHTTPConnection = new JavaScriptHTTPConnection(Engine, connection.Clone()); 
            JavaScriptHTTPConnectionConstructor javaScriptHTTPConnectionConstructor = new JavaScriptHTTPConnectionConstructor(Engine, javaScriptHTTPConnection);
            return javaScriptHTTPConnection;
        }

        [JSFunction(Name = "downloadData")]
        public object DownloadData()
        {
            // Returned as the connection gives it, with no conversion to a script value.
            return connection.DownloadData();
        }

        [JSFunction(Name = "downloadFile")]
        public void DownloadFile(string fileName, bool OverwriteDestination)
        {
            connection.DownloadFile(fileName, OverwriteDestination);
        }

        [JSFunction(Name = "getProxyPassword")]
        public string GetProxyPassword()
        {
            // The only read path for the proxy password, because the proxyPassword property has a
            // setter only.
            return connection.GetProxyPassword();
        }

        [JSFunction(Name = "getServerPassword")]
        public string GetServerPassword()
        {
            // Likewise the only read path for the server password, because serverPassword has a
            // setter only.
            return connection.GetServerPassword();
        }

        [JSFunction(Name = "openRead")]
        public object OpenRead()
        {
            // The stream is returned raw, with no wrapping.
            return connection.OpenRead();
        }

        [JSProperty(Name = "certificate", IsConfigurable = false)]
        public object Certificate
        {
            get
            {
                return connection.Certificate;
            }
            set
            {
                // Cast straight to byte[] with no TypeUtilities unwrapping, so the value must
                // already arrive as a CLR byte array, such as one read from certificate. Any other
                // type throws InvalidCastException.
                connection.Certificate = (byte[])value;
            }
        }

        [JSProperty(Name = "certificateIdentifier", IsConfigurable = false)]
        public string CertificateIdentifier
        {
            get
            {
                return connection.CertificateIdentifier;
            }
            set
            {
                connection.CertificateIdentifier = value;   
            }
        }

        [JSProperty(Name = "timeout", IsConfigurable = false)]
        public int Timeout
        {
            get
            {
                return connection.Timeout;
            }
            set
            {
                connection.Timeout = value;
            }
        }

        [JSProperty(Name = "proxyDomain", IsConfigurable = false)]
        public string ProxyDomain
        {
            get
            {
                return connection.ProxyDomain;
            }
            set
            {
                connection.ProxyDomain = value;
            }
        }

        [JSProperty(Name = "proxyPassword", IsConfigurable = false)]
        public string ProxyPassword
        {
            set
            {
                // Setter only; read the value back with getProxyPassword.
                connection.ProxyPassword = value;
            }
        }

        [JSProperty(Name = "proxyUserName", IsConfigurable = false)]
        public string ProxyUserName
        {
            get
            {
                return connection.ProxyUserName;
            }
            set
            {
                connection.ProxyUserName = value;
            }
        }

        [JSProperty(Name = "useProxyCredentials", IsConfigurable = false)]
        public bool UseProxyCredentials
        {
            get
            {
                return connection.UseProxyCredentials;
            }
            set
            {
                connection.UseProxyCredentials = value;
            }
        }

        [JSProperty(Name = "proxyBypassList", IsConfigurable = false)]
        public object ProxyBypassList
        {
            get
            {
                return connection.ProxyBypassList;
            }
            set
            {
                // Uses the same direct cast as certificate, here to string[].
                connection.ProxyBypassList = (string[])value;
            }
        }

        [JSProperty(Name = "bypassProxyOnLocal", IsConfigurable = false)]
        public bool BypassProxyOnLocal
        {
            get
            {
                return connection.BypassProxyOnLocal;
            }
            set
            {
                connection.BypassProxyOnLocal = value;
            }
        }

        [JSProperty(Name = "proxyURL", IsConfigurable = false)]
        public string ProxyURL
        {
            get
            {
                return connection.ProxyURL;
            }
            set
            {
                connection.ProxyURL = value;
            }
        }

        [JSProperty(Name = "useProxy", IsConfigurable = false)]
        public bool UseProxy
        {
            get
            {
                return connection.UseProxy;
            }
            set
            {
                connection.UseProxy = value;
            }
        }

        [JSProperty(Name = "serverDomain", IsConfigurable = false)]
        public string ServerDomain
        {
            get
            {
                return connection.ServerDomain;
            }
            set
            {
                connection.ServerDomain = value;
            }
        }

        [JSProperty(Name = "serverPassword", IsConfigurable = false)]
        public string ServerPassword
        {
            set
            {
                // Setter only; read the value back with getServerPassword.
                connection.ServerPassword = value;
            }
        }

        [JSProperty(Name = "serverUserName", IsConfigurable = false)]
        public string ServerUserName
        {
            get
            {
                return connection.ServerUserName;
            }
            set
            {
                connection.ServerUserName = value;
            }
        }

        [JSProperty(Name = "useServerCredentials", IsConfigurable = false)]
        public bool UseServerCredentials
        {
            get
            {
                return connection.UseServerCredentials;
            }
            set
            {
                connection.UseServerCredentials = value;
            }
        }

        [JSProperty(Name = "serverURL", IsConfigurable = false)]
        public string ServerURL
        {
            get
            {
                return connection.ServerURL;
            }
            set
            {
                connection.ServerURL = value;
            }
        }

        [JSProperty(Name = "useSecureConnection", IsConfigurable = false)]
        public bool UseSecureConnection
        {
            get
            {
                return connection.UseSecureConnection;
            }
            set
            {
                connection.UseSecureConnection = value;
            }
        }

        [JSProperty(Name = "chunkSize", IsConfigurable = false)]
        public int ChunkSize
        {
            get
            {
                return connection.ChunkSize;
            }
            set
            {
                connection.ChunkSize = value;
            }
        }
    }

    public class JavaScriptHTTPConnectionConstructor : ClrFunction
    {
        /// <summary>
        /// Follows the same pattern as the FTP constructors: a ClrFunction on the engine's Function
        /// prototype with the given wrapper as its instance prototype.
        /// </summary>
        internal JavaScriptHTTPConnectionConstructor(ScriptEngine engine, JavaScriptHTTPConnection instancePrototype) : base(engine.Function.InstancePrototype, af.S.A.bme(-516248761), instancePrototype)
        {
        }
    }
}
