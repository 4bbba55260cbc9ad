/*
 * Builds the output layout for JSON data in a SQL Server Integration Services component. Column
 * paths are grouped by their array prefix, and column metadata is derived for each nested array of
 * objects so that each array path can have its own output. PrepareNextArrayOutputsRecursive fills
 * a metadata table and a map from normalized output names to original paths. The Create and Rename
 * methods align the component's outputs with those names, and
 * StoreOriginalArrayPathsAsCustomOutputProperty records each original path on its output.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Convert = System.Convert;
using Type = System.Type;
using System.Collections.Specialized;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using WelreRio.SqlServer.SSIS;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed class JsonOutputHelper
   {
      private string ValueSeparator;
      private string Substituent;
      private string ColumnName;
      private string ColumnDescription;
      private string OriginalPathColumnName;
      private string OriginalPathColumnDescription;
      private int JsonMaxDepth;

      public JsonOutputHelper(string valueSeparator, string substituent, string colName, string colDesc, string origPathColName, string origPathColDesc, int jsonMaxDepth)
      {
         this.ValueSeparator = valueSeparator;
         this.Substituent = substituent;
         this.ColumnName = colName;
         this.ColumnDescription = colDesc;
         this.OriginalPathColumnName = origPathColName;
         this.OriginalPathColumnDescription = origPathColDesc;
         this.JsonMaxDepth = jsonMaxDepth;
      }

      /// <summary>
      /// Flattens the column keys of every inner table, drops duplicates, and groups each column
      /// under its text up to and including the last separator. Columns without a separator go
      /// under the empty key; with separator "_", "items_price" goes under "items_".
      /// </summary>
      public Dictionary<string, List<string>> GroupColumnsByArrayPrefix(Hashtable paths)
      {
         var columns = new List<string>();

         foreach (Hashtable h in paths.Values)
         {
            columns.AddRange(h.Keys.Cast<string>());
         }

         var result = new Dictionary<string, List<string>>();

         foreach (var column in columns.Distinct())
         {
             int arrEnd = column.LastIndexOf(ValueSeparator);
             string prefix = string.Empty;

             if ( arrEnd >= 0 )
                prefix = column.Substring(0, arrEnd + ValueSeparator.Length);

            List<string> list;

            if (!result.TryGetValue(prefix, out list))
            {
               list = new List<string>();
               result.Add(prefix, list);
            }

            list.Add(column);
         }

         return result;
      }

      /// <summary>
      /// Each key becomes a prefix by turning "[*]", then any remaining "*", into the separator,
      /// and maps to that entry's column keys. An extra empty-string key lists every column, so Add
      /// throws if two keys yield the same prefix or one yields the empty string.
      /// </summary>
      public Dictionary<string, List<string>> GroupColumnsByXmlArrayPrefix(Hashtable paths)
      {
         const string OcurrencePattern = @"\[\*\]";

         var result = new Dictionary<string, List<string>>();
         
         var allColumns = new List<string>();

         foreach (DictionaryEntry e in paths)
         {
            string prefix = Regex.Replace(e.Key.ToString(), OcurrencePattern, ValueSeparator).Replace("*", ValueSeparator);
            List<string> list = (e.Value as Hashtable).Keys.Cast<string>().ToList();

            allColumns.AddRange(list);

            result.Add(prefix, list);
         }

         result.Add(String.Empty, allColumns);

         return result;
      }

      /// <summary>
      /// Always a single DT_NTEXT column with the configured name and description.
      /// </summary>
      public ArrayList GetJsonOutputColumns()
      {
         // Add JSON column to output buffer columns
         return new ArrayList { new RefreshColumn {
            Name = ColumnName,
            Description = ColumnDescription,
            DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NTEXT
         }};
      }

      public void StoreOriginalArrayPathsAsCustomOutputProperty(Dictionary<string, string> arrayPathOutputNames, IDTSOutputCollection100 outputs)
      {
         foreach (IDTSOutput100 root in outputs)
         {
            // Outputs not in the map are left alone; a matching output reuses its property of this
            // name or gets a new one, and the value is overwritten.
            if (arrayPathOutputNames.ContainsKey(root.Name)) {
               IDTSCustomProperty100 customPathProp = root.CustomPropertyCollection.FindByName(OriginalPathColumnName);

               if (customPathProp == null)
               {
                  customPathProp = root.CustomPropertyCollection.New();
                  customPathProp.Name = OriginalPathColumnName;
                  customPathProp.Description = OriginalPathColumnDescription;
               }

               customPathProp.Value = arrayPathOutputNames[root.Name];
            }
         }
      }

      /// <summary>
      /// Walks nested arrays of objects depth first and stops where the roots have no such child
      /// arrays. Each output gets its parent's columns followed by its own, so metaData must
      /// already hold an ArrayList under parentArrayPathOutputName; a missing entry reads as null
      /// and AddRange throws.
      /// </summary>
      public void PrepareNextArrayOutputsRecursive(List<JToken> roots, OrderedDictionary metaData, Dictionary<string, string> arrayPathOutputNames, string parentArrayPathOutputName, string parentOriginalArrayPath = "")
      {
         var nestedPaths = roots.SelectMany(r => r.ChildComplexObjectArraysPaths).Distinct().ToArray();

         if (nestedPaths.Length == 0)
            return;

         // Supplies, for each nested path, the tokens from which its columns are deduced.
         var representatives = JTokenHelper.GroupArrayRepresentatives(nestedPaths, roots);

         foreach (var nestedPath in nestedPaths)
         {
            // join with current path prefix
            var originalPath = parentOriginalArrayPath + nestedPath + ValueSeparator;
            var nestedRoots = representatives[nestedPath];
            var nestedMetaData = DeduceExternalColumns(nestedRoots);

            // rename columns to reflect their full nested path
            foreach (RefreshColumn col in nestedMetaData)
               col.Name = originalPath + col.Name;

            ArrayList outputColumns = new ArrayList();
            // The parent columns are copied into a new list, so the parent's own entry is left
            // unchanged.
            outputColumns.AddRange((ArrayList)metaData[parentArrayPathOutputName]);
            outputColumns.AddRange(nestedMetaData);

            // Process array paths consistently with current names ( avoid conflicts )
            var normalizedOutputName = CompositePath.GetValidObjectName(originalPath, ValueSeparator, Substituent);

            // Assigning by key replaces an entry with the same normalized name instead of
            // throwing.
            metaData[normalizedOutputName] = outputColumns;

            arrayPathOutputNames[normalizedOutputName] = originalPath;

            // nested recursion to add its own outputs
            PrepareNextArrayOutputsRecursive(nestedRoots, metaData, arrayPathOutputNames, normalizedOutputName, originalPath);
         }
      }

      public ArrayList DeduceExternalColumns(List<JToken> roots)
      {
         return new ArrayList(JTokenHelper.DeduceColumnsMetadata(roots, JsonMaxDepth));
      }

      /// <summary>
      /// Adds an output for each path that has no output of that name yet; existing outputs are
      /// neither renamed nor removed.
      /// </summary>
      public void CreateMissingArrayOutputs(IEnumerable<string> updatedPaths, IDTSOutputCollection100 outputs)
      {
         var innerOutputNames = new List<string>();

         foreach (IDTSOutput100 o in outputs)
         {
            innerOutputNames.Add(o.Name);
         }

         foreach (var path in updatedPaths)
         {
            if (!innerOutputNames.Contains(path))
            {
               var newOutput = outputs.New();
               newOutput.Name = path;
               newOutput.ExternalMetadataColumnCollection.IsUsed = true;
            }
         }
      }

      /// <summary>
      /// Outputs whose names are not in updatedPaths are orphans, and each missing path takes the
      /// first remaining orphan before a new output is created. The result maps only reused paths
      /// to the orphan's former name. For example, with outputs A, B and paths A, C, D, C takes B
      /// (C→B) and D gets a new output.
      /// </summary>
      public Dictionary<string, string> RenameOrCreateMissingArrayOutputs(List<string> updatedPaths, IDTSOutputCollection100 outputs)
      {
         Dictionary<string, string> result = new Dictionary<string, string>();
         var updatedPathsCopy = updatedPaths.ToList();
         var orphanOutputs = new List<IDTSOutput100>();
         var innerOutputNames = new List<string>();

         foreach (IDTSOutput100 o in outputs)
         {
            innerOutputNames.Add(o.Name);
            if (!updatedPathsCopy.Contains(o.Name))
            {
               orphanOutputs.Add(o);
            }
         }

         foreach (var path in updatedPaths)
         {
            if (!innerOutputNames.Contains(path))
            {
               // check left over ones or create new
               IDTSOutput100 newOutput;

               // if orphans are not reused we will have leftover external columns in the buffer
               if ( orphanOutputs.Count > 0 )
               {
                  newOutput = orphanOutputs[0];
                  orphanOutputs.RemoveAt(0);

                  result[path] = newOutput.Name;
               }
               else
               {
                  newOutput = outputs.New();
               }

               newOutput.Name = path;
               newOutput.ExternalMetadataColumnCollection.IsUsed = true;
            }
         }

         return result;
      }
   }
}
