/*
 * Forwards CLR interface member access to JavaScript objects: each call looks up the object mapped
 * to the interface type and reads, writes or calls the named member on it. Plain properties are
 * JavaScript properties, indexers go through functions named get_X and set_X, and methods are
 * called with the object as this. A missing member, or an interface with no mapping, raises
 * NotImplementedException carrying the member name.
 */
using System;
using System.Collections.Generic;
using Jurassic.Library;

namespace WelreRio.SqlServer.SSIS
{
	public class InterfaceRedirector
	{
		/// <summary>
		/// Holds the caller's dictionary reference as given, so later changes to it are seen here.
		/// </summary>
		private Dictionary<Type, ObjectInstance> _implementationMapping;

		public InterfaceRedirector(Dictionary<Type, ObjectInstance> implementationMapping)
		{
			_implementationMapping = implementationMapping;
		}

		public object GetPropertyValue(Type interfaceType, string propertyName)
		{
			ObjectInstance implementation;
			if (_implementationMapping.TryGetValue(interfaceType, out implementation)
				&& implementation.HasProperty(propertyName))
			{
				return implementation[propertyName];
			}
			throw new NotImplementedException(propertyName);
		}

		public void SetPropertyValue(Type interfaceType, string propertyName, object value)
		{
			ObjectInstance implementation;
			if (_implementationMapping.TryGetValue(interfaceType, out implementation)
				&& implementation.HasProperty(propertyName))
			{
				implementation[propertyName] = value;
				return;
			}
			throw new NotImplementedException(propertyName);
		}

		public object GetIndexerPropertyValue(Type interfaceType, string propertyName, object[] indexValues)
		{
			// Indexer reads call the JavaScript function get_{name} with the index values as
			// arguments, e.g. get_Item(3) for this[3].
			string getMethodName = string.Format("get_{0}", propertyName);

			ObjectInstance implementation;
			if (_implementationMapping.TryGetValue(interfaceType, out implementation)
				&& implementation.HasProperty(getMethodName))
			{
				return (implementation[getMethodName] as FunctionInstance).Call(implementation, indexValues);
			}
			throw new NotImplementedException(propertyName);
		}

		public void SetIndexerPropertyValue(Type interfaceType, string propertyName, object[] indexValues, object value)
		{
			string setMethodName = string.Format("set_{0}", propertyName);

			ObjectInstance implementation;
			if (_implementationMapping.TryGetValue(interfaceType, out implementation)
				&& implementation.HasProperty(setMethodName))
			{
				var setFunction = implementation[setMethodName] as FunctionInstance;
				// Arguments are the index values followed by the value, e.g. set_Item(3, "x") for
				// this[3] = "x".
				object[] args = new object[indexValues.Length + 1];
				Array.Copy(indexValues, args, indexValues.Length);
				args[indexValues.Length] = value;
				setFunction.Call(implementation, args);
				return;
			}
			throw new NotImplementedException(propertyName);
		}

		public object CallFunction(Type interfaceType, string methodName, object[] argValues)
		{
			ObjectInstance implementation;
			if (_implementationMapping.TryGetValue(interfaceType, out implementation)
				&& implementation.HasProperty(methodName))
			{
				// Returns whatever the JavaScript function returns, as object, without conversion.
				return (implementation[methodName] as FunctionInstance).Call(implementation, argValues);
			}
			throw new NotImplementedException(methodName);
		}

		public void CallVoidFunction(Type interfaceType, string methodName, object[] argValues)
		{
			ObjectInstance implementation;
			if (_implementationMapping.TryGetValue(interfaceType, out implementation)
				&& implementation.HasProperty(methodName))
			{
				(implementation[methodName] as FunctionInstance).Call(implementation, argValues);
				return;
			}
			throw new NotImplementedException(methodName);
		}
	}
}
