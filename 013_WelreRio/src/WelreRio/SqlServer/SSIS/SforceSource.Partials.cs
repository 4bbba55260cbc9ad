/*
 * Holds static helpers that inspect and rewrite SOQL text with regular expressions, and that turn
 * SOAP result XML nodes into column strings. The SOQL helpers split a statement on patterns from
 * Consts to find the select list, the FROM objects and nested queries, and to decide where a LIMIT
 * can go. ReinitializeMetaData and LoadFirstRows call them at design time, and
 * IsSoqlSupportedInBulk is called from Validate. GetFieldValue and GetComplexFieldJSONValue run
 * for each row: OutputProcessor passes in a record element and the external column name split on
 * '.'.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using WelreRio.Sforce;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using WelreRio.Sforce.Service;
using System.Reflection;
using System.Text.RegularExpressions;
using LitJson;
using System.Globalization;
using System.Linq;
using Microsoft.SqlServer.Dts.Pipeline;

namespace WelreRio.SqlServer.SSIS
{
	partial class SforceSource
	{
		/// <summary>
		/// Inserts the object name into Consts.FieldsPatternFormat and returns every
		/// case-insensitive match in the query. GetQueryResultFields splits each match on '.' and
		/// reads both halves, so each match must hold a relationship part and a field part.
		/// </summary>
		internal static MatchCollection GetFieldsOfRelatedObject(string query, string objectName)
		{
			string pattern = string.Format(Consts.FieldsPatternFormat, objectName);
			return Regex.Matches(query, pattern, RegexOptions.IgnoreCase);
		}

		/// <summary>
		/// columnName is an external column name split on '.'. The caller has already picked
		/// element by columnName[0], so only parts 1 and later are walked. A path that cannot be
		/// followed gives an empty string, not null.
		/// </summary>
		internal static string GetFieldValue(XmlNode element, string[] columnName)
		{
			string result = string.Empty;
			if (columnName.Length > 1)
				element = GetChildElement(element, columnName);

			if (element != null)
			{
				// No type attribute, or a type other than the two special ones, gives the plain
				// InnerText. The XML type gives OuterXml, which includes the element's own tag.
				// The JSON type gives a flat object built from the element's children.
				var typeAttribute = element.Attributes[Consts.TypeAttrName];
				if (typeAttribute == null)
				{
					result = element.InnerText;
				}
				else if (typeAttribute.Value.Equals(Consts.SoapTypeXml))
				{
					result = element.OuterXml;
				}
				else if (typeAttribute.Value.Equals(Consts.SoapTypeJson))
				{
					result = GetComplexFieldJSONValue(element);
				}
				else
				{
					result = element.InnerText;
				}
			}
			return result;
		}

		/// <summary>
		/// Writes each direct child as one property of a single JSON object, in document order. A
		/// child whose nil attribute equals Consts.TrueValue becomes JSON null. Latitude and
		/// Longitude are parsed as doubles with the invariant culture, so "47.5" becomes the number
		/// 47.5 and non-numeric text throws FormatException. Every other child is written as its
		/// InnerText string, so anything deeper is collapsed into text.
		/// </summary>
		internal static string GetComplexFieldJSONValue(XmlNode element)
		{
			StringBuilder builder = new StringBuilder();
			LitJson.JsonWriter writer = new JsonWriter(builder);

			writer.WriteObjectStart();
			foreach (XmlNode node in element.ChildNodes)
			{
				writer.WritePropertyName(node.Name);
				var attr = node.Attributes[Consts.XsiNil];

				if (attr != null && attr.Value == Consts.TrueValue) //JSON does not support proper nulls
					writer.Write((string)null);
				else if(node.Name == Consts.Latitude || node.Name == Consts.Longitude)
					writer.Write(double.Parse(node.InnerText, CultureInfo.InvariantCulture));
				else
					writer.Write(node.InnerText);
			}
			writer.WriteObjectEnd();

			return builder.ToString();
		}

		/// <summary>
		/// Only statements that IsSoqlSortable accepts are changed; any other statement comes back
		/// as it was.
		/// </summary>
		internal static string AddStatementLimit(string soql, int limit)
		{
			// Don't add limit on non select statements
			if (!IsSoqlSortable(soql))
				return soql;

			// Tries the Consts.GroupBy split first and the OrderByClause split only when that
			// finds nothing. Exactly two parts puts the limit between them. One part, or three or
			// more, appends the limit at the end.
			var parts = Regex.Split(soql, Consts.GroupBy, RegexOptions.IgnoreCase);
			if (parts.Length == 1)
				parts = Regex.Split(soql, Consts.OrderByClause, RegexOptions.IgnoreCase);

			if (parts.Length == 2)
				soql = parts[0] + string.Format(Consts.LimitFormat, limit) + parts[1];
			else
				soql = soql + string.Format(Consts.LimitFormat, limit);

			return soql;
		}

		/// <summary>
		/// Returns null when Consts.From does not split the query. Otherwise parts[1] must start
		/// with Consts.FromKeyword, because that many characters are cut from its front.
		/// </summary>
		internal static string[] GetTablesInFromClause(string query)
		{
			query = Regex.Replace(query, Consts.FromClauseCleanupPattern, string.Empty);
			string[] parts = Regex.Split(query, Consts.From, RegexOptions.IgnoreCase);
			if (parts.Length == 1)
				return null;

			string fromPart = parts[1].Trim().Substring(Consts.FromKeyword.Length).Trim();
			string[] endKeywords = new string[] { Consts.FromEndKeyword1, Consts.FromEndKeyword2, Consts.FromEndKeyword3, Consts.AggregateFunctionName, Consts.FromEndKeyword4 };
			string[] endPhrases = new string[] { Consts.FromEndPhrase1, Consts.FromEndPhrase2, Consts.FromEndPhrase3 };
			// Splitting on an empty separator array breaks on any whitespace. Each word is
			// upper-cased before it is compared, so the end keywords and end phrases only match if
			// they are upper-case.
			string[] words = fromPart.Split(new char[0], StringSplitOptions.RemoveEmptyEntries);

			var tables = new List<string>();
			for (int i = 0; i < words.Length; i++)
			{
				if (endKeywords.Contains(words[i].ToUpper()))
					break;

				if (words.Length - 1 > i)
				{
					string phrase = string.Concat(words[i].ToUpper(), Consts.WordSeparator, words[i + 1].ToUpper());
					if (endPhrases.Contains(phrase))
						break;
				}

				// A word such as "A,B" yields two trimmed names once it is split on FieldSplitter,
				// so comma-joined objects are each returned.
				tables.AddRange(words[i].Split(new[] { Consts.FieldSplitter }, StringSplitOptions.RemoveEmptyEntries).Select(t => t.Trim()));
			}

			return tables.ToArray();
		}

		/// <summary>
		/// Returns true only for a statement that starts with Consts.Select (compared upper-cased)
		/// and whose select list, split on ',', has an item holding both ChildQueryBegin and
		/// ChildQueryEnd. LoadFirstRows uses this to pick a larger sample size.
		/// </summary>
		private static bool HasNestedQuery(string soql)
		{
			if (!soql.ToUpper().StartsWith(Consts.Select))
				return false;

			string[] parts = Regex.Split(soql, Consts.From, RegexOptions.IgnoreCase);
			if (parts.Length == 1)
				return false;

			foreach (string col in parts[0].Substring(Consts.Select.Length).Split(','))
				if (col.Contains(Consts.ChildQueryBegin) && col.Contains(Consts.ChildQueryEnd))
					return true;

			return false;
		}

		internal static bool IsSoqlSortable(string soql)
		{
			// Trim to remove empty space that may be at the beginning/end
			soql = soql.Trim();

			// return if it is not a select statement
			if (!soql.ToUpper().StartsWith(Consts.Select))
				return false;

			// Any match of Consts.WhereCheck stops a limit from being added at all.
			if (Regex.IsMatch(soql, Consts.WhereCheck, RegexOptions.IgnoreCase))
				return false;

			// Get the part between select and FROM
			string[] parts = Regex.Split(soql, Consts.From, RegexOptions.IgnoreCase);
			if (parts.Length == 1)
				return false;
			string selectPart = parts[0].Substring(Consts.Select.Length);

			bool containsSubquery = false;
			bool containsNonSubquery = false;

			// Check for subqueries
			foreach (string col in selectPart.Split(','))
				// there could be a nested query in this part of the statement
				if (col.Contains(Consts.ChildQueryBegin) && col.Contains(Consts.ChildQueryEnd))
					containsSubquery = true;
				else
					containsNonSubquery = true;

			// Trace for the select items: none containing a subquery gives true; only subqueries
			// gives false; a mix gives true only when Consts.OrderByCheck matches. For example,
			// items "Id" and "Name" have no child markers, so the result is true.
			if (!containsNonSubquery)
				return false;

			if (!containsSubquery)
				return true;

			return Regex.IsMatch(soql, Consts.OrderByCheck, RegexOptions.IgnoreCase);
		}

		/// <summary>
		/// Checks for Bulk-SOQL compatibility
		/// Only simple statements and fields can be supported by bulk API
		/// </summary>
		/// <param name="statement"></param>
		/// <param name="failedFunction">Name of the function not supported in bulk API</param>
		/// <returns></returns>
		internal static bool IsSoqlSupportedInBulk(string statement, out string failedFunction)
		{
			failedFunction = string.Empty;

			// Each TableNameRegEx match counts as one table reference. Zero matches report
			// MissingFrom and two or more report NestedSoqlConstruct, the same checks PreExecute
			// applies before it opens a bulk job.
			var FromClauses = GetValidTableNamesInSQLQuery(statement);

			if (FromClauses.Count == 0)
			{
				failedFunction = Consts.MissingFrom;
				return false;
			}
			if (1 < FromClauses.Count)
			{
				failedFunction = Consts.NestedSoqlConstruct;
				return false;
			}

			var funcmap = new Dictionary<string, string>();
			funcmap.Add(Consts.AggregateFunctionName, Consts.AggregateFunctionPattern);
			funcmap.Add(Consts.SkipDeletedFunctionName, Consts.SkipDeletedFunctionPattern);
			funcmap.Add(Consts.ConvertCurrencyFunctionName, Consts.ConvertCurrencyFunctionPattern);
			funcmap.Add(Consts.DateFieldsName, Consts.DateFieldsPattern);
			funcmap.Add(Consts.GeolocationName, Consts.GeolocationPattern);

			// The first pattern found while enumerating funcmap rejects the statement and reports
			// its key as the name of the unsupported construct.
			foreach (var kvp in funcmap)
				if (Regex.IsMatch(statement, kvp.Value, RegexOptions.IgnoreCase))
				{
					failedFunction = kvp.Key;
					return false;
				}

			return true;
		}

		private string GetHackIconLocation()
		{
			return Consts.HackIconLocation;
		}

		/// <summary>
		/// Starts at n = 1 because columnName[0] names element itself. At each level it takes the
		/// first child whose LocalName equals columnName[n], ignoring case, and it stops with null
		/// as soon as a level has no match. For ["Owner","Name"] it returns element's child named
		/// Name. It needs at least two parts, which GetFieldValue checks.
		/// </summary>
		private static XmlNode GetChildElement(XmlNode element, string[] columnName)
		{
			XmlNode temp = element;
			int n = 1;
			do
			{
				XmlNodeList ns = temp.ChildNodes;
				temp = null;
				foreach (XmlNode node in ns)
				{
					if (node.LocalName.Equals(columnName[n], StringComparison.OrdinalIgnoreCase))
					{
						temp = node;
						break;
					}
				}
				n++;
			} while (temp != null && n < columnName.Length);
			return temp;
		}

		/// <summary>
		/// Nested-query results carry their kind in the type attribute, so the check is made on
		/// each node rather than per row.
		/// </summary>
		private static bool IsNestedQueryNode(XmlNode node)
		{
			var typeAttribute = node.Attributes[Consts.TypeAttrName];
			return typeAttribute != null && typeAttribute.Value.Equals(Consts.SoapTypeNestedQuery);
		}

		/// <summary>
		/// Reads the XmlEnumAttribute name of each soapType member and compares it to name,
		/// ignoring case. An unknown name falls back to xsdstring. Indexing [0] requires every
		/// member to carry that attribute.
		/// </summary>
		private soapType GetSoapTypeFromName(string name)
		{
			soapType result = soapType.xsdstring;
			Type enumType = typeof(soapType);
			foreach (object val in Enum.GetValues(enumType))
			{
				var xa = (System.Xml.Serialization.XmlEnumAttribute)enumType.GetField(val.ToString()).GetCustomAttributes(typeof(System.Xml.Serialization.XmlEnumAttribute), true)[0];
				if (xa.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
				{
					result = (soapType)val;
					break;
				}
			}

			return result;
		}

		/// <summary>
		/// PreExecute uses the Value of the first match as the object name for the bulk job.
		/// </summary>
		private static MatchCollection GetValidTableNamesInSQLQuery(string query)
		{
			return Regex.Matches(query, Consts.TableNameRegEx, RegexOptions.IgnoreCase);
		}

		/// <summary>
		/// Returns a list of nested queries contained within parent. Children of children will be embedded (not returned separately)
		/// </summary>
		internal static string[] GetNestedQueries(string query)
		{
			var result = new List<string>();
			foreach (Match m in Regex.Matches(query, Consts.NestedQueryPattern, RegexOptions.IgnoreCase))
			{
				string nestedParentCandidate = m.Value.Trim();
				nestedParentCandidate = nestedParentCandidate.Substring(1, nestedParentCandidate.Length - 2).Trim();
				result.Add(nestedParentCandidate);
			}

			return result.ToArray();
		}

		// Not complete but do wirk for most queries
		internal static string[] GetFieldsFromNestedQuery(string query)
		{
			// Singleline lets the pattern span line breaks. Exactly one match with exactly one
			// capture group is required, because Groups also counts the whole match as group 0.
			// Any other shape returns an empty array, which ReinitializeMetaData treats as no
			// parent fields.
			MatchCollection parentFromFields = Regex.Matches(query, Consts.FlattenedParentPattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
			if (parentFromFields.Count != 1)
				return new string[] { };

			GroupCollection parentFromCandidates = parentFromFields[0].Groups;
			if (parentFromCandidates.Count != 2)
				return new string[] { };

			string[] parentFields = parentFromCandidates[1].Value.Trim().Split(new[] { Consts.FieldSplitter }, StringSplitOptions.RemoveEmptyEntries);
			for (int i = 0; i < parentFields.Length; i++)
				parentFields[i] = parentFields[i].Trim();

			return parentFields;
		}
	}
}
