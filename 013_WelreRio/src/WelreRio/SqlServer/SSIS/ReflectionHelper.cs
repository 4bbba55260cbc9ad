using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Data;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Defines helper methods for accessing private members and invoking members/methods
    /// on an object using the parameters specified as an array,
    /// </summary>
    static class ReflectionHelper
	{
		/// <summary>
		/// Calls a protected or private method on an object.
		/// </summary>
		internal static object CallPriv(this Type type, object target, string name, params object[] args)
		{
            // Only instance non-public members are found; public or static methods with that name
            // are not matched.
            return type.InvokeMember(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, target, args);
		}

        /// <summary>
        /// Calls a protected or private method on an object and casts the result.
        /// </summary>
        internal static T CallPriv<T>(this Type type, object target, string name, params object[] args)
        {
            // The cast throws InvalidCastException when the result is not a T, and
            // NullReferenceException when T is a value type and the result is null.
            return (T)type.CallPriv(target, name, args);
        }
        
        /// <summary>
        /// Get the value of a private field.
        /// </summary>
        internal static object GetField(this Type type, object target, string name)
        {
            return type.InvokeMember(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField, null, target, null);
        }

        /// <summary>
        /// Get the value of a private generic field.
        /// </summary>
        internal static T GetField<T>(this Type type, object target, string name)
        {
            return (T)type.GetField(target, name);
        }

        /// <summary>
        /// Set the value of a private field.
        /// </summary>
        internal static object SetField(this Type type, object target, string name, params object[] args)
        {
            return type.InvokeMember(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetField, null, target, args);
        }

        /// <summary>
        /// Get a private property.
        /// </summary>
        internal static object GetPrivProp(this Type type, object target, string name)
        {
            return type.InvokeMember(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty, null, target, null);
        }

        /// <summary>
        /// Get a private generic property.
        /// </summary>
        internal static T GetPrivProp<T>(this Type type, object target, string name)
        {
            return (T)type.GetPrivProp(target, name);
        }

        /// <summary>
        /// Create an instance through a non-public constructor.
        /// </summary>
        internal static object ConstructPriv(this Type type, params object[] args)
        {
            // Looks up the type by its full name in its own assembly and uses the non-public
            // instance constructor matching args; ignoreCase is false.
            return type.Assembly.CreateInstance(type.FullName, false, BindingFlags.Instance | BindingFlags.NonPublic, null, args, null, null);
        }

        /// <summary>
        /// Create an instance through a non-public constructor and cast it.
        /// </summary>
        internal static T ConstructPriv<T>(this Type type, params object[] args)
        {
            return (T)type.ConstructPriv(args);
        }
    }
}
