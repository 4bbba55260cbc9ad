/*
 * Loads connection and authentication templates from XML files and merges their parts by name.
 * Each loader reads a file from a folder that Connection supplies, reparses the text and passes it
 * to Connection.LoadXmlConfiguration. The name helpers return sorted name arrays, and the
 * intersection helpers compare two configurations through them. The merge helpers rebuild arrays
 * on the given ConnectionManager in place, either keeping or replacing entries whose names already
 * exist.
 */
using WelreRio.Rest.Configuration;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using ConnectionManager = WelreRio.Rest.Configuration.ConnectionManager;
namespace WelreRio.Rest.Importer.Base
{
    internal static class Utils
    {
        /// <summary>
        /// The file name is templateName plus the string from af.S.A.bme(-516204621). A missing
        /// file makes File.ReadAllText throw, and nothing here catches it.
        /// </summary>
        public static ConnectionManager GetTemplateConfig(string templateName)
        {
            var fileName = templateName + af.S.A.bme(-516204621);
            var filePath = Path.Combine(Connection.GetTemplatesFolder(), fileName);
            var xml = File.ReadAllText(filePath);
            return LoadXml(xml);
        }
       
        public static ConnectionManager GetAuthenticationTemplateConfig(string authName)
        {
            var fileName = authName + af.S.A.bme(-516204621);
            var filePath = Path.Combine(Connection.GetAuthenticationTemplatesFolder(), fileName);
            var xml = File.ReadAllText(filePath);
            return LoadXml(xml);
        }

        private static ConnectionManager LoadXml(string xml)
        {
            using (var reader = new XmlTextReader(new StringReader(xml)))
            {
                // Malformed XML throws here. XDocument.ToString leaves out any XML declaration, so
                // only the element tree reaches LoadXmlConfiguration.
                xml = XDocument.Load(reader, LoadOptions.PreserveWhitespace).ToString();
            }
            return Connection.LoadXmlConfiguration(xml);
        }

        /// <summary>
        /// Compound fields have a Component or a non-empty Template. This method and
        /// GetNamesOfSimpleTemplateFields split the same Field array into two disjoint lists, and
        /// duplicate names are kept.
        /// </summary>
        public static string[] GetNamesOfCompoundTemplateFields(ConnectionManager template)
        {
            if (template.Resources?.Template?.Field != null)
            {
                return template.Resources.Template.Field.Where(c => c.Component != null || !string.IsNullOrEmpty(c.Template))
                    .OrderBy(d => d.Name)
                    .Select(e => e.Name).ToArray();
            }
            // A missing Resources, Template or Field yields an empty array rather than null, so
            // callers can enumerate or intersect without checks.
            return Array.Empty<string>();
        }

        public static string[] GetNamesOfSimpleTemplateFields(ConnectionManager template)
        {
            if (template.Resources?.Template?.Field != null)
            {
                return template.Resources.Template.Field.Where(c => c.Component == null && string.IsNullOrEmpty(c.Template))
                    .OrderBy(d => d.Name)
                    .Select(e => e.Name).ToArray();
            }
            return Array.Empty<string>();
        }
        /// <summary>
        /// Method to get cm resource name
        /// </summary>
        /// <param name="connection">connection config</param>
        /// <returns>string array of resource names</returns>
        public static string[] GetNamesOfResources(ConnectionManager connection)
        {
            if (connection.Resources?.Resource != null)
            {
                return connection.Resources.Resource.OrderBy(c => c.Name).Select(d => d.Name).ToArray();
            }
            return Array.Empty<string>();
        }

        public static string[] GetNamesOfTemplateResources(ConnectionManager template)
        {
            if (template.Resources?.Template?.Resource != null)
            {
                return template.Resources.Template.Resource.OrderBy(c => c.Name).Select(d => d.Name).ToArray();
            }
            return Array.Empty<string>();
        }

        /// <summary>
        /// Intersect yields each shared name once, in the order of the first configuration, and is
        /// evaluated only when enumerated; for example, {A, B, B} and {B, C} give {B}.
        /// </summary>
        public static IEnumerable<string> GetConfigsIntersectingResources(ConnectionManager mainConfigFile, ConnectionManager newConfigFile)
        {
            var oldResourceNames = GetNamesOfResources(mainConfigFile);
            var newResourceName = GetNamesOfResources(newConfigFile);
            return oldResourceNames.Intersect(newResourceName);
        }

        public static IEnumerable<string> GetConfigIntersectingCompoundTemplateFields(ConnectionManager mainConfigFile, ConnectionManager pluginConfigFile)
        {
            var oldTempFields = GetNamesOfCompoundTemplateFields(mainConfigFile);
            var newTempFields = GetNamesOfCompoundTemplateFields(pluginConfigFile);
            return oldTempFields.Intersect(newTempFields);
        }

        /// <summary>
        /// Method to add new resources and skip duplicates
        /// </summary>
        /// <param name="template">template to add resouces to</param>
        /// <param name="resourcesToMerge">resources to add</param>
        public static void AddNewAndSkipExistingResources(ConnectionManager template, IEnumerable<Resource> resourcesToMerge)
        {
            // Existing entries win, so originals {A, B} and new {B', C} give {A, B, C}. Names
            // repeated only within resourcesToMerge are all appended.
            var originalResources = template.Resources?.Resource ?? Array.Empty<Resource>();
            var joinedResources = originalResources
                .Concat(resourcesToMerge
                    .Where(c => !originalResources.Select(e => e.Name).Contains(c.Name)));
            // ToArray runs the deferred query before the assignment, so the filter still reads the
            // old array.
            template.Resources.Resource = joinedResources.ToArray();
        }

        public static void AddNewAndSkipExistingJSModules(ConnectionManager template, IEnumerable<Module> modulesToMerge)
        {
            // Same keep-existing rule, applied to the Script modules; a null Script counts as
            // empty.
            var originalResources = template.Script ?? Array.Empty<Module>();
            var joinedResources = originalResources
                .Concat(modulesToMerge
                    .Where(c => !originalResources.Select(e => e.Name).Contains(c.Name)));
            template.Script = joinedResources.ToArray();
        }

        /// <summary>
        /// Method to add new resources and to substitute duplicates with new version
        /// </summary>
        /// <param name="template">template to add resouces to</param>
        /// <param name="resourcesToMerge">resources to add</param>
        public static void AddNewAndReplaceExistingResources(ConnectionManager template, IEnumerable<Resource> resourcesToMerge)
        {
            // New entries win: originals named in resourcesToMerge are dropped and all of
            // resourcesToMerge is appended, so {A, B} and {B', C} give {A, B', C}.
            var joinedResources = (template.Resources?.Resource ?? Array.Empty<Resource>())
                .Where(c => !resourcesToMerge
                    .Select(e => e.Name)
                    .Contains(c.Name))
                    .Concat(resourcesToMerge);

            template.Resources.Resource = joinedResources.ToArray();
        }

        /// <summary>
        /// Method to add new template fields and substitute duplicates
        /// </summary>
        /// <param name="template">template to add resouces to</param>
        /// <param name="fieldsToMerge">fields to add</param>
        public static void AddNewAndReplaceExistingTemplateFields(ConnectionManager template, IEnumerable<Field> fieldsToMerge)
        {
            var existingFields = template.Resources?.Template?.Field ?? Array.Empty<Field>();
            // An existing field is dropped when an incoming field shares its name, unless that
            // name equals one of the three af.S.A.bme strings.
            var uniqueExistingFields = existingFields
                   .Where(f => !fieldsToMerge.
                        Where(g => g.Name != af.S.A.bme(-516204571) && g.Name != af.S.A.bme(-516204654) && g.Name != af.S.A.bme(-516204669))
                        .Select(c => c.Name)
                        .Contains(f.Name));
            // Incoming fields whose names survive among the kept existing fields are discarded, so
            // for the three excepted names the existing field stays. For example, existing {A, X}
            // and incoming {A', X'}, with X excepted, give {X, A'}.
            var oneOffFields = fieldsToMerge
                .Where(h => !uniqueExistingFields
                    .Select(i => i.Name)
                    .Contains(h.Name));
            template.Resources.Template.Field = uniqueExistingFields
                .Concat(oneOffFields)
                .ToArray();
        }
        public static void AddNewAndSkipExistingTemplateFields(ConnectionManager template, IEnumerable<Field> fieldsToMerge)
        {
            // Same keep-existing rule, applied to the template's Field array.
            var originalFields = template.Resources?.Template?.Field ?? Array.Empty<Field>();
            var joinedFields = originalFields
                .Concat(fieldsToMerge
                    .Where(c => !originalFields.Select(e => e.Name).Contains(c.Name)));
            template.Resources.Template.Field = joinedFields.ToArray();
        }
    }
}
