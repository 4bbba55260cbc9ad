// Shared by the loopback SOAP service stand-ins (OpenAirServer, SugarCrmServer): RPC-encoded response values.
namespace SoapRpc
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Xml.Linq;

    internal static class SoapRpcValues
    {
        internal static readonly XNamespace Enc = "http://schemas.xmlsoap.org/soap/encoding/";
        internal static readonly XNamespace Xsi = "http://www.w3.org/2001/XMLSchema-instance";

        internal sealed class StructValue
        {
            public string Type;
            public List<KeyValuePair<string, object>> Fields = new List<KeyValuePair<string, object>>();
        }

        internal sealed class ArrayValue
        {
            public string ItemType;
            public List<object> Items;
        }

        internal static StructValue Struct(string type, params object[] nameValues)
        {
            StructValue s = new StructValue { Type = type };
            for (int i = 0; i < nameValues.Length; i += 2)
                s.Fields.Add(new KeyValuePair<string, object>((string)nameValues[i], nameValues[i + 1]));
            return s;
        }

        internal static ArrayValue Array(string itemType, IEnumerable<object> items)
        {
            return new ArrayValue { ItemType = itemType, Items = items.ToList() };
        }

        internal static XElement Write(string name, object value)
        {
            XElement e = new XElement(name);
            StructValue s = value as StructValue;
            ArrayValue a = value as ArrayValue;
            if (s != null)
            {
                e.Add(new XAttribute(Xsi + "type", "tns:" + s.Type));
                foreach (KeyValuePair<string, object> f in s.Fields)
                    e.Add(Write(f.Key, f.Value));
            }
            else if (a != null)
            {
                e.Add(new XAttribute(Xsi + "type", "soapenc:Array"));
                e.Add(new XAttribute(Enc + "arrayType", a.ItemType + "[" + a.Items.Count.ToString(CultureInfo.InvariantCulture) + "]"));
                foreach (object item in a.Items)
                    e.Add(Write("item", item));
            }
            else
            {
                e.Add(new XAttribute(Xsi + "type", "xsd:string"));
                e.Value = Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
            }
            return e;
        }
    }
}
