/*
 * Decodes an ASN.1 file into a data tree, a structure tree and two JSON schemas for an SSIS
 * source. Decode makes one recursive pass over an AsnReader that builds a data tree of all values
 * and a structure tree. The structure tree stops growing once the first column name comes round
 * again in a new group. Decode then numbers tree levels, flattens the structure, drops repeated
 * columns, rebuilds a tree, names groups by level, and serialises an indented data layout and a
 * flat per-group schema. The fields carry state across the recursive calls and between these
 * steps, so group names must be set before the final schema is built.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.Formats.Asn1;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Text.RegularExpressions;

using MongoDB.Bson;
using MongoDB.Bson.IO;
#endregion


namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Implementation of the <see cref="Asn1BaseDecoder"/> for Microsoft decoding methods.
    /// </summary>
    public class Asn1MicrosoftDecoder : Asn1BaseDecoder
    {
        #region Fields

        /// <summary>
        /// Maps a tree level to the name of the first group whose fields sit at that level.
        /// SetGroupNamesRecursive fills it, each SetGroupsNames call clears it, and
        /// BuildFinalStructure reads it, throwing KeyNotFoundException for a level it lacks.
        /// </summary>
        private readonly Dictionary<Int32, String> trackedGroupNamesByLevel;
        /// <summary>
        /// Every tag peeked during the read, in order; its next-to-last entry tells whether the
        /// current primitive followed an object identifier. This is not the
        /// List&lt;Asn1Metadata&gt; parameter of the same name in the recursive reader.
        /// </summary>
        private List<Asn1Tag> fullStructureMetadata;
        /// <summary>
        /// Per-group count of primitive names: a first occurrence is stored as 0 and each repeat
        /// increments it. It is swapped for a fresh dictionary on entering a nested group and
        /// restored on leaving.
        /// </summary>
        private Dictionary<String, Int32> primitiveOccurenceByPrimitiveName;
        /// <summary>
        /// File-wide record of column names seen so far; a name already present counts as a repeat.
        /// </summary>
        private Dictionary<String, Int32> currentStructureMetadata;
        /// <summary>
        /// Must match an AsnEncodingRules member name, since Decode converts it by name with
        /// Enum.Parse, which throws ArgumentException otherwise.
        /// </summary>
        private readonly Asn1EncodingType encodingRules;

        /// <summary>
        /// True until the first Sequence or SetOf is met; that outermost container is unwrapped
        /// rather than made a group.
        /// </summary>
        private Boolean isInitialIteration;
        /// <summary>
        /// While true, nodes also go into the structure tree; once set false it stays false for the
        /// rest of the read.
        /// </summary>
        private Boolean isStructureBeingRecorded;
        /// <summary>
        /// Resolved name of the last object identifier, used as the column name of the primitive
        /// right after it.
        /// </summary>
        private String lastPrimitivePropertyName;
        /// <summary>
        /// Column name of the first primitive read; its reappearance as a group's first instance
        /// ends structure recording.
        /// </summary>
        private String firstColumnName;
        /// <summary>
        /// False after a Null tag, whose content GetPrimitiveValue leaves unread, so the reader
        /// must skip it with ReadEncodedValue.
        /// </summary>
        private Boolean isPrimitiveValueRead;

        #endregion Fields

        #region Initialization code

        /// <summary>
        /// <b>Initializes a new instance of the <see cref="Asn1MicrosoftDecoder"/> class.</b>
        /// </summary>
        /// <param name="asn1EncodingType">The encoding type.</param>
        protected Asn1MicrosoftDecoder(Asn1EncodingType asn1EncodingType)
        {
            this.encodingRules = asn1EncodingType;
            this.trackedGroupNamesByLevel = new Dictionary<Int32, String>();
        }

        #endregion Initialization code

        #region Overriden methods

        /// <inheritdoc />
        public override Asn1DecodeResult Decode(String filePath)
        {
            //Encoding rules.
            AsnEncodingRules rules = (AsnEncodingRules)Enum.Parse(typeof(AsnEncodingRules), this.encodingRules.ToString());

            //Content in bytes.
            Byte[] contentInBytes = File.ReadAllBytes(filePath);

            AsnReader reader = new AsnReader(contentInBytes, rules);
            (IEnumerable<Asn1Metadata> data, IEnumerable<Asn1Metadata> structure) = this.SetDataAndStructureObjects(reader);
            List<Asn1Metadata> lastOutputedDataResult = structure.ToList();
            // Levels are numbered from 0 at each root; the summarizing and rebuilding steps below
            // depend on them, so this must come first.
            this.InitializeGroup(data?.FirstOrDefault());
            this.InitializeGroup(lastOutputedDataResult?.FirstOrDefault());
            // Repeated columns are dropped from the flattened structure, then a tree is rebuilt;
            // the rebuilt list holds the level-1 nodes, not the root.
            IEnumerable<Asn1MetadataSummarized> summarizedStructure = this.GetSummarizedStructure(lastOutputedDataResult);
            IEnumerable<Asn1Metadata> effectiveStructure = this.BuildEffectiveStructure(summarizedStructure.ToList());
            // Both calls clear the level-name map first, so the names later read by
            // BuildFinalStructure come from the effective structure alone.
            this.SetGroupsNames(data?.FirstOrDefault());
            this.SetGroupsNames(effectiveStructure?.FirstOrDefault());
            // The data layout mirrors the effective tree as nested JSON.
            String dataDisplayFormat = this.GetJson(this.AdjustMetadataToFinalFormat(effectiveStructure));
            // The schema flattens the same tree into one SetOf group per level plus the shallowest
            // primitives.
            IEnumerable<Asn1MetadataOutput> schemaDefinition = this.BuildFinalStructure(effectiveStructure);
            String metadataDisplayFormat = this.GetJson(schemaDefinition);

            // Only the data layout JSON is post-processed; the metadata schema is returned as
            // serialised.
            return new Asn1DecodeResult
            {
                Data = data.FirstOrDefault(),
                Structure = effectiveStructure.FirstOrDefault(),
                OutputSchema = this.EditJsonString(dataDisplayFormat, true),
                MetadataSchema = this.EditJsonString(metadataDisplayFormat, false)
            };
        }

        /// <summary>
        /// Removes every repeat of a primitive name, together with the run of group nodes just
        /// before that repeat, so each column keeps only its first place. Example: flat [Complex,
        /// x, y, Complex, x, y]: at index 4 x is a repeat, so it and the Complex at index 3 are
        /// excluded, and the walk stops at y. At index 5 y is excluded and the walk stops at x,
        /// leaving [Complex, x, y].
        /// </summary>
        private IEnumerable<Asn1MetadataSummarized> GetSummarizedStructure(IEnumerable<Asn1Metadata> metadataToSummarize)
        {
            IEnumerable<Asn1MetadataSummarized> summarized = this.GetFlattenedStructure(metadataToSummarize);
            Dictionary<String, Int32> controlDictionary = new Dictionary<String, Int32>();
            List<Asn1MetadataSummarized> toExclude = new List<Asn1MetadataSummarized>();

            for (Int32 i = 0; i < summarized.Count(); i++)
            {
                Asn1MetadataSummarized element = summarized.ElementAtOrDefault(i);

                // Group nodes never count as repeats themselves; they are removed only by the
                // backward walk below.
                if ((element.Type == "SetOf") || (element.Type == "Complex"))
                {
                    continue;
                }

                if (!controlDictionary.ContainsKey(element.Name))
                {
                    controlDictionary.Add(element.Name, 1);
                    continue;
                }

                //If the control dictionary contains the same property, they are not added to the flattened list.
                //Also, the ones that are considered arrays to group their names are deleted from the flattened list.
                toExclude.Add(element);

                // Walks back until a primitive is met; index 0 is never reached, so the first
                // flattened node always stays.
                for (Int32 j = i - 1; j > 0; j--)
                {
                    Asn1MetadataSummarized previousElement = summarized.ElementAtOrDefault(j);

                    if (previousElement.Type != "SetOf" && previousElement.Type != "Complex")
                    {
                        break;
                    }

                    toExclude.Add(previousElement);
                }
            }

            //Modifies the flattened structure list to group the array elements.
            return summarized.Except(toExclude);
        }

        /// <summary>
        /// Rebuilds a tree from a pre-order flat list using each node's Level. Level-1 nodes become
        /// roots, and a deeper node is appended to the latest node seen one level up. A node with
        /// no earlier node at the level above is attached nowhere and is lost.
        /// </summary>
        private IEnumerable<Asn1Metadata> BuildEffectiveStructure(IEnumerable<Asn1MetadataSummarized> summarizedStructure)
        {
            List<Asn1Metadata> result = new List<Asn1Metadata>();
            Dictionary<Int32, Asn1Metadata> levelDictionary = new Dictionary<Int32, Asn1Metadata>();

            foreach (Asn1MetadataSummarized element in summarizedStructure)
            {
                Asn1Metadata metadata = this.MapToAsn1Metadata(element);

                if(element.Level == 1)
                {
                    result.Add(metadata);
                }
                else
                {
                    if(levelDictionary.TryGetValue(element.Level - 1, out Asn1Metadata levelAsn1Metadata))
                    {
                        if(levelAsn1Metadata.Fields == null)
                        {
                            levelAsn1Metadata.Fields = new List<Asn1Metadata>();
                        }

                        levelAsn1Metadata.Fields.Add(metadata);
                    }
                }

                // Recorded after attaching, so later nodes one level down hang beneath this one
                // until another node at this level takes its place.
                levelDictionary[element.Level] = metadata;
            }

            return result;
        }

        /// <summary>
        /// Fields stays null here; BuildEffectiveStructure creates the list when the first child
        /// arrives.
        /// </summary>
        private Asn1Metadata MapToAsn1Metadata(Asn1MetadataSummarized toMap)
        {
            return new Asn1Metadata
            {
                GroupName = toMap.GroupName,
                Name = toMap.Name,
                Type = toMap.Type,
                Value = toMap.Value,
                Level = toMap.Level,
                Fields = null
            };
        }

        /// <summary>
        /// Produces the flat metadata schema: one SetOf group for each level deeper than the
        /// shallowest primitive level, followed by the primitives of that shallowest level.
        /// Primitives are deduplicated by name, keeping the first in pre-order, before being
        /// grouped by level.
        /// </summary>
        private IEnumerable<Asn1MetadataOutput> BuildFinalStructure(IEnumerable<Asn1Metadata> structure)
        {
            IEnumerable<Asn1MetadataSummarized> lastFlattenedStructure;
            Int32 firstLevel; ;

            List<Asn1MetadataOutput> result = new List<Asn1MetadataOutput>();
            lastFlattenedStructure = this.GetFlattenedStructure(structure)
                .Where(element => element.Type != "Complex" && element.Type != "SetOf")
                .GroupBy(element => element.Name)
                .Select(group => group.FirstOrDefault());

            lastFlattenedStructure = lastFlattenedStructure.OrderBy(element => element.Level);
            // The shallowest level holding a primitive; FirstOrDefault must find one, as its Level
            // is read directly.
            firstLevel = lastFlattenedStructure.FirstOrDefault().Level;
            IEnumerable<IGrouping<Int32, Asn1MetadataSummarized>> groupedByGroupLevel = lastFlattenedStructure.Where(element => element.Level > firstLevel).GroupBy(element => element.Level);

            //Builds a group for every level below the first one, including the fields of its parent levels.
            foreach (IGrouping<Int32, Asn1MetadataSummarized> currentLevel in groupedByGroupLevel)
            {
                // Group names come from the map filled by SetGroupsNames on the effective
                // structure.
                String groupName = this.trackedGroupNamesByLevel[currentLevel.Key];
                Asn1MetadataOutput metadataGroup = new Asn1MetadataOutput
                {
                    Name = groupName,
                    Type = "SetOf",
                    Fields = new List<Asn1MetadataOutput>()
                };

                foreach (Asn1MetadataSummarized item in currentLevel)
                {
                    metadataGroup.Fields.Add(new Asn1MetadataOutput
                    {
                        Name = item.Name,
                        Type = item.Type,
                        Fields = null
                    });
                }

                // Fields of each shallower group, but not of the first level, are copied in with a
                // dotted prefix made of the tracked names from that level up to the one above the
                // current. Example: with current level 4 and level 3 named G3, field f from level
                // 3 becomes G3.f.
                foreach (IGrouping<Int32, Asn1MetadataSummarized> element in groupedByGroupLevel.Where(element => element.Key < currentLevel.Key))
                {
                    String parentGroupName = string.Empty;

                    for (Int32 i = element.Key; i < currentLevel.Key; i++)
                    {
                        String currentGroupName = this.trackedGroupNamesByLevel[i];
                        parentGroupName += currentGroupName + ".";
                    }

                    foreach (Asn1MetadataSummarized item in element)
                    {
                        metadataGroup.Fields.Add(new Asn1MetadataOutput
                        {
                            Name = parentGroupName + item.Name,
                            Type = item.Type,
                            Fields = null
                        });
                    }
                }

                result.Add(metadataGroup);
            }

            //Adds the properties of the first level to the final schema.
            foreach (Asn1MetadataSummarized element in lastFlattenedStructure.Where(element => element.Level == firstLevel))
            {
                result.Add(new Asn1MetadataOutput
                {
                    Name = element.Name,
                    Type = element.Type,
                    Fields = null
                });
            }

            return result;
        }

        /// <summary>
        /// Pre-order, depth-first list of every node below the first root, leaving the root itself
        /// out; each group node comes before its fields.
        /// </summary>
        private IEnumerable<Asn1MetadataSummarized> GetFlattenedStructure(IEnumerable<Asn1Metadata> structure)
        {
            List<Asn1MetadataSummarized> result = new List<Asn1MetadataSummarized>();

            //Flattens the structure to get the column names, types, parent group names and values of each one.
            IEnumerable<Asn1Metadata> fields = structure.FirstOrDefault().Fields;
            GetFlattenedStructureRecursive(fields, ref result);
            return result;
        }

        /// <summary>
        /// Numbers levels from 0 at the given node; a null node is ignored.
        /// </summary>
        private void InitializeGroup(Asn1Metadata rootElement)
        {
            InitializeGroupRecursive(rootElement, 0);
        }

        /// <summary>
        /// The counter is local to this call and the level map is cleared first, so each call names
        /// groups afresh.
        /// </summary>
        private void SetGroupsNames(Asn1Metadata rootStructure)
        {
            Dictionary<String, Int32> groupNamesCounter = new Dictionary<String, Int32>();
            this.trackedGroupNamesByLevel.Clear();
            this.SetGroupNamesRecursive(rootStructure, Asn1Decoder.RootName, groupNamesCounter);
        }

        private String GetJson<T>(T dataToJson)
        {
            // Uses the MongoDB BSON JSON writer in strict mode, indented two spaces per level,
            // with the platform line break.
            return dataToJson.ToJson(new JsonWriterSettings { NewLineChars = Environment.NewLine, Indent = true, IndentChars = @"  ", OutputMode = JsonOutputMode.Strict });
        }

        private String EditJsonString(String toEdit, Boolean isDataSchema)
        {
            //This is required because json definitions are released as structs by .NET not as classes.
            if (isDataSchema)
            {
                // Removes every occurrence of this exact literal text.
                toEdit = toEdit.Replace("{\"$numberInt\":1}", string.Empty);
                // Removes a run of line breaks together with the single brace and comma after it.
                toEdit = Regex.Replace(toEdit, "[\r\n]+[{}],", "", RegexOptions.Multiline);
                // Strips leading whitespace from every line; since \s also matches line breaks,
                // blank lines vanish too.
                toEdit = Regex.Replace(toEdit, "^\\s+", String.Empty, RegexOptions.Multiline);
            }

            return toEdit;
        }
        #endregion Overriden methods

        #region Other private methods

        /// <summary>
        /// Reads the data and the structure of the ASN.1 content.
        /// </summary>
        private (IEnumerable<Asn1Metadata> data, IEnumerable<Asn1Metadata> structure) SetDataAndStructureObjects(AsnReader reader)
        {
            #region Initialize automatic fields
            // The shared collections are created on first use and cleared on every call, so a
            // reused decoder starts each file empty.
            if (this.fullStructureMetadata == null)
            {
                this.fullStructureMetadata = new List<Asn1Tag>();
            }

            if (this.currentStructureMetadata == null)
            {
                this.currentStructureMetadata = new Dictionary<String, Int32>();
            }

            if (this.primitiveOccurenceByPrimitiveName == null)
            {
                this.primitiveOccurenceByPrimitiveName = new Dictionary<String, Int32>();
            }

            this.fullStructureMetadata.Clear();
            this.currentStructureMetadata.Clear();
            this.primitiveOccurenceByPrimitiveName.Clear();
            #endregion Initialize automatic fields

            // Recording starts on, and the flags below are reset because the recursive reader
            // relies on them from its first tag.
            this.isStructureBeingRecorded = true;
            // root gathers every value, while fullStructureRoot gets only what is read while
            // recording is on.
            Asn1Metadata root = new Asn1Metadata { GroupName = Asn1Decoder.RootName, Name = Asn1Decoder.RootName, Type = "Complex", Value = null, Fields = new List<Asn1Metadata>() };
            Asn1Metadata fullStructureRoot = new Asn1Metadata { GroupName = Asn1Decoder.RootName, Name = Asn1Decoder.RootName, Type = "Complex", Value = null, Fields = new List<Asn1Metadata>() };
            this.lastPrimitivePropertyName = null;
            this.isInitialIteration = true;
            this.isPrimitiveValueRead = false;
            this.firstColumnName = null;
            this.SetDataAndStructureObjectsRecursive(reader, root.Fields, fullStructureRoot.Fields);

            // When there is more than one top-level structure entry, only the entry at index 1 is
            // removed.
            if (fullStructureRoot.Fields.Count() > 1)
            {
                fullStructureRoot.Fields.RemoveAt(1);
            }

            return (new List<Asn1Metadata> { root }, new List<Asn1Metadata> { fullStructureRoot });
        }

        /// <summary>
        /// Adjusts the metadata format to be shown, with degree of parenthood and sorted values.
        /// </summary>
        private IEnumerable<Asn1MetadataOutput> AdjustMetadataToFinalFormat(IEnumerable<Asn1Metadata> structure)
        {
            // Null or empty input gives null, so leaves serialise with null Fields rather than an
            // empty list.
            if (structure == null || !structure.Any())
            {
                return null;
            }

            return structure.Select(x => new Asn1MetadataOutput
            {
                Name = x.Name,
                Type = x.Type,
                Fields = this.AdjustMetadataToFinalFormat(x.Fields)?.ToList()
            });
        }

        /// <summary>
        /// Reads one primitive by its universal tag and returns it boxed; every branch except Null
        /// consumes the element.
        /// </summary>
        private Object GetPrimitiveValue(AsnReader reader, Asn1Tag tag)
        {
            Object result = null;

            if (tag == Asn1Tag.Boolean)
            {
                result = reader.ReadBoolean(tag);
            }
            else if (tag == Asn1Tag.Enumerated)
            {
                // ReadEnumeratedBytes yields big-endian two's-complement bytes, and reversing them
                // gives the little-endian order BigInteger expects. Example: 01 00 reverses to 00
                // 01, which is 256.
                BigInteger enumeratedValue = new BigInteger(Enumerable.Reverse(reader.ReadEnumeratedBytes(tag).ToArray()).ToArray());
                result = enumeratedValue >= Int32.MinValue && enumeratedValue <= Int32.MaxValue ? (Object)(Int32)enumeratedValue : enumeratedValue;
            }
            else if (tag == Asn1Tag.GeneralizedTime)
            {
                result = reader.ReadGeneralizedTime(tag);
            }
            else if (tag == Asn1Tag.Null)
            {
                // Null is not read here; the caller skips its encoding afterwards.
                result = string.Empty;
            }
            else if (tag == Asn1Tag.UtcTime)
            {
                result = reader.ReadUtcTime(tag);
            }
            else if (tag == Asn1Tag.ConstructedBitString || tag == Asn1Tag.PrimitiveBitString)
            {
                // The count of unused trailing bits is discarded; only the bytes are returned.
                result = reader.ReadBitString(out Int32 unused, tag);
            }
            else if (tag == Asn1Tag.ConstructedOctetString || tag == Asn1Tag.PrimitiveOctetString)
            {
                result = reader.ReadOctetString(tag);
            }
            else if (tag == Asn1Tag.Integer)
            {
                // Values that fit Int32 stay Int32; larger ones are kept as Int64 or BigInteger.
                if (reader.TryReadInt32(out Int32 intValue, tag))
                {
                    result = intValue;
                }
                else if (reader.TryReadInt64(out Int64 longValue, tag))
                {
                    result = longValue;
                }
                else
                {
                    // Reached only when the value exceeds Int64; a failed TryRead does not move
                    // the reader, so ReadInteger sees the same element.
                    result = reader.ReadInteger(tag);
                }
            }
            else
            {
                // Any other tag is read as a character string. Its text form is parsed as a
                // UniversalTagNumber name, and Enum.Parse throws ArgumentException when no member
                // matches.
                UniversalTagNumber universalTagNumberTag = (UniversalTagNumber)Enum.Parse(typeof(UniversalTagNumber), tag.ToString());
                result = reader.ReadCharacterString(universalTagNumberTag, tag);
            }

            return result;
        }

        private static void GetFlattenedStructureRecursive(IEnumerable<Asn1Metadata> fields, ref List<Asn1MetadataSummarized> result)
        {
            if (fields == null || !fields.Any())
            {
                return;
            }

            foreach (Asn1Metadata field in fields)
            {
                result.Add(new Asn1MetadataSummarized
                {
                    Name = field.Name,
                    Type = field.Type,
                    GroupName = field.GroupName,
                    Value = field.Value,
                    Level = field.Level
                });
                // Recursing right after adding a node gives pre-order, which
                // BuildEffectiveStructure relies on to find parents.
                GetFlattenedStructureRecursive(field.Fields, ref result);
            }
        }

        internal static void InitializeGroupRecursive(Asn1Metadata rootElement, Int32 level)
        {
            if (rootElement == null)
            {
                return;
            }

            rootElement.Level = level;

            if (rootElement.Fields != null && rootElement.Fields.Any())
            {
                foreach (Asn1Metadata item in rootElement.Fields)
                {
                    InitializeGroupRecursive(item, level + 1);
                }
            }
        }

        /// <summary>
        /// Renames each Complex or SetOf node and leaves primitive names alone. previousGroupName
        /// is the parent's GroupName plus '-', or the root name for the top call. The new name
        /// drops the last '-'-separated part of it and appends how many groups have been named
        /// under that same previousGroupName so far. Example: 'A-B-' seen for the second time gives
        /// 'A(2)'.
        /// </summary>
        private void SetGroupNamesRecursive(Asn1Metadata rootElement, String previousGroupName, Dictionary<String, Int32> groupNamesCounter)
        {
            if (rootElement == null)
            {
                return;
            }

            if (rootElement.Type == "Complex" || rootElement.Type == "SetOf")
            {
                if (groupNamesCounter.ContainsKey(previousGroupName))
                {
                    groupNamesCounter[previousGroupName] += 1;
                }
                else
                {
                    groupNamesCounter.Add(previousGroupName, 1);
                }

                String[] splittedPreviousGroupName = previousGroupName.Split(new Char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                String groupName = String.Join("-", splittedPreviousGroupName.Take(splittedPreviousGroupName.Count() - 1));
                groupName += $"({groupNamesCounter[previousGroupName]})";

                // Only the first group met whose fields lie at Level + 1 names that level; later
                // groups at that depth do not replace it.
                if (!this.trackedGroupNamesByLevel.ContainsKey(rootElement.Level + 1))
                {
                    this.trackedGroupNamesByLevel.Add(rootElement.Level + 1, groupName);
                }

                rootElement.GroupName = groupName;
                rootElement.Name = groupName;
            }

            if (rootElement.Fields != null && rootElement.Fields.Any())
            {
                foreach (Asn1Metadata field in rootElement.Fields)
                {
                    // Children receive this node's GroupName after any renaming above, so naming
                    // has to run top-down.
                    String newPreviousGroupName = rootElement.GroupName + "-";
                    this.SetGroupNamesRecursive(field, newPreviousGroupName, groupNamesCounter);
                }
            }
        }

        /// <summary>
        /// Recursively iterates the tree to get the properties that conform it.
        /// </summary>
        /// <param name="reader">The <see cref="AsnReader"/>.</param>
        /// <param name="structureMetadata">The data elements of the current sequence.</param>
        /// <param name="fullStructureMetadata">The structure elements of the current sequence.</param>
        private void SetDataAndStructureObjectsRecursive(AsnReader reader, List<Asn1Metadata> structureMetadata, List<Asn1Metadata> fullStructureMetadata)
        {
            // Handles one sibling per pass until the reader is exhausted; nested containers
            // recurse with their own reader.
            while (reader.HasData)
            {
                Asn1Tag tag = reader.PeekTag();
                // Every tag is logged before it is handled, including containers and object
                // identifiers.
                this.fullStructureMetadata.Add(tag);

                if (tag == Asn1Tag.Sequence || tag == Asn1Tag.SetOf)
                {
                    // The outermost container is unwrapped: its children go straight into the
                    // caller's root lists and no group node is made.
                    if (this.isInitialIteration)
                    {
                        this.isInitialIteration = false;
                        AsnReader nestedElement = tag == Asn1Tag.Sequence ? reader.ReadSequence() : reader.ReadSetOf();
                        this.SetDataAndStructureObjectsRecursive(nestedElement, structureMetadata, fullStructureMetadata);
                    }
                    else
                    {
                        // Each later container becomes a Complex node in the data tree. Its
                        // structure twin is attached only while recording, but it still receives
                        // children so that both trees are read in step.
                        Asn1Metadata rootMetadata = new Asn1Metadata { GroupName = null, Name = null, Type = "Complex", Value = null, Fields = new List<Asn1Metadata>() };
                        Asn1Metadata fullStructureMetadataGroup = new Asn1Metadata { GroupName = null, Name = null, Type = "Complex", Value = null, Fields = new List<Asn1Metadata>() };
                        // Repeat counting restarts inside each group and the parent's counts are
                        // restored afterwards, so suffixes are numbered per group.
                        Dictionary<String, Int32> parentOccurences = this.primitiveOccurenceByPrimitiveName;
                        this.primitiveOccurenceByPrimitiveName = new Dictionary<String, Int32>();
                        structureMetadata.Add(rootMetadata);

                        if (this.isStructureBeingRecorded)
                        {
                            fullStructureMetadata.Add(fullStructureMetadataGroup);
                        }

                        AsnReader nestedElement = tag == Asn1Tag.Sequence ? reader.ReadSequence() : reader.ReadSetOf();
                        this.SetDataAndStructureObjectsRecursive(nestedElement, rootMetadata.Fields, fullStructureMetadataGroup.Fields);
                        this.primitiveOccurenceByPrimitiveName = parentOccurences;
                    }
                }
                else if (tag == Asn1Tag.ObjectIdentifier)
                {
                    // An object identifier makes no node; its resolved name labels the next
                    // primitive.
                    String objectIdentifier = OidHelper.GetObjectIdentifierName(reader.ReadObjectIdentifier(tag));
                    this.lastPrimitivePropertyName = objectIdentifier;
                }
                else
                {
                    // The current tag is already the last history entry, so the one before it
                    // shows whether an object identifier came just before. Example: history [...,
                    // ObjectIdentifier, UTF8String] names the column after the identifier;
                    // otherwise the tag's text form is used.
                    String columnName = this.fullStructureMetadata.ElementAtOrDefault(this.fullStructureMetadata.Count - 2) == Asn1Tag.ObjectIdentifier ? this.lastPrimitivePropertyName : tag.ToString();

                    if (this.firstColumnName == null)
                    {
                        this.firstColumnName = columnName;
                    }

                    // This dictionary spans the whole file, so a name counts as repeated even if
                    // its earlier instance was in another group.
                    if (!this.currentStructureMetadata.ContainsKey(columnName))
                    {
                        this.currentStructureMetadata.Add(columnName, 0);
                    }
                    else //If the element has already been added, it is a repeated element.
                    {
                        // When the first column seen comes round again as the first of its name in a
                        // group, a new record has begun, so structure recording stops.
                        if (columnName == this.firstColumnName && !this.primitiveOccurenceByPrimitiveName.ContainsKey(columnName))
                        {
                            this.isStructureBeingRecorded = false;
                        }

                        this.currentStructureMetadata[columnName] = this.currentStructureMetadata[columnName] + 1;
                    }

                    // A name's first instance in a group keeps the plain name and the n-th repeat
                    // gets suffix (n), so three x primitives become x, x(1), x(2).
                    // GetPrimitiveValue runs inside this initializer, before the occurrence count
                    // is updated below.
                    structureMetadata.Add(new Asn1Metadata
                    {
                        GroupName = null,
                        Name = this.primitiveOccurenceByPrimitiveName.ContainsKey(columnName) ? $"{columnName}({this.primitiveOccurenceByPrimitiveName[columnName] + 1})" : columnName,
                        Type = Asn1TypeHelper.GetSSISCorrespondingType(tag),
                        Value = this.GetPrimitiveValue(reader, tag),
                        Fields = null
                    });

                    // Null is the only tag that GetPrimitiveValue leaves unread.
                    this.isPrimitiveValueRead = tag != Asn1Tag.Null;

                    if (!this.primitiveOccurenceByPrimitiveName.ContainsKey(columnName))
                    {
                        this.primitiveOccurenceByPrimitiveName.Add(columnName, 0);
                    }
                    else
                    {
                        this.primitiveOccurenceByPrimitiveName[columnName] = this.primitiveOccurenceByPrimitiveName[columnName] + 1;
                    }

                    if (this.isStructureBeingRecorded)
                    {
                        // The structure tree shares this same node object with the data tree.
                        fullStructureMetadata.Add(structureMetadata.LastOrDefault());
                    }

                    if (!this.isPrimitiveValueRead)
                    {
                        // Skips the Null element so the next pass starts at the following tag.
                        reader.ReadEncodedValue();
                    }

                    this.isPrimitiveValueRead = false;
                }
            }
        }
        #endregion Other private methods
    }
}
