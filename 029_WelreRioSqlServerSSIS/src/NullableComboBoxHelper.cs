/*
 * Builds combo box data sources whose first item is a placeholder standing for "no value", and
 * maps a selected placeholder back to null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class NullableComboBoxHelper
    {
        public sealed class NullObject
        {
            /// <summary>
            /// The combo box shows this text for the placeholder because ToString returns it.
            /// </summary>
            public string DisplayText = "";

            public override string ToString()
            {
                return DisplayText;
            }
        }

        public const string DefaultNullText = "<default>";

        internal static Array GetNullableEnumArray(Type enumType)
        {
            // Here the placeholder keeps an empty DisplayText, so it shows as a blank item. For an
            // enum with values A and B the result is [placeholder, A, B].
            List<object> list = new List<object> { new NullObject() };
            foreach (var e in Enum.GetValues(enumType))
            {
                list.Add(e);
            }
            return list.ToArray();
        }

        internal static Array GetNullableDataSource(IEnumerable source, string nullText = DefaultNullText)
        {
            List<object> list = new List<object> { new NullObject { DisplayText = nullText } };
            list.AddRange(source.Cast<object>());
            return list.ToArray();
        }

        internal static object GetValueOrNull(object obj)
        {
            // Selecting the placeholder gives null, and any other item comes back as it is.
            return obj is NullObject ? null : obj;
        }
    }
}
