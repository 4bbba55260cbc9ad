/*
 * Type converter that shows an int code page as its encoding's display label and turns a label
 * back into its code page. A static table is built once from Encoding.GetEncodings. ConvertTo and
 * ConvertFrom both look up this table and fall back to Int32Converter for other types or values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed class EncodingConverter : Int32Converter
	{
		private static readonly Dictionary<int, string> encodingNames;

		static EncodingConverter()
		{
			// A display name shared by several code pages is formatted together with each code
			// page, so every label is distinct and the reverse lookup in ConvertFrom matches one
			// entry. A name used only once is kept as it is.
			encodingNames = Encoding.GetEncodings().GroupBy((EncodingInfo info) => info.DisplayName).SelectMany(delegate(IGrouping<string, EncodingInfo> group)
			{
				if (group.Count() != 1)
				{
					return (from info in @group
					select new KeyValuePair<int, string>(info.CodePage, string.Format(i.S.A.ha(-1439934927), info.DisplayName, info.CodePage)));
				}
				return from info in @group
				select new KeyValuePair<int, string>(info.CodePage, info.DisplayName);
			}).ToDictionary((KeyValuePair<int, string> pair) => pair.Key, (KeyValuePair<int, string> pair) => pair.Value);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			if (!(destinationType == typeof(string)))
			{
				return base.CanConvertTo(context, destinationType);
			}
			return true;
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is int codePage)
			{
				if (encodingNames.TryGetValue(codePage, out string name))
				{
					return name;
				}
				// A code page missing from the table still gets text, built from its number.
				return string.Format(i.S.A.ha(-1439934975), codePage);
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (!(sourceType == typeof(string)))
			{
				return base.CanConvertFrom(context, sourceType);
			}
			return true;
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string s)
			{
				// The label must match exactly. On a miss the default pair comes back and the
				// string goes to Int32Converter, so plain numeric text such as "1252" still
				// converts.
				KeyValuePair<int, string> keyValuePair = encodingNames.FirstOrDefault((KeyValuePair<int, string> pair) => pair.Value == s);
				if (!keyValuePair.Equals(default(KeyValuePair<int, string>)))
				{
					return keyValuePair.Key;
				}
			}
			return base.ConvertFrom(context, culture, value);
		}
	}
}
