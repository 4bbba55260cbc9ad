/*
 * These are static helpers for the task designer UI. They show errors in a message box, open F1
 * help for a view's HelpContextAttribute through a lazily created and cached Help2 object, and
 * open named connections. They also read and write fields and properties by reflection, with any
 * failure shown to the user rather than thrown. Task properties are kept as task-host variables
 * whose names start with an underscore, loaded into a Hashtable and written back inside a designer
 * transaction.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using Microsoft.SqlServer.Dts.Design;
using System.Reflection;
using Microsoft.SqlServer.Dts.Runtime.Design;
using System.Collections;
using Microsoft.VisualStudio.VSHelp80;
using Microsoft.SqlServer.Dts.Runtime;
using System.ComponentModel.Design;
using Microsoft.DataWarehouse.Controls;
using Microsoft.DataWarehouse.Design;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using IPU=Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using RPU=Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.DataTransformationServices.Designer;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.NetEnterpriseServers;

namespace WelreRio.SqlServer.SSIS
{
    static class UtilsUI
    {
        /// <summary>
        /// This cache is filled on first use by DexploreAppObjClass and reused for every later help
        /// request.
        /// </summary>
        private static Help2 dexploreAppObjClass;

        #region ShowException
        /// <summary>
        /// The string and exception overloads default the symbol to Error and all end up in the
        /// two-argument exception overload.
        /// </summary>
        public static void ShowException(string message)
        {
            ShowException(new System.Exception(message), ExceptionMessageBoxSymbol.Error);
        }

        public static void ShowException(string message, ExceptionMessageBoxSymbol symbol)
        {
            ShowException(new System.Exception(message), symbol);
        }

        public static void ShowException(Exception exception)
        {
            ShowException(exception, ExceptionMessageBoxSymbol.Error);
        }

        public static void ShowException(Exception exception, ExceptionMessageBoxSymbol symbol)
        {
            // The message box has a single OK button, carries the library title as its caption and
            // is shown without an owner window.
            ExceptionMessageBox box = new ExceptionMessageBox(exception, ExceptionMessageBoxButtons.OK,
                symbol, ExceptionMessageBoxDefaultButton.Button1);
            box.Caption = Res.Common.LibraryTitle;
            box.Buttons = ExceptionMessageBoxButtons.OK;
            box.Show(null);
        }
        #endregion

        #region ShowHelp
        /// <summary>
        /// The delegate receives any exception raised while help is displayed, and ShowHelp returns
        /// false after calling it.
        /// </summary>
        public delegate void ShowF1HelpErrorHandler(Exception e);

        public static bool ShowHelp(IDTSTaskUIHost host, ShowF1HelpErrorHandler errorHandler)
        {
            // The host must be a TreePanelHost, and its CurrentView is read by reflection. If that
            // read fails, an error box is shown, the view is null, and the call returns false.
            TreePanelHost treePanelHost = (TreePanelHost)host;
            IDTSTaskUIView taskUIView = (IDTSTaskUIView)GetProperty(treePanelHost, "CurrentView");
            return ShowHelp(taskUIView, errorHandler);
        }

        public static bool ShowHelp(Object view, ShowF1HelpErrorHandler errorHandler)
        {
            bool bShowed = false;
            if (view != null)
            {
                HelpContextAttribute helpContextAttribute = null;
                // When the view is an ICustomTypeDescriptor, its descriptor attributes are used
                // even if the class declares the attribute itself. Otherwise the first
                // HelpContextAttribute declared directly on the class, not an inherited one, is
                // used.
                object[] helpAttributes = view.GetType().GetCustomAttributes(typeof(HelpContextAttribute), false);
                if (view is ICustomTypeDescriptor)
                {
                    helpContextAttribute = ((ICustomTypeDescriptor)view).GetAttributes()[typeof(HelpContextAttribute)] as HelpContextAttribute;
                }
                else if (helpAttributes.Length > 0)
                    helpContextAttribute = helpAttributes[0] as HelpContextAttribute;
                bShowed = ShowHelp(helpContextAttribute, errorHandler);
            }
            return bShowed;
        }

        /// <summary>
        /// The COM object is created from its class ID on first access. Null is returned, and
        /// nothing is cached, when that class cannot be resolved. The help collection is set again
        /// on every access.
        /// </summary>
        private static Help2 DexploreAppObjClass
        {
            get
            {
                if (dexploreAppObjClass == null)
                {
                    System.Type t = Type.GetTypeFromCLSID(new Guid("{639F725F-1B2D-4831-A9FD-874847682010}"));
                    if (t == null)
                        return (null);
                    dexploreAppObjClass = (Help2)Activator.CreateInstance(t);
                }
                dexploreAppObjClass.SetCollection("ms-help://MS.VSCC.v90", null);
                return dexploreAppObjClass;
            }
        }

        public static bool ShowHelp(HelpContextAttribute helpContextAttribute, ShowF1HelpErrorHandler errorHandler)
        {
            bool bShowed = false;
            if (helpContextAttribute != null)
            {
                // The result starts as true and is reset to false in the catch. A null help object
                // from DexploreAppObjClass also ends there, because the display call on it throws.
                bShowed = true;
                using (WaitCursor helpCursor = new WaitCursor())
                {
                    try
                    {
                        Help2 helpObj = DexploreAppObjClass;

                        // Display a help topic via URL or help collection keyword
                        if (helpContextAttribute.F1Keyword.StartsWith("http://"))
                        {
                            helpObj.DisplayTopicFromURL(helpContextAttribute.F1Keyword);
                        }
                        else
                        {
                            helpObj.DisplayTopicFromF1Keyword(helpContextAttribute.F1Keyword);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Failures reach the caller only through errorHandler; with a null handler
                        // they are silently dropped.
                        bShowed = false;
                        if (errorHandler != null)
                            errorHandler(ex);
                    }
                }
            }
            return bShowed;
        }
        #endregion

        #region connection properties
        /// <summary>
        /// The result is an initialized Connection, or null when the name is null or empty or when
        /// initialization fails. On failure the partly built connection is disposed, and the error
        /// is shown only when bShowMessage is true.
        /// </summary>
        public static Connection GetConnection(Connections connections, string connectionName, bool bShowMessage)
        {
            Connection connection = new Connection();
            try
            {
                if (!string.IsNullOrEmpty(connectionName))
                {
                    connection.Connections = connections;
                    connection.ConnectionName = connectionName;
                    // A false result from Init is turned into an exception so that both kinds of
                    // failure share the catch below.
                    if (!connection.Init(false))
                        throw new ApplicationException(Res.Common.InvalidDBConnection);
                }
                else
                {
                    connection = null;
                }
            }
            catch (System.Exception ex)
            {
                if (bShowMessage)
                {
                    ShowException(ex, ExceptionMessageBoxSymbol.Error);
                }
                connection.Dispose();
                connection = null;
            }
            return connection;
        }
        #endregion

        #region Reflection helpers
        public static object GetField(object o, string field)
        {
            object value = null;
            try
            {
                // Public or non-public instance fields are matched by name. Any failure, including
                // a null object, shows an error box and returns null, so a null result can mean
                // either a null field or a failed read.
                value = o.GetType().InvokeMember(field, BindingFlags.GetField | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public, null, o, new object[0]);
            }
            catch (Exception)
            {
                ShowException(new Exception(string.Format(Res.Common.FailedGetField_1P, field)), ExceptionMessageBoxSymbol.Error);
            }
            return value;
        }

        public static void SetField(object o, string field, object value)
        {
            try
            {
                // A failed write is shown to the user but not rethrown, so the caller cannot
                // detect it.
                o.GetType().InvokeMember(field, BindingFlags.SetField | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public, null, o, new object[] { value });
            }
            catch (Exception)
            {
                ShowException(new Exception(string.Format(Res.Common.FailedSetField_1P, field)), ExceptionMessageBoxSymbol.Error);
            }
        }

        public static object GetProperty(object o, string property)
        {
            object value = null;
            try
            {
                // A failed read shows an error box and returns null, so a null result is ambiguous
                // in the same way as GetField.
                value = o.GetType().InvokeMember(property, BindingFlags.GetProperty | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public, null, o, new object[0]);
            }
            catch (Exception)
            {
                ShowException(new Exception(string.Format(Res.Common.FailedGetProperty_1P, property)), ExceptionMessageBoxSymbol.Error);
            }
            return value;
        }

        public static void SetProperty(object o, string property, object value)
        {
            try
            {
                o.GetType().InvokeMember(property, BindingFlags.SetProperty | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public, null, o, new object[] { value });
            }
            catch (Exception)
            {
                ShowException(new Exception(string.Format(Res.Common.FailedSetProperty_1P, property)), ExceptionMessageBoxSymbol.Error);
            }
        }

        /// <summary>
        /// A null props array gives null. Otherwise the result holds one value per name in the same
        /// order, and each name that fails gives null plus its own error box. Each element must be
        /// a string.
        /// </summary>
        public static object[] GetProperties(object o, object[] props)
        {
            object[] values = null;
            if (props != null)
            {
                int count = props.Length;
                values = new object[count];
                for (int i = 0; i < count; ++i)
                {
                    values[i] = GetProperty(o, (string)props[i]);
                }
            }
            return values;
        }
        #endregion

        #region LoadPropsFromVars
        /// <summary>
        /// Each variable named with a leading underscore becomes an entry keyed without it; for
        /// example, _Timeout holding 30 yields Timeout = 30. Other variables are ignored, which
        /// makes this the inverse of StorePropsToVars.
        /// </summary>
        public static Hashtable LoadPropsFromVars(TaskHost taskHost)
        {
            Hashtable htProps = new Hashtable();
            Variables vars = ((DtsContainer)taskHost).Variables;
            foreach (Variable var in vars)
            {
                if (var.Name.StartsWith("_"))
                {
                    htProps[var.Name.Substring(1)] = var.Value;
                }
            }
            return htProps;
        }
        #endregion

        #region StorePropsToVars
        public static void StorePropsToVars(TaskHost taskHost, Hashtable props)
        {
            // For some reason variableOwners field is not available on
            // Variables instance instead we take it from the designer.
            IDesignerHost designerHost =
                (IDesignerHost)((DtsContainer)taskHost).Site.Container;
            IDesigner designer = designerHost.GetDesigner(designerHost.RootComponent);
            // Variables added below are registered in this table with the task host as their
            // owner.
            Hashtable variableOwners = (Hashtable)GetField(designer, "variableOwners");

            using (Microsoft.DataWarehouse.Design.Cud.Transaction trans =
                Microsoft.DataWarehouse.Design.Cud.BeginTransaction(taskHost))
            {
                // Create/modify variables.
                trans.ChangeComponent(taskHost);
                // Marking the Variables property as changed before editing lets the transaction
                // record additions and removals as well as value changes.
                trans.ChangeProperty(taskHost, "Variables");
                Variables vars = ((DtsContainer)taskHost).Variables;
                foreach (DictionaryEntry entry in props)
                {
                    // Each key K maps to a variable named _K; for example, the key Timeout maps to
                    // _Timeout.
                    string varName = string.Format("_{0}", entry.Key.ToString());
                    object value = entry.Value;
                    Variable var = null;
                    if (vars.Contains(varName))
                    {
                        var = vars[varName];

                        // Check if variable type has changed.
                        // In this case replace it.
                        if (value == null || var.DataType != Type.GetTypeCode(value.GetType()))
                        {
                            // Types are compared by TypeCode, so an Int32 variable given a string
                            // value is replaced. A null value removes the variable, and nothing is
                            // added back for null, so a null entry deletes _K.
                            vars.Remove(varName);
                            var = null;
                        }
                    }
                    if (var != null)
                    {
                        // Adjust property value.
                        var.Value = value;
                    }
                    else if (value != null)
                    {
                        // Add.
                        var = vars.Add(varName, false, "User", value);
                        ((DtsContainer)taskHost).Site.Container.Add(var);
                        // The new variable is tied to this task host in the designer's owner
                        // table.
                        variableOwners[var] = taskHost;
                    }
                }
                // Remove properties that are not there anymore.
                int count = vars.Count;
                // Walking backwards keeps the indexes of the entries not yet visited valid after
                // each removal.
                for (int i = count - 1; i >= 0; --i)
                {
                    Variable var = vars[i];
                    // Only underscore-prefixed variables are removal candidates, so the task's
                    // other variables are left untouched.
                    if (var.Name.StartsWith("_") && !props.Contains(var.Name.Substring(1)))
                    {
                        vars.Remove(i);
                        ((DtsContainer)taskHost).Site.Container.Remove(var);
                    }
                }

                // Commit.
                trans.Commit();
            }
        }
        #endregion

        #region GetComponentClsid
        public static string GetComponentClsid(IPU.IDTSComponentMetaData100 component)
        {
            string clsid = component.ComponentClassID;
            // For components with this class ID, the type name is taken from the
            // UserComponentTypeName custom property and returned in place of the class ID.
            if (clsid == "{2E42D45B-F83C-400F-8D77-61DDE6A7DF29}")
            {
                clsid = component.CustomPropertyCollection["UserComponentTypeName"].Value.ToString();
            }
            return clsid;
        }
        #endregion
    }
}
