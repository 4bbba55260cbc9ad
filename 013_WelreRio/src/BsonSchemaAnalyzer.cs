/*
 * Flattens BSON documents into named value paths and turns them into column metadata.
 * AnalyzeDocument walks a document recursively: nested documents contribute their leaf values
 * under dotted names, and arrays are registered as elements whose first document item is analyzed
 * into a separate child representative node. DeduceColumnsMetadata gathers the distinct paths of
 * all analyzed documents and maps each to a data type. GroupArrayRepresentatives then collects,
 * per array column, the child representatives found in each document.
 */
using MongoDB.Bson;
using MongoDB.Driver;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using WelreRio.SqlServer.SSIS;
using System.Collections.Generic;
using System.Linq;

internal static class BsonSchemaAnalyzer
{
    public static BsonDocumentNode AnalyzeDocument(BsonDocument document)
    {
        var repInfo = new BsonDocumentNode(document);

        DiscoverBsonElement(repInfo, document.Elements, string.Empty);

        return repInfo;
    }

    /// <summary>
    /// namePrefix accumulates parent names with dots, so {a:{b:1}} yields a single element named
    /// "a.b".
    /// </summary>
    static void DiscoverBsonElement(BsonDocumentNode repInfo, IEnumerable<BsonElement> elements, string namePrefix)
    {
        foreach (var element in elements)
        {
            if (element.Value.IsBsonArray)
            {
                var name = namePrefix + element.Name;
                var bsonArray = element.Value.AsBsonArray;
                // The array is registered as an element whether it is empty or not.
                var elementRepresentative = repInfo.AddElement(name, element);
                if (bsonArray.Count > 0)
                {
                    // Only the first item is inspected, so fields that appear only in later items
                    // of the array are not discovered.
                    var firstElement = bsonArray[0];
                    if (firstElement.IsBsonDocument)
                    {
                        var arrayBson = firstElement.AsBsonDocument;
                        var arrayRepresentative = repInfo.CreateArrayElementRepresentative(arrayBson, name, elementRepresentative);
                        // The child node starts from an empty prefix, so paths inside it are
                        // relative to the array item, not to the outer document.
                        DiscoverBsonElement(arrayRepresentative, arrayBson, string.Empty);
                    }
                    // Arrays of anything but BsonDocument are discarded.
                }
            }
            else if (element.Value.IsBsonDocument)
            {
                // A nested document adds no element of its own; only its leaf values and arrays
                // do.
                DiscoverBsonElement(repInfo, element.Value.AsBsonDocument.Elements, namePrefix + element.Name + ".");
            }
            else
            {
                repInfo.AddElement(namePrefix + element.Name, element);
            }
        }
    }

    // Deduce data type for MongoDB
    public static List<RefreshColumn> DeduceColumnsMetadata(List<BsonDocumentNode> documents, int stringLength)
    {
        var columns = new List<RefreshColumn>();

        var elements = documents.SelectMany(f => f.Elements.Select(j => j.Path))
                                .Distinct()
                                .ToArray();

        for (var i = 0; i < elements.Length; i++)
        {
            var elementName = elements[i];

            // The first document holding a value decides the type; values of other types in later
            // documents are not considered.
            var repInfo = documents.FirstOrDefault(k => k.HasValueFor(elementName));

            // If no element found in all documents, make it a string
            if (repInfo == null)
            {
                columns.Add(new RefreshColumn { Name = elementName, DataType = DataType.DT_WSTR, Length = stringLength });
                continue;
            }

            var value = repInfo.GetValue(elementName);

            var dt = DeduceType(value);

            // Only string columns carry a length; every other type gets zero.
            var rc = new RefreshColumn { Name = elementName, DataType = dt, Length = dt == DataType.DT_WSTR ? stringLength : 0 };

            // An ObjectId is not matched in DeduceType, so it becomes DT_WSTR and is marked with
            // this property.
            if (value.IsObjectId)
            {
                rc.AddCustomProperty(new PropertyDefinition { Name = "MONGODB_BSON_COLUMN", Value = "true" });
            }
            else if (dt == DataType.DT_NUMERIC)
            {
                // For DT_NUMERIC, we default to Precision 38, Scale 18, if the type is decimal.
                rc.Precision = 38;
                rc.Scale = 18;
            }

            columns.Add(rc);
        }

        return columns;
    }

    static DataType DeduceType(BsonValue bsonValue)
    {
        // Any value not matched below, such as a string or an ObjectId, falls back to DT_WSTR.
        var dt = DataType.DT_WSTR;
        if (bsonValue.IsBsonArray)
        {
            dt = DataType.DT_NTEXT;
        }
        else if (bsonValue.IsBsonDateTime)
        {
            dt = DataType.DT_DBTIMESTAMP;
        }
        else if (bsonValue.IsDouble)
        {
            dt = DataType.DT_R8;
        }
        else if (bsonValue.IsBoolean)
        {
            dt = DataType.DT_BOOL;
        }
        else if (bsonValue.IsInt32 || bsonValue.IsInt64)
        {
            // Both integer widths map to DT_I8, so one column can hold either.
            dt = DataType.DT_I8;
        }
        else if (bsonValue.IsDecimal128)
        {
            dt = DataType.DT_NUMERIC;
        }
        else if (bsonValue.IsGuid)
        {
            dt = DataType.DT_GUID;
        }
        else if (bsonValue.IsBsonBinaryData)
        {
            dt = DataType.DT_IMAGE;
        }

        return dt;
    }

    public static Dictionary<string, List<BsonDocumentNode>> GroupArrayRepresentatives(string[] arrayColumns, List<BsonDocumentNode> documents)
    {
        var res = new Dictionary<string, List<BsonDocumentNode>>();

        foreach (var arrayColumn in arrayColumns)
        {
            var arrayRepresentatives = new List<BsonDocumentNode>();
            foreach (var document in documents)
            {
                // Documents without a representative for this column are skipped, so the list can
                // end up empty.
                var arrayRepInfo = document.GetChildArrayRepresentative(arrayColumn);
                if (arrayRepInfo != null)
                {
                    arrayRepresentatives.Add(arrayRepInfo);
                }
            }

            // A name repeated in arrayColumns makes Add throw, since the key already exists.
            res.Add(arrayColumn, arrayRepresentatives);
        }

        return res;
    }
}
