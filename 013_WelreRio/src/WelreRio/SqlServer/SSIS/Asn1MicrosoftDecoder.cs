/*
 * Decodes an ASN.1 file into a value tree and a one-record schema, then produces two JSON schema
 * texts for the source. Decode reads the whole file with AsnReader, and ReadNodes walks it
 * recursively. ReadNodes builds the value tree and, until the second record begins, a parallel
 * structure tree that shares its primitive nodes. The structure is then leveled, flattened,
 * cleared of repeated groups and rebuilt by BuildHierarchy. SetGroupNames renames its groups and
 * records one group name per depth in levelGroupNames, which BuildOutputSchema reads, so group
 * naming must run before the output schema is built. Counters for one decode live in instance
 * fields and are reset at the start of each read.
 */
using System;
using System.Collections.Generic;
using System.Formats.Asn1;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Text.RegularExpressions;
using MongoDB.Bson;
using MongoDB.Bson.IO;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// The encoding rule set is chosen by a subclass through the protected constructor, and an
    /// instance keeps mutable state in fields between the steps of one Decode call.
    /// </summary>
    public class Asn1MicrosoftDecoder : Asn1BaseDecoder
    {
        /// <summary>
        /// Maps a tree depth to the name of the first group whose fields sit at that depth; each
        /// AssignGroupNames call clears and refills it, and BuildOutputSchema reads it.
        /// </summary>
        private readonly Dictionary<int, string> levelGroupNames;
        /// <summary>
        /// Holds every tag peeked by ReadNodes in file order, so a primitive can check whether the
        /// tag just before it was an object identifier.
        /// </summary>
        private List<Asn1Tag> readTags;
        /// <summary>
        /// Counts primitive names within the group currently being read; ReadNodes swaps in a fresh
        /// dictionary for each nested group and restores the parent's afterwards.
        /// </summary>
        private Dictionary<string, int> localNameCounters;
        /// <summary>
        /// Counts primitive names across the whole file and is used to notice when the first column
        /// name comes round again.
        /// </summary>
        private Dictionary<string, int> globalNameCounters;
        private readonly Asn1EncodingType encodingType;

        protected Asn1MicrosoftDecoder(Asn1EncodingType asn1EncodingType)
        {
            // The enum member's name must match an AsnEncodingRules member name, because Decode
            // converts it by parsing that name.
            this.encodingType = asn1EncodingType;
            this.levelGroupNames = new Dictionary<int, string>();
        }

        public override Asn1DecodeResult Decode(string filePath)
        {
            // Parse file
            var encodingRule = (AsnEncodingRules)Enum.Parse(typeof(AsnEncodingRules), encodingType.ToString());
            // The whole file is loaded into memory and the reader walks it as one buffer.
            var asnReader = new AsnReader(File.ReadAllBytes(filePath), encodingRule);
            // data holds every record with its values; structure holds only the nodes read before
            // the second record started.
            var decodingResult = ReadElements(asnReader);
            var data = decodingResult.data;
            var structure = decodingResult.structure.ToList();
            // Levels count from 0 at Root, so the record's top-level fields are level 1; the
            // structure tree shares primitive objects with data, so the second pass sets the same
            // levels on those objects.
            AssignLevels(data.FirstOrDefault());
            AssignLevels(structure.FirstOrDefault());

            // Readjust the level of the elements
            var structureSummarized = RemoveRepeatedGroups(structure);
            // Completes the schema
            var schema1 = BuildHierarchy(structureSummarized.ToList());
            // Naming the data tree only renames its Sequence nodes; the next call clears
            // levelGroupNames again, so the names BuildOutputSchema reads come from the schema.
            AssignGroupNames(data.FirstOrDefault());
            AssignGroupNames(schema1.FirstOrDefault());
            // Holds the nested name/type tree of the schema, which is later simplified into the
            // OutputSchema text.
            var intermediateMetadataJson = this.ToJson(ToOutput(schema1));

            // Builds the flattened schema with one SequenceOf per depth; its JSON is returned
            // unchanged as MetadataSchema.
            var schema = BuildOutputSchema(schema1);
            var schemaJson = this.ToJson(schema);
            return new Asn1DecodeResult()
            {
                Data = data.FirstOrDefault(), Structure = schema1.FirstOrDefault(), OutputSchema = FormatSchema(intermediateMetadataJson, true), MetadataSchema = FormatSchema(schemaJson, false)
            };
        }

        /// <summary>
        /// Keeps the first occurrence of each primitive name and drops repeats together with the
        /// groups that open them. For example, a flat list [Seq, X, Y, Seq, X, Y] marks the second
        /// X and the Seq before it, then the second Y, whose backward walk stops at X, leaving
        /// [Seq, X, Y].
        /// </summary>
        private IEnumerable<Asn1MetadataSummarized> RemoveRepeatedGroups(IEnumerable<Asn1Metadata> structure)
        {
            // Flatten skips the synthetic Root, so the list starts with the record's own top-level
            // nodes in depth-first order.
            var b = Flatten(structure);
            var groupNamesDictionary = new Dictionary<string, int>();
            var duplicatedList = new List<Asn1MetadataSummarized>();
            for (var i = 0; i < b.Count(); i++)
            {
                var current = b.ElementAtOrDefault(i);
                if (current.Type != "SequenceOf" && current.Type != "Sequence")
                {
                    // Only the key matters here; the stored count is never read.
                    if (!groupNamesDictionary.ContainsKey(current.Name))
                    {
                        groupNamesDictionary.Add(current.Name, 1);
                    }
                    else
                    {
                        #region remove attributes when the host group is repeated

                        duplicatedList.Add(current);
                        // Walks backward over the Sequence/SequenceOf entries directly before the
                        // repeated primitive and marks them too; the walk stops at the first
                        // primitive it meets.
                        for (var j = i - 1; j > 0; j--)
                        {
                            var prev = b.ElementAtOrDefault(j);
                            if (prev.Type == "SequenceOf" || prev.Type == "Sequence")
                            {
                                duplicatedList.Add(prev);
                            }
                            else
                            {
                                break;
                            }
                        }

                        #endregion
                    }
                }
            }

            // Except removes the marked entries and keeps the remaining ones in their original
            // order.
            return b.Except(duplicatedList);
        }

        /// <summary>
        /// Rebuilds a tree from a depth-first list by attaching each item to the most recent item
        /// one level up. For example, A(1), B(2), C(3), D(2) gives A with fields B and D, and B
        /// holds C.
        /// </summary>
        private IEnumerable<Asn1Metadata> BuildHierarchy(IEnumerable<Asn1MetadataSummarized> items)
        {
            var result = new List<Asn1Metadata>();
            var levelReferences = new Dictionary<int, Asn1Metadata>();
            foreach (var item in items)
            {
                var actualItem = ToMetadata(item);
                if (item.Level == 1)
                {
                    result.Add(actualItem);
                }
                else
                {
                    // If no item has been seen at the parent level, this item is attached nowhere,
                    // but it still becomes the reference for its own level.
                    if (levelReferences.TryGetValue(item.Level - 1, out var parent))
                    {
                        if (parent.Fields == null)
                        {
                            parent.Fields = new List<Asn1Metadata>();
                        }

                        parent.Fields.Add(actualItem);
                    }
                }

                // Overwriting keeps the latest node per level, so the children of a later sibling
                // attach to that sibling.
                levelReferences[item.Level] = actualItem;
            }

            return result;
        }

        /// <summary>
        /// Copies everything except the children, so BuildHierarchy can attach fields anew.
        /// </summary>
        private Asn1Metadata ToMetadata(Asn1MetadataSummarized item)
        {
            return new Asn1Metadata()
            {
                GroupName = item.GroupName, Name = item.Name, Type = item.Type, Value = item.Value, Level = item.Level,
                Fields = null
            };
        }

        /// <summary>
        /// Turns the schema into groups by depth: each level below the shallowest becomes a
        /// SequenceOf named from levelGroupNames. Each group holds that level's fields plus the
        /// fields of shallower grouped levels with their group names as a prefix. Primitives at the
        /// shallowest level are appended last as plain columns.
        /// </summary>
        private IEnumerable<Asn1MetadataOutput> BuildOutputSchema(IEnumerable<Asn1Metadata> structure)
        {
            var firstLevel = 0;
            var result = new List<Asn1MetadataOutput>();
            // Keeps only the first node for each primitive name, then sorts by depth so the
            // shallowest level comes first.
            var levels = Flatten(structure)
                .Where(aa => aa.Type != "Sequence" && aa.Type != "SequenceOf")
                .GroupBy(aa => aa.Name).Select(g => g.FirstOrDefault()).OrderBy(l => l.Level);
            // This step requires at least one primitive field under the first top-level node.
            firstLevel = levels.FirstOrDefault().Level;

            var levelGroups = levels.Where(l => l.Level > firstLevel).GroupBy(l => l.Level);
            foreach (var currentLevel in levelGroups)
            {
                // Every grouped level needs an entry set by SetGroupNames; a missing key throws
                // KeyNotFoundException.
                var parentGroupName = levelGroupNames[currentLevel.Key];
                var newParent = new Asn1MetadataOutput() {Name = parentGroupName, Type = "SequenceOf", Fields = new List<Asn1MetadataOutput>()};

                // Local fields
                foreach (var localField in currentLevel)
                {
                    newParent.Fields.Add(new Asn1MetadataOutput() {Name = localField.Name, Type = localField.Type, Fields = null});
                }

                // Children fields
                var childrenLevels = levelGroups.Where(l => l.Key < currentLevel.Key);
                foreach (var parentLevel in childrenLevels)
                {
                    var allParents = string.Empty;
                    // The prefix joins the group names from the shallower level up to the level
                    // above the current one, each followed by "-". For example, copying level 3
                    // fields into level 5 gives names[3]-names[4]-Field.
                    for (var i = parentLevel.Key; i < currentLevel.Key; i++)
                    {
                        var currentParent = levelGroupNames[i];
                        allParents = allParents + currentParent + "-";
                    }

                    foreach (var field in parentLevel)
                    {
                        newParent.Fields.Add(new Asn1MetadataOutput() {Name = allParents + field.Name, Type = field.Type, Fields = null});
                    }
                }

                result.Add(newParent);
            }

            // Adds primitive types that were not added
            var notAddedPrimitives = levels.Where(l => l.Level == firstLevel);
            // Primitives at the shallowest level are added as top-level columns after all the
            // groups.
            foreach (var notAdded in notAddedPrimitives)
            {
                result.Add(new Asn1MetadataOutput() {Name = notAdded.Name, Type = notAdded.Type, Fields = null});
            }

            return result;
        }

        /// <summary>
        /// Only the descendants of the first element are flattened; the element itself is left out.
        /// </summary>
        private IEnumerable<Asn1MetadataSummarized> Flatten(IEnumerable<Asn1Metadata> elements)
        {
            var result = new List<Asn1MetadataSummarized>();
            FlattenFields(elements.FirstOrDefault().Fields, ref result);
            return result;
        }

        private void AssignLevels(Asn1Metadata root)
        {
            // Root gets level 0, and SetLevel numbers each deeper node one higher.
            SetLevel(root, 0);
        }

        private void AssignGroupNames(Asn1Metadata root)
        {
            // The counter is local to each call, so group numbering restarts for each tree.
            var groupNamesCounter = new Dictionary<string, int>();
            levelGroupNames.Clear();
            SetGroupNames(root, "Root", ref groupNamesCounter);
        }

        private string ToJson<T>(T value)
        {
            // Strict output with a two-space indent; the simplified form in FormatSchema strips
            // exactly one level of that indent.
            return value.ToJson(new JsonWriterSettings() {NewLineChars = Environment.NewLine, Indent = true, IndentChars = "  ", OutputMode = JsonOutputMode.Strict});
        }

        /// <summary>
        /// With simplify set, the JSON is reduced to an indented name/value outline: quotes are
        /// removed, one two-space indent level is dropped from each line, and braces, brackets,
        /// commas and colons are deleted.
        /// </summary>
        private string FormatSchema(string json, bool simplify)
        {
            if (simplify)
            {
                json = json.Replace("\"", string.Empty);
                // The Multiline option makes ^ match at each line start, so every line loses its
                // first two spaces.
                json = Regex.Replace(json, @"(\n|^)[ ]{" + 2 + "}", @"$1", RegexOptions.Multiline);
                json = Regex.Replace(json, @"[{},:[\]]", string.Empty, RegexOptions.Multiline);
            }

            return json;
        }

        private (IEnumerable<Asn1Metadata> data, IEnumerable<Asn1Metadata> structure) ReadElements(AsnReader reader)
        {
            // The fields are created on first use and cleared on every call, so repeated Decode
            // calls on one instance start from empty counters.
            if (readTags == null)
            {
                readTags = new List<Asn1Tag>();
            }

            if (localNameCounters == null)
            {
                localNameCounters = new Dictionary<string, int>();
            }

            if (globalNameCounters == null)
            {
                globalNameCounters = new Dictionary<string, int>();
            }

            readTags.Clear();
            localNameCounters.Clear();
            globalNameCounters.Clear();

            var state = new ReaderState();
            // Recording starts switched on; ReadNodes turns it off for good once the second record
            // begins.
            state.isStructureBeingRecorded = true;
            // Two separate Root nodes are used: one collects all values and the other only the
            // first record's layout.
            Asn1Metadata temporalElementAsn1 = new Asn1Metadata() {GroupName = "Root", Name = "Root", Type = "Sequence", Value = null, Fields = new List<Asn1Metadata>()};
            Asn1Metadata temporalElementAsn1WithoutValues = new Asn1Metadata() {GroupName = "Root", Name = "Root", Type = "Sequence", Value = null, Fields = new List<Asn1Metadata>()};
            state.lastPrimitivePropertyName = null;

            state.isInitialIteration = true;
            state.isPrimitiveValueRead = false;
            state.firstColumnName = null;
            ReadNodes(reader, temporalElementAsn1.Fields, temporalElementAsn1WithoutValues.Fields, ref state);

            // Only the entry at index 1 of the structure root is removed; index 0 and any entries
            // from index 2 on stay.
            if (temporalElementAsn1WithoutValues.Fields.Count() > 1)
            {
                temporalElementAsn1WithoutValues.Fields.RemoveAt(1);
            }

            return (new List<Asn1Metadata>() {temporalElementAsn1}, new List<Asn1Metadata>() {temporalElementAsn1WithoutValues});
        }

        /// <summary>
        /// Works recursively; a null or empty child list becomes null Fields rather than an empty
        /// list.
        /// </summary>
        private IEnumerable<Asn1MetadataOutput> ToOutput(IEnumerable<Asn1Metadata> elements)
        {
            if (elements == null || !elements.Any())
            {
                return null;
            }

            return elements.Select(element => new Asn1MetadataOutput() {Name = element.Name, Type = element.Type, Fields = ToOutput(element.Fields)?.ToList()});
        }

        /// <summary>
        /// Converts one primitive element to a CLR value chosen by its tag. A NULL element is not
        /// consumed here.
        /// </summary>
        private object ReadPrimitiveValue(AsnReader reader, Asn1Tag tag)
        {
            object value = null;
            if (tag == Asn1Tag.Boolean)
            {
                value = reader.ReadBoolean(tag);
            }
            else if (tag == Asn1Tag.Enumerated)
            {
                // The encoded bytes are big-endian two's complement, while BigInteger takes
                // little-endian, hence the reverse; for example, bytes 01 00 give 256.
                var enumeratedValue = new BigInteger(Enumerable.Reverse(reader.ReadEnumeratedBytes(tag).ToArray()).ToArray());
                // The value is boxed as an int when it fits that range and kept as a BigInteger
                // otherwise.
                value = enumeratedValue >= int.MinValue && enumeratedValue <= int.MaxValue ? (object) (int) enumeratedValue : enumeratedValue;
            }
            else if (tag == Asn1Tag.GeneralizedTime)
            {
                value = reader.ReadGeneralizedTime(tag);
            }
            else if (tag == Asn1Tag.Null)
            {
                // No bytes are read for NULL; ReadNodes skips the encoded element itself.
                value = string.Empty;
            }
            else if (tag == Asn1Tag.UtcTime)
            {
                value = reader.ReadUtcTime(tag);
            }
            else if (tag == Asn1Tag.ConstructedBitString || tag == Asn1Tag.PrimitiveBitString)
            {
                // The unused-bit count is discarded, and only the bytes are kept.
                value = reader.ReadBitString(out var unusedBitCount, tag);
            }
            else if (tag == Asn1Tag.ConstructedOctetString || tag == Asn1Tag.PrimitiveOctetString)
            {
                value = reader.ReadOctetString(tag);
            }
            else if (tag == Asn1Tag.Integer)
            {
                // Values that fit Int32 stay Int32; larger ones are kept as Int64 or BigInteger.
                if (reader.TryReadInt32(out var intValue, tag))
                {
                    value = intValue;
                }
                else if (reader.TryReadInt64(out var longValue, tag))
                {
                    value = longValue;
                }
                else
                {
                    // This branch is reached only for values beyond Int64; a failed TryRead leaves
                    // the reader in place, so this reads the same integer.
                    value = reader.ReadInteger(tag);
                }
            }
            else
            {
                // Any ASN.1 string type
                var universalTagNumber = (UniversalTagNumber) Enum.Parse(typeof(UniversalTagNumber), tag.ToString());
                // Any tag not matched above is treated as a character string, with the tag's text
                // parsed as a UniversalTagNumber name.
                value = reader.ReadCharacterString(universalTagNumber, tag);
            }

            return value;
        }

        /// <summary>
        /// Emits each node before its descendants, copying level and value but not children.
        /// </summary>
        private static void FlattenFields(IEnumerable<Asn1Metadata> fields, ref List<Asn1MetadataSummarized> result)
        {
            if (fields != null && fields.Any())
            {
                foreach (var item in fields)
                {
                    result.Add(new Asn1MetadataSummarized() {Name = item.Name, Type = item.Type, GroupName = item.GroupName, Value = item.Value, Level = item.Level});
                    FlattenFields(item.Fields, ref result);
                }
            }
        }

        /// <summary>
        /// Recursively gives each child one more than its parent's level; a null element is
        /// ignored.
        /// </summary>
        internal static void SetLevel(Asn1Metadata element, int level)
        {
            if (element == null)
            {
                return;
            }

            element.Level = level;
            if (element.Fields != null && element.Fields.Any())
            {
                foreach (var field in element.Fields)
                {
                    SetLevel(field, level + 1);
                }
            }
        }

        /// <summary>
        /// Renames Sequence and SequenceOf nodes to "_n", where n counts groups reached with the
        /// same incoming name. Since each child is passed its parent's name plus "-", siblings are
        /// numbered per parent; primitives keep their names.
        /// </summary>
        private void SetGroupNames(Asn1Metadata element, string groupName, ref Dictionary<string, int> groupNamesCounter)
        {
            if (element == null)
            {
                return;
            }

            if (element.Type == "Sequence" || element.Type == "SequenceOf")
            {
                if (groupNamesCounter.ContainsKey(groupName))
                {
                    groupNamesCounter[groupName] += 1;
                }
                else
                {
                    groupNamesCounter.Add(groupName, 1);
                }

                // The last '-' segment is dropped; the incoming name is one segment plus "-", so
                // the result is empty. For example, "_1-" becomes "", then "_2" if this is the
                // second group under that parent, and the top call with "Root" gives "_1".
                var currentGroupNameSplited = groupName.Split(new[] {'-'}, StringSplitOptions.RemoveEmptyEntries);
                var fixedGroupName = string.Join("-", currentGroupNameSplited.Take(currentGroupNameSplited.Count() - 1));

                fixedGroupName += $"_{groupNamesCounter[groupName]}";

                // Only the first group seen at each depth names that depth.
                if (!this.levelGroupNames.ContainsKey(element.Level + 1))
                {
                    this.levelGroupNames.Add(element.Level + 1, fixedGroupName);
                }

                element.GroupName = fixedGroupName;
                element.Name = fixedGroupName;
            }

            if (element.Fields != null && element.Fields.Any())
            {
                foreach (var field in element.Fields)
                {
                    // The parent's name plus "-" becomes the child's counter key.
                    string newGroupName = element.GroupName + "-";
                    SetGroupNames(field, newGroupName, ref groupNamesCounter);
                }
            }
        }

        /// <summary>
        /// Reads elements until the reader is exhausted. Groups recurse with their own child lists,
        /// and primitives are appended to values and, while recording, to structure. state is
        /// shared by reference across the recursion.
        /// </summary>
        private void ReadNodes(AsnReader reader, List<Asn1Metadata> values, List<Asn1Metadata> structure, ref ReaderState state)
        {
            while (reader.HasData)
            {
                var tag = reader.PeekTag();
                // The tag is added before processing, so the look-back at Count - 2 refers to the
                // tag peeked before this one.
                this.readTags.Add(tag);
                if (tag == Asn1Tag.Sequence || tag == Asn1Tag.SetOf)
                {
                    if (
                        state.isInitialIteration) // The out-most group is iterated only once (the initial group contains the whole file)
                    {
                        // No node is created for the outermost group, so its contents become
                        // Root's fields.
                        state.isInitialIteration = false;
                        var elementAsn1 = tag == Asn1Tag.Sequence ? reader.ReadSequence() : reader.ReadSetOf();
                        ReadNodes(elementAsn1, values, structure, ref state);
                    }
                    else // The rest of subgroups actualize subgroup
                    {
                        Asn1Metadata elementAsn1 = new Asn1Metadata() {GroupName = null, Name = null, Type = "Sequence", Value = null, Fields = new List<Asn1Metadata>()};
                        Asn1Metadata elementAsn1WithoutValues = new Asn1Metadata() {GroupName = null, Name = null, Type = "Sequence", Value = null, Fields = new List<Asn1Metadata>()};
                        // The parent's counters are saved so names inside this group are numbered
                        // from scratch and the parent's numbering resumes afterwards.
                        var parentNameCounters = this.localNameCounters;
                        this.localNameCounters = new Dictionary<string, int>();
                        values.Add(elementAsn1);
                        // Once recording has stopped, the group is still read into values, but its
                        // structure node is left unattached.
                        if (state.isStructureBeingRecorded)
                        {
                            structure.Add(elementAsn1WithoutValues);
                        }

                        var nextReader = tag == Asn1Tag.Sequence ? reader.ReadSequence() : reader.ReadSetOf();
                        ReadNodes(nextReader, elementAsn1.Fields, elementAsn1WithoutValues.Fields, ref state);
                        this.localNameCounters = parentNameCounters;
                    }
                }
                else // if it was not a group, read it as a primitive type
                {
                    if (tag == Asn1Tag.ObjectIdentifier)
                    {
                        // The object identifier is not stored as a value; its name only labels the
                        // primitive that follows it.
                        var objectIdentifier = reader.ReadObjectIdentifier(tag);
                        var o = OidHelper.GetObjectIdentifierName(objectIdentifier);
                        state.lastPrimitivePropertyName = o;
                    }
                    else
                    {
                        // Count - 2 is the tag read just before this one, because this tag is
                        // already at Count - 1.
                        string name = this.readTags.ElementAtOrDefault(this.readTags.Count - 2) == Asn1Tag.ObjectIdentifier ? state.lastPrimitivePropertyName : tag.ToString();
                        if (state.firstColumnName == null)
                        {
                            state.firstColumnName = name;
                        }

                        if (!this.globalNameCounters.ContainsKey(name))
                        {
                            this.globalNameCounters.Add(name, 0);
                        }
                        else
                        {
                            // Seeing the first column name again as the first of its name in a
                            // group marks the start of the second record, so structure recording
                            // stops for good.
                            if (name == state.firstColumnName && !this.localNameCounters.ContainsKey(name))
                            {
                                state.isStructureBeingRecorded = false;
                            }

                            this.globalNameCounters[name] = this.globalNameCounters[name] + 1;
                        }

                        var primitiveElement = new Asn1Metadata()
                        {
                            GroupName = null, Name = this.localNameCounters.ContainsKey(name) ? $"{name}_{this.localNameCounters[name] + 1}" : name, Type = Asn1TypeHelper.GetSSISCorrespondingType(tag),
                            Value = this.ReadPrimitiveValue(reader, tag), Fields = null
                        };
                        state.isPrimitiveValueRead = tag != Asn1Tag.Null;
                        if (!this.localNameCounters.ContainsKey(name))
                        {
                            this.localNameCounters.Add(name, 0);
                        }
                        else
                        {
                            this.localNameCounters[name] = this.localNameCounters[name] + 1;
                        }

                        values.Add(primitiveElement);
                        if (state.isStructureBeingRecorded)
                        {
                            // The same primitive object is added to both trees.
                            structure.Add(values.LastOrDefault());
                        }

                        // NULL is not consumed by ReadPrimitiveValue, so the encoded element is
                        // skipped here to advance the reader.
                        if (!state.isPrimitiveValueRead)
                        {
                            reader.ReadEncodedValue();
                        }

                        state.isPrimitiveValueRead = false;
                    }
                }
            }
        }

        /// <summary>
        /// It is passed by ref, so flag changes made inside nested groups are seen by every caller
        /// up the recursion.
        /// </summary>
        private struct ReaderState
        {
            /// <summary>
            /// Stays true until the outermost group has been unwrapped.
            /// </summary>
            public bool isInitialIteration;
            public bool isStructureBeingRecorded;
            /// <summary>
            /// Holds the name from the last object identifier read, applied to the primitive right
            /// after it.
            /// </summary>
            public string lastPrimitivePropertyName;
            /// <summary>
            /// Holds the name of the first primitive in the file; when it reappears as the first of
            /// its name in a group, structure recording ends.
            /// </summary>
            public string firstColumnName;
            public bool isPrimitiveValueRead;
        }
    }
}
