/*
 * Supplies property-grid pick lists for a pipeline component's outputs and output columns,
 * following the same pattern as the input editors. OutputEditor is a string converter offering
 * output names as exclusive standard values, skipping error outputs unless the property's
 * OutputAttribute asks for them. The two column editors derive from ListEditor and override
 * GetList to pick an output, the first one or one keyed through another property, and list its
 * regular or external-metadata column names. Every path resolves the designer node via
 * UtilsEditor.GetSpecializedObject and shows a message rather than throwing when the lookup fails.
 */
using System;
using System.Collections;
using System.ComponentModel;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	#region OutputEditor
	internal class OutputEditor : StringConverter
	{
		static OutputEditor()
		{
            Attributes.OutputAttribute.TheEditor = new Type[] {typeof(OutputEditor)};
		}

		public OutputEditor() {}

		/// <summary>
		/// If _GetOutputs throws, the message is shown and an empty list is returned so the grid
		/// still gets a list.
		/// </summary>
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			ArrayList list = new ArrayList();

			try
			{
				list = _GetOutputs(context);
			}
			catch (Exception)
			{
				UtilsUI.ShowException(Res.ScriptComponentPlus.FailedGetOutputs);
			}

			return new StandardValuesCollection(list);
		}
        
		/// <summary>
		/// Restricts the property to the listed output names, with no free-text entry.
		/// </summary>
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return true;
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		private ArrayList _GetOutputs(ITypeDescriptorContext context)
		{
			ArrayList list = new ArrayList();
            ISelectionNode host = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);

			IComponentSelectionNode node = host as IComponentSelectionNode;
            if (node == null)
				throw new ApplicationException(Res.Common.HostIsNotComponent);

            //get attribute
            Attributes.OutputAttribute attr = (Attributes.OutputAttribute)context.PropertyDescriptor.Attributes[typeof(Attributes.OutputAttribute)];

            IDTSOutputCollection100 outputs = node.ComponentMetaData.OutputCollection;

            // Example: a component with a regular output and an error output lists only the
            // regular one, or both when IncludeErrorOutput is set.
            foreach (IDTSOutput100 output in outputs)
            {
                //filter out error output unless requested
                if (attr.IncludeErrorOutput || !output.IsErrorOut)
                    list.Add(output.Name);
            }

			return list;
		}
    }
    #endregion OutputEditor

	#region OutputColumnEditor
	/// <summary>
	/// Lists output column names for the first output, or for the output keyed by the string read
	/// from the owner's property named by OutputProperty; failures show a message and return the
	/// names collected so far.
	/// </summary>
	internal class OutputColumnEditor : ListEditor
	{
		static OutputColumnEditor()
		{
            Attributes.OutputColumnAttribute.TheEditor = new Type[] {typeof(OutputColumnEditor), typeof(ListConverter)};
		}

		public OutputColumnEditor() {}
		
		protected override object[] GetList(ITypeDescriptorContext context)
		{
			ArrayList arr = new ArrayList ();

			try
			{
                ISelectionNode host = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);
				IComponentSelectionNode node = host as IComponentSelectionNode;
				if (node == null)
					throw new ApplicationException (Res.Common.HostIsNotComponent);

                Attributes.OutputColumnAttribute attr = (Attributes.OutputColumnAttribute)context.PropertyDescriptor.Attributes[typeof(Attributes.OutputColumnAttribute)];

				// get default output
                IDTSOutput100 output = node.ComponentMetaData.OutputCollection[0];

				// get custom output
				if (!string.IsNullOrEmpty (attr.OutputProperty))
				{
					// The property value is used directly as the OutputCollection key, so an
					// unknown key throws and ends in the failure message below.
					string lineageId = (string)UtilsUI.GetProperty (host.GetPropertyOwner (context.PropertyDescriptor), attr.OutputProperty);
					output = node.ComponentMetaData.OutputCollection [lineageId];
				}

                IDTSOutputColumnCollection100 columns = output.OutputColumnCollection;
				foreach (IDTSOutputColumn100 column in columns)
				{
					arr.Add(column.Name);
				}
			}
			catch (Exception)
			{
				UtilsUI.ShowException(Res.ScriptComponentPlus.FailedGetOutputColumns);
			}

			return arr.ToArray ();
		}
	}
	#endregion OutputColumnEditor

	#region OutputExternalColumnEditor
	/// <summary>
	/// Same output selection as OutputColumnEditor, but lists the output's external metadata
	/// columns.
	/// </summary>
	internal class OutputExternalColumnEditor : ListEditor
	{
		static OutputExternalColumnEditor()
		{
            Attributes.OutputExternalColumnAttribute.TheEditor = new Type[] {typeof(OutputExternalColumnEditor), typeof(ListConverter)};
		}

		public OutputExternalColumnEditor() {}
		
		protected override object[] GetList(ITypeDescriptorContext context)
		{
			ArrayList arr = new ArrayList ();

			try
			{
                ISelectionNode host = (ISelectionNode)UtilsEditor.GetSpecializedObject(context);
				IComponentSelectionNode node = host as IComponentSelectionNode;
				if (node == null)
					throw new ApplicationException (Res.Common.HostIsNotComponent);

                Attributes.OutputExternalColumnAttribute attr = (Attributes.OutputExternalColumnAttribute)context.PropertyDescriptor.Attributes[typeof(Attributes.OutputExternalColumnAttribute)];

				// get default output
                IDTSOutput100 output = node.ComponentMetaData.OutputCollection[0];

				// get custom output
				if (!string.IsNullOrEmpty (attr.OutputProperty))
				{
					string lineageId = (string)UtilsUI.GetProperty (host.GetPropertyOwner (context.PropertyDescriptor), attr.OutputProperty);
					output = node.ComponentMetaData.OutputCollection [lineageId];
				}

                IDTSExternalMetadataColumnCollection100 columns = output.ExternalMetadataColumnCollection;
				foreach (IDTSExternalMetadataColumn100 column in columns)
				{
					arr.Add(column.Name);
				}
			}
			catch (Exception)
			{
				UtilsUI.ShowException(Res.ScriptComponentPlus.FailedGetOutputExternalColumns);
			}

			return arr.ToArray ();
		}
	}
    #endregion OutputExternalColumnEditor
}
