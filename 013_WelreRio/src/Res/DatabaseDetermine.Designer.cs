namespace Res {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class DatabaseDetermine {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal DatabaseDetermine() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Res.DatabaseDetermine", typeof(DatabaseDetermine).Assembly);
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AS400OleDbProvider {
            get {
                return ResourceManager.GetString("AS400OleDbProvider", resourceCulture);
            }
        }

        internal static string Db2NetProvider {
            get {
                return ResourceManager.GetString("Db2NetProvider", resourceCulture);
            }
        }

        internal static string Db2OdbcDriver {
            get {
                return ResourceManager.GetString("Db2OdbcDriver", resourceCulture);
            }
        }

        internal static string Db2OleDbProvider {
            get {
                return ResourceManager.GetString("Db2OleDbProvider", resourceCulture);
            }
        }

        internal static string IBMiDB2OdbcDriver {
            get {
                return ResourceManager.GetString("IBMiDB2OdbcDriver", resourceCulture);
            }
        }

        internal static string InformixNetProvider {
            get {
                return ResourceManager.GetString("InformixNetProvider", resourceCulture);
            }
        }

        internal static string InformixOdbcDriver {
            get {
                return ResourceManager.GetString("InformixOdbcDriver", resourceCulture);
            }
        }

        internal static string MySqlNetProvider {
            get {
                return ResourceManager.GetString("MySqlNetProvider", resourceCulture);
            }
        }

        internal static string MariaDbOdbcDriver {
            get {
                return ResourceManager.GetString("MariaDbOdbcDriver", resourceCulture);
            }
        }

        internal static string MySqlOdbcDriver {
            get {
                return ResourceManager.GetString("MySqlOdbcDriver", resourceCulture);
            }
        }

        internal static string OracleNetProvider {
            get {
                return ResourceManager.GetString("OracleNetProvider", resourceCulture);
            }
        }

        internal static string OracleOdbcDriver {
            get {
                return ResourceManager.GetString("OracleOdbcDriver", resourceCulture);
            }
        }

        internal static string OracleOleDbProvider {
            get {
                return ResourceManager.GetString("OracleOleDbProvider", resourceCulture);
            }
        }

        internal static string PostresqlNetProvider {
            get {
                return ResourceManager.GetString("PostresqlNetProvider", resourceCulture);
            }
        }

        internal static string PostresqlOdbcDriver {
            get {
                return ResourceManager.GetString("PostresqlOdbcDriver", resourceCulture);
            }
        }

        internal static string SqlServerOdbcDriver {
            get {
                return ResourceManager.GetString("SqlServerOdbcDriver", resourceCulture);
            }
        }

        internal static string SybaseNetProvider {
            get {
                return ResourceManager.GetString("SybaseNetProvider", resourceCulture);
            }
        }

        internal static string SybaseOdbcDriver {
            get {
                return ResourceManager.GetString("SybaseOdbcDriver", resourceCulture);
            }
        }

        internal static string SybaseOleDbProvider {
            get {
                return ResourceManager.GetString("SybaseOleDbProvider", resourceCulture);
            }
        }

        internal static string TeradataNetProvider {
            get {
                return ResourceManager.GetString("TeradataNetProvider", resourceCulture);
            }
        }

        internal static string TeradataOdbcDriver {
            get {
                return ResourceManager.GetString("TeradataOdbcDriver", resourceCulture);
            }
        }
    }
}
