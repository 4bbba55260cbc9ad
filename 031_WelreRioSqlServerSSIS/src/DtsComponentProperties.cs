/*
 * Restricts a task host's full property collection to the properties of one data flow component.
 * DtsComponentProperties keeps those properties whose names start with "{ComponentName}.". Count
 * and enumeration use that filtered list, while the indexer and Add work on the whole collection.
 * DtsComponentPropertiesProvider wraps the filtered view in a DtsProperties and forwards
 * expression reads and writes to the TaskHost.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Class that provides access to component properties - DTSProperty100 from IDTSProperties100
	/// </summary>
	public class DtsComponentProperties : IDTSProperties100, IEnumerable
	{
		IDTSComponentMetaData100 componentMetadata;
		IDTSProperties100 properties;
		/// <summary>
		/// Rebuilt by Refresh in the constructor and after every Add, so it reflects the wrapped
		/// collection as of the last of these calls.
		/// </summary>
		List<IDTSProperty100> componentProperties;

		public DtsComponentProperties(IDTSComponentMetaData100 componentMetadata, IDTSProperties100 properties)
		{
			this.componentMetadata = componentMetadata;
			this.properties = properties;
			Refresh();
		}

		public IEnumerator GetEnumerator()
		{
			return componentProperties.GetEnumerator();
		}

		public void Add(IDTSProperty100 pProperty)
		{
			properties.Add(pProperty);
			Refresh();
		}

		/// <summary>
		/// Reads the full collection, so keys outside the filtered list still resolve.
		/// </summary>
		public IDTSProperty100 this[object index]
		{
			get
			{
				return properties[index];
			}
		}

		public int Count
		{
			get
			{
				return componentProperties.Count;
			}
		}

		private void Refresh()
		{
			// The doubled braces produce literal braces. For component "Lookup" the prefix is
			// "{Lookup}.", so "{Lookup}.SqlCommand" is kept and other names are dropped.
			var propertyPrefix = string.Format("{{{0}}}.", componentMetadata.Name);
			componentProperties = new List<IDTSProperty100>();
			foreach (IDTSProperty100 property in properties)
				if (property.Name.StartsWith(propertyPrefix))
					componentProperties.Add(property);
		}
	}

	/// <summary>
	/// IDTSPropertiesProvider for component, container for component IDTSProperties
	/// </summary>
	public class DtsComponentPropertiesProvider : DtsContainer, IDTSPropertiesProvider
	{
		private TaskHost taskHost;
		private DtsProperties properties;

		public DtsComponentPropertiesProvider(IDTSComponentMetaData100 componentMetadata, TaskHost taskHost)
			: base(UtilsUI.GetField(taskHost, "_taskObj") as IDTSContainer100)
		{
			this.taskHost = taskHost;
			// The DtsProperties constructor taking an IDTSProperties100 is looked up among
			// non-public instance constructors and invoked by reflection.
			var constructor = typeof(DtsProperties).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, new Type[] { typeof(IDTSProperties100) }, null);
			properties = (DtsProperties)constructor.Invoke(new object[] { new DtsComponentProperties(componentMetadata, (IDTSProperties100)UtilsUI.GetField(taskHost.Properties, "_dtsProperties")) });
		}

		public DtsProperties Properties
		{
			get 
            {
				return properties;
			}
		}

		/// <summary>
		/// Expressions are stored on the task host under the full property name, including the
		/// component prefix.
		/// </summary>
		public string GetExpression(string propertyName)
		{
			return taskHost.GetExpression(propertyName);
		}

		public void SetExpression(string propertyName, string expression)
		{
			taskHost.SetExpression(propertyName, expression);
		}
	}
}
