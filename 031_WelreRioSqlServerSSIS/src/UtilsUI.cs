/*
 * Static helpers for the SSIS design-time user interface: message and exception boxes, help
 * lookup, reflective field and property access, task-host variable storage, table listing, a
 * cancellable background runner for connection tests, and patching of the package designer.
 * Designer patching starts in HookContainerCreated, whose container events (or a direct
 * PatchDesignerHost call) wrap the type descriptor filter service, swap the host's designer table
 * for DesignersHashTable, and regroup the toolbox. DesignersHashTable then runs PatchDesigner on
 * each designer it holds or hands out, which wraps the object host and task UI of Data Flow Plus
 * tasks. The reflection accessors report failures in an error box instead of throwing. The only
 * shared mutable state is the cached help object m_Help.
 */
using System;
using System.Runtime.InteropServices.ComTypes;
using WelreRio.Dynamics;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataTransformationServices.VsIntegration;
using WelreRio.SqlServer.SSIS.Properties;
using System.Collections;
using Microsoft.DataWarehouse;
using Microsoft.DataWarehouse.Design;
using Microsoft.DataWarehouse.Serialization;
using Microsoft.DataWarehouse.VsIntegration;
using Microsoft.DataWarehouse.VsIntegration.Designer.Host;
using Microsoft.DataWarehouse.VsIntegration.Shell.Project;
using System.Reflection;
using System.ComponentModel.Design;
using System.Diagnostics;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.IntegrationServices.Designer.ConnectionManagers;
using Microsoft.SqlServer.VSTAHosting;
using Microsoft.Win32;
using Microsoft.SqlServer.IntegrationServices.Designer;
using Microsoft.SqlServer.IntegrationServices.Designer.Model;
using System.Windows.Media;
using System.ComponentModel;
using Microsoft.NetEnterpriseServers;
using InfoBox;
using System.Threading;
using Microsoft.VisualStudio.Shell.Interop;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Graph;
using Microsoft.VisualStudio.VSHelp;
using EnvDTE80;
using Microsoft.DataTransformationServices.Design.Wrappers;
using System.Threading.Tasks;


namespace WelreRio.SqlServer.SSIS
{
    internal static partial class UtilsUI
    {
        /// <summary>
        /// Receives any exception raised while opening a help topic; ShowHelp passes it here and
        /// returns false instead of rethrowing.
        /// </summary>
        public delegate void ShowF1HelpErrorHandler(Exception ex);

        /// <summary>
        /// Matches PatchTaskUI so that PatchDesigner can marshal that call onto the designer's
        /// synchronizing thread through BeginInvoke.
        /// </summary>
        private delegate void PatchDesignerDelegate(DtsBaseDesigner designer);

        // Texts of the abort button and the waiting label of RunningAbortableForm.
        internal const string STR_BTN_CANCEL = "Cancel";
        internal const string STR_BTN_WAIT = "Please wait...";

        // IHelp object that displays help topics.
        private static Microsoft.VisualStudio.VSHelp.Help m_Help;

        #region Launch Ticket
        #region Internal

        /// <summary>
        /// Finds the running development environment instance that hosts the VSTA helper. It gets
        /// the helper's non-public extendability object, asks it for a moniker and looks that
        /// moniker up in the running object table. Returns null when there is no extendability
        /// object or no matching running entry.
        /// </summary>
        public static DTE2 GetDteObject(IVstaHelper pHelper)
        {
            // There is  a weird issue when building/rebuilding SSIS components in solution 
            // where building package that references such components throws tons of exceptions
            // if in BIDS there is a package designer open. This is a cut out to protect users from this 
            // exception in many cases
            Func<object> asyncMethod = () =>
            {
                // Invoked by reflection because the member is non-public; if it cannot be found,
                // the exception reaches the caller through EndInvoke below.
                object extendabilityObject = pHelper.GetType().InvokeMember("GetExtendabilityObject", BindingFlags.NonPublic | BindingFlags.InvokeMethod | BindingFlags.Instance, null, pHelper, new object[] { });
                if (extendabilityObject == null)
                    return null;

                string moniker = string.Empty;

                // An object that implements this file's interface declaration is cast directly.
                // Otherwise the interface is found on its type by name and GetMoniker is invoked
                // through reflection, so an interface of that name from another definition is also
                // accepted.
                if (extendabilityObject is IIdeMonikerProvider)
                    moniker = ((IIdeMonikerProvider)extendabilityObject).GetMoniker();
                else
                    moniker = (string)extendabilityObject.GetType().GetInterface("IIdeMonikerProvider").InvokeMember("GetMoniker", BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.Public, null, extendabilityObject, new object[] { });

                // The table lookup turns every failure into null, so this lambda does not throw
                // for a moniker that is missing or cannot be bound.
                return GetRunningDTEInstance(moniker);
            };

            // BeginInvoke runs the lambda on a thread-pool thread and EndInvoke blocks until it
            // ends, rethrowing any exception from it, so the caller still waits for the result.
            var asyncResult = asyncMethod.BeginInvoke(null, null);
            return (EnvDTE80.DTE2)asyncMethod.EndInvoke(asyncResult);
        }

        /// <summary>
        /// Lists tables and views as TableInfo entries for three kinds of connection manager,
        /// chosen by CreationName. A null manager gives an empty list and any other creation name
        /// throws. The OLEDB and ADO.NET SqlConnection kinds reuse the designer's own table combo
        /// box; the ODBC and POSTGRES kinds read the provider's "Tables" schema and format names
        /// with CompileTableNames.
        /// </summary>
        public static ArrayList GetTables(ConnectionManager pConnection, IServiceProvider provider)
        {
            ArrayList arrayList = new ArrayList();
            if (pConnection == null)
                return arrayList;

            string creationName = pConnection.CreationName;
            // Exact, case-sensitive match; a creation name that differs only in case falls through
            // to the ODBC test and then to the exception.
            if (creationName == "OLEDB" || creationName == "ADO.NET:SqlConnection")
            {
                var connection = PipelineUtils.GetActiveConnection(pConnection, provider);
                var comboBox = new ComboBoxWithTables();
                // The combo box's non-public GetTables is called with the live connection and the
                // manager's name, and the ArrayList it returns replaces the empty one created
                // above.
                arrayList = (ArrayList)comboBox.GetType().InvokeMember("GetTables", BindingFlags.NonPublic | BindingFlags.InvokeMethod | BindingFlags.Instance, null, comboBox, new object[] { connection, pConnection.Name });
            }
            else if (creationName.StartsWith("ODBC"))
            {
                // Any creation name starting with "ODBC" takes this branch. The quote characters
                // stay empty unless the connection proves to be an OdbcConnection.
                string p1 = "";
                string p2 = "";

                DbConnection connection = (DbConnection)Utils.GetConnection(pConnection);
                DataTable schema = null;

                try
                {
                    // Prefix and suffix both get the single quote character reported by the ODBC
                    // helper, so each name part is wrapped in the same character on both sides.
                    if (connection is System.Data.Odbc.OdbcConnection)
                        p1 = p2 = WelreRio.ODBC.OdbcBulkCopy.GetQuoteChar((System.Data.Odbc.OdbcConnection)connection);

                    schema = connection.GetSchema("Tables");
                }
                finally
                {
                    // The connection goes back to the manager in finally, even when GetSchema
                    // throws. The schema DataTable is already filled, so the names are compiled
                    // after the release.
                    pConnection.ReleaseConnection(connection);
                }

                CompileTableNames(schema, arrayList, p1, p2);
            } else if (creationName == "POSTGRES")
            {
                // This branch has no quoting: both quote strings stay empty and names come out as
                // plain schema.name.
                string p1 = "";
                string p2 = "";
                DataTable schema = null;
                // The connection comes from Connect(false) on the object the manager returns, and
                // it is disposed directly below rather than released through the manager.
                DbConnection connection = (DbConnection)((WelreRio.PostgreSQL.Connection)pConnection.AcquireConnection(null)).Connect(false);
                try
                {
                    schema = connection.GetSchema("Tables");
                } 
                finally
                {
                    connection.Dispose();
                }

                CompileTableNames(schema, arrayList, p1, p2);
            }

            else
            {
                    // Any creation name not matched above ends here.
                    throw new Exception(Res.Common.InvalidConnectionType);
            }

            return arrayList;
        }

        /// <summary>
        /// Reads each schema row by column position: index 3 is the object type, index 1 the schema
        /// part and index 2 the object name. Rows whose type is not TABLE or VIEW are skipped.
        /// </summary>
        private static void CompileTableNames(DataTable schema, ArrayList tables, string prefix, string suffix)
        {
            foreach (DataRow row in schema.Rows)
            {
                // The type column must hold a string. It is upper-cased, so "table" and "View"
                // match, while "SYSTEM TABLE" does not and its row is skipped.
                string tableType = ((string)row[3]).ToUpper();
                if (tableType == "TABLE" || tableType == "VIEW")
                {
                    string name = string.Empty;
                    // The schema part is added only when it is neither DBNull nor empty. Example
                    // with quote character ": schema dbo and name Orders give "dbo"."Orders". With
                    // empty quotes they give dbo.Orders, and a missing schema gives just Orders.
                    if (!(row[1] is DBNull) && !string.IsNullOrEmpty((string)row[1]))
                        name = string.Format("{0}{1}{2}.", prefix, row[1], suffix);

                    name += string.Format("{0}{1}{2}", prefix, row[2], suffix);

                    // TableInfo is a value type whose fields are set one by one, so each Add
                    // stores a boxed copy. Views are stored with objectType Table as well.
                    TableInfo tableInfo;
                    tableInfo.name = name;
                    tableInfo.objectType = TableInfoObjectType.Table;
                    tables.Add(tableInfo);
                }
            }
        }

        /// <summary>
        /// Delegates unchanged to ConnectionManagerUtils; it is kept here so UI code can call it
        /// through UtilsUI.
        /// </summary>
        public static void SetConnectionName(Connections connections, ConnectionManager connection, string name)
        {
            ConnectionManagerUtils.SetConnectionName(connections, connection, name);
        }

        /// <summary>
        /// True only when the provider offers an IClipboardService and that service reports a paste
        /// in progress; a missing service counts as false.
        /// </summary>
        public static bool IsPasteActive(IServiceProvider provider)
        {
            bool isActive = false;
            IClipboardService clipboardService = provider.GetService(typeof(IClipboardService)) as IClipboardService;
            if (clipboardService != null && clipboardService.IsPasteActive)
                isActive = true;

            return isActive;
        }

        #endregion

        #region Exceptions

        /// <summary>
        /// Shows the text in the exception box with the information icon. ShowException wraps the
        /// text in a plain Exception, so no telemetry is sent.
        /// </summary>
        public static void ShowInfo(string Msg)
        {
            ShowException(null, Msg, ExceptionMessageBoxSymbol.Information);
        }

        /// <summary>Tells the user that a connection form's test connected.</summary>
        public static void ShowMessageBoxConnectionTestSucceeded()
        {
            ShowInfo(Res.Connections.TestConnectionSuccess);
        }

        /// <summary>A message box with the caller's caption and icon, the splash screen taken down first.</summary>
        public static void ShowMessage(string Msg, string caption, MessageBoxIcon icon)
        {
            SplashForm.DismissWithRestore();
            MessageBox.Show(Msg, caption, MessageBoxButtons.OK, icon);
        }

        /// <summary>The text of an editor's internal error: the format filled with its arguments (where it arose).</summary>
        public static string BuildAppErrorString(string format, params object[] args)
        {
            // string.Format rules apply: extra arguments are ignored, and a placeholder with no
            // matching argument throws FormatException.
            return string.Format(format, args);
        }

        /// <summary>
        /// All three public ShowException overloads use the error icon; they differ only in whether
        /// a message, an exception or both reach the private overload.
        /// </summary>
        public static void ShowException(string Msg)
        {
            ShowException(null, Msg, ExceptionMessageBoxSymbol.Error);
        }

        public static void ShowException(string Msg, Exception e)
        {
            ShowException(e, Msg, ExceptionMessageBoxSymbol.Error);
        }

        public static void ShowException(Exception e)
        {
            ShowException(e, null, ExceptionMessageBoxSymbol.Error);
        }

        /// <summary>
        /// Builds the exception that is displayed. With no exception, the message becomes a bare
        /// Exception. Otherwise the caller's message and, for a COMException, the text from Utils
        /// are combined into an ApplicationException that keeps the original as its inner
        /// exception. Only real exceptions are sent to telemetry and given a help link. Example:
        /// Message "Load failed" with a COMException whose text is "Access denied" shows "Load
        /// failed - Access denied".
        /// </summary>
        private static void ShowException(Exception e, string Message, ExceptionMessageBoxSymbol icon)
        {
            SplashForm.DismissWithRestore();

            // When both the exception and the message are null, the new Exception carries the
            // framework's default message text.
            if (e == null)
                e = new Exception(Message);
            else
            {
                System.Runtime.InteropServices.COMException comException;
                if ((comException = e as System.Runtime.InteropServices.COMException) != null)
                {
                    // The COM text may be null, which is why the three branches below choose
                    // between message plus COM text, message alone and COM text alone. If both are
                    // null, the COMException is shown unchanged.
                    string comExceptionMessage = Utils.GetCOMExceptionMessage(comException);
                    if (Message != null && comExceptionMessage != null)
                        e = new ApplicationException(Message + " - " + comExceptionMessage, e);
                    else if (Message != null)
                        e = new ApplicationException(Message, e);
                    else if (comExceptionMessage != null)
                        e = new ApplicationException(comExceptionMessage, e);
                }
                else if (Message != null)
                    e = new ApplicationException(Message, e);

                // Telemetry records the wrapped exception rather than the one the caller passed.
                Telemetry.TrackException(e, null, null);

                ExceptionReportHelper.SetHelpLinkIfMissing(e);
            }

            var emb = new ExceptionMessageBox(e, ExceptionMessageBoxButtons.OK, icon, ExceptionMessageBoxDefaultButton.Button1);
            emb.Caption = Resources.Utils_Title;
            emb.Buttons = ExceptionMessageBoxButtons.OK;

            // Shown without an owner window, with the caption taken from the Utils_Title resource.
            emb.Show(null);
        }

        /// <summary>
        /// Shows a REST failure in an information box. It reads the RestErrors and ProlongedWait
        /// keys from the exception's Data. With RestErrors present, the box offers
        /// copy-to-clipboard (User1) and OK (User2); choosing User1 shows the error text in a
        /// second box and then reopens the first. Without RestErrors, only OK is offered and the
        /// box is shown once.
        /// </summary>
        public static void ShowRestValidationExceptionInfobox(Exception ex)
        {
            string[] buttons = new string[] { Resources.Button_CopyToClipboard, Resources.Button_OK };
            InformationBoxButtons infoBoxButtons = InformationBoxButtons.User1User2;
            string restResponseMessage = ex.Message;

            // ToString of the stored entry; empty text when the key is absent.
            string restErrors = ex.Data.Contains(RestApiErrors.RestErrors) ? ex.Data[RestApiErrors.RestErrors].ToString() : string.Empty;

            string headerMessage = Resources.Common_RestApiDefaultUserMessage;
            InformationBoxIcon icon = InformationBoxIcon.Information;
            bool noErrorsInResponse = false;

            // The ProlongedWait key only changes the header text and switches the icon to a
            // warning; the buttons depend on RestErrors alone.
            if (ex.Data.Contains(RestApiErrors.ProlongedWait))
            {
                headerMessage = RestApiErrors.RestErrors;
                icon = InformationBoxIcon.Warning;
            }

            // In this one-button layout OK is User1, the same result that the loop treats as
            // copy-to-clipboard, so the explicit break below is what ends the loop.
            if (!ex.Data.Contains(RestApiErrors.RestErrors))
            {
                noErrorsInResponse = true;
                buttons = new string[] { Resources.Button_OK };
                infoBoxButtons = InformationBoxButtons.User1;
            }

            var infoBoxResult = InformationBoxResult.User1;
            // Every result other than User1 ends the loop, whichever button or close action
            // produced it.
            while (infoBoxResult == InformationBoxResult.User1)
            {
                infoBoxResult = InformationBox.Show(
                                               restResponseMessage,
                                               headerMessage,
                                               string.Empty,
                                               string.Empty,
                                               InformationBoxInitialization.FromParametersOnly,
                                               infoBoxButtons,
                                               icon,
                                               null,
                                               InformationBoxDefaultButton.Button1,
                                               buttons,
                                               InformationBoxButtonsLayout.GroupMiddle,
                                               InformationBoxAutoSizeMode.MinimumHeight,
                                               InformationBoxPosition.CenterOnParent,
                                               false,
                                               HelpNavigator.TableOfContents,
                                               InformationBoxCheckBox.None,
                                               InformationBoxStyle.Standard,
                                               null, null, InformationBoxTitleIconStyle.None,
                                               null, null, null, null,
                                               InformationBoxBehavior.Modal, null, InformationBoxOpacity.NoFade, null,
                                               InformationBoxOrder.Default,
                                               InformationBoxSound.Default);
                // Without this break, pressing the lone OK button would return User1 and reopen
                // the box indefinitely.
                if (noErrorsInResponse)
                    break;

                // After the error box closes, control returns to the loop and the first box is
                // shown again.
                if (infoBoxResult == InformationBoxResult.User1)
                {
                    // show the errors, so they can be copied
                    InformationBox.Show(restErrors,
                        Resources.ExceptionReporting_RestApiErrorsTitle,
                        string.Empty,
                        string.Empty,
                        InformationBoxInitialization.FromParametersOnly,
                        InformationBoxButtons.OK,
                        InformationBoxIcon.Warning,
                        null,
                        InformationBoxDefaultButton.Button1,
                        null,
                        InformationBoxButtonsLayout.GroupMiddle,
                        InformationBoxAutoSizeMode.MinimumHeight,
                        InformationBoxPosition.CenterOnParent,
                        false,
                        HelpNavigator.TableOfContents,
                        InformationBoxCheckBox.None,
                        InformationBoxStyle.Standard,
                        null, null, InformationBoxTitleIconStyle.None,
                        null, null, null, null,
                        InformationBoxBehavior.Modal, null, InformationBoxOpacity.NoFade, null,
                        InformationBoxOrder.Default,
                        InformationBoxSound.Default);
                }
            }
        }

        #endregion

        #region Help

        /// <summary>
        /// Finds the HelpContextAttribute of a component and shows its topic. An
        /// ICustomTypeDescriptor supplies it from its descriptor attributes, which can differ from
        /// the declared ones. Any other type uses the first such attribute declared directly on its
        /// own class (inherit is false). A null component or a missing attribute returns false.
        /// </summary>
        public static bool ShowHelp(object component, ShowF1HelpErrorHandler errorHandler)
        {
            bool res = false;

            if (component != null)
            {
                HelpContextAttribute attr = null;
                object[] attrs = component.GetType().GetCustomAttributes(typeof(HelpContextAttribute), false);

                if (component is ICustomTypeDescriptor)
                    attr = ((ICustomTypeDescriptor)component).GetAttributes()[typeof(HelpContextAttribute)] as HelpContextAttribute;
                else if (attrs.Length > 0)
                    attr = attrs[0] as HelpContextAttribute;

                res = ShowHelp(attr, errorHandler);
            }

            return res;
        }

        /// <summary>
        /// A keyword starting with "online:" goes to OpenProductHelpTopicOnline unchanged, prefix
        /// included; any other keyword goes to the local help viewer. Returns true when neither
        /// call throws. A failure, including a null F1Keyword, goes to errorHandler (when given)
        /// and yields false.
        /// </summary>
        public static bool ShowHelp(HelpContextAttribute attr, ShowF1HelpErrorHandler errorHandler)
        {
            if (attr == null)
                return false;

            try
            {
                string keyword = attr.F1Keyword;
                if (keyword.StartsWith("online:"))
                    OpenProductHelpTopicOnline(keyword);
                else
                    ShowLocalHelp(keyword);
                return true;
            }
            catch (Exception ex)
            {
                if (errorHandler != null)
                    errorHandler(ex);
                return false;
            }
        }

        /// <summary>
        /// When the lower-cased keyword contains the HelpAddress resource, a URL is built from the
        /// HelpFormat resource using the part before '#', the product major.minor version and the
        /// SQL version, and any text after the first '#' is appended after the section separator.
        /// Example: keyword A#B uses address A and topic B. With A#B#C, only A and B are used and C
        /// is dropped. Any other keyword is passed to Process.Start as it is.
        /// </summary>
        public static void OpenProductHelpTopicOnline(string keyword)
        {
            //directly open in default browser
            //
            if (keyword.ToLower().Contains(Resources.HelpAddress))
            {
                //we may have a topic specified after '#'
                //split up and take both
                //
                string[] topicParts = keyword.Split('#');
                string address = topicParts[0];
                string topic = topicParts.Length > 1 ? topicParts[1] : null;

                //assemble address and open it
                //
                string urlAddress = string.Format(Resources.HelpFormat, address, Utils.GetProductMajorMinorVersion(), Utils.GetSqlVersion());
                if (topic != null)
                    urlAddress += Resources.OnlineHelpSectionSeparator + topic;

                Process.Start(urlAddress);
            }
            else
                Process.Start(keyword);
        }

        /// <summary>
        /// The using block disposes the WaitCursor whether or not the viewer call throws, so the
        /// cursor change ends with the call.
        /// </summary>
        private static void ShowLocalHelp(string keyword)
        {
            using (new WaitCursor())
            {
                HelpViewer.DisplayTopicFromF1Keyword(keyword);
            }
        }

        #endregion

        #region Connections

        /// <summary>
        /// Creates and opens an SsisConnection by name. An empty or null name returns null without
        /// calling Create. When Create throws, the error is shown only if pShowExceptions is set,
        /// the half-built connection is disposed and null is returned. The caller owns any
        /// connection returned.
        /// </summary>
        public static WelreRio.SqlServer.SSIS.SsisConnection GetConnection(Connections pConnections, string pName, bool pShowExceptions)
        {
            var conn = new WelreRio.SqlServer.SSIS.SsisConnection();

            try
            {
                if (!string.IsNullOrEmpty(pName))
                    conn.Create(pConnections, pName);
                else
                    conn = null;

            }
            catch (Exception ex)
            {
                if (pShowExceptions)
                    ShowException(ex);
                conn.Dispose();
                conn = null;
            }

            return conn;
        }

        #endregion

        #region Reflection

        /// <summary>
        /// Reads an instance field, public or non-public, found on the holder's runtime type.
        /// Private fields declared only on a base class are not found this way. Failures show an
        /// error box and return null, so null can mean either a null field or a failed read.
        /// </summary>
        public static object GetField(object holder, string fieldName)
        {
            object field = null;

            try
            {
                field = holder.GetType().InvokeMember(fieldName,
                    BindingFlags.GetField | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance,
                    null,
                    holder,
                    new Object[] { });
            }
            catch (Exception ex)
            {
                ShowException(string.Format(Res.Common.FailedGetField_1P, fieldName), ex);
            }

            return field;
        }

        /// <summary>
        /// Writes an instance field through reflection in the same way as GetField; a missing field
        /// or a value of the wrong type shows an error box instead of throwing.
        /// </summary>
        public static void SetField(object holder, string fieldName, object fieldValue)
        {
            try
            {
                holder.GetType().InvokeMember(fieldName,
                    BindingFlags.SetField | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance,
                    null,
                    holder,
                    new object[] { fieldValue });
            }
            catch (Exception ex)
            {
                ShowException(string.Format(Res.Common.FailedSetField_1P, fieldName), ex);
            }
        }

        /// <summary>
        /// Reads an instance property, public or non-public, through reflection. As with GetField,
        /// failures show an error box and return null.
        /// </summary>
        public static object GetProperty(object holder, string propertyName)
        {
            object prop = null;

            try
            {
                prop = holder.GetType().InvokeMember(propertyName,
                    BindingFlags.GetProperty | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance,
                    null,
                    holder,
                    new Object[] { });
            }
            catch (Exception ex)
            {
                ShowException(string.Format(Res.Common.FailedGetProperty_1P, propertyName), ex);
            }

            return prop;
        }

        /// <summary>
        /// Prefers the ICustomTypeDescriptor property collection, which can include properties the
        /// runtime type does not declare. It falls back to plain reflection when the holder is not
        /// a descriptor or has no property of that name. The error box shows only the formatted
        /// message, not the original exception.
        /// </summary>
        public static object GetPropertyDynamic(object holder, string propertyName)
        {
            object prop = null;

            try
            {
                bool found = false;
                var typeDescriptor = holder as ICustomTypeDescriptor;
                if (typeDescriptor != null)
                {
                    var propertyDescriptor = typeDescriptor.GetProperties()[propertyName];
                    // The assignment inside the condition records whether the descriptor knows the
                    // property, which decides whether the reflection fallback runs.
                    if (found = propertyDescriptor != null)
                        prop = propertyDescriptor.GetValue(holder);
                }

                if (!found)
                    prop = holder.GetType().InvokeMember(propertyName,
                        BindingFlags.GetProperty | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance,
                        null,
                        holder,
                        new Object[] { });
            }
            catch (Exception)
            {
                ShowException(new Exception(string.Format(Res.Common.FailedGetProperty_1P, propertyName)));
            }

            return prop;
        }

        public static void SetProperty(object holder, string propertyName, object propertyValue)
        {
            try
            {
                holder.GetType().InvokeMember(propertyName,
                    BindingFlags.SetProperty | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance,
                    null,
                    holder,
                    new object[] { propertyValue });
            }
            catch (Exception ex)
            {
                ShowException(string.Format(Res.Common.FailedSetProperty_1P, propertyName), ex);
            }
        }

        /// <summary>
        /// Returns null for a null name array, otherwise one slot per name. Each read is
        /// independent, so a failing name shows its own error box and leaves null in its slot.
        /// Names must be strings or the cast throws.
        /// </summary>
        public static object[] GetProperties(object holder, object[] propertyNames)
        {
            object[] res = null;

            if (propertyNames != null)
            {
                int count = propertyNames.Length;
                res = new object[count];

                for (int i = 0; i < count; i++)
                    res[i] = GetProperty(holder, (string)propertyNames[i]);
            }

            return res;
        }

        /// <summary>
        /// Same shape as GetProperties but reads through GetPropertyDynamic, so descriptor-supplied
        /// properties are found as well.
        /// </summary>
        public static object[] GetPropertiesDynamic(object holder, object[] propertyNames)
        {
            object[] res = null;

            if (propertyNames != null)
            {
                int count = propertyNames.Length;
                res = new object[count];

                for (int i = 0; i < count; i++)
                    res[i] = GetPropertyDynamic(holder, (string)propertyNames[i]);
            }

            return res;
        }

        #endregion

        #region Variables

        /// <summary>
        /// Reads back properties stored as task-host variables. Only variables whose name begins
        /// with an underscore count, keyed by the name without it: "_Timeout" becomes key
        /// "Timeout". If two variables share a name, the one enumerated last wins.
        /// </summary>
        public static Hashtable LoadPropsFromVars(TaskHost pTaskHost)
        {
            var props = new Hashtable();
            VariableEnumerator ve = pTaskHost.Variables.GetEnumerator();
            while (ve.MoveNext())
            {
                Variable v = ve.Current;
                if (v.Name.StartsWith("_"))
                    props[v.Name.Substring(1)] = v.Value;
            }

            return props;
        }

        /// <summary>
        /// Inverse of LoadPropsFromVars inside a designer transaction. Each entry becomes or
        /// updates the variable "_" plus its key, and every underscore variable whose key is
        /// missing from props is removed. Changes take effect through the Commit at the end.
        /// </summary>
        public static void StorePropsToVars(TaskHost pTaskHost, Hashtable props)
        {
            using (Microsoft.DataWarehouse.Design.Cud.Transaction transaction = Microsoft.DataWarehouse.Design.Cud.BeginTransaction(pTaskHost))
            {
                // The task host and its TaskContact property are registered with the transaction
                // before any variable is touched.
                transaction.ChangeComponent(pTaskHost);
                transaction.ChangeProperty(pTaskHost, "TaskContact");

                var vars = pTaskHost.Variables;

                //add/update
                foreach (DictionaryEntry de in props)
                {
                    // Example: key "Timeout" maps to the variable name "_Timeout", matching the
                    // prefix stripped in LoadPropsFromVars.
                    string s = String.Format("_{0}", de.Key.ToString());

                    object o = de.Value;

                    Variable v = null;
                    if (vars.Contains(s))
                    {
                        v = vars[s];

                        // An existing variable is dropped when the new value is null or its type
                        // code differs. Example: a stored Int32 variable given a string value is
                        // removed and re-added below as a string. A null value removes it for
                        // good, because the add branch needs a non-null value.
                        if (o == null || v.DataType != Type.GetTypeCode(o.GetType()))
                        {
                            vars.Remove(s);
                            v = null;
                        }
                    }

                    if (v != null && !v.ReadOnly)
                        v.Value = o;
                    else if (o != null)
                    {
                        //add
                        v = vars.Add(s, false, "User", o);
                        // Adding the variable to the site container lets the designer track it as
                        // a component, besides its entry in Variables.
                        pTaskHost.Site.Container.Add(v);
                    }
                }

                //remove
                for (int i = vars.Count - 1; i >= 0; i--)
                {
                    // The loop runs from the end, so if a removal shrinks the collection, the
                    // indexes still to be visited remain valid.
                    var v = vars[i];
                    // Removal goes through the site container, the counterpart of the container
                    // Add above.
                    if (v.Name.StartsWith("_") && !props.Contains(v.Name.Substring(1)))
                        pTaskHost.Site.Container.Remove(v);
                }

                transaction.Commit();
            }
        }

        /// <summary>
        /// Returns the qualified names of the task host's variables in enumeration order, each name
        /// once. System variables are left out when incSys is false. A non-null types list keeps
        /// only variables whose TypeCode it contains; for example, { TypeCode.Int32 } keeps only
        /// Int32 variables.
        /// </summary>
        public static string[] GetVariables(TaskHost pTaskHost, bool incSys = true, List<TypeCode> types = null)
        {
            var list = new List<string>();
            VariableEnumerator ve = pTaskHost.Variables.GetEnumerator();
            while (ve.MoveNext())
            {
                Variable v = ve.Current;
                if (!v.SystemVariable || incSys)
                {
                    TypeCode tc = v.DataType;
                    string key = v.QualifiedName;
                    if (!list.Contains(key))
                    {
                        if (types == null || types.Contains(tc))
                            list.Add(key);
                    }
                }
            }

            return list.ToArray();
        }

        #endregion

        #region Designer

        /// <summary>
        /// Flips the private isReadOnly field of the first ReadOnlyAttribute on the named property,
        /// found case-insensitively. The property must exist, because pd is used without a null
        /// check. A property without a ReadOnlyAttribute is left unchanged, and a failed field
        /// write shows an error box through SetField.
        /// </summary>
        static internal void _SetReadOnly(PropertyDescriptorCollection Properties, string PropName, bool ReadOnly)
        {
            PropertyDescriptor pd = Properties.Find(PropName, true);
            int n = pd.Attributes.Count;
            for (int i = 0; i < n; i++)
            {
                ReadOnlyAttribute myAttribute = (pd.Attributes[i] as ReadOnlyAttribute);
                if (myAttribute != null)
                {
                    SetField(myAttribute, "isReadOnly", ReadOnly);
                    break;
                }
            }
        }

        /// <summary>
        /// Gives each runtime connection that has a non-empty manager ID the extended interface of
        /// the matching manager in pConnections, so the component can use it at design time.
        /// Runtime connections with an empty ID are left as they are. ReleaseConnections undoes
        /// this.
        /// </summary>
        public static void AcquireConnections(IDTSComponentMetaData100 pComponentMetadata, Connections pConnections)
        {
            foreach (IDTSRuntimeConnection100 runtimeConnection in pComponentMetadata.RuntimeConnectionCollection)
            {
                string connectionManagerID = runtimeConnection.ConnectionManagerID;
                if (!string.IsNullOrEmpty(connectionManagerID))
                {
                    ConnectionManager connectionManager = pConnections[connectionManagerID];
                    runtimeConnection.ConnectionManager = DtsConvert.GetExtendedInterface(connectionManager);
                }
            }
        }

        /// <summary>
        /// When callDesignTime is set, instantiates the design-time component and lets it release
        /// its connections. The finally block clears every runtime connection's manager even if
        /// that call throws, undoing AcquireConnections.
        /// </summary>
        public static void ReleaseConnections(bool callDesignTime, IDTSComponentMetaData100 pComponentMetadata)
        {
            try
            {
                if (callDesignTime)
                    ((IDTSDesigntimeComponent100)pComponentMetadata.Instantiate()).ReleaseConnections();
            }
            finally
            {
                foreach (IDTSRuntimeConnection100 runtimeConnection in pComponentMetadata.RuntimeConnectionCollection)
                    runtimeConnection.ConnectionManager = null;
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Builds a two-way map from display name to upper-cased encoding name, skipping encodings
        /// whose name is already a value. When a display name repeats, both entries get their code
        /// page appended. Example: "X" (code page 1) followed by another "X" (code page 2) gives
        /// the earlier one's EncodingName plus " (1)" and "X (2)". A third "X" no longer finds the
        /// bare key and is stored under it.
        /// </summary>
        static internal DualHashtable LoadEncodings()
        {
            DualHashtable result = new DualHashtable();

            foreach (EncodingInfo ei in Encoding.GetEncodings())
            {
                string displayName = ei.DisplayName;
                string encodingName = ei.Name.ToUpper();

                // check if already exists, in which case see if the one advertised first has a dupped codepage
                // if the first one does meaning we not go for it!
                if (!result.ValueToKey.Contains(encodingName))
                {
                    if (result.Contains(displayName))
                    {
                        Encoding encoding = Encoding.GetEncoding((string)result[displayName]);
                        result.Remove(displayName);
                        displayName = string.Format(@"{0} ({1})", encoding.EncodingName, encoding.CodePage);
                        result[displayName] = encoding.WebName.ToUpper();
                        displayName = string.Format(@"{0} ({1})", ei.DisplayName, ei.CodePage);
                    }

                    result[displayName] = encodingName;
                }
            }

            return result;
        }

        /// <summary>
        /// Runs operation on a dedicated background thread while the caller awaits a
        /// TaskCompletionSource. The button stays disabled until the method ends. If the operation
        /// is still running after popupDelayMs, a UI timer opens a modal RunningAbortableForm whose
        /// cancel action abandons the result. The returned object has IsCanceled set when the user
        /// aborted or the caller's form went away, and then Value is default(T). An exception from
        /// an operation that was not abandoned propagates to the awaiting caller.
        /// </summary>
        private static async System.Threading.Tasks.Task<CancellableExecutionResult<T>> RunWithAbortOperationFormAsync<T>(
                  Button parentOperationButton, Func<T> operation, Action cleanup, string popupTitle,
                  int popupDelayMs)
        {
            // Once set to 1, the worker's late result or exception is dropped. Interlocked and
            // Volatile are used because the UI thread and the worker both touch it.
            int ignore = 0; // 0 = no, 1 = yes
            // Decides who runs cleanup: while it is 1, the worker leaves cleanup to the form,
            // which received the cleanup action; otherwise the worker queues cleanup itself when
            // it finishes.
            int popupShown = 0;  // int used as bool
            bool canceled = false;

            // The moment we clicked the connect button we disable the button
            parentOperationButton.Enabled = false;

            // Completed exactly once through the TrySet calls, by whichever of the worker and the
            // cancel action gets there first.
            var completion = new TaskCompletionSource<T>();

            Form abortOperationForm = null;

            // Cleanup is queued to the thread pool through this wrapper, which swallows any
            // exception from it. A null cleanup is allowed.
            Action cleanupWithErrorHandling = () =>
            {
                try
                {
                    cleanup?.Invoke();
                }
                catch
                {
                }
            };

            System.Windows.Forms.Timer popupTimer = new System.Windows.Forms.Timer();
            // The button is re-enabled on every call, but the Exchange lets only the first call
            // cancel the completion and queue cleanup.
            Action cancelOperation = () =>
            {
                parentOperationButton.Enabled = true;

                if (Interlocked.Exchange(ref ignore, 1) != 0)
                    return;

                completion.TrySetCanceled();
                System.Threading.Tasks.Task.Run(cleanupWithErrorHandling);
            };

            // The WinForms timer fires on the thread that created it, so the popup opens on the
            // caller's UI thread. TestConnection passes 1000, which shows the form after one
            // second.
            popupTimer.Interval = popupDelayMs;

            // This is our UI handler... The Timer is running on the UI thread... (the thread which called RunWithAbortOperationFormAsync)
            popupTimer.Tick += (s, a) =>
            {
                // Stopping at the first tick makes the popup a one-time attempt.
                popupTimer.Stop(); // will cause it to not fire again

                try
                {
                    // No form, or a disposed one, means the caller has already gone. Setting
                    // ignore makes the worker drop its outcome, so nothing runs against disposed
                    // controls.
                    var f = parentOperationButton.FindForm();
                    if (f == null || f.IsDisposed)
                    {
                        // Operation finished before dialog appear, caller has thrown away his stuff. Set ignore to true to not execute anything else
                        Interlocked.Exchange(ref ignore, 1);
                        abortOperationForm?.Dispose();
                        return;
                    }

                    // No popup when the operation already finished or was abandoned before the
                    // tick.
                    if (Volatile.Read(ref ignore) != 0 || completion.Task.IsCompleted)
                        return;

                    // Marked before the form exists, so the worker's finally already treats
                    // cleanup as belonging to the form.
                    Interlocked.Exchange(ref popupShown, 1);
                    abortOperationForm = new RunningAbortableForm(cancelOperation, cleanup, popupTitle);
                    // this will block until it is asked to close - meaning until the operation finishes
                    abortOperationForm.ShowDialog(f); 
                }
                catch (ObjectDisposedException)
                {
                    // This exception will happen in case the 
                    // operation finished between f null check and
                    // ignore flag check.
                }
            };

            // The moment we start the operation we start the timer
            popupTimer.Start();

            // A plain thread rather than a pool task, so a long or blocking operation does not
            // hold a pool thread. Its result and exceptions reach the awaiting caller only through
            // completion.
            var fooThread = new Thread(() =>
            {
                try
                {
                    var r = operation();

                    // even if the connect methods completes (with or without exception)
                    // if the user canceled the operation we need to ignore both outcomes
                    if (Volatile.Read(ref ignore) == 0)
                        completion.TrySetResult(r);
                }
                catch (Exception ex)
                {
                    // the operation may throw if the user aborted - in that case ignore it
                    if (Volatile.Read(ref ignore) != 0)
                        return;

                    // A failure of an operation that was not abandoned is handed to the awaiting
                    // caller, where the await rethrows it.
                    completion.TrySetException(ex);
                }
                finally
                {
                    // Reads and resets the flag in one step. Example: an operation that ends after
                    // 300 ms with a 1000 ms delay never shows the popup, so cleanup is queued
                    // here.
                    if (Interlocked.Exchange(ref popupShown, 0) != 1) // popup was not shown - clean up here
                    {
                        System.Threading.Tasks.Task.Run(cleanupWithErrorHandling);
                    }
                }
            });

            // A background thread does not keep the process alive if the host exits while the
            // operation still runs.
            fooThread.IsBackground = true;
            fooThread.Start();
            
            try
            {
                T opResult = default(T);
                try
                {
                    // The await resumes on the caller's synchronization context, so the finally
                    // below touches the button and timer on the UI thread when called from it.
                    opResult = await completion.Task;
                }
                catch (TaskCanceledException)
                {
                    // when the user cancel the operation before it was done
                    canceled = true;
                }
                catch (Exception) when (Volatile.Read(ref ignore) != 0)
                {
                    // Reached through the exception filter: a failure that arrives after the user
                    // aborted counts as a cancel. Other exceptions skip both catches and leave the
                    // method after the finally block.
                    canceled = true;
                }

                // The non-short-circuit | combines the shared flag with the local catch result.
                // Value stays default(T) whenever the await did not return normally.
                return new CancellableExecutionResult<T>()
                {
                    IsCanceled = Volatile.Read(ref ignore) != 0 | canceled, Value = opResult
                };
            }
            finally
            {
                // whatever the outcome enable the connect button and kill the timer
                parentOperationButton.Enabled = true;
                // Stopping the timer here keeps a late tick from opening the popup. Setting
                // DialogResult on a form that is still open ends its modal loop, so the ShowDialog
                // call in the Tick handler returns.
                popupTimer.Stop();

                // if the abort operation popup is still shown close it
                if (abortOperationForm != null && !abortOperationForm.IsDisposed)
                    abortOperationForm.DialogResult = DialogResult.OK; // to signal that we are done

                popupTimer?.Dispose();
            }
        }

        /// <summary>
        /// Executes the connect action, offering to abort it if it takes long, and reports success
        /// </summary>
        /// <param name="button"></param>
        /// <param name="connect"></param>
        /// <param name="cleanUp"></param>
        /// <returns></returns>
        public static async System.Threading.Tasks.Task TestConnection(Button button, Action connect, Action cleanUp)
        {
            // The Action is wrapped as a Func<bool> because the runner needs a result type. The
            // popup appears after 1000 ms. The success box is shown only when the test was not
            // abandoned, and a failure from connect is rethrown to the caller's await rather than
            // caught here.
            var cancelableConnect = await RunWithAbortOperationFormAsync<bool>(button, () =>
            {
                connect();
                return true;
            }, cleanUp, Resources.Connections_TestConnectionTitle, 1000);

            if (!cancelableConnect.IsCanceled)
                ShowInfo(Res.Connections.TestConnectionSuccess);
        }

        /// <summary>
        /// Runs the operation off the UI thread and reports its outcome in a message box captioned with the operation's text
        /// </summary>
        public static async System.Threading.Tasks.Task PerformOperationAsync(Action operation, string text)
        {
            try
            {
                // There is no abort popup and no button handling. Any completed operation shows
                // the connection-test success text under the given caption, and a failure shows
                // only the exception's Message, without inner exceptions.
                await System.Threading.Tasks.Task.Run(operation);
                ShowMessage(Res.Connections.TestConnectionSuccess, text, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ShowMessage(ex.Message, text, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// A plain result holder for RunWithAbortOperationFormAsync; Value holds default(T)
        /// whenever IsCanceled is true.
        /// </summary>
        public sealed class CancellableExecutionResult<T>
        {
            bool _isCanceled;
            T parameters;
            public bool IsCanceled { get => _isCanceled; set => _isCanceled = value; }
            public T Value { get => parameters; set => parameters = value; }
        }

        /// <summary>
        /// Builds the designer's non-public ConnectionsForm, found in the same assembly as
        /// AddVariableForm. The constructor is chosen by its exact parameter types, one of them a
        /// non-public nested enum, for which 0 is passed. The result is cast with as, so it is null
        /// if the object is not a DtsForm.
        /// </summary>
        public static DtsForm CreateConnectionsForm(IServiceProvider serviceProvider)
        {
            // Use reflection to create instance of DtsForm instead
            var addVariableFormType = typeof(AddVariableForm).Assembly.GetType("Microsoft.DataTransformationServices.Design.ConnectionsForm");
            var supportProviderType = addVariableFormType.GetNestedType("SupportProviderType", BindingFlags.NonPublic);
            var connectionsFormInstance = addVariableFormType.GetConstructor(new Type[] { typeof(IServiceProvider), typeof(DataSourceUtilities.SupportProviderType), supportProviderType });
            return connectionsFormInstance.Invoke(new Object[] { serviceProvider, DataSourceUtilities.SupportProviderType.SupportProvider_OLEDB_ADONET, 0 }) as DtsForm;
        }

        /// <summary>
        /// Creates the COM help object from its CLSID on first use and caches it in m_Help. The
        /// collection is set again on every call, and null is returned only when no type is
        /// produced for the CLSID.
        /// </summary>
        private static Microsoft.VisualStudio.VSHelp.Help GetInteropHelp()
        {
            var helpClass = new Guid("1f8a7ec9-f66b-44cd-9a7c-e92afa457342");
            var helpCollection = "MS.VSCC";

            if (m_Help == null)
            {
                var type = System.Type.GetTypeFromCLSID(helpClass);
                if (type == null) return null;
                m_Help = (Microsoft.VisualStudio.VSHelp.Help)Activator.CreateInstance(type);
            }
            m_Help.SetCollection(helpCollection, null);

            return m_Help;
        }


        /// <summary>
        /// Walks the running object table one moniker at a time and compares each display name with
        /// pROTMoniker, ignoring case. The first match that binds is returned as DTE2, or null if
        /// it does not implement that interface. Any failure HRESULT or exception yields null, and
        /// the table and enumerator are released in finally.
        /// </summary>
        private static DTE2 GetRunningDTEInstance(string pROTMoniker)
        {
            DTE2 dte = null;
            IRunningObjectTable runningObjTable = null;
            IEnumMoniker enumMon = null;

            try
            {
                int hr = GetRunningObjectTable(0, out runningObjTable);
                if (hr == 0)
                {
                    runningObjTable.EnumRunning(out enumMon);
                    if (enumMon != null)
                    {
                        IMoniker[] monikers = new IMoniker[1];
                        while (enumMon.Next(1, monikers, IntPtr.Zero) == 0)
                        {
                            string name;
                            // A fresh bind context is created for each moniker and released right
                            // after its display name is read.
                            IBindCtx bindCtx; CreateBindCtx(0, out bindCtx);
                            monikers[0].GetDisplayName(bindCtx, null, out name);
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(bindCtx);
                            if (name.Equals(pROTMoniker, StringComparison.OrdinalIgnoreCase))
                            {
                                object runningObject = null;
                                hr = runningObjTable.GetObject(monikers[0], out runningObject);
                                if (hr == 0)
                                {
                                    dte = runningObject as DTE2;
                                    break;
                                }
                            }
                        }
                    }
                }
                // With no match, hr keeps the success value from GetRunningObjectTable. A failure
                // left by the table or by a matching GetObject becomes an exception here, which
                // the catch turns into null.
                if (hr != 0)
                {
                    var exc = System.Runtime.InteropServices.Marshal.GetExceptionForHR(hr);
                    if (exc != null)
                        throw exc;
                }
            }
            catch (Exception)
            {
                dte = null;
            }
            finally
            {
                if (runningObjTable != null)
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(runningObjTable);
                if (enumMon != null)
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(enumMon);
            }

            return dte;
        }

        /// <summary>
        /// P/Invoke for the OLE bind-context factory used to read moniker display names.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ole32")]
        static extern int CreateBindCtx(uint reserved, out IBindCtx ppbc);

        /// <summary>
        /// P/Invoke returning the running object table as an HRESULT plus an out interface; 0 means
        /// success.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("ole32")]
        private static extern int GetRunningObjectTable(uint reserved,
                out IRunningObjectTable pprot);

        /// <summary>
        /// The version comes from the main module of the current process, so it is that of whatever
        /// executable loaded this code.
        /// </summary>
        public static string GetVisualStudioProductVersion()
        {
            // get vs.net version by looking at our own process version
            Process prc = System.Diagnostics.Process.GetCurrentProcess();
            return prc.MainModule.FileVersionInfo.ProductVersion;
        }

        public static string GetVisualStudioProductMajorVersion()
        {
            // Example: "X.Y.Z" gives "X"; a version with no dot is returned whole.
            return GetVisualStudioProductVersion().Split('.')[0];
        }

        public static void FollowOnTwitter()
        {
            try
            {
                // Opens the address from resources through the shell; a failure is shown in the
                // error box instead of thrown.
                Process.Start(Resources.TwitterProfileAddress);
            }
            catch (Exception exc)
            {
                ShowException(exc);

            }
        }

        public static void OpenNewSupportTicketInBrowser()
        {
            // Unlike FollowOnTwitter, this has no try block, so a failure to start the browser
            // reaches the caller.
            Process.Start(Resources.NewTicketAddress);
        }

        public static string GetErrorDispositionPageHelp()
        {
            // Returns the address from resources as it is; opening it is left to the caller.
            return Resources.TroubleshootingPageAddress;
        }


        /// <summary>
        /// Gets System.Type for Telemetry Service Wizard handling, due to different namespace paths in SQL16 to SQL19
        /// </summary>
        /// <returns>if not found returns null</returns>
        public static Type GetErrorReportingServiceType()
        {
            // The Sql19 name is tried first and the Sql16 name is the fallback. Type.GetType
            // returns null for a name it cannot resolve, so both misses give null.
            Type errorServiceType = Type.GetType(global::WelreRio.SqlServer.SSIS.Consts.ErrorServiceNamespaceSql19);
            if (errorServiceType == null)
                errorServiceType = Type.GetType(global::WelreRio.SqlServer.SSIS.Consts.ErrorServiceNamespaceSql16);

            return errorServiceType;
        }

        #region PropertiesEditor

        public static void CenterOnParent(Control parent, Control child)
        {
            // Only the size changes: the child's left and top offsets become its right and bottom
            // margins as well. Example: a 400x300 parent and a child at (10,20) give a 380x260
            // child.
            child.Width = parent.Width - 2 * child.Location.X;
            child.Height = parent.Height - 2 * child.Location.Y;
        }

        #endregion

        /// <summary>
        /// Utility method that returns the font with a changed size.
        /// </summary>
        /// <param name="original">Original Font, this method handles nulls (returning null)</param>
        /// <param name="size">New font size</param>
        /// <returns>New font with the specified size</returns>
        public static Font ChangeFontSize(Font original, float size)
        {
            if (original == null)
                return null;

            // A new Font is made only when the size differs. Otherwise the same instance comes
            // back, so the result and the original may be one object for disposal.
            if (original.Size != size)
                original = new Font(original.Name, size, original.Style, original.Unit, original.GdiCharSet, original.GdiVerticalFont);

            return original;
        }

        public static object AcquireIndependentConnection(ConnectionManager cm)
        {
            // Managers without an "_IndependentConnection" property are acquired normally.
            if (!cm.Properties.Contains("_IndependentConnection"))
                return cm.AcquireConnection(null);

            DtsProperty prop = cm.Properties["_IndependentConnection"];
            // The stored value must be a bool; it is restored on the manager in finally and copied
            // onto the acquired connection object.
            bool Prop = (bool)prop.GetValue(cm);
            try
            {
                // The flag is cleared only for the duration of this acquisition; the finally block
                // restores it even if AcquireConnection throws.
                prop.SetValue(cm, false);
                object ret = cm.AcquireConnection(null);
                // code will need to dispose connection! - do NOT forget!!!
                Utils.SetProperty(ret, "_IndependentConnection", Prop);
                return ret;
            }
            finally
            {
                prop.SetValue(cm, Prop);
            }
        }

        public static string GetProductVersionForDiagnostics()
        {
            FileVersionInfo fvi = Utils.GetProductFileVersionInfo();

            // When the file version ends in ".0", each ".0" in it is replaced by the product
            // version text; otherwise the file version is returned unchanged.
            string toReturn = fvi.FileVersion;
            if (toReturn.EndsWith(".0"))
                toReturn = toReturn.Replace(".0", fvi.ProductVersion);

            return toReturn;
        }

        public static string GetVersionFx()
        {
            // Fills the version resource with the diagnostic product version and the SQL version.
            return string.Format(Resources.VersionFileDataTextWithExplicitVersion, GetProductVersionForDiagnostics(), Utils.GetSqlVersion());
        }

            /// <summary>
            /// Opens the property expressions editor for a data flow component through designer
            /// internals. It builds a properties provider and two PropertyExpressions holders by
            /// reflection: the one over the provider is edited, the one over the task host only
            /// supplies the property descriptor for change notifications. The static
            /// SetPropertyExpressions runs between the changing and changed notifications, and then
            /// the provider is detached and disposed.
            /// </summary>
            public static void ShowExpressionsEditor(IDTSComponentMetaData100 compMeta, TaskHost taskHost)
            {
                // Create provider
                DtsComponentPropertiesProvider provider = new DtsComponentPropertiesProvider(compMeta, taskHost);

                // Use reflection to create instance of PropertyExpressions
                Type propertyExpressionsType = Type.GetType(typeof(Microsoft.DataTransformationServices.Controls.PropertyExpressions).FullName + "," + typeof(Microsoft.DataTransformationServices.Controls.PropertyExpressions).Assembly.FullName);
                IDTSPropertyExpressionsHolder propertyExpressions1 = (Microsoft.DataTransformationServices.Controls.IDTSPropertyExpressionsHolder)Activator.CreateInstance(propertyExpressionsType, new object[] { provider });
                IDTSPropertyExpressionsHolder propertyExpressions2 = (Microsoft.DataTransformationServices.Controls.IDTSPropertyExpressionsHolder)Activator.CreateInstance(propertyExpressionsType, new object[] { (System.IServiceProvider)taskHost });

                // Use reflection to get instance PropertyExpressionsDesignerService
                Type propertyExpressionsDesignerService = Type.GetType(global::WelreRio.SqlServer.SSIS.Consts.PropertyExpressionsDesignerServiceType);

                // Perform association between provider and property expressions
                ComponentDesigner designer = new ComponentDesigner();
                // The ComponentDesigner initialized on the provider is what SetPropertyExpressions
                // receives as its designer argument.
                designer.Initialize(provider);

                // The task host must be sited, because the change service is taken from its site.
                IComponentChangeService changeService = (IComponentChangeService)taskHost.Site.GetService(typeof(IComponentChangeService));

                PropertyDescriptor propDesc = TypeDescriptor.GetProperties(propertyExpressions2)["PropertyExpressions"];
                // The changing and changed calls bracket the edit, so the change service reports
                // it as a change of the task host's PropertyExpressions property.
                changeService.OnComponentChanging(taskHost, propDesc);
                // Public static method looked up by name on the service type; the holder built
                // over the provider is the one passed in.
                propertyExpressionsDesignerService.InvokeMember("SetPropertyExpressions", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Static, null, null, new object[] { designer, propertyExpressions1, "PropertyExpressions" });
                changeService.OnComponentChanged(taskHost, propDesc, null, null);

                // The holder's association with the provider is removed before the provider is
                // disposed.
                TypeDescriptor.RemoveAssociation(provider, propertyExpressions1);

                // We are done with association, so release it
                provider.Dispose();
            }

        #region Designer patching

        /// <summary>
        /// Only a FileProjectHierarchy whose project GUID equals one of the two constants is
        /// hooked. Calling this twice for the same hierarchy subscribes the handlers twice.
        /// </summary>
        public static void HookContainerCreated(object hierarchy)
        {
            FileProjectHierarchy projectHierarchy = hierarchy as FileProjectHierarchy;
            if (projectHierarchy != null)
            {
                if (projectHierarchy.ProjectGuid.Equals(new Guid(Consts.SsisProjectKind)) || projectHierarchy.ProjectGuid.Equals(new Guid(Consts.SsisProjectKind2022)))
                {
                    IContainerManagerService containerManager = (IContainerManagerService)((Microsoft.DataWarehouse.VsIntegration.Hierarchy.Hierarchy)projectHierarchy).GetService(typeof(IContainerManagerService));
                    containerManager.ContainerCreated += new ContainerEventHandler(OnContainerCreated);
                    containerManager.ContainerLoaded += new ContainerEventHandler(OnContainerLoaded);
                }
            }
        }

        /// <summary>
        /// Patches a designer host that is already open: the filter service and designer table
        /// first, then the toolbox and connection icons. The bitwise &amp; makes every step run
        /// even after an earlier one fails, and the result is true only when all three succeed.
        /// </summary>
        public static bool PatchDesignerHost(object host)
        {
            IDesignerHost designerHost = host as IDesignerHost;
            ReplaceTypeDescriptorFilterService(designerHost);
            WrapDesigners(designerHost);

            bool result = HookToolboxPopulated(designerHost);
            result = PatchToolbox(designerHost) & result;
            result = PatchConnectionManagerIcons(designerHost) & result;
            return result;
        }

        /// <summary>
        /// At creation only the filter service is replaced and activation is hooked; designers and
        /// toolbox are handled once the container has loaded or is activated.
        /// </summary>
        private static void OnContainerCreated(object sender, ContainerEventArgs e)
        {
            IDesignerHost designerHost = e.Container as IDesignerHost;
            if (designerHost != null)
            {
                designerHost.Activated += new EventHandler(OnDesignerHostActivated);
                ReplaceTypeDescriptorFilterService(designerHost);
            }
        }

        /// <summary>
        /// After loading, the designers in the host are wrapped and the toolbox is hooked so it is
        /// regrouped whenever it repopulates.
        /// </summary>
        private static void OnContainerLoaded(object sender, ContainerEventArgs e)
        {
            IDesignerHost designerHost = e.Container as IDesignerHost;
            if (designerHost != null)
            {
                WrapDesigners(designerHost);
                HookToolboxPopulated(designerHost);
            }
        }

        /// <summary>
        /// Runs on every activation, so the designer table is rewrapped and another
        /// PopulateFinished handler is added each time. PatchObjectHost and PatchTaskUI skip
        /// objects that are already wrapped.
        /// </summary>
        private static void OnDesignerHostActivated(object sender, EventArgs e)
        {
            IDesignerHost designerHost = (IDesignerHost)sender;
            WrapDesigners(designerHost);
            HookToolboxPopulated(designerHost);
        }

        /// <summary>
        /// Replaces the host's private "designers" Hashtable with a DesignersHashTable copy. The
        /// copy patches existing entries as it is built, and later lookups patch again. The host
        /// type must have a field of that name, or InvokeMember throws.
        /// </summary>
        private static void WrapDesigners(IDesignerHost designerHost)
        {
            Hashtable designers = (Hashtable)designerHost.GetType().InvokeMember("designers", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField, null, designerHost, new object[0]);
            designerHost.GetType().InvokeMember("designers", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetField, null, designerHost, new object[] { new DesignersHashTable(designers) });
        }

        private static void ReplaceTypeDescriptorFilterService(IDesignerHost designerHost)
        {
            ITypeDescriptorFilterService filterService = designerHost.GetService(typeof(ITypeDescriptorFilterService)) as ITypeDescriptorFilterService;
            // An existing wrapper is left alone, so repeated calls do not nest wrappers. The
            // wrapper keeps the replaced service, which PatchConnectionManagerIcons reaches
            // through Original.
            if (filterService != null && !(filterService is TypeDescriptorFilterService))
            {
                ((IServiceContainer)designerHost).RemoveService(typeof(ITypeDescriptorFilterService), false);
                ((IServiceContainer)designerHost).AddService(typeof(ITypeDescriptorFilterService), new TypeDescriptorFilterService(filterService), false);
            }
        }

        /// <summary>
        /// Acts only for a TaskHost whose inner object is DataFlowTaskPlus. A failure while reading
        /// InnerObject is shown in an error box. The object host is patched first, then the task UI
        /// on the designer's synchronizing object, waiting through EndInvoke when another thread
        /// owns it.
        /// </summary>
        private static void PatchDesigner(object component, object designer)
        {
            TaskHost taskHost = component as TaskHost;
            try
            {
                if (taskHost == null || !(taskHost.InnerObject is DataFlowTaskPlus))
                    return;
            }
            catch (Exception ex)
            {
                ShowException(ex);
            }

            PatchObjectHost(taskHost);

            ISynchronizeInvoke synchronizer = (ISynchronizeInvoke)designer.GetType().InvokeMember("SynchronizingObject", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty, null, designer, new object[0]);
            if (synchronizer.InvokeRequired)
            {
                IAsyncResult asyncResult = synchronizer.BeginInvoke(new PatchDesignerDelegate(PatchTaskUI), new object[] { (DtsBaseDesigner)designer });
                synchronizer.EndInvoke(asyncResult);
                return;
            }

            PatchTaskUI((DtsBaseDesigner)designer);
        }

        /// <summary>
        /// Reaches through two private fields, m_objectHost and then m_innerObjectHost, and swaps
        /// the inner host for a DataFlowTaskObjectHostHack wrapper unless it already is one.
        /// </summary>
        private static void PatchObjectHost(TaskHost taskHost)
        {
            IDTSObjectHost objectHost = (IDTSObjectHost)taskHost.GetType().InvokeMember("m_objectHost", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField, null, taskHost, new object[0]);
            IDTSObjectHost100 innerHost = (IDTSObjectHost100)objectHost.GetType().InvokeMember("m_innerObjectHost", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField, null, objectHost, new object[0]);
            if (!(innerHost is DataFlowTaskObjectHostHack))
            {
                IDTSObjectHost100 hackedHost = new DataFlowTaskObjectHostHack(innerHost);
                objectHost.GetType().InvokeMember("m_innerObjectHost", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetField, null, objectHost, new object[] { hackedHost });
            }
        }

        /// <summary>
        /// The private members are looked up on the designer's immediate base type.
        /// InitializeTaskUI(true) runs first so the taskUI field is filled, then that UI is wrapped
        /// in DataFlowTaskPlusUIHack once; a null task UI is left as it is.
        /// </summary>
        private static void PatchTaskUI(DtsBaseDesigner designer)
        {
            Type baseType = designer.GetType().BaseType;
            baseType.InvokeMember("InitializeTaskUI", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, designer, new object[] { true });

            IDtsTaskUI taskUI = (IDtsTaskUI)baseType.InvokeMember("taskUI", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField, null, designer, new object[0]);
            if (taskUI != null && !(taskUI is DataFlowTaskPlusUIHack))
            {
                IDtsTaskUI hackedTaskUI = new DataFlowTaskPlusUIHack(taskUI);
                baseType.InvokeMember("taskUI", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetField, null, designer, new object[] { hackedTaskUI });
            }
        }

        /// <summary>
        /// The toolbox service is cast directly to ToolboxModel, so any other implementation
        /// throws. Returns true once the PopulateFinished handler is attached.
        /// </summary>
        private static bool HookToolboxPopulated(IDesignerHost designerHost)
        {
            ToolboxModel toolbox = (ToolboxModel)designerHost.GetService(typeof(System.Drawing.Design.IToolboxService));
            if (toolbox != null)
            {
                toolbox.PopulateFinished += new EventHandler(OnToolboxPopulateFinished);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Regroups the toolbox immediately, whereas HookToolboxPopulated regroups on later
        /// repopulations.
        /// </summary>
        private static bool PatchToolbox(IDesignerHost designerHost)
        {
            ToolboxModel toolbox = (ToolboxModel)designerHost.GetService(typeof(System.Drawing.Design.IToolboxService));
            if (toolbox != null)
            {
                GroupToolboxItems(toolbox);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Puts the product's connection manager icons into the package designer. It walks from the
        /// shell's current navigation frame to the package view and the control-flow connection
        /// list's private image cache. For each ConnectionManagerBase subclass in the resources
        /// assembly, the original filter service loads its icon attribute, and the image is cached
        /// under its connection type. Icon handlers are then attached to two views and the lists
        /// are rebuilt. Returns false when the shell, filter service or toolbox service is missing.
        /// </summary>
        private static bool PatchConnectionManagerIcons(IDesignerHost designerHost)
        {
            IVsUIShell uiShell = (IVsUIShell)designerHost.GetService(typeof(SVsUIShell));
            if (uiShell == null)
                return false;

            IVsWindowFrame frame;
            string data;
            object unknown;
            uiShell.GetCurrentBFNavigationItem(out frame, out data, out unknown);

            object docView;
            frame.GetProperty((int)__VSFPROPID.VSFPROPID_DocView, out docView);

            var windowPane = docView as DataWarehouseDocumentWindow.DocumentWindowPane;
            // The document window and its current view are reached through private members via
            // ReflectionHelper.
            DataWarehouseDocumentWindow documentWindow = ReflectionHelper.CallPriv<DataWarehouseDocumentWindow>(typeof(DataWarehouseDocumentWindow.DocumentWindowPane), windowPane, "GetDocumentWindow", Array.Empty<object>());
            Control dtsPackageView = ReflectionHelper.GetPrivProp<Control>(typeof(DataWarehouseDocumentWindow), documentWindow, "CurrentView");
            Type dtsPackageViewType = dtsPackageView.GetType();

            UserControl controlFlowView = ReflectionHelper.GetField(dtsPackageViewType, dtsPackageView, "controlFlowView") as UserControl;
            Control controlFlowConnectionsListView = ReflectionHelper.GetField(controlFlowView.GetType(), controlFlowView, "connectionManagersView") as Control;
            Type controlFlowConnectionsListViewType = controlFlowConnectionsListView.GetType();
            // This cache is keyed by connection type, which is why the loop below stores images
            // under ConnectionType.
            var imageCache = ReflectionHelper.GetField(controlFlowConnectionsListViewType, controlFlowConnectionsListView, "imageCache") as Dictionary<string, ImageSource>;

            ITypeDescriptorFilterService filterService = designerHost.GetService(typeof(ITypeDescriptorFilterService)) as ITypeDescriptorFilterService;
            if (filterService == null)
                return false;

            Type resourcesType = typeof(Res.Connections);
            string resourcesTypeName = resourcesType.FullName;

            ITypeDescriptorFilterService originalService = filterService;
            TypeDescriptorFilterService ownService;
            // If the service is this file's wrapper, the original is used, because the private
            // attributeCache and LoadIconAttribute belong to the original service's type.
            if ((ownService = filterService as TypeDescriptorFilterService) != null)
                originalService = ownService.Original;

            Type originalServiceType = originalService.GetType();
            Hashtable attributeCache = ReflectionHelper.GetField(originalServiceType, originalService, "attributeCache") as Hashtable;
            Type connectionManagerBaseType = typeof(ConnectionManagerBase);

            foreach (Type type in Utils.GetLoadedTypes(resourcesType.Assembly))
            {
                if (!type.IsSubclassOf(connectionManagerBaseType))
                    continue;

                // Every ConnectionManagerBase subclass in that assembly must carry
                // DtsConnectionAttribute, since element 0 is read without a length check.
                DtsConnectionAttribute connectionAttribute = (DtsConnectionAttribute)type.GetCustomAttributes(typeof(DtsConnectionAttribute), false)[0];
                ReflectionHelper.CallPriv(originalServiceType, originalService, "LoadIconAttribute", new object[] { null, new Hashtable(), resourcesType, connectionAttribute.IconResource });

                // The cache key is the resource type's full name followed directly by the icon
                // resource name, with no separator, read after LoadIconAttribute has filled the
                // cache.
                Attribute iconAttribute = attributeCache[resourcesTypeName + connectionAttribute.IconResource] as Attribute;
                ImageSource image = iconAttribute.GetType().GetProperty("Image").GetValue(iconAttribute, null) as ImageSource;
                // An existing entry for the same connection type is overwritten.
                imageCache[connectionAttribute.ConnectionType] = image;
            }

            // Views are picked by position, 1 and 3, each paired with the name of the list-view
            // field given to ConnectionManagersIcons.
            IList views = dtsPackageViewType.GetProperty("Views").GetValue(dtsPackageView, null) as IList;
            new ConnectionManagersIcons(views[1], imageCache, "dataFlowConnectionManagersView");
            new ConnectionManagersIcons(views[3], imageCache, "connectionManagersView");

            ToolboxModel toolbox = (ToolboxModel)designerHost.GetService(typeof(System.Drawing.Design.IToolboxService));
            if (toolbox == null)
                return false;

            // The lists must be rebuilt on the toolbox dispatcher thread; from any other thread,
            // BeginInvoke followed by Wait blocks until the refresh has run.
            if (toolbox.Dispatcher.CheckAccess())
                RefreshConnectionLists(controlFlowConnectionsListViewType, controlFlowConnectionsListView, dtsPackageViewType, dtsPackageView, imageCache);
            else
                toolbox.Dispatcher.BeginInvoke(new Action(() =>
                {
                    RefreshConnectionLists(controlFlowConnectionsListViewType, controlFlowConnectionsListView, dtsPackageViewType, dtsPackageView, imageCache);
                }), Array.Empty<object>()).Wait();

            return true;
        }

        /// <summary>
        /// Rebuilds the control-flow, data-flow and event-handler connection lists so they pick up
        /// the new images. For each list it remembers the selected ID, clears the model collection,
        /// calls PopulateConnectionManagers and reselects. The data-flow and event-handler caches
        /// first get copies of the control-flow entries, and views that do not exist yet (null) are
        /// skipped. Their fields are read through the control-flow list's type, so they must be of
        /// that type.
        /// </summary>
        private static void RefreshConnectionLists(Type listViewType, Control controlFlowListView, Type packageViewType, Control packageView, Dictionary<string, ImageSource> imageCache)
        {
            ConnectionManagerUserControl userControl;
            string selectedId = GetSelectedConnectionId(listViewType, controlFlowListView, out userControl);
            ConnectionManagersModelElement connectionManagers = ReflectionHelper.GetField(listViewType, controlFlowListView, "connectionManagers") as ConnectionManagersModelElement;
            connectionManagers.Clear();

            MethodInfo populateMethod = listViewType.GetMethod("PopulateConnectionManagers");
            populateMethod.Invoke(controlFlowListView, null);
            SelectConnection(userControl, connectionManagers, selectedId);

            Control dataFlowView = ReflectionHelper.GetField<Control>(packageViewType, packageView, "dataFlowView");
            if (dataFlowView != null)
            {
                Control dataFlowListView = ReflectionHelper.GetField<Control>(dataFlowView.GetType(), dataFlowView, "dataFlowConnectionManagersView");
                var dataFlowImageCache = ReflectionHelper.GetField(listViewType, dataFlowListView, "imageCache") as Dictionary<string, ImageSource>;
                foreach (KeyValuePair<string, ImageSource> entry in imageCache)
                    dataFlowImageCache[entry.Key] = entry.Value;

                ConnectionManagerUserControl dataFlowUserControl;
                string dataFlowSelectedId = GetSelectedConnectionId(listViewType, dataFlowListView, out dataFlowUserControl);
                ConnectionManagersModelElement dataFlowConnectionManagers = ReflectionHelper.GetField(listViewType, dataFlowListView, "connectionManagers") as ConnectionManagersModelElement;
                dataFlowConnectionManagers.Clear();
                populateMethod.Invoke(dataFlowListView, null);
                SelectConnection(dataFlowUserControl, dataFlowConnectionManagers, dataFlowSelectedId);
            }

            Control eventHandlersView = ReflectionHelper.GetField<Control>(packageViewType, packageView, "eventHandlersView");
            if (eventHandlersView != null)
            {
                Control eventHandlersListView = ReflectionHelper.GetField<Control>(eventHandlersView.GetType(), eventHandlersView, "connectionManagersView");
                var eventHandlersImageCache = ReflectionHelper.GetField(listViewType, eventHandlersListView, "imageCache") as Dictionary<string, ImageSource>;
                foreach (KeyValuePair<string, ImageSource> entry in imageCache)
                    eventHandlersImageCache[entry.Key] = entry.Value;

                ConnectionManagerUserControl eventHandlersUserControl;
                string eventHandlersSelectedId = GetSelectedConnectionId(listViewType, eventHandlersListView, out eventHandlersUserControl);
                ConnectionManagersModelElement eventHandlersConnectionManagers = ReflectionHelper.GetField(listViewType, eventHandlersListView, "connectionManagers") as ConnectionManagersModelElement;
                eventHandlersConnectionManagers.Clear();
                populateMethod.Invoke(eventHandlersListView, null);
                SelectConnection(eventHandlersUserControl, eventHandlersConnectionManagers, eventHandlersSelectedId);
            }
        }

        /// <summary>
        /// Returns null when nothing is selected or the selected item is not a
        /// ConnectionManagerModelElement.
        /// </summary>
        private static string GetSelectedConnectionId(Type listViewType, Control listView, out ConnectionManagerUserControl userControl)
        {
            userControl = ReflectionHelper.GetField(listViewType, listView, "connectionManagerUserControl") as ConnectionManagerUserControl;
            return (userControl.SelectedItem as ConnectionManagerModelElement)?.ConnectionManager.ID;
        }

        /// <summary>
        /// Selects the first element whose manager ID matches; with no match or a null ID, the
        /// selection is left as the rebuild set it.
        /// </summary>
        private static void SelectConnection(ConnectionManagerUserControl userControl, ConnectionManagersModelElement connectionManagers, string connectionId)
        {
            if (connectionId == null)
                return;

            foreach (ConnectionManagerModelElement element in connectionManagers)
            {
                if (element.ConnectionManager.ID == connectionId)
                {
                    userControl.SelectedItem = element;
                    return;
                }
            }
        }

        /// <summary>
        /// Fires after each toolbox repopulation, which would otherwise lose the custom grouping.
        /// </summary>
        private static void OnToolboxPopulateFinished(object sender, EventArgs e)
        {
            GroupToolboxItems((ToolboxModel)sender);
        }

        /// <summary>
        /// The toolbox model must be touched on its dispatcher thread; other callers block on Wait
        /// until the move has run there.
        /// </summary>
        private static void GroupToolboxItems(ToolboxModel model)
        {
            if (model.Dispatcher.CheckAccess())
            {
                MoveItemsToOwnGroup(model);
                return;
            }

            model.Dispatcher.BeginInvoke(new Action(() =>
            {
                MoveItemsToOwnGroup(model);
            }), Array.Empty<object>()).Wait();
        }

        /// <summary>
        /// Needs at least two groups. The group at index 1 is reused when its display name matches
        /// the resource name; otherwise a new group is built through reflection and inserted there.
        /// Example: groups [A, B] where B is not ours become [A, own group, B]. Items whose
        /// creation name has the product prefix are then moved into it from every other group.
        /// </summary>
        private static void MoveItemsToOwnGroup(ToolboxModel model)
        {
            if (model.Groups.Count < 2)
                return;

            ToolboxGroup ownGroup = model.Groups[1];
            if (ownGroup.DisplayName != Resources.WelreRioGroupName)
            {
                ownGroup = new ToolboxGroup();
                SetProperty(ownGroup, "DisplayName", Resources.WelreRioGroupName);
                SetProperty(ownGroup, "Description", Resources.WelreRioGroupDescription);
                SetProperty(ownGroup, "Catalog", ToolboxCatalog.Common);
                ownGroup.IsExpanded = true;
                // The private SetCatalog ties the new group to the model's active catalog before
                // the group is inserted.
                ownGroup.GetType().InvokeMember("SetCatalog", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, ownGroup, new object[] { model.ActiveCatalog });
                model.Groups.Insert(1, ownGroup);
            }

            // Only Items collections change inside the loop, never Groups, so enumerating the
            // groups directly is allowed.
            foreach (ToolboxGroup group in model.Groups)
            {
                if (group.DisplayName == Resources.WelreRioGroupName)
                    continue;

                // A copy is enumerated because items are removed from their group's live
                // collection during the loop.
                foreach (ToolboxItem item in new ArrayList(group.Items))
                {
                    // Items are picked by the "WelreRio." creation name prefix and leave whichever
                    // group they were in. CurrentGroup is then updated by reflection so the item
                    // agrees with its new group.
                    if (item.CreationName.StartsWith("WelreRio."))
                    {
                        // Removal uses the item's CurrentGroup rather than the loop's group.
                        item.CurrentGroup.Items.Remove(item);
                        ownGroup.Items.Add(item);
                        SetProperty(item, "CurrentGroup", ownGroup);
                    }
                }
            }
        }

        /// <summary>
        /// Hashtable that patches designers as they pass through it. The copying constructor
        /// patches every existing entry, and the getter patches each non-null value on every read.
        /// The setter stores values unchanged, so a new designer is patched the first time it is
        /// read back.
        /// </summary>
        public sealed class DesignersHashTable : Hashtable
        {
            public DesignersHashTable(IDictionary designers) : base(designers)
            {
                foreach (DictionaryEntry entry in this)
                    PatchDesigner(entry.Key, entry.Value);
            }

            public override object this[object key]
            {
                get
                {
                    object designer = base[key];
                    if (designer != null)
                        PatchDesigner(key, designer);
                    return designer;
                }
                set
                {
                    base[key] = value;
                }
            }
        }

        /// <summary>
        /// Project kind GUIDs compared with ProjectGuid in HookContainerCreated. Unqualified Consts
        /// inside UtilsUI resolves to this nested class, so uses of the namespace-level Consts in
        /// this file spell out global::.
        /// </summary>
        private static class Consts
        {
            public const string SsisProjectKind = "{159641d6-6404-4a2a-ae62-294de0fe8301}";
            public const string SsisProjectKind2022 = "{c9674dcb-5085-4a16-b785-4c70dd1589bd}";
        }

        /// <summary>
        /// COM import of an IUnknown-based interface with a single method. GetDteObject uses it
        /// when the extendability object implements it directly, and calls GetMoniker by name
        /// otherwise.
        /// </summary>
        [System.Runtime.InteropServices.ComImport]
        [System.Runtime.InteropServices.Guid("AFA6AEA0-ACDE-4629-AB2B-563053192413")]
        [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
        [System.Runtime.InteropServices.ComVisible(true)]
        internal interface IIdeMonikerProvider
        {
            /// <summary>
            /// The BSTR returned by the COM call is marshaled into a managed string and freed by
            /// the marshaler.
            /// </summary>
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.BStr)]
            string GetMoniker();
        }

        #endregion
    }
}
