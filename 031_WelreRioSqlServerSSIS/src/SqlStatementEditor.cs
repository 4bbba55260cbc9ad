/*
 * Supplies a property-grid drop-down whose entries come from running a SQL statement. For the
 * property being edited, _GetResult reads a SqlStatementAttribute that names other properties of
 * the owning object: the connection, an optional database, the statement and its parameters. It
 * finds the connection through the host's IDtsConnectionService, runs the query, and either lists
 * the first column of each row or passes the result table to a method on the owner that builds the
 * list.
 */
using WelreRio.SqlServer.SSIS.Attributes;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed class SqlStatementEditor : StringConverter
	{
		#region Constructor
		
		static SqlStatementEditor()
		{
			// Runs once, before the type is first used, and registers this converter type with
			// SqlStatementAttribute.
			SqlStatementAttribute.TheEditor = new Type[] { typeof(SqlStatementEditor) };
		}

		#endregion Constructor

		#region Common Methods
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return new StandardValuesCollection(_GetResult(context));
		}

		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{ 
			// Exclusive values mean the grid offers only the queried entries rather than free
			// text.
			return true; 
		}
		
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{ 
			return true; 
		}

		public ArrayList _GetResult(ITypeDescriptorContext context)
		{
			ArrayList result = new ArrayList();
			WaitCursor wc = new WaitCursor();
			ISelectionNode sn = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);
			SqlStatementAttribute attr = (SqlStatementAttribute)context.PropertyDescriptor.Attributes[typeof(SqlStatementAttribute)];
			object objComponent = sn.GetPropertyOwner(context.PropertyDescriptor);
			IDtsConnectionService connectionService = (IDtsConnectionService)((DtsContainer)sn.Host).Site.GetService(typeof(IDtsConnectionService));
			// The connection name is read from the owner property named by ConnectionProperty;
			// when no connection is returned, an error is shown and an empty list comes back.
			SsisConnection connection = UtilsUI.GetConnection(connectionService.GetConnections(), (string)UtilsUI.GetPropertyDynamic(objComponent, attr.ConnectionProperty), true);
			if (null != connection)
			{
				// Any failure below is shown to the user and the list built so far, possibly
				// empty, is returned; the connection is disposed either way.
				try
				{
					if (!String.IsNullOrEmpty(attr.DbProperty)) connection.Database = (string)UtilsUI.GetPropertyDynamic(objComponent, attr.DbProperty);
					DataRowCollection data = connection.ExecuteQueryMulti((string)UtilsUI.GetPropertyDynamic(objComponent, attr.SqlProperty), UtilsUI.GetPropertiesDynamic(objComponent, attr.SqlParams), true);
					if (!String.IsNullOrEmpty(attr.ResultMethod) || attr.ResultMethodInfo != null)
						try
						{
							// Takes the table out of the row collection's private m_Results field
							// so the whole table can be passed on.
							DataTable dataTable = (DataTable)UtilsUI.GetField(data, "m_Results");
							// A method found by name gets only the table; a supplied MethodInfo
							// also gets the property name first, so one method can serve several
							// properties.
							if (attr.ResultMethodInfo == null)
								result = (ArrayList)objComponent.GetType().InvokeMember(attr.ResultMethod, BindingFlags.Public | BindingFlags.Instance | BindingFlags.InvokeMethod, null, objComponent, new object[] { dataTable });
							else
								result = (ArrayList)attr.ResultMethodInfo.Invoke(objComponent, new object[] { 
									context.PropertyDescriptor.Name ,
									dataTable });
						}
						catch (Exception ex) { throw new ApplicationException(String.Format(global::Res.Common.FailedResultMethod_1P, attr.ResultMethod), ex.InnerException); }
					else
						foreach (DataRow row in data)
							result.Add(row[0]);
				}
				catch (Exception ex){UtilsUI.ShowException(ex);}
				finally                 {
					connection.Dispose();
					wc.Dispose();
				}
			}
			else
				UtilsUI.ShowException(global::Res.Common.InvalidDBConnection);
			return result;
		}
	
		#endregion Common Methods

	}
}
