/*
 * Checks a REST connector configuration model and reports every problem found in one exception.
 * Each public static entry point creates its own validator, runs one group of checks that append
 * messages to the instance's error and warning lists, then calls AssertErrors, which throws if
 * either list is non-empty. No state carries over between those calls. The full check,
 * AssertResourcesBasics, covers resource names, Template references, and Read ids and labels. It
 * then indexes template fields by name to follow template chains for loops, and finally applies
 * the per-field rules to template fields and resource fields alike. AssertFieldValid is the one
 * entry point that skips the lists and throws directly from the static per-field rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelreRio.SqlServer.SSIS
{
	public class RestConfigValidator
	{
		/// <summary>
		/// Messages that make AssertErrors throw; AssertFieldsValidRecursive replaces this
		/// collection with a new list instead of appending to it in place.
		/// </summary>
		private ICollection<string> m_errors = new List<string>();
		/// <summary>
		/// Filled only by the template loop detection; AssertErrors shows at most the first three.
		/// </summary>
		private ICollection<string> m_warnings = new List<string>();
		/// <summary>
		/// Keys of loops already warned about, each being the sorted template names of a stack
		/// joined with no separator; a new loop is skipped if its key equals or is a substring of
		/// any key here.
		/// </summary>
		private HashSet<string> m_seenWarningPathTemplateSequences = new HashSet<string>();
		/// <summary>
		/// Name of the top-level field whose subtree LookForMissingTemplateFieldsRecursive is
		/// walking, used in warning text; empty means no walk is in progress.
		/// </summary>
		private string m_currentTopLevelFieldName = string.Empty;

		public RestConfigValidator()
		{
		}

		/// <summary>
		/// Runs the full configuration check and throws if it finds any error or warning.
		/// </summary>
		public static void AssertConfigurationIsValid(Rest.Configuration.ConnectionManager connectionManager)
		{
			var validator = new RestConfigValidator();
			validator.AssertResourcesBasics(connectionManager);
			validator.AssertErrors();
		}

		/// <summary>
		/// Applies only the rule that a resource name must not contain ':'.
		/// </summary>
		public static void AssertResourceNameIsValid(string resourceName)
		{
			var validator = new RestConfigValidator();
			validator.AssertSingleResourceRuleBasicConformity(resourceName);
			validator.AssertErrors();
		}

		/// <summary>
		/// A null array returns without any check; template Field references are checked against
		/// templateFieldNames.
		/// </summary>
		public static void AssertResourceFieldsAreValid(Rest.Configuration.Resource[] resources, string[] templateFieldNames)
		{
			if (resources == null)
				return;
			var validator = new RestConfigValidator();
			validator.AssertResourceFieldsValidRecursive(resources, templateFieldNames);
			validator.AssertErrors();
		}

		/// <summary>
		/// path prefixes the duplicate-name messages, for example "Fields/Field" gives "Path
		/// 'Fields/Field'. ...".
		/// </summary>
		public static void AssertFieldsValidRecursive(string path, Rest.Configuration.Field[] fields, string[] templateFieldNames)
		{
			if (fields == null)
				return;
			var validator = new RestConfigValidator();
			validator.AssertFieldsValidRecursive(path, fields, templateFieldNames);
			validator.AssertErrors();
		}

		/// <summary>
		/// Checks this one field only, not its components and not duplicate names; one error is
		/// thrown as the bare message, several as a numbered list.
		/// </summary>
		public static void AssertFieldValid(Rest.Configuration.Field field, string[] templateFieldNames)
		{
			var errors = GetFieldValidationErrors(field, templateFieldNames);
			if (errors.Count > 0)
				throw new Exception(RenderErrorsAsString(errors, string.Empty));
		}

		/// <summary>
		/// Missing Resources or Template sections become empty arrays, so the checks over them run
		/// zero times instead of failing.
		/// </summary>
		private void AssertResourcesBasics(Rest.Configuration.ConnectionManager connectionManager)
		{
			var restResources = connectionManager.Resources?.Resource ?? new Rest.Configuration.Resource[0];
			var restResourceNames = restResources.Select(m => m.Name).ToArray();
			foreach (var name in restResourceNames)
				AssertSingleResourceRuleBasicConformity(name);
			AssertForDuplicateResourceNames(restResourceNames);
			var restResourceTemplates = connectionManager.Resources?.Template?.Resource ?? new Rest.Configuration.Resource[0];
			var restResourceTemplateNames = restResourceTemplates.Select(n => n.Name).ToArray();
			// Runs before any field check; a resource's Template must name one of the template
			// resources.
			AssertForMissingTemplateFieldResourceValue(restResources, restResourceTemplateNames);
			AssertReadResourceRulesOnEveryResourceInstance(restResources);
			var restFields = connectionManager.Resources?.Template?.Field ?? new Rest.Configuration.Field[0];
			var restFieldNames = restFields.Select(o => o.Name).ToArray();
			var restFieldDict = new Dictionary<string, Rest.Configuration.Field>();
			// Builds a name-to-field index for following Template references; unnamed template
			// fields are left out, and for a repeated name the first field is kept and each later
			// one adds an error.
			foreach (var restField in restFields)
			{
				if (restField.Name == null) continue;
				if (restFieldDict.ContainsKey(restField.Name))
					m_errors.Add("The 'Name' attribute value '" + restField.Name + "' of template field elements must be unique.");
				else
					restFieldDict.Add(restField.Name, restField);
			}
			// Starts the loop walk with an empty stack, meaning no template expansion is in
			// progress.
			LookForMissingTemplateFieldsRecursive(restFields, restFieldDict, new Stack<Rest.Configuration.Field>());
			// Template fields and resource fields below are both checked against the template
			// field names collected above.
			AssertFieldsValidRecursive("Fields/Field", restFields, restFieldNames);
			AssertResourceFieldsValidRecursive(connectionManager.Resources?.Resource, restFieldNames);
		}

		/// <summary>
		/// Within one resource, Read ids must be unique (an absent id counts as a value too) and
		/// non-empty labels must be unique.
		/// </summary>
		private void AssertReadResourceRulesOnEveryResourceInstance(Rest.Configuration.Resource[] resources)
		{
			foreach (var resource in resources)
			{
				if (resource.Read == null)
					continue;
				// With fewer than two Read elements nothing can repeat.
				if (resource.Read.Length < 2)
					continue;
				List<string> ids = new List<string>();
				List<string> labels = new List<string>();
				foreach (var read in resource.Read)
				{
					// Matching is exact, so two missing ids (null and null) collide but null and
					// "" do not; for ids [null, "a", null] the third Read adds the "without a
					// specified 'Id'" error.
					if (ids.Contains(read.Id))
						m_errors.Add(string.IsNullOrEmpty(read.Id) ?
							"A <Read> element without a specified 'Id' attribute value exists on resource '" + resource.Name + "'. It is used by default method of the resource." :
							"The 'Id' attribute value '" + read.Id + "' of <Read> element must be unique on resource '" + resource.Name + "'.");
					ids.Add(read.Id);
					if (!string.IsNullOrEmpty(read.Label))
					{
						if (labels.Contains(read.Label))
							m_errors.Add("The 'Label' attribute value '" + read.Label + "' of <Read> element must be unique on resource '" + resource.Name + "'.");
						labels.Add(read.Label);
					}
				}
			}
		}

		private void AssertForMissingTemplateFieldResourceValue(Rest.Configuration.Resource[] resource, string[] templateFieldResourceNames)
		{
			foreach (var n in resource)
			{
				// An empty or missing Template means no template and is allowed.
				if (!templateFieldResourceNames.Contains(n.Template) && !string.IsNullOrEmpty(n.Template))
					m_errors.Add("A 'Template' attribute value does not exist for '" + n.Template + "' on resource '" + n.Name + "'.");
			}
		}

		private void AssertSingleResourceRuleBasicConformity(string resourceName)
		{
			if (resourceName.Contains(":"))
				m_errors.Add(resourceName + ": resource name must not contain ':' character.");
		}

		/// <summary>
		/// The dictionary serves as a set; every repeat after the first adds an error, so a name
		/// listed three times gives two errors.
		/// </summary>
		private void AssertForDuplicateResourceNames(string[] resourceNames)
		{
			Dictionary<string, string> Names = new Dictionary<string, string>();
			foreach (var Name in resourceNames)
			{
				if (Names.ContainsKey(Name))
					m_errors.Add("The 'Name' attribute value '" + Name + "' of resource elements must be unique.");
				Names[Name] = null;
			}
		}

		/// <summary>
		/// Follows each field's Template reference into that template's components, keeping on the
		/// stack the fields whose templates are being expanded. Meeting a field that is already on
		/// the stack means the chain has looped. Example: template A has component x with Template
		/// "B", and template B has component y with Template "A". Walking A pushes x, enters B,
		/// pushes y, enters A and meets x again, giving the key "AB" and the path "x (B) -&gt; y
		/// (A)".
		/// </summary>
		private void LookForMissingTemplateFieldsRecursive(Rest.Configuration.Field[] fields, Dictionary<string, Rest.Configuration.Field> templateFieldDict,
			Stack<Rest.Configuration.Field> fieldsSeenSinceTopLevelField)
		{
			if (fields == null)
				return;

			// True only in the call that set m_currentTopLevelFieldName, so only that call may
			// clear it again.
			bool isThisTheFirstFieldDeclaredInGivenFieldsCollection = false;

			foreach (var f in fields)
			{
				// DTS-14585; this is a top level field by definition (however that is) and thus needs to be the current top level field name
				if (m_currentTopLevelFieldName == string.Empty)
				{
					m_currentTopLevelFieldName = f.Name;
					isThisTheFirstFieldDeclaredInGivenFieldsCollection = true;
				}

				// A field without a template is walked through its own components using the same
				// stack, so a loop can pass through plain nested fields.
				if (string.IsNullOrEmpty(f.Template))
				{
					LookForMissingTemplateFieldsRecursive(f.Component, templateFieldDict, fieldsSeenSinceTopLevelField);
				}
				else
				{
					if (!templateFieldDict.TryGetValue(f.Template, out Rest.Configuration.Field templateField))
					{
						// If the templateField cannot be found, there may be a different (multi)template field issue, however the
						// field should already be marked as invalid due to its missing template. For safety, continue processing and
						// avoid the possibility of introducing a NullReferenceException.
						continue;
					}
					// The field is already being expanded further up, so its template leads back
					// into itself.
					if (fieldsSeenSinceTopLevelField.Contains(f))
					{
						var templateFieldNames = fieldsSeenSinceTopLevelField.Select(i => i.Template).ToArray();
						// Sorting makes the key the same whichever field of the loop the walk
						// started from, so one loop is reported once.
						Array.Sort(templateFieldNames);
						var pathAsString = string.Join(string.Empty, templateFieldNames);
						if (!m_seenWarningPathTemplateSequences.Contains(pathAsString) &&
							!m_seenWarningPathTemplateSequences.Any(k => k.Contains(pathAsString)))// just the warning for the whole top level field collection path is surfaced
						{
							m_seenWarningPathTemplateSequences.Add(pathAsString);
							m_warnings.Add("The top-level field '" + m_currentTopLevelFieldName + "' has a path with multiple non-referenced templates defined over it, using path '" +
								string.Join(" -> ", fieldsSeenSinceTopLevelField.Reverse().Select(l => l.Name + " (" + l.Template + ")")));
						}
						// Stops walking the rest of this collection once a loop is found; the
						// caller still pops its own entry.
						return;
					}
					// Push and pop surround the descent so the stack holds only the current chain
					// of template expansions.
					fieldsSeenSinceTopLevelField.Push(f);
					if (templateField != null)
						LookForMissingTemplateFieldsRecursive(templateField.Component, templateFieldDict, fieldsSeenSinceTopLevelField);
					fieldsSeenSinceTopLevelField.Pop();
				}

				// clear the identifier now, we're done processing the current top level field and are either going to be moving onto the next top level field
				//   or exiting this function
				if ((fieldsSeenSinceTopLevelField.Count == 0) & (isThisTheFirstFieldDeclaredInGivenFieldsCollection))
					m_currentTopLevelFieldName = string.Empty;
			}
		}

		/// <summary>
		/// Each resource's fields get a path naming that resource, so messages show which resource
		/// they belong to.
		/// </summary>
		private void AssertResourceFieldsValidRecursive(Rest.Configuration.Resource[] resources, string[] resFieldNames)
		{
			if (resources == null || resources.Length == 0)
				return;

			foreach (var resource in resources)
				AssertFieldsValidRecursive($"Resources/Resource ('{resource.Name}')/Fields/Field", resource.Fields?.Field, resFieldNames);
		}

		/// <summary>
		/// path grows one "/name" segment per level, so messages locate nested fields.
		/// </summary>
		private void AssertFieldsValidRecursive(string path, Rest.Configuration.Field[] fields, string[] templateFieldNames)
		{
			if (fields == null)
				return;
			// fields with duplicate name must not be allowed
			AssertFieldValidWrtToAllOtherFieldsAtItsLevelRecursive(path, fields);
			foreach (var field in fields)
			{
				// Keeps existing messages first, then appends this field's messages in rule order.
				m_errors = m_errors.Concat(GetFieldValidationErrors(field, templateFieldNames)).ToList();
				AssertFieldsValidRecursive(GetFieldXPathString(path, field), field.Component, templateFieldNames);
			}
		}

		/// <summary>
		/// Reports at most one duplicated name per level, the first in field order, so names [a, b,
		/// a, b] give only the error for 'a'; unnamed fields take no part.
		/// </summary>
		private void AssertFieldValidWrtToAllOtherFieldsAtItsLevelRecursive(string path, Rest.Configuration.Field[] fields)
		{
			if (fields == null)
				return;
			var duplicateFieldsGroup = fields
				.Where(h => h.Name != null)
				.GroupBy(i => i.Name)
				.Where(j => j.Skip(1).Any());
			if (duplicateFieldsGroup.Any())
			{
				var error = "Field '" + duplicateFieldsGroup.First().Key + "' has invalid attribute 'Name' and defined multiple times.";
				if (!string.IsNullOrEmpty(path))
					error = "Path '" + path + "'. " + error;
				m_errors.Add(error);
			}
			foreach (var field in fields)
				AssertFieldValidWrtToAllOtherFieldsAtItsLevelRecursive(GetFieldXPathString(path, field), field.Component);
		}

		/// <summary>
		/// Per-field rules over which attributes are set; only whether IsArray, Template, DataType,
		/// Composite, Component, Get and Set are null matters, not their values. For example, a
		/// named field with both DataType and Template gets only the "both data type and template"
		/// error, because the required-attributes rule sees DataType set.
		/// </summary>
		private static ICollection<string> GetFieldValidationErrors(Rest.Configuration.Field field, string[] templateFieldNames)
		{
			var errors = new List<string>();
			if (string.IsNullOrEmpty(field.Name) && field.IsArray == null)
				errors.Add("Field attribute 'Name' is required.");
			if (!string.IsNullOrEmpty(field.Name) && field.IsArray == null && field.Template == null && field.DataType == null && field.Composite == null && field.Component == null && field.Get == null && field.Set == null)
				errors.Add("Field '" + field.Name + "' must indicate data type, template, component or array.");
			// Composite does not satisfy this rule for arrays, and arrays with Composite fail the
			// next rule anyway.
			if (field.IsArray != null && field.DataType == null && field.Template == null && field.Component == null && field.Get == null && field.Set == null)
				errors.Add("Array '" + field.Name + "' must indicate data type, template or component.");
			if (field.Composite != null && field.IsArray != null)
				errors.Add("Field '" + field.Name + "' cannot have array behavior.");
			if (field.DataType != null && field.Template != null)
				errors.Add("Field '" + field.Name + "' cannot have both data type and template.");
			if (field.Template != null && !templateFieldNames.Contains(field.Template))
				errors.Add("Field '" + field.Name + "' template '" + field.Template + "' is missing.");
			if (field.Component != null)
			{
				if (field.Composite != null)
					errors.Add("Field '" + field.Name + "' has both component and composite.");
				// Component together with DataType is allowed only when Get or Set is also set.
				if (field.DataType != null && field.Get == null && field.Set == null)
					errors.Add("Field '" + field.Name + "' has both component and data type.");
			}
			return errors;
		}

		/// <summary>
		/// Example: "Fields/Field" and field "Id" give "Fields/Field/Id"; a null path starts at
		/// "/", and an unnamed field shows as "_invalid_".
		/// </summary>
		private static string GetFieldXPathString(string path, Rest.Configuration.Field field)
		{
			return (path ?? string.Empty) + "/" + (field.Name ?? "_invalid_");
		}

		/// <summary>
		/// The prefix is joined directly with no separator; several messages become lines "1. x",
		/// "2. y" joined by newlines, and an empty or null list gives an empty string.
		/// </summary>
		private static string RenderErrorsAsString(IEnumerable<string> errors, string whatThisCollectionIdsAs)
		{
			if (errors == null || errors.Count() == 0)
				return string.Empty;
			if (errors.Count() == 1)
				return whatThisCollectionIdsAs + errors.First();
			return whatThisCollectionIdsAs + string.Join(Environment.NewLine, errors.Select((c, d) => string.Format("{0}. {1}", d + 1, c)));
		}

		private void AssertErrors()
		{
			// Warnings alone also make this throw.
			if (m_errors.Count > 0 || m_warnings.Count > 0)
			{
				string errorIntroPlural = m_errors.Count == 1 ? "The following configuration error was found:" : "The following configuration errors were found:";
				string warningIntroPlural = m_warnings.Count == 1 ? "The following configuration warning was found:" : "The following configuration warnings were found:";
				bool noErrorsFoundConnectOnlyThePreviouslyFoundWarnings = false;

				// With no errors this gives an empty string, because an empty list renders as
				// empty.
				string error = RenderErrorsAsString(m_errors, errorIntroPlural);
				string warning = RenderErrorsAsString(m_warnings.Take(3), warningIntroPlural);  // anything more than 3 warnings is probably noise / overkill
				// Example: 5 warnings show the first three and then "<There were '2' more detected
				// warnings that do not appear here>".
				if (m_warnings.Count > 3)
					warning += string.Format(" <There were '{0}' more detected warnings that do not appear here>", m_warnings.Count - 3);

				string result = error + Environment.NewLine + warning;
				// With warnings only, the message is just the warning text, and the Data flag
				// added below lets callers tell this case apart from errors.
				if (string.IsNullOrEmpty(error))
				{
					noErrorsFoundConnectOnlyThePreviouslyFoundWarnings = true;
					result = warning;
				}
				var ex = new Exception(result);
				// The full numbered warning list is kept in the exception's Data whenever the
				// message was cut to three.
				if (m_warnings.Count > 3)
					ex.Data.Add("WelreRioExceptionSystemAllWarnings", RenderErrorsAsString(m_warnings, string.Empty));
				if (noErrorsFoundConnectOnlyThePreviouslyFoundWarnings)
					ex.Data.Add("OnlyWarningMesssagesRenderedSinceNoErrorsEncountered", noErrorsFoundConnectOnlyThePreviouslyFoundWarnings);
				throw ex;
			}
		}
	}
}
