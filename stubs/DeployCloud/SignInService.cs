// Stand-in for the cloud sign-in service of the deploy command: answers every request on loopback with 401 Unauthorized.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace DeployCloud
{
    /// <summary>
    /// Listens on a free loopback port; every sign-in, token refresh or other call is refused, as no account
    /// can be had. Each request's method, path and body are kept, in order.
    /// </summary>
    public sealed class SignInService : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly Thread thread;
        readonly List<string> requests = new List<string>();

        public SignInService()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(BaseUrl);
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true };
            thread.Start();
        }

        /// <summary>Base address to give the client in place of the cloud's.</summary>
        public string BaseUrl { get; }

        /// <summary>"METHOD /path body" of each request received.</summary>
        public string[] Requests
        {
            get { lock (requests) return requests.ToArray(); }
        }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (HttpListenerException) { return; }
                catch (ObjectDisposedException) { return; }

                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();
                lock (requests) requests.Add(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " " + body);

                var answer = Encoding.UTF8.GetBytes("{\"status\":401,\"title\":\"Unauthorized\",\"detail\":\"Sign-in refused.\"}");
                context.Response.StatusCode = 401;
                context.Response.ContentType = "application/json";
                context.Response.ContentLength64 = answer.Length;
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
