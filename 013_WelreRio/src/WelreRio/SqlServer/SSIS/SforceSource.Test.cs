using WelreRio.Sforce;
using WelreRio.Sforce.Service;
using LitJson;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;

namespace WelreRio.SqlServer.SSIS
{
    public partial class SforceSource
    {
        public string GetQueryStatement()
        {
            string query = string.Empty;

            switch (InputType)
            {
                case InputTypes.Object:
                    string fields = string.Empty;
                    var output = ComponentMetaData.OutputCollection[0];
                    int outputColumnsCount = output.OutputColumnCollection.Count;
                    for (int i = 0; i < outputColumnsCount; i++)
                    {
                        var outputColumn = output.OutputColumnCollection[i];
                        if (outputColumn.ExternalMetadataColumnID != 0)
                        {
                            var esColumn = output.ExternalMetadataColumnCollection.GetObjectByID(outputColumn.ExternalMetadataColumnID);
                            if (!string.IsNullOrEmpty(fields))
                                fields += ", ";
                            // Only columns mapped to external metadata are selected, so the SOQL
                            // follows the current output layout.
                            fields += esColumn.Name;
                        }
                    }
                    // The filter is appended as a WHERE clause and is not validated or escaped.
                    query = string.Format(Consts.ObjectQueryFormat, fields, Object);
                    if (!string.IsNullOrEmpty(Filter))
                        query += string.Format(Consts.WhereByFormat, Filter);
                    break;

                case InputTypes.Statement:
                    query = Statement;
                    break;

                default:
                    throw new Exception(string.Format(Res.Common.UnhandledType_1P, InputType));
            }

            return query;
        }


        public List<Tuple<string, Field>> GetQueryResultFields(QueryResult qr)
        {
            var result = new List<Tuple<string, Field>>();

            // Metadata cannot be inferred from zero rows, so an empty sample is an error.
            if (qr.records == null || qr.records.Length == 0)
                throw new Exception(Res.SforceSource.NoMetadataZeroSoqlResults);

            // In case of polimorphic query the record with most non-empty fields is used to collect metadata
            sObject record = qr.records[0];

            bool polimorphicQuery = string.Equals(qr.records[0].type, Consts.ResultTypeReturnedForPolymorphicQuery, StringComparison.OrdinalIgnoreCase);

            var objectNameHelper = new SObjectsMetadataCache(_bind);
            // 0) Determine FROM clause objects for the possibility that fields look like relationship (there might be collision)
            objectNameHelper.FromClauseObjectNames = GetTablesInFromClause(Statement);

            int count = 0;
            if (polimorphicQuery)
            {
                foreach (var xx in qr.records)
                {
                    int number = xx.Any.Count(c => !c.IsEmpty);
                    if (number > count)
                    {
                        record = xx;
                        count = number;

                        // All fields are filled, so no later record can have more.
                        if (count == xx.Any.Length) // we cannot find more
                            break;
                    }
                }
            }

            // 1) Read metadata fo outer object (or outer part of the query)
            // Same call for nested and non-nested objects since the type is encoded per field, not per row
            foreach (XmlElement element in record.Any)
            {
                if (IsNestedQueryNode(element))
                {
                    // SOQL syntax prevents parent node to be null, so no need to check
                    var children = FlattenComplexField(objectNameHelper, element, element.LocalName);
                    result.AddRange(children);
                }
                else
                {
                    // For relational non-nested queries we will have to obtain field information later on first row
                    // since describe() does not return field type for relational queries
                    MatchCollection returnedFields = GetFieldsOfRelatedObject(Statement, element.LocalName);

                    // Dotted relationship fields are typed from the parent object's describe
                    // result. Polymorphic results skip this because the related type varies by
                    // row.
                    if (!polimorphicQuery && 0 < returnedFields.Count)
                    {
                        foreach (var relatedField in returnedFields)
                        {
                            string field = relatedField.ToString();
                            string[] split = field.Split(new[] { '.' });

                            var relationFieldInfo = GetFieldForRelatedObject(objectNameHelper, split[0], split[1], element);
                            result.Add(new Tuple<string, Field>(field, relationFieldInfo));
                        }
                    }
                    else
                    {
                        // Plain fields are typed from the record's own object type.
                        result.Add(new Tuple<string, Field>(element.LocalName, GetFieldForRelatedObject(objectNameHelper, record.type, element.LocalName, element)));
                    }
                }
            }
            return result;
        }
    }
}
