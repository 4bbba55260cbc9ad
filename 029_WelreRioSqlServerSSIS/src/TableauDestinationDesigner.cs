/*
 * Sets up design-time behaviour for the Tableau destination. After the base designer initializes
 * from the component metadata, it attaches a list attribute, titled from the resources, to the
 * TableName custom property so the property grid can offer a list there.
 */
using System.ComponentModel.Design;
using System.Windows.Forms.Design;
using System.Collections;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using WelreRio.SqlServer.SSIS.Attributes;
using Microsoft.DataTransformationServices.Controls;
using WelreRio.SqlServer.SSIS.Properties;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class TableauDestinationDesigner : BaseComponentDesigner
    {
        public TableauDestinationDesigner()
        {
        }

        protected override void Initialize(IDTSComponentMetaData100 metaDataObject)
        {
            base.Initialize(metaDataObject);

            // Create the StandardValues attribute
            ArrayList attributes = new ArrayList(1);
            ListAttribute sharePointAttribute = new ListAttribute(Res.TableauDestination.TablePropertyTitle, true, false);
            attributes.Add(sharePointAttribute);
            CustomAttributes["TableName"] = attributes;
        }
    }
}
