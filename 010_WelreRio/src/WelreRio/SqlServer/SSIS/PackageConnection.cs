/*
 * Loads an SSIS package and runs it on a worker thread, with the package found either in the host
 * (the current package) or through a dtexec-style command line built from the connection's
 * settings. GetPackage creates and caches the package; GetObjectFromPackage walks
 * backslash-separated paths through sequences and data-flow pipelines. Execute applies Variables,
 * starts a PackageExecutionContext thread and creates an AutoResetEvent that the thread signals
 * through ThreadFinished. WaitToFinish must follow Execute: it waits on that event, disposes the
 * loaded package and parser, and rethrows any exception caught on the worker thread. Property
 * setters cascade, so changing one setting clears the settings that depend on it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

using Microsoft.SqlServer.Dts;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	#region PackageConnection

	internal class PackageConnection : IPackageConnection
	{
		#region Public Methods

		public PackageConnection ()
		{
		}

		/// <summary>
		/// Called from the worker thread when it ends; the Set wakes the WaitOne in
		/// _WaitForThreadFinish.
		/// </summary>
		public void ThreadFinished ()
		{
			// do not close, this is shared from multiple wait handles
			if (m_eventThreadFinished != null)
				m_eventThreadFinished.Set ();
		}


		#region IPackageConnection Members

		/// <summary>
		/// Loads the package once and caches it in m_package until _ClearObject clears it, for
		/// example after a run or a PackagePath change.
		/// </summary>
		public object GetPackage ()
		{
			if (m_package == null)
			{
				if (Location == PackageConnectionManager.LocationTypes.Current)
				{
					if (m_currentPackage == null)
						throw new ApplicationException (Res.Connections.CouldNotAccessCurrentPackage);

					// The host's package is handed back as is and is never disposed here.
					m_package = m_currentPackage;
				}
				else
				{
					try
					{
						m_parser = new MgdParser ();

						// The parser returns zero on success, so any nonzero result aborts the
						// load.
						if (0 != m_parser.Parse (_GetPkgConnectionString ()))
							throw new Exception (Res.Connections.BadSyntax);

						if (0 != m_parser.ValidateDependencies ())
							throw new Exception (Res.Connections.BadArguments);

						m_package = DtsConvert.ToPackage (m_parser.CreatePackage (false, false));

						// Validate
						if (m_package.Validate (null, null, null, null) != DTSExecResult.Success)
							throw new Exception (Res.Connections.NoValidate);
					}
					catch (Exception)
					{
						// Disposes whatever was built so far, so the next call starts from nothing
						// rather than a half-loaded package.
						_ClearObject ();
						throw;
					}
				}
			}

			return m_package;
		}


		/// <summary>
		/// Each path segment is matched case-insensitively in the current culture. For
		/// "Seq\Flow\Src", "Seq" matches a sequence and the search moves into its executables;
		/// "Flow" matches a task host, and because a segment follows, "Src" is looked up among its
		/// pipeline components. Returns null when no match is recorded.
		/// </summary>
		public object GetObjectFromPackage (string objectPath)
		{
			object objPackageObject = null;

			string[] objectParts = objectPath.Split ('\\');
			Package p = (Package) GetPackage ();
			Executables executables = p.Executables;
			int length = objectParts.Length;
			for (int i = 0; i < length; i++)
			{
				string name = objectParts [i];

				foreach (Executable exec in executables)
				{
					TaskHost th = exec as TaskHost;
					IDTSSequence seq = exec as IDTSSequence;

					if (th != null)
					{
						if (th.Name.Equals (name, StringComparison.CurrentCultureIgnoreCase))
						{
							// Try to find a component in a pipeline. Depth = +1
							if (i + 1 < length)
							{
								MainPipe pipe = th.InnerObject as MainPipe;
								// A task host that is not a data flow cannot hold components, so
								// its children are not searched.
								if (pipe == null)
									break;

								// Keep searching deeper
								i++;
								name = objectParts [i];

								foreach (IDTSComponentMetaData90 comp in pipe.ComponentMetaDataCollection)
								{
									if (comp.Name.Equals (name, StringComparison.CurrentCultureIgnoreCase))
									{
										objPackageObject = comp;
										break;
									}
								}
							}
							else
								objPackageObject = th;
							break;
						}
					}
					else if (seq != null)
					{
						if (seq.Name.Equals (name, StringComparison.CurrentCultureIgnoreCase))
						{
							// Try to find a task in  a sequence. Depth = +1
							if (i + 1 < length)
								executables = seq.Executables;
							else
								objPackageObject = seq;
							break;
						}
					}
				}
			}

			return objPackageObject;
		}

		/// <summary>
		/// Does nothing when the package is the host's own or when a run is already active
		/// (m_context set).
		/// </summary>
		public void Execute ()
		{
			lock (this)
			{
				Package p = (Package) GetPackage ();
				if (!p.Equals (m_currentPackage) && m_context == null)
				{
					// Runs before the thread starts; if a variable is missing or rejects its
					// value, the exception reaches the caller and no thread or context is left
					// behind.
					_SetVariables ();
					m_context = new PackageExecutionContext (this);

					Thread thread = new Thread (new ThreadStart (m_context.Execute));
					if (m_eventThreadFinished != null)
						throw new Exception ("up");
					// The event is created before Start so that ThreadFinished always finds it,
					// even if the thread ends at once; otherwise the wait would never be released.
					m_eventThreadFinished = new AutoResetEvent(false);
					thread.Start ();
				}
			}
		}

		/// <summary>
		/// Blocks until the run ends, then frees the package and parser; with no run active it
		/// returns at once.
		/// </summary>
		public void WaitToFinish ()
		{
			lock (this)
			{
				if (m_context != null)
				{
					_WaitForThreadFinish ();
					_ClearObject ();

					// Read after the wait, because the worker thread writes it before it signals.
					Exception executionException = m_context.ExecutionException;
					m_context = null;

					if (executionException != null)
						throw executionException;
				}
			}
		}

		#endregion // IPackageConnection Members

		#endregion

		#region Properties

		int IPackageConnection.Location
		{
			get
			{
				return (int) Location;
			}
			set
			{
				Location = (PackageConnectionManager.LocationTypes) value;
			}
		}

		/// <summary>
		/// Returns the settings without the two passwords, and also stores the full string,
		/// passwords included, in m_connectionString.
		/// </summary>
		public string ConnectionString
		{
			get
			{
				string strConnectionString =
					string.Concat (
					"Location=", Location.ToString (), ";",
					"ServerName=", ServerName, ";",
					"PackagePath=", PackagePath, ";");

				// Leave out sensitive fields
				m_connectionString = strConnectionString +
					"DecryptPassword=" + DecryptPassword + ";" +
					"ServerPassword=" + ServerPassword;

				return strConnectionString;
			}
			set
			{
				// A nonempty string is parsed by _Construct; an empty one passes only Current and
				// empty values, so every current setting is kept.
				m_connectionString = value;
				if (m_connectionString == null)
					m_connectionString = string.Empty;

				_Construct (PackageConnectionManager.LocationTypes.Current, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
			}
		}

		public PackageConnectionManager.LocationTypes Location
		{
			get
			{
				return m_location;
			}
			set
			{
				// Changing the location clears ServerName, and that clears the user, password and
				// package path that follow from it.
				if (m_location != value)
				{
					m_location = value;
					ServerName = null;
				}
			}
		}

		public string DecryptPassword
		{
			get
			{
				return m_decryptPassword;
			}
			set
			{
				m_decryptPassword = value;
			}
		}

		public string ServerName
		{
			get
			{
				return m_serverName;
			}
			set
			{
				// A new server clears the credentials and the package path, and through
				// PackagePath also the decrypt password and the loaded package.
				if (m_serverName != value)
				{
					m_serverName = value;
					ServerUser = null;
					ServerPassword = null;
					PackagePath = null;
				}
			}
		}

		public string ServerUser
		{
			get
			{
				return m_serverUser;
			}
			set
			{
				m_serverUser = value;
			}
		}

		public string ServerPassword
		{
			get
			{
				return m_serverPassword;
			}
			set
			{
				m_serverPassword = value;
			}
		}

		public string PackagePath
		{
			get
			{
				return m_packagePath;
			}
			set
			{
				// A new path disposes the loaded package, so the next GetPackage reloads from the
				// new location.
				if (m_packagePath != value)
				{
					m_packagePath = value;
					DecryptPassword = null;
					_ClearObject ();
				}
			}
		}

		public Dictionary<string, string> Variables
		{
			get
			{
				return m_vars;
			}
			// The current dictionary is emptied first; passing null leaves it empty, while any
			// other value replaces it, together with that value's own key comparer.
			set
			{
				m_vars.Clear ();
				if (value != null)
					m_vars = value;
			}
		}

		/// <summary>
		/// Holds the parsed input, or the full string rebuilt by the ConnectionString getter.
		/// </summary>
		internal string m_connectionString = string.Empty;
		private PackageConnectionManager.LocationTypes m_location;
		private string m_decryptPassword = string.Empty;
		private string m_serverName = string.Empty;
		private string m_serverUser = string.Empty;
		private string m_serverPassword = string.Empty;
		private string m_packagePath = string.Empty;

		/// <summary>
		/// Set by the caller for Current location; this class never assigns it.
		/// </summary>
		internal Package m_currentPackage;
		private MgdParser m_parser;
		// The "real" package
		private Package m_package;
		private AutoResetEvent m_eventThreadFinished;
		private PackageExecutionContext m_context;
		private Dictionary<string, string> m_vars = new Dictionary<string, string> (StringComparer.CurrentCultureIgnoreCase);

		#endregion

		#region Private Methods

		private void _Construct (
			PackageConnectionManager.LocationTypes location,
			string decryptPassword,
			string serverName,
			string packagePath,
			string serverUser,
			string serverPassword
			)
		{
			if (!string.IsNullOrEmpty (m_connectionString))
			{
				// The order matters: each setter below clears the settings after it in the chain,
				// so Location must go first and DecryptPassword last, or values just read would be
				// erased.
				Location = (PackageConnectionManager.LocationTypes) Enum.Parse (typeof (PackageConnectionManager.LocationTypes), Utils.GetParameter (m_connectionString, "Location", Location));
				ServerName = Utils.GetParameter (m_connectionString, "ServerName", ServerName);
				ServerUser = Utils.GetParameter (m_connectionString, "ServerUser", ServerUser);
				ServerPassword = Utils.GetParameter (m_connectionString, "ServerPassword", ServerPassword);
				PackagePath = Utils.GetParameter (m_connectionString, "PackagePath", PackagePath);
				DecryptPassword = Utils.GetParameter (m_connectionString, "DecryptPassword", DecryptPassword);
			}
			else
			{
				// Current and empty strings mean "keep the existing value".
				Location = PackageConnectionManager.LocationTypes.Current == location ? Location : location;
				ServerName = string.IsNullOrEmpty (serverName) ? ServerName : serverName;
				ServerUser = string.IsNullOrEmpty (serverUser) ? ServerUser : serverUser;
				ServerPassword = string.IsNullOrEmpty (serverPassword) ? ServerPassword : serverPassword;
				PackagePath = string.IsNullOrEmpty (packagePath) ? PackagePath : packagePath;
				DecryptPassword = string.IsNullOrEmpty (decryptPassword) ? DecryptPassword : decryptPassword;
			}
		}

		/// <summary>
		/// For Current location the package belongs to the host and is left alone. Otherwise it
		/// waits for any running thread so the package is not disposed while it executes.
		/// </summary>
		private void _ClearObject ()
		{
			if (Location != PackageConnectionManager.LocationTypes.Current)
			{
				if (m_package != null)
				{
					_WaitForThreadFinish ();
					
					(m_package as IDisposable).Dispose ();
					m_package = null;
				}
			}

			if (m_parser != null)
			{
				m_parser.Dispose ();
				m_parser = null;
			}
		}

		/// <summary>
		/// A null result or any exception from the indexer is reported as VariableNotFound.
		/// </summary>
		private Microsoft.SqlServer.Dts.Runtime.Variable _FindVariableByName (string name)
		{
			Microsoft.SqlServer.Dts.Runtime.Variable v = null;

			try
			{
				v = m_package.Variables [name];

				if (v == null)
					throw new Exception ();
			}
			catch
			{
				throw new Exception (Res.Connections.VariableNotFound);
			}

			return v;
		}

		/// <summary>
		/// Stops at the first failure; entries set before it keep their new values.
		/// </summary>
		private void _SetVariables ()
		{
			foreach (KeyValuePair<string, string> p in Variables)
			{
				Microsoft.SqlServer.Dts.Runtime.Variable v = _FindVariableByName (p.Key);
				try
				{
					v.Value = p.Value;
				}
				catch
				{
					throw new Exception (Res.Connections.BadInputVarValue);
				}
			}
		}

		/// <summary>
		/// Builds dtexec switches. With Sql, path P, server S and user U it yields /SQL "P" /Server
		/// S /User U followed by a trailing space. Dts uses only path and server; /Decrypt is added
		/// for every location when a password is set.
		/// </summary>
		private string _GetPkgConnectionString ()
		{
			string pkgConnectionString = string.Empty;

			switch (Location)
			{
				case PackageConnectionManager.LocationTypes.Sql:
					pkgConnectionString += string.Format ("/SQL \"{0}\" /Server {1} ", PackagePath, ServerName);

					if (!string.IsNullOrEmpty (ServerUser))
						pkgConnectionString += string.Format ("/User {0} ", ServerUser);

					if (!string.IsNullOrEmpty (ServerPassword))
						pkgConnectionString += string.Format ("/Password {0} ", ServerPassword);
					break;

				case PackageConnectionManager.LocationTypes.File:
					pkgConnectionString += string.Format ("/File \"{0}\" ", PackagePath);
					break;

				case PackageConnectionManager.LocationTypes.Dts:
					pkgConnectionString += string.Format ("/Dts \"{0}\" /Server {1} ", PackagePath, ServerName);
					break;

				default:
					throw new ApplicationException ("Unhandled package location");
			}

			if (!string.IsNullOrEmpty (DecryptPassword))
				pkgConnectionString += string.Format ("/Decrypt \"{0}\" ", DecryptPassword);

			return pkgConnectionString;
		}

		/// <summary>
		/// Closes the event and clears the field, so later calls, such as the one from _ClearObject
		/// after WaitToFinish, return at once.
		/// </summary>
		private void _WaitForThreadFinish ()
		{
			if (m_eventThreadFinished != null)
			{
				m_eventThreadFinished.WaitOne ();
				m_eventThreadFinished.Close ();
				m_eventThreadFinished = null;
			}
		}
		#endregion
	}

	#endregion // PackageConnection Class


	#region PackageExecutionContext

	// Separate class for Execute call
	internal sealed class PackageExecutionContext
	{
		#region Public Methods

		/// <summary>
		/// Runs a connection's package on its own thread and keeps any failure so the waiting
		/// thread can rethrow it.
		/// </summary>
		public PackageExecutionContext (PackageConnection connection)
		{
			m_connection = connection;
		}

		
		[MTAThread]
		public void Execute ()
		{
			// Exceptions are caught, not left to escape, so the thread ends normally and
			// ThreadFinished still runs.
			try
			{
				Package p = (Package) m_connection.GetPackage ();
				if (p.Execute () != DTSExecResult.Success)
					throw new Exception (Res.Connections.NoExecute);
			}
			catch (Exception ex)
			{
				ExecutionException = ex;
			}

			// Call it only once at the end
			m_connection.ThreadFinished ();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Written on the worker thread and read by WaitToFinish only after the finish event is
		/// signalled.
		/// </summary>
		public Exception ExecutionException;

		#endregion

		#region Variables

		private PackageConnection m_connection;

		#endregion
	}

	#endregion // PackageExecutionContext Class

}
