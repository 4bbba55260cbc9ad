/*
 * Runs a wizard-style editor for a REST connection configuration by acting as the go-between for
 * one editor form and its many pages. ShowConfigurationEditorForm must be called first: it sets
 * the configuration and the form, takes an XML snapshot for change detection, and shows the form
 * modally. When the form loads, it either opens the start page or rebuilds a saved page path. Each
 * Show/Edit/New method builds a page bound to a data object and passes it to ShowNextPageInWizard.
 * That method validates the current page, then pushes a node onto currentPath, which GoBack pops.
 * The mediator also runs the OpenAPI and WSDL import wizards and prunes empty elements before
 * validation.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Linq;
using System.Collections.Generic;
using WelreRio.Rest.Configuration;
using Rest = WelreRio.Rest;
using WelreRio.Rest.Importer.Base;
using WelreRio.Rest.Importer.OpenApi;
using WelreRio.Rest.Importer.Wsdl;
using System.Xml.Linq;
using Microsoft.DataTransformationServices.Design;
using InputColumn = WelreRio.SqlServer.SSIS.RestSourceUI.InputColumn;
using Action = WelreRio.Rest.Configuration.Action;

namespace WelreRio.SqlServer.SSIS {
    internal sealed class RestConfigurationEditMediator {
		/// <summary>
		/// The form created by ShowConfigurationEditorForm; every navigation method reads its
		/// CurrentPage and sets its active page, so they need that call to have run first.
		/// </summary>
		private RestConfigurationEditorForm	configurationEditorForm;
		/// <summary>
		/// The configuration being edited in place; pages receive parts of this object graph, so
		/// their edits change it directly.
		/// </summary>
		private ConnectionManager			configuration;
        /// <summary>
        /// Optional saved path passed in by the caller; when set, the Load handler replays its
        /// nodes to reopen the editor where it was.
        /// </summary>
        private RestConfigPagePath			configPagePath;
        private IServiceProvider            serviceProvider;
        /// <summary>
        /// Serialized snapshot taken when the dialog opens, compared against the live serialization
        /// by HasConfigurationChanged.
        /// </summary>
        private string						originalConfigXml;

		/// <summary>
		/// The live navigation stack; each node records a label, a page type and the data object,
		/// which is enough to recreate a page later.
		/// </summary>
		private readonly RestConfigPagePath currentPath = new RestConfigPagePath();

		public RestConfigurationEditMediator(IServiceProvider serviceProvider) {
            this.serviceProvider = serviceProvider;
        }

        public DialogResult ShowConfigurationEditorForm(IWin32Window parameterOwner, ConnectionManager configuration, RestConfigPagePath configPagePath) {
			this.configuration				= configuration;
			this.configPagePath				= configPagePath;
            // The snapshot is taken before any page can edit the configuration. Edits that are
            // later reverted serialize to the same text, so HasConfigurationChanged goes back to
            // false.
            this.originalConfigXml          = Rest.Connection.SerializeConfiguration(this.configuration);

            configurationEditorForm = new RestConfigurationEditorForm(null)
            {
				Mediator = this
			};
			// The handler detaches itself when it runs, so the start page or path replay happens
			// only on the first Load.
			configurationEditorForm.Load	+= ConfigurationEditorFormLoaded;

            return (DialogResult) configurationEditorForm.ShowDialog(parameterOwner);
		}

        public bool HasConfigurationChanged {
            // Compares serialized text rather than object state, so any change that alters the XML
            // output counts, including reordering.
            get { return this.originalConfigXml != this.ConfigurationXml; }
        }

        public string ConfigurationXml {
            get { return Rest.Connection.SerializeConfiguration(this.configuration); }
        }

        public string OriginalConfigXml {
            get { return this.originalConfigXml; }
        }

        public RestConfigPagePath CurrentPath {
			get { return currentPath; }
		}

		/// <summary>
		/// Sets empty sub-elements to null, working bottom-up so an outer check sees inner parts
		/// already cleared.
		/// </summary>
		public void RemoveEmptyConfigElements() {
			if (configuration.Authentication != null) {
				foreach (var authentication in configuration.Authentication) {
					if (authentication.Token != null) {
						// Refresh and Authorized are cleared before Token.IsEmpty is checked, so a
						// token holding only empty children can itself be removed.
						if (authentication.Token.Refresh.IsEmpty())
							authentication.Token.Refresh = null;
						if (authentication.Token.Authorized.IsEmpty())
							authentication.Token.Authorized = null;
						if (authentication.Token.IsEmpty())
							authentication.Token = null;
					}
				}
			}

			if (configuration.Resources != null && configuration.Resources.Resource != null) {
                foreach (var resource in configuration.Resources.Resource) {
					if (resource.Fields.IsEmpty())
						resource.Fields = null;
					if (resource.Read != null) {
						foreach (var read in resource.Read) {
							if (read.Iterator != null && read.Iterator.IsEmpty())
								read.Iterator = null;
						}
					}
					if (resource.Create.IsEmpty())
						resource.Create = null;
					if (resource.Update.IsEmpty())
						resource.Update = null;
					if (resource.Delete.IsEmpty())
						resource.Delete = null;
					if (resource.Upsert.IsEmpty())
						resource.Upsert = null;
				}
                // After per-resource pruning, whole empty resources are dropped. For example,
                // three resources with two empty leave an array of one. If none remain, the array
                // becomes null rather than an empty array.
                var nonEmptyResources = new List<Resource>(
	                configuration.Resources.Resource.Where(a => !a.IsEmpty()));
                configuration.Resources.Resource = nonEmptyResources.Count == 0 ? null : nonEmptyResources.ToArray();
			}

			if (configuration.Service.ErrorHandling.IsEmpty())
				configuration.Service.ErrorHandling = null;
		}

		public void ValidateConfigurationViaXsd() {
			// use Rest class to actually discover if the configuration will pass XSD validation
			Rest.Connection.LoadXmlConfiguration(ConfigurationXml);
		}

		public void ValidateConfigurationSemantically() {
			RestConfigValidator.AssertConfigurationIsValid(configuration);
		}

		/// <summary>
		/// Leaving the current page applies and validates it with the GoBack context. If that
		/// fails, the error is shown and the path is left untouched.
		/// </summary>
		public void GoBack(int numberOfPagesToGoBack = 1) {
			if (!ApplyEditsAndValidate(configurationEditorForm.CurrentPage, BaseRestConfigurationPage.ValidationContext.GoBack))
				return;

			// pop number of pages required
			for (int i = 0; i < numberOfPagesToGoBack; i++)
				currentPath.Pop();

			// present page
			var targetNode = currentPath.CurrentNode;
			// The target page is created fresh, so its type needs a parameterless constructor. It
			// is bound to the data object stored in the node. For example, with the path Start >
			// Resources > "Orders" > Fields, GoBack(2) recreates the Resources list page.
			var page = (BaseRestConfigurationPage) Activator.CreateInstance(targetNode.PageType);
			page.Mediator	= this;
			page.DataObject	= targetNode.DataSource;
			configurationEditorForm.SetActivePage(page);
			// Reassigned after popping so the form reflects the shortened path.
			configurationEditorForm.CurrentPath = currentPath;
		}

        public void ShowStartPage() {
            StartPage page = new StartPage
            {
	            Mediator = this,
	            DataObject = configuration
            };
            ShowNextPageInWizard(page, "StartPage");
        }

		/// <summary>
		/// Shows the import wizard modally, then reads the results the wizard left in
		/// importerState.
		/// </summary>
		public void StartOpenApiImportWizard(ImporterState<OpenApiAdapter, OpenApiValidator> importerState, IWin32Window owner, bool showMergeResults = true) {
            var wizardForm = new BaseWizardForm(Res.Connections.OpenApiIcon, "OpenAPI Importer", new OpenApiFileWizardStep(), importerState, "Import OpenAPI definition to REST connector.");

            using (wizardForm) {
                wizardForm.ShowDialog(owner, serviceProvider);
                // When the wizard produced a summary, telemetry records the merge-conflict mode
                // and the counts of new and existing resources and template fields.
                var modifications = importerState.ModificationsSummary;
                if (modifications != null) {
                    Telemetry.TrackEvent("OpenApiConfigApply", new Dictionary<string, string>()
                    {
                        {"onMergeConflict", modifications.MergeConflictsHandling.ToString()},
                    }, new Dictionary<string, double>()
                    {
                        {"newlyCreatedResources", modifications.NewlyCreatedResources.Length},
                        {"newlyCreatedTemplateFields", modifications.NewlyCreatedTemplateFields.Length},
                        {"existingResources", modifications.ExistingResources.Length},
                        {"existingTemplateFields", modifications.ExistingTemplateFields.Length},
                    });
                }
                // The merge summary is shown only when a modified configuration exists and the
                // caller asked for results.
                if (importerState.ModifiedConfiguration != null && showMergeResults) {
	                MessageBox.Show(owner, modifications.Description, "Merge Results", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

		/// <summary>
		/// Mirrors StartOpenApiImportWizard for WSDL, differing only in the icon, title, first
		/// wizard step and telemetry event name.
		/// </summary>
		public void StartWsdlImportWizard(ImporterState<WsdlAdapter, WsdlValidator> importerState, IWin32Window owner, bool showMergeResults = true) {
            var wizardForm = new BaseWizardForm(Res.Connections.WSDLIcon, "WSDL Importer", new WsdlFileWizardStep(), importerState, "Import WSDL definition to REST connector.");

            using (wizardForm) {
                wizardForm.ShowDialog(owner, serviceProvider);
                var modifications = importerState.ModificationsSummary;
                if (modifications != null) {
                    Telemetry.TrackEvent("WsdlConfigApply", new Dictionary<string, string>()
                    {
                        {"onMergeConflict", modifications.MergeConflictsHandling.ToString()},
                    }, new Dictionary<string, double>()
                    {
                        {"newlyCreatedResources", modifications.NewlyCreatedResources.Length},
                        {"newlyCreatedTemplateFields", modifications.NewlyCreatedTemplateFields.Length},
                        {"existingResources", modifications.ExistingResources.Length},
                        {"existingTemplateFields", modifications.ExistingTemplateFields.Length},
                    });
                }
                if (importerState.ModifiedConfiguration != null && showMergeResults) {
	                MessageBox.Show(owner, modifications.Description, "Merge Results", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

		public void ShowAuthenticationList() {
			AuthenticationListPage page = new AuthenticationListPage
						{
							Mediator	= this,
							DataObject	= configuration
						};
			ShowNextPageInWizard(page, "Authentication");
		}

		public void EditAuthentication(Authentication authentication) {
			AuthenticationPage page = new AuthenticationPage { Mediator		= this,
																DataObject	= authentication};
			ShowNextPageInWizard(page, GetBrackedName(authentication.Name));
		}

		/// <summary>
		/// An empty or null template adds a blank authentication. Otherwise the template name
		/// selects the file "&lt;template&gt;.xml" in the authentication templates folder.
		/// </summary>
		public void NewAuthentication(List<Authentication> list, string template) {
			var authentication = new Authentication();
			Module authModule = null;

			if (!string.IsNullOrEmpty(template))
			{
				// An existing authentication whose Name equals the template name triggers a Yes/No
				// prompt. Answering No leaves the list and configuration unchanged.
				if (list.Any(c => c.Name == template) && DialogResult.Yes != MessageBox.Show(
					string.Format(Res.CustomRestConfig.RestConfigurationEditMediator_ExistingAuthentication_1P, template),
					"Override Existing Connection",
					MessageBoxButtons.YesNo,
					MessageBoxIcon.Question))
					return;

				try
				{
					var connectionFromTemplate = GetConnectionFromTemplate(template);
					// Only the first authentication defined in the template file is used.
					authentication = connectionFromTemplate.Authentication[0];
					// May also append the template's first script module to the configuration;
					// returns null if nothing was added.
					authModule = ApplyAuthenticationScript(connectionFromTemplate);
				}
				catch (Exception ex)
				{
					// On any template failure the error is shown and the method continues as if no
					// template was chosen. It adds a blank authentication labelled "New" and skips
					// the script step.
					UtilsUI.ShowException(ex);
					template = null; //reset to normal so that all subsequent NewAuthentication handling can run
					authentication = new Authentication();
				}
			}

			// The object is added before navigation, so it stays in the list even if validating
			// the current page stops the move.
			list.Add(authentication);

			AuthenticationPage page = new AuthenticationPage
			{
				Mediator = this,
				DataObject = authentication
			};

			ShowNextPageInWizard(page, template ?? "New");

			// Only templates whose name starts with this prefix, and which actually added a
			// module, go on to open the script editor on top of the new authentication page.
			if (template != null && template.StartsWith("NTLM, Basic Auth using Script")
			    && authModule != null)
				EditScriptModule(authModule);
		}

		private Module ApplyAuthenticationScript(ConnectionManager connectionFromTemplate)
		{
			// Returns null when the template carries no script modules.
			if (connectionFromTemplate.Script == null || connectionFromTemplate.Script.Length == 0)
				return null;

			var authModule = connectionFromTemplate.Script[0];
			// Modules are matched by Name. When one with the same name exists, the configuration
			// keeps its own and nothing is returned.
			if (configuration.Script != null && configuration.Script.Any(b => b.Name == authModule.Name))
				return null; // this module already exists, don't create it

			if (configuration.Script == null)
				configuration.Script = new Module[0];
			// Script is an array, so a list copy is grown and written back.
			var modangs = new List<Module>(configuration.Script);
			modangs.Add(authModule);
			configuration.Script = modangs.ToArray();
			return authModule;
		}

		private static ConnectionManager GetConnectionFromTemplate(string template)
		{
			var filename = template + ".xml";
			// A missing or unreadable file throws here, which NewAuthentication catches and
			// reports.
			var configText = File.ReadAllText(Path.Combine(Rest.Connection.GetAuthenticationTemplatesFolder(), filename));

			// The template is parsed with no XmlResolver, so external references are not fetched.
			// It is then reformatted through XDocument with whitespace preserved before being
			// loaded as a configuration.
			using (var rd = new XmlTextReader(new StringReader(configText)) { XmlResolver = null })
				configText = XDocument.Load(rd, LoadOptions.PreserveWhitespace).ToString();

			var config = Rest.Connection.LoadXmlConfiguration(configText);
			return config;
		}

		public void EditRestParameter(RestParameter parameter) {
			RestParameterPage page = new RestParameterPage { Mediator	= this,
															 DataObject	= parameter};
			ShowNextPageInWizard(page, GetBrackedName(parameter.Name));
		}

		public void NewRestParameter(List<RestParameter> list) {
			RestParameter parameter = new RestParameter();
			list.Add(parameter);
			RestParameterPage page = new RestParameterPage { Mediator	= this,
															 DataObject	= parameter};
			ShowNextPageInWizard(page, "New");
		}

		public void ShowRestParametersList(object obj) {
			RestParametersListPage page = new RestParametersListPage
						{
							Mediator	= this,
							DataObject	= obj
						};
			ShowNextPageInWizard(page, "Parameters");
		}

		public void EditUserParameter(UserParameter parameter) {
			UserParameterPage page = new UserParameterPage { Mediator	= this,
															 DataObject	= parameter};
			ShowNextPageInWizard(page, GetBrackedName(parameter.Name));
		}


		/// <summary>
		/// User parameters get the enumerable option when a read or action endpoint page is
		/// anywhere on the current path.
		/// </summary>
		public bool ShouldShowEnumerableInUserParameters() {
			return IsWithinContext(typeof(ReadEndpointPage)) || IsWithinContext(typeof(ActionEndpointPage));
		}

		public bool IsWithinAuthenticationWithTokenContext() {
			if (IsWithinContext(typeof(TokenAuthentication)))
				return true;

			// Uses the first authentication page on the path and reports true only if that
			// authentication has a Token.
			var authenticationNode = currentPath.Nodes.FirstOrDefault(a => a.PageType == typeof(AuthenticationPage));
			if (authenticationNode == null)
				return false;
			var authentication = authenticationNode.DataSource as Authentication;
			return authentication?.Token != null;
		}

		public bool IsWithinContext(Type pageType) {
			// Searches the whole path, not just the top node, so any ancestor page counts as
			// context.
			return currentPath.Nodes.Any(userParamsNode => userParamsNode.PageType == pageType);
		}

		public object GetParentObjectByPageType(Type pageType) {
			// Takes the innermost (last) matching node, so nested pages of the same type resolve
			// to the nearest one.
			return currentPath.Nodes.LastOrDefault(a => a.PageType == pageType).DataSource;
		}

		public void NewUserParameter(List<UserParameter> list) {
			UserParameter parameter = new UserParameter();

			// Inside an endpoint context, a new parameter starts as enumerable, with the Specified
			// flag set so the value is kept.
			if (ShouldShowEnumerableInUserParameters())
				parameter.Enumerable = parameter.EnumerableSpecified = true;

			list.Add(parameter);
			UserParameterPage page = new UserParameterPage { Mediator	= this,
															 DataObject	= parameter};
			ShowNextPageInWizard(page, "New");
		}

		public void ShowUserParametersList(object obj) {
			UserParametersListPage page = new UserParametersListPage
						{
							Mediator	= this,
							DataObject	= obj
						};
			ShowNextPageInWizard(page, "Variables");
		}

		public void EditScriptModule(Module module) {
			ScriptModulePage page = new ScriptModulePage { Mediator		= this,
															 DataObject	= module};
			ShowNextPageInWizard(page, GetBrackedName(module.Name));
		}

		public void EditAuthenticationScriptModule(Authentication selected) {
			// The script module belonging to an authentication is the one whose Name equals the
			// authentication's Name. A missing one is created with that name and appended.
			var module = GetScriptModuleRelatedToAuthentication(selected);
			if (module == null) {
				module	= new Module {Name = selected.Name};
				// make a copy as arrays are constant size
				var modangs = new List<Module>(configuration.Script ?? new Module[0]);
				modangs.Add(module);
				configuration.Script = modangs.ToArray();
			}

		    ScriptModulePage page = new ScriptModulePage { Mediator		= this,
														   DataObject	= module};
			ShowNextPageInWizard(page, "Authentication Script");
		}

		public Module GetScriptModuleRelatedToAuthentication(Authentication authentication) {
			// Returns null when the configuration has no Script array or no module with a matching
			// name.
			return configuration.Script?.FirstOrDefault(b => b.Name == authentication.Name);
		}

		public void NewScriptModule(List<Module> list) {
			// The default name counts existing entries, so a list of two gets "Untitled3". The
			// name is not checked against existing names.
			Module module = new Module {Name = string.Format("Untitled{0}", list.Count + 1)};
			list.Add(module);
			ScriptModulePage page = new ScriptModulePage { Mediator	= this,
															 DataObject	= module};
			ShowNextPageInWizard(page, "New");
		}

		public void ShowScriptModulesList() {
			ScriptModulesListPage page = new ScriptModulesListPage
						{
							Mediator	= this,
							DataObject	= configuration
						};
			ShowNextPageInWizard(page, "Script Modules");
		}

		public void ShowToken(TokenAuthentication token) {
			TokenPage page = new TokenPage { Mediator	= this,
											 DataObject	= token};
			ShowNextPageInWizard(page, "Token");
		}

		public void ShowRefreshToken(TokenRefresh token) {
			RefreshTokenPage page = new RefreshTokenPage
			{
				Mediator = this,
				DataObject = token
			};
			ShowNextPageInWizard(page, "Refresh Token");
		}

		public void ShowAuthorizedHandling(AuthorizedAuthentication authorized) {
			TokenAuthorizedPage page = new TokenAuthorizedPage
			{
				Mediator = this,
				DataObject = authorized
			};
			ShowNextPageInWizard(page, "When Authorized");
		}

		public string[] GetTemplateResourceNames() {
			// Each template getter returns an empty array or null instead of throwing when
			// Resources or Template is absent.
			var templateResources = configuration.Resources?.Template?.Resource;
			if (templateResources != null)
				return templateResources.Select(a => a.Name).ToArray();

			return new string[0];
		}
		public Resource GetTemplateResourceByName(string name) {
			var templateResources = configuration.Resources?.Template?.Resource;
			if (templateResources != null)
				return templateResources.FirstOrDefault(b => b.Name == name);

			return null;
		}

		public string[] GetTemplateFieldNames() {
			var templateFields = configuration.Resources?.Template?.Field;
			if (templateFields != null)
				return templateFields.OrderBy(a => a.Name).Select(a => a.Name).ToArray();

			return new string[0];
		}
		public Field GetTemplateFieldByName(string name) {
			if (string.IsNullOrEmpty(name))
				return null;

			var templateFields = configuration.Resources?.Template?.Field;
			if (templateFields != null)
				return templateFields.FirstOrDefault(b => b.Name == name);

			return null;
		}

		public string[] GetNamesOfCompoundTemplateFields() {
			var templateFields = configuration.Resources?.Template?.Field;
			if (templateFields != null)
				return templateFields.Where(a => a.Component != null).OrderBy(a => a.Name).Select(a => a.Name).ToArray();

			return new string[0];
		}

		public void NewResource(List<Resource> resources) {
			//by default select the Simple Fields resource
			var resource = new Resource();
			var templateResources = GetTemplateResourceNames();
			// A new resource prefers the built-in simple/binary template, falls back to the first
			// template, and is null when no templates exist.
			resource.Template = templateResources.FirstOrDefault(e => e == DataUtils.BuiltInTemplateForSimpleOrBinaryObjectResourceName) ??
			                    templateResources.FirstOrDefault();

			resources.Add(resource);
			ResourcePage page = new ResourcePage { Mediator	= this,
													 DataObject	= resource};
			ShowNextPageInWizard(page, "New");
		}

		public void EditResource(Resource resource) {
			ResourcePage page = new ResourcePage { Mediator	= this,
												   DataObject	= resource};
			ShowNextPageInWizard(page, GetBrackedName(resource.Name));
		}

		public void ShowResourcesList(object obj, bool advanced = false) {
			ResourcesListPage page = new ResourcesListPage
						{
							Mediator	= this,
							DataObject	= obj
						};
			// The same list page gets a different breadcrumb label depending on the advanced flag.
			ShowNextPageInWizard(page, advanced ? "Resources" : "Flat Resources");
		}

		public void NewReadEndpoint(List<Read> endpoints, List<Field> allResourceFields, Resource resource) {
			Read endpoint = new Read();
			endpoints.Add(endpoint);
			// The page edits a wrapper that pairs the endpoint with the resource and its full
			// field list, so the page can offer fields to map.
			var extended = new ReadEndpointPage.EndpointExtended() { EndpointRead = endpoint, AllResourceFields = allResourceFields, Resource = resource};
			ReadEndpointPage page = new ReadEndpointPage { Mediator	= this,
														   DataObject	= extended};
			ShowNextPageInWizard(page, "New");
		}

		public void EditReadEndpoint(Read endpoint, List<Field> allResourceFields, Resource resource) {
			var extended = new ReadEndpointPage.EndpointExtended() { EndpointRead = endpoint, AllResourceFields = allResourceFields, Resource = resource};
			ReadEndpointPage page = new ReadEndpointPage {
				Mediator	= this,
				DataObject	= extended
			};
			ShowNextPageInWizard(page, GetBrackedName(endpoint.GetDescription()));
		}

		public void ShowReadEndpoints(Resource resource) {
			ReadEndpointsListPage page = new ReadEndpointsListPage { Mediator	= this,
																	 DataObject	= resource};
			ShowNextPageInWizard(page, "Read Endpoints");
		}

		public void ShowIterator(Read endpointread, Resource resource) {
			IteratorPage page = new IteratorPage { Mediator = this,
												   DataObject	= new IteratorPage.IteratorExtended() { EndpointRead = endpointread, Resource = resource}};
			ShowNextPageInWizard(page, "Multiple Calls");
		}

		public void EditActionEndpoint(Action action, List<Field> allResourceFields) {
			ActionEndpointPage page = new ActionEndpointPage {
				Mediator	= this,
				DataObject	= new ActionEndpointPage.ActionEndpointAndFields() { ActionEndpoint = action, AllResourceFields = allResourceFields}
			};
			// The label is the runtime type name of the action, so each action subclass shows its
			// own name.
			ShowNextPageInWizard(page, action.GetType().Name);
		}

		public void EditErrorHandling(ErrorHandling handling) {
			ErrorHandlingPage page = new ErrorHandlingPage { Mediator	= this,
															 DataObject	= handling};
			ShowNextPageInWizard(page, "Handling");
		}

		public void EditField(Field field, bool readOnly = false) {
			FieldPage page = new FieldPage { Mediator	= this,
											 DataObject	= field};
			ShowNextPageInWizard(page, GetBrackedName(field.Name));
		}
		public bool IsTemplateField() {
			// A field counts as a template field when the page directly below it on the path is
			// the template fields list.
			return currentPath.PreviousNode.PageType == typeof(TemplateFieldsListPage);
		}

		public void NewField(List<Field> list) {
			Field field = new Field();
			list.Add(field);
			FieldPage page = new FieldPage { Mediator	= this,
											 DataObject	= field};
			ShowNextPageInWizard(page, "New");
		}

		public void EditGet(Get get) {
			GetPage page = new GetPage { Mediator	= this,
										 DataObject	= get};
			ShowNextPageInWizard(page, "Get");
		}

		public void EditSet(Set set) {
			SetPage page = new SetPage { Mediator	= this,
										 DataObject	= set};
			ShowNextPageInWizard(page, "Set");
		}

		public void ShowResourceFields(Fields resourceFields, Fields baseResourceFields) {
			 // Bundles the resource's own fields with the base resource's fields into one data
			 // object for the page.
			 ResourceFieldsPage page = new ResourceFieldsPage { Mediator	= this,
																 DataObject = new ResourceFieldsPage.ResourceRelatedFields()
																	 { ResourceFields = resourceFields, BaseResourceFields = baseResourceFields }};
			ShowNextPageInWizard(page, "Fields");
		}

		public void ShowTemplateFieldsList(Template template) {
			TemplateFieldsListPage page = new TemplateFieldsListPage
						{
							Mediator	= this,
							DataObject	= template
						};
			ShowNextPageInWizard(page, "Template Fields");
		}

		// create a link in WIZARD web to the new page
		private void ShowNextPageInWizard(BaseRestConfigurationPage page, string label) {
			// first make sure we can switch to the new page (e.g. validate current page)
			if (!ApplyEditsAndValidate(configurationEditorForm.CurrentPage, BaseRestConfigurationPage.ValidationContext.GoNext))
				return;

			// create node, add to path and present
			currentPath.Push(label, page.GetType(), page.DataObject);
			configurationEditorForm.CurrentPath	= currentPath;
			configurationEditorForm.SetActivePage(page);
		}

		public void ValidateModule(Module module) {
			// A null or whitespace-only name is rejected before any XML work.
			if ((module.Name ?? string.Empty).Trim().Length == 0)
				throw new Exception(Res.CustomRestConfig.RestConfigurationEditMediator_MandatoryScriptModuleName);

			// Round-trips the live configuration through XML so validation works on a separate
			// copy, not the edited objects.
			var config = Rest.Connection.LoadXmlConfiguration(ConfigurationXml);
			try {
				SerializeConfigurationToXmlAndValidate(Rest.Connection.SerializeConfiguration(config));
			} catch {
				// if crashed - skip modules and revalidate
				config.Script = new [] {module};
				SerializeConfigurationToXmlAndValidate(Rest.Connection.SerializeConfiguration(config));
			}
		}

		private static void SerializeConfigurationToXmlAndValidate(string xml) {
			// Any exception from building the connection from the XML or reading its Engine
			// reaches the caller as the validation error.
			var connection = new Rest.Connection(true);
			connection.InitConfigurationFromXml(xml);
			var testEngine = connection.Engine;
		}

        /// <summary>
        /// Edits are applied before validation so ValidateContent sees the user's latest input. A
        /// null page passes. Any exception's message is shown on the form and turns into false.
        /// </summary>
        public bool ApplyEditsAndValidate(BaseRestConfigurationPage page, BaseRestConfigurationPage.ValidationContext context) {
            try {
                if (page != null) {
                    page.ApplyEdits();
                    page.ValidateContent(context);
                }
                return true;
            } catch (Exception e) {
                configurationEditorForm.SetValidationError(e.Message);
                return false;
            }
        }

		private void ConfigurationEditorFormLoaded(object sender, EventArgs e) {
			configurationEditorForm.Load -= ConfigurationEditorFormLoaded;

			// With no saved path the editor starts fresh. Otherwise each saved node is replayed in
			// order, so the last one ends up as the active page.
			if (configPagePath == null) {
				ShowStartPage();
			} else {
				//last is current page
				foreach (var node in configPagePath.Nodes) {
					// Replay stops at the first node labelled "New", so that node and everything
					// after it are not reopened. The page before it stays active.
					if (node.LocalName == "New")
						return;

					var page = (BaseRestConfigurationPage) Activator.CreateInstance(node.PageType);
					page.DataObject	= node.DataSource;
					page.Mediator = this;
					// Replay goes through normal navigation, so each restored page is applied and
					// validated before the next one is pushed.
					ShowNextPageInWizard(page, node.LocalName);
				}
			}

		}

		private static string GetBrackedName(string name) {
			// Wraps a name in double quotes for breadcrumb labels, so Orders becomes "Orders". A
			// null or empty name is returned unchanged.
			return string.IsNullOrEmpty(name) ? name : "\"" + name + "\"";
		}
	}
}
