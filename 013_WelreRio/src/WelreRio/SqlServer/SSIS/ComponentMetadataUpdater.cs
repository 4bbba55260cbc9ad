/*
 * Keeps a pipeline component's outputs, inputs and their columns in step with a new definition.
 * RefreshOutputColumns and RefreshExternalColumns return early when the metadata already matches.
 * Otherwise they either ask through a dialog in the designer or call SilentRefreshOutputMetadata
 * or SilentRefreshInputMetadata directly. Those methods reconcile outputs or inputs by name, prune
 * columns absent from the definition, update the rest and create missing ones, and may then list
 * the differences in a form. Three name-keyed caches of column maps are filled lazily, trimmed on
 * every column removal and replaced by ClearCachedMaps when a refresh path ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Provides an API for updating component metadata.
    /// </summary>
    sealed class ComponentMetadataUpdater
    {
        /// <summary>
        /// The component whose ComponentMetaData is read and changed. The static SyncOutputColumns
        /// builds an instance with null here. That works because PrepareOutputColumnCollection,
        /// SyncExistingColumns and CreateColumns read only the output they are given and the
        /// caches.
        /// </summary>
        private readonly PipelineComponent component;
        /// <summary>
        /// Keyed by output name and read only by GetOutputColumnsDifferences. There, a key makes an
        /// output be reported as added and also as removed, with the removal labelled by the stored
        /// value. Null means no renames.
        /// </summary>
        private Dictionary<string, string> renamedOutputs;
        /// <summary>
        /// Maps an output name to a map from output column name to output column, filled by
        /// GetOutputColumnMap. Cached maps are handed out as they are. Every removal of an output
        /// column must therefore also go through RemoveCachedOutputColumn or drop the output's
        /// entry, or later lookups see stale columns.
        /// </summary>
        private Dictionary<string, Dictionary<string, IDTSOutputColumn100>> cachedPropertyMap
            = new Dictionary<string, Dictionary<string, IDTSOutputColumn100>>();
        /// <summary>
        /// Maps an output name to a map from external column name to external column, filled by
        /// GetOutputExternalColumnMap and trimmed by RemoveCachedOutputExternalColumn.
        /// </summary>
        private Dictionary<string, Dictionary<string, IDTSExternalMetadataColumn100>> cachedOutputColumnsMap
            = new Dictionary<string, Dictionary<string, IDTSExternalMetadataColumn100>>();
        /// <summary>
        /// Maps an input name to a map from external column name to external column, filled by
        /// GetInputExternalColumnMap. SmartRefreshExternalColumns may fill it, and
        /// GetInputColumnsDifferences then reuses it within the same refresh.
        /// </summary>
        private Dictionary<string, Dictionary<string, IDTSExternalMetadataColumn100>> cachedInputColumnsMap
            = new Dictionary<string, Dictionary<string, IDTSExternalMetadataColumn100>>();

        /// <summary>
        /// Only stores the component; the caches start empty and no metadata is read until a
        /// refresh method runs.
        /// </summary>
        public ComponentMetadataUpdater(PipelineComponent component)
        {
            this.component = component;
        }

        /// <summary>
        /// Write-only, and read nowhere but the differences list, so it has to be assigned before a
        /// refresh for renames to show up there.
        /// </summary>
        public Dictionary<string, string> RenamedOutputs
        {
            set { renamedOutputs = value; }
        }

        /// <summary>
        /// outputsToCols maps each output name to an ArrayList of RefreshColumn. The cheapest check
        /// runs first: if no existing output lacks an entry and the output columns already match,
        /// nothing is written. Next the diff of customised mapped columns is built, and a matching
        /// external definition also ends the call. Every early exit clears the caches, because the
        /// checks filled them from metadata that a later call may change. skipMappings stops
        /// CreateColumns from adding output columns for new external columns.
        /// </summary>
        internal void RefreshOutputColumns(OrderedDictionary outputsToCols, bool sort, bool skipMappings = false)
        {
            // Computed once and reused by both early exits; an existing output without a
            // definition entry always forces the full path.
            var newConnections = HasNewConnections(outputsToCols);
            if (!newConnections && SafeToUseSmartRefreshByStructure(outputsToCols))
            {
                ClearCachedMaps();
                return;
            }

            // Built only when the structure check failed. It lists mapped output columns whose
            // settings differ both from their external column and from the definition. Its
            // ItemsCount decides both the second exit and whether a dialog is shown.
            var diff = MetadataDiff(outputsToCols);
            if (!newConnections && diff.ItemsCount == 0 && SafeToUseSmartRefreshByDefinition(outputsToCols))
            {
                ClearCachedMaps();
                return;
            }

            // The dialog is offered only when there is something to show and a designer is
            // running with an open form; otherwise the refresh is applied at once with smart refresh on.
            if (diff.ItemsCount > 0 && Utils.IsRunningInDesignMode() && Application.OpenForms.Count > 0)
            {
                // The dialog path clears the caches itself in its finally block, so no
                // ClearCachedMaps call follows here.
                AskRefreshOutputOptions(outputsToCols, sort, diff, skipMappings);
            }
            else
            {
                // smartRefresh is true here, so existing columns are updated in place instead of
                // being removed first.
                SilentRefreshOutputMetadata(outputsToCols, sort, true, skipMappings);
                ClearCachedMaps();
            }
        }

        /// <summary>
        /// Builds the list shown by ShowDifferencesForm. A definition output that cannot be found
        /// is reported as added with all its columns, and error outputs are skipped. Mapped outputs
        /// compare definition columns with their external columns through RemapColumns. The second
        /// loop reports existing outputs missing from the definition as removed. A name present in
        /// both the definition and renamedOutputs appears twice: once added with every definition
        /// column, and once removed with every external column under the name stored in
        /// renamedOutputs.
        /// </summary>
        List<ColumnsContainerDifference> GetOutputColumnsDifferences(IDictionary outputsToCols)
        {
            var result = new List<ColumnsContainerDifference>();
            foreach (DictionaryEntry item in outputsToCols)
            {
                var name = (string)item.Key;
                var cols = ((ArrayList)item.Value).Cast<RefreshColumn>().ToList();
                var diff = new ColumnsContainerDifference(name);

                IDTSOutput100 output;
                try
                {
                    // The collection indexer throws for an unknown name, and the catch treats any
                    // failure here as a brand-new output.
                    output = component.ComponentMetaData.OutputCollection[name];
                    if (output.IsErrorOut)
                        continue;
                }
                catch
                {
                    diff.Change = ColumnsContainerDifference.ChangeType.Added;
                    diff.AddedColumns.AddRange(cols);
                    result.Add(diff);
                    continue;
                }

                // Outputs without external metadata are compared only through the rename marker
                // below; their column changes are not listed.
                if (output.ExternalMetadataColumnCollection.IsUsed)
                {
                    if (renamedOutputs != null && renamedOutputs.ContainsKey(name))
                    {
                        foreach (var col in cols)
                            diff.AddedColumns.Add(col);
                    }
                    else
                    {
                        var externalColumnsMap = GetOutputExternalColumnMap(output.Name, output.ExternalMetadataColumnCollection);
                        RemapColumns(externalColumnsMap, cols, diff);
                    }
                }

                if (renamedOutputs != null && renamedOutputs.ContainsKey(name))
                {
                    diff.Change = ColumnsContainerDifference.ChangeType.Added;
                }
                if (diff.HasAnyChanges)
                {
                    result.Add(diff);
                }
            }

            // Process removed outputs.
            foreach (IDTSOutput100 output in component.ComponentMetaData.OutputCollection)
            {
                var outputName = output.Name;
                var hasRename = false;
                // Short-circuit evaluation sets hasRename only when the output is still in the
                // definition. An output missing from the definition is therefore labelled with its
                // own name even if it has a rename entry.
                if (!output.IsErrorOut && (!outputsToCols.Contains(outputName) || (hasRename = renamedOutputs != null && renamedOutputs.ContainsKey(outputName))))
                {
                    var diff = new ColumnsContainerDifference(hasRename ? renamedOutputs[outputName] : outputName) { Change = ColumnsContainerDifference.ChangeType.Removed };
                    foreach (IDTSExternalMetadataColumn100 col in output.ExternalMetadataColumnCollection)
                    {
                        diff.RemovedColumns.Add(new RefreshColumn(col));
                    }
                    result.Add(diff);
                }
            }

            return result;
        }

        /// <summary>
        /// Matches definition columns to external columns by exact, case-sensitive name. Matched
        /// pairs with any difference go to ModifiedColumns, unmatched definition columns to
        /// AddedColumns, and unmatched external columns to RemovedColumns. Example: external {A, B}
        /// against definition {A with length 100 instead of 50, C} gives Modified A (Length 50 to
        /// 100), Added C and Removed B. Two definition columns with the same matched name make the
        /// Add on processedExternalCols throw, so names must be unique per output.
        /// </summary>
        private static void RemapColumns(Dictionary<string, IDTSExternalMetadataColumn100> columnsMap, IEnumerable<RefreshColumn> columns, ColumnsContainerDifference diff)
        {
            var processedExternalCols = new Dictionary<string, object>();
            foreach (var col in columns)
            {
                IDTSExternalMetadataColumn100 exCol;
                if (columnsMap.TryGetValue(col.Name, out exCol))
                {
                    // Recording the name here is what keeps this external column out of the
                    // removed list built below.
                    processedExternalCols.Add(col.Name, null);
                    var differences = CheckColumnPropertiesDifference(exCol, col).ToList();
                    if (differences.Any())
                    {
                        diff.ModifiedColumns.Add(new ColumnMetadataDifference
                        {
                            ColumnName = exCol.Name,
                            Differences = differences
                        });
                    }
                }
                else
                {
                    diff.AddedColumns.Add(col);
                }
            }
            // Any external column whose name was never matched above is listed as removed.
            foreach (var exCol in columnsMap)
            {
                if (processedExternalCols.ContainsKey(exCol.Key)) continue;
                diff.RemovedColumns.Add(new RefreshColumn(exCol.Value));
            }
        }

        /// <summary>
        /// Uses the first open form as owner and does nothing when none is open. Failures are
        /// recorded and shown through HandleException instead of propagating into the refresh.
        /// </summary>
        static void ShowDifferencesForm(List<ColumnsContainerDifference> differences)
        {
            try
            {
                if (Application.OpenForms.Count > 0)
                {
                    MetadataChangeForm.Show(differences, Application.OpenForms[0]);
                }
            }
            catch (System.Exception e)
            {
                Telemetry.TrackException(e);
                HandleException(e);
            }
        }

        /// <summary>
        /// Input-side counterpart of RefreshOutputColumns, and an exact match ends the call.
        /// Otherwise every input is rebuilt after removing its columns (smartRefresh false), with
        /// one exception. If the inputs already have external columns, the designer is running and
        /// some input column is mapped under another name than its external column, smart refresh
        /// is used instead. It runs silently when the existing structure still fits or no form is
        /// open, and asks the user otherwise.
        /// </summary>
        internal void RefreshExternalColumns(ICollection<InputDefinition> inputs, bool sort)
        {
            if (SmartRefreshExternalColumns(inputs))
            {
                ClearCachedMaps();
                return;
            }
            // HasCachedInputColumns reads the metadata, not the caches: it is true when any input
            // already has external columns.
            if (HasCachedInputColumns() && Utils.IsRunningInDesignMode())
            {
                var customMappedInputs = GetCustomMappedInputDefinition(inputs);
                if (customMappedInputs.Count > 0)
                {
                    if (SafeToUseSmartRefreshByInputs(inputs))
                        SilentRefreshInputMetadata(inputs, sort, true);
                    else
                    {
                        if (Application.OpenForms.Count > 0)
                            AskRrefreshInputOption(inputs, sort, customMappedInputs);
                        else
                            SilentRefreshInputMetadata(inputs, sort, true);
                    }
                }
                else
                {
                    // No renamed mappings need preserving, so the input columns are rebuilt from
                    // scratch.
                    SilentRefreshInputMetadata(inputs, sort, false);
                }
            }
            else
            {
                // Outside the designer, or with no external columns yet, every input is rebuilt
                // without asking.
                SilentRefreshInputMetadata(inputs, sort, false);
            }
        }

        /// <summary>
        /// Inspects a list of input metadata and determines if the component's external columns currently match the definition.
        /// </summary>
        /// <param name="inputs">An <see cref="System.Collections.ICollection"/> containing input metadata.</param>
        /// <returns><c>true</c> if the component's external columns currently match the definition, otherwise <c>false</c>.</returns>
        bool SmartRefreshExternalColumns(ICollection<InputDefinition> inputs)
        {
            // no more inputs in the definition => the component shouldn't have a disconnected input
            if (component.ComponentMetaData.InputCollection.Count != inputs.Count) return false;

            // check existing inputs
            foreach (var input in inputs)
            {
                IDTSInput100 existingInput;
                try
                {
                    // The indexer throws for an unknown name; a missing input means the definition
                    // renamed or added an input.
                    existingInput = component.ComponentMetaData.InputCollection[input.Name];
                }
                catch //doesn't exist
                {
                    return false; //=> external columns need to be re-mapped to a different input
                }

                // new or deleted custom properties in the input definition => screen update
                if (!IsEqualCustomPropertyCollection(existingInput.CustomPropertyCollection, input.Properties)) return false;

                // new or deleted columns in the input definition => screen update
                if (input.Columns.Count != existingInput.ExternalMetadataColumnCollection.Count) return false;

                // The map is cached per input name. When this method returns false the map stays
                // cached, and GetInputColumnsDifferences reuses it in the same refresh.
                var externalColumns = GetInputExternalColumnMap(existingInput.Name, existingInput.ExternalMetadataColumnCollection);
                foreach (var col in input.Columns)
                {
                    IDTSExternalMetadataColumn100 exCol;
                    // column deleted and a new one created => case sensitive column name dif defined
                    if (!externalColumns.TryGetValue(col.Name, out exCol)
                   || !IsCompatible(exCol, col)) 
                        return false;// => external columns need to be re-mapped to a different input
                }
            }

            // Reached only when the input counts are equal and every definition input exists with
            // equal custom properties, the same column count and a compatible external column for
            // each definition column.
            return true;
        }

        /// <summary>
        /// Inspects a list of input metadata and determines if the component's external columns currently match the definition.
        /// </summary>
        /// <param name="inputs">An <see cref="System.Collections.ICollection"/> containing input metadata.</param>
        /// <returns><c>true</c> if the component's external columns structure(without checking the data types) still matches the definition, otherwise <c>false</c>.</returns>
        bool SafeToUseSmartRefreshByInputs(ICollection<InputDefinition> inputs)
        {
            // no more inputs in the definition => the component shouldn't have a disconnected input     
            if (component.ComponentMetaData.InputCollection.Count > inputs.Count) return false;

            // search by component's input collection to ignore new inputs in the input definition
            foreach (IDTSInput100 existingInput in component.ComponentMetaData.InputCollection)
            {
                // Name matching is ordinal and case-sensitive. This loop walks the existing
                // inputs, so inputs and columns that only the definition has are allowed. Existing
                // external columns {A, B} against definition {A, B, C} with equal types pass; a
                // definition of {A} alone fails the count check.
                var input = inputs.FirstOrDefault(c => c.Name == existingInput.Name);
                if (input == null) return false;// input doesn't exist yet

                // new or deleted custom properties in the input definition => screen update
                if (!IsEqualCustomPropertyCollection(existingInput.CustomPropertyCollection, input.Properties)) return false;

                // screen update
                if (existingInput.ExternalMetadataColumnCollection.Count > input.Columns.Count) return false;

                // ToDictionary throws on a repeated column name, so definition column names must
                // be unique per input.
                var externalColumns = input.Columns.ToDictionary(k => k.Name);
                foreach (IDTSExternalMetadataColumn100 exCol in existingInput.ExternalMetadataColumnCollection)
                {
                    RefreshColumn col;
                    if (!externalColumns.TryGetValue(exCol.Name, out col)) return false; // missing column => screen update
                    // column deleted and a new one created => case sensitive column name dif defined
                    if (!IsCompatible(exCol, col)) return false; // missing column or different column defined, screen update needed
                }
            }

            return true;
        }

        /// <summary>
        /// Compatible means equal data type, length, precision, scale and code page, plus custom
        /// properties equal in count, name, description and value.
        /// </summary>
        static bool IsCompatible(IDTSExternalMetadataColumn100 exCol, RefreshColumn col)
        {
            return exCol.DataType == col.DataType && exCol.Length == col.Length && exCol.Precision == col.Precision && exCol.Scale == col.Scale && exCol.CodePage == col.CodePage
                && IsEqualCustomPropertyCollection(exCol.CustomPropertyCollection, col.Properties);
        }

        /// <summary>
        /// Lazily yields one difference per custom property. Existing properties missing from the
        /// definition come first (new value null), along with changed values; definition properties
        /// not present yet follow (old value null). Example: existing {X=1, Y=2} against definition
        /// {X=1, Z=3} yields Y 2 to null, then Z null to 3. A null definition list counts as empty,
        /// so every existing property is reported as dropped.
        /// </summary>
        static IEnumerable<CustomPropertyValueDifference> GetCustomPropertyDifferences(IDTSCustomPropertyCollection100 existingProperties, ICollection<PropertyDefinition> properties)
        {
            properties = properties ?? new PropertyDefinition[0];
            var processed = new List<string>();

            foreach (IDTSCustomProperty100 existingProperty in existingProperties)
            {
                var props = properties.FirstOrDefault(p => p.Name == existingProperty.Name);
                if (props == null)
                {
                    yield return new CustomPropertyValueDifference(existingProperty.Name, existingProperty.Value, null);
                    continue;
                }

                // The static Equals tolerates nulls on either side; the new-property loop below
                // reports a null old value instead.
                if (!Equals(props.Value, existingProperty.Value))
                    yield return new CustomPropertyValueDifference(existingProperty.Name, existingProperty.Value, props.Value);

                // Only matched names are recorded, which keeps them out of the second loop;
                // unmatched existing properties were already reported above.
                processed.Add(existingProperty.Name);
            }

            foreach (var prop in properties)
            {
                if (processed.Contains(prop.Name)) continue;
                yield return new CustomPropertyValueDifference(prop.Name, null, prop.Value);
            }
        }

        /// <summary>
        /// Null on the definition side counts as empty, so an input with no custom properties
        /// equals a null list. Names are matched ordinally, and descriptions must match as well as
        /// values.
        /// </summary>
        static bool IsEqualCustomPropertyCollection(IDTSCustomPropertyCollection100 left, ICollection<PropertyDefinition> right)
        {
            right = right ?? new PropertyDefinition[0];
            // Different counts settle it. With equal counts, finding each existing property by
            // name also covers the other direction as long as names are unique.
            if (left.Count != right.Count) return false;
            foreach (IDTSCustomProperty100 existingProperty in left)
            {
                var property = right.FirstOrDefault(p => p.Name == existingProperty.Name);
                if (property == null) return false;
                if (property.Description != existingProperty.Description) return false;
                if (!Equals(property.Value, existingProperty.Value)) return false;
            }
            return true;
        }

        /// <summary>
        /// Determines whether there is any non-error output with a column collection.
        /// </summary>
        /// <returns>
        ///     <c>true</c> if there is any non-error output with a column collection, otherwise <c>false</c>.
        /// </returns>
        bool HasCachedOutputColumns()
        {
            // Read before a refresh changes anything, so SilentRefreshOutputMetadata can tell
            // whether the outputs had columns beforehand; error outputs do not count.
            foreach (IDTSOutput100 output in component.ComponentMetaData.OutputCollection)
            {
                if (!output.IsErrorOut && output.OutputColumnCollection.Count > 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Determines whether there is any input with an external column collection.
        /// </summary>
        /// <returns>
        ///     <c>true</c> if there is any input with an external column collection, otherwise <c>false</c>.
        /// </returns>
        bool HasCachedInputColumns()
        {
            foreach (IDTSInput100 input in component.ComponentMetaData.InputCollection)
            {
                if (input.ExternalMetadataColumnCollection.Count > 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Upserts each definition property by name: the collection indexer throws for an unknown
        /// name, and the catch creates the property. Properties absent from the definition are kept
        /// as they are. Hide is called only when IsHidden is set and is never undone. A null list
        /// changes nothing.
        /// </summary>
        static void SyncCustomProperty(ICollection<PropertyDefinition> properties, IDTSCustomPropertyCollection100 customPropertyCollection)
        {
            if (properties == null) return;
            foreach (var p in properties)
            {
                IDTSCustomProperty100 customProperty;
                try
                {
                    customProperty = customPropertyCollection[p.Name];
                }
                catch
                {
                    customProperty = customPropertyCollection.New();
                    customProperty.Name = p.Name;
                }

                customProperty.Value = p.Value;
                customProperty.Description = p.Description;

                if (p.IsHidden)
                    customProperty.Hide();
            }
        }

        /// <summary>
        /// Only outputs that already exist and use external metadata are inspected. Outputs that
        /// the definition adds produce no entry here, so on their own they never lead to the
        /// dialog.
        /// </summary>
        DiscardableMetadataDiff MetadataDiff(IDictionary outputsToCols)
        {
            var diff = new DiscardableMetadataDiff();
            foreach (DictionaryEntry item in outputsToCols)
            {
                IDTSOutput100 output;
                try
                {
                    output = component.ComponentMetaData.OutputCollection[item.Key];
                }
                catch
                {
                    continue;
                }
                var columnsToAdd = (ArrayList)item.Value;
                if (output.ExternalMetadataColumnCollection.IsUsed)
                {
                    var changes = new DiscardableOutputDiff(output.Name);
                    changes.ColumnsDifferences.AddRange(GetOutputColumnDifferences(output, columnsToAdd));
                    if (changes.ItemsCount > 0)
                    {
                        diff.ColumnsCollectionsDifferences.Add(changes);
                    }
                }
            }
            return diff;
        }

        /// <summary>
        /// Pairs each existing input with the definition input of the same name, so inputs present
        /// on only one side drop out. Keeps the pairs with at least one custom mapping; this is the
        /// data handed to RefreshDestinationDlg.
        /// </summary>
        private List<InputMappings> GetCustomMappedInputDefinition(ICollection<InputDefinition> inputsToCols)
        {
            return
                component.ComponentMetaData.InputCollection
                    .OfType<IDTSInput100>()
                    .Join(inputsToCols, c => c.Name, d => d.Name, (input, inputDefinition) => new { input, inputDefinition })
                    .Select(f => new { f.input, f.inputDefinition, CustomMappings = GetCustomMappings(f.input, f.inputDefinition.Columns) })
                    .Where(g => g.CustomMappings.Any())
                    .Select(h => new InputMappings { Name = h.input.Name, Mappings= h.CustomMappings })
                    .ToList();
        }

        /// <summary>
        /// Joins external columns to the input columns that reference them through
        /// ExternalMetadataColumnID. It keeps pairs whose external column is still in the
        /// definition and returns those whose input column has another name. Example: external
        /// column CustomerId fed by input column CustId, with CustomerId still defined, yields the
        /// mapping (CustomerId, CustId); a pair with equal names is dropped.
        /// </summary>
        static List<ColumnMappingDefinition> GetCustomMappings(IDTSInput100 input, ICollection<RefreshColumn> columns)
        {
            return
                input.ExternalMetadataColumnCollection
                    .OfType<IDTSExternalMetadataColumn100>()
                    .Join(input.InputColumnCollection.OfType<IDTSInputColumn100>(), d => d.ID, e => e.ExternalMetadataColumnID, (f, g) => new { Ex = f, In = g })
                    .Select(h => new ColumnMappingDefinition(h.Ex.Name, h.In.Name))
                    .Join(columns, h => h.ExternalMetadataColumnName, i => i.Name, (j, k) => j)
                    .Where(l => l.InputColumnName != l.ExternalMetadataColumnName)
                    .ToList();
        }

        /// <summary>
        /// True as soon as an existing output has no entry; the OrderedDictionary indexer returns
        /// null for a missing key. Error outputs are checked too, so an error output left out of
        /// the definition also counts.
        /// </summary>
        bool HasNewConnections(IDictionary outputsToCols)
        {
            foreach (IDTSOutput100 output in component.ComponentMetaData.OutputCollection)
            {
                if (outputsToCols[output.Name] != null) continue;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Determines whether it is safe to use the smart refresh by checking the output structure.
        /// Assumes the same source or destination but the query might differ, it might need re-validatation.
        /// Returns true if at least provider, columns names and connection name match.
        /// </summary>
        /// <param name="outputsToCols">An <see cref="IDictionary"/> that associates outputs with columns.</param>
        /// <returns>true if it is safe to use the smart refresh, otherwise false.</returns>
        bool SafeToUseSmartRefreshByStructure(IDictionary outputsToCols)
        {
            // Checks definition columns against output columns, including custom properties. Every
            // definition output must already exist. The count check is waived for error outputs,
            // but each of their definition columns must still be found.
            foreach (DictionaryEntry item in outputsToCols)
            {
                IDTSOutput100 output;
                try
                {
                    output = component.ComponentMetaData.OutputCollection[item.Key];                    
                }
                catch
                {
                    return false;
                }

                var columnsToAdd = (ArrayList)item.Value;
                // Equal counts, together with every definition column being found below, mean that
                // no output column is left over.
                if (columnsToAdd.Count != output.OutputColumnCollection.Count && !output.IsErrorOut) return false;

                var metadataColumns = GetOutputColumnMap(output.Name, output.OutputColumnCollection);
                foreach (RefreshColumn col in columnsToAdd)
                {
                    // Output columns carry OutputName when it is set, so a definition column named
                    // A with OutputName A_out is looked up as A_out.
                    var name = string.IsNullOrEmpty(col.OutputName) ? col.Name : col.OutputName;

                    IDTSOutputColumn100 metaCol;
                    if (!metadataColumns.TryGetValue(name, out metaCol))
                        return false;

                    if (CheckColumnPropertiesDifference(metaCol, col).Any())
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Determines whether it is safe to use the smart refresh by checking the external columns definitions.
        /// Assumes the same source or destination but the query might differ, it might need re-validatation.
        /// Returns true if at least external columns structure, definitions, providers, connection names match.
        /// </summary>
        /// <param name="outputsToCols">An <see cref="IDictionary"/> that associates outputs with columns.</param>
        /// <returns>true if it is safe to use the smart refresh, otherwise false.</returns>
        bool SafeToUseSmartRefreshByDefinition(IDictionary outputsToCols)
        {
            // Error outputs are skipped. Lookups use col.Name because external columns keep the
            // source names even when OutputName renames the output column.
            foreach (DictionaryEntry entry in outputsToCols)
            {
                IDTSOutput100 output;
                try
                {
                    output = component.ComponentMetaData.OutputCollection[entry.Key];
                }
                catch
                {
                    return false;
                }

                if (output.IsErrorOut) continue;
                var columnsToAdd = (ArrayList)entry.Value;
                // Requires exactly as many definition columns as external columns; together with
                // each name being found, this rules out added or removed columns.
                if (columnsToAdd.Count != output.ExternalMetadataColumnCollection.Count) return false;

                var externalColumns = GetOutputExternalColumnMap(output.Name, output.ExternalMetadataColumnCollection);
                foreach (RefreshColumn col in columnsToAdd)
                {
                    IDTSExternalMetadataColumn100 exCol;
                    if (!externalColumns.TryGetValue(col.Name, out exCol)
                        || !IsCompatible(exCol, col))
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Gets the column map of the supplied output.
        /// </summary>
        /// <param name="input">The name of the output.</param>
        /// <param name="collection">An <see cref="IDTSOutputColumnCollection100"/> containing output columns.</param>
        /// <returns>A <see cref="Dictionary{TKey, TValue}"/> that associates column names with columns.</returns>
        Dictionary<string, IDTSOutputColumn100> GetOutputColumnMap(string input, IDTSOutputColumnCollection100 collection)
        {
            Dictionary<string, IDTSOutputColumn100> columnMap;
            if (cachedPropertyMap.TryGetValue(input, out columnMap))
            {
                return columnMap;
            }

            columnMap = new Dictionary<string, IDTSOutputColumn100>();
            for (var i = 0; i < collection.Count; i++)
            {
                var metaCol = collection[i];
                columnMap.Add(metaCol.Name, metaCol);
            }

            cachedPropertyMap[input] = columnMap;
            return columnMap;
        }

        /// <summary>
        /// Gets the external metadata column map of the supplied output.
        /// </summary>
        /// <param name="output">The name of the output.</param>
        /// <param name="collection">An <see cref="IDTSExternalMetadataColumnCollection100"/> containing external metadata columns.</param>
        /// <returns>A <see cref="Dictionary{TKey, TValue}"/> that associates column names with columns.</returns>
        Dictionary<string, IDTSExternalMetadataColumn100> GetOutputExternalColumnMap(string output, IDTSExternalMetadataColumnCollection100 collection)
        {
            return GetExternalColumnMap(cachedOutputColumnsMap, output, collection);
        }

        /// <summary>
        /// Gets the external metadata column map of the supplied input.
        /// </summary>
        /// <param name="input">The name of the input.</param>
        /// <param name="collection">An <see cref="IDTSExternalMetadataColumnCollection100"/> containing external metadata columns.</param>
        /// <returns>A <see cref="Dictionary{TKey, TValue}"/> that associates column names with columns.</returns>
        Dictionary<string, IDTSExternalMetadataColumn100> GetInputExternalColumnMap(string input, IDTSExternalMetadataColumnCollection100 collection)
        {
            return GetExternalColumnMap(cachedInputColumnsMap, input, collection);
        }

        /// <summary>
        /// The string parameter named component hides the field of the same name inside this
        /// method. The caching rule is the same as in GetOutputColumnMap, with the cache chosen by
        /// the caller.
        /// </summary>
        Dictionary<string, IDTSExternalMetadataColumn100> GetExternalColumnMap(Dictionary<string, Dictionary<string, IDTSExternalMetadataColumn100>> map,
            string component, IDTSExternalMetadataColumnCollection100 collection)
        {
            Dictionary<string, IDTSExternalMetadataColumn100> columnMap;
            if (map.TryGetValue(component, out columnMap))
            {
                return columnMap;
            }

            columnMap = new Dictionary<string, IDTSExternalMetadataColumn100>();
            for (var i = 0; i < collection.Count; i++)
            {
                var metaCol = collection[i];
                columnMap.Add(metaCol.Name, metaCol);
            }

            map[component] = columnMap;
            return columnMap;
        }

        /// <summary>
        /// Removes the cached output column from the output map.
        /// </summary>
        /// <param name="output">The name of the output.</param>
        /// <param name="name">The name of the column.</param>
        void RemoveCachedOutputColumn(string output, string name)
        {
            // A no-op when no map was cached for the output yet; the next lookup then builds the
            // map from the live collection.
            Dictionary<string, IDTSOutputColumn100> columnMap;
            if (cachedPropertyMap.TryGetValue(output, out columnMap))
            {
                columnMap.Remove(name);
            }
        }

        /// <summary>
        /// Removes the cached output external column from the output external map.
        /// </summary>
        /// <param name="output">The name of the output.</param>
        /// <param name="name">The name of the column.</param>
        void RemoveCachedOutputExternalColumn(string output, string name)
        {
            RemoveCachedExternalColumn(cachedOutputColumnsMap, output, name);
        }

        /// <summary>
        /// Removes the cached input external column from the input external map.
        /// </summary>
        /// <param name="input">The name of the input.</param>
        /// <param name="name">The name of the column.</param>
        void RemoveCachedInputExternalColumn(string input, string name)
        {
            RemoveCachedExternalColumn(cachedInputColumnsMap, input, name);
        }

        /// <summary>
        /// As with the other removal helpers, a missing cache entry is harmless because the map
        /// would later be built from the current collection.
        /// </summary>
        void RemoveCachedExternalColumn(Dictionary<string, Dictionary<string, IDTSExternalMetadataColumn100>> map,
            string component, string name)
        {
            Dictionary<string, IDTSExternalMetadataColumn100> columnMap;
            if (map.TryGetValue(component, out columnMap))
            {
                columnMap.Remove(name);
            }
        }

        /// <summary>
        /// Clears the cached column maps.
        /// </summary>
        void ClearCachedMaps()
        {
            // New dictionaries are assigned rather than the old ones cleared. A map already handed
            // to a caller keeps its contents, while later lookups rebuild from the metadata.
            cachedPropertyMap = new Dictionary<string, Dictionary<string, IDTSOutputColumn100>>();
            cachedOutputColumnsMap = new Dictionary<string, Dictionary<string, IDTSExternalMetadataColumn100>>();
            cachedInputColumnsMap = new Dictionary<string, Dictionary<string, IDTSExternalMetadataColumn100>>();
        }

        /// <summary>
        /// Asks the user to refresh the destination and update the mappings and the desired data types.
        /// </summary>
        /// <param name="inputs">An <see cref="System.Collections.ICollection"/> containing input metadata.</param>
        void AskRrefreshInputOption(ICollection<InputDefinition> inputs, bool sort, List<InputMappings> customMappedInputs)
        {
            // Shows RefreshDestinationDlg modally on the first open form's message loop, listing
            // the inputs whose custom mappings are at stake. When the user confirms, the inputs
            // are refreshed with the dialog's SmartRefresh choice and the editor page is reset
            // through OnFormClosed. Nothing happens without an open form. Errors, including any
            // from OnFormClosed, go to Telemetry and HandleException rather than being thrown.
            if (Application.OpenForms.Count > 0)
            {
                var owner = Application.OpenForms[0];

                // The owner's OK result is held as None while the nested dialog runs and is put
                // back afterwards, whether the user confirmed or cancelled.
                var dlgRes = owner.DialogResult;
                if (dlgRes == DialogResult.OK)
                    owner.DialogResult = DialogResult.None;

                // BeginInvoke queues the work on the owner's message loop; the wait handle is
                // signalled by hand before EndInvoke is called.
                var asyncResult = owner.BeginInvoke(new MethodInvoker(() =>
                {
                    try
                    {
                        var dlg = new RefreshDestinationDlg {Mappings = customMappedInputs};
                        if (dlg.ShowDialog(owner) == DialogResult.OK)
                        {
                            // Only this branch clears the caches, through
                            // SilentRefreshInputMetadata; a cancel leaves them filled.
                            SilentRefreshInputMetadata(inputs, sort, dlg.SmartRefresh);

                            OnFormClosed(owner);
                        }

                        if (dlgRes == DialogResult.OK)
                            owner.DialogResult = DialogResult.OK;
                    }
                    catch (System.Exception e)
                    {
                        Telemetry.TrackException(e);
                        HandleException(e);
                    }
                }));
                ((ManualResetEvent)asyncResult.AsyncWaitHandle).Set();
                owner.EndInvoke(asyncResult);
            }
        }

        /// <summary>
        /// Asks the user to refresh the destination metadata.
        /// </summary>
        /// <param name="outputsToCols">An <see cref="IDictionary"/> that associates outputs with columns.</param>
        /// <param name="sort">Indicates whether to sort columns alphabetically.</param>
        void AskRefreshOutputOptions(OrderedDictionary outputsToCols, bool sort, DiscardableMetadataDiff diff, bool skipMappings)
        {
            // Same flow as AskRrefreshInputOption, but RefreshColsDlg shows the metadata diff. The
            // caches are cleared in finally, whether the user confirmed or cancelled, or an error
            // occurred.
            if (Application.OpenForms.Count > 0)
            {
                var owner = Application.OpenForms[0];

                var dlgRes = owner.DialogResult;
                if (dlgRes == DialogResult.OK)
                    owner.DialogResult = DialogResult.None;

                var asyncResult = owner.BeginInvoke(new MethodInvoker(() =>
                {
                    try
                    {
                        var dlg = new RefreshColsDlg();
                        dlg.Differences = diff;
                        if (dlg.ShowDialog(owner) == DialogResult.OK)
                        {
                            SilentRefreshOutputMetadata(outputsToCols, sort, dlg.SmartRefresh, skipMappings);

                            OnFormClosed(owner);
                        }
                        if (dlgRes == DialogResult.OK)
                            owner.DialogResult = DialogResult.OK;
                    }
                    catch (System.Exception e)
                    {
                        Telemetry.TrackException(e);
                        HandleException(e);
                    }
                    finally
                    {
                        ClearCachedMaps();
                    }
                }));
                ((ManualResetEvent)asyncResult.AsyncWaitHandle).Set();
                owner.EndInvoke(asyncResult);
            }
        }

        /// <summary>
        /// Silently refreshes the destination metadata without prompting the user.
        /// </summary>
        /// <param name="outputsToCols">An <see cref="IDictionary"/> that associates outputs with columns.</param>
        /// <param name="sort">Indicates whether to sort columns alphabetically.</param>
        /// <param name="smartRefresh">Indicates whether to keep the type, length, precision, scale and code page the same whenever possible.</param>
        void SilentRefreshOutputMetadata(IDictionary outputsToCols, bool sort, bool smartRefresh, bool skipMappings)
        {
            // The order is required. The differences are computed before KeepLastConnections
            // renames, reuses or removes outputs, because they describe the old state. Afterwards
            // every definition key exists as an output, so the indexer below cannot miss. With
            // smartRefresh false each output is emptied first and then rebuilt; otherwise columns
            // are pruned, updated and created in place. The caches are not cleared here; callers
            // do that.
            var hasChangedOutputs = HasCachedOutputColumns();

            var differences = GetOutputColumnsDifferences(outputsToCols);
            KeepLastConnections(outputsToCols);

            foreach (DictionaryEntry item in outputsToCols)
            {
                var output = component.ComponentMetaData.OutputCollection[item.Key];
                var columnsToAdd = (ArrayList)item.Value;

                if (sort)
                {
                    // ArrayList.Sort reorders the caller's list in place, using the elements' own
                    // comparison.
                    columnsToAdd.Sort();
                }

                // Non-error outputs lose all output and external columns; error outputs keep their
                // special columns.
                if (!smartRefresh)
                {
                    RemoveExistingMetadataColumns(output);
                }
                SyncOutputColumns(output, columnsToAdd, component.ComponentMetaData.UsesDispositions, skipMappings);
            }
            
            // The form appears only in the designer, only when outputs had columns before the
            // refresh, and only when something differs.
            if (hasChangedOutputs && Utils.IsRunningInDesignMode() && differences.Any())
            {
                ShowDifferencesForm(differences);
            }
        }

        /// <summary>
        /// Entry point for callers without an updater. A throwaway instance with a null component
        /// and empty caches runs the sync, so nothing is cached across calls, and skipMappings is
        /// false.
        /// </summary>
        public static void SyncOutputColumns(IDTSOutput100 output, IList columnsToAdd, bool usesDisposition)
        {
            var worker = new ComponentMetadataUpdater(null);
            worker.SyncOutputColumns(output, columnsToAdd, usesDisposition, false);
        }

        /// <summary>
        /// Pruning comes first so that the update step touches only columns that remain. Creation
        /// comes last so it can skip names that already exist.
        /// </summary>
        void SyncOutputColumns(IDTSOutput100 output, IList columnsToAdd, bool usesDisposition, bool skipMappings)
        {
            PrepareOutputColumnCollection(output, columnsToAdd);
            SyncExistingColumns(output, columnsToAdd);
            CreateColumns(output, columnsToAdd, usesDisposition, skipMappings);
        }

        /// <summary>
        /// Compares only the first columns.Count positions by name; extra trailing columns in the
        /// collection do not make the result false.
        /// </summary>
        static bool AreOutputCollectionOrderdSame(IDTSOutputColumnCollection100 outcols, IList<string> columns)
        {
            for (var i = 0; i < columns.Count; i++)
            {
                if (outcols[i].Name != columns[i]) return false;
            }
            return true;
        }

        /// <summary>
        /// Rebuilds the collection in the order of columns. The attributes of each listed column
        /// are captured by name, everything is removed, and the columns are recreated in order.
        /// Columns not named in the list are gone afterwards. Only the attributes set in the loop
        /// below are restored, so custom properties and ErrorRowDisposition are not carried over.
        /// Nothing changes when the order already matches.
        /// </summary>
        public static void SortOutputColumns(IDTSOutputColumnCollection100 outputColumnCollection, IList<string> columns)
        {
            if (AreOutputCollectionOrderdSame(outputColumnCollection, columns)) return;
            var temp = columns.Select(c =>
            {
                var metaCol = outputColumnCollection[c];
                return new
                {
                    metaCol.Name,
                    metaCol.DataType,
                    metaCol.Length,
                    metaCol.Precision,
                    metaCol.Scale,
                    metaCol.CodePage,
                    metaCol.LineageID,
                    metaCol.Description,
                    metaCol.ComparisonFlags,
                    metaCol.ExternalMetadataColumnID,
                    metaCol.SortKeyPosition,
                    metaCol.TruncationRowDisposition,
                    metaCol.ErrorOrTruncationOperation
                };
            })
            .ToList();

            // The snapshot was materialised with ToList before this point; a lazy Select would
            // otherwise read from the collection after it is emptied.
            outputColumnCollection.RemoveAll();

            foreach (var item in temp)
            {
                var metaCol = outputColumnCollection.New();
                metaCol.Name = item.Name;
                metaCol.SetDataTypeProperties(item.DataType, item.Length, item.Precision, item.Scale, item.CodePage);
                metaCol.Description = item.Description;
                metaCol.ComparisonFlags = item.ComparisonFlags;
                metaCol.ExternalMetadataColumnID = item.ExternalMetadataColumnID;
                metaCol.SortKeyPosition = item.SortKeyPosition;
                metaCol.TruncationRowDisposition = item.TruncationRowDisposition;
                metaCol.ErrorOrTruncationOperation = item.ErrorOrTruncationOperation;
            }
        }

        /// <summary>
        /// Silently refreshes the destination metadata without prompting the user.
        /// </summary>
        /// <param name="inputs">An <see cref="System.Collections.ICollection"/> containing input metadata.</param>
        /// <param name="sort">Indicates whether to sort columns alphabetically.</param>
        /// <param name="smartRefresh">Indicates whether to keep the type, length, precision and scale the same whenever possible.</param>
        void SilentRefreshInputMetadata(ICollection<InputDefinition> inputs, bool sort, bool smartRefresh)
        {
            // Input-side counterpart of SilentRefreshOutputMetadata, with the same ordering.
            // Differences are taken from the old state, then KeepLastConnectionsExternal makes
            // every definition input exist, then each input is pruned, updated and extended.
            // Unlike the output path, this method clears the caches itself at the end.
            var hasChangedInputs = HasCachedInputColumns();

            var differences = GetInputColumnsDifferences(inputs);
            KeepLastConnectionsExternal(inputs);
            foreach (var i in inputs)
            {
                var inputMetadata = component.ComponentMetaData.InputCollection[i.Name];
                var columns = i.Columns;
                if (sort)
                {
                    // Sorting builds a new array ordered by name, so the definition's own column
                    // order is left untouched.
                    columns = i.Columns.OrderBy(c => c.Name).ToArray();
                }
                if (!smartRefresh)
                {
                    RemoveExistingInputColumns(inputMetadata);
                }

                // Pruning removes external columns absent from the definition,
                // SyncExternalColumnmns updates the survivors, and SyncOutputCustomProperties
                // creates the missing ones. With smartRefresh false the first two find nothing
                // left.
                PrepareExternalColumnCollection(inputMetadata, columns);
                SyncExternalColumnmns(inputMetadata.ExternalMetadataColumnCollection, columns);
                SyncOutputCustomProperties(inputMetadata, columns);
            }

            if (hasChangedInputs && Utils.IsRunningInDesignMode() && differences.Any())
            {
                ShowDifferencesForm(differences);
            }
            // Clearing here means the callers that take this path need not clear again.
            ClearCachedMaps();
        }

        /// <summary>
        /// Gets a list of input columns that changed and the type of the change (e.g.: added).
        /// </summary>
        /// <param name="inputs">An <see cref="System.Collections.ICollection"/> containing input metadata.</param>
        /// <returns></returns>
        List<ColumnsContainerDifference> GetInputColumnsDifferences(ICollection<InputDefinition> inputs)
        {
            // Same scheme as GetOutputColumnsDifferences without renames or error-output handling,
            // with every entry flagged as an input. Inputs without external metadata contribute an
            // entry only when they are missing. The ToDictionary below throws on repeated input
            // names.
            var result = new List<ColumnsContainerDifference>();
            foreach (var i in inputs)
            {
                var name = i.Name;
                var diff = new ColumnsContainerDifference(name) { IsOutput = false };

                IDTSInput100 inputMeta;
                try
                {
                    inputMeta = component.ComponentMetaData.InputCollection[name];
                }
                catch
                {
                    diff.Change = ColumnsContainerDifference.ChangeType.Added;
                    diff.AddedColumns.AddRange(i.Columns);
                    result.Add(diff);
                    continue;
                }

                if (inputMeta.ExternalMetadataColumnCollection.IsUsed)
                {
                    var externalColumns = GetInputExternalColumnMap(inputMeta.Name, inputMeta.ExternalMetadataColumnCollection);
                    RemapColumns(externalColumns, i.Columns, diff);
                }

                if (diff.HasAnyChanges)
                {
                    result.Add(diff);
                }
            }

            // Process removed externalcolumns
            var map = inputs.ToDictionary(c => c.Name);
            // Existing inputs absent from the definition are reported as removed, together with
            // all their external columns.
            foreach (IDTSInput100 input in component.ComponentMetaData.InputCollection)
            {
                if (!map.ContainsKey(input.Name))
                {
                    var diff = new ColumnsContainerDifference(input.Name);
                    diff.IsOutput = false;
                    diff.Change = ColumnsContainerDifference.ChangeType.Removed;
                    foreach (IDTSExternalMetadataColumn100 col in input.ExternalMetadataColumnCollection)
                    {
                        diff.RemovedColumns.Add(new RefreshColumn(col));
                    }
                    result.Add(diff);
                }
            }
            return result;
        }

        /// <summary>
        /// Makes the output collection carry exactly the definition's names, reusing existing
        /// output objects where possible. If the first non-error output's name differs from the
        /// first definition key, that output is emptied and renamed to the key, after removing any
        /// other output already named so. Then every output not named in the definition, error
        /// outputs included, is queued. Each definition name still missing takes the first queued
        /// output or a new one, and the leftovers are removed. Example: outputs [Main, Old] with
        /// keys [Main, New] turn Old into New.
        /// </summary>
        private void KeepLastConnections(IDictionary outputsToCols)
        {
            var outputs = component.ComponentMetaData.OutputCollection;
            if (outputs.Count > 0 && outputsToCols.Count > 0)
            {
                string firstOutputName = string.Empty;
                foreach (string key in outputsToCols.Keys)
                {
                    firstOutputName = key;
                    break;
                }
                IDTSOutput100 firstOutput = null;
                foreach (IDTSOutput100 output in outputs)
                {
                    if (!output.IsErrorOut)
                    {
                        firstOutput = output;
                        break;
                    }
                }
                if (firstOutput.Name != firstOutputName)
                {
                    IDTSOutput100 newPlaceHolder = outputs.FindByName(firstOutputName);
                    if ((object)newPlaceHolder != null && newPlaceHolder.ID != firstOutput.ID)
                    {
                        // The other output must go before the rename so that two outputs never
                        // share one name.
                        RemoveExistingMetadataColumns(newPlaceHolder);
                        outputs.RemoveObjectByID(newPlaceHolder.ID);
                    }
                    RemoveExistingMetadataColumns(firstOutput);
                    firstOutput.Name = firstOutputName;
                }
            }
            // metadataColumnCount is the number of outputs, taken once before the loop.
            var outputsToDelete = new List<IDTSOutput100>();
            var metadataColumnCount = outputs.Count;
            for (var i = 0; i < metadataColumnCount; i++)
            {
                var outputColumn = outputs[i];

                if (!outputsToCols.Contains(outputColumn.Name))
                {
                    outputsToDelete.Add(outputColumn);
                }
            }

            foreach (string key in outputsToCols.Keys)
            {
                var newOne = outputs.FindByName(key);
                if (newOne == null)
                {
                    IDTSOutput100 modifiedPlaceHolder;
                    if (outputsToDelete.Count > 0)
                    {
                        modifiedPlaceHolder = outputsToDelete[0];
                        outputsToDelete.RemoveAt(0);
                    }
                    else
                    {
                        // A new output is created only when no queued output is left to take over.
                        modifiedPlaceHolder = outputs.New();
                    }
                    modifiedPlaceHolder.Name = key;
                    // A reused output keeps its columns until SilentRefreshOutputMetadata prunes
                    // or empties it. SynchronousInputID 0 makes the output asynchronous, and
                    // ExclusionGroup 0 takes it out of any exclusion group.
                    modifiedPlaceHolder.ExternalMetadataColumnCollection.IsUsed = true;
                    modifiedPlaceHolder.ExclusionGroup = 0;
                    modifiedPlaceHolder.SynchronousInputID = 0;
                }
            }

            // Whatever is still queued had no definition name to take over and is removed.
            foreach (IDTSOutput100 output in outputsToDelete)
            {
                outputs.RemoveObjectByID(output.ID);
            }
        }

        /// <summary>
        /// Input-side counterpart of KeepLastConnections, without the first-entry rename step.
        /// Existing inputs not in the definition are queued. Each definition input that cannot be
        /// found takes a queued input or a new one and receives the definition's settings, and the
        /// leftovers are removed. ToDictionary throws on repeated definition names.
        /// </summary>
        void KeepLastConnectionsExternal(ICollection<InputDefinition> inputs)
        {
            var existing = inputs.ToDictionary(k => k.Name);

            var newOnes = new List<IDTSInput100>();
            var count = component.ComponentMetaData.InputCollection.Count;
            for (var i = 0; i < count; i++)
            {
                var input = component.ComponentMetaData.InputCollection[i];

                // Inputs not named in the definition are candidates for reuse; any not reused are
                // removed at the end.
                if (!existing.ContainsKey(input.Name))
                {
                    newOnes.Add(input);
                }
            }

            foreach (var input in inputs)
            {
                IDTSInput100 toCheck;
                try
                {
                    toCheck = component.ComponentMetaData.InputCollection[input.Name];
                }
                catch (System.Exception)
                {
                    // The indexer throws for a missing name. A queued input is then reused,
                    // keeping its object while it is renamed and reconfigured.
                    if (newOnes.Count > 0)
                    {
                        toCheck = newOnes[0];
                        newOnes.RemoveAt(0);
                    }
                    else
                        toCheck = component.ComponentMetaData.InputCollection.New();
                    toCheck.Name = input.Name;
                    toCheck.ExternalMetadataColumnCollection.IsUsed = true;
                    toCheck.HasSideEffects = input.HasSideEffects;
                    toCheck.ErrorOrTruncationOperation = input.ErrorOrTruncationOperation;
                    toCheck.ErrorRowDisposition = input.ErrorRowDisposition;
                }

                // Runs for found and reused inputs alike, so input custom properties are upserted
                // on every refresh.
                SyncCustomProperty(input.Properties, toCheck.CustomPropertyCollection);

            }

            // Removal happens after the loop so that a reused input is never removed.
            foreach (var input in newOnes)
            {
                component.ComponentMetaData.InputCollection.RemoveObjectByID(input.ID);
            }
        }

        /// <summary>
        /// Removes all existing output and output columns metadata.
        /// </summary>
        /// <param name="output">An <see cref="IDTSOutput100"/> containing output metadata.</param>
        void RemoveExistingMetadataColumns(IDTSOutput100 output)
        {
            // Error outputs keep their special columns. The loop runs backwards so that removing
            // by index does not shift the columns still to be visited. Other outputs lose both
            // collections, and both cached maps for the name are dropped so that later lookups
            // rebuild from the empty collections.
            if (output.IsErrorOut)
            {
                for (var i = output.OutputColumnCollection.Count - 1; i >= 0; i--)
                {
                    var outputColumn = output.OutputColumnCollection[i];
                    if (!IsSpecialColumn(outputColumn, true))
                    {
                        RemoveCachedOutputColumn(output.Name, outputColumn.Name);
                        output.OutputColumnCollection.RemoveObjectByIndex(i);
                    }
                }
            }
            else
            {
                // Special columns of non-error outputs are not protected here.
                output.OutputColumnCollection.RemoveAll();
                output.ExternalMetadataColumnCollection.RemoveAll();

                cachedPropertyMap.Remove(output.Name);
                cachedOutputColumnsMap.Remove(output.Name);
            }
        }

        /// <summary>
        /// Removes the existing input columns.
        /// </summary>
        /// <param name="input">An <see cref="IDTSInput100"/> containing input metadata.</param>
        void RemoveExistingInputColumns(IDTSInput100 input)
        {
            // Wipes the input columns, the external columns and the cached external map; the input
            // itself and its custom properties stay.
            input.InputColumnCollection.RemoveAll();
            input.ExternalMetadataColumnCollection.RemoveAll();
            cachedInputColumnsMap.Remove(input.Name);
        }

        /// <summary>
        /// Determines whether the output column is a special column.
        /// </summary>
        /// <param name="column">The <see cref="IDTSOutputColumn100"/> to test.</param>
        /// <param name="isErrOutput">Indicates whether <see cref="column"/> belongs to the component's error output.</param>
        /// <returns>True if <see cref="column"/> is a special column, otherwise false.</returns>
        /// <remarks>
        /// Additional special columns can be identified based on <see cref="isErrOutput"/>.
        /// </remarks>
        static bool IsSpecialColumn(IDTSOutputColumn100 column, bool isErrOutput)
        {
            // A column with SpecialFlags set is special on any output; the error column name
            // counts only on an error output.
            if (column.SpecialFlags != 0)
            {
                return true;
            }
            if (column.Name == Strings.ErrorColumn_Name && isErrOutput)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Removes unneeded output columns from the output and external metadata column collections.
        /// </summary>
        /// <param name="output">An <see cref="IDTSOutput100"/> containing output metadata.</param>
        /// <param name="columnNames">An <see cref="System.Collections.IList"/>  containing column names.</param>
        void PrepareOutputColumnCollection(IDTSOutput100 output, IList columnNames)
        {
            // Membership in columnNames is tested with a column name string. For mapped outputs,
            // external columns absent from the definition are removed together with the output
            // column linked to them. For unmapped outputs, non-special output columns absent from
            // it are removed. Both loops run backwards and also remove cache entries, so maps
            // built earlier stay accurate.
            if (output.ExternalMetadataColumnCollection.IsUsed)
            {
                for (var i = output.ExternalMetadataColumnCollection.Count - 1; i >= 0; i--)
                {
                    var exCol = output.ExternalMetadataColumnCollection[i];
                    if (!columnNames.Contains(exCol.Name))
                    {
                        // The output column is found through its external link, so it is removed
                        // with its external column even when its own name differs.
                        var outCol = output.OutputColumnCollection.GetOutputColumnByExternalID(exCol.ID);
                        if ((object)outCol != null)
                        {
                            RemoveCachedOutputColumn(output.Name, outCol.Name);
                            output.OutputColumnCollection.RemoveObjectByID(outCol.ID);
                        }
                        RemoveCachedOutputExternalColumn(output.Name, exCol.Name);
                        output.ExternalMetadataColumnCollection.RemoveObjectByID(exCol.ID);
                    }
                }
            }
            else
            {
                for (var i = output.OutputColumnCollection.Count - 1; i >= 0; i--)
                {
                    var outCol = output.OutputColumnCollection[i];
                    if (!IsSpecialColumn(outCol, output.IsErrorOut) && !columnNames.Contains(outCol.Name))
                    {
                        RemoveCachedOutputColumn(output.Name, outCol.Name);
                        output.OutputColumnCollection.RemoveObjectByID(outCol.ID);
                    }
                }
            }
        }

        /// <summary>
        /// Removes external column that don't match the definition.
        /// </summary>
        /// <param name="input">An <see cref="IDTSInput100"/> containing input metadata.</param>
        /// <param name="columns"></param>
        void PrepareExternalColumnCollection(IDTSInput100 input, ICollection<RefreshColumn> columns)
        {
            // External columns missing from the definition, by exact name, are removed with any
            // input column mapped to them. The cache entry goes first, then the input column, then
            // the external column.
            var inColleciton = input.InputColumnCollection;
            var externalCollection = input.ExternalMetadataColumnCollection;
            for (var i = externalCollection.Count - 1; i >= 0; i--)
            {
                var extColumn = externalCollection[i];
                if (!columns.Any(f => f.Name == extColumn.Name))
                {
                    RemoveCachedInputExternalColumn(input.Name, extColumn.Name);
                    var inCol = inColleciton.GetInputColumnByExternalID(extColumn.ID);
                    if ((object)inCol != null)
                    {
                        inColleciton.RemoveObjectByID(inCol.ID);
                    }
                    input.ExternalMetadataColumnCollection.RemoveObjectByID(extColumn.ID);
                }

            }
        }

        /// <summary>
        /// Updates the existing output and external columns to match the definition.
        /// </summary>
        /// <param name="output">An <see cref="IDTSOutput100"/> containing output metadata.</param>
        /// <param name="columnsToAdd">An <see cref="System.Collections.IList"/> containing the column definitions.</param>
        void SyncExistingColumns(IDTSOutput100 output, IList columnsToAdd)
        {
            // For mapped outputs, output columns are updated before external columns;
            // SyncMappedOutputColumns explains why that order matters.
            if (output.ExternalMetadataColumnCollection.IsUsed)
            {
                SyncMappedOutputColumns(output, columnsToAdd);
                SyncExternalColumnmns(output.ExternalMetadataColumnCollection, columnsToAdd);
            }
            else
            {
                SyncUnmappedOutputColumns(output, columnsToAdd);
            }
        }

        /// <summary>
        /// Updates the data types of output columns that still match their external columns.
        /// </summary>
        /// <param name="output">An <see cref="IDTSOutput100"/> containing output metadata.</param>
        /// <param name="columnsToAdd">An <see cref="System.Collections.IList"/> containing the column definitions.</param>
        void SyncMappedOutputColumns(IDTSOutput100 output, IList columnsToAdd)
        {
            // Only output columns linked to an external column are touched, and only those still
            // identical to it receive the definition's type settings. This must run before the
            // external columns are updated, because the comparison is against their old values.
            // Example: output and external column are both strings of length 50 and the definition
            // says 100. The output column becomes 100, then SyncExternalColumnmns sets the
            // external one to 100. An output column already changed to another type is left alone.
            foreach (var outCol in GetOutputColumnMap(output.Name, output.OutputColumnCollection).Values)
            {
                if (outCol.ExternalMetadataColumnID == 0) continue;

                var exCol = output.ExternalMetadataColumnCollection.GetObjectByID(outCol.ExternalMetadataColumnID);
                // This compares the output column with its linked external column, not with the
                // definition.
                if (IsCompatible(outCol, exCol))
                {
                    // The definition entry is found by passing the external column's name to
                    // IndexOf. The name is expected in the list, since pruning removed every
                    // external column absent from it.
                    var col = (RefreshColumn)columnsToAdd[columnsToAdd.IndexOf(exCol.Name)];
                    outCol.SetDataTypeProperties(col.DataType, col.Length, col.Precision, col.Scale, col.CodePage);
                }
            }
        }

        /// <summary>
        /// Updates the data types and custom properties of output columns without external columns.
        /// </summary>
        /// <param name="output">An <see cref="IDTSOutput100"/> containing output metadata.</param>
        /// <param name="columnsToAdd">An <see cref="System.Collections.IList"/> containing the column definitions.</param>
        void SyncUnmappedOutputColumns(IDTSOutput100 output, IList columnsToAdd)
        {
            // Every non-special output column receives the definition's type settings and custom
            // properties. Pruning ran first, so each remaining name is expected in columnsToAdd.
            foreach (var outCol in GetOutputColumnMap(output.Name, output.OutputColumnCollection).Values)
            {
                if (IsSpecialColumn(outCol, output.IsErrorOut)) continue;

                var col = (RefreshColumn)columnsToAdd[columnsToAdd.IndexOf(outCol.Name)];
                outCol.SetDataTypeProperties(col.DataType, col.Length, col.Precision, col.Scale, col.CodePage);
                SyncCustomProperty(col.Properties, outCol.CustomPropertyCollection);
            }
        }

        /// <summary>
        /// Existing names come from the external columns for mapped outputs and from the output
        /// columns otherwise, compared case-insensitively. For each definition column not yet
        /// present, mapped outputs get a new external column. Then, unless SkipInOutput or
        /// skipMappings on a mapped output stops it, an output column is created with the
        /// definition's types. An unmapped output column receives the definition's custom
        /// properties; a mapped one receives a link to the new external column.
        /// </summary>
        void CreateColumns(IDTSOutput100 output, IList columnsToAdd, bool usesDisposition, bool skipMappings)
        {
            var metadataColumnNames = Utils.CreateCaseInsensitiveHashtable();
            if (output.ExternalMetadataColumnCollection.IsUsed)
            {
                foreach (IDTSExternalMetadataColumn100 col in output.ExternalMetadataColumnCollection)
                {
                    metadataColumnNames[col.Name] = null;
                }
            }
            else
            {
                // The cached map reflects the removals made while preparing, because those went
                // through the RemoveCached helpers.
                var outColumns = GetOutputColumnMap(output.Name, output.OutputColumnCollection);
                foreach (var name in outColumns.Keys)
                {
                    metadataColumnNames[name] = null;
                }
            }
            // The lookup is case-insensitive, so a definition column Id is not created when a
            // column ID already exists.
            foreach (RefreshColumn col in columnsToAdd)
            {
                // column already exists, skip creating
                if (metadataColumnNames.Contains(col.Name)) continue;

                IDTSExternalMetadataColumn100 exCol = null;
                if (output.ExternalMetadataColumnCollection.IsUsed)
                {
                    // The external column is created before the skip checks, so it exists even
                    // when no output column follows.
                    exCol = output.ExternalMetadataColumnCollection.New();
                    SetExternalMedataColumnProperties(exCol, col);
                    SyncCustomProperty(col.Properties, exCol.CustomPropertyCollection);
                }

                // SkipInOutput keeps only the external column.
                if (col.SkipInOutput)
                    continue;

                // With skipMappings, a new mapped column gets only its external column.
                if (exCol != null && skipMappings)
                    continue;

                // create the external mapping first to represent the destination column.
                // If doesn't exist already, it means it is a new column => order would be relevant
                var outCol = output.OutputColumnCollection.New();
                // The output column takes OutputName when it is set, matching the lookup in
                // SafeToUseSmartRefreshByStructure.
                outCol.Name = string.IsNullOrEmpty(col.OutputName) ? col.Name : col.OutputName;
                outCol.SetDataTypeProperties(col.DataType, col.Length, col.Precision, col.Scale, col.CodePage);
                if (exCol == null)
                {
                    SyncCustomProperty(col.Properties, outCol.CustomPropertyCollection);
                }
                else
                {
                    outCol.ExternalMetadataColumnID = exCol.ID;
                }

                // On components that use dispositions, new regular output columns fail the
                // component on conversion errors and truncation.
                if (usesDisposition && !output.IsErrorOut)
                {
                    outCol.ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
                    outCol.TruncationRowDisposition = DTSRowDisposition.RD_FailComponent;
                    outCol.ErrorOrTruncationOperation = Res.Common.ErrorOrTruncationOperationConversion;
                }
            }
        }

        /// <summary>
        /// Overwrites type settings and custom properties of external columns whose exact name
        /// appears in columns. Definition columns without such a column are left to the creating
        /// steps. Building the map by indexer means a repeated external name keeps the last column
        /// instead of throwing.
        /// </summary>
        static void SyncExternalColumnmns(IDTSExternalMetadataColumnCollection100 externalMetadataColumnCollection,
            ICollection<RefreshColumn> columns)
        {
            var externalColumns = new Dictionary<string, IDTSExternalMetadataColumn100>();
            foreach (IDTSExternalMetadataColumn100 exCol in externalMetadataColumnCollection)
            {
                externalColumns[exCol.Name] = exCol;
            }

            foreach (var col in columns)
            {
                IDTSExternalMetadataColumn100 exCol;
                if (externalColumns.TryGetValue(col.Name, out exCol))
                {
                    exCol.DataType = col.DataType;
                    exCol.Length = col.Length;
                    exCol.Precision = col.Precision;
                    exCol.Scale = col.Scale;
                    exCol.CodePage = col.CodePage;

                    SyncCustomProperty(col.Properties, exCol.CustomPropertyCollection);
                }
            }
        }

        static void SetExternalMedataColumnProperties(IDTSExternalMetadataColumn100 exCol, RefreshColumn col)
        {
            exCol.Name = col.Name;
            exCol.DataType = col.DataType;
            exCol.Length = col.Length;
            exCol.Precision = col.Precision;
            exCol.Scale = col.Scale;
            exCol.CodePage = col.CodePage;
            // A null description becomes an empty string before it is stored.
            exCol.Description = col.Description ?? string.Empty;
            SyncCustomProperty(col.Properties, exCol.CustomPropertyCollection);
        }

        /// <summary>
        /// Same as the static overload, for outputs, taking an untyped list whose elements are cast
        /// to RefreshColumn.
        /// </summary>
        void SyncExternalColumnmns(IDTSExternalMetadataColumnCollection100 externalMetadataColumnCollection,
            IList columnsToAdd)
        {
            var externalColumns = new Dictionary<string, IDTSExternalMetadataColumn100>();
            foreach (IDTSExternalMetadataColumn100 exCol in externalMetadataColumnCollection)
            {
                externalColumns[exCol.Name] = exCol;
            }

            foreach (RefreshColumn col in columnsToAdd)
            {
                IDTSExternalMetadataColumn100 exCol;
                if (externalColumns.TryGetValue(col.Name, out exCol))
                {
                    exCol.DataType = col.DataType;
                    exCol.Length = col.Length;
                    exCol.Precision = col.Precision;
                    exCol.Scale = col.Scale;
                    exCol.CodePage = col.CodePage;

                    SyncCustomProperty(col.Properties, exCol.CustomPropertyCollection);
                }
            }
        }

        /// <summary>
        /// Compares an output column with its external column on the five type attributes and on
        /// their custom property collections.
        /// </summary>
        static bool IsCompatible(IDTSOutputColumn100 left, IDTSExternalMetadataColumn100 right)
        {
            return left.DataType == right.DataType && left.Length == right.Length && left.Precision == right.Precision && left.Scale == right.Scale && left.CodePage == right.CodePage
                && IsEqualCustomPropertyCollection(left.CustomPropertyCollection, right.CustomPropertyCollection);
        }

        /// <summary>
        /// Properties are matched by name through the indexer. Any exception makes the result
        /// false, whether from an unknown name or from calling Equals on a null value on the right.
        /// </summary>
        static bool IsEqualCustomPropertyCollection(IDTSCustomPropertyCollection100 left, IDTSCustomPropertyCollection100 right)
        {
            if (left.Count != right.Count) return false;

            foreach (IDTSCustomProperty100 existingProperty in left)
            {
                try
                {
                    var property = right[existingProperty.Name];
                    if (property.Description != existingProperty.Description) return false;
                    if (!property.Value.Equals(existingProperty.Value)) return false;
                }
                catch (System.Exception)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Lazily yields differences in a fixed order: data type, length, precision, scale, code
        /// page, then custom properties. Example: an output column of length 50 against a
        /// definition of length 100 yields one Length difference (50, 100). Callers only test Any
        /// or call ToList.
        /// </summary>
        static IEnumerable<ColumnPropertyDifference> CheckColumnPropertiesDifference(IDTSOutputColumn100 left, RefreshColumn right)
        {
            if (left.DataType != right.DataType)
                yield return new ColumnPropertyDifference(ColumnDifferenceType.DataType, left.DataType, right.DataType);

            if (left.Length != right.Length)
                yield return new ColumnPropertyDifference(ColumnDifferenceType.Length, left.Length, right.Length);

            if (left.Precision != right.Precision)
                yield return new ColumnPropertyDifference(ColumnDifferenceType.Precision, left.Precision, right.Precision);

            if (left.Scale != right.Scale)
                yield return new ColumnPropertyDifference(ColumnDifferenceType.Scale, left.Scale, right.Scale);

            if (left.CodePage != right.CodePage)
                yield return new ColumnPropertyDifference(ColumnDifferenceType.CodePage, left.CodePage, right.CodePage);

            var difference = GetCustomPropertyDifferences(left.CustomPropertyCollection, right.Properties);
            foreach (var diff in difference)
                yield return diff;

        }

        /// <summary>
        /// The same comparison for an external column, as used by RemapColumns.
        /// </summary>
        static IEnumerable<ColumnPropertyDifference> CheckColumnPropertiesDifference(IDTSExternalMetadataColumn100 left, RefreshColumn right)
        {
            if (left.DataType != right.DataType)
                yield return new ColumnPropertyDifference(ColumnDifferenceType.DataType, left.DataType, right.DataType);

            if (left.Length != right.Length)
                yield return new ColumnPropertyDifference(ColumnDifferenceType.Length, left.Length, right.Length);

            if (left.Precision != right.Precision)
                yield return new ColumnPropertyDifference(ColumnDifferenceType.Precision, left.Precision, right.Precision);

            if (left.Scale != right.Scale)
                yield return new ColumnPropertyDifference(ColumnDifferenceType.Scale, left.Scale, right.Scale);

            if (left.CodePage != right.CodePage)
                yield return new ColumnPropertyDifference(ColumnDifferenceType.CodePage, left.CodePage, right.CodePage);

            var difference = GetCustomPropertyDifferences(left.CustomPropertyCollection, right.Properties);
            foreach (var diff in difference)
                yield return diff;

        }

        /// <summary>
        /// Lazily yields a result only for linked output columns that already differ from their
        /// external column and also differ from the definition. Each is reported under the output
        /// column's name. Columns whose external column is absent from the definition are skipped.
        /// </summary>
        IEnumerable<ColumnMetadataDifference> GetOutputColumnDifferences(IDTSOutput100 output, ArrayList columnsToAdd)
        {
            var outColumns = GetOutputColumnMap(output.Name, output.OutputColumnCollection);
            foreach (var outCol in outColumns.Values)
            {
                if (outCol.ExternalMetadataColumnID == 0) continue;

                IDTSExternalMetadataColumn100 exCol;
                // GetObjectByID throws when the ID is unknown; such a column is not reported.
                try
                {
                    exCol = output.ExternalMetadataColumnCollection.GetObjectByID(outCol.ExternalMetadataColumnID);
                }
                catch (System.Exception)
                {
                    continue;
                }
                if (IsCompatible(outCol, exCol)) continue;

                var columnIndex = columnsToAdd.IndexOf(exCol.Name);
                if (columnIndex < 0) continue;

                var col = (RefreshColumn)columnsToAdd[columnIndex];
                var differences = CheckColumnPropertiesDifference(outCol, col).ToList();
                if (!differences.Any()) continue;

                yield return new ColumnMetadataDifference
                {
                    ColumnName = outCol.Name,
                    Differences = differences
                };
            }
        }

        /// <summary>
        /// Creates an external column, with the definition's type, description and custom
        /// properties, for every definition column whose name is not already present, compared
        /// case-insensitively.
        /// </summary>
        static void SyncOutputCustomProperties(IDTSInput100 input, ICollection<RefreshColumn> columnsToAdd)
        {
            var existingCols = Utils.CreateCaseInsensitiveHashtable();
            foreach (IDTSExternalMetadataColumn100 col in input.ExternalMetadataColumnCollection)
            {
                existingCols[col.Name] = null;
            }
            foreach (var c in columnsToAdd.Where(c => !existingCols.Contains(c.Name)))
            {
                var exCol = input.ExternalMetadataColumnCollection.New();
                SetExternalMedataColumnProperties(exCol, c);
                SyncCustomProperty(c.Properties, exCol.CustomPropertyCollection);
            }
        }

        /// <summary>
        /// Displays an error message box.
        /// </summary>
        /// <param name="exception">The <see cref="System.Exception"/> that occurred.</param>
        static void HandleException(System.Exception exception)
        {
            // Does nothing outside the designer. In the designer it loads a dialog type by name
            // through reflection, constructs it with the exception, sets its title and calls
            // ShowDialog with no owner. If any of that fails, a plain message box shows the
            // exception message instead.
            try
            {
                //if running in design mode, display an error message box
                if (!Utils.IsRunningInDesignMode())
                {
                    return;
                }

                // create a sharp exception dialog
                const string TypeName = Strings.SharpExceptionDlg_TypeName;
                // The same constant serves as both the assembly name and the type name.
                var type = System.AppDomain.CurrentDomain.Load(new AssemblyName(TypeName)).GetType(TypeName);
                var instance = System.Activator.CreateInstance(type, new object[] { exception });
                Utils.SetProperty(instance, Strings.SharpExceptionDlg_TitleProperty, Strings.SharpExceptionDlg_ProductTitle);

                // show the dialog
                var showDialogMethodInfo = type.GetMethod(Strings.SharpExceptionDlg_ShowDialogMethod, new Type[] { typeof(IWin32Window) });
                showDialogMethodInfo.Invoke(instance, new object[] { null });
            }
            catch (System.Exception)
            {
                // if anything caused SharpExceptionDlg to fail, let's just display a simple message box
                System.Windows.Forms.MessageBox.Show(exception.Message, Strings.SharpExceptionDlg_ProductTitle,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// After a confirmed refresh, finds the page that displays the columns in the owning editor
        /// and makes it reload. The owner's base type name selects the layout. One layout searches
        /// a named panel for the first visible page of the BasePage type or with the columns page
        /// name. The other scans the selected tab for a control of one of three page types. If a
        /// page is found, its public Reset is invoked, and BasePage pages also get OnLoad.
        /// </summary>
        void OnFormClosed(Form owner)
        {
            object targetControl = null;

            var baseType = owner.GetType().BaseType;
            if (baseType != null)
            {
                switch (baseType.Name)
                {
                    case Strings.UITypeEditorForm_TypeName:
                        // check for LabDTS mode
                        var pgFront = owner.Controls[Strings.UITypeEditorForm_PagesFrontControlName];
                        // A missing named control ends the search quietly, with no page reset.
                        if (pgFront == null) break;
                        var pnlActive = pgFront.Controls[Strings.UITypeEditorForm_ActivePanelControlName];
                        if (pnlActive == null) break;
                        // better find out which control is visible
                        foreach (Control page in pnlActive.Controls)
                        {
                            if (page.Visible)
                            {
                                if (page.GetType().Name == Strings.BasePage_TypeName)
                                {
                                    targetControl = page;
                                    break;
                                }

                                if (page.Name == Strings.ColumnsPage_Name)
                                {
                                    targetControl = page;
                                    break;
                                }
                            }
                        }
                        break;
                    case Strings.DtsComponentUIForm_TypeName:
                        // SQL Server DTS mode
                        var tabUi = (TabControl)owner.Controls[Strings.UITypeEditorForm_TabControl];
                        if (tabUi != null)
                        {
                            // There is no break, so when several matching controls sit on the tab,
                            // the last one wins.
                            foreach (Control control in tabUi.SelectedTab.Controls)
                            {
                                var typeName = control.GetType().Name;
                                if (typeName == Strings.OutputColumnsPage_TypeName ||
                                    typeName == Strings.InputExternalColumnsPage_TypeName ||
                                    typeName == Strings.ExternalColumnsPage_TypeName)
                                {
                                    targetControl = control;
                                }
                            }
                        }
                        break;
                }
            }

            // Without a matching page nothing is reset.
            if (targetControl != null)
            {
                var type = targetControl.GetType();
                // InvokeMember throws when no public Reset exists; the calling dialog code catches
                // and reports the exception.
                type.InvokeMember("Reset", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public, null, targetControl, new object[0]);
                if (type.Name == Strings.BasePage_TypeName)
                {
                    type.GetMethod("OnLoad").Invoke(targetControl, null);
                }
            }
        }
    }
}
