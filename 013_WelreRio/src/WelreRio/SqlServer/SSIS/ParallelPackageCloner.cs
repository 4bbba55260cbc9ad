/*
 * Makes several runnable copies of one ForEach loop container so they can work through a single
 * enumeration side by side. SetupLoopsPkg saves the loop to XML once and rewrites its enumerator
 * type to ParallelForEachEnumerator. It gathers the connection managers flagged for parallel
 * execution as prototypes, then creates maxExecutables packages and fills each one on its own
 * thread. Each worker copies variables and parameters from the loop's parent, attaches the source
 * project, clones the other connection managers, rewrites their IDs in the loop XML, loads the
 * loop and fixes nested ParallelLoopTask paths. All workers share the source package, the loop XML
 * and one enumerator wrapper.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Xml;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    public static class ParallelPackageCloner
    {
        /// <summary>
        /// State handed to one worker thread; Exception is written by that thread and read only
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
        /// Returns the new packages in creation order; a maxExecutables of zero or less returns an
        /// empty list and starts no threads.
        /// </summary>
        public static List<Package> SetupLoopsPkg(Package loopPkg, ForEachLoop loop, int maxExecutables)
        {
            var pkgs = new List<Package>();

            // A single wrapper around the source enumerator is given to every clone, so all copies
            // draw items from the same enumeration.
            var enumWrapper = new ParallelForEachEnumerator.Wrapper(loop.ForEachEnumerator);

            var loopXmlDoc = new XmlDocument();
            // Serialized once and shared by all worker threads as the template for each cloned
            // loop.
            loop.SaveToXML(ref loopXmlDoc, loopXmlDoc.DocumentElement, null);

            var loopNsmgr = new XmlNamespaceManager(loopXmlDoc.NameTable);
            // The next line changes the enumerator's ObjectName in the XML, so that LoadFromXML on
            // each clone builds a ParallelForEachEnumerator.
            loopNsmgr.AddNamespace("DTS", "www.microsoft.com/SqlServer/Dts");
            ((XmlAttribute) loopXmlDoc.SelectSingleNode("//DTS:ObjectData/DTS:ForEachLoop/DTS:ForEachEnumerator/@DTS:ObjectName", loopNsmgr)).InnerText = typeof(ParallelForEachEnumerator).AssemblyQualifiedName;

            // Connection managers flagged for parallel execution go to CreateParallelPackage as
            // prototypes; step 2 of the per-package setup skips them.
            var arrayList = new ArrayList();
            foreach (ConnectionManager cm in loopPkg.Connections)
            {
                if (IsParallelConnectionManager(cm))
                    arrayList.Add(DtsConvert.GetExtendedInterface(cm));
            }
            var prototypes = arrayList.ToArray();

            var utils100Class = new AlroRa.Utils100Class();
            var settingsList = new List<PackageCloneSettings>();

            try
            {
                for (var i = 0; i < maxExecutables; i++)
                {
                    // A local copy is passed by ref so the call cannot replace the shared
                    // prototypes array for later iterations.
                    var packagePrototypes = prototypes;
                    var newPackage = DtsConvert.GetWrapper((Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSPackage100) utils100Class.CreateParallelPackage(ref packagePrototypes));
                    var settings = new PackageCloneSettings
                    {
                        Thread = new Thread(SetupLoopPkg),
                        NewPackage = newPackage,
                        SourcePackage = loopPkg,
                        LoopXmlDoc = loopXmlDoc,
                        Loop = loop,
                        EnumWrapper = enumWrapper
                    };

                    settings.Thread.Start(settings);

                    settingsList.Add(settings);
                    pkgs.Add(newPackage);
                }

                // Every thread is joined before any exception is checked, so no worker is still
                // running when the method throws.
                foreach (var b in settingsList)
                {
                    b.Thread.Join();
                }

                // Only the first recorded failure, in creation order, is rethrown; the others are
                // dropped.
                foreach (var c in settingsList)
                {
                    if (c.Exception != null)
                        throw c.Exception;
                }
            }
            finally
            {
                // The COM utility object is released even when a worker failed.
                Marshal.ReleaseComObject(utils100Class);
            }

            return pkgs;
        }

        private static bool IsParallelConnectionManager(ConnectionManager cm)
        {
            // True only when the property exists and its value converts to true; a value
            // Convert.ToBoolean cannot handle throws here.
            if (cm.Properties.Contains(Constants.ParallelExecutionProperty) && Convert.ToBoolean(cm.Properties[Constants.ParallelExecutionProperty].GetValue(cm)))
                return true;
            return false;
        }

        /// <summary>
        /// Thread entry point; exceptions are stored rather than left unhandled, because an
        /// unhandled exception on a thread ends the process.
        /// </summary>
        private static void SetupLoopPkg(object t)
        {
            var settings = (PackageCloneSettings) t;
            try
            {
                SetupLoopPkg(settings.NewPackage, settings.SourcePackage, settings.LoopXmlDoc, settings.Loop, settings.EnumWrapper);
            }
            catch (Exception ex)
            {
                settings.Exception = ex;
            }
        }

        /// <summary>
        /// Connection managers must be cloned before the loop XML is loaded, because their new IDs
        /// are written into that XML first.
        /// </summary>
        private static void SetupLoopPkg(Package newPkg, Package loopPkg, XmlDocument loopXmlDoc, ForEachLoop loop, ParallelForEachEnumerator.Wrapper enumWrapper)
        {
            // 1. add parameters & variables

            foreach (Variable v in loop.Parent.Variables)
            {
                if (!v.SystemVariable)
                {
                    // $Project entries are skipped because the project is attached below; $Package
                    // entries become parameters; all others become variables. A name already
                    // present is left as it is.
                    switch (v.Namespace)
                    {
                        case "$Project":
                            break;
                        case "$Package":
                            if (!newPkg.Parameters.Contains(v.Name))
                                newPkg.Parameters.Add(v.Name, v.DataType).Value = v.Value;
                            break;
                        default:
                            if (!newPkg.Variables.Contains(v.Name))
                            {
                                var nv = newPkg.Variables.Add(v.Name, v.ReadOnly, v.Namespace, v.Value);
                                nv.EvaluateAsExpression = v.EvaluateAsExpression;
                                nv.Expression = v.Expression;
                                nv.RaiseChangedEvent = v.RaiseChangedEvent;
                            }
                            break;
                    }
                }
            }

            ((Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSProjectPackage100) DtsConvert.GetExtendedInterface(newPkg)).SetProject(loopPkg.Project, string.Empty);

            // Maps each source connection manager ID to its clone's ID, only where the two differ.
            var cloneMap = new Dictionary<string, string>();

            // 2. clone connection managers

            foreach (ConnectionManager cm in loopPkg.Connections)
            {
                // Project-scoped connections are not copied; the clone reaches them through the
                // attached project.
                if (cm.Scope == DTSConnectionManagerScope.Project)
                    continue;

                if (IsParallelConnectionManager(cm))
                    continue;

                var newCm = _CloneConnectionManager(cm, newPkg);
                if (newCm.ID != cm.ID)
                    cloneMap[cm.ID] = newCm.ID;
            }

            newPkg.PackagePriorityClass = loopPkg.PackagePriorityClass;
            newPkg.LoggingMode = loopPkg.LoggingMode;

            // 3. clone foreach
            var newLoop = (ForEachLoop) newPkg.Executables.Add(loop.CreationName);
            // References to the old connection IDs in the loop XML now point to the clones; with
            // an empty map the shared document is used unchanged.
            loopXmlDoc = DoGuidMapping(loopXmlDoc, cloneMap);
            newLoop.LoadFromXML(loopXmlDoc.DocumentElement, null);
            // Forced on, so the clone runs even if the source loop was disabled.
            newLoop.Disable = false;
            // After paths are fixed, the next line plugs the shared enumerator wrapper into the
            // newly created ParallelForEachEnumerator.
            FixLoopPath(newLoop);
            ((ParallelForEachEnumerator) newLoop.ForEachEnumerator.InnerObject).Enumerator = enumWrapper;
        }

        /// <summary>
        /// For each direct child holding a ParallelLoopTask, finds the first path segment that the
        /// loop name starts with, replaces it with the loop name and drops earlier segments.
        /// "Pkg\Loop" with loop "Loop" becomes "Loop". If no segment matches, the index runs past
        /// the array and throws.
        /// </summary>
        private static void FixLoopPath(ForEachLoop loop)
        {
            foreach (Executable exec in loop.Executables)
            {
                var taskHost = exec as TaskHost;
                if (taskHost == null || !(taskHost.InnerObject is ParallelLoopTask))
                    continue;

                var loopTask = (ParallelLoopTask) taskHost.InnerObject;

                var path = loopTask.ForEachLoop.Split('\\');

                int i;
                for (i = 0; !loop.Name.StartsWith(path[i]);) i++;
                path[i] = loop.Name;

                loopTask.ForEachLoop = string.Join(DtsContainer.Delimiter, path, i, path.Length - i);
            }
        }

        /// <summary>
        /// Managers that fail the clonable check are recreated by loading the saved XML. Clonable
        /// ones are rebuilt property by property, then given their sensitive values and finally
        /// their expressions.
        /// </summary>
        public static ConnectionManager _CloneConnectionManager(ConnectionManager srcCM, Package dstPkg)
        {
            var xmlDoc = new XmlDocument();
            srcCM.SaveToXML(ref xmlDoc, xmlDoc.DocumentElement, null);
            List<Tuple<string, string>> cparams;
            if (!(IsClonableConnectionManager(srcCM.CreationName, xmlDoc, out cparams)))
            {
                var cm = dstPkg.Connections.Add(srcCM.CreationName);
                cm.LoadFromXML(xmlDoc.DocumentElement, null);
                return cm;
            }

            var clonedConnection = dstPkg.Connections.Add(srcCM.CreationName);

            clonedConnection.DelayValidation = srcCM.DelayValidation;
            clonedConnection.OfflineMode = srcCM.OfflineMode;

            foreach (DtsProperty dtsProperty in srcCM.Properties)
            {
                if (dtsProperty.Name.Equals("objectdatatypecultureinfo") || dtsProperty.Name.Equals("CreationOptions"))
                    continue;
                if (!(clonedConnection.Properties.Contains(dtsProperty.Name)))
                    continue;
                DtsProperty dstProp = clonedConnection.Properties[dtsProperty.Name];
                // Readable and writable properties are copied and failures are ignored, so one bad
                // property does not abort the clone. The flat-file columns are copied when the
                // read-only row-delimiter property comes up.
                if (dstProp.Set && dstProp.Get)
                {
                    try
                    {
                        object o = dtsProperty.GetValue(srcCM);
                        dstProp.SetValue(clonedConnection, o);
                    }
                    catch
                    {
                    }
                }
                else
                {
                    if (srcCM.CreationName == "FLATFILE" && dtsProperty.Name == Constants.ConnMgr_Flat_RowDelimiter)
                    {
                        FlatFileConnectionManagerUtils.CloneColumns(srcCM, clonedConnection);
                    }
                }
            }

            if (srcCM.CreationName == "FLATFILE" && clonedConnection.ConnectionString == null)
            {
                // needed, so we touch the connection string
                clonedConnection.ConnectionString = "Data Source";
                clonedConnection.ConnectionString = string.Empty;
            }

            // Decrypted sensitive values are applied after the general copy, so they override
            // whatever was copied there.
            foreach (var cparam in cparams)
            {
                var propname = cparam.Item1;

                if (!(clonedConnection.Properties.Contains(propname)))
                    continue;

                var dstProp = clonedConnection.Properties[propname];
                if (dstProp.Set)
                    dstProp.SetValue(clonedConnection, cparam.Item2);
            }

            // Expressions are set last so they take precedence over literal values; properties the
            // clone lacks, and failing expressions, are skipped.
            foreach (DtsProperty dtsProperty in srcCM.Properties)
            {
                string expr = srcCM.GetExpression(dtsProperty.Name);
                if (!(string.IsNullOrEmpty(expr)))
                {
                    if (!(clonedConnection.Properties.Contains(dtsProperty.Name)))
                        continue;

                    try
                    {
                        clonedConnection.SetExpression(dtsProperty.Name, expr);
                    }
                    catch
                    {
                    }
                }
            }

            return clonedConnection;
        }

        /// <summary>
        /// Returns false for embedded packages, a missing ConnectionManager node, a nested
        /// ObjectData, any child whose Type attribute is not "1", or any exception, including a
        /// failed decryption. Flat file is clonable without inspection. cparams gets the decrypted
        /// value of each sensitive child.
        /// </summary>
        private static bool IsClonableConnectionManager(string creationName, XmlDocument doc,
            out List<Tuple<string, string>> cparams)
        {
            cparams = new List<Tuple<string, string>>();

            if (creationName == Constants.ConnMgr_EmbeddedPackage)
            {
                return false;
            }

            if (creationName == Constants.ConnMgr_Flat)
            {
                return true;
            }

            try
            {
                var nsmgr = new XmlNamespaceManager(doc.NameTable);
                nsmgr.AddNamespace("DTS", "www.microsoft.com/SqlServer/Dts");
                XmlNode connMgr = doc.SelectSingleNode("//DTS:ObjectData/DTS:ConnectionManager", nsmgr);
                if (connMgr == null)
                {
                    return false;
                }

                if (!connMgr.HasChildNodes)
                {
                    return true;
                }

                foreach (var childNode in connMgr.ChildNodes)
                {
                    var element = childNode as XmlElement;
                    if (element == null)
                        continue;

                    if (element.Name == "ObjectData")
                        return false;

                    if (element.GetAttribute("Type") != "1")
                        return false;

                    var isProtected = element.GetAttribute("Sensitive");
                    if (isProtected == "1")
                    {
                        var propname = element.Name;
                        var content = element.InnerText;
                        // An "=" is appended when missing before the text is passed to
                        // UnprotectData.
                        if (!content.EndsWith("="))
                            content += "=";
                        var decryptcontent = DataProtection.UnprotectData(content);
                        cparams.Add(new Tuple<string, string>(propname, decryptcontent));
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        // replaces guids in the XmlDocument with new values
        private static XmlDocument DoGuidMapping(XmlDocument doc, IDictionary<string, string> cloneMap)
        {
            // An empty map returns the same instance, not a copy.
            if (cloneMap.Count == 0)
                return doc;

            var xml = doc.OuterXml;

            foreach (var kv in cloneMap)
            {
                // Plain text replacement over the whole serialized XML: every occurrence of each
                // old ID anywhere in the document is replaced.
                xml = xml.Replace(kv.Key, kv.Value);
            }

            var doc1 = new XmlDocument();
            doc1.LoadXml(xml);
            return doc1;
        }
    }
}
