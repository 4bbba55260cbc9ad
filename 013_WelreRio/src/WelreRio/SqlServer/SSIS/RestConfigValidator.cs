/*
 * Checks a REST connection configuration for structural mistakes and reports every problem found
 * in one exception. Each public Assert method creates a fresh validator and runs one or more
 * checks. The checks add messages to the errors list, or to recursiveErrors for template cycles.
 * ThrowAnyAccumulatedErrors then throws a single Exception if either list has entries. The full
 * check covers resource names, read endpoints and template references, then builds a dictionary of
 * first-level template fields, searches it for cycles, and applies per-field rules to the template
 * tree and to each resource's field tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelreRio.Rest.Configuration;

namespace WelreRio.SqlServer.SSIS
{
    public class RestConfigValidator
    {
        /// <summary>
        /// Not readonly because FireAreFieldsValidRecursive replaces it with a new concatenated
        /// list for every field it checks.
        /// </summary>
        private ICollection<string> errors = new List<string>();
        /// <summary>
        /// Template cycle messages are kept apart so ThrowAnyAccumulatedErrors can show only the
        /// first three and can flag failures that consist only of cycles.
        /// </summary>
        private readonly ICollection<string> recursiveErrors = new List<string>();
        /// <summary>
        /// Holds the keys of cycles already reported, where a key is the sorted, concatenated
        /// template names. The same loop reached from another starting field is then reported once.
        /// For example, a loop through templates B and A is stored as "AB" whichever one is entered
        /// first.
        /// </summary>
        private readonly HashSet<string> invalidPaths = new HashSet<string>();
        /// <summary>
        /// Name of the top-level field whose subtree FindRecursiveTemplates is scanning. It is
        /// empty between top-level fields and is used as the subject of cycle messages.
        /// </summary>
        private string processingFieldName = string.Empty;

        public RestConfigValidator() { }

        // ConnectionManager
        public static void AssertConfigurationIsValid(ConnectionManager connectionManager)
        {
            // A new validator per call means that no errors, reported cycles or scan state carry
            // over from earlier calls.
            var validator = new RestConfigValidator();
            validator.ConnectionManagerValidate(connectionManager);
            validator.ThrowAnyAccumulatedErrors();
        }

        // Resource
        public static void AssertResourceNameIsValid(string resourceName)
        {
            var validator = new RestConfigValidator();
            validator.ResourceNameValidate(resourceName);
            validator.ThrowAnyAccumulatedErrors();
        }

        public static void AssertResourceFieldsAreValid(Resource[] resources, string[] templateFieldNames)
        {
            // A null array is accepted without any message.
            if (null == resources) return;

            var validator = new RestConfigValidator();
            validator.AreResourceFieldsValid(resources, templateFieldNames);
            validator.ThrowAnyAccumulatedErrors();
        }

        public static void AssertFieldsValidRecursive(string path, Field[] fields, string[] templateFieldNames)
        {
            if (null == fields) return;

            var validator = new RestConfigValidator();
            validator.FireAreFieldsValidRecursive(path, fields, templateFieldNames);
            validator.ThrowAnyAccumulatedErrors();
        }

        public static void AssertFieldValid(Field field, string[] templateFieldNames)
        {
            // Uses only the static rule set, so nested fields, duplicates and cycles are not
            // checked, and the message has no label prefix.
            ICollection<string> singleFieldErrors = GetFieldErrors(field, templateFieldNames);
            if (singleFieldErrors.Count > 0)
                throw new Exception(GetErrorsAsString(singleFieldErrors, string.Empty));
        }

        // ConnectionManager
        private void ConnectionManagerValidate(ConnectionManager connectionManager)
        {
            // Missing sections become empty arrays, so the checks below need no null tests.
            Resource[] resources = connectionManager.Resources?.Resource ?? new Resource[0];
            string[] resourceNames = resources.Select((resource) => resource.Name).ToArray();

            foreach (string resourceName in resourceNames)
                ResourceNameValidate(resourceName);

            AssertNoDuplicateNames(resourceNames);

            Resource[] templates = connectionManager.Resources?.Template?.Resource ?? new Resource[0];
            string[] templateResourceNames = templates.Select((template) => template.Name).ToArray();

            // Each check only adds messages and none stops the run, so one exception can list
            // every problem.
            AssertResourceTemplatesExists(resources, templateResourceNames);
            AssertReadEndPointsLabelsAreValid(resources);

            Field[] templateFields = connectionManager.Resources?.Template?.Field ?? new Field[0];
            string[] templateFieldNames = templateFields.Select((field) => field.Name).ToArray();

            // Maps first-level template fields by name. The first definition of a name wins and
            // later ones are reported as duplicates. Fields without a name are left out, so they
            // can never be the target of a reference during the cycle search.
            var fieldDictionary = new Dictionary<string, Field>();

            foreach (Field templateField in templateFields)
            {
                if (templateField.Name == null) continue;
                if (fieldDictionary.ContainsKey(templateField.Name))
                    errors.Add(@"Template field " + templateField.Name + @" is duplicated in the first level.");
                else
                    fieldDictionary.Add(templateField.Name, templateField);
            }

            // Needs the dictionary to be complete first, because a reference may point to a
            // template defined later in the array.
            FindRecursiveTemplates(templateFields, fieldDictionary, new Stack<Field>());

            // Template fields are checked against the same name list, so one template may
            // reference another.
            FireAreFieldsValidRecursive("Template", templateFields, templateFieldNames);
            AreResourceFieldsValid(connectionManager.Resources?.Resource, templateFieldNames);
        }

        private void AssertReadEndPointsLabelsAreValid(Resource[] resources)
        {
            foreach (Resource resource in resources)
            {
                // Only resources with two or more Read endpoints are checked, since a single
                // endpoint has nothing to clash with.
                if (resource.Read != null && resource.Read.Length > 1)
                {
                    List<string> ids = new List<string>();
                    List<string> labels = new List<string>();

                    foreach (Read endpoint in resource.Read)
                    {
                        // Ids are compared as given, including null or empty ones. A second
                        // endpoint without an Id matches the first and gets the message about
                        // unspecified Ids.
                        if (ids.Contains(endpoint.Id))
                        {
                            errors.Add(string.IsNullOrEmpty(endpoint.Id) ? @"Read endpoint of resource " + resource.Name + @" that don't have Id specified should be unique." : @"Read endpoint Id " + endpoint.Id + @" of resource " + resource.Name + @" is duplicated.");
                        }

                        ids.Add(endpoint.Id);

                        // Endpoints without a label are not compared, so any number of them may
                        // omit it.
                        if (!string.IsNullOrEmpty(endpoint.Label))
                        {
                            if (labels.Contains(endpoint.Label))
                            {
                                errors.Add(@"Read endpoint Label " + endpoint.Label + @" of resource " + resource.Name + @" is duplicated.");
                            }

                            labels.Add(endpoint.Label);
                        }
                    }
                }
            }
        }

        private void AssertResourceTemplatesExists(Resource[] resources, string[] templateNames)
        {
            foreach (Resource resource in resources)
            {
                // A resource with no template name is allowed. A named template must match a
                // template resource name exactly, using ordinal, case-sensitive string equality.
                if (!templateNames.Contains(resource.Template) && !string.IsNullOrEmpty(resource.Template))
                {
                    errors.Add(@"Resource " + resource.Template + " of resource " + resource.Name + " is not defined.");
                }
            }
        }

        private void ResourceNameValidate(string resourceName)
        {
            if (resourceName.Contains(@"__"))
            {
                errors.Add(resourceName + @" could not have symbols ""__"" used to specify custom resource name.");
            }
        }

        private void AssertNoDuplicateNames(string[] names)
        {
            // Only the keys matter here. Each repeat after the first adds one message, so a name
            // used three times yields two.
            Dictionary<string, string> map = new Dictionary<string, string>();

            foreach (string resourceName in names)
            {
                if (map.ContainsKey(resourceName))
                    errors.Add(@"Resource name " + resourceName + @" is duplicated at the first level.");

                map[resourceName] = null;
            }
        }

        /// <summary>
        /// Walks depth-first, following template references into the components of their
        /// definitions. A stack holds the chain of fields that took a template on the way down.
        /// Meeting a field that is already on the stack means the walk has come back to it, which
        /// is a cycle.
        /// </summary>
        private void FindRecursiveTemplates(Field[] fields, Dictionary<string, Field> fieldDictionary, Stack<Field> stack)
        {
            if (null == fields) return;

            // True only in the call that set processingFieldName, so only that call clears it once
            // its field's walk ends with an empty stack.
            bool isRoot = false;
            foreach (Field field in fields)
            {
                if (processingFieldName == string.Empty)
                {
                    processingFieldName = field.Name;
                    isRoot = true;
                }

                if (!string.IsNullOrEmpty(field.Template))
                {
                    Field templateDefinition;
                    // References to unknown templates are skipped here, because GetFieldErrors
                    // reports them separately.
                    if (fieldDictionary.TryGetValue(field.Template, out templateDefinition))
                    {
                        // Example: template A has component x using template B, and B has
                        // component y using template A. Starting at A, x is pushed, then y, and
                        // then x is met again while the stack holds y and x.
                        if (stack.Contains(field))
                        {
                            var names = stack.Select((stacked) => stacked.Template).ToArray();
                            Array.Sort(names);

                            string pathAsString = string.Join(string.Empty, names);

                            // Skips the cycle if its key, or a longer recorded key that contains
                            // it, has already been reported.
                            if (!invalidPaths.Contains(pathAsString) && !invalidPaths.Any((invalidPath) => invalidPath.Contains(pathAsString)))
                            {
                                invalidPaths.Add(pathAsString);
                                // The stack enumerates newest first, so Reverse lists the chain
                                // from its entry point. For the example above this gives "x"
                                // pointing out to "B" -> "y" pointing out to "A", reported under
                                // field A.
                                recursiveErrors.Add("Field " + processingFieldName + " is recursing using field templates " + string.Join(@" -> ", stack.Select((stacked) => @"""" + stacked.Name + @""" pointing out to """ + stacked.Template + @"""").Reverse()));
                            }

                            // Returning here also skips the remaining siblings at this level, and
                            // it is what ends the walk around a loop.
                            return;
                        }
                        else
                        {
                            // Pushing before descending and popping afterwards keeps the stack
                            // holding just the current chain of template hops.
                            stack.Push(field);

                            if (templateDefinition != null)
                                FindRecursiveTemplates(templateDefinition.Component, fieldDictionary, stack);

                            stack.Pop();
                        }
                    }
                    else
                    {
                        continue;
                    }
                }
                else
                {
                    // Fields without a template are walked into directly and never pushed, so only
                    // template hops count toward a cycle.
                    FindRecursiveTemplates(field.Component, fieldDictionary, stack);
                }

                if (stack.Count == 0 & isRoot) processingFieldName = string.Empty;
            }

            return;
        }

        private void AreResourceFieldsValid(Resource[] resources, string[] templateFieldNames)
        {
            if (null == resources || resources.Length == 0) return;

            // Each resource's tree is labelled with the resource name so that messages show where
            // a field sits.
            foreach (Resource resource in resources)
                FireAreFieldsValidRecursive(@"Resource '" + resource.Name + @"'", resource.Fields?.Field, templateFieldNames);
        }

        private void FireAreFieldsValidRecursive(string path, Field[] fields, string[] templateFieldNames)
        {
            if (null == fields) return;

            // Runs before the per-field rules and walks the whole subtree on its own.
            AssertNoDuplicateNames(path, fields);

            foreach (Field field in fields)
            {
                // Add errors for that particular field.
                errors = errors.Concat(GetFieldErrors(field, templateFieldNames)).ToList();
                // The child path extends the parent: Template plus a field named id becomes
                // Template:id.
                FireAreFieldsValidRecursive(GetChildPath(path, field), field.Component, templateFieldNames);
            }
        }

        private void AssertNoDuplicateNames(string path, Field[] fields)
        {
            if (null == fields) return;

            // Null names are ignored. Any group with two or more members is a duplicate.
            var multiple = fields.Where((candidate) => candidate.Name != null).GroupBy((candidate) => candidate.Name).Where((group) => group.Skip(1).Any());

            if (multiple.Any())
            {
                // Only the first duplicated name at each level is reported, even when several
                // names repeat.
                string duplicatedName = "Field " + multiple.First().Key + " is duplicated.";

                if (!string.IsNullOrEmpty(path))
                {
                    duplicatedName = path + ": " + duplicatedName;
                }

                errors.Add(duplicatedName);
            }

            foreach (Field field in fields)
            {
                AssertNoDuplicateNames(GetChildPath(path, field), field.Component);
            }
        }

        /// <summary>
        /// Applies static rules to one field, regardless of its siblings and children. A name may
        /// be omitted only when IsArray is set. An array needs a type source. DataType cannot be
        /// combined with Template. Composite cannot be combined with IsArray or Component. A
        /// Component with a DataType needs Get or Set.
        /// </summary>
        private static ICollection<string> GetFieldErrors(Field field, string[] templateFieldNames)
        {
            var validationErrors = new List<string>();

            if (string.IsNullOrEmpty(field.Name) && field.IsArray == null)
            {
                validationErrors.Add(@"Must specify name on field definition");
            }

            if (!string.IsNullOrEmpty(field.Name) && field.IsArray == null && field.Template == null && field.DataType == null && field.Composite == null && field.Component == null && field.Get == null && field.Set == null)
            {
                validationErrors.Add(@"Field " + field.Name + @" does not reference any template nor is self containing.");
            }

            if (field.IsArray != null && field.DataType == null && field.Template == null && field.Component == null && field.Get == null && field.Set == null)
            {
                // Cannot create an array without knowing the type
                validationErrors.Add(@"Field " + field.Name + @" is array, but does not have a type.");
            }

            if (field.Composite != null && field.IsArray != null)
            {
                validationErrors.Add(@"Field " + field.Name + @" is not array and does have a composite");
            }

            if (field.DataType != null && field.Template != null)
            {
                validationErrors.Add(@"Field " + field.Name + @" is overriding template with datatype.");
            }

            // Template names are matched only against first-level template fields, not nested
            // ones.
            if (field.Template != null && !templateFieldNames.Contains(field.Template))
            {
                validationErrors.Add(@"Field " + field.Name + @" references non existing template " + field.Template + @".");
            }

            if (field.Component != null)
            {
                if (field.Composite != null)
                {
                    validationErrors.Add(@"Field " + field.Name + @" should not be both composite and container.");
                }

                if (field.DataType != null && (field.Get == null && field.Set == null))
                {
                    validationErrors.Add(@"Field " + field.Name + @" is of simple data type that should not be both component and simple data type.");
                }
            }

            return validationErrors;
        }

        private void ThrowAnyAccumulatedErrors()
        {
            // When both lists are empty nothing is thrown and the caller simply continues.
            if (errors.Count > 0 || recursiveErrors.Count > 0)
            {
                // GetErrorsAsString puts the chosen singular or plural word directly in front of
                // the list text.
                string errorSingular = errors.Count == 1 ? @"error" : @"errors";
                string errorRecursiveSingular = recursiveErrors.Count == 1 ? @"error" : @"errors";
                bool noErrorsFound = false;

                string errorMessage = GetErrorsAsString(errors, errorSingular);
                // Only the first three cycle messages go into the main text.
                string errorRecursiveMessage = GetErrorsAsString(recursiveErrors.Take(3), errorRecursiveSingular);

                // Example: five cycle messages give three listed entries plus a note that 2 more
                // exist.
                if (recursiveErrors.Count > 3)
                {
                    errorRecursiveMessage += string.Format(@"\r\n and {0} more recursion errors.", recursiveErrors.Count - 3);
                }

                string finalError = errorMessage + @" found and " + errorRecursiveMessage;

                // When there are only cycle errors, the field-error part is dropped and Data gets
                // RecursiveError = true, which marks this case on the exception.
                if (string.IsNullOrEmpty(errorMessage))
                {
                    noErrorsFound = true;
                    finalError = errorRecursiveMessage;
                }

                Exception exception = new Exception(finalError);


                if (recursiveErrors.Count > 3)
                {
                    // Stores the complete, unlimited list of cycle messages without a label.
                    exception.Data.Add("AdditionalErrors", GetErrorsAsString(recursiveErrors, string.Empty));
                }

                if (noErrorsFound)
                {
                    exception.Data.Add("RecursiveError", noErrorsFound);
                }

                throw exception;
            }
        }

        private static string GetChildPath(string parentPath, Field field)
        {
            // A null parent counts as empty and an unnamed field shows as Child, so Template with
            // an unnamed field gives Template:Child.
            return (parentPath ?? string.Empty) + ":" + (field.Name ?? @"Child");
        }

        private static string GetErrorsAsString(IEnumerable<string> errors, string label)
        {
            // Null or empty input yields an empty string, which ThrowAnyAccumulatedErrors uses to
            // detect that there are no field errors.
            if (null == errors || errors.Count() == 0) return string.Empty;

            if (errors.Count() == 1)
                return label + errors.First();

            // Two or more messages are numbered from 1, as in 1). first and 2). second, and joined
            // with the separator.
            return label + string.Join(@"\r\n", errors.Select((error, index) => string.Format(@"{0}). {1}", index + 1, error)));
        }
    }
}
