using System;
using System.Reflection;

namespace WelreRio.SqlServer.SSIS.Attributes
{
    /// <summary>
    /// Attribute to specify an editor linked to a database component and associated to a sql.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class SqlStatementAttribute : Attribute, IEditor
    {
        /// <summary>
        /// One static editor is shared by all instances.
        /// </summary>
        public static Type[] TheEditor;
        string connectionProperty;
        string dbProperty;
        string sqlProperty;

        object[] sqlParams;

        string resultMethod;
        MethodInfo resultMethodInfo;

        /// <summary>
        /// Initializes a new instance of the <see cref="SqlStatementAttribute"/> class.
        /// </summary>
        /// <param name="connectionProperty">The connection property.</param>
        /// <param name="sqlProperty">The SQL property.</param>
        public SqlStatementAttribute(string connectionProperty, string sqlProperty)
        {
            this.connectionProperty = connectionProperty;
            this.dbProperty = null;
            this.sqlProperty = sqlProperty;
            this.sqlParams = null;
            this.resultMethod = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SqlStatementAttribute"/> class.
        /// </summary>
        /// <param name="connectionProperty">The connection property.</param>
        /// <param name="databaseProperty">The database property.</param>
        /// <param name="sqlProperty">The SQL property.</param>
        /// <param name="sqlParams">The SQL params.</param>
        /// <param name="resultMethod">The result method string.</param>
        public SqlStatementAttribute(string connectionProperty, string databaseProperty, string sqlProperty, object[] sqlParams, string resultMethod)
        {
            this.connectionProperty = connectionProperty;
            this.dbProperty = databaseProperty;
            this.sqlProperty = sqlProperty;
            this.sqlParams = sqlParams;
            this.resultMethod = resultMethod;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SqlStatementAttribute"/> class.
        /// </summary>
        /// <param name="connectionProperty">The connection property.</param>
        /// <param name="databaseProperty">The database property.</param>
        /// <param name="sqlProperty">The SQL property.</param>
        /// <param name="sqlParams">The SQL params.</param>
        /// <param name="resultMethodInfo">The result method info.</param>
        public SqlStatementAttribute(string connectionProperty, string databaseProperty, string sqlProperty, object[] sqlParams, MethodInfo resultMethodInfo)
        {
            this.connectionProperty = connectionProperty;
            this.dbProperty = databaseProperty;
            this.sqlProperty = sqlProperty;
            this.sqlParams = sqlParams;
            this.resultMethodInfo = resultMethodInfo;
        }

        /// <summary>
        /// Gets the editor.
        /// </summary>
        /// <value>The editor.</value>
        public Type[] Editor { get { return TheEditor; } }

        /// <summary>
        /// Gets the connection property.
        /// </summary>
        /// <value>The connection property.</value>
        public string ConnectionProperty { get { return connectionProperty; } }
        /// <summary>
        /// Gets the database property.
        /// </summary>
        /// <value>The database property.</value>
        public string DbProperty { get { return dbProperty; } }
        /// <summary>
        /// Gets the SQL property.
        /// </summary>
        /// <value>The SQL property.</value>
        public string SqlProperty { get { return sqlProperty; } }
        /// <summary>
        /// Gets the SQL params.
        /// </summary>
        /// <value>The SQL params.</value>
        public object[] SqlParams { get { return sqlParams; } }
        /// <summary>
        /// Gets the result method.
        /// </summary>
        /// <value>The result method.</value>
        public string ResultMethod { get { return resultMethod; } }
        /// <summary>
        /// Gets the result method info.
        /// </summary>
        /// <value>The result method info.</value>
        public MethodInfo ResultMethodInfo { get { return resultMethodInfo; } }
    }
}
