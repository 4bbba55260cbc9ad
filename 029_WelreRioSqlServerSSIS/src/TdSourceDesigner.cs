/*
 * Acts as the designer for the Teradata source, showing either the SqlCommand or the SqlQuery
 * property depending on the InputType setting. It caches the last input type it saw. When the
 * component changes and the stored type differs, it refreshes the type descriptor so the grid
 * rebuilds its properties, and PreFilterProperties then resets visibility from the current value.
 */
using System.ComponentModel;
using System.Collections;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using WelreRio.SqlServer.SSIS.Attributes;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using WelreRio.SqlServer.SSIS;
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Pipeline;
using System.Data.OleDb;
using Microsoft.SqlServer.Grid;
using WelreRio.SqlServer.SSIS.Properties;
using System.Collections.Generic;
using Tdap;



namespace WelreRio.SqlServer.SSIS
{
	internal sealed class TdSourceDesigner : BaseComponentDesigner
	{	
		/// <summary>
		/// Holds the last input type seen, compared on each component change so the descriptor is
		/// refreshed only on a real switch.
		/// </summary>
		TeradataSource.InputTypes inputType;


		public TdSourceDesigner()
		{
		}

		protected override void Initialize(IDTSComponentMetaData100 metaDataObject)
		{
			base.Initialize (metaDataObject);

			// Refresh all properties when input type is changed
			ArrayList attributes = new ArrayList(1);
			// Makes the grid re-query every property whenever InputType is edited.
			attributes.Add(RefreshPropertiesAttribute.All);
			CustomAttributes["InputType"] = attributes;


			attributes = new ArrayList(1);
			attributes.Add(new TextDialogAttribute(Res.TdSource.StatementTitle, null, "SqlCommand"));
			CustomAttributes["SqlQuery"] = attributes;

			// Seeds the cache so the first change event refreshes only if the type actually
			// differs.
			inputType = (TeradataSource.InputTypes)GetProperty(metaDataObject, "InputType");
		}

		protected override void OnComponentChanged(object sender, ComponentChangedEventArgs e) 
		{
			base.OnComponentChanged (sender, e);
			
			if (e.Component == Component) 
			{
				TeradataSource.InputTypes type = (TeradataSource.InputTypes)GetProperty(DtsComponentObject, "InputType");
				if (inputType != type) 
				{
					TypeDescriptor.Refresh(Component);
					inputType = type;
				}
			}
		}
		
		protected override void PreFilterProperties(IDictionary properties) 
		{
			// Re-read so visibility follows the stored value rather than a possibly stale cache.
			inputType = (TeradataSource.InputTypes)GetProperty(DtsComponentObject, "InputType");
			
			ShowProperties();
			base.PreFilterProperties (properties);
		}

		protected void ShowProperties() 
		{
			// Exactly one of the two is shown when InputType is one of these values; any other
			// value hides both.
			ShowProperty("SqlCommand", inputType == TeradataSource.InputTypes.UseSqlCommand);
			ShowProperty("SqlQuery", inputType == TeradataSource.InputTypes.UseSqlQuery);
		}		
	}
}
