using System;
using System.Collections.Generic;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using Jurassic;
using Jurassic.Library;
using Jurassic.Compiler;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Represents a JavaScript object that will look something like:
	/// { __interfaces__: { IInterfaceA: { Method1: true, Property1: true }, { IInterfaceB: { ... } } }
	/// It may also contain additional properties with values.  Its purpose is to
	/// provide a way to create a RCW (runtime callable wrapper) for this JavaScript object.
	/// </summary>
	[ComVisible(true)]
	public class DynamicInterface
	{
		#region Private Fields
		private ObjectInstance jsInterfacesDescription;
		private InterfaceRedirector interfaceRedirector;
		#endregion


		#region Construction
		public DynamicInterface(ObjectInstance jsInterfacesDescription, Dictionary<Type, ObjectInstance> implementationMapping)
		{
			this.jsInterfacesDescription = jsInterfacesDescription;
			// Implementations are looked up per interface type through the redirector built from
			// this mapping.
			interfaceRedirector = new InterfaceRedirector(implementationMapping);
		}
		#endregion


		#region Public Properties
		/// <summary>
		/// Gets the script representation (a JSON object) of the interfaces that
		/// this object implements.
		/// </summary>
		public ObjectInstance __interfaces__
		{
			get { return jsInterfacesDescription; }
		}
		#endregion


		#region Public Methods
		/// <summary>
		/// Gets the property value.
		/// </summary>
		/// <param name="interfaceType">Type of the interface.</param>
		/// <param name="propertyName">Name of the property.</param>
		/// <param name="propertyType">Type of the property.</param>
		/// <returns></returns>
		public object GetPropertyValue(Type interfaceType, string propertyName, Type propertyType)
		{
			// get the property value from the interface
			object propertyValue = interfaceRedirector.GetPropertyValue(interfaceType, propertyName);

			// unwrap any CLR values that may be stored inside
			propertyValue = TypeUtilities.UnwrapClrValues(propertyValue);

			// convert underlying value to proper type (Jurasic will generate a weak type)
			if (propertyValue is IConvertible)
			{
				// Script numbers arrive as double; ChangeType narrows them, e.g. 3.0 becomes int 3
				// for an int property. A value that does not fit the target type throws.
				propertyValue = Convert.ChangeType(propertyValue, propertyType);
			}

			// return calculated value
			return propertyValue;
		}


		/// <summary>
		/// Sets the property value.
		/// </summary>
		/// <param name="interfaceType">Type of the interface.</param>
		/// <param name="propertyName">Name of the property.</param>
		/// <param name="value">The value.</param>
		public void SetPropertyValue(Type interfaceType, string propertyName, object value)
		{
			// set the property value
			interfaceRedirector.SetPropertyValue(interfaceType, propertyName, value);
		}


		/// <summary>
		/// Gets the indexer property value.
		/// </summary>
		/// <param name="interfaceType">Type of the interface.</param>
		/// <param name="propertyName">Name of the property.</param>
		/// <param name="propertyType">Type of the property.</param>
		/// <param name="indexValues">The index values.</param>
		/// <returns></returns>
		public object GetIndexerPropertyValue(Type interfaceType, string propertyName, Type propertyType, object[] indexValues)
		{
			// get the property value from the interface
			object propertyValue = interfaceRedirector.GetIndexerPropertyValue(interfaceType, propertyName, indexValues);

			// unwrap any CLR values that may be stored inside
			propertyValue = TypeUtilities.UnwrapClrValues(propertyValue);

			// convert underlying value to proper type (Jurasic will generate a weak type)
			if (propertyValue is IConvertible)
			{
				// Same coercion as the plain getter; values that are not IConvertible are returned
				// unchanged.
				propertyValue = Convert.ChangeType(propertyValue, propertyType);
			}

			// return calculated value
			return propertyValue;
		}


		/// <summary>
		/// Sets the indexer property value.
		/// </summary>
		/// <param name="interfaceType">Type of the interface.</param>
		/// <param name="propertyName">Name of the property.</param>
		/// <param name="value">The value.</param>
		/// <param name="indexValues">The index values.</param>
		public void SetIndexerPropertyValue(Type interfaceType, string propertyName, object value, object[] indexValues)
		{
			// set the property value
			interfaceRedirector.SetIndexerPropertyValue(interfaceType, propertyName, indexValues, value);
		}


		/// <summary>
		/// Calls the function.
		/// </summary>
		/// <param name="interfaceType">Type of the interface.</param>
		/// <param name="methodName">Name of the method.</param>
		/// <param name="argValues">The arg values.</param>
		/// <param name="returnType">The return type.</param>
		/// <returns></returns>
		public object CallFunction(Type interfaceType, string methodName, object[] argValues, Type returnType)
		{
			// call the function
			object returnValue = interfaceRedirector.CallFunction(interfaceType, methodName, argValues);

			// unwrap any CLR values that may be stored inside
			returnValue = TypeUtilities.UnwrapClrValues(returnValue);

			// coerce result to native type because Jurasic likes to return doubles
			if (returnValue is IConvertible)
			{
				// Example: a script returning 1 yields double 1.0, which becomes bool true for a
				// bool return type.
				returnValue = Convert.ChangeType(returnValue, returnType);
			}

			// return converted function value
			return returnValue;
		}


		/// <summary>
		/// Calls the void function.
		/// </summary>
		/// <param name="interfaceType">Type of the interface.</param>
		/// <param name="methodName">Name of the method.</param>
		/// <param name="argValues">The arg values.</param>
		public void CallVoidFunction(Type interfaceType, string methodName, object[] argValues)
		{
			// call the function
			interfaceRedirector.CallVoidFunction(interfaceType, methodName, argValues);
		}
		#endregion
	}
}
