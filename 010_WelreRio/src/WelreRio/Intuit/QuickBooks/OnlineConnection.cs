/*
 * Wraps a REST client for the QuickBooks Online API and answers schema questions from the entity
 * classes in the Rest namespace. Connect builds the client from the connection's proxy, login and
 * timeout settings, then immediately queries company preferences to cache the enabled sales custom
 * field names. Connect must run before GetService or GetCustomFields, which otherwise return null.
 * GetObjectList and AddCompositeObject read XML serialization attributes by reflection to list
 * entity names and their nested array paths. Per-operation permissions and the mark-inactive list
 * live in static tables shared by every instance.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Xml.Serialization;
using RestSharp;

using WelreRio.Intuit.QuickBooks.Rest;

namespace WelreRio.Intuit.QuickBooks
{
    internal class OnlineConnection
    {
        private Connection      m_connection;
        private RestClient      m_client;
        private ArrayList       m_customFields;
        /// <summary>
        /// Maps an entity name joined with an operation name, such as "TaxCodeCreate", to whether
        /// that operation is offered. Keys absent here are added as true by GetObjectList, so the
        /// table grows across all instances.
        /// </summary>
        private static Hashtable g_objsCrud             = new Hashtable();
        /// <summary>
        /// Entities listed here are read by MarkInactive as true; any name not listed counts as
        /// false.
        /// </summary>
        private static Hashtable g_objsMarkInactive     = new Hashtable();

        static OnlineConnection()
        {
            g_objsCrud["TaxCodeCreate"]                 = false;
            g_objsCrud["TaxCodeUpdate"]                 = false;
            g_objsCrud["TaxRateCreate"]                 = false;
            g_objsCrud["TaxRateUpdate"]                 = false;
            g_objsCrud["CompanyInfoCreate"]             = false;
            g_objsCrud["CompanyInfoUpdate"]             = false;
            g_objsCrud["CompanyInfoDelete"]             = false;
            g_objsCrud["EntitlementsCreate"]            = false;
            g_objsCrud["EntitlementsUpdate"]            = false;
            g_objsCrud["EntitlementsDelete"]            = false;
            g_objsCrud["PreferencesCreate"]             = false;
            g_objsCrud["PreferencesDelete"]             = false;

            g_objsMarkInactive["Account"]               = true;
            g_objsMarkInactive["Class"]                 = true;
            g_objsMarkInactive["Customer"]              = true;
            g_objsMarkInactive["Department"]            = true;
            g_objsMarkInactive["Employee"]              = true;
            g_objsMarkInactive["Item"]                  = true;
            g_objsMarkInactive["TaxCode"]               = true;
            g_objsMarkInactive["TaxRate"]               = true;
            g_objsMarkInactive["Term"]                  = true;
            g_objsMarkInactive["Vendor"]                = true;
            g_objsMarkInactive["Department"]            = true;
        }

        public OnlineConnection(Connection connection)
        {
            m_connection                                = connection;
        }

        /// <summary>
        /// Credentials go to the proxy only when a proxy host is set. With an empty proxy user, the
        /// process's default credentials are used instead of a name and password.
        /// </summary>
        public void Connect()
        {
            System.Net.WebProxy proxy                   = null;

            if (! string.IsNullOrEmpty(m_connection.ProxyHost))
            {
                proxy                                   = new System.Net.WebProxy(m_connection.ProxyHost, m_connection.ProxyPort);

                if (string.IsNullOrEmpty(m_connection.ProxyUser))
                    proxy.UseDefaultCredentials         = true;
                else
                    proxy.Credentials                   = new System.Net.NetworkCredential(m_connection.ProxyUser, m_connection.ProxyPassword);
            }

            m_client                                    = Utils.Connect(m_connection.ServerLogin, m_connection.ServerKey, proxy);
            m_client.UserAgent                          = Res.Common.LibraryTitle;
            // ServerTimeout is in seconds and the client expects milliseconds, so 30 becomes
            // 30000.
            m_client.Timeout                            = m_connection.ServerTimeout * 1000;
            // Runs last because it issues a request through the client configured above.
            m_customFields                              = _LoadCustomFields();
        }

        public object GetService()
        {
            return m_client;
        }

        /// <summary>
        /// Candidate entity names come from the XmlInclude attributes on IntuitEntity. Names ending
        /// in "CustomFieldDefinition" or "Type", and names in Consts.IgnoreList, are dropped.
        /// </summary>
        public ArrayList GetObjectList(Connection.OperationTypes operation)
        {
            ArrayList list                              = new ArrayList();

            XmlIncludeAttribute[]   attrs                 = (XmlIncludeAttribute[])typeof(IntuitEntity).GetCustomAttributes(typeof(XmlIncludeAttribute), true);

            foreach (XmlIncludeAttribute attr in attrs)
                if (! attr.Type.Name.EndsWith("CustomFieldDefinition") &&
                    ! attr.Type.Name.EndsWith("Type") &&
                    ! Array.Exists(Consts.IgnoreList, (i) => {return  i.Equals(attr.Type.Name);}))
                {
                    // For a Create operation, "TaxCode" gives key "TaxCodeCreate", which is preset
                    // false and so left out. "Customer" gives "CustomerCreate", which is absent,
                    // stored as true and included.
                    string  key                         = attr.Type.Name + operation.ToString();

                    if (! g_objsCrud.Contains(key))
                        g_objsCrud[key]                 = true;

                    if ((bool)g_objsCrud[key])
                        list.Add(attr.Type.Name);
                }

            return list;
        }

        /// <summary>
        /// Recursively appends dotted paths for every array-typed property except CustomField. It
        /// starts from the type named objName and recurses using the property or element type name
        /// as the next type name. For root "" and objName "Invoice" with an array property "Line",
        /// it adds "Invoice.Line" and then looks up a type named "Line" with root "Invoice.".
        /// </summary>
        public void AddCompositeObject(string root, string objName, ArrayList result)
        {
            Type                    type                = GetQbType(objName);

            // An unresolvable name ends recursion on that branch without adding anything.
            if (type == null)
                return;

            PropertyInfo[]          pis                 = type.GetProperties();

            foreach (PropertyInfo pi in pis)
                if (pi.PropertyType.IsArray &&
                    ! pi.Name.Equals(Consts.CustomField))
                {
                    string          objNameSub          = root + objName + "." + pi.Name;

                    // A choice array named "Items" lists its possible element types in XmlElement
                    // attributes. Each type other than "ItemsElementName" becomes its own path
                    // segment and recursion target.
                    if (pi.Name.Equals("Items"))
                    {
                        XmlElementAttribute[]   attrs   = (XmlElementAttribute[])pi.GetCustomAttributes(typeof(XmlElementAttribute), true);

                        foreach (XmlElementAttribute attr in attrs)
                            if (! attr.Type.Name.Equals("ItemsElementName"))
                            {
                                string  memberName      = attr.Type.Name;
                                result.Add(objNameSub + "." + memberName);
                                AddCompositeObject(objNameSub + ".", memberName, result);
                            }
                    }
                    else
                    {
                        result.Add(objNameSub);
                        // Recursion here uses the property name, not the element type, as the next
                        // type name.
                        AddCompositeObject(root + objName + ".", pi.Name, result);
                    }
                }
        }

        /// <summary>
        /// Resolves a simple name to a class in the Rest namespace of the assembly holding QBXML.
        /// Type.GetType returns null when no such type exists, and callers check for that.
        /// </summary>
        internal static Type GetQbType(string typeName)
        {
            return Type.GetType(string.Format("WelreRio.Intuit.QuickBooks.Rest.{0}, {1}", typeName, typeof(QBXML).Assembly.FullName));
        }

        /// <summary>
        /// Builds the sorted list of sales custom field names that the company has enabled.
        /// Preferences hold two definition blocks: a boolean block of enable flags and a block of
        /// display names. A name is kept only when its matching flag is true.
        /// </summary>
        private ArrayList _LoadCustomFields()
        {
            ArrayList               result              = new ArrayList();

            RestRequest             request             = new RestRequest("query");
            // Formats to "SELECT * FROM preferences STARTPOSITION 1 MAXRESULTS 1", since only the
            // single preferences record is needed.
            request.AddParameter("query", string.Format(Consts.GetData_3P, "SELECT * FROM preferences", 1, 1));

            IRestResponse<IntuitResponse>   response    = null;

            // Any exception from the request leaves response null, and the method then returns an
            // empty list.
            try
            {
                response                                = m_client.Execute<IntuitResponse>(request);
            }
            catch
            {;}

            CustomField[]           cfd                 = null;
            CustomField[]           cf                  = null;

            if (response      != null &&
                response.Data != null &&
                response.Data.Items != null &&
                response.Data.Items.Length > 0)
            {
                QueryResponse           qr              = response.Data.Items[0] as QueryResponse;

                if (qr          != null &&
                    qr.Items    != null &&
                    qr.Items.Length > 0)
                {
                    Preferences             prefs           = (Preferences)qr.Items[0];
                    CustomFieldDefinition[] cfds            = prefs.SalesFormsPrefs.CustomField;

                    // Fewer than two definitions leaves cf null and yields an empty list. Only the
                    // first two are read, and the order of the boolean block decides which one
                    // holds the flags.
                    if (cfds.Length > 1)
                    {
                        if (cfds[0] is BooleanTypeCustomFieldDefinition)
                        {
                            cfd                             = cfds[0].CustomField;
                            cf                              = cfds[1].CustomField;
                        }
                        else
                        {
                            cfd                             = cfds[1].CustomField;
                            cf                              = cfds[0].CustomField;
                        }
                    }
                }
            }

            if (cf == null)
                return result;

            Hashtable   hashFields                          = new Hashtable();

            // Convert.ToBoolean turns each flag's value into a bool keyed by the flag's name.
            foreach (CustomField f in cfd)
                hashFields[f.Name]                          = Convert.ToBoolean(f.Item);

            foreach (CustomField f in cf)
            {
                // A name field such as "SalesFormsPrefs.SalesCustomName1" maps to the flag
                // "SalesFormsPrefs.UseSalesCustom1". A name with no flag entry, or a false flag,
                // is skipped.
                string  key                                 = f.Name.Replace("SalesFormsPrefs.SalesCustomName", "SalesFormsPrefs.UseSalesCustom");

                if (hashFields.Contains(key) && (bool)hashFields[key])
                    result.Add(f.Item);
            }

            // Sorts the display names with the default comparer, so the order is alphabetical.
            result.Sort();

            return result;
        }

        internal ArrayList GetCustomFields()
        {
            return m_customFields;
        }

        /// <summary>
        /// Unknown names return false rather than throwing.
        /// </summary>
        internal static bool MarkInactive(string obj)
        {
            bool    result                          = false;

            if (g_objsMarkInactive.Contains(obj))
                result                              = (bool)g_objsMarkInactive[obj];

            return result;
        }

        public class Consts
        {
            public const string CustomField             = "CustomField";
            /// <summary>
            /// Paging template filled as statement, start position and maximum rows.
            /// </summary>
            public const string GetData_3P              = "{0} STARTPOSITION {1} MAXRESULTS {2}";
            public const string CustomField_1P          = "CustomField.[{0}]";
            /// <summary>
            /// Also used by Field.IsKey to recognise the online identifier column.
            /// </summary>
            public const string IdProp                  = "Id";
            public const string ActiveProp              = "Active";
            public const string SyncTokenProp           = "SyncToken";

            /// <summary>
            /// Entity names that GetObjectList never returns, whatever the operation.
            /// </summary>
            public static string[] IgnoreList           = new string[] {"TemplateName", 
                                                                        "UOM", 
                                                                        "ShipMethod", 
                                                                        "CustomerMsg",
                                                                        "PriceLevelPerItem",
                                                                        "SyncActivity",
                                                                        "Status",
                                                                        "UserAlert",
                                                                        "Task",
                                                                        "InventorySite",
                                                                        "PriceLevel",
                                                                        "SalesRep",
                                                                        "Currency",
                                                                        "FixedAsset",
                                                                        "EmailDeliveryInfo",
                                                                        "Transfer",
                                                                        "Deposit",
                                                                        "StatementCharge",
                                                                        "PurchaseByVendor",
                                                                        "SalesTransaction",
                                                                        "User",
                                                                        "NameBase",
                                                                        "OtherName",
                                                                        "TaxAgency",
                                                                        };
        }
    }
}
