/*
 * Sets up the linked component editor to filter output objects and match
 * DataflowDestinationDialogAttribute, and registers itself in
 * LinkedComponentDialogAttribute.TheEditor when the class is first used.
 */
using System;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class DataFlowDestinationEditor : LinkedComponentEditor
    {
        static DataFlowDestinationEditor()
        {
            LinkedComponentDialogAttribute.TheEditor = new Type[] {
            typeof(DataFlowDestinationEditor)
            };
        }

        public DataFlowDestinationEditor() : base()
        {
            m_typeFilter = DTSObjectType.OT_OUTPUT;
            m_attributeType = typeof(DataflowDestinationDialogAttribute);
        }
    }
}
