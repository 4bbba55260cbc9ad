// Stand-in for the SSIS designer: helpers over a component's metadata used by the component editors.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace Microsoft.DataTransformationServices.Design
{
    public static class PipelineUtils
    {
        /// <summary>The icon named by the component's DtsPipelineComponent attribute, else the default form icon.</summary>
        public static Icon GetComponentIcon(IDTSComponentMetaData100 component, IServiceProvider serviceProvider)
        {
            Type type = component == null ? null : Type.GetType(component.ComponentClassID ?? string.Empty);
            if (type != null)
            {
                foreach (DtsPipelineComponentAttribute attr in type.GetCustomAttributes(typeof(DtsPipelineComponentAttribute), false))
                {
                    if (string.IsNullOrEmpty(attr.IconResource))
                        continue;
                    using (var stream = type.Assembly.GetManifestResourceStream(attr.IconResource))
                        if (stream != null)
                            return new Icon(stream);
                }
            }
            return SystemIcons.Application;
        }

        public static string DtsToReadableDataType(DataType dataType) => dataType.ToString();

        public static IDTSCustomProperty100 GetCustomProperty(IDTSCustomPropertyCollection100 properties, string name)
        {
            foreach (IDTSCustomProperty100 p in properties)
                if (p.Name == name)
                    return p;
            return null;
        }

        public static IDTSCustomProperty100 GetComponentProperty(IDTSComponentMetaData100 component, string name)
            => GetCustomProperty(component.CustomPropertyCollection, name);

        public static object GetComponentPropertyValue(IDTSComponentMetaData100 component, string name)
            => GetComponentProperty(component, name)?.Value;

        /// <summary>The component's outputs that are error outputs and the inputs and outputs they serve.</summary>
        public static ArrayList GetErrorDispositionInputsAndOutputs(IDTSComponentMetaData100 component)
        {
            ArrayList list = new ArrayList();
            if (!component.UsesDispositions)
                return list;
            foreach (IDTSInput100 input in component.InputCollection)
                if (input.ErrorRowDisposition != DTSRowDisposition.RD_NotUsed || input.TruncationRowDisposition != DTSRowDisposition.RD_NotUsed)
                    list.Add(input);
            foreach (IDTSOutput100 output in component.OutputCollection)
                if (!output.IsErrorOut && (output.ErrorRowDisposition != DTSRowDisposition.RD_NotUsed || output.TruncationRowDisposition != DTSRowDisposition.RD_NotUsed))
                    list.Add(output);
            return list;
        }

        /// <summary>Fills an image list with the designer's connection icons (plain blank images here).</summary>
        public static void LoadConnectionIconsToImageList(ImageList imageList)
        {
            for (int i = imageList.Images.Count; i < 4; i++)
                imageList.Images.Add(new Bitmap(16, 16));
        }

        /// <summary>The connection object the runtime connection's manager hands out.</summary>
        public static DataSourceConnection GetActiveConnection(IDTSRuntimeConnection100 connection, IServiceProvider serviceProvider)
            => new DataSourceConnection(connection?.ConnectionManager?.AcquireConnection(null));

        public static DataSourceConnection GetActiveConnection(Microsoft.SqlServer.Dts.Runtime.ConnectionManager connection, IServiceProvider serviceProvider)
            => new DataSourceConnection(connection?.AcquireConnection(null));
    }
}
