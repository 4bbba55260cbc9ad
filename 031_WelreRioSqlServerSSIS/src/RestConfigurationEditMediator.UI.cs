/*
 * Runs a modal, page-based editor for one REST connection configuration and mediates every move
 * between its pages. ShowConfigurationEditorForm stores the configuration, takes a serialized XML
 * snapshot of it and opens the form. On the form's Load it either shows the start page or replays
 * a saved path. Each Show/Edit/New method binds a page to a data object and calls NavigateTo,
 * which pushes onto the shared currentPath only after the current page's edits apply and validate;
 * GoBack pops under the same check. The context queries, the import wizards, the cleanup and the
 * validation helpers all work on the same live restConfiguration object.
 */
using WelreRio.Rest;
using WelreRio.Rest.Configuration;
using WelreRio.Rest.Importer.OpenApi;
using WelreRio.Rest.Importer.Wsdl;
using Microsoft.DataTransformationServices.Design;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// One instance keeps its navigation path across calls, because ShowConfigurationEditorForm
	/// reassigns the other fields but never resets currentPath.
	/// </summary>
	internal sealed class RestConfigurationEditMediator
	{
		/// <summary>
		/// Breadcrumb of nodes, each holding a title, a page type and a data object. NavigateTo
		/// pushes, GoBack pops, and the context helpers read it.
		/// </summary>
		private RestConfigPagePath currentPath = new RestConfigPagePath();

		/// <summary>
		/// Assigned only in ShowConfigurationEditorForm; NavigateTo, GoBack and the error branch of
		/// ApplyEditsAndValidate all dereference it, so that method must run first.
		/// </summary>
		private RestConfigurationEditorForm editorForm;

		private Rest.Configuration.ConnectionManager restConfiguration;

		/// <summary>
		/// Path to rebuild when the form loads; null means open at the start page.
		/// </summary>
		private RestConfigPagePath startPath;

		private IServiceProvider serviceProvider;

		/// <summary>
		/// Serialized state captured before the dialog opens, used as the baseline by
		/// HasConfigurationChanged.
		/// </summary>
		private string originalConfigXml;

		public RestConfigurationEditMediator(IServiceProvider sp)
		{
			serviceProvider = sp;
		}

		public DialogResult ShowConfigurationEditorForm(IWin32Window owner, Rest.Configuration.ConnectionManager configuration, RestConfigPagePath currentPath)
		{
			restConfiguration = configuration;
			startPath = currentPath;
			// The snapshot is taken before any page can edit the object, so later comparisons
			// measure only changes made in this dialog.
			originalConfigXml = Rest.Connection.SerializeConfiguration(restConfiguration);
			editorForm = new RestConfigurationEditorForm(null)
			{
				Mediator = this
			};
			// Navigation waits for Load so that the form exists when pages are activated.
			editorForm.Load += EditorForm_Load;
			return editorForm.ShowDialog(owner);
		}

		/// <summary>
		/// The comparison is on serialized text, so an edit set back to its original value produces
		/// identical XML and counts as unchanged.
		/// </summary>
		public bool HasConfigurationChanged => originalConfigXml != ConfigurationXml;

		/// <summary>
		/// Serialized again on every access, so it always reflects the live, edited object.
		/// </summary>
		public string ConfigurationXml => Rest.Connection.SerializeConfiguration(restConfiguration);

		public string OriginalConfigXml => originalConfigXml;

		public RestConfigPagePath CurrentPath => currentPath;

		/// <summary>
		/// Sets empty optional sub-objects to null so they drop out of the serialized
		/// configuration. Children are pruned before their parents are tested.
		/// </summary>
		public void RemoveEmptyConfigElements()
		{
			if (restConfiguration.Authentication != null)
			{
				foreach (Rest.Configuration.Authentication authentication in restConfiguration.Authentication)
				{
					// Refresh and Authorized are cleared first, so the token's own IsEmpty test
					// sees them already pruned.
					if (authentication.Token != null)
					{
						if (authentication.Token.Refresh.IsEmpty())
						{
							authentication.Token.Refresh = null;
						}
						if (authentication.Token.Authorized.IsEmpty())
						{
							authentication.Token.Authorized = null;
						}
						if (authentication.Token.IsEmpty())
						{
							authentication.Token = null;
						}
					}
				}
			}
			// When Resources or its array is null, the whole resource pass is skipped.
			if (restConfiguration.Resources?.Resource != null)
			{
				foreach (Rest.Configuration.Resource resource in restConfiguration.Resources.Resource)
				{
					if (resource.Fields.IsEmpty())
					{
						resource.Fields = null;
					}
					if (resource.Read != null)
					{
						foreach (Read read in resource.Read)
						{
							if (read.Iterator != null && read.Iterator.IsEmpty())
							{
								read.Iterator = null;
							}
						}
					}
					if (resource.Create.IsEmpty())
					{
						resource.Create = null;
					}
					if (resource.Update.IsEmpty())
					{
						resource.Update = null;
					}
					if (resource.Delete.IsEmpty())
					{
						resource.Delete = null;
					}
					if (resource.Upsert.IsEmpty())
					{
						resource.Upsert = null;
					}
				}
				// After pruning, resources that are now empty are removed. For example, 3
				// resources with 1 empty leave an array of 2; if all are empty, the array becomes
				// null rather than empty.
				List<Rest.Configuration.Resource> resources = new List<Rest.Configuration.Resource>(restConfiguration.Resources.Resource.Where((Rest.Configuration.Resource a) => !a.IsEmpty()));
				restConfiguration.Resources.Resource = ((resources.Count == 0) ? null : resources.ToArray());
			}
			// Service is dereferenced without a check, so this expects the configuration to have a
			// Service.
			if (restConfiguration.Service.ErrorHandling.IsEmpty())
			{
				restConfiguration.Service.ErrorHandling = null;
			}
		}

		/// <summary>
		/// Serializes the live object and parses it back with LoadXmlConfiguration, discarding the
		/// result; any error that call raises propagates to the caller.
		/// </summary>
		public void ValidateConfigurationViaXsd()
		{
			Rest.Connection.LoadXmlConfiguration(ConfigurationXml);
		}

		/// <summary>
		/// Runs RestConfigValidator's checks directly on the live object rather than on serialized
		/// text.
		/// </summary>
		public void ValidateConfigurationSemantically()
		{
			RestConfigValidator.AssertConfigurationIsValid(restConfiguration);
		}

		/// <summary>
		/// The current page is applied and validated in the GoBack context first; on failure the
		/// path is left untouched and the error shows on the form.
		/// </summary>
		public void GoBack(int steps = 1)
		{
			if (ApplyEditsAndValidate(editorForm.CurrentPage, BaseRestConfigurationPage.ValidationContext.GoBack))
			{
				// Pops steps nodes. For example, steps = 2 on [Start, Resources, Resource X]
				// leaves Start as the current node.
				for (int i = 0; i < steps; i++)
				{
					currentPath.Pop();
				}
				RestConfigNode currentNode = currentPath.CurrentNode;
				// A fresh page is built from the node's type, so that type needs a parameterless
				// constructor and must derive from BaseRestConfigurationPage.
				BaseRestConfigurationPage page = (BaseRestConfigurationPage)Activator.CreateInstance(currentNode.PageType);
				page.Mediator = this;
				page.DataObject = currentNode.DataSource;
				editorForm.SetActivePage(page);
				editorForm.CurrentPath = currentPath;
			}
		}

		public void ShowStartPage()
		{
			StartPage page = new StartPage
			{
				Mediator = this,
				DataObject = restConfiguration
			};
			// The start page gets an empty title as the root of the breadcrumb.
			NavigateTo(page, "");
		}

		/// <summary>
		/// Shows the import wizard modally. Afterwards it sends telemetry only when the wizard
		/// produced a modifications summary, and shows the summary text only when a modified
		/// configuration exists and showDialog is true.
		/// </summary>
		public void StartOpenApiImportWizard(ImporterState<OpenApiAdapter, OpenApiValidator> state, IWin32Window parent, bool showDialog = true)
		{
			BaseWizardForm wizard = new BaseWizardForm(Res.Connections.OpenApiIcon, Res.OpenApiImporter.ImportOpenApiTitle, new OpenApiFileWizardStep(), state, Res.OpenApiImporter.ImportBtn);
			// The wizard is disposed once its dialog returns.
			using (wizard)
			{
				DesignUtils.ShowDialog(wizard, parent, serviceProvider);
				Modifications modificationsSummary = state.ModificationsSummary;
				if (modificationsSummary != null)
				{
					// The metric values are the lengths of the summary's four arrays, converted to
					// double.
					Telemetry.TrackEvent("RestSourceImportCompleted.Rest", new Dictionary<string, string>
					{
						{
							"MergeConflictsHandling",
							modificationsSummary.MergeConflictsHandling.ToString()
						}
					}, new Dictionary<string, double>
					{
						{
							"NewlyCreatedResources",
							modificationsSummary.NewlyCreatedResources.Length
						},
						{
							"NewlyCreatedTemplateFields",
							modificationsSummary.NewlyCreatedTemplateFields.Length
						},
						{
							"ExistingResources",
							modificationsSummary.ExistingResources.Length
						},
						{
							"ExistingTemplateFields",
							modificationsSummary.ExistingTemplateFields.Length
						}
					});
				}
				if (state.ModifiedConfiguration != null && showDialog)
				{
					MessageBox.Show(parent, modificationsSummary.Description, Res.OpenApiImporter.ImportOpenApiTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
				}
			}
		}

		/// <summary>
		/// Same flow as the OpenAPI import, but with the WSDL wizard step, icon and telemetry event
		/// name.
		/// </summary>
		public void StartWsdlImportWizard(ImporterState<WsdlAdapter, WsdlValidator> state, IWin32Window parent, bool showDialog = true)
		{
			BaseWizardForm wizard = new BaseWizardForm(Res.Connections.WSDLIcon, Res.WsdlImporter.ImportWSDLTitle, new WsdlFileWizardStep(), state, Res.WsdlImporter.ImportBtn);
			using (wizard)
			{
				DesignUtils.ShowDialog(wizard, parent, serviceProvider);
				Modifications modificationsSummary = state.ModificationsSummary;
				if (modificationsSummary != null)
				{
					Telemetry.TrackEvent("RestSourceImportCompleted.Wsdl", new Dictionary<string, string>
					{
						{
							"MergeConflictsHandling",
							modificationsSummary.MergeConflictsHandling.ToString()
						}
					}, new Dictionary<string, double>
					{
						{
							"NewlyCreatedResources",
							modificationsSummary.NewlyCreatedResources.Length
						},
						{
							"NewlyCreatedTemplateFields",
							modificationsSummary.NewlyCreatedTemplateFields.Length
						},
						{
							"ExistingResources",
							modificationsSummary.ExistingResources.Length
						},
						{
							"ExistingTemplateFields",
							modificationsSummary.ExistingTemplateFields.Length
						}
					});
				}
				if (state.ModifiedConfiguration != null && showDialog)
				{
					MessageBox.Show(parent, modificationsSummary.Description, Res.OpenApiImporter.ImportOpenApiTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
				}
			}
		}

		public void ShowAuthenticationList()
		{
			AuthenticationListPage page = new AuthenticationListPage
			{
				Mediator = this,
				DataObject = restConfiguration
			};
			NavigateTo(page, Res.CustomRestConfig.RestConfigurationEditMediator_ShowAuthenticationList);
		}

		public void EditAuthentication(Rest.Configuration.Authentication data)
		{
			AuthenticationPage page = new AuthenticationPage
			{
				Mediator = this,
				DataObject = data
			};
			// Edit pages get a "Properties of …" title built from the item's name.
			NavigateTo(page, GetPropertiesTitle(data.Name));
		}

		/// <summary>
		/// When a template name is given, a clash with an existing authentication name needs the
		/// user's Yes to go on. The first authentication from the template file is used, and its
		/// first script module is merged in. A load failure is reported, and the method falls back
		/// to a blank authentication titled "New".
		/// </summary>
		public void NewAuthentication(List<Rest.Configuration.Authentication> list, string template)
		{
			Rest.Configuration.Authentication data;
			Rest.Configuration.Module module = null;
			if (!string.IsNullOrEmpty(template))
			{
				// The duplicate test compares the template string itself with the names of the
				// existing authentications.
				if (list.Any((Rest.Configuration.Authentication c) => c.Name == template) && DialogResult.Yes != MessageBox.Show(string.Format(Res.CustomRestConfig.RestConfigurationEditMediator_ExistingAuthentication_1P, template), Res.CustomRestConfig.RestConfigurationEditMediator_NewAuthentication, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
				{
					return;
				}
				try
				{
					Rest.Configuration.ConnectionManager templateConfiguration = LoadAuthenticationTemplate(template);
					// Only the first authentication in the template is taken; an empty array
					// throws here and lands in the catch.
					data = templateConfiguration.Authentication[0];
					module = MergeTemplateScriptModule(templateConfiguration);
				}
				catch (Exception ex)
				{
					UtilsUI.ShowException(ex);
					// Clearing template makes the page title fall back to "New" and skips the
					// module step below.
					template = null;
					data = new Rest.Configuration.Authentication();
				}
			}
			else
			{
				data = new Rest.Configuration.Authentication();
			}
			// The item is added to the list before NavigateTo, so it stays added even if the
			// current page then fails validation.
			list.Add(data);
			AuthenticationPage page = new AuthenticationPage
			{
				Mediator = this,
				DataObject = data
			};
			NavigateTo(page, template ?? Res.CustomRestConfig.RestConfigurationEditMediator_New);
			// For Google authorization-code templates whose module was merged, a second page for
			// that module is pushed on top of the authentication page.
			if (template != null && template.StartsWith("GoogleAuthorizationCode/") && module != null)
			{
				EditScriptModule(module);
			}
		}

		/// <summary>
		/// Appends the template's first script module unless the configuration already has a module
		/// with the same name. Null means nothing was added. For example, Script [A, B] plus C
		/// becomes [A, B, C].
		/// </summary>
		private Rest.Configuration.Module MergeTemplateScriptModule(Rest.Configuration.ConnectionManager templateConfig)
		{
			if (templateConfig.Script == null || templateConfig.Script.Length == 0)
			{
				return null;
			}
			Rest.Configuration.Module authModule = templateConfig.Script[0];
			if (restConfiguration.Script != null && restConfiguration.Script.Any((Rest.Configuration.Module b) => b.Name == authModule.Name))
			{
				return null;
			}
			if (restConfiguration.Script == null)
			{
				restConfiguration.Script = new Rest.Configuration.Module[0];
			}
			List<Rest.Configuration.Module> list = new List<Rest.Configuration.Module>(restConfiguration.Script);
			list.Add(authModule);
			restConfiguration.Script = list.ToArray();
			return authModule;
		}

		/// <summary>
		/// The file is templateName plus ".ssisrestauth" inside the templates folder, so names like
		/// "GoogleAuthorizationCode/…" resolve into subfolders.
		/// </summary>
		private static Rest.Configuration.ConnectionManager LoadAuthenticationTemplate(string templateName)
		{
			string path = templateName + ".ssisrestauth";
			string xml = File.ReadAllText(Path.Combine(Rest.Connection.GetAuthenticationTemplatesFolder(), path));
			using (XmlTextReader reader = new XmlTextReader(new StringReader(xml)))
			{
				// With no resolver, external resources the document references are not fetched
				// while parsing.
				reader.XmlResolver = null;
				// The text is reparsed with whitespace preserved before it goes to
				// LoadXmlConfiguration.
				xml = XDocument.Load(reader, LoadOptions.PreserveWhitespace).ToString();
			}
			return Rest.Connection.LoadXmlConfiguration(xml);
		}

		public void EditRestParameter(Rest.Configuration.RestParameter data)
		{
			RestParameterPage page = new RestParameterPage
			{
				Mediator = this,
				DataObject = data
			};
			NavigateTo(page, GetPropertiesTitle(data.Name));
		}

		public void NewRestParameter(List<Rest.Configuration.RestParameter> list)
		{
			Rest.Configuration.RestParameter restParameter = new Rest.Configuration.RestParameter();
			list.Add(restParameter);
			RestParameterPage page = new RestParameterPage
			{
				Mediator = this,
				DataObject = restParameter
			};
			NavigateTo(page, Res.CustomRestConfig.RestConfigurationEditMediator_New);
		}

		public void ShowRestParametersList(object parentDataObject)
		{
			RestParametersListPage page = new RestParametersListPage
			{
				Mediator = this,
				DataObject = parentDataObject
			};
			NavigateTo(page, Res.CustomRestConfig.RestConfigurationEditMediator_RestParametersList);
		}

		public void EditUserParameter(Rest.Configuration.UserParameter data)
		{
			UserParameterPage page = new UserParameterPage
			{
				Mediator = this,
				DataObject = data
			};
			NavigateTo(page, GetPropertiesTitle(data.Name));
		}

		public bool ShouldShowEnumerableInUserParameters()
		{
			// The enumerable option applies when any node on the path is a read or action endpoint
			// page.
			return IsWithinContext(typeof(ReadEndpointPage)) || IsWithinContext(typeof(ActionEndpointPage));
		}

		public bool IsWithinAuthenticationWithTokenContext()
		{
			if (IsWithinContext(typeof(Rest.Configuration.TokenAuthentication)))
			{
				return true;
			}
			// Otherwise the answer depends on the first authentication page on the path: true only
			// if its authentication has a Token.
			RestConfigNode restConfigNode = currentPath.Nodes.FirstOrDefault((RestConfigNode a) => a.PageType == typeof(AuthenticationPage));
			if (restConfigNode == null)
			{
				return false;
			}
			return (restConfigNode.DataSource as Rest.Configuration.Authentication)?.Token != null;
		}

		/// <summary>
		/// Matches exact page types only; a page that derives from t does not count.
		/// </summary>
		public bool IsWithinContext(Type t)
		{
			Type pageType = t;
			return currentPath.Nodes.Any((RestConfigNode a) => a.PageType == pageType);
		}

		/// <summary>
		/// Returns the nearest, that is the last, matching node's data. With no match,
		/// LastOrDefault yields null and reading DataSource throws NullReferenceException.
		/// </summary>
		public object GetParentObjectByPageType(Type t)
		{
			Type pageType = t;
			return currentPath.Nodes.LastOrDefault((RestConfigNode a) => a.PageType == pageType).DataSource;
		}

		public void NewUserParameter(List<Rest.Configuration.UserParameter> list)
		{
			Rest.Configuration.UserParameter userParameter = new Rest.Configuration.UserParameter();
			if (ShouldShowEnumerableInUserParameters())
			{
				// Both flags are set, so Enumerable = true is also marked as specified for
				// serialization.
				userParameter.Enumerable = (userParameter.EnumerableSpecified = true);
			}
			list.Add(userParameter);
			UserParameterPage page = new UserParameterPage
			{
				Mediator = this,
				DataObject = userParameter
			};
			NavigateTo(page, Res.CustomRestConfig.RestConfigurationEditMediator_New);
		}

		public void ShowUserParametersList(object parentDataObject)
		{
			UserParametersListPage page = new UserParametersListPage
			{
				Mediator = this,
				DataObject = parentDataObject
			};
			NavigateTo(page, Res.CustomRestConfig.RestConfigurationEditMediator_UserParametersList);
		}

		public void EditScriptModule(Rest.Configuration.Module data)
		{
			ScriptModulePage page = new ScriptModulePage
			{
				Mediator = this,
				DataObject = data
			};
			NavigateTo(page, GetPropertiesTitle(data.Name));
		}

		/// <summary>
		/// The module is linked to the authentication by name only. If none exists, one with the
		/// authentication's name is appended to Script, which is created when null.
		/// </summary>
		public void EditAuthenticationScriptModule(Rest.Configuration.Authentication auth)
		{
			Rest.Configuration.Module module = GetScriptModuleRelatedToAuthentication(auth);
			if (module == null)
			{
				module = new Rest.Configuration.Module
				{
					Name = auth.Name
				};
				List<Rest.Configuration.Module> list = new List<Rest.Configuration.Module>(restConfiguration.Script ?? new Rest.Configuration.Module[0]);
				list.Add(module);
				restConfiguration.Script = list.ToArray();
			}
			ScriptModulePage page = new ScriptModulePage
			{
				Mediator = this,
				DataObject = module
			};
			NavigateTo(page, Res.CustomRestConfig.RestConfigurationEditMediator_ConfigureAuthenticationScriptModule_TopicTitle);
		}

		public Rest.Configuration.Module GetScriptModuleRelatedToAuthentication(Rest.Configuration.Authentication data)
		{
			Rest.Configuration.Authentication authentication = data;
			Rest.Configuration.Module[] script = restConfiguration.Script;
			if (script == null)
			{
				return null;
			}
			// Returns the first module whose Name equals the authentication's Name, or null when
			// Script is null.
			return script.FirstOrDefault((Rest.Configuration.Module b) => b.Name == authentication.Name);
		}

		public void NewScriptModule(List<Rest.Configuration.Module> list)
		{
			// The default name counts existing entries, so 2 modules give "Script Module 3"; the
			// name is not checked for uniqueness.
			Rest.Configuration.Module module = new Rest.Configuration.Module
			{
				Name = $"Script Module {list.Count + 1}"
			};
			list.Add(module);
			ScriptModulePage page = new ScriptModulePage
			{
				Mediator = this,
				DataObject = module
			};
			NavigateTo(page, Res.CustomRestConfig.RestConfigurationEditMediator_New);
		}

		public void ShowScriptModulesList()
		{
			ScriptModulesListPage page = new ScriptModulesListPage
			{
				Mediator = this,
				DataObject = restConfiguration
			};
			NavigateTo(page, Res.CustomRestConfig.RestConfigurationEditMediator_ScriptModulesList);
		}

		public void ShowToken(Rest.Configuration.TokenAuthentication data)
		{
			TokenPage page = new TokenPage
			{
				Mediator = this,
				DataObject = data
			};
			NavigateTo(page, Res.CustomRestConfig.RestConfigurationEditMediator_Token_TopicTitle);
		}

		public void ShowRefreshToken(Rest.Configuration.TokenRefresh data)
		{
			RefreshTokenPage page = new RefreshTokenPage
			{
				Mediator = this,
				DataObject = data
			};
			NavigateTo(page, Res.CustomRestConfig.RestConfigurationEditMediator_TokenRefresh_TopicTitle);
		}

		public void ShowAuthorizedHandling(Rest.Configuration.AuthorizedAuthentication data)
		{
			TokenAuthorizedPage page = new TokenAuthorizedPage
			{
				Mediator = this,
				DataObject = data
			};
			NavigateTo(page, Res.CustomRestConfig.RestConfigurationEditMediator_TokenAuthroized_TopicTitle);
		}

		public string[] GetTemplateResourceNames()
		{
			// Any missing level in Resources → Template → Resource yields an empty array instead
			// of null.
			return restConfiguration.Resources?.Template?.Resource?.Select((Rest.Configuration.Resource a) => a.Name).ToArray() ?? new string[0];
		}

		public Rest.Configuration.Resource GetTemplateResourceByName(string name)
		{
			string n = name;
			return restConfiguration.Resources?.Template?.Resource?.FirstOrDefault((Rest.Configuration.Resource a) => a.Name == n);
		}

		public string[] GetTemplateFieldNames()
		{
			// Names are sorted with the default string comparer, which is culture-sensitive.
			return restConfiguration.Resources?.Template?.Field?.OrderBy((Rest.Configuration.Field a) => a.Name).Select((Rest.Configuration.Field a) => a.Name).ToArray() ?? new string[0];
		}

		public Rest.Configuration.Field GetTemplateFieldByName(string name)
		{
			string fldName = name;
			// A null or empty name returns null without searching.
			if (string.IsNullOrEmpty(fldName))
			{
				return null;
			}
			return restConfiguration.Resources?.Template?.Field?.FirstOrDefault((Rest.Configuration.Field a) => a.Name == fldName);
		}

		public string[] GetNamesOfCompoundTemplateFields()
		{
			// Compound fields are those with a non-null Component; their names come back sorted.
			return restConfiguration.Resources?.Template?.Field?.Where((Rest.Configuration.Field a) => a.Component != null).OrderBy((Rest.Configuration.Field a) => a.Name).Select((Rest.Configuration.Field a) => a.Name).ToArray() ?? new string[0];
		}

		public void NewResource(List<Rest.Configuration.Resource> list)
		{
			Rest.Configuration.Resource resource = new Rest.Configuration.Resource();
			string[] templateResourceNames = GetTemplateResourceNames();
			// The new resource prefers the "Custom" template, then the first template, and gets
			// null when there are none.
			resource.Template = templateResourceNames.FirstOrDefault((string e) => e == "Custom") ?? templateResourceNames.FirstOrDefault();
			list.Add(resource);
			ResourcePage page = new ResourcePage
			{
				Mediator = this,
				DataObject = resource
			};
			NavigateTo(page, Res.CustomRestConfig.RestConfigurationEditMediator_New);
		}

		public void EditResource(Rest.Configuration.Resource data)
		{
			ResourcePage page = new ResourcePage
			{
				Mediator = this,
				DataObject = data
			};
			NavigateTo(page, GetPropertiesTitle(data.Name));
		}

		public void ShowResourcesList(object parentObject, bool templateResources = false)
		{
			ResourcesListPage page = new ResourcesListPage
			{
				Mediator = this,
				DataObject = parentObject
			};
			NavigateTo(page, templateResources ? Res.CustomRestConfig.RestConfigurationEditMediator_TemplateResourcesList : Res.CustomRestConfig.RestConfigurationEditMediator_ResourcesList);
		}

		public void NewReadEndpoint(List<Rest.Configuration.Read> list, List<Rest.Configuration.Field> fields, Rest.Configuration.Resource resource)
		{
			Rest.Configuration.Read read = new Rest.Configuration.Read();
			list.Add(read);
			// The read is wrapped with the resource's fields and the resource itself so the page
			// has its context.
			ReadEndpointPage page = new ReadEndpointPage
			{
				Mediator = this,
				DataObject = new ReadEndpointPage.EndpointExtended
				{
					EndpointRead = read,
					AllResourceFields = fields,
					Resource = resource
				}
			};
			NavigateTo(page, Res.CustomRestConfig.RestConfigurationEditMediator_New);
		}

		public void EditReadEndpoint(Rest.Configuration.Read data, List<Rest.Configuration.Field> fields, Rest.Configuration.Resource resource)
		{
			ReadEndpointPage page = new ReadEndpointPage
			{
				Mediator = this,
				DataObject = new ReadEndpointPage.EndpointExtended
				{
					EndpointRead = data,
					AllResourceFields = fields,
					Resource = resource
				}
			};
			NavigateTo(page, GetPropertiesTitle(data.GetDescription()));
		}

		public void ShowReadEndpoints(Rest.Configuration.Resource parentRes)
		{
			ReadEndpointsListPage page = new ReadEndpointsListPage
			{
				Mediator = this,
				DataObject = parentRes
			};
			NavigateTo(page, Res.CustomRestConfig.RestConfigurationEditMediator_ReadsList);
		}

		public void ShowIterator(Rest.Configuration.Read read, Rest.Configuration.Resource resource)
		{
			IteratorPage page = new IteratorPage
			{
				Mediator = this,
				DataObject = new IteratorPage.IteratorExtended
				{
					EndpointRead = read,
					Resource = resource
				}
			};
			NavigateTo(page, Res.CustomRestConfig.RestConfigurationEditMediator_Iterator);
		}

		public void EditActionEndpoint(Rest.Configuration.Action action, List<Rest.Configuration.Field> fields)
		{
			ActionEndpointPage page = new ActionEndpointPage
			{
				Mediator = this,
				DataObject = new ActionEndpointPage.ActionEndpointAndFields
				{
					ActionEndpoint = action,
					AllResourceFields = fields
				}
			};
			// The title is the runtime type name of the action, so each action subclass shows its
			// own class name.
			NavigateTo(page, action.GetType().Name);
		}

		public void EditErrorHandling(Rest.Configuration.ErrorHandling data)
		{
			ErrorHandlingPage page = new ErrorHandlingPage
			{
				Mediator = this,
				DataObject = data
			};
			NavigateTo(page, Res.CustomRestConfig.RestConfigurationEditMediator_ErrorHandling_TopicTitle);
		}

		public void EditField(Rest.Configuration.Field data, bool readOnlyAccess = false)
		{
			FieldPage page = new FieldPage
			{
				Mediator = this,
				DataObject = data
			};
			NavigateTo(page, GetPropertiesTitle(data.Name));
		}

		public bool IsTemplateField()
		{
			// Looks one node back, so this expects the path to have a previous node.
			return currentPath.PreviousNode.PageType == typeof(TemplateFieldsListPage);
		}

		public void NewField(List<Rest.Configuration.Field> list)
		{
			Rest.Configuration.Field field = new Rest.Configuration.Field();
			list.Add(field);
			FieldPage page = new FieldPage
			{
				Mediator = this,
				DataObject = field
			};
			NavigateTo(page, Res.CustomRestConfig.RestConfigurationEditMediator_New);
		}

		public void EditGet(Rest.Configuration.Get data)
		{
			GetPage page = new GetPage
			{
				Mediator = this,
				DataObject = data
			};
			NavigateTo(page, Res.CustomRestConfig.RestConfigurationEditMediator_FieldMappingGet);
		}

		public void EditSet(Rest.Configuration.Set data)
		{
			SetPage page = new SetPage
			{
				Mediator = this,
				DataObject = data
			};
			NavigateTo(page, Res.CustomRestConfig.RestConfigurationEditMediator_FieldMappingSet);
		}

		public void ShowResourceFields(Rest.Configuration.Fields resourceFields, Rest.Configuration.Fields baseResourceFields)
		{
			ResourceFieldsPage page = new ResourceFieldsPage
			{
				Mediator = this,
				DataObject = new ResourceFieldsPage.ResourceRelatedFields
				{
					ResourceFields = resourceFields,
					BaseResourceFields = baseResourceFields
				}
			};
			NavigateTo(page, Res.CustomRestConfig.RestConfigurationEditMediator_Fields);
		}

		public void ShowTemplateFieldsList(Rest.Configuration.Template data)
		{
			TemplateFieldsListPage page = new TemplateFieldsListPage
			{
				Mediator = this,
				DataObject = data
			};
			NavigateTo(page, Res.CustomRestConfig.RestConfigurationEditMediator_TemplateFieldsList);
		}

		/// <summary>
		/// Applies and validates the current page in the GoNext context. Only if that succeeds is
		/// the node pushed and the new page shown; otherwise the user stays on the current page
		/// with the error displayed.
		/// </summary>
		private void NavigateTo(BaseRestConfigurationPage page, string topicTitle)
		{
			if (ApplyEditsAndValidate(editorForm.CurrentPage, BaseRestConfigurationPage.ValidationContext.GoNext))
			{
				// The path is updated before the page is activated, so the form's breadcrumb
				// already includes the new page.
				currentPath.Push(topicTitle, page.GetType(), page.DataObject);
				editorForm.CurrentPath = currentPath;
				editorForm.SetActivePage(page);
			}
		}

		/// <summary>
		/// A blank or whitespace-only name is rejected. Then the whole configuration is
		/// test-initialized; if that throws, the test is repeated with only this module as Script,
		/// and that second failure reaches the caller.
		/// </summary>
		public void ValidateModule(Rest.Configuration.Module data)
		{
			if ((data.Name ?? string.Empty).Trim().Length == 0)
			{
				throw new Exception(Res.CustomRestConfig.RestConfigurationEditMediator_MandatoryScriptModuleName);
			}
			// A separate copy is parsed from XML so that replacing its Script leaves the edited
			// configuration alone.
			Rest.Configuration.ConnectionManager connectionManager = Rest.Connection.LoadXmlConfiguration(ConfigurationXml);
			try
			{
				InitializePreviewConnection(Rest.Connection.SerializeConfiguration(connectionManager));
			}
			catch
			{
				connectionManager.Script = new Rest.Configuration.Module[1]
				{
					data
				};
				InitializePreviewConnection(Rest.Connection.SerializeConfiguration(connectionManager));
			}
		}

		/// <summary>
		/// Builds a throwaway connection that does not monitor the configuration folder, loads the
		/// XML and reads Engine to force initialization; any failure surfaces as an exception.
		/// </summary>
		private static void InitializePreviewConnection(string config)
		{
			Rest.Connection connection = new Rest.Connection(monitorConfigurationFolder: false);
			connection.InitConfigurationFromXml(config);
			_ = connection.Engine;
		}

		/// <summary>
		/// A null page, as on the first navigation, counts as valid. Any exception from applying or
		/// validating becomes the form's validation message and returns false.
		/// </summary>
		public bool ApplyEditsAndValidate(BaseRestConfigurationPage page, BaseRestConfigurationPage.ValidationContext context)
		{
			try
			{
				if (page != null)
				{
					page.ApplyEdits();
					page.ValidateContent(context);
				}
				return true;
			}
			catch (Exception ex)
			{
				editorForm.SetValidationError(ex.Message);
				return false;
			}
		}

		private void EditorForm_Load(object sender, EventArgs e)
		{
			// Unsubscribes right away, so the handler runs only once.
			editorForm.Load -= EditorForm_Load;
			if (startPath == null)
			{
				ShowStartPage();
				return;
			}
			// Rebuilds the saved breadcrumb page by page through NavigateTo. It stops at the first
			// node titled "New", since such nodes stand for items a New* call created.
			foreach (RestConfigNode node in startPath.Nodes)
			{
				if (node.LocalName == Res.CustomRestConfig.RestConfigurationEditMediator_New)
				{
					break;
				}
				BaseRestConfigurationPage page = (BaseRestConfigurationPage)Activator.CreateInstance(node.PageType);
				page.DataObject = node.DataSource;
				page.Mediator = this;
				// Each step validates the page before it; a failed step is not pushed, but the
				// loop carries on with the next node.
				NavigateTo(page, node.LocalName);
			}
		}

		/// <summary>
		/// For example, "Users" becomes "Properties of Users ..."; null or empty input is returned
		/// unchanged.
		/// </summary>
		private static string GetPropertiesTitle(string w)
		{
			if (!string.IsNullOrEmpty(w))
			{
				return "Properties of " + w + " ...";
			}
			return w;
		}
	}
}
