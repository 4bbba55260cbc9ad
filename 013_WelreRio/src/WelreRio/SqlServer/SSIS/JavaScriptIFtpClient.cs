/*
 * Gives script direct access to an IFtpClient, the object that JavaScriptFTPSConnection.connect
 * returns. Each function forwards to the client. Where a parameter is not a plain string or bool,
 * the script value is unwrapped with TypeUtilities and cast to the CLR type the client expects.
 * Results are returned as raw CLR objects.
 */
using System;
using System.Collections.Generic;
using Microsoft.SqlServer.Dts.Runtime;
using Jurassic;
using Jurassic.Library;
using System.IO;

namespace WelreRio.SqlServer.SSIS
{
	[System.Diagnostics.DebuggerTypeProxy(typeof(ObjectInstanceDebugView))]
	[System.Diagnostics.DebuggerDisplay("{DebuggerDisplayValue,nq}", Type = "{DebuggerDisplayType,nq}")]
	public class JavaScriptIFtpClient : ObjectInstance
	{
		IFtpClient client;

		internal JavaScriptIFtpClient(ScriptEngine engine, IFtpClient ftpClient) : base(engine)
		{
			client = ftpClient;
			PopulateFunctions();
		}

		[JSFunction(Name = "isDirectory")]
		public bool IsDirectory(string path)
		{
			return client.IsDirectory(path);
		}

		[JSFunction(Name = "sendFile")]
		public object SendFile(string src, string dest, bool overwrite)
		{
			return client.SendFile(src, dest, overwrite);
		}

		[JSFunction(Name = "sendStream")]
		public object SendStream(object src, string dest, bool overwrite)
		{
			// The unwrapped value must be a Stream; any other type throws InvalidCastException.
			return client.SendStream((Stream)TypeUtilities.UnwrapClrValues(src), dest, overwrite);
		}

		[JSFunction(Name = "receiveFile")]
		public object ReceiveFile(string src, string dest, bool overwrite)
		{
			return client.ReceiveFile(src, dest, overwrite);
		}

		[JSFunction(Name = "receiveStream")]
		public object ReceiveStream(string src)
		{
			return client.ReceiveStream(src);
		}

		[JSFunction(Name = "setFileTime")]
		public void SetFileTime(string file, object time)
		{
			// The value is unwrapped and then unboxed to DateTime, so a value that does not unwrap
			// to a DateTime throws.
			client.SetFileTime(file, (DateTime)TypeUtilities.UnwrapClrValues(time));
		}

		[JSFunction(Name = "createDirectory")]
		public void CreateDirectory(string directory)
		{
			client.CreateDirectory(directory);
		}

		[JSFunction(Name = "deleteDirectory")]
		public void DeleteDirectory(string directory)
		{
			client.DeleteDirectory(directory);
		}

		[JSFunction(Name = "deleteFile")]
		public void DeleteFile(string file)
		{
			client.DeleteFile(file);
		}

		[JSFunction(Name = "renameFile")]
		public void RenameFile(string oldFile, string newFile)
		{
			client.RenameFile(oldFile, newFile);
		}

		[JSFunction(Name = "getListing")]
		public object GetListing(string searchPath, bool isWildcard, bool includeDir)
		{
			// Both getListing overloads share one script name. This one leaves out the recursive
			// and filter arguments that the five-argument form adds.
			return client.GetListing(searchPath, isWildcard, includeDir);
		}

		[JSFunction(Name = "getListing")]
		public object GetListing(string searchPath, bool isWildcard, bool includeDir, bool recursive, string filter)
		{
			return client.GetListing(searchPath, isWildcard, includeDir, recursive, filter);
		}

		[JSFunction(Name = "setOptions")]
		public void SetOptions(object options)
		{
			// Options reach the client as an IDictionary after unwrapping, and other types fail
			// the cast.
			client.SetOptions((System.Collections.IDictionary)TypeUtilities.UnwrapClrValues(options));
		}
	}

	public class JavaScriptIFtpClientConstructor : ClrFunction
	{
		/// <summary>
		/// Built with a client wrapper as its instance prototype, as
		/// JavaScriptFTPSConnection.connect does for each client it returns.
		/// </summary>
		internal JavaScriptIFtpClientConstructor(ScriptEngine engine, JavaScriptIFtpClient instancePrototype) : base(engine.Function.InstancePrototype, af.S.A.bme(-516248726), instancePrototype)
		{
		}
	}
}
