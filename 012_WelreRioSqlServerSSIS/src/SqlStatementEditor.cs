/*
 * Fills a drop-down with values fetched by a SQL query run on a connection chosen in another
 * property of the same owner. SqlStatementAttribute names the owner properties holding the
 * connection, an optional database, the SQL text and its parameters. It can also name an owner
 * method that turns the result table into the list; otherwise the first column of each row is
 * used. Failures are shown to the user and the list returned as far as it was filled. The static
 * constructor registers the type for SqlStatementAttribute.
 */
using System;
using System.ComponentModel;
using WelreRio.SqlServer.SSIS.Attributes;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Runtime;
using System.Collections;

namespace WelreRio.SqlServer.SSIS
{
    class SqlStatementEditor : StringConverter
    {
        static SqlStatementEditor()
        {
            // register
            SqlStatementAttribute.TheEditor = new Type[] { typeof(SqlStatementEditor) };
        }

        public SqlStatementEditor()
        {
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // The query runs again each time the grid asks for the list, so the entries reflect
            // the database at that moment.
            return new StandardValuesCollection(_GetResult(context));
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public ArrayList _GetResult(ITypeDescriptorContext context)
        {
            ArrayList list = new ArrayList();

            Microsoft.DataWarehouse.Controls.WaitCursor WaitCursor = new Microsoft.DataWarehouse.Controls.WaitCursor();

            // Get the selection object
            ISelectionNode selectionNode = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);

            // Get the attribute
            SqlStatementAttribute attribute = (SqlStatementAttribute)context.PropertyDescriptor.Attributes[typeof(SqlStatementAttribute)];

            // Get the property owner
            object propertyOwner = selectionNode.GetPropertyOwner(context.PropertyDescriptor);

            // Get the connections
            IDtsConnectionService ConnectionService = (IDtsConnectionService)((DtsContainer)selectionNode.Host).Site.GetService(typeof(IDtsConnectionService));

            // Get the connection
            SsisConnection creator = UtilsUI.GetConnection(ConnectionService.GetConnections(),
                                                           (string)UtilsUI.GetProperty(propertyOwner, attribute.ConnectionProperty),
                                                           true);
            // GetConnection resolves the connection named in the owner's ConnectionProperty; a
            // null result shows an error and leaves the list empty.
            if (creator != null)
            {
                try
                {
                    if (!string.IsNullOrEmpty(attribute.DbProperty))
                    {
                        // The database is switched only when the attribute names a DbProperty;
                        // otherwise the connection's own database is used.
                        creator.Database = (string)UtilsUI.GetProperty(propertyOwner, attribute.DbProperty);
                    }

                    // Execute
                    System.Data.DataRowCollection rows = creator.ExecuteQueryMulti((string)UtilsUI.GetProperty(propertyOwner, attribute.SqlProperty),
                                                                                   UtilsUI.GetProperties(propertyOwner, attribute.SqlParams),
                                                                                   true);

                    // Result method
                    if (!string.IsNullOrEmpty(attribute.ResultMethod))
                    {
                        try
                        {
                            // The DataRowCollection's private "table" field yields the DataTable
                            // the rows belong to. It is passed to ResultMethod, which must be a
                            // public instance method of the owner that takes the table and returns
                            // an ArrayList.
                            System.Data.DataTable table = (System.Data.DataTable)UtilsUI.GetField(rows, "table"); // Always first

                            // Invoke
                            list = (ArrayList)propertyOwner.GetType().InvokeMember(attribute.ResultMethod,
                                                                                                System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod,
                                                                                                null,
                                                                                                propertyOwner,
                                                                                                new object[] { table });
                        }
                        catch (Exception ex)
                        {
                            // InvokeMember wraps errors thrown by the method in a
                            // TargetInvocationException, so InnerException carries the method's
                            // own error; the new exception is caught below and shown.
                            throw new ApplicationException(string.Format(Res.Common.FailedResultMethod_1P, attribute.ResultMethod), ex.InnerException);
                        }
                    }
                    // Default method
                    else
                    {
                        // Should only contain one column
                        foreach (System.Data.DataRow row in rows)
                        {
                            // Only the first column of each row is kept, so a query returning
                            // names in its first column yields one entry per row.
                            list.Add(row[0]);
                        }
                    }
                 }
                catch (Exception ex)
                {
                    // Any failure, from the query or the result method, is shown to the user, and
                    // the list collected so far, often empty, is returned.
                    UtilsUI.ShowException(ex);
                }
                finally
                {
                    // The connection is disposed whether the query succeeded or failed.
                    creator.Dispose();

                    // Done with cursor
                    WaitCursor.Dispose();
                }
            }
            else
            {
                UtilsUI.ShowException(Res.Common.InvalidDBConnection);
            }

            return list;
        }
    }

}
