/*
 * Opens a connection through an FTP proxy. connect opens a socket to the proxy, reads its greeting
 * through an FTP connection object, and logs in when a user is set. For Site or Open proxies it
 * then writes a SITE or OPEN command naming the target host and port. The socket is returned to
 * the caller; any failure closes it and is rethrown as a ProxyConnectionException with code -2.
 * Binding is not supported.
 */
using System;
using System.IO;
using System.Net;

namespace WelreRio.SharpFtp
{
	/// <summary>
	/// FTP proxy support
	/// </summary>
	class ProxyFTP : Proxy
	{
		/// <summary>
		/// Selects what is written after login: User sends nothing more, Site sends SITE, Open
		/// sends OPEN.
		/// </summary>
		public enum ProxyType
		{
			User,
			Site,
			Open
		}
		
		private Logger log = Logger.GetLogger(typeof(ProxyHTTP));

		private const int DEFAULT_PORT		= 21;
		private const int DEFAULT_TIMEOUT	= 20000;
		
		
		private ProxyType proxyType;
		private int port = DEFAULT_PORT;
		private int timeout = DEFAULT_TIMEOUT;
		private string host;
		private string user;
		private string pass;
		
		private Socket socket;
		
		public ProxyFTP(ProxyType proxyType, string proxyHost, int proxyPort, int timeout, string proxyUser, string proxyPass) 
		{
			setProxyType(proxyType);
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
			try
			{
				connectToProxy();
				
				SocketProvider sp = new SocketProvider(socket, false);
				FTPConnection fc = new NormalFTPConnection();
				fc.socketProvider = sp;
				// The proxy must greet with 220 before any command is sent; any other code fails
				// the connect.
				Reply reply = ReplyWorkerContext.readReply(sp);
				if (reply.getReplyCode() != "220")
				{
					throw new IOException("Invalid proxy response");
				}
				bool mustIsssuePass = false;
				if (!string.IsNullOrEmpty(getUser()))
				{
					reply = fc.sendCommand(new Command("USER", new string[]{getUser()}));
					// 230 means the user alone was accepted; 331 asks for a password; any other
					// code fails. With no user set, both USER and PASS are skipped.
					switch (reply.getReplyCode())
					{
						case "230":
							mustIsssuePass = false;
							break;
						case "331":
							mustIsssuePass = true;
							break;
						default:
							throw new IOException("Proxy authentication failed");
					}
				}
				if (mustIsssuePass)
				{
					reply = fc.sendCommand(new Command("PASS", new string[]{getPass()}));
					if (reply.getReplyCode() != "230")
					{
						throw new IOException("Proxy authentication failed");
					}
				}
				
				if (proxyType == ProxyType.Site)
				{
					// Written straight to the socket; no reply to this command is read here, so
					// any answer is left for the caller to read.
					_write(Util.getBytes("SITE " + host + ":" + port + "\r\n"));
				}
				else if (proxyType == ProxyType.Open)
				{
					_write(Util.getBytes("OPEN " + host + ":" + port + "\r\n"));
				}
			}
			catch(IOException e)
			{
				t = new ProxyConnectionException(-2, "FTP - IOException: " + e.Message);
			}
			catch(Exception e)
			{
				t = new ProxyConnectionException(-2, "FTP - Exception: "+e.Message);
			}
			// Close errors are swallowed, including when the socket was never opened, so the
			// wrapped exception is the one the caller sees.
			if (t != null)
			{
				try
				{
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
		
		public ProxyType getProxyType() 
		{
			return proxyType;
		}

		public void setProxyType(ProxyType proxyType)
		{
			this.proxyType = proxyType;	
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
			// Zero or negative ports fall back to 21; setTimeout likewise maps non-positive values
			// to 20000.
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
						
		public System.Net.IPEndPoint getBindAddress() 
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
