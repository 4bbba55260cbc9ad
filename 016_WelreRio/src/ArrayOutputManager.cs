/*
 * Builds the output layout of an SSIS pipeline component whose data holds arrays. It groups column
 * names by the path prefix before their last separator. It walks representative BSON nodes so that
 * each nested array of objects gets its own output, holding its parent's columns plus its own. It
 * then creates, renames and tags SSIS outputs to match. PrepareNextArrayOutputsRecursive fills two
 * caller-owned dictionaries keyed by output name, one of column lists and one of full array paths;
 * the second has the shape that StoreOriginalArrayPathsAsCustomOutputProperty reads.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Text.RegularExpressions;

using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

using WelreRio.SqlServer.SSIS;

internal sealed class ArrayOutputManager
{
    /// <summary>
    /// Joins path segments in column names and output paths; every prefix and full array path built
    /// in this class ends with it.
    /// </summary>
    private string pathSeparator;

    private string nameReplacement;

    private string jsonColumnName;

    private string jsonColumnDescription;

    private string pathPropertyName;

    private string pathPropertyDescription;

    private int deductionLimit;


    public ArrayOutputManager(string pathSeparator, string nameReplacement, string jsonColumnName, string jsonColumnDescription, string pathPropertyName, string pathPropertyDescription, int deductionLimit)
    {
        this.pathSeparator = pathSeparator;
        this.nameReplacement = nameReplacement;
        this.jsonColumnName = jsonColumnName;
        this.jsonColumnDescription = jsonColumnDescription;
        this.pathPropertyName = pathPropertyName;
        this.pathPropertyDescription = pathPropertyDescription;
        this.deductionLimit = deductionLimit;
    }

    /// <summary>
    /// Gathers the distinct column names from every inner Hashtable in table's values. It groups
    /// them by the prefix up to and including their last separator, and names with no separator go
    /// under the empty key. With separator ".", "items.price" and "items.qty" land under "items."
    /// and "id" under "". Inner keys must be strings or the cast throws.
    /// </summary>
    public Dictionary<string, List<string>> GroupColumnsByArrayPrefix(Hashtable table)
    {
        List<string> rows = new List<string>();

        foreach (Hashtable rowColumns in table.Values)
        {
            rows.AddRange(rowColumns.Keys.Cast<string>());
        }

        Dictionary<string, List<string>> dictionary = new Dictionary<string, List<string>>();

        foreach (string rowColumn in rows.Distinct())
        {
            int separatorIndex = rowColumn.LastIndexOf(this.pathSeparator);

            string prefix = string.Empty;

            if (separatorIndex >= 0)
            {
                // The prefix keeps the separator itself, the same form as the full array paths
                // built in PrepareNextArrayOutputsRecursive.
                prefix = rowColumn.Substring(0, separatorIndex + this.pathSeparator.Length);
            }

            List<string> columns;

            if (!dictionary.TryGetValue(prefix, out columns))
            {
                columns = new List<string>();

                dictionary.Add(prefix, columns);
            }

            columns.Add(rowColumn);
        }

        return dictionary;
    }

    /// <summary>
    /// Rewrites each outer key with a regular expression and then a literal replacement, both
    /// inserting pathSeparator, and lists the inner Hashtable's keys under the result. An extra
    /// empty-key entry gathers every column of every group, duplicates included. Two keys that
    /// rewrite to the same string, or one that rewrites to empty, make Dictionary.Add throw
    /// ArgumentException.
    /// </summary>
    public Dictionary<string, List<string>> GroupColumnsByXmlArrayPrefix(Hashtable table)
    {
        string pattern = af.S.A.bme(1616449241);

        Dictionary<string, List<string>> dictionary = new Dictionary<string, List<string>>();

        List<string> allColumns = new List<string>();

        foreach (DictionaryEntry dictionaryEntry in table)
        {
            string key = Regex
                .Replace(dictionaryEntry.Key.ToString(), pattern, this.pathSeparator)
                .Replace(af.S.A.bme(1616449222), this.pathSeparator);

            List<string> columns = (dictionaryEntry.Value as Hashtable).Keys.Cast<string>().ToList<string>();

            allColumns.AddRange(columns);
            
            dictionary.Add(key, columns);
        }

        dictionary.Add(string.Empty, allColumns);
        
        return dictionary;
    }

    public ArrayList GetJsonOutputColumns()
    {
        return new ArrayList
        {
            new RefreshColumn
            {
                Name = this.jsonColumnName,
                Description = this.jsonColumnDescription,
                DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NTEXT
            }
        };
    }

    /// <summary>
    /// Writes each output's path, looked up by output name, into the property named
    /// pathPropertyName; outputs with no entry are left alone. An existing property is reused and
    /// only its value is replaced, so repeated calls add no second property.
    /// </summary>
    public void StoreOriginalArrayPathsAsCustomOutputProperty(Dictionary<string, string> precalculatedOutputPaths, IDTSOutputCollection100 outputCollection)
    {
        foreach (IDTSOutput100 output in outputCollection)
        {
            if (precalculatedOutputPaths.ContainsKey(output.Name))
            {
                IDTSCustomProperty100 customProperty = output.CustomPropertyCollection.FindByName(this.pathPropertyName);
                
                if (customProperty == null)
                {
                    customProperty = output.CustomPropertyCollection.New();
                
                    customProperty.Name = this.pathPropertyName;
                
                    customProperty.Description = this.pathPropertyDescription;
                }
                
                customProperty.Value = precalculatedOutputPaths[output.Name];
            }
        }
    }

    /// <summary>
    /// Gives every nested array of objects its own output, depth first. For each distinct child
    /// array path it deduces columns from the matching representatives and prefixes their names
    /// with the full path. It stores the parent output's columns followed by these under a valid
    /// output name, and records the name-to-path pair. With separator ".", parent "orders." and
    /// child "lines", the path is "orders.lines." and "qty" becomes "orders.lines.qty".
    /// parentOutputName must already be in outputColumnsDictionary, or AddRange gets null and
    /// throws.
    /// </summary>
    public void PrepareNextArrayOutputsRecursive(List<BsonDocumentNode> arrayRepresentatives, OrderedDictionary outputColumnsDictionary, Dictionary<string, string> outputPathLookup, string parentOutputName, string parentArrayPath = "")
    {
        string[] childComplexObjectArraysPaths = (from r in arrayRepresentatives
                                                  from a in r.ChildComplexObjectArraysPaths
                                                  select a).Distinct().ToArray();

        if (childComplexObjectArraysPaths.Length != 0)
        {
            Dictionary<string, List<BsonDocumentNode>> nestedRepresentatives = BsonSchemaAnalyzer.GroupArrayRepresentatives(childComplexObjectArraysPaths, arrayRepresentatives);

            foreach (string arrayPath in childComplexObjectArraysPaths)
            {
                string fullArrayPath = parentArrayPath + arrayPath + this.pathSeparator;

                List<BsonDocumentNode> nestedRepresentativesList = nestedRepresentatives[arrayPath];

                ArrayList arrayColumns = this.DeduceExternalColumns(nestedRepresentativesList);

                foreach (RefreshColumn refreshColumn in arrayColumns)
                {
                    refreshColumn.Name = fullArrayPath + refreshColumn.Name;
                }

                ArrayList outputColumns = new ArrayList();

                // Copying the parent's columns first means each nested output repeats all its
                // ancestors' columns ahead of its own.
                outputColumns.AddRange((ArrayList)outputColumnsDictionary[parentOutputName]);
                outputColumns.AddRange(arrayColumns);

                string validOutputName = CompositePath.GetValidObjectName(fullArrayPath, this.pathSeparator, this.nameReplacement);

                outputColumnsDictionary[validOutputName] = outputColumns;

                outputPathLookup[validOutputName] = fullArrayPath;
                
                // Recursion ends when no representative in the list has child arrays of objects.
                this.PrepareNextArrayOutputsRecursive(nestedRepresentativesList, outputColumnsDictionary, outputPathLookup, validOutputName, fullArrayPath);
            }
        }
    }

    public ArrayList DeduceExternalColumns(List<BsonDocumentNode> arrayElementRepresentatives)
    {
        return new ArrayList(BsonSchemaAnalyzer.DeduceColumnsMetadata(arrayElementRepresentatives, this.deductionLimit));
    }

    /// <summary>
    /// Adds an output, with external metadata columns marked used, for each requested name not yet
    /// present; existing outputs are untouched. existingNames is not updated while adding, so a
    /// name listed twice gets two outputs.
    /// </summary>
    public void CreateMissingArrayOutputs(IEnumerable<string> arrayOutputNames, IDTSOutputCollection100 outputCollection)
    {
        List<string> existingNames = new List<string>();

        foreach (IDTSOutput100 output in outputCollection)
        {
            existingNames.Add(output.Name);
        }

        foreach (string outputName in arrayOutputNames)
        {
            if (!existingNames.Contains(outputName))
            {
                IDTSOutput100 output = outputCollection.New();
                
                output.Name = outputName;
                
                output.ExternalMetadataColumnCollection.IsUsed = true;
            }
        }
    }

    /// <summary>
    /// Reuses outputs whose names are not requested, renaming them in collection order to missing
    /// requested names, and creates outputs only once none are left. It returns new name to old
    /// name for the renamed outputs only. Existing [A, B] with requested [A, C, D]: B becomes C,
    /// giving {C: B}, and D is created. Surplus unused outputs keep their old names.
    /// </summary>
    public Dictionary<string, string> RenameOrCreateMissingArrayOutputs(List<string> arrayOutputNames, IDTSOutputCollection100 outputCollection)
    {
        Dictionary<string, string> dictionary = new Dictionary<string, string>();

        List<string> requestedNames = arrayOutputNames.ToList<string>();

        List<IDTSOutput100> unusedOutputs = new List<IDTSOutput100>();

        List<string> existingNames = new List<string>();
        
        foreach (IDTSOutput100 output in outputCollection)
        {
            existingNames.Add(output.Name);
            
            if (!requestedNames.Contains(output.Name))
            {
                unusedOutputs.Add(output);
            }
        }

        foreach (string outputName in arrayOutputNames)
        {
            if (!existingNames.Contains(outputName))
            {
                IDTSOutput100 output;

                if (unusedOutputs.Count > 0)
                {
                    output = unusedOutputs[0];
                    
                    unusedOutputs.RemoveAt(0);
                    
                    dictionary[outputName] = output.Name;
                }
                else
                {
                    output = outputCollection.New();
                }

                output.Name = outputName;
                
                output.ExternalMetadataColumnCollection.IsUsed = true;
            }
        }

        return dictionary;
    }
}
