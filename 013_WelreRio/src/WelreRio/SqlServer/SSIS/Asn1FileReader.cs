/*
 * Decodes an ASN.1 file with a BER, CER or DER decoder chosen from its extension, then either
 * returns the decoder's schema text or turns the decoded values into rows. ReadData flattens the
 * data tree and the structure tree depth-first and copies group names from the structure onto the
 * data leaves. It then cuts the leaves into one chunk per record each time the first leaf's name
 * recurs, and builds one DataFileRow per chunk. Leaves at the shallowest level become plain
 * columns. Each deeper level becomes a nested column of sub-rows whose column names are prefixed
 * with group names taken from the first row.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System.Collections.Generic;
    using System.Linq;
    using LitJson;
    using System;
    using System.IO;

    /// <summary>
    /// Nothing is cached between calls: each reading method decodes the file again from filePath.
    /// </summary>
    internal sealed class Asn1FileReader : IDataFileReader
    {
        /// <summary>
        /// Set once by the constructor; the schema and format methods check that the file exists,
        /// but ReadData does not.
        /// </summary>
        private readonly string filePath;

        public string ExtractLegacySchemaFromFile(SchemaExtractOptions options)
        {
            if (!File.Exists(filePath))
            {
                return string.Empty;
            }

            // options.Options must be an Asn1EncodingType name, because DeserializeAsn1File parses
            // it with Enum.Parse.
            var asn1DecodeResult = DeserializeAsn1File(options.Options);

            // ExtractSchemaNodes asks for the metadata schema; the output schema is returned only
            // when IsForVisualPurposes is true.
            return options.IsForVisualPurposes ? asn1DecodeResult.OutputSchema : asn1DecodeResult.MetadataSchema;
        }

        public List<SchemaNode> ExtractSchemaNodes()
        {
            // Takes the text after the last dot, so "cert.p7.der" gives "der"; a path with no dot
            // yields the whole path.
            var asn1FileFormat = filePath.Split('.').LastOrDefault();

            // "der" upper-cases to DER and parses; an extension that is not an Asn1EncodingType
            // name falls back to BER.
            var encodingType = Enum.TryParse(asn1FileFormat.ToUpper(), out Asn1EncodingType decodingOptions) ? decodingOptions : Asn1EncodingType.BER;

            // The metadata schema text is parsed as JSON into legacy elements before conversion.
            var legacyElements = JsonMapper.ToObject<List<LegacySchemaElement>>(ExtractLegacySchemaFromFile(new SchemaExtractOptions { Options = encodingType.ToString(), IsForVisualPurposes = false }));

            var schemaNodes = BaseFileHelper.ConvertLegacyElementsToSchemaNodes(legacyElements);

            // Parent links are set after conversion and before the list is returned.
            SchemaNode.SetParent(schemaNodes);
            return schemaNodes;
        }

        public bool IsFileInCorrectFormat()
        {
            if (!File.Exists(filePath))
            {
                return false;
            }

            var fileExtension = Path.GetExtension(filePath);
            var isExtensionCorrect = new List<string>
            {
                ".DER",
                ".BER",
                ".CER",
                ".ASN",
                ".ASN1",
                ".P7B",
                ".P7C"
            };

            // Path.GetExtension keeps the dot and only the last extension, and upper-casing makes
            // the match case-insensitive, so "x.Asn1" passes. The reading methods decode any
            // accepted extension that is not an Asn1EncodingType name as BER.
            return isExtensionCorrect.Contains(fileExtension.ToUpperInvariant());
        }

        public IEnumerable<DataFileRow> ReadData()
        {
            // Uses the same extension-to-decoder rule as ExtractSchemaNodes.
            var asn1FileFormat = filePath.Split('.').LastOrDefault();
            var encodingType = Enum.TryParse(asn1FileFormat.ToUpper(), out Asn1EncodingType decodingOptions) ? decodingOptions : Asn1EncodingType.BER;

            var deserializedResult = DeserializeAsn1File(encodingType.ToString());

            var asn1Metadata1 = new List<Asn1Metadata>();
            asn1Metadata1.Add(deserializedResult.Data);
            var exploredArray = GetSingleMetadataResult(asn1Metadata1);

            // Drops Sequence and SequenceOf containers. The query is lazy over a list of shared
            // objects, so every later enumeration sees the group names set below.
            var exploredArray1 = exploredArray.Where(z => z.Type != "SequenceOf" && z.Type != "Sequence");

            var asn1Metadata = new List<Asn1Metadata>();
            asn1Metadata.Add(deserializedResult.Structure);


            // The flattened structure serves only as a lookup of group names by field name.
            var exploredStructure = GetSingleMetadataResult(asn1Metadata);

            List<List<Asn1MetadataSummarized>> chunks = new List<List<Asn1MetadataSummarized>>();

            foreach (var item in exploredArray1)
            {
                // Uses the first structure entry with the same name; a data entry with no match
                // keeps its own group name.
                var fieldsWithGroupName = exploredStructure
                    .FirstOrDefault(z => z.Name == item.Name);
                if (fieldsWithGroupName != null) { item.GroupName = fieldsWithGroupName.GroupName; }
            }

            // The first leaf's name marks the start of a record. For example, leaves A,B,C,A,B,C
            // become the chunks [A,B,C] and [A,B,C]. The first leaf always opens a chunk, so the
            // Add below always has a list.
            string breakpoint = exploredArray1.FirstOrDefault().Name;

            for (int i = 0; i < exploredArray1.Count(); i++)
            {
                var inputItem = exploredArray1.ElementAtOrDefault(i);
                Asn1MetadataSummarized item = new Asn1MetadataSummarized
                {
                    Name = inputItem.Name,
                    Type = inputItem.Type,
                    Level = inputItem.Level,
                    GroupName = inputItem.GroupName,
                    Value = inputItem.Value
                };

                if (inputItem.Name == breakpoint)
                {
                    chunks.Add(new List<Asn1MetadataSummarized> { item });
                    continue;
                }

                chunks.LastOrDefault().Add(item);
            }

            // Creates all basic fields and its levels (starts from root level).
            List<DataFileRow> result = new List<DataFileRow>();

            List<string> levelAwareSchema = new List<string>();

            // The shallowest leaf level decides which fields are plain columns; every deeper leaf
            // is nested.
            var minLevel2 = exploredArray1.Min(item => item.Level);

            foreach (var chunk in chunks)
            {
                DataFileRow singleRow = new DataFileRow();

                var basicFields = new List<DataFileField>();
                singleRow.DataFields = new List<DataFileField>();

                foreach (var i in chunk.Where(z => z.Level == minLevel2))
                {

                    basicFields.Add(new DataFileField
                    {
                        Name = i.Name,
                        ColumnName = i.Name,
                        Value = i.Value
                    });
                    singleRow.DataFields.Add(basicFields.LastOrDefault());
                }


                // Groups the deeper leaves by level. The lazy GroupBy is re-run on each Count and
                // ElementAtOrDefault, and it orders groups by where each level first appears in
                // the chunk.
                var complexSubFields = chunk.Where(z => z.Level > minLevel2).GroupBy(item => item.Level);

                for (int i = 0; i < complexSubFields.Count(); i++)
                {
                    var key = complexSubFields.ElementAtOrDefault(i).FirstOrDefault().GroupName;
                    // The schema is filled only while no row has been added, that is, from the
                    // first chunk. Later rows reuse those names by position j.
                    if (!result.Any())
                    {
                        levelAwareSchema.Add(key);
                    }
                }

                for (int j = 0; j < complexSubFields.Count(); j++)
                {
                    var key = complexSubFields.ElementAtOrDefault(j).Key;
                    var subGroup = complexSubFields.ElementAtOrDefault(j);

                    var currentKey = subGroup.FirstOrDefault().GroupName;

                    // The sub-rows built below are appended through DataFields.Last(), so nothing
                    // else may be added to singleRow between this line and that append.
                    singleRow.DataFields.Add(new DataFileField
                    {
                        Name = levelAwareSchema.ElementAtOrDefault(j),
                        ColumnName = levelAwareSchema.ElementAtOrDefault(j),
                        Value = new List<DataFileRow>()
                    });

                    // Levels with smaller numbers than this one; their values are repeated into
                    // each sub-row.
                    var lowerLevelGroups = complexSubFields.Where(a => a.Key < key);
                    var subGroupsByName = subGroup.GroupBy(x => x.Name);
                    // The sub-row count is the occurrence count of the first name at this level,
                    // and occurrence k of every name forms sub-row k.
                    var items = subGroupsByName.FirstOrDefault().Count();

                    for (int k = 0; k < items; k++)
                    {
                        DataFileRow dataFileRowSubFields = new DataFileRow();
                        dataFileRowSubFields.DataFields = new List<DataFileField>();

                        foreach (var nameGroup in subGroupsByName)
                        {
                            var subField = nameGroup.ElementAtOrDefault(k);

                            for (int l = 0; l < levelAwareSchema.Count(); l++)
                            {
                                // Each value is written once per schema name. With schema [G1,G2]
                                // and field X, the columns are G1-X and G2-X, both holding the
                                // same value.
                                string columnNameWithIndex = $"{levelAwareSchema.ElementAtOrDefault(l)}-{subField.Name}";

                                dataFileRowSubFields.DataFields.Add(new DataFileField
                                {
                                    Name = columnNameWithIndex,
                                    ColumnName = columnNameWithIndex,
                                    Value = subField.Value
                                });
                            }
                        }

                        foreach (var lowerLevelGroup in lowerLevelGroups)
                        {
                            foreach (var nameGroup in lowerLevelGroup.GroupBy(x => x.Name))
                            {
                                var lowerField = nameGroup.ElementAtOrDefault(k);
                                // Group names of this level and the levels above it, in group
                                // order.
                                var groupNames = complexSubFields.Where(a => a.Key <= key).Select(a => a.FirstOrDefault().GroupName);

                                for (int l = 0; l < levelAwareSchema.Count(); l++)
                                {
                                    string endLimit = levelAwareSchema.ElementAtOrDefault(l);
                                    // With groupNames [G1,G2,G3], currentKey G3 and endLimit G1,
                                    // the forward pass gives [G1] and the backward pass gives
                                    // [G3,G2,G1]. The longer list wins, and ties go to the
                                    // backward one.
                                    var forwardKeys = GetSubList(groupNames.ToList(), currentKey, endLimit);
                                    var backwardKeys = GetSubList(groupNames.Reverse().ToList(), currentKey, endLimit);
                                    var keys = forwardKeys.Count() <= backwardKeys.Count() ? backwardKeys : forwardKeys;

                                    // Every ordering of the keys becomes a column name, so three
                                    // keys give six columns for one value, and no keys give none.
                                    var permutations = permutateKeys(keys.ToList());

                                    if (permutations.Any())
                                    {
                                        foreach (var permutation in permutations)
                                        {
                                            string columnNameWithIndex = string.Join("-", permutation) + "-" + lowerField.Name;

                                            dataFileRowSubFields.DataFields.Add(new DataFileField
                                            {
                                                Name = columnNameWithIndex,
                                                ColumnName = columnNameWithIndex,
                                                Value = lowerField.Value
                                            });
                                        }
                                    }
                                }
                            }
                        }

                        (singleRow.DataFields.Last().Value as List<DataFileRow>).Add(dataFileRowSubFields);
                    }            
                }

                result.Add(singleRow);
            }


            return result;
        }




        public Asn1FileReader(string filePath)
        {
            this.filePath = filePath;
        }


        private IEnumerable<Asn1MetadataSummarized> GetSingleMetadataResult(IEnumerable<Asn1Metadata> result)
        {
            var r = new List<Asn1MetadataSummarized>();

            // Walks only the first element's Fields; the root element itself is never emitted.
            ExploreSingleLevel(result.FirstOrDefault().Fields, ref r);

            return r;
        }

        /// <summary>
        /// Pre-order walk: each entry is appended before its children, with Level one higher than
        /// the stored level.
        /// </summary>
        private void ExploreSingleLevel(IEnumerable<Asn1Metadata> inputData, ref List<Asn1MetadataSummarized> result)
        {
            if (inputData != null && inputData.Any())
            {
                foreach (var item in inputData)
                {
                    // The entry appended last is the container only for a first child. A null
                    // group name is inherited only when that last entry is a Sequence or
                    // SequenceOf, so a sibling that follows a plain value keeps null.
                    var previousParent = result.LastOrDefault();
                    var groupName = item.GroupName;

                    if (item.GroupName == null)
                    {
                        if (previousParent?.Type == "Sequence" || previousParent?.Type == "SequenceOf")
                        {
                            groupName = previousParent.GroupName;
                        }
                    }

                    result.Add(new Asn1MetadataSummarized
                    {
                        Name = item.Name,
                        Type = item.Type,
                        GroupName = groupName,
                        Value = item.Value,
                        Level = item.Level + 1
                    });
                    this.ExploreSingleLevel(item.Fields, ref result);
                }
            }
        }

        private Asn1DecodeResult DeserializeAsn1File(string v)
        {
            Asn1BaseDecoder decoder = null;

            // Enum.Parse throws ArgumentException for text that is not a member name; members
            // other than BER, CER and DER fall to the BER default.
            var value = Enum.Parse(typeof(Asn1EncodingType), v);

            switch (value)
            {
                case Asn1EncodingType.BER:
                    decoder = new Asn1BerDecoder();
                    break;
                case Asn1EncodingType.CER:
                    decoder = new Asn1CerDecoder();
                    break;
                case Asn1EncodingType.DER:
                    decoder = new Asn1DerDecoder();
                    break;
                default:
                    decoder = new Asn1BerDecoder();
                    break;
            }

            return decoder.Decode(this.filePath);
        }

        /// <summary>
        /// Returns all n! orderings. An empty list gives none, because permutate never reaches
        /// limit 1.
        /// </summary>
        private List<List<string>> permutateKeys(List<string> allKeys)
        {
            var result = new List<List<string>>();

            this.permutate(allKeys.Count, allKeys, result);

            return result;
        }

        /// <summary>
        /// Swaps each element into the last open slot, recurses on the rest, then swaps back so t
        /// is restored for the next i. Results are copies because t is reused. For example, [a,b]
        /// yields [b,a], then [a,b].
        /// </summary>
        private void permutate(int limit, List<string> t, List<List<string>> result)
        {
            if (limit == 1)
            {
                result.Add(new List<string>(t));
                return;
            }

            for (int i = 0; i < limit; i++)
            {
                this.swap(t, i, limit - 1);
                this.permutate(limit - 1, t, result);
                this.swap(t, i, limit - 1);
            }
        }

        private void swap(List<string> values, int startIndex, int endIndex)
        {
            string temp = values[startIndex];
            values[startIndex] = values[endIndex];
            values[endIndex] = temp;
        }

        /// <summary>
        /// Collects items from startLimit through endLimit, inclusive. If endLimit comes first, the
        /// result is just [endLimit]. If the two limits are equal, recording runs to the end of the
        /// input. If neither limit appears, the result is empty.
        /// </summary>
        private List<string> GetSubList(List<string> input, string startLimit, string endLimit)
        {
            List<string> subList = new List<string>();
            bool isRecording = false;
            foreach (var item in input)
            {
                if (item == startLimit)
                {
                    isRecording = true;
                }
                else if (item == endLimit)
                {
                    subList.Add(item);
                    isRecording = false;
                    break;
                }

                if (isRecording == true)
                {
                    subList.Add(item);
                }
            }

            return subList;
        }
    }
}
