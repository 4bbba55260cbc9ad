using System;

namespace WelreRio.SqlServer.SSIS.Attributes
{
    /// <summary>
    /// Attribute for specifying regular expression editor dialog for the associated property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class RegularExpressionDialogAttribute : Attribute, IEditor
    {
        /// <summary>
        /// Has no settings; only the shared editor and the attribute's presence matter.
        /// </summary>
        public static Type[] TheEditor;

        public RegularExpressionDialogAttribute()
        {
        }

        public Type[] Editor { get { return TheEditor; } }
    }
}
