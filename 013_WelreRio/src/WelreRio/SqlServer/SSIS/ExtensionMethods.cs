/*
 * Gathers helpers for SSIS pipeline metadata and buffers. The FindByName overloads turn a failing
 * indexer lookup into null, and the external-ID lookups scan for the first matching column. Other
 * helpers cover creating and reading custom properties, bumping pipeline performance counters,
 * Unix-epoch time conversion and reading buffer values. IsSpecialColumn decides whether an output
 * column is reserved. It uses error-output flags, a fixed name and SpecialColumnAttribute
 * declarations on the component type, which are cached per type in _scMap.
 */
using System;
using System.Collections.Concurrent;
using System.Data;
using System.Linq;
using WelreRio.SqlServer.SSIS.Attributes;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    static class ExtensionMethods
    {
        /// <summary>
        /// These are the counter identifiers passed to IncrementPipelinePerfCounter by the four
        /// Increment helpers.
        /// </summary>
        const uint PerfCounterRowsRead = 101;
        const uint PerfCounterRowsWritten = 103;
        const uint PerfCounterBytesRead = 116;
        const uint PerfCounterBytesWritten = 118;

        /// <summary>
        /// Maps a full type name to its SpecialColumnAttribute array, filled lazily by GetAttrs and
        /// compared ordinally. Under contention, GetOrAdd may call GetAttrs more than once for a
        /// key, but only one array is kept.
        /// </summary>
        static readonly ConcurrentDictionary<string, SpecialColumnAttribute[]> _scMap = new ConcurrentDictionary<string, SpecialColumnAttribute[]>(StringComparer.Ordinal);

        /// <summary>
        /// Any exception from the indexer, such as for an unknown name, is swallowed and becomes
        /// null, so callers must check for null.
        /// </summary>
        public static IDTSCustomProperty100 FindByName(this IDTSCustomPropertyCollection100 properties, string name)
        {
            IDTSCustomProperty100 property = null;
            try { property = properties[name]; }
            catch (Exception) { }
            return property;
        }

        public static IDTSInputColumn100 FindByName(this IDTSInputColumnCollection100 columns, string name)
        {
            IDTSInputColumn100 column = null;
            try { column = columns[name]; }
            catch (Exception) { }
            return column;
        }

        public static IDTSOutputColumn100 FindByName(this IDTSOutputColumnCollection100 columns, string name)
        {
            IDTSOutputColumn100 column = null;
            try { column = columns[name]; }
            catch (Exception) { }
            return column;
        }

        /// <summary>
        /// This is a linear scan that returns the first column whose external metadata ID matches,
        /// or null when none does.
        /// </summary>
        public static IDTSInputColumn100 GetInputColumnByExternalID(this IDTSInputColumnCollection100 columns, int externalID)
        {
            IDTSInputColumn100 column = null;
            foreach (IDTSInputColumn100 col in columns)
            {
                if (col.ExternalMetadataColumnID == externalID)
                {
                    column = col;
                    break;
                }
            }
            return column;
        }

        public static IDTSOutputColumn100 GetOutputColumnByExternalID(this IDTSOutputColumnCollection100 columns, int externalID)
        {
            IDTSOutputColumn100 column = null;
            foreach (IDTSOutputColumn100 col in columns)
            {
                if (col.ExternalMetadataColumnID == externalID)
                {
                    column = col;
                    break;
                }
            }
            return column;
        }

        public static IDTSExternalMetadataColumn100 FindByName(this IDTSExternalMetadataColumnCollection100 columns, string name)
        {
            IDTSExternalMetadataColumn100 column = null;
            try { column = columns[name]; }
            catch (Exception) { }
            return column;
        }

        public static IDTSOutput100 FindByName(this IDTSOutputCollection100 outputs, string name)
        {
            IDTSOutput100 output = null;
            try { output = outputs[name]; }
            catch (Exception) { }
            return output;
        }

        /// <summary>
        /// Adds a new property to the collection and fills it in. The defaults give an empty
        /// description, a null value, no expression support and the default persist state.
        /// </summary>
        public static IDTSCustomProperty100 New(this IDTSCustomPropertyCollection100 properties, string name, string description = "", object value = null, DTSCustomPropertyExpressionType expressionType = DTSCustomPropertyExpressionType.CPET_NONE, Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSPersistState state = Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSPersistState.PS_DEFAULT)
        {
            var property = properties.New();
            property.Name = name;
            property.Description = description;
            property.Value = value;
            property.ExpressionType = expressionType;
            property.State = state;
            return property;
        }

        public static IDTSCustomProperty100 NewHidden(this IDTSCustomPropertyCollection100 properties, string name, object value)
        {
            return properties.New(name, string.Empty, value).Hide();
        }

        public static Microsoft.SqlServer.Dts.ManagedMsg.ErrorSupport ErrorSupport(this IDTSComponentMetaData100 metaData)
        {
            return new Microsoft.SqlServer.Dts.ManagedMsg.ErrorSupport(metaData);
        }

        /// <summary>
        /// The property is "hidden" only by assigning this type-converter name. It stays in the
        /// collection and keeps its value.
        /// </summary>
        public static IDTSCustomProperty100 Hide(this IDTSCustomProperty100 prop)
        {
            prop.TypeConverter = "WelreRio.SqlServer.SSIS.TypeConverters.ConnectionManagerProvider, WelreRio.SSISPlusTypeConvertersV10, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea";
            return prop;
        }

        /// <summary>
        /// The stored value is cast straight to T, so it must be exactly of that type. For example,
        /// a boxed int read as long throws InvalidCastException. The default is used only when the
        /// property is missing.
        /// </summary>
        public static T GetValue<T>(this IDTSCustomPropertyCollection100 properties, string name, T defualt)
        {
            var property = properties.FindByName(name);
            if (property != null)
                return (T)property.Value;
            return defualt;
        }

        /// <summary>
        /// A missing property, a null value and a value that is blank after trimming all yield
        /// defualt. For example, "  abc " gives "abc", and "   " gives defualt.
        /// </summary>
        public static string GetValueAsString(this IDTSCustomPropertyCollection100 properties, string name, string defualt = "")
        {
            var result = defualt;
            var property = properties.FindByName(name);
            if (property != null && property.Value != null)
            {
                result = property.Value.ToString().Trim();
                if (string.IsNullOrEmpty(result))
                    result = defualt;
            }
            return result;
        }

        public static void IncrementRowsRead(this IDTSComponentMetaData100 component, int value = 1)
        {
            // The count is cast to uint unchecked, so a negative value wraps; for example, -1
            // becomes 4294967295.
            component.IncrementPipelinePerfCounter(PerfCounterRowsRead, (uint)value);
        }

        public static void IncrementRowsWritten(this IDTSComponentMetaData100 component, int value = 1)
        {
            component.IncrementPipelinePerfCounter(PerfCounterRowsWritten, (uint)value);
        }

        public static void IncrementBytesRead(this IDTSComponentMetaData100 component, int value = 1)
        {
            component.IncrementPipelinePerfCounter(PerfCounterBytesRead, (uint)value);
        }

        public static void IncrementBytesWritten(this IDTSComponentMetaData100 component, int value = 1)
        {
            component.IncrementPipelinePerfCounter(PerfCounterBytesWritten, (uint)value);
        }

        public static double ToUnixTimeMilliseconds(this DateTime dt)
        {
            // The value is converted to UTC first, and a DateTime of unspecified kind is treated
            // as local. For example, 1970-01-02 00:00 UTC gives 86400000.
            return (dt.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
        }

        public static double ToUnixTimeSeconds(this DateTime dt)
        {
            // Dividing a double keeps the fraction, so 1500 ms gives 1.5.
            return dt.ToUnixTimeMilliseconds() / 1000;
        }

        public static bool IsDbNull(this PipelineBuffer buffer, int offset)
        {
            // A column counts as null either when the buffer flags it or when its value is DBNull.
            return buffer.IsNull(offset) || buffer[offset].Equals(DBNull.Value);
        }

        /// <summary>
        /// Reads the whole text blob of a buffer column as a string: DT_NTEXT as Unicode, other
        /// blobs by the column's code page.
        /// </summary>
        public static string GetBlobText(this PipelineBuffer buffer, int index)
        {
            BufferColumn column = buffer.GetColumnInfo(index);
            // The whole blob is read in one call, from offset 0 to its reported length.
            byte[] data = buffer.GetBlobData(index, 0, (int)buffer.GetBlobLength(index));
            return column.DataType == Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NTEXT
                ? System.Text.Encoding.Unicode.GetString(data)
                : System.Text.Encoding.GetEncoding(column.CodePage).GetString(data);
        }

        public static bool IsSpecialColumn(this IDTSOutputColumn100 column, IDTSComponentMetaData100 component, IDTSOutput100 output)
        {
            // On an error output, any column with special flags counts as special, whatever the
            // component.
            if (output.IsErrorOut && column.SpecialFlags != 0)
                return true;

            // Keeps the type part of the component class id. For example,
            // "WelreRio.SqlServer.SSIS.Foo, Asm" gives "WelreRio.SqlServer.SSIS.Foo".
            string clsid = Utils.GetComponentClsid(component).Split(',')[0].Trim();
            const string nm = "WelreRio.SqlServer.SSIS.";
            // Components whose class id lies outside this namespace have no other special columns.
            if (!clsid.StartsWith(nm, StringComparison.Ordinal))
                return false;

            if (output.IsErrorOut && column.Name == "ErrorColumn")
                return true;

            // resolve type and attributes
            var type = clsid.Substring(clsid.LastIndexOf('.') + 1);
            // Only the last dotted segment is kept and put back under the namespace. For example,
            // "WelreRio.SqlServer.SSIS.Sub.Foo" becomes the key "WelreRio.SqlServer.SSIS.Foo".
            var key = nm + type;
            var attrs = _scMap.GetOrAdd(key, GetAttrs);
            // An attribute matches only when its error-output flag equals the output's flag and
            // its name equals the column name exactly.
            return attrs.Any(i => i.IsErrorOutput == output.IsErrorOut && i.Name == column.Name);
        }

        /// <summary>
        /// The type is looked up in this assembly only, and inherited attributes are included. An
        /// unknown type gives an empty array, which is cached like any other result.
        /// </summary>
        static SpecialColumnAttribute[] GetAttrs(string type)
        {
            var clsType = typeof(ExtensionMethods).Assembly.GetType(type);
            if (clsType != null)
                return clsType.GetCustomAttributes(typeof(SpecialColumnAttribute), true).Cast<SpecialColumnAttribute>().ToArray();
            return new SpecialColumnAttribute[0];
        }
    }
}
