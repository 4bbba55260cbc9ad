/*
 * Extension methods on Type that reach non-public instance members by name through
 * Type.InvokeMember and Assembly.CreateInstance. Because the binding flags include NonPublic
 * without Public, public members are not matched. The generic overloads cast the untyped result,
 * so a wrong T throws InvalidCastException, and a null result cast to a value type throws.
 */
using System;
using System.Reflection;

namespace WelreRio.SqlServer.SSIS
{
    internal static class ReflectionHelper
    {
        /// <summary>
        /// InvokeMember picks among same-named overloads by the runtime types of args.
        /// </summary>
        internal static object CallPriv(this Type type, object instance, string name, params object[] args)
        {
            return type.InvokeMember(name,
                BindingFlags.Instance | BindingFlags.InvokeMethod | BindingFlags.NonPublic, null, instance, args);
        }

        internal static T CallPriv<T>(this Type type, object instance, string name, params object[] args)
        {
            return (T)CallPriv(type, instance, name, args);
        }

        internal static object GetField(this Type type, object instance, string name)
        {
            return type.InvokeMember(name,
                BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField, null, instance, null);
        }

        internal static T GetField<T>(this Type type, object instance, string name)
        {
            return (T)GetField(type, instance, name);
        }

        /// <summary>
        /// args must hold exactly one element, the new value; the return value is whatever
        /// InvokeMember gives back for a field set.
        /// </summary>
        internal static object SetField(this Type type, object instance, string name, params object[] args)
        {
            return type.InvokeMember(name,
                BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetField, null, instance, args);
        }

        internal static object GetPrivProp(this Type type, object instance, string name)
        {
            return type.InvokeMember(name,
                BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty, null, instance, null);
        }

        internal static T GetPrivProp<T>(this Type type, object instance, string name)
        {
            return (T)GetPrivProp(type, instance, name);
        }

        /// <summary>
        /// Looks the type up by FullName in its own assembly, case-sensitively, and picks a
        /// non-public instance constructor matching args; CreateInstance returns null when the name
        /// is not found.
        /// </summary>
        internal static object ConstructPriv(this Type type, params object[] args)
        {
            return type.Assembly.CreateInstance(type.FullName, false,
                BindingFlags.Instance | BindingFlags.NonPublic, null, args, null, null);
        }

        internal static T ConstructPriv<T>(this Type type, params object[] args)
        {
            return (T)ConstructPriv(type, args);
        }
    }
}
