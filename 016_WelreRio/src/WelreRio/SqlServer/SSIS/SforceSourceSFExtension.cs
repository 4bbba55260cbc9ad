/*
 * Holds the constants, enums and helpers the source uses to build column metadata and to inspect
 * SOQL text. GetFieldValue and FindChildField read a value from a record's XML by dotted path,
 * GetComplexFieldJSONValue turns compound values into JSON, and GetComplexFieldMetadata with
 * GetFieldByName turns a nested query result into name and Field pairs. CreateFieldIndex and
 * CreateCompositeFieldIndex map output columns to positions in the first record of m_queryResult,
 * so PreExecute must have run before them. The string helpers use regular expressions to find FROM
 * tables, nested subqueries and their fields, to add or replace a LIMIT, and to reject statements
 * the bulk mode does not accept.
 */
using WelreRio.SqlServer.SSIS.Util;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using S = WelreRio.Sforce.Service;

namespace WelreRio.SqlServer.SSIS
{
    public partial class SforceSource
    {
        internal static class Consts
        {
            /// <summary>
            /// Name of the runtime connection that AcquireConnections looks up.
            /// </summary>
            public const string SforceConnection = "SFORCE";

            public const string DtsComponentDesigner = "DtsComponentDesigner";

            public const string BatchSize = "BatchSize";
            public const string InputType = "InputType";
            public const string Object = "Object";
            public const string Statement = "Statement";
            public const string IncludeDeleted = "IncludeDeleted";
            /// <summary>
            /// The stored property name is ObjectFilter, not Filter.
            /// </summary>
            public const string Filter = "ObjectFilter";
            public const string Mode = "Mode";
            public const string PKChunkSize = "PKChunkSize";


            /// <summary>
            /// Batch size for the sample queries of ReinitializeMetaData; Validate checks BatchSize
            /// against the same upper value, 2000.
            /// </summary>
            public const int MaxBatchSize = 2000;
            /// <summary>
            /// LIMIT that ExecuteQuery uses when HasStatementLimit finds placeholder columns,
            /// instead of 1.
            /// </summary>
            public const int MinBatchSize = 200;
            public const int DefaultStringColumnLen = 250;

            /// <summary>
            /// Reasons returned by IsSoqlSupportedInBulk and thrown by PreExecute when a bulk query
            /// has no FROM or more than one.
            /// </summary>
            public const string MissingFrom = "Missing FROM in SOQL query";
            public const string NestedSoqlConstruct = "Nested SOQL queries";

            /// <summary>
            /// A SELECT column containing this text and {} counts as a complex column in the LIMIT
            /// checks.
            /// </summary>
            public const string ArrayPlaceholder = ".{}.";
        }

        internal enum InputTypes
        {
            Object,
            Statement
        }
        internal enum ModeTypes
        {
            Regular,
            Bulk
        }

        /// <summary>
        /// Looks fieldName up among the describe fields of obj, ignoring case. When it is not
        /// there, builds a Field from the XML element instead: its local name, the soapType
        /// matching its xsi:type (xsd:string when absent) and, for strings, a length of 250.
        /// </summary>
        private S.Field GetFieldByName(SObjectsMetadataCache dsc, string obj, string fieldName, System.Xml.XmlNode field)
        {
            S.Field metadataRow = Array.Find(dsc.GetFields(obj), i => fieldName.Equals(i.name, StringComparison.OrdinalIgnoreCase));
            if (metadataRow == null)
            {
                metadataRow = new S.Field();
                metadataRow.name = field.LocalName;

                string soapType = field.Attributes["xsi:type"] != null ? field.Attributes["xsi:type"].Value : string.Empty;
                if (string.IsNullOrEmpty(soapType))
                    soapType = "xsd:string";
                metadataRow.soapType = GetSoapType(soapType);
                if (metadataRow.soapType == S.soapType.xsd_string)
                    metadataRow.length = 250;
            }

            return metadataRow;
        }

        /// <summary>
        /// Flattens a nested QueryResult element into fields named parentName.child, recursing into
        /// children that are themselves QueryResult fields and prefixing their names the same way.
        /// </summary>
        private List<Tuple<string, S.Field>> GetComplexFieldMetadata(SObjectsMetadataCache dsc, System.Xml.XmlNode parent, string parentName)
        {
            List<Tuple<string, S.Field>> fields = new List<Tuple<string, S.Field>>();
            string obj = string.Empty;
            bool processedRelatedObject = false;

            foreach (System.Xml.XmlNode node in parent.ChildNodes)
            {
                var name = node.LocalName;
                // Paging elements of the nested result are not fields.
                if (name.Equals("done", StringComparison.OrdinalIgnoreCase) ||
                  name.Equals("queryLocator", StringComparison.OrdinalIgnoreCase) ||
                  name.Equals("size", StringComparison.OrdinalIgnoreCase))
                    continue;

                // The type element names the object whose describe result is used for the fields
                // after it.
                if (name == "type")
                {
                    obj = node.InnerText;
                    continue;
                }

                // Only the first non-empty records element is taken, so one sample child record
                // defines the columns even when the result holds several.
                if (name.Equals("records", StringComparison.OrdinalIgnoreCase))
                {
                    if (string.IsNullOrEmpty(node.InnerText) || processedRelatedObject)
                        continue;

                    processedRelatedObject = true;
                }

                if (IsComplexField(node))
                {
                    List<Tuple<string, S.Field>> complexFields = GetComplexFieldMetadata(dsc, node, string.Format("{0}.{1}", parentName, name));
                    fields.AddRange(complexFields);
                }
                else
                    fields.Add(new Tuple<string, S.Field>(string.Format("{0}.{1}", parentName, name),
                              GetFieldByName(dsc, obj, node.LocalName, node)));
            }

            return fields;
        }

        private int[] CreateFieldIndex()
        {
            //mapping goes from output column to external column.
            //this lets us (given an output column) find the mapped
            //external column.
            int[] ret = null;

            // With no records the read loop in PrimeOutput never runs, so this null index is never
            // read.
            if (m_queryResult.records == null || m_queryResult.records.Length == 0)
                return ret;

            IDTSOutput100 pipelineOutput = ComponentMetaData.OutputCollection[Res.SforceSource.OutputName];
            int numCols = pipelineOutput.OutputColumnCollection.Count;
            ret = new int[numCols];

            for (int i = 0; i < numCols; i++)
            {
                IDTSOutputColumn100 outputCol = pipelineOutput.OutputColumnCollection[i];
                if (outputCol.ExternalMetadataColumnID == 0)
                {	//no mapping
                    ret[i] = -1;
                }
                else
                {
                    IDTSExternalMetadataColumn100 exMetaCol
                                        = pipelineOutput.ExternalMetadataColumnCollection.GetObjectByID(
                                                outputCol.ExternalMetadataColumnID
                                                );
                    string[] columnName = exMetaCol.Name.Split('.');
                    // Only the part of the external name before the first dot is matched, ignoring
                    // case, against the first record's elements; a field missing there gives -1
                    // and a warning.
                    int fieldIndex = Array.FindIndex(m_queryResult.records[0].Any, a => columnName[0].Equals(a.LocalName, StringComparison.OrdinalIgnoreCase));
                    if (fieldIndex == -1)
                        m_ComponentHelper.FireWarning(Res.SforceSource.MissingExtColumn_1P, exMetaCol.Name);
                    ret[i] = fieldIndex;
                }
            }
            return ret;
        }

        private int CreateCompositeFieldIndex(string compositeOutputName)
        {
            // Finds the nested result element named like the child output in the first record; -1,
            // with a warning, when it is missing or there are no records.
            int ret = -1;
            if (m_queryResult.records == null || m_queryResult.records.Length == 0)
                return ret;

            ret = Array.FindIndex(m_queryResult.records[0].Any, a => compositeOutputName.Equals(a.LocalName, StringComparison.OrdinalIgnoreCase));
            if (ret == -1)
                m_ComponentHelper.FireWarning(Res.SforceSource.MissingExtColumn_1P, compositeOutputName);

            return ret;
        }

        private bool IsComplexField(System.Xml.XmlNode field)
        {
            System.Xml.XmlAttribute type = field.Attributes["xsi:type"];
            // Nested subquery results carry xsi:type QueryResult; the comparison is
            // case-sensitive.
            return type != null && type.Value.Equals("QueryResult");
        }

        private string GetDtsComponentDesigner()
        {
            return "WelreRio.SqlServer.SSIS.SforceSourceUI, WelreRio.SSISPlus.UI.2010, Version={09F03115-D04C-4192-A81C-E5DD6E0CDA1E}";
        }


        internal static System.Text.RegularExpressions.MatchCollection GetFieldsOfRelatedObject(string query, string relatedObject)
        {
            // Builds a pattern around relatedObject and matches it against query, ignoring case;
            // GetQueryResultFields splits each full match on dots into an object and a field name.
            string soqlToFetchFieldsOfRelObject = string.Format(@"SELECT [^,|FROM]+[a-zA-Z0-9,. ]*[FROM]?[, ]*\(SELECT (?<fieldName>[a-zA-Z0-9, ._]+)[FROFMmso ]*{0}[\W]+", relatedObject);
            return System.Text.RegularExpressions.Regex.Matches(query, soqlToFetchFieldsOfRelObject, RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// parts is the column name split on dots; with more than one part, FindChildField walks
        /// down from field. Returns empty when the path is not found, the outer XML for
        /// Location-typed elements and JSON for complexvalue elements.
        /// </summary>
        internal static string GetFieldValue(System.Xml.XmlNode field, string[] parts)
        {
            string fieldValue = string.Empty;

            // Go inside xml node
            // <product2>
            //  <productcode>123</productcode>
            //  <name>qwerty</name>
            // </product2>
            if (parts.Length > 1)
            {
                field = FindChildField(field, parts);
            }

            if (field != null)
            {
                System.Xml.XmlAttribute attr = field.Attributes["xsi:type"];
                if (attr == null)
                    fieldValue = field.InnerText;
                else if (attr.Value.Equals("Location"))
                    fieldValue = field.OuterXml;
                else if (attr.Value.Equals("complexvalue"))
                    fieldValue = GetComplexFieldJSONValue(field);
                else
                    fieldValue = field.InnerText;
            }

            return fieldValue;
        }

        /// <summary>
        /// Serializes the child elements of a complex field as a JSON object.
        /// </summary>
        /// <param name="relatedField"></param>
        /// <returns></returns>
        internal static string GetComplexFieldJSONValue(System.Xml.XmlNode relatedField)
        {
            // Writes one property per child element, named by the element's name, so an address
            // with street and city children becomes an object with those two keys.
            var jsonValue = new StringBuilder();
            var jsonWriter = new LitJson.JsonWriter(jsonValue);
            jsonWriter.WriteObjectStart();
            foreach (System.Xml.XmlNode complexField in relatedField.ChildNodes)
            {
                jsonWriter.WritePropertyName(complexField.Name);
                // Children marked xsi:nil true become JSON null.
                System.Xml.XmlAttribute nullValue = complexField.Attributes["xsi:nil"];
                if (nullValue != null && nullValue.Value == "true")
                {
                    jsonWriter.Write(null);
                    continue;
                }
                if (complexField.Name == "latitude" || complexField.Name == "longitude")
                {
                    // Coordinates become JSON numbers parsed with the invariant culture, so 47.6
                    // stays 47.6 on any machine locale; non-numeric text throws a FormatException.
                    jsonWriter.Write(double.Parse(complexField.InnerText, CultureInfo.InvariantCulture));
                    continue;
                }
                jsonWriter.Write(complexField.InnerText);
            }
            jsonWriter.WriteObjectEnd();

            return jsonValue.ToString();
        }

        /// <summary>
        /// Starts at parts[1] because parts[0] names field itself, so callers must pass at least
        /// two parts. At each level the first child whose local name matches the next part,
        /// ignoring case, is taken; null is returned as soon as a level has no match. Example:
        /// parts Product2 and Name on a Product2 element return its Name child.
        /// </summary>
        private static System.Xml.XmlNode FindChildField(System.Xml.XmlNode field, string[] parts)
        {
            System.Xml.XmlNode childField = field;
            var i = 1;

            do
            {
                System.Xml.XmlNodeList childFields = childField.ChildNodes;
                childField = null;

                foreach (System.Xml.XmlNode fld in childFields)
                    if (fld.LocalName.Equals(parts[i], StringComparison.OrdinalIgnoreCase))
                    {
                        childField = fld;
                        break;
                    }

                i++;
            }
            while (childField != null && i < parts.Length);

            return childField;
        }


        /// <summary>
        /// Examples with a batch size of 1: SELECT Id FROM Account LIMIT 50 becomes SELECT Id FROM
        /// Account LIMIT 1, and SELECT Id FROM Account ORDER BY Name becomes SELECT Id FROM Account
        /// ORDER BY Name LIMIT 1. If either keyword splits the text into more than two parts, the
        /// limit is only appended.
        /// </summary>
        internal static string AddStatementLimit(string query, int targetBatchSize)
        {
            // Limit is applicable only for select statements
            if (!IsStatementValidForLimit(query))
                return query;

            // An existing LIMIT is replaced. Without one, the limit goes after the ORDER BY clause
            // or at the end.
            string[] parts = Regex.Split(query, @"\bLIMIT\b", RegexOptions.IgnoreCase);
            // Exactly one LIMIT splits the query into two parts.
            bool hasLimit = parts.Length == 2;
            if (parts.Length == 1)
                // ORDER BY must appear after WHERE, so either the second token is WHERE or ORDER BY
                parts = Regex.Split(query, @"\bORDER BY\b", RegexOptions.IgnoreCase);

            if (hasLimit)
                // Replace the LIMIT with target batch size
                query = parts[0] + string.Format(@"LIMIT {0} ", targetBatchSize) + Regex.Replace(parts[1], @"^\s*\d+", string.Empty);
            else if (parts.Length == 2)
                query = parts[0] + "ORDER BY" + parts[1] + string.Format(@" LIMIT {0} ", targetBatchSize);
            else
                // Add the target batch size to the end
                query += string.Format(@" LIMIT {0} ", targetBatchSize);

            return query;
        }

        internal static string[] GetTablesInFromClause(string soql)
        {
            // Collapsing whitespace lets the FROM split and the keyword checks work on statements
            // written over several lines.
            soql = System.Text.RegularExpressions.Regex.Replace(soql, @"\s+", " ");
            // Only the text after the first FROM is read; with no FROM, null is returned. Example:
            // SELECT Id FROM Account WHERE Name = 'x' gives just Account.
            string[] parts = Regex.Split(soql, @"\bFROM\b", RegexOptions.IgnoreCase);

            if (parts.Length == 1)
                return null;

            // parts[1] comes after the split, where FROM has already been removed.
            string tables = parts[1].Trim();
            // Tokens are upper-cased before these checks, so keywords match in any case; ORDER BY
            // and GROUP BY span two tokens and are caught by the pair check below.
            string[] notTables = new string[] { "USING", "WHERE", "WITH", "GROUP BY", "ORDER BY", "OFFSET", "LIMIT" };
            string[] stopWordsPair = new string[] { "ORDER BY", "GROUP BY" };
            string[] tableNames = tables.Split(new char[] { '\t', ' ' }, StringSplitOptions.RemoveEmptyEntries);

            List<string> results = new List<string>();
            for (int i = 0; i < tableNames.Length; i++)
            {
                if (notTables.Contains(tableNames[i].ToUpper()))
                    break;

                if (tableNames.Length - 1 > i)
                {
                    string pair = tableNames[i].ToUpper() + " " + tableNames[i + 1].ToUpper();

                    if (stopWordsPair.Contains(pair))
                        break;
                }

                // A token may hold several comma-separated names, such as Account,Contact, and
                // each becomes one entry.
                results.AddRange(tableNames[i].Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()));
            }

            return results.ToArray();
        }


        /// <summary>
        /// Returns true only for a statement that starts with SELECT, has a FROM, and lists a
        /// column containing the array placeholder; ExecuteQuery then samples 200 records instead
        /// of 1.
        /// </summary>
        private static bool HasStatementLimit(string soql)
        {
            // Limit is only used with select statements
            if (!soql.ToUpper().StartsWith(@"SELECT"))
                return false;

            // There should be a FROM clause
            string[] parts = Regex.Split(soql, @"\bFROM\b", RegexOptions.IgnoreCase);
            if (parts.Length == 1)
                return false;

            foreach (string col in parts[0].Substring(@"SELECT".Length).Split(','))
                if (col.Contains(Consts.ArrayPlaceholder) && col.Contains("{}"))
                    return true;

            return false;
        }

        /// <summary>
        /// A LIMIT may be added only to a trimmed SELECT that has a FROM, does not select from a
        /// parenthesised subquery, and lists at least one plain column. If it also lists
        /// placeholder columns, it must already contain LIMIT followed by whitespace and a digit.
        /// SELECT Id FROM Account qualifies; a list made only of placeholder columns does not.
        /// </summary>
        private static bool IsStatementValidForLimit(String soql)
        {
            soql = soql.Trim();

            // Limit is only used with select statements
            if (!soql.ToUpper().StartsWith(@"SELECT"))
                return false;

            if (Regex.IsMatch(soql, @"\bFROM\s\(", RegexOptions.IgnoreCase))
                return false;

            // There should be a FROM clause
            string[] parts = Regex.Split(soql, @"\bFROM\b", RegexOptions.IgnoreCase);
            if (parts.Length == 1)
                return false;

            string str = parts[0].Substring(@"SELECT".Length);
            Boolean simpleFields = false, complexFields = false;

            foreach (string col in str.Split(','))
            {
                if (col.Contains(Consts.ArrayPlaceholder) && col.Contains("{}"))
                    complexFields = true;
                else
                    simpleFields = true;
            }

            if (!simpleFields)
                return false;

            if (!complexFields)
                return true;

            return Regex.IsMatch(soql, @"\bLIMIT\s(\d)", RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Returns false, with the reason in message, when GetQueryTypes finds no FROM or more than
        /// one, or when the query uses COUNT with a field, GROUP BY, OFFSET, CONVERTTIMEZONE or a
        /// FROM subquery. Validate wraps the reason in its bulk error text.
        /// </summary>
        internal static bool IsSoqlSupportedInBulk(string query, out string message)
        {
            message = string.Empty;

            // check query type
            System.Text.RegularExpressions.MatchCollection coll = GetQueryTypes(query);
            if (coll.Count == 0)
            {
                message = Consts.MissingFrom;
                return false;
            }
            if (coll.Count > 1)
            {
                message = Consts.NestedSoqlConstruct;
                return false;
            }

            Dictionary<string, string> checkStatements = new Dictionary<string, string>();
            // Keys are the short texts reported to the user; values are the case-insensitive
            // patterns actually tested, and the first one that matches decides the message.
            checkStatements.Add(@"COUNT\s*\(", @"COUNT\s*\([^,\)]+\)");
            checkStatements.Add(@"GROUP BY\s", @"GROUP BY\s+\w+");
            checkStatements.Add(@"OFFSET\s", @"OFFSET\s+\w+");
            checkStatements.Add(@"CONVERTTIMEZONE(", @"CONVERTTIMEZONE\s*\([^,\)]+[,][^,\)]+\)");
            checkStatements.Add(@"FROM\s\(", @"FROM\s\([a-zA-Z0-9,. ]*\s+SELECT\s+[a-zA-Z0-9, ._]+\)");

            foreach (KeyValuePair<String, String> item in checkStatements)
            {
                if (System.Text.RegularExpressions.Regex.IsMatch(query, item.Value, System.Text.RegularExpressions.RegexOptions.IgnoreCase))
                {
                    message = item.Key;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Maps an xsi:type text such as xsd:string to the soapType member whose XmlEnum name
        /// matches it, ignoring case; unknown names fall back to xsd_string. Each member's first
        /// XmlEnumAttribute is read without a check.
        /// </summary>
        private S.soapType GetSoapType(string soapTypeValue)
        {
            S.soapType rType = S.soapType.xsd_string;

            Type type = typeof(S.soapType);
            foreach (var id in Enum.GetValues(type))
            {
                System.Xml.Serialization.XmlEnumAttribute att = (System.Xml.Serialization.XmlEnumAttribute)type.GetField(id.ToString()).GetCustomAttributes(typeof(System.Xml.Serialization.XmlEnumAttribute), true)[0];
                if (att.Name.Equals(soapTypeValue, StringComparison.OrdinalIgnoreCase))
                {
                    rType = (S.soapType)id;
                    break;
                }
            }

            return rType;
        }

        private static System.Text.RegularExpressions.MatchCollection GetQueryTypes(string query)
        {
            // Callers treat zero matches as a missing FROM and more than one as nested queries;
            // PreExecute hands the value of the single match to the bulk job.
            string patterQueryType = @"FROM(?<QueryType>[(SELECT[ a-zA-Z0-9,._]+)|(\w+)]+),*";
            return System.Text.RegularExpressions.Regex.Matches(query, patterQueryType, RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Returns the text of each parenthesised SELECT ... FROM ... without its parentheses. The
        /// lazy match ends at the first closing parenthesis after FROM: SELECT Id, (SELECT LastName
        /// FROM Contacts) FROM Account gives SELECT LastName FROM Contacts.
        /// </summary>
        internal static string[] GetNestedQueries(string soql)
        {
            var teb = new List<string>();
            foreach (System.Text.RegularExpressions.Match match1 in System.Text.RegularExpressions.Regex.Matches(soql, @"\(\s*SELECT.*?FROM.*?\)", RegexOptions.IgnoreCase))
            {
                string value = match1.Value.Trim();
                value = value.Substring(1, value.Length - 2).Trim();
                teb.Add(value);
            }

            return teb.ToArray();
        }

        /// <summary>
        /// Returns the trimmed comma-separated names between SELECT and the first following FROM,
        /// or an empty array unless exactly one such span matches; SELECT LastName, Email FROM
        /// Contacts gives LastName and Email.
        /// </summary>
        internal static string[] GetFieldsFromNestedQuery(string nestedQuery)
        {
            System.Text.RegularExpressions.MatchCollection match = System.Text.RegularExpressions.Regex.Matches(nestedQuery, @"SELECT\s(.*?)\s+FROM", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            if (match.Count != 1)
                return new string[0];

            System.Text.RegularExpressions.GroupCollection groups = match[0].Groups;
            if (groups.Count != 2)
                return new string[0];

            string[] names = groups[1].Value.Trim().Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < names.Length; i++)
                names[i] = names[i].Trim();

            return names;
        }
    }
}
