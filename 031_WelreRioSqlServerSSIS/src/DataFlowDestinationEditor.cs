/*
 * Registers itself as the linked component dialog editor and sets the base editor to filter on
 * output objects and match the destination dialog attribute.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Microsoft.DataTransformationServices.Design;

using Microsoft.SqlServer.Dts.Design;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// UI Editor for data flow destination components.
	/// </summary>
	internal sealed class DataFlowDestinationEditor : LinkedComponentEditor
	{
		static DataFlowDestinationEditor()
		{
			Attributes.LinkedComponentDialogAttribute.TheEditor = new System.Type[]{typeof(DataFlowDestinationEditor)};
		}

		public DataFlowDestinationEditor() : base()
		{
			// Only objects of this type pass the base editor's filter.
			m_typeFilter = Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSObjectType.OT_OUTPUT;
			m_attributeType = typeof(Attributes.DataflowDestinationDialogAttribute);
		}
	}
}
