/*
 * Type converter paired with ListEditor through ListAttribute. It decides whether a typed value
 * may be accepted and converts that value to the property's type.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.ComponentModel;
using System.Drawing.Design;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Design;
using System.ComponentModel.Design;
using System.ComponentModel;
using WelreRio.SqlServer.SSIS.Attributes;
using System.Xml.XPath;
using System.Globalization;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Design;
using Microsoft.SqlServer.Graph.Model;
using Microsoft.SqlServer.Graph.Extended;

using Res = WelreRio.SqlServer.SSIS.Res;

namespace WelreRio.SqlServer.SSIS
{
    sealed class ListConverter : TypeConverter
    {
        // Public methods
        public ListConverter()
        {
        }

        #region Public override methods

        /// <summary>
        /// sourceType is not consulted. The property must carry a ListAttribute, which is read
        /// again on every call.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            ListAttribute listAttribute = (ListAttribute)context.PropertyDescriptor.Attributes[typeof(ListAttribute)];

            return !listAttribute.Exclusive;                    // We can convert a value to the property type only if it's allowed by the attribute
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // Convert.ChangeType uses the given culture; for example, the text "42" for an int
            // property becomes 42, and text that does not parse throws FormatException.
            return Convert.ChangeType(value, context.PropertyDescriptor.PropertyType.UnderlyingSystemType, culture);
        }

        #endregion
    }
}
