/*
 * Opens a tunnel through an HTTP proxy with the CONNECT method. connect opens a socket to the
 * proxy, sends a CONNECT request for the target host and port with optional Basic credentials, and
 * reads the status line, which must carry code 200. It then discards response headers up to the
 * blank line, so the returned socket starts at the tunnelled data. Failures close the streams and
 * socket and are rethrown as ProxyConnectionException with code -2.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace WelreRio.SharpFtp
{
	/// <summary>
	/// HTTP proxy support
	/// </summary>
	class ProxyHTTP : Proxy
	{
		private Logger log = Logger.GetLogger(typeof(ProxyHTTP));

		private const int DEFAULT_PORT		= 80;
		private const int DEFAULT_TIMEOUT	= 20000;

		private int port = DEFAULT_PORT;
		private int timeout = DEFAULT_TIMEOUT;
		private string host;
		private string user;
		private string pass;

		private Socket socket;
	
		/// <summary>
		/// Passing -1 selects the default port 80 and timeout 20000 through the setters.
		/// </summary>
		public ProxyHTTP(string proxyHost, string proxyUser, string proxyPass): this(proxyHost, -1, -1, proxyUser, proxyPass)
		{

		}
		
		public ProxyHTTP(string proxyHost, int proxyPort, string proxyUser, string proxyPass) : this(proxyHost, proxyPort, -1, proxyUser, proxyPass)
		{

		}
		
		public ProxyHTTP(string proxyHost, int proxyPort, int timeout, string proxyUser, string proxyPass) 
		{
			setHost(proxyHost);
			setPort(proxyPort);
			setTimeout(timeout);
			setUser(proxyUser);
			setPass(proxyPass);
		}

		private void connectToProxy()
		{
			int timeoutFinal = getTimeout();
			socket = Util.CreateSocket(getHost(), getPort(), timeoutFinal);
			if (timeoutFinal > 0)
			{
				socket.setSoTimeout(timeoutFinal);
			}
		}
		
		public Socket connect(string host, int port)
		{
			ProxyConnectionException t = null;
			Stream outStream = null;
			Stream inStream = null;
			
			try
			{
				connectToProxy();
				outStream = socket.getOutputStream();
				inStream = socket.getInputStream();
				
				_write(Util.getBytes("CONNECT " + host + ":" + port + " HTTP/1.0\r\n"));
				
				// The header is sent only when both user and password are non-empty; its value is
				// Base64 of the UTF-8 bytes of "user:pass".
				if (!string.IsNullOrEmpty(user) && !string.IsNullOrEmpty(pass))
				{
					string code = Convert.ToBase64String(Util.getBytesUTF8(user + ":" + pass));
					
					_write(Util.getBytes("Proxy-Authorization: Basic "));
					_write(Util.getBytes(code));
					_write(Util.getBytes("\r\n"));
					
					
				}
				// An empty line ends the HTTP request headers.
				_write(Util.getBytes("\r\n"));
				outStream.Flush();
				int c = 0;
				StringBuilder reply = new StringBuilder();
				// Collects the status line up to CRLF. A CR followed by anything other than LF
				// drops both bytes, and reaching end of stream first fails with IOException.
				while (c >= 0)
				{
					c = inStream.ReadByte();
					if (c != '\r')
						reply.Append((char)c);
					else
					{
						c = inStream.ReadByte();
						if (c == '\n')
							break;
					}
				}
				if (c < 0)
					throw new IOException();
				string response = reply.ToString();
				string reason = "Unknown reason";
				int code2 = -1;

				try
				{
					// Splits the status line on its first two spaces: "HTTP/1.0 200 Connection
					// established" gives code 200 and reason "Connection established". A line that
					// does not parse leaves code -1, which the check below rejects with "Unknown
					// reason".
					c = response.IndexOf(' ');
					int d = response.IndexOf(' ', c + 1);
					code2 = int.Parse(response.Substring(c + 1, d - (c + 1)));
					reason = response.Substring(d + 1);
				}
				catch (Exception)
				{
				}
				
				if (code2 != 200)
					throw new IOException("proxy error: " + reason);
				
				
				// Skips up to a blank line.
				// It is because response may contain a header
				int len = 0;
				// Each pass reads one header line and counts its bytes other than CR. The loop
				// stops at the first empty line, so the caller's first read starts after the
				// headers.
				do
				{
					len = 0;
					while (c >= 0)
					{
						c = inStream.ReadByte();
						if (c != '\r')
							len++;
						else
						{
							c = inStream.ReadByte();
							if (c == '\n')
								break;
						}
					}
					if (c < 0)
						throw new IOException();
				} while (len != 0);

				 
			}

			catch(IOException e)
			{
				t = new ProxyConnectionException(-2, "HTTP - IOException: " + e.Message);
			}
			catch(Exception e)
			{
				t = new ProxyConnectionException(-2, "HTTP - Exception: "+e.Message); 
			}
			// Close errors are swallowed, including null streams when reaching the proxy failed,
			// so the wrapped exception is the one rethrown.
			if (t != null)
			{
				try
				{
					outStream.Close();
					inStream.Close();
					socket.close();
				}
				catch (Exception)
				{
				}
				throw t;
			}
			return socket;
		}
		
		public Socket bind(IPEndPoint isa)
		{
			throw new NotSupportedException();
		}
		
		public string getHost()
		{
			return host;
		}
		
		public void setHost(string host)
		{
			this.host = host;
		}

		public int getPort()
		{
			return port;
		}

		public void setPort(int port)
		{
			if (port > 0)
				this.port = port;
			else
				this.port = DEFAULT_PORT;
		}
				
		
		public string getUser()
		{
			return user;
		}
		
		
		public void setUser(string user) 
		{
			this.user = user;
		}
		
		public string getPass()
		{
			return pass;
		}
		
		public void setPass(string pass) 
		{
			this.pass = pass;
		}
		
		public int getTimeout()
		{
			return timeout;
		}
		
		public void setTimeout(int timeout)
		{
			if (timeout > 0)
				this.timeout = timeout;
			else
				this.timeout = DEFAULT_TIMEOUT;
		}
		
		public IPEndPoint getBindAddress() 
		{
			return null;
		}
		
		public IPEndPoint getProxyAddress() 
		{
			return new IPEndPoint(InetAddress.getByName(getHost()).addr, getPort());
		}

		#region helper functions

		private void _write(byte[] data)
		{
			socket.getOutputStream().Write(data, 0, data.Length);
		}

		#endregion
	}

}
