/*
 * Builds arrays for combo boxes with a leading placeholder item that stands for "no value". The
 * placeholder is a NullObject, and GetValueOrNull turns a selected placeholder back into null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace WelreRio.SqlServer.SSIS
{
    sealed class NullableComboBoxHelper
    {
        public const string DefaultNullText = "<default>";

        public NullableComboBoxHelper() { }

        internal static Array GetNullableEnumArray(Type enumType)
        {
            var list = new List<object>();
            // The enum variant always uses the "<default>" text, because it takes no nullText.
            list.Add(new NullObject());
            foreach (var obj in Enum.GetValues(enumType))
            {
                list.Add(obj);
            }
            return list.ToArray();
        }

        internal static Array GetNullableDataSource(IEnumerable dataSource, string nullText = DefaultNullText)
        {
            var list = new List<object>();
            list.Add(new NullObject() { DisplayText = nullText });
            // Cast<object> lets non-generic sources such as a plain IList be copied in.
            list.AddRange(dataSource.Cast<object>());
            return list.ToArray();
        }

        internal static object GetValueOrNull(object value)
        {
            // This is a type test, so any NullObject maps to null whatever its DisplayText, for
            // example one built with "(none)".
            return (value is NullableComboBoxHelper.NullObject) ? null : value;
        }

        public sealed class NullObject
        {
            public string DisplayText = "<default>";
            /// <summary>
            /// The combo box shows items through ToString, so the placeholder displays its
            /// DisplayText.
            /// </summary>
            public override string ToString()
            {
                return DisplayText;
            }
        }
    }
}
