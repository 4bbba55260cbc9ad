/*
 * Builds a lookup from component ids to the dynamic wrapper types that handle them, by scanning
 * the loaded types of one assembly. Non-abstract subclasses of the given base type are keyed by
 * their public static Clsid field. When the scanned assembly also defines
 * DataFlowDynamicAttribute, types carrying that attribute are keyed by full name and mapped to
 * DynamicDbSource or DynamicDbDestination. FindTypeByClsid then returns the type of a registered
 * key that prefixes the requested id.
 */
using System;
using System.Collections.Generic;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using WelreRio.SqlServer.SSIS.Attributes;

namespace WelreRio.SqlServer.SSIS
{
    public partial class DataFlowTaskPlus
    {
        // Cache component types
        // ---------------------------------------------------------------------
        internal sealed class DynamicTypesCache
        {
            // ---------------------------------------------------------------------
            private readonly Dictionary<string, Type> m_dynamicTypes = new Dictionary<string, Type>();

            // ---------------------------------------------------------------------
            public DynamicTypesCache(Type selfType)
            {
                // If searching in this assembly, then also find db adapters
                // Otherwise, a custom dynamic component is loading data flow task plus assembly,
                // we DBs are supported, there is no need to search for them
                bool isThisAssembly = typeof(DataFlowDynamicAttribute).Assembly == selfType.Assembly;

                foreach (Type evType in Utils.GetLoadedTypes(selfType.Assembly))
                {
                    // By containement
                    if (!evType.IsAbstract && evType.IsSubclassOf(selfType))
                    {
                        // Because of the continue, a subclass registered by Clsid is not also
                        // checked for the attribute.
                        RegisterClsid(evType);
                        continue;
                    }
                    // By DataFlowDynamic attribute in partials
                    if (isThisAssembly && HasDynamicAttr(evType))
                    {
                        RegisterProgId(evType);
                        continue;
                    }
                }
            }

            // ---------------------------------------------------------------------
            private static bool HasDynamicAttr(Type type)
            {
                object[] attrs = type.GetCustomAttributes(typeof(DataFlowDynamicAttribute), true);
                return attrs != null && attrs.Length != 0;
            }

            // ---------------------------------------------------------------------
            private static ComponentType GetComponentAttr(Type type)
            {
                // The [0] index requires every type with DataFlowDynamicAttribute to carry
                // DtsPipelineComponentAttribute as well; otherwise an IndexOutOfRangeException is
                // thrown while the cache is being built.
                DtsPipelineComponentAttribute attribute = (DtsPipelineComponentAttribute)
                    type.GetCustomAttributes(typeof(DtsPipelineComponentAttribute), true)[0];
                return attribute.ComponentType;
            }

            // ---------------------------------------------------------------------
            private void RegisterClsid(Type type)
            {
                // The type's static constructor is run before the field is read by reflection. The
                // nameof expression gives the field name Clsid, and a const counts as a public
                // static field.
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
                string clsid = (string)type.InvokeMember(
                    nameof(DynamicDbSource.Clsid),
                    System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.GetField,
                    null, null, new object[0]);
                // A null or empty Clsid leaves the type unregistered, and a duplicate Clsid
                // overwrites the earlier entry.
                if (string.IsNullOrEmpty(clsid))
                    return;

                m_dynamicTypes[clsid] = type;
            }

            // ---------------------------------------------------------------------
            private void RegisterProgId(Type type)
            {
                // Most DBs require more-specific IDs than what the Name property returns.
                // Classes registered prior to this take precedence.
                switch (GetComponentAttr(type))
                {
                    case ComponentType.SourceAdapter:
                        // An entry already mapped to a different type under this full name is
                        // kept; otherwise the name maps to DynamicDbSource.
                        if (m_dynamicTypes.ContainsKey(type.FullName) &&
                            m_dynamicTypes[type.FullName] != typeof(DynamicDbSource))
                            return;
                        m_dynamicTypes[type.FullName] = typeof(DynamicDbSource);
                        break;
                    case ComponentType.DestinationAdapter:
                        if (m_dynamicTypes.ContainsKey(type.FullName) &&
                            m_dynamicTypes[type.FullName] != typeof(DynamicDbDestination))
                            return;
                        m_dynamicTypes[type.FullName] = typeof(DynamicDbDestination);
                        break;
                    // Any other component type stops construction with an exception, because only
                    // source and destination adapters are mapped.
                    default:
                        throw new Exception("DataFlowDynamic attribute is supported only for DB source and destination (adapter) components.");
                }
            }

            // ---------------------------------------------------------------------
            public Type FindTypeByClsid(string clsid)
            {
                // Matching is by case-insensitive prefix, so a registered key matches both an
                // identical id and a longer id that starts with it. The first matching entry found
                // while enumerating the dictionary is returned, and null when none matches.
                foreach (KeyValuePair<string, Type> evItem in m_dynamicTypes)
                    // note: DB clsids do have prefixes
                    if (clsid.StartsWith(evItem.Key, StringComparison.OrdinalIgnoreCase))
                        return evItem.Value;

                return null;
            }
        }
    }
}
