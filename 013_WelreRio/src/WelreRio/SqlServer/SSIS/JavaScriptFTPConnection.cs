/*
 * Wraps an SSIS FtpClientConnection as a script object, forwarding each call and property straight
 * to it, with no state of its own beyond the connection reference. Methods that take lists of file
 * names unwrap the script value with TypeUtilities and cast it to a CLR string array before the
 * call. The listing methods return the connection's arrays as they come. The companion
 * JavaScriptFTPConnectionConstructor is a ClrFunction built on the engine's Function prototype
 * with a JavaScriptFTPConnection as its instance prototype.
 */
using System;
using Microsoft.SqlServer.Dts.Runtime;
using Jurassic;
using Jurassic.Library;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Exposes an FTP Connection Manager to JavaScript.
    /// </summary>
    [System.Diagnostics.DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
    [System.Diagnostics.DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
    public class JavaScriptFTPConnection : ObjectInstance
    {
        FtpClientConnection connection;

        internal JavaScriptFTPConnection(ScriptEngine engine, FtpClientConnection ftpConnection) : base(engine)
        {
            connection = ftpConnection;
            PopulateFunctions();
        }

        [JSFunction(Name = "connect")]
        public bool Connect()
        {
            return connection.Connect();
        }

        [JSFunction(Name = "close")]
        public void Close()
        {
            connection.Close();
        }

        [JSFunction(Name = "createRemoteDirectory")]
        public void CreateRemoteDirectory(string remoteDirectoryPath)
        {
            connection.CreateRemoteDirectory(remoteDirectoryPath);
        }

        [JSFunction(Name = "deleteFiles")]
        public void DeleteFiles(object remoteFiles)
        {
            // The unwrapped value is cast directly to string[], so any other CLR type throws
            // InvalidCastException before the connection is touched.
            connection.DeleteFiles((string[])TypeUtilities.UnwrapClrValues(remoteFiles));
        }

        [JSFunction(Name = "deleteRemoteDirectory")]
        public void DeleteRemoteDirectory(string remoteDirectoryPath)
        {
            connection.DeleteRemoteDirectory(remoteDirectoryPath);
        }

        [JSFunction(Name = "getFilesList")]
        public object GetFilesList()
        {
            string[] folders, files;
            // Each call runs a full GetListing and keeps only the files part, so calling
            // getFilesList and then getFoldersList asks the server for a listing twice.
            connection.GetListing(out folders, out files);
            return files;
        }

        [JSFunction(Name = "getFoldersList")]
        public object GetFoldersList()
        {
            string[] folders, files;
            // Same listing as getFilesList, keeping the folders part instead.
            connection.GetListing(out folders, out files);
            return folders;
        }

        [JSFunction(Name = "receiveFiles")]
        public void ReceiveFiles(object remoteFileNames, string localPath, bool overwrite, bool isTransferAscii)
        {
            // Uses the same string-array unwrap as deleteFiles, and forwards overwrite and
            // isTransferAscii unchanged.
            connection.ReceiveFiles((string[])TypeUtilities.UnwrapClrValues(remoteFileNames), localPath, overwrite, isTransferAscii);
        }

        [JSFunction(Name = "sendFiles")]
        public void SendFiles(object localFileNames, string remotePath, bool overwrite, bool isTransferAscii)
        {
            // Mirrors receiveFiles in the other direction: the local names are sent to remotePath
            // after the same unwrap and cast.
            connection.SendFiles((string[])TypeUtilities.UnwrapClrValues(localFileNames), remotePath, overwrite, isTransferAscii);
        }

        [JSFunction(Name = "setWorkingDirectory")]
        public void SetWorkingDirectory(string path)
        {
            connection.SetWorkingDirectory(path);
        }

        /// <summary>
        /// Script sees this one as Timeout with a capital T, unlike the camel-case names of the
        /// other members in this class.
        /// </summary>
        [JSProperty(Name = "Timeout", IsConfigurable = false)]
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

        [JSProperty(Name = "retries", IsConfigurable = false)]
        public int Retries
        {
            get
            {
                return connection.Retries;
            }
            set
            {
                connection.Retries = value;
            }
        }

        [JSProperty(Name = "serverPassword", IsConfigurable = false)]
        public string ServerPassword
        {
            // Setter only, so script can assign serverPassword but this property gives no way to
            // read it back.
            set
            {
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

        [JSProperty(Name = "serverPort", IsConfigurable = false)]
        public int ServerPort
        {
            get
            {
                return connection.ServerPort;
            }
            set
            {
                connection.ServerPort = value;
            }
        }

        [JSProperty(Name = "serverName", IsConfigurable = false)]
        public string ServerName
        {
            get
            {
                return connection.ServerName;
            }
            set
            {
                connection.ServerName = value;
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

        [JSProperty(Name = "usePassiveMode", IsConfigurable = false)]
        public bool UsePassiveMode
        {
            get
            {
                return connection.UsePassiveMode;
            }
            set
            {
                connection.UsePassiveMode = value;
            }
        }
    }

    public class JavaScriptFTPConnectionConstructor : ClrFunction
    {
        /// <summary>
        /// Ties the constructor function to the given wrapper as its instance prototype, on top of
        /// the engine's Function prototype.
        /// </summary>
        internal JavaScriptFTPConnectionConstructor(ScriptEngine engine, JavaScriptFTPConnection instancePrototype) : base(engine.Function.InstancePrototype, af.S.A.bme(-516248749), instancePrototype)
        {
        }
    }
}
