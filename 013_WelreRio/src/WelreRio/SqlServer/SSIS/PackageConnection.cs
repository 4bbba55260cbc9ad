/*
 * Holds where an SSIS package is found (the running package, a SQL Server, a file, msdb or the
 * SSIS catalog), loads that package when first asked, finds tasks and data-flow components in it
 * by path, and runs it on a worker thread. GetPackage keeps the loaded package in extPackage.
 * Execute writes the Variables entries into it and starts a PackageExecutionContext thread, which
 * calls ThreadFinished to signal the finished event. WaitToFinish blocks on that event, releases
 * the package and rethrows any error from the run. The setters cascade: a new Location clears
 * ServerName, a new ServerName clears the user, server password and path, and a new path clears
 * the decryption password and releases the loaded package.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using System.Data.SqlClient;
using Microsoft.SqlServer.Management.IntegrationServices;
using ICSharpCode.SharpZipLib.Zip;

namespace WelreRio.SqlServer.SSIS
{
	//---------------------------------------------------------------------
	// PackageConnection
	//---------------------------------------------------------------------
	internal sealed class PackageConnection : IPackageConnection
	{
		// Private members
        private PackageConnectionManager.LocationTypes	loc						= PackageConnectionManager.LocationTypes.Current;
		/// <summary>
		/// Set by the setter, and also by the getter, which stores the full form with both
		/// passwords; AcquireConnection copies new connections from it.
		/// </summary>
		internal string									m_connectionString		= string.Empty;
		/// <summary>
		/// The package this connection runs inside, filled in by the connection manager. It is used
		/// when Location is Current, and Execute compares against it to avoid running that package.
		/// </summary>
		internal Package								m_currentPackage		= null;
		/// <summary>
		/// Package returned by GetPackage; null until the first call and again after
		/// ReleasePackage.
		/// </summary>
		private Package									extPackage				= null;
		/// <summary>
		/// Created by Execute just before the worker starts and signalled by ThreadFinished.
		/// WaitThreadToFinish closes it and sets it back to null, so a non-null value means a run
		/// was started and nobody has waited for it yet.
		/// </summary>
		private AutoResetEvent							finished				= null;
		/// <summary>
		/// Non-null from Execute until WaitToFinish; while it is set, a further Execute does
		/// nothing.
		/// </summary>
		private PackageExecutionContext					packageExecContext		= null;
		private string									decryptPwd				= string.Empty;
		private string									serverName				= string.Empty;
		private string									serverUser				= string.Empty;
		private string									serverPwd				= string.Empty;
		private string									extPackagePath			= string.Empty;
        /// <summary>
        /// Variable name to string value, written into the package before each run. Names compare
        /// case-insensitively only while this default dictionary is in place, because the Variables
        /// setter can swap in another instance.
        /// </summary>
        private Dictionary<string, string>              varInput                = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);


        #region Methods
        //---------------------------------------------------------------------
        // ThreadFinished
        //---------------------------------------------------------------------
        public void ThreadFinished()
		{
			// Runs on the worker thread at the end of a run and wakes the thread blocked in
			// WaitThreadToFinish.
			if (finished != null)
				finished.Set();
		}


		//---------------------------------------------------------------------
		// GetPackage
		//---------------------------------------------------------------------
		public object GetPackage()
		{
			// Once a package is cached it is returned without reloading, until a new PackagePath
			// or ReleasePackage clears it.
			if (extPackage == null)
			{
				// Current takes the package this connection runs inside, so the connection manager
				// must have set m_currentPackage first.
				if (Location == PackageConnectionManager.LocationTypes.Current)
				{
					if (m_currentPackage == null)
						throw new ApplicationException(Res.Connections.CouldNotAccessCurrentPackage);

					extPackage = m_currentPackage;
				}
				else if (Location == PackageConnectionManager.LocationTypes.ISServer)
				{
					// Analyze package path
					if (string.IsNullOrEmpty(PackagePath))
						throw new Exception(Res.Connections.MissingPackagePath);

					// The catalog is reached over a SQL connection. A missing zip entry comes back
					// as null and is turned into the load error below.
					extPackage = GetPackageFromIS(PackagePath);
					
					// If (for whatever reason) the package could not be loaded, an exception is thrown
					if (extPackage == null)
						throw new Exception(string.Format(Res.Connections.CouldNotLoadExternalPackage_1P, FullPathToPackage));
				}
				else
				{
					// Sql, File and Dts go through the parser. That method sets extPackage or
					// throws, and GetMgdDependencies throws for any other location.
					LoadPackageFromStorage();
				}
			}

			return extPackage;
		}

        //---------------------------------------------------------------------
        // GetPackageFromIS
        //---------------------------------------------------------------------
        private Package GetPackageFromIS(string packagePath)
        {
            // The path must split into exactly four parts: catalog, folder, project and package
            // entry name. Empty parts are dropped, so "\SSISDB\Sales\Load\Main.dtsx" still gives
            // four.
            string[] pathElements = packagePath.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
            if (pathElements.Length != 4)
                throw new Exception(Res.Connections.InvalidPackagePathISServer);

            // The connection stays open until the project bytes have been read.
            using (SqlConnection sqlConn = new SqlConnection(BuildISConnectionString()))
                return LoadPackageFromIS(GetProjectInfo(sqlConn, pathElements[0], pathElements[1], pathElements[2]), pathElements[3]);
        }

        //---------------------------------------------------------------------
        // GetProjectInfo
        //---------------------------------------------------------------------
        private ProjectInfo GetProjectInfo(SqlConnection sqlConn, string catalogName, string folderName, string projectName)
        {
            // Walks catalog, folder and project by name on the server this connection points to.
            IntegrationServices isServer = new IntegrationServices(sqlConn);
            return isServer.Catalogs[catalogName].Folders[folderName].Projects[projectName];
        }

        //---------------------------------------------------------------------
        // BuildISConnectionString
        //---------------------------------------------------------------------
        private string BuildISConnectionString()
        {
            // With no server name set, DataSource keeps the builder's default.
            SqlConnectionStringBuilder connStrBuilder = new SqlConnectionStringBuilder();

            if (!string.IsNullOrEmpty(ServerName))
                connStrBuilder.DataSource = ServerName;

            // A user name alone selects SQL Server authentication, and ServerPassword is passed as
            // it stands, even if empty.
            if (!string.IsNullOrEmpty(ServerUser))
            {
                // Use SQL Server authentication
                connStrBuilder.IntegratedSecurity = false;
                connStrBuilder.UserID = ServerUser;
                connStrBuilder.Password = ServerPassword;
            }
            else
            {
                // Use Windows authentication
                connStrBuilder.IntegratedSecurity = true;
            }

            return connStrBuilder.ToString();
        }

        //---------------------------------------------------------------------
        // LoadPackageFromIS
        //---------------------------------------------------------------------
        private static Package LoadPackageFromIS(ProjectInfo projInfo, string packageName)
        {
            // The project bytes are opened as a zip archive, and the package is read from the
            // entry named by the fourth path element.
            using (MemoryStream ms = new MemoryStream(projInfo.GetProjectBytes()))
            using (ZipFile zipFile = new ZipFile(ms))
            {
                // A missing entry gives null rather than an exception; GetPackage reports it with
                // the full path.
                ZipEntry packageEntry = zipFile.GetEntry(packageName);
                if (packageEntry == null)
                    return null;

                using (Stream stream = zipFile.GetInputStream(packageEntry))
                {
                    // The entry is read whole as text with StreamReader's default encoding
                    // detection, then loaded as package XML.
                    string packageXml = new StreamReader(stream).ReadToEnd();

                    Package package = new Package();
                    package.LoadFromXML(packageXml, null);
                    return package;
                }
            }
        }
        #endregion


        //---------------------------------------------------------------------
        // LoadPackageFromStorage
        //---------------------------------------------------------------------
        private void LoadPackageFromStorage()
		{
			// Analyze package path
			if (string.IsNullOrEmpty(PackagePath))
				throw new Exception(Res.Connections.MissingPackagePath);

			// Both Parse and ValidateDependencies must return 0; any other code becomes the
			// BadSyntax or BadArguments exception.
			using (MgdParser parser = new MgdParser())
			{
				if (parser.Parse(GetMgdDependencies()) != 0)
					throw new Exception(Res.Connections.BadSyntax);

				if (parser.ValidateDependencies() != 0)
					throw new Exception(Res.Connections.BadArguments);

				try
				{
                    // The parser's result is cast to the native package interface and wrapped as a
                    // managed Package. Any failure is rethrown with the location text, keeping the
                    // original as the inner exception.
                    extPackage = DtsConvert.GetWrapper((Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSPackage100)(object)parser.CreatePackage(false, false));
				}
				catch (Exception ex)
				{
					throw new Exception(string.Format(Res.Connections.CouldNotLoadExternalPackage_1P, FullPathToPackage), ex);
				}
            }
        }


        //---------------------------------------------------------------------
        // GetObjectFromPackage
        //---------------------------------------------------------------------
        public object GetObjectFromPackage(string path)
        {
            // Stays null when nothing matches, so callers get null rather than an exception.
            object obj = null;

            // For example "Seq\Load\Source": a sequence container, then a data-flow task inside
            // it, then a component of that task.
            string[] pathElements = path.Split(new char[] { '\\' });
            // Calling GetPackage here loads the package if it is not loaded yet.
            Executables pkgExecs = ((Package)GetPackage()).Executables;

            // The loop variable i is also moved forward inside the loop when a component name is
            // consumed.
            for (int i = 0, nPathElements = pathElements.Length; i < nPathElements; i++)
            {
                string pkgElemName = pathElements[i];

                ExecutableEnumerator enumExecs = pkgExecs.GetEnumerator();
                while (enumExecs.MoveNext())
                {
                    // Task host
                    if (enumExecs.Current is TaskHost)
                    {
                        TaskHost taskHost = (TaskHost)enumExecs.Current;
                        // Names are compared ignoring case under the current culture, and the
                        // first match at each level wins.
                        if (!taskHost.Name.Equals(pkgElemName, StringComparison.CurrentCultureIgnoreCase))
                            continue;

                        // If this is not the last
                        if (i + 1 < nPathElements)
                        {
                            // Only a data-flow task can hold a further element. For any other task
                            // the search at this level stops, and the outer loop tries the next
                            // element against the same executables.
                            MainPipe mainPipe = taskHost.InnerObject as MainPipe;
                            if (mainPipe == null)
                                break;

                            // The next element is taken as a component name. Any elements after it
                            // are matched by the outer loop against the same executables
                            // collection.
                            pkgElemName = pathElements[++i];
                            foreach (IDTSComponentMetaData100 comp in ((IDTSPipeline100)mainPipe).ComponentMetaDataCollection)
                            {
                                if (comp.Name.Equals(pkgElemName, StringComparison.CurrentCultureIgnoreCase))
                                {
                                    obj = comp;
                                    break;
                                }
                            }

                            break;
                        }
                        else
                        {
                            obj = taskHost;
                            break;
                        }
                    }
                    // Sequence container
                    else if (enumExecs.Current is IDTSSequence)
                    {
                        // A sequence container is matched by name, like a task.
                        IDTSSequence sequence = (IDTSSequence)enumExecs.Current;
                        if (!sequence.Name.Equals(pkgElemName, StringComparison.CurrentCultureIgnoreCase))
                            continue;

                        // If this is not the last
                        if (i + 1 < nPathElements)
                        {
                            // Descends into the container, so the next element is searched among
                            // its executables.
                            pkgExecs = sequence.Executables;
                            break;
                        }
                        else
                        {
                            obj = sequence;
                            break;
                        }
                    }
                }
            }

            // Whatever matched last, a TaskHost, an IDTSSequence or a component's metadata, or
            // null.
            return obj;
        }


        //---------------------------------------------------------------------
        // Execute
        //---------------------------------------------------------------------
        public void Execute()
        {
            // Shares the instance lock with WaitToFinish, so a start and a wait never overlap.
            lock (this)
            {
                // Returns without running when the resolved package is the one this connection
                // runs inside, or when an earlier run has not been waited for. GetPackage is
                // called first, so this also loads the package.
                if (GetPackage().Equals(m_currentPackage) || packageExecContext != null)
                {
                    return;
                }

                // Input variables are applied before the thread starts; a bad name or value throws
                // here before the execution context is set, so a later Execute runs again.
                SetVariablesInput();

                // The context keeps this connection so its worker can fetch the package and signal
                // back.
                packageExecContext = new PackageExecutionContext(this);

                Thread execThread = new Thread(packageExecContext.Execute);
                // An event left from an unwaited run stops the start with an exception.
                if (finished != null)
                    throw new Exception("Operation still running. Try again later.");
                // The event exists before Start, so ThreadFinished on the new thread always finds
                // it.
                finished = new AutoResetEvent(false);
                execThread.Start();
            }
        }


		//---------------------------------------------------------------------
		// WaitToFinish
		//---------------------------------------------------------------------
		public void WaitToFinish()
		{
			// Same lock as Execute, so an Execute arriving during the wait is held until the wait
			// is over.
			lock (this)
			{
				// Nothing was started, or the run was already collected.
				if (packageExecContext == null)
					return;

				// Blocks until the worker signals, then disposes an external package, so the next
				// run loads a fresh copy and variables are applied again.
				WaitThreadToFinish();
				ReleasePackage();

				// The error stored by the worker is read after the state is reset and rethrown on
				// this thread, so a failed run can be started again.
				Exception ex = packageExecContext.ExecutionException;
				packageExecContext = null;

				if (ex != null)
					throw ex;
			}
		}

        //---------------------------------------------------------------------
        // LocationProp
        //---------------------------------------------------------------------
        int IPackageConnection.Location
        {
            // The int follows the enum order, Current = 0 through ISServer = 4, and goes through
            // the Location setter, so the same cascade applies.
            get { return (int)Location; }
            set { Location = (PackageConnectionManager.LocationTypes)value; }
        }

        //---------------------------------------------------------------------
        // ConnectionString
        //---------------------------------------------------------------------
        public string ConnectionString
		{
			get
			{
                // The returned form omits passwords, e.g.
                // Location=File;Path="";ServerUserName="";File="C:\p.dtsx";
                string next = "Location=" + Location +
				    ";Path=\"" + ServerName +
				    "\";ServerUserName=\"" + ServerUser +
				    "\";File=\"" + PackagePath + "\";";
                
				// Reading the string also stores a form with both passwords, which
				// AcquireConnection uses to copy settings into new connections.
				m_connectionString = next +
				    "pwd=\"" + DecryptPassword + "\"" +
				    ";ServerPwd=\"" + ServerPassword;

                return next;
            }
			set
			{
				// Null becomes empty. An empty string reaches the else branch with empty inputs
				// and Current, which keeps every current value.
				m_connectionString = value;
                if (m_connectionString == null)
                    m_connectionString = string.Empty;

                // Load from m_connectionString
                InitFromConnectionString(
                    PackageConnectionManager.LocationTypes.Current, 
                    string.Empty, 
                    string.Empty, 
                    string.Empty, 
                    string.Empty, 
                    string.Empty);
			}

        }

        //---------------------------------------------------------------------
        // Location
        //---------------------------------------------------------------------
        public PackageConnectionManager.LocationTypes Location
		{
			get { return loc; }
			// Clearing ServerName cascades to user, server password, path, decryption password and
			// the loaded package, but only when the name was not already null.
			set { if (loc != value) { loc = value; ServerName = null; } }
		}

		//---------------------------------------------------------------------
		// DecryptPassword
		//---------------------------------------------------------------------
		public string DecryptPassword
		{
			get { return decryptPwd; }
			set { decryptPwd = value; }
		}

		//---------------------------------------------------------------------
		// ServerName
		//---------------------------------------------------------------------
		public string ServerName
		{
			get { return serverName; }
			set
			{
				// Only a real change clears the dependent settings; assigning the same name keeps
				// them.
				if (serverName != value)
				{
					serverName		 = value;
					ServerUser		 = null;
					ServerPassword	 = null;
					PackagePath		 = null;
				}
			}
		}

		//---------------------------------------------------------------------
		// Username
		//---------------------------------------------------------------------
		public string ServerUser
		{
			get { return serverUser; }
			set { serverUser = value; }
		}

		//---------------------------------------------------------------------
		// ServerPassword
		//---------------------------------------------------------------------
		public string ServerPassword
		{
			get { return serverPwd; }
			set { serverPwd = value; }
		}

		//---------------------------------------------------------------------
		// PackagePath
		//---------------------------------------------------------------------
		public string PackagePath
		{
			get { return extPackagePath; }
			// A new path drops the decryption password and releases the loaded external package;
			// ReleasePackage never disposes the running package.
			set { if (extPackagePath != value) { extPackagePath = value; DecryptPassword = null; ReleasePackage(); } }
		}

		//---------------------------------------------------------------------
		// EscPackagePath
		//---------------------------------------------------------------------
		private string EscPackagePath
		{
			// Backslashes are doubled for the parser string, e.g. C:\pkgs\a.dtsx becomes
			// C:\\pkgs\\a.dtsx; null counts as empty.
			get { return (PackagePath ?? string.Empty).Replace(@"\", @"\\"); }
		}

		//---------------------------------------------------------------------
		// Variables
		//---------------------------------------------------------------------
		public Dictionary<string, string> Variables
        {
            get { return varInput; }
            // Clears the current dictionary, then adopts the given instance itself, comparer
            // included; null leaves an empty dictionary.
            set { varInput.Clear(); if(value != null) varInput = value; }
        }

        //---------------------------------------------------------------------
        // InitFromConnectionString
        //---------------------------------------------------------------------
        private void InitFromConnectionString(PackageConnectionManager.LocationTypes inLoc, string inDecryptPwd,
            string inServerName, string inExtPkgPath, string inServerUser, string inServerPassword)
        {
            // A non-empty stored string wins over the arguments.
            if (!string.IsNullOrEmpty(m_connectionString))
            {
                // Load properties from m_connectionString
                Location = (PackageConnectionManager.LocationTypes)Enum.Parse(typeof(PackageConnectionManager.LocationTypes),
                    Utils.GetParameter(m_connectionString, "Location", Location));
                // Each read falls back to the current value when the key is absent; the quotes that the
                // getter puts around each value are taken off.
                ServerName = Utils.GetParameter(m_connectionString, "Path", ServerName).Trim('"');
                // Set after ServerName, whose setter clears user, server password and path when
                // the name changes.
                ServerUser = Utils.GetParameter(m_connectionString, "ServerUserName", ServerUser).Trim('"');
                ServerPassword = Utils.GetParameter(m_connectionString, "ServerPwd", ServerPassword).Trim('"');
                PackagePath = Utils.GetParameter(m_connectionString, "File", PackagePath).Trim('"');
                // After the path, whose setter clears it.
                DecryptPassword = Utils.GetParameter(m_connectionString, "pwd", DecryptPassword).Trim('"');
            }
            else
            {
                // Load properties from provided set
                Location = inLoc == PackageConnectionManager.LocationTypes.Current ? Location : inLoc;
                // Empty arguments, or Current for the location, keep the present values. Server
                // name comes before the values its setter clears.
                ServerName = string.IsNullOrEmpty(inServerName) ? ServerName : inServerName;
                ServerUser = string.IsNullOrEmpty(inServerUser) ? ServerUser : inServerUser;
                ServerPassword = string.IsNullOrEmpty(inServerPassword) ? ServerPassword : inServerPassword;
                PackagePath = string.IsNullOrEmpty(inExtPkgPath) ? PackagePath : inExtPkgPath;
                // After PackagePath, because a changed path clears the decryption password.
                DecryptPassword = string.IsNullOrEmpty(inDecryptPwd) ? DecryptPassword : inDecryptPwd;
            }
        }

        //---------------------------------------------------------------------
        // ReleasePackage
        //---------------------------------------------------------------------
        private void ReleasePackage()
        {
            // Only external packages are disposed; a run in progress is waited for first, so the
            // package is not disposed while it executes.
            if (Location != PackageConnectionManager.LocationTypes.Current && extPackage != null)
            {
                WaitThreadToFinish();
                extPackage.Dispose();
                extPackage = null;
            }
        }

        //---------------------------------------------------------------------
        // GetVariableObj
        //---------------------------------------------------------------------
        private Variable GetVariableObj(string variableName)
        {
            Variable obj = null;

            try
            {
                // Reads extPackage directly, so GetPackage must have run already, as Execute
                // ensures.
                obj = extPackage.Variables[variableName];
                // If the variable does not exist
                if (obj == null)
                    throw new Exception();
            }
            catch
            {
                // Both a failed lookup and a null result are reported as VariableNotFound.
                throw new Exception(Res.Connections.VariableNotFound);
            }

            return obj;
        }

        //---------------------------------------------------------------------
        // SetVariablesInput
        //---------------------------------------------------------------------
        private void SetVariablesInput()
        {
            // Applied in dictionary order; the first failure stops the loop, and values already
            // written stay in the package.
            foreach (KeyValuePair<string, string> kvp in Variables)
            {
                Variable varObj = GetVariableObj(kvp.Key);

                try
                {
                     // The string is assigned as is; a rejected value becomes BadInputVarValue.
                     varObj.Value = kvp.Value;
                }
                catch
                {
                    throw new Exception(Res.Connections.BadInputVarValue);
                }
            }
        }

        //---------------------------------------------------------------------
        // GetMgdDependencies
        //---------------------------------------------------------------------
        private string GetMgdDependencies()
        {
            string strMsDeps = string.Empty;

            // Builds the parser's command string. For Sql with path \Sales\Load, server SRV and
            // user u it gives COMMON:EXTENDED PKG="\\Sales\\Load";FROM SQLSERVER="SRV";USER="u";
            switch (Location)
            {
                case PackageConnectionManager.LocationTypes.Sql:

                    strMsDeps = string.Format(@"COMMON:EXTENDED PKG=""{0}"";FROM SQLSERVER=""{1}"";", EscPackagePath, ServerName);
                    if (!string.IsNullOrEmpty(ServerUser))
                    {
                        // Use SQL Server authentication
                        strMsDeps += string.Format(@"USER=""{0}"";", ServerUser);
                    }
                    // The password is added whether or not a user name is set.
                    if (!string.IsNullOrEmpty(ServerPassword))
                    {
                        // Don't cache the password
                        strMsDeps += string.Format(@"PASSWORD=""{0}"";NEWPWD=""FALSE"";", ServerPassword);
                    }

                    break;
                // A file location names only the escaped path; no server is used.
                case PackageConnectionManager.LocationTypes.File:
                    strMsDeps += string.Format(@"COMMON:EXTENDED PKGFILE=""{0}"";", EscPackagePath);
                    break;
                // Dts reads the package from msdb on ServerName.
                case PackageConnectionManager.LocationTypes.Dts:
                    strMsDeps += string.Format(@"COMMON:EXTENDED PKG=""{0}"";FROM MSDB=""{1}"";", EscPackagePath, ServerName);
                    break;
                // GetPackage never sends Current or ISServer here, but any such value would end in
                // IllegalLocation.
                default:
                    throw new ApplicationException(Res.Connections.IllegalLocation);
            }

            // The decryption password is added for every location when set.
            if (!string.IsNullOrEmpty(DecryptPassword))
            {
                strMsDeps += string.Format(@"DECRPWD=""{0}"";", DecryptPassword);
            }

            return strMsDeps;
        }

        //---------------------------------------------------------------------
        // FullPathToPackage
        //---------------------------------------------------------------------
        private string FullPathToPackage
        {
            get
            {
                // Used only to build error messages; it throws for Current.
                switch (Location)
                {
                    case PackageConnectionManager.LocationTypes.Sql:
                        return string.Format(@"Package='{1}' on server '{0}'", ServerName, PackagePath);
                    case PackageConnectionManager.LocationTypes.File:
                        return string.Format(@"File '{0}'", PackagePath);
                    case PackageConnectionManager.LocationTypes.Dts:
                        return string.Format(@"Package='{1}' in msdb on server '{0}'", ServerName, PackagePath);
                    case PackageConnectionManager.LocationTypes.ISServer:
                        return string.Format(@"Package='{1}' in SSIS Catalog on server '{0}'", ServerName, PackagePath);
                    default:
                        throw new ApplicationException(Res.Connections.IllegalLocation);
                }
            }
        }

        //---------------------------------------------------------------------
        // WaitThreadToFinish
        //---------------------------------------------------------------------
        private void WaitThreadToFinish()
		{
            // Blocks until ThreadFinished signals, then closes the event and sets it to null, so a
            // second call does not wait again.
            if (finished != null)
            {
                finished.WaitOne();
                finished.Close();
                finished = null;
            }
		}
    }
}
