/*
 * Exposes an XMLHttpRequest object to scripts run by the Jurassic JavaScript engine, backed by one
 * MSXML6 ServerXMLHTTP60 COM object created per instance. Every script-visible method and property
 * forwards to that object, so scripts follow its call order: open, optional headers, options and
 * timeouts, send, then status and response members. send unwraps wrapped CLR objects and
 * ArrayBuffers before passing them on. Binary, stream and DOM responses come back wrapped as CLR
 * instances rather than converted to script values. readyState and option constants are also
 * defined on each instance.
 */
using Jurassic;
using Jurassic.Library;
using Microsoft.SqlServer.MSXML6;
using System;
using System.Diagnostics;
using System.Runtime.InteropServices.ComTypes;

namespace WelreRio.SqlServer.SSIS
{
    [DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
    [DebuggerDisplay(@"{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
    public class XMLHttpRequest : ObjectInstance
    {
        private ServerXMLHTTP60Class scriptObject;
        private FunctionInstance onReadyStateChange;

        public XMLHttpRequest(ObjectInstance prototype) : base(prototype)
        {
            // PopulateFunctions registers the JSFunction and JSProperty members on this object
            // before the constant properties are added.
            this.PopulateFunctions();
            this.scriptObject = new ServerXMLHTTP60Class();

            // These readyState constants are the values of the readyState property.
            this["UNSENT"] = 0;
            this["OPENED"] = 1;
            this["HEADERS_RECEIVED"] = 2;
            this["LOADING"] = 3;
            this["DONE"] = 4;

            this["REQUEST_USE_CACHED_COOKIES_ONLY"] = 0;
            this["REQUEST_USE_CACHED_COOKIES"] = 1;
            this["REQUEST_USE_CACHED_PASSPORT_AUTH"] = 2;
            this["REQUEST_USE_CACHED_PASSPORT_PROFILE"] = 3;
            this["REQUEST_AUTOMATIC_DECOMPRESSION"] = 256;
            this["REQUEST_NO_AUTHENTICATION"] = 512;
            this["REQUEST_NO_REDIRECT"] = 4096;
            this["REQUEST_FOLLOW_REDIRECT_POST"] = 8192;
            this["REQUEST_EXCEPTION_ON_REDIRECT_POST"] = 13056;
        }

        /// <summary>
        /// Arguments the script omits arrive as null and are handed to the COM open call unchanged.
        /// </summary>
        [JSFunction(Name = "open")]
        public void Open(string bstrMethod, string bstrUrl, object varAsync = null, object bstrUser = null, object bstrPassword = null)
        {
            this.scriptObject.open(bstrMethod, bstrUrl, varAsync, bstrUser, bstrPassword);
        }

        [JSFunction(Name = "setRequestHeader")]
        public void SetRequestHeader(string bstrHeader, string bstrValue)
        {
            this.scriptObject.setRequestHeader(bstrHeader, bstrValue);
        }

        [JSFunction(Name = "getAllResponseHeaders")]
        public string GetAllResponseHeaders()
        {
            return this.scriptObject.getAllResponseHeaders();
        }

        [JSFunction(Name = "getResponseHeader")]
        public string GetResponseHeader(string bstrHeader)
        {
            return this.scriptObject.getResponseHeader(bstrHeader);
        }

        [JSFunction(Name = "send")]
        public void Send(object varBody)
        {
            // A ClrInstanceWrapper is replaced by its wrapped object and an ArrayBufferInstance by
            // its Buffer; anything else, such as a string, is sent as is.
            object a = varBody;
            var temp = varBody as ClrInstanceWrapper;
            if (temp != null)
                a = temp.WrappedInstance;

            var temp1 = varBody as ArrayBufferInstance;
            if (temp1 != null)
                a = temp1.Buffer;

            this.scriptObject.send(a);
        }

        [JSFunction(Name = "abort")]
        public void Abort()
        {
            this.scriptObject.abort();
        }

        [JSFunction(Name = "setTimeouts")]
        public void SetTimeouts(int resolveTimeout, int connectTimeout, int sendTimeout, int receiveTimeout)
        {
            this.scriptObject.setTimeouts(resolveTimeout, connectTimeout, sendTimeout, receiveTimeout);
        }

        [JSFunction(Name = "waitForResponse")]
        public bool WaitForResponse(object timeoutInSeconds)
        {
            // The timeout is passed untyped, and the COM object's boolean result is returned to
            // the script.
            return this.scriptObject.waitForResponse(timeoutInSeconds);
        }

        [JSFunction(Name = "getOption")]
        public object GetOption(int option)
        {
            // The integer is cast to SERVERXMLHTTP_OPTION without a range check, so an undefined
            // value reaches the COM call as is.
            return this.scriptObject.getOption((SERVERXMLHTTP_OPTION)option);
        }

        [JSFunction(Name = "setOption")]
        public void SetOption(int option, object value)
        {
            this.scriptObject.setOption((SERVERXMLHTTP_OPTION)option, value);
        }

        [JSFunction(Name = "setProxy")]
        public void SetProxy(int proxySetting, object varProxyServer, object varBypassList)
        {
            this.scriptObject.setProxy((SXH_PROXY_SETTING)proxySetting, varProxyServer, varBypassList);
        }

        [JSFunction(Name = "setProxyCredentials")]
        public void SetProxyCredentials(string bstrUserName, string bstrPassword)
        {
            this.scriptObject.setProxyCredentials(bstrUserName, bstrPassword);
        }

        [JSProperty(Name = "onreadystatechange")]
        public FunctionInstance OnReadyStateChange
        {
            get
            {
                return this.onReadyStateChange;
            }
            // Stores the script function for the getter and installs a new
            // OnReadyStateChangeHandler, built from this object and the function, on the COM
            // object. Each assignment replaces the previous handler.
            set
            {
                this.onReadyStateChange = value;
                this.scriptObject.onreadystatechange = new OnReadyStateChangeHandler(this, value);
            }
        }

        [JSProperty(Name = "status")]
        public int Status
        {
            get
            {
                return this.scriptObject.status;
            }
        }

        [JSProperty(Name = "statusText")]
        public string StatusText
        {
            get
            {
                return this.scriptObject.statusText;
            }
        }
        
        [JSProperty(Name = "readyState")]
        public int ReadyState
        {
            get
            {
                return this.scriptObject.readyState;
            }
        }
        
        [JSProperty(Name = "responseBody")]
        public object ResponseBody
        {
            get
            {
                // The as cast yields null when the body is not a byte array, and a wrapper around
                // null is then returned; the stream and XML getters behave the same way.
                byte[] b = this.scriptObject.responseBody as byte[];
                return new ClrInstanceWrapper(this.Engine, b);
            }
        }

        [JSProperty(Name = "responseStream")]
        public object ResponseStream
        {
            get
            {
                IStream s = this.scriptObject.responseStream as IStream;
                return new ClrInstanceWrapper(this.Engine, s);
            }
        }

        [JSProperty(Name = "responseXML")]
        public object ResponseXML
        {
            get
            {
                IXMLDOMDocument d = this.scriptObject.responseXML as IXMLDOMDocument;
                return new ClrInstanceWrapper(this.Engine, d);
            }
        }

        [JSProperty(Name = "responseText")]
        public string ResponseText
        {
            get
            {
                // Unlike the other response members, the text is returned directly as a script
                // string.
                return this.scriptObject.responseText;
            }
        }
    }

}
