/*
 * Builds a set of packages that each hold a copy of one ForEachLoop, so the loop's work can run in
 * parallel. SetupLoopsPkg serializes the loop once and points its enumerator at
 * ParallelForEachEnumerator. It collects the standalone connection managers and creates one
 * package per slot through the COM helper. Each package is then filled on its own thread: it
 * copies the parent's variables and parameters, attaches the project, and clones the local
 * connection managers. It also rewrites changed connection IDs in the loop XML, loads the loop and
 * repoints its ParallelLoopTask paths. Worker exceptions are stored and rethrown only after every
 * thread has joined.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
	public static class ParallelPackageCloner
	{
		/// <summary>
		/// Returns the new packages in creation order, one per thread, so the count equals
		/// maxExecutables. A zero or negative value yields an empty list, though the COM helper is
		/// still created and released.
		/// </summary>
		public static List<Package> SetupLoopsPkg(Package loopPkg, ForEachLoop loop, int maxExecutables)
		{
			var packages = new List<Package>();
			
			// A single wrapper instance is handed to every clone, so all parallel loops share it.
			var enumWrapper = new ParallelForEachEnumerator.Wrapper(loop.ForEachEnumerator);
			// replace for each loop enumerator with the parallel enumerator type
			var loopXmlDoc = new XmlDocument();
			// The loop is serialized once and this document goes to every thread.
			loop.SaveToXML(ref loopXmlDoc, loopXmlDoc.DocumentElement, null);
			var nsm = new XmlNamespaceManager(loopXmlDoc.NameTable);
			// The serialized loop must contain the ForEachEnumeratorID attribute selected below.
			// Without it, the cast and InnerText access throw before any package is built.
			nsm.AddNamespace("SQLTask", "www.microsoft.com/sqlserver/dts/tasks/sqltask");
			((XmlAttribute)loopXmlDoc.SelectSingleNode("//SQLTask:SqlTaskData/@SQLTask:ForEachEnumeratorID", nsm)).InnerText = typeof(ParallelForEachEnumerator).AssemblyQualifiedName;

			// get connection managers that have the "CreateInProcessStandAlone" property set to true
			var cms = new ArrayList();
			// Standalone connection managers are passed to CreateParallelPackage here. They are
			// also skipped when connections are cloned per package.
			foreach (ConnectionManager cm in loopPkg.Connections)
			{
				if (IsStandAlone(cm))
				{
					cms.Add(DtsConvert.GetExtendedInterface(cm));
				}
			}
			var extProps = cms.ToArray();

			var dts = new CZSSISPlus.Utils100Class();
			var cloneSettings = new List<PackageCloneSettings>();
			try
			{
				for (int i = 0; i < maxExecutables; i++)
				{
					// Each package is created on the calling thread before its worker starts.
					var newPkg = DtsConvert.GetWrapper(dts.CreateParallelPackage(ref extProps));
					var cloneSetting = new PackageCloneSettings
					{
						Thread = new Thread(ThreadBodySetupLoopsPkg),
						NewPackage = newPkg,
						SourcePackage = loopPkg,
						LoopXmlDoc = loopXmlDoc,
						Loop = loop,
						EnumWrapper = enumWrapper
					};
					cloneSetting.Thread.Start(cloneSetting);
					cloneSettings.Add(cloneSetting);
					packages.Add(newPkg);
				}

				// wait for all threads
				foreach (var cloneSetting in cloneSettings)
				{
					// All threads are joined before errors are inspected, so no worker is still
					// writing its settings when the method throws.
					cloneSetting.Thread.Join();
				}

				// throw errors
				foreach (var cloneSetting in cloneSettings)
				{
					// Only the first stored exception, in creation order, is rethrown. Any others
					// are dropped, and the packages already built are not returned.
					if (cloneSetting.Exception != null)
					{
						throw cloneSetting.Exception;
					}
				}
			}
			finally
			{
				// Runs even when a worker failed, so the COM helper is always released.
				System.Runtime.InteropServices.Marshal.ReleaseComObject(dts);
			}

			return packages;
		}

		#region create clone package thread

		/// <summary>
		/// Per-thread state. Exception is written by the worker and read by SetupLoopsPkg only
		/// after Join.
		/// </summary>
		private sealed class PackageCloneSettings
		{
			public Thread Thread;
			public Package NewPackage;
			public Package SourcePackage;
			public XmlDocument LoopXmlDoc;
			public ForEachLoop Loop;
			public ParallelForEachEnumerator.Wrapper EnumWrapper;
			public Exception Exception;
		}

		/// <summary>
		/// True only when the property exists and converts to true. A null value converts to false.
		/// </summary>
		private static bool IsStandAlone(ConnectionManager connectionManager)
		{
			if (connectionManager.Properties.Contains("CreateInProcessStandAlone") &&
				Convert.ToBoolean(connectionManager.Properties["CreateInProcessStandAlone"].GetValue(connectionManager)))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Catches everything so no exception escapes the thread. The failure is reported through
		/// the settings object instead.
		/// </summary>
		private static void ThreadBodySetupLoopsPkg(object state)
		{
			var pcSettings = (PackageCloneSettings)state;
			try
			{
				ThreadBodySetupLoopsPkg(pcSettings.NewPackage, pcSettings.SourcePackage, pcSettings.LoopXmlDoc, pcSettings.Loop, pcSettings.EnumWrapper);
			}
			catch(Exception exception)
			{
				pcSettings.Exception = exception;
			}
		}
		
		private static void ThreadBodySetupLoopsPkg(Package newPkg, Package loopPkg, XmlDocument loopXmlDoc, ForEachLoop loop, ParallelForEachEnumerator.Wrapper enumWrapper)
		{
			// copy user variables
			foreach (Variable variable in loop.Parent.Variables)
			{
				// System variables are skipped.
				if (variable.SystemVariable)
				{
					continue;
				}
				switch (variable.Namespace)
				{
					// Values in this namespace become package parameters with the same name, type
					// and value. A name already present keeps its first value.
					case "$Package::": // parameters
						if (!newPkg.Parameters.Contains(variable.Name))
						{
							newPkg.Parameters.Add(variable.Name, variable.DataType).Value = variable.Value;
						}
						break;
					default: // variables
						if (!newPkg.Variables.Contains(variable.Name))
						{
							// The expression settings are copied onto the variable after it is
							// created, because Add takes only the name, read-only flag, namespace
							// and value.
							var newVariable = newPkg.Variables.Add(variable.Name, variable.ReadOnly, variable.Namespace, variable.Value);
							newVariable.EvaluateAsExpression = variable.EvaluateAsExpression;
							newVariable.Expression = variable.Expression;
							newVariable.RaiseChangedEvent = variable.RaiseChangedEvent;
						}
						break;
				}
			}

            ((Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSProjectPackage100)DtsConvert.GetExtendedInterface(newPkg)).SetProject(loopPkg.Project,string.Empty);

			// clone cms
			var newCMsByID = new Dictionary<string, string>();
			// Only package-scoped, non-standalone connections are cloned. An entry is recorded
			// when the clone's ID differs, so CloneVarFx can remap references to it.
			foreach (ConnectionManager originalCM in loopPkg.Connections)
			{
				if (originalCM.Scope == DTSConnectionManagerScope.Project)
				{
					// don't copy project level connections
					continue;
				}
				if (IsStandAlone(originalCM))
				{
					// don't copy standalone connections
					continue;
				}
				var newCM = _CloneConnectionManager(originalCM, newPkg);
				if(newCM.ID != originalCM.ID)
				{
					newCMsByID[originalCM.ID] = newCM.ID;
				}
			}

			// copy variables and setup for each loop
			newPkg.PackagePriorityClass = loopPkg.PackagePriorityClass;
			newPkg.LoggingMode = loopPkg.LoggingMode;
			// The loop is created empty by creation name and then filled from the shared XML.
			var newLoop = (ForEachLoop)newPkg.Executables.Add(loop.CreationName);
			// duplicate xml and clone varfxs
			loopXmlDoc = CloneVarFx(loopXmlDoc, newCMsByID);
            // Loads either the shared document, when no IDs changed, or a private copy with
            // rewritten IDs.
            newLoop.LoadFromXML(loopXmlDoc.DocumentElement, null);
			// Enabled regardless of the source loop's Disable value.
			newLoop.Disable = false;
			// fix the loop paths of the parallel loop tasks in the loop
			SetupExecSqlTask(newLoop);
			// set for each loop with parallel for each enumerator
			((ParallelForEachEnumerator)newLoop.ForEachEnumerator.InnerObject).Enumerator = enumWrapper;
		}

		/// <summary>
		/// Cuts each ParallelLoopTask path so it starts at the first segment this loop's name
		/// begins with. That segment is replaced by the loop's name. For example, with the loop
		/// named "Loop A 2", the path "Pkg\Loop A\Step" becomes "Loop A 2\Step".
		/// </summary>
		private static void SetupExecSqlTask(ForEachLoop loop)
		{
			foreach (Executable executable in loop.Executables)
			{
				if (!(executable is TaskHost))
				{
					continue;
				}
				var th = (TaskHost)executable;
				if (th == null)
				{
					continue;
				}
				var pth = th.InnerObject as ParallelLoopTask;
				if (pth == null)
				{
					continue;
				}

				// get the loop name
				var relhierStr = pth.ForEachLoop.Split('\\');
				var lindex = 0;
				while (!loop.Name.StartsWith(relhierStr[lindex]))
				{
					lindex++;
				}
				// update the loop name and construct the rel hier str back again.
				relhierStr[lindex] = loop.Name;
				pth.ForEachLoop = string.Join("\\", relhierStr, lindex, relhierStr.Length - lindex);
			}
		}

		#endregion

		#region clone cm code

		/// <summary>
		/// Clones by XML round trip when no decryption is needed. Otherwise it copies properties
		/// one by one, then the decrypted values, then the property expressions.
		/// </summary>
		public static ConnectionManager _CloneConnectionManager(ConnectionManager srcCM, Package dstPkg)
		{
			ConnectionManager dstCM;
			var xmlDoc = new XmlDocument();
			srcCM.SaveToXML(ref xmlDoc, xmlDoc.DocumentElement, null);

			List<Tuple<string, string>> decryptedProps;
			// Also returns the clear-text values of sensitive properties to reapply after the
			// copy.
			var requireDecryption = IsDecryptionRequired(srcCM.CreationName, xmlDoc, out decryptedProps);
			if (!requireDecryption)
			{
				// The whole saved definition, including its ID, is loaded onto the new manager.
				// Expressions are not copied separately in this branch.
				dstCM = dstPkg.Connections.Add(srcCM.CreationName);
				dstCM.LoadFromXML(xmlDoc.DocumentElement, null);
				return dstCM;
			}
			else
			{
				dstCM = dstPkg.Connections.Add(srcCM.CreationName);
				dstCM.DelayValidation = srcCM.DelayValidation;
				dstCM.OfflineMode = srcCM.OfflineMode;
				foreach (DtsProperty prop in srcCM.Properties)
				{
					// skip these
					if (prop.Name == "Expressions" || prop.Name == "ObjectType")
					{
						continue;
					}
					if (!dstCM.Properties.Contains(prop.Name))
					{
						continue;
					}
					var dstProp = dstCM.Properties[prop.Name];
					// Only properties that are both readable and writable are copied. Any failing
					// copy is skipped.
					if (dstProp.Set && dstProp.Get)
					{
						try
						{
							var value = prop.GetValue(srcCM);
							dstProp.SetValue(dstCM, value);
						}
						catch
						{
							continue;
						}
					}
					else
					{
						// special case - ConnectionString isn't editable in flat file, but can load its columns from code
						if (srcCM.CreationName == "FLATFILE" && prop.Name == "Columns")
						{
							FlatFileConnectionManagerUtils.CloneColumns(srcCM, dstCM);
						}
					}
				}
				// can't edit ConnectionString in flat file cm but can load it from code
				if (srcCM.CreationName == "FLATFILE" && dstCM.ConnectionString == null)
				{
					dstCM.ConnectionString = "defunct.file";
					dstCM.ConnectionString = string.Empty;
				}
				// add back the decrypted props
				foreach (var decryptedProp in decryptedProps)
				{
					// Applied after the general copy so decrypted values overwrite whatever was
					// copied for the same property.
					var propName = decryptedProp.Item1;
					if (!dstCM.Properties.Contains(propName))
					{
						continue;
					}
					var dstProp = dstCM.Properties[propName];
					if (!dstProp.Set)
					{
						continue;
					}
					dstProp.SetValue(dstCM, decryptedProp.Item2);
				}
			}

			// Reached only from the property-by-property branch, since the XML branch has already
			// returned.
			foreach (DtsProperty prop in srcCM.Properties)
			{
				var expression = srcCM.GetExpression(prop.Name);
				if (string.IsNullOrEmpty(expression) ||
					!dstCM.Properties.Contains(prop.Name))
				{
					continue;
				}
				// setting of these can fail because they are calculated
				try
				{
                    dstCM.SetExpression(prop.Name, expression);
				}
				catch
				{
					// ignored
				}
			}

			return dstCM;
		}

		/// <summary>
		/// FTP managers return false and FLATFILE managers return true with no pairs. Otherwise a
		/// missing Properties node returns false and an empty one returns true. Any Columns child,
		/// any dataType other than "8", or any exception also returns false. Pairs gathered before
		/// a false result are left in the list.
		/// </summary>
		private static bool IsDecryptionRequired(string cmType, XmlDocument xmlDocument, out List<Tuple<string,string>> decPropPairs)
		{
			decPropPairs = new List<Tuple<string, string>>();
			if (cmType == "FTP")
			{
				return false;
			}
			if (cmType == "FLATFILE")
			{
				return true;
			}
			try
			{
				// Takes the first element anywhere in the document whose name attribute is
				// Properties.
				var propertiesNode = xmlDocument.SelectSingleNode("//property[@name='Properties']");
				if (propertiesNode == null)
				{
					return false;
				}
				if (!propertiesNode.HasChildNodes)
				{
					return true;
				}

				foreach (var node in propertiesNode.ChildNodes)
				{
					var childNode = node as XmlElement;
					if (childNode == null)
					{
						continue;
					}
					if (childNode.Name == "Columns")
					{
						return false;
					}
					if (childNode.GetAttribute("dataType") != "8")
					{
						return false;
					}
					if (childNode.GetAttribute("sensitive") != "True")
					{
						// not sensitive therefore not encrytped
						continue;
					}

					var cipheredText = childNode.InnerText;
					// Appends "==" when the stored text does not already end with it.
					if (!cipheredText.EndsWith("=="))
					{
						// add the padding back
						cipheredText += "==";
					}
					// decrypt
					var clearText = DataProtection.UnprotectData(cipheredText);
					// The element name is used as the property name when the value is reapplied.
					decPropPairs.Add(new Tuple<string, string>(childNode.Name, clearText));
				}
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		#endregion

		#region clone xml helper

		/// <summary>
		/// Replaces each old ID with its new ID as plain text across the whole serialized loop, not
		/// only in connection references. An empty map returns the same document instance, and any
		/// replacement yields a new document.
		/// </summary>
		private static XmlDocument CloneVarFx(XmlDocument originalXmlDocument, IDictionary<string, string> newCMsByID)
		{
			if (newCMsByID.Count == 0)
			{
				// if nothing to update return the original
				return originalXmlDocument;
			}
			var xmlStr = originalXmlDocument.OuterXml;
			foreach (var pair in newCMsByID)
			{
				xmlStr = xmlStr.Replace(pair.Key, pair.Value);
			}
			var xmlDocument = new XmlDocument();
			xmlDocument.LoadXml(xmlStr);
			return xmlDocument;
		}
		#endregion
	}
}
