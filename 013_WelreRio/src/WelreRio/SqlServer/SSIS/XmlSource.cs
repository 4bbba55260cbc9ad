/*
 * Implements an SSIS source adapter whose outputs are described by a JSON model stored in a hidden
 * custom property. ProvideComponentProperties creates the custom properties and one output, and
 * Initialize re-applies their editors when a package is loaded. SetComponentProperty keeps the
 * runtime connection in step with the chosen source type, and Validate adds checks for variable
 * mode. ReinitializeMetaData parses the model, prefixes and inherits columns between outputs, and
 * orders them. It then has the ArrayOutputManager rename or create the matching outputs and lets
 * ComponentHelper rebuild their columns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Schema;
using WelreRio.SqlServer.SSIS.Attributes;
using LitJson;
using Microsoft.SqlServer.Dts.Pipeline;
using A = af.S.A;
using DTS = Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	[DataFlowDynamic]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[ComVisible(false)]
	[DtsPipelineComponent(
		ComponentType = Microsoft.SqlServer.Dts.Pipeline.ComponentType.SourceAdapter,
		IconResource = "Xml.Source.Icon.ico",
		LocalizationType = typeof(XmlSource),
		UITypeName = "WelreRio.SqlServer.SSIS.XmlSourceUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
	public class XmlSource : DataFileSource
	{
		#region Fields + Properties


		/// <summary>
		/// Gets the component description.
		/// </summary>
		[Browsable(false)]
		public static string ComponentDescription { get { return Res.XmlSource.Description; } }

		/// <summary>
		/// Gets the component display name.
		/// </summary>
		[Browsable(false)]
		public static string ComponentDisplayName { get { return Res.XmlSource.DisplayName; } }

		/// <summary>
		/// Gets the source type.
		/// </summary>
		internal DataFileSourceType SourceType { get { return this.componentHelper.GetPropertyValue(A.bme(-516203302), DataFileSourceType.File); } }

		/// <summary>
		/// Gets the source variable name.
		/// </summary>
		internal string SourceVariable { get { return this.componentHelper.GetPropertyAsString(A.bme(-516221573), string.Empty); } }

		/// <summary>
		/// Gets the maximum number of concurrent readers.
		/// </summary>
		internal int MaxConcurrentReaders { get { return this.componentHelper.GetPropertyValue(A.bme(-516221586), 1); } }

		/// <summary>
		/// Gets the serialized reader model.
		/// </summary>
		internal string Model { get { return this.componentHelper.GetPropertyAsString(A.bme(-516229297), string.Empty); } }


		#endregion Fields + Properties

		#region Public Methods


		/// <summary>
		/// Initializes a new instance of the <see cref="XmlSource"/> class.
		/// </summary>
		public XmlSource()
		{
			// The helper is created first because XmlFileHelper takes it.
			this.componentHelper = new ComponentHelper(this);
			this.DataFileHelper = new XmlFileHelper(this.componentHelper);
			// The A.bme(-516220282) and A.bme(-516191508) strings given here are also the
			// replacement and search text in MapOriginalArrayPaths, and A.bme(-516224666) is the
			// key GetPathPrefix reads.
			this.pathManager = new ArrayOutputManager(A.bme(-516220282), A.bme(-516191508), string.Empty, string.Empty, A.bme(-516224666), A.bme(-516224746), 250);
		}

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();
			// With an empty property collection, ProvideComponentProperties has not yet created
			// the properties looked up below, so only base initialization runs.
			if (base.ComponentMetaData.CustomPropertyCollection .Count == 0)
				return;
			try
			{
				// Re-applies the same type converters and hidden flag that
				// ProvideComponentProperties sets when it creates these properties.
				this.componentHelper.SetComponentObjectReference();
				this.componentHelper.GetProperty(A.bme(-516203302)).TypeConverter = typeof(DataFileSource.DataFileSourceType).AssemblyQualifiedName;
				this.componentHelper.GetProperty(A.bme(-516221573)).TypeConverter = Utils.GetVariableEditor();
				this.componentHelper.GetProperty(A.bme(-516229297)).Hide();
				// A package whose property collection lacks the max-readers property gets it here,
				// with the same default of 1 used by ProvideComponentProperties.
				if (this.componentHelper.GetProperty(A.bme(-516221586)) == null)
					base.ComponentMetaData.CustomPropertyCollection.New(A.bme(-516221586), Res.DataFileSource.MaxConcurrentReadersDescription, 1, DTS.DTSCustomPropertyExpressionType.CPET_NONE, DTS.DTSPersistState.PS_DEFAULT);
			}
			catch (ApplicationException ex)
			{
				bool cancel;
				// The exception message is reported through the error support, then a pipeline
				// HRESULT exception is thrown in its place.
				base.ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { ex.Message });
				throw new Microsoft.SqlServer.Dts.Pipeline.PipelineComponentHResultException(-1073741774);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Provides component properties
		/// </summary>
		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();
			// The source type starts as File, and the model property is hidden and raises
			// CPET_NOTIFY.
			base.ComponentMetaData.CustomPropertyCollection.New(A.bme(-516203302), Res.XmlSource.SourceTypeDescription, DataFileSource.DataFileSourceType.File, DTS.DTSCustomPropertyExpressionType.CPET_NONE, DTS.DTSPersistState.PS_DEFAULT).TypeConverter = typeof(DataFileSource.DataFileSourceType).AssemblyQualifiedName;
			base.ComponentMetaData.CustomPropertyCollection.New(A.bme(-516229297), Res.XmlSource.ModelDescription, string.Empty, DTS.DTSCustomPropertyExpressionType.CPET_NOTIFY, DTS.DTSPersistState.PS_DEFAULT).Hide();
			base.ComponentMetaData.CustomPropertyCollection.New(A.bme(-516221573), Res.XmlSource.SourceVariableDescription, string.Empty, DTS.DTSCustomPropertyExpressionType.CPET_NONE, DTS.DTSPersistState.PS_DEFAULT).TypeConverter = Utils.GetVariableEditor();
			base.ComponentMetaData.CustomPropertyCollection.New(A.bme(-516221586), Res.DataFileSource.MaxConcurrentReadersDescription, 1, DTS.DTSCustomPropertyExpressionType.CPET_NONE, DTS.DTSPersistState.PS_DEFAULT);
			// Only this one output is created up front; the others are created or renamed by the
			// path manager in ReinitializeMetaData.
			DTS.IDTSOutput100 output = base.ComponentMetaData.OutputCollection.New();
			output.Name = A.bme(-516229294);
		    output.ExternalMetadataColumnCollection.IsUsed = true;
		}

		/// <summary>
		/// Sets the component property.
		/// </summary>
		/// <param name="propertyName">Name of the property.</param>
		/// <param name="propertyValue">The property value.</param>
		public override DTS.IDTSCustomProperty100 SetComponentProperty(string propertyName, object propertyValue)
		{
			// Only a change of source type has side effects: Variable drops all runtime
			// connections, while File adds a file connection if none exists and clears the source
			// variable. Any other value changes nothing extra.
			if (propertyName == A.bme(-516203302))
			{
				var dataFileSourceType = (DataFileSourceType)propertyValue;
				if (dataFileSourceType != DataFileSourceType.File)
				{
					if (dataFileSourceType == DataFileSourceType.Variable)
					{
						base.ComponentMetaData.RuntimeConnectionCollection.RemoveAll();
					}
				}
				else
				{
					if (base.ComponentMetaData.RuntimeConnectionCollection.Count < 1)
						this.componentHelper.SetRuntimeConnection(A.bme(-516202131), Res.Connections.FileConnectionDescription);
					base.SetComponentProperty(A.bme(-516221573), string.Empty);
				}
			}
			// The new value is stored in every case, after the side effects above.
			return base.SetComponentProperty(propertyName, propertyValue);
		}

		/// <summary>
		/// Validates component properties.
		/// </summary>
		/// <returns>Validation status.</returns>
		public override DTS.DTSValidationStatus Validate()
		{
			// A failure from the base checks is returned unchanged, before the variable-mode
			// checks run.
			DTS.DTSValidationStatus status = base.Validate();
			if (status != DTS.DTSValidationStatus.VS_ISVALID)
				return status;
			// Both checks run even when the first fails, so each problem raises its own error. A
			// MaxConcurrentReaders of 0 yields VS_ISBROKEN, but only in Variable mode; in File
			// mode it is not checked here.
			if (this.SourceType == DataFileSource.DataFileSourceType.Variable)
			{
				if (string.IsNullOrWhiteSpace(this.SourceVariable))
				{
					bool cancel;
					base.ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { Res.XmlSource.SourceVariableNotSelected });
					status = DTS.DTSValidationStatus.VS_ISBROKEN;
				}
				if (this.MaxConcurrentReaders < 1)
				{
					bool cancel;
					base.ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { string.Format(Res.DataFileSource.InvalidMaxConcurentReaders_1P, 1) });
					status = DTS.DTSValidationStatus.VS_ISBROKEN;
				}
			}
			return status;
		}

		/// <summary>
		/// Reinitializes the meta data.
		/// </summary>
		public override void ReinitializeMetaData()
		{
			// Each column name is prefixed by plain concatenation with the output's path prefix,
			// so prefix "P" and column "C" give "PC".
			List<XmlInputOutput> outputs = this.ParseModel().Outputs;
			foreach (XmlInputOutput output in outputs)
			{
				foreach (RefreshColumn column in output.Columns)
				{
					column.Name = this.GetPathPrefix(output.Properties) + column.Name;
				}
			}

			// Walking backwards means an output at index j has already received its inherited
			// columns before any output at a lower index copies them. An output copies the columns
			// of every other output whose key property is missing or empty, or whose prefix occurs
			// inside its own. For example, current prefix "root/items/" contains "root/", so it
			// copies that output's columns.
			for (int i = outputs.Count - 1; i >= 0; i--)
			{
				XmlInputOutput currentOutput = outputs[i];
				IEnumerable<RefreshColumn> inheritedColumns = from a in outputs
					where outputs.IndexOf(a) != i && ((this.GetKeyProperty(a.Properties)?.Value?.ToString() ?? string.Empty) == string.Empty || this.GetPathPrefix(currentOutput.Properties).Contains(this.GetPathPrefix(a.Properties)))
					select a.Columns into a
					from b in a
					select b;
				currentOutput.Columns.AddRange(inheritedColumns);
			}

			// Each output is wrapped as an InputDefinition with HasSideEffects set, and the
			// outputs are ordered by their key property's value, with string.Empty used when it is
			// absent.
			var outputsInSorted = (from a in outputs
				select new InputDefinition
				{
					Name = a.Name,
					Columns = a.Columns,
					Properties = a.Properties,
					HasSideEffects = true
				} into a
				orderby a.Properties.SingleOrDefault((PropertyDefinition b) => b.Name == A.bme(-516325327))?.Value ?? string.Empty
				select a).ToList<InputDefinition>();

			// The ordered dictionary keeps the sorted output order and maps each output name to an
			// ArrayList of its columns, while errorColumns collects the columns of all outputs.
			var originalArrayPaths = new Dictionary<string, string>();
			var orderedDictionary = new OrderedDictionary();
			var errorColumns = new ArrayList();
			foreach (var inputDefinition in outputsInSorted)
			{
				var columns = new ArrayList();
				foreach (RefreshColumn column in inputDefinition.Columns)
				{
					columns.Add(column);
				}
				orderedDictionary[inputDefinition.Name] = columns;
				errorColumns.AddRange(columns);
			}
			// Inherited columns appear in several outputs, so repeated entries are removed before
			// they form the error output's column list.
			errorColumns = new ArrayList(errorColumns.ToArray().Distinct().ToList());
			// The mapping is built before the error output is added, so that output gets no
			// original array path.
			this.MapOriginalArrayPaths(orderedDictionary, originalArrayPaths);
			orderedDictionary[ErrorOutput.Name] = errorColumns;
			// The error output is the last key, and the helper needs the renamed outputs before
			// RefreshOutputColumns uses the dictionary's names.
			Dictionary<string, string> renamedOutputs = this.pathManager.RenameOrCreateMissingArrayOutputs(orderedDictionary.Keys.Cast<string>().ToList<string>(), base.ComponentMetaData.OutputCollection);
			this.pathManager.StoreOriginalArrayPathsAsCustomOutputProperty(originalArrayPaths, base.ComponentMetaData.OutputCollection);
			this.componentHelper.RenamedOutputs = renamedOutputs;
			this.componentHelper.RefreshOutputColumns(orderedDictionary, false, false);
		}

		#endregion Public Methods

		#region Private Methods

		private PropertyDefinition GetKeyProperty(List<PropertyDefinition> properties)
		{
			// Returns null when no key property exists, which is why callers reach its value
			// through null-conditional access.
			Func<PropertyDefinition, bool> func = (PropertyDefinition b) => b.Name == A.bme(-516325327);
			return properties.FirstOrDefault<PropertyDefinition>(func);
		}
		private string GetPathPrefix(List<PropertyDefinition> properties)
		{
			Func<PropertyDefinition, bool> func = (PropertyDefinition b) => b.Name == A.bme(-516224666);
			// Reads the property under the same key that is passed to ArrayOutputManager as a
			// constructor argument.
			return properties.FirstOrDefault<PropertyDefinition>(func).Value.ToString();
		}
		private void MapOriginalArrayPaths(OrderedDictionary outputs, Dictionary<string, string> paths)
		{
			foreach (DictionaryEntry entry in outputs)
			{
				string text = (string)entry.Key;
				// Each output name gets a regex replacement and then a plain string replacement,
				// and both substitute A.bme(-516220282). The result is stored under the unchanged
				// name.
				paths[text] = Regex.Replace(text, A.bme(-516191501), A.bme(-516220282)).Replace(A.bme(-516191508), A.bme(-516220282));
			}
		}
		private XmlSource.XmlReaderModel ParseModel()
		{
			// SkipNonMembers lets LitJson skip JSON members that have no matching property on
			// XmlReaderModel instead of failing.
			return JsonMapper.ToObject<XmlSource.XmlReaderModel>(new JsonReader(this.Model)
			{
				SkipNonMembers = true
			});
		}

		#endregion Private Methods

		#region Types

		/// <summary>
		/// Holds the deserialized model: the output definitions read by ReinitializeMetaData and an
		/// XSD string. Parse does the same mapping as ParseModel, but for any JSON passed in.
		/// </summary>
		internal sealed class XmlReaderModel
		{
			private List<XmlInputOutput> outputs;
			private string xsd;
			public static XmlSource.XmlReaderModel Parse(string json)
			{
				return JsonMapper.ToObject<XmlSource.XmlReaderModel>(new JsonReader(json)
				{
					SkipNonMembers = true
				});
			}
			public List<XmlInputOutput> Outputs
			{
				get
				{
					return this.outputs;
				}
				set
				{
					this.outputs = value;
				}
			}
			public string Xsd
			{
				get
				{
					return this.xsd;
				}
				set
				{
					this.xsd = value;
				}
			}
		}

		/// <summary>
		/// Consts
		/// </summary>
		public static class Consts
		{
			/// <summary>
			/// The property that stores the array xPath
			/// </summary>
			public const string ArrayXPathPropertyName = "ArrayXPath";

			/// <summary>
			/// The xml file extension
			/// </summary>
			public const string FileExtension = ".xml";

			/// <summary>
			/// The property that stores the model
			/// </summary>
			public const string ModelProperty = "Model";
		}

		/// <summary>
		/// Names of the properties above, as the file reader reads them.
		/// </summary>
		internal static class XmlPropertyNames
		{
			/// <summary>
			/// These are the same keys read by the SourceVariable, MaxConcurrentReaders and Model
			/// properties.
			/// </summary>
			public static readonly string FileNameVariableName = A.bme(-516221573);
			public static readonly string MaxDegreeOfParallelism = A.bme(-516221586);
			public static readonly string Model = A.bme(-516229297);
		}

		#region Fields + Properties

		/// <summary>
		/// The helper field
		/// </summary>
		private ComponentHelper componentHelper;

		/// <summary>
		/// Path manager
		/// </summary>
		private ArrayOutputManager pathManager;

		#endregion Fields + Properties

		#endregion Types
	}
}
