/*
 * Bridges calls made through CLR interface types to JavaScript implementations. Every property
 * get, indexer get and function call goes to an InterfaceRedirector built from the type-to-object
 * mapping. Results are unwrapped from Jurassic wrappers and, when convertible, coerced to the CLR
 * type the caller expects. Setters and void calls pass straight through with no conversion.
 */
using Jurassic;
using Jurassic.Library;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Interop between JS script and method calls for different supported JS interfaces.
    /// </summary>
    [ComVisible(true)]
    public class DynamicInterface
    {
        private readonly InterfaceRedirector redirector;
        private readonly ObjectInstance interfacesDescription;

        /// <summary>
        /// The description object is only stored and exposed through __interfaces__; dispatch
        /// relies on the mapping alone.
        /// </summary>
        public DynamicInterface(ObjectInstance jsInterfacesDescription, Dictionary<Type, ObjectInstance> implementationMapping)
        {
            interfacesDescription = jsInterfacesDescription;
            redirector = new InterfaceRedirector(implementationMapping);
        }

        /// <summary>
        /// Interface graph describing supported interfaces and their methods.
        /// </summary>
        public ObjectInstance __interfaces__ => interfacesDescription;

        public object GetPropertyValue(Type interfaceType, string propertyName, Type propertyType)
        {
            var value = redirector.GetPropertyValue(interfaceType, propertyName);
            value = TypeUtilities.UnwrapClrValues(value);

            // Only IConvertible values are coerced: a JS number 3.0 read as an int property
            // becomes 3, while null and script objects are returned as they are.
            if (value is IConvertible)
                value = Convert.ChangeType(value, propertyType);

            return value;
        }

        public void SetPropertyValue(Type interfaceType, string propertyName, object value)
        {
            redirector.SetPropertyValue(interfaceType, propertyName, value);
        }

        public object GetIndexerPropertyValue(Type interfaceType, string propertyName, Type propertyType, object[] indexValues)
        {
            var value = redirector.GetIndexerPropertyValue(interfaceType, propertyName, indexValues);
            value = TypeUtilities.UnwrapClrValues(value);

            if (value is IConvertible)
                value = Convert.ChangeType(value, propertyType);

            return value;
        }

        public void SetIndexerPropertyValue(Type interfaceType, string propertyName, object value, object[] indexValues)
        {
            // The redirector takes the index values before the value, which is the reverse of this
            // method's parameter order.
            redirector.SetIndexerPropertyValue(interfaceType, propertyName, indexValues, value);
        }

        /// <summary>
        /// Follows the same unwrap-then-convert path as property reads, with returnType as the
        /// target.
        /// </summary>
        public object CallFunction(Type interfaceType, string methodName, object[] argValues, Type returnType)
        {
            var value = redirector.CallFunction(interfaceType, methodName, argValues);
            value = TypeUtilities.UnwrapClrValues(value);

            if (value is IConvertible)
                value = Convert.ChangeType(value, returnType);

            return value;
        }

        public void CallVoidFunction(Type interfaceType, string methodName, object[] argValues)
        {
            redirector.CallVoidFunction(interfaceType, methodName, argValues);
        }
    }
}
