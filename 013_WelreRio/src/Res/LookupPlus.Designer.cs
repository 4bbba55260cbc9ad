namespace Res {
    using System;
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class LookupPlus {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal LookupPlus() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Res.LookupPlus", typeof(LookupPlus).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tables and Types {0}.
        /// </summary>
        internal static string BuilderTT {
            get {
                return ResourceManager.GetString("BuilderTT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Performs lookups against relational and non-relational sources using maps.
        /// </summary>
        internal static string Description {
            get {
                return ResourceManager.GetString("Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lookup Plus.
        /// </summary>
        internal static string DisplayName {
            get {
                return ResourceManager.GetString("DisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lookup results property {0} is not unique.
        /// </summary>
        internal static string ErrDuplicateResultColumn {
            get {
                return ResourceManager.GetString("ErrDuplicateResultColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Input column must be specified and have only one operation flag Index, Filter or Output.
        /// </summary>
        internal static string ErrInputColumnNotSpecified {
            get {
                return ResourceManager.GetString("ErrInputColumnNotSpecified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid lookup component name or description.
        /// </summary>
        internal static string ErrInvalidComponentName {
            get {
                return ResourceManager.GetString("ErrInvalidComponentName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid lookup component reference {0}. Please refresh lookup references.
        /// </summary>
        internal static string ErrInvalidLookupReference {
            get {
                return ResourceManager.GetString("ErrInvalidLookupReference", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid lookup component results.
        /// </summary>
        internal static string ErrInvalidLookupResult {
            get {
                return ResourceManager.GetString("ErrInvalidLookupResult", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Match direction {0} is not valid for this lookup component.
        /// </summary>
        internal static string ErrInvalidNoMatch_1P {
            get {
                return ResourceManager.GetString("ErrInvalidNoMatch_1P", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to On Null action {0} is not valid for this lookup component.
        /// </summary>
        internal static string ErrInvalidOnNull_1P {
            get {
                return ResourceManager.GetString("ErrInvalidOnNull_1P", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Multiple input connections are not supported.
        /// </summary>
        internal static string ErrMultipleInputs {
            get {
                return ResourceManager.GetString("ErrMultipleInputs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Multiple success output connections are not supported.
        /// </summary>
        internal static string ErrMultipleOutputs {
            get {
                return ResourceManager.GetString("ErrMultipleOutputs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lookup output columns must match those produced by current lookup source.
        /// </summary>
        internal static string ErrOutputColumnsMismatch {
            get {
                return ResourceManager.GetString("ErrOutputColumnsMismatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to At least one input column must be marked as Index or Filter.
        /// </summary>
        internal static string ErrSpecifyKeyColumn {
            get {
                return ResourceManager.GetString("ErrSpecifyKeyColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SQL must be specified.
        /// </summary>
        internal static string ErrSpecifySql {
            get {
                return ResourceManager.GetString("ErrSpecifySql", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Table name must be specified.
        /// </summary>
        internal static string ErrSpecifyTable {
            get {
                return ResourceManager.GetString("ErrSpecifyTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to At least one input column must be marked for Output.
        /// </summary>
        internal static string ErrSpecifyValueColumn {
            get {
                return ResourceManager.GetString("ErrSpecifyValueColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Variable must be specified.
        /// </summary>
        internal static string ErrSpecifyVariable {
            get {
                return ResourceManager.GetString("ErrSpecifyVariable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not a lookup data table.
        /// </summary>
        internal static string InvalidLookupRecordset {
            get {
                return ResourceManager.GetString("InvalidLookupRecordset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon similar to (Icon).
        /// </summary>
        internal static global::System.Drawing.Icon LookupIcon {
            get {
                object obj = ResourceManager.GetObject("LookupIcon", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}.{1}.{2}.{3}.
        /// </summary>
        internal static string ReferenceTT_4P {
            get {
                return ResourceManager.GetString("ReferenceTT_4P", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Icon similar to (Icon).
        /// </summary>
        internal static global::System.Drawing.Icon Refresh {
            get {
                object obj = ResourceManager.GetObject("Refresh", resourceCulture);
                return ((global::System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;p&gt;&lt;p&gt;&lt;font size=&quot;3&quot;&gt;&lt;b&gt;Database connection string&lt;/b&gt;&lt;/font&gt;&lt;/p&gt;&lt;p&gt;Database connection string is used to retrieve possible table and field values.&lt;/p&gt;&lt;p&gt;Table and fields are displayed in their respective pull down selectors during lookups design.&lt;/p&gt;&lt;/p&gt;.
        /// </summary>
        internal static string SqlBanner {
            get {
                return ResourceManager.GetString("SqlBanner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All referenced lookups were successfully refreshed.
        /// </summary>
        internal static string SuccessLookupsRefresh {
            get {
                return ResourceManager.GetString("SuccessLookupsRefresh", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type &apos;&apos;{0}&apos;&apos; is not supported as lookup component input..
        /// </summary>
        internal static string TextInputColumn {
            get {
                return ResourceManager.GetString("TextInputColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No Match.
        /// </summary>
        internal static string TextNoMatchColumn {
            get {
                return ResourceManager.GetString("TextNoMatchColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to On Null.
        /// </summary>
        internal static string TextOnNullColumn {
            get {
                return ResourceManager.GetString("TextOnNullColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reference.
        /// </summary>
        internal static string TextRefColumn {
            get {
                return ResourceManager.GetString("TextRefColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Output Column.
        /// </summary>
        internal static string TextResultColumn {
            get {
                return ResourceManager.GetString("TextResultColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Validate lookup database connections and Types/Tables.
        /// </summary>
        internal static string ValidateTT {
            get {
                return ResourceManager.GetString("ValidateTT", resourceCulture);
            }
        }
    
        internal static string InvalidLookupObject {
            get {
                return ResourceManager.GetString("InvalidLookupObject", resourceCulture);
            }
        }

        internal static string InvalidLookupType {
            get {
                return ResourceManager.GetString("InvalidLookupType", resourceCulture);
            }
        }
    }
}
