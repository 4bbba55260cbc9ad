using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text;
using WelreRio.SqlServer.SSIS;
using static WelreRio.SqlServer.SSIS.MessageQueueTaskPlus;
using static WelreRio.SqlServer.SSIS.Utils;


namespace WelreRio.MessageQueue
{
    /// <summary>
    /// Defines custom UI properties for <see cref="MessageQueueConnection"/>.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    abstract class ConnectionUIPropertiesSet : ExpandableObjectConverter, IConnectionUIPropertiesSet, System.ComponentModel.ICustomTypeDescriptor
    {
        /// <summary>
        /// Checks if a key is applicable for the broker.
        /// </summary>
        /// <returns>
        /// <c>true</c> if the key is applicable; otherwise, <c>false</c>.
        /// </returns>
        public abstract bool IsKeyAvailable();

        /// <summary>
        /// Checks if a message header is applicable for the broker.
        /// </summary>
        /// <returns>
        /// <c>true</c> if the header is applicable; otherwise, <c>false</c>.
        /// </returns>
        public abstract bool IsHeaderAvailable();

        /// <summary>
        /// Checks if the connection supports <see cref="WelreRio.SqlServer.SSIS.MessageQueueSendingContext.ContextType"/> and <see cref="WelreRio.SqlServer.SSIS.MessageQueueSendingContext.ContextVariable"/> properties
        /// of the <see cref="WelreRio.SqlServer.SSIS.MessageQueueSendingContext"/> attached to the message as <c>AMQP application-properties</c>.
        ///<para />
        /// The AMQP protocol supports sending application-specific properties with the message as a generic data dictionary.
        ///<para />
        /// Example:<br />
        /// <see href="https://learn.microsoft.com/en-us/dotnet/framework/unmanaged-api/mapi/pridestinationname-canonical-property?redirectedfrom=MSDN" />
        /// <para>
        ///     Only specific broker connections support MapiMessages, thus the additional check is necessary.
        /// </para>
        /// </summary>
        /// <returns>
        /// <c>true</c> if the connection supports MAPI; otherwise, <c>false</c>.
        /// </returns>
        public abstract bool IsMessageContextAvailable();

        /// <summary>
        /// Represents the current index of action type from <see cref="WelreRio.SqlServer.SSIS.MessageQueueTaskPlus.ActionTypes"/> enumeration.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        ActionTypes m_currentActionType = ActionTypes.Receive;

        /// <summary>
        /// Represents the queue ID.
        /// </summary>
        protected string m_queueId = String.Empty;

        /// <summary>
        /// Represents additional options to be included when the connection is established via a connection manager.
        /// </summary>
        protected string m_additionalOptions = String.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionUIPropertiesSet"/> class.
        /// </summary>
        protected ConnectionUIPropertiesSet() { }

        /// <summary>
        /// Invalidates the expandable object of the connection.
        /// </summary>
        /// <returns>
        /// <para>An empty point will invalidate and hide the expandable object from the connection entity, i.e. the connection itself.
        ///</para><para>
        /// Components value will be displayed for some connection types, e.g. <see cref="WelreRio.SqlServer.SSIS.MessageQueueConnectionKafka"/> overrides
        /// the <c>ToString()</c> method to dispaly the string from the <see cref="WelreRio.SqlServer.SSIS.MessageQueueConnection.BrokerAddress"/>.
        /// </para></returns>
        public override string ToString()
        {
            // Returning an empty string leaves the expandable entry without summary text in the
            // property grid. Derived classes can override this to show a value.
            return string.Empty;
        }

        /// <summary>
        /// Sets the internal action <see cref="ActionTypes"/> for the current connection.
        /// </summary>
        /// <param name="action">One of the available <see cref="ActionTypes"/>.</param>
        public void SetAction(ActionTypes action)
        {
            // GetProperties filters by this stored action, so the grid lists a different set of
            // properties after the next refresh.
            m_currentActionType = action;
        }

        /// <summary>
        /// Returns the queue ID.
        /// </summary>
        public string GetQueueId()
        {
            return m_queueId;
        }

        /// <summary>
        /// Sets the queue ID.
        /// </summary>
        /// <param name="id">A new queue id.</param>
        public void SetQueueId(string id)
        {
            m_queueId = id;
        }

        /// <summary>
        /// Returns additional options.
        /// </summary>
        public string GetAdditionalOptions()
        {
            return m_additionalOptions;
        }

        /// <summary>
        /// Sets new additional options.
        /// </summary>
        /// <param name="options">An additional dictionary of options to be included when the connection is established.</param>
        public void SetAdditionalOptions(string options)
        {
            m_additionalOptions = options;
        }

        /// <summary>
        /// Assembles all QueueBroker related parameters into a single string.
        /// </summary>
        /// <param name="action">An action to be performed.</param>
        /// <returns>
        /// Assembled parameters as a string glob.
        /// </returns>
        public string GetBrokerSpecificParameterString(ActionTypes action)
        {
            // The action is passed explicitly rather than read from the stored one, so the string
            // can be built for an action other than the one the grid shows.
            return ConnectionPropertiesHelper(this, action);
        }

        /// <summary>
        /// Sets the UIPropertySetProperties from the BrokerSpecificParameterString member of the IDtsConnection interface.
        /// </summary>
        /// <param name="s">A string of key-value pairs holding the values of the <see cref="ConnectionUIPropertiesSet"/> members marked with the
        /// <see cref="Serialize"/> attribute. Each value is matched by its broker specific parameter name or, if none is set, by the property name.
        ///</param>
        public void SetPropertiesValueFromBrokerSpecificParameterString(string s)
        {
            // Keys missing from the string leave their properties unchanged. A string that parses
            // to null leaves every property unchanged.
            ParseStringPropertiesAndSetFromAttribute(this, s);
        }

        /// <summary>
        /// This method is part of the <see cref="System.ComponentModel.ICustomTypeDescriptor"/> interface and returns a collection of type
        /// <see cref="System.ComponentModel.AttributeCollection"/> for which attributes to modify.
        /// </summary>
        public System.ComponentModel.AttributeCollection GetAttributes()
        {
            // The true flag bypasses this class's own ICustomTypeDescriptor implementation.
            // Without it, these TypeDescriptor calls would come back into the methods that make
            // them.
            return TypeDescriptor.GetAttributes(this, true);
        }
        /// <summary>
        /// Called by the typedescriptor framework on the component to get the name of the class.
        /// </summary>
        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }
        /// <summary>
        /// Called by the typedescriptor framework on the component to get the name of the component.
        /// </summary>
        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }
        /// <summary>
        /// Called by the typedescriptor framework on the component to get the converter for the component.
        /// </summary>
        public System.ComponentModel.TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }
        /// <summary>
        /// Called by the typedescriptor framework on the component to get the default event on the component.
        /// </summary>
        public System.ComponentModel.EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }
        /// <summary>
        /// Called by the typedescriptor framework on the component to get the default property of the component.
        /// </summary>
        public System.ComponentModel.PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }
        /// <summary>
        /// Called by the typedescriptor framework on the component to retrieve the editor for a given type.
        /// </summary>
        /// <param name="editorBaseType">The type of the editor.</param>
        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }
        /// <summary>
        /// Called by the TypeDescriptor framework on the component to get the events on the component.
        /// </summary>
        /// <param name="attributes">The types to filter for.</param>
        public System.ComponentModel.EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }
        /// <summary>
        /// Called by the TypeDescriptor framework on the component to get the events on the component.
        /// </summary>
        public System.ComponentModel.EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        /// <summary>
        /// Handles the retrieval of the properties collection of the UI element respecting its appearance attributes, like whether or not a property should
        /// be visible or read-only, etc.
        /// </summary>
        /// <returns>
        /// A collection of <see cref="System.ComponentModel.PropertyDescriptor"/> with respective metadata.
        /// </returns>
        public System.ComponentModel.PropertyDescriptorCollection GetProperties()
        {
            // The empty attribute array applies no attribute filter, so only the action filter
            // narrows the list.
            return GetTypePropertiesRespectingReadOnlyAttribute(this, new Attribute[] { }, m_currentActionType);
        }

        /// <summary> Called by the TypeDescriptor framework on the component to get the properties for the component. </summary>
        /// <param name="attributes">The attributes.</param>
        /// <returns>
        /// Respective property collection from assembled <see cref="System.ComponentModel.PropertyDescriptorCollection"/>
        /// based on ability to display read-only and other values manipulated with a <see cref="ActionType"/> 
        /// attribute.
        /// </returns>
        public System.ComponentModel.PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return GetTypePropertiesRespectingReadOnlyAttribute(this, attributes, m_currentActionType);
        }
        /// <summary>
        /// Called by the TypeDescriptor framework on the component to get the object that is related to the specified
        /// <see cref="System.ComponentModel.PropertyDescriptor"/>.
        /// </summary>
        /// <param name="pd">The PropertyDescriptor.</param>
        public object GetPropertyOwner(System.ComponentModel.PropertyDescriptor pd)
        {
            // Every descriptor handed out is built from this instance, so this instance owns all
            // of them.
            return this;
        }

        /// <summary>
        /// Retrieves the properties of the component that apply to the specified action.
        /// </summary>
        private static PropertyDescriptorCollection GetTypePropertiesRespectingReadOnlyAttribute<T>(T component, Attribute[] attributes, ActionTypes action)
        {
            // The true flag makes TypeDescriptor read the type's own properties instead of calling
            // GetProperties here again.
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(component, attributes, true);
            return FilterPropertiesByAction(component, action, properties);
        }

        /// <summary>
        /// Assigns the values found in the parameter string to the properties marked with the <see cref="Serialize"/> attribute.
        /// </summary>
        private static void ParseStringPropertiesAndSetFromAttribute<T>(T component, string parameters)
        {
            // The separator must match the one ConnectionPropertiesHelper uses to write the
            // string, or no key will be found.
            Dictionary<string, string> values = ConnectionStringHelper.ParseToDictionary(parameters, StringLookup.Strings.StringDecoder.bme(-516175005));
            if (values == null)
            {
                return;
            }

            // Only properties carrying exactly one Serialize attribute are read. Attributes
            // inherited from overridden base properties count.
            var serializableProperties = component.GetType().GetProperties()
                .Select(property => new PropertyWithAttributes<PropertyInfo, object[]>(property, property.GetCustomAttributes(typeof(Serialize), true)))
                .Where(pair => pair.attr.Length == 1)
                .Select(pair => new AttributesHelper.PropertyAttributePair<Serialize>(pair.p, pair.attr.First() as Serialize));

            foreach (AttributesHelper.PropertyAttributePair<Serialize> pair in serializableProperties)
            {
                // This key rule must match the one in ConnectionPropertiesHelper so that a saved
                // string loads back onto the same properties.
                string name = !string.IsNullOrWhiteSpace(pair.Attribute.BrokerSpecificParameterName)
                    ? pair.Attribute.BrokerSpecificParameterName
                    : pair.Property.Name;
                string value;
                if (values.TryGetValue(name, out value))
                {
                    // Enum values go through Enum.Parse, which accepts a member name or a number.
                    // Other types go through Convert.ChangeType with the current culture. A value
                    // that fails to convert throws, and properties already assigned in this loop
                    // keep their new values.
                    pair.Property.SetValue(component,
                        pair.Property.PropertyType.IsEnum
                            ? Enum.Parse(pair.Property.PropertyType, value)
                            : Convert.ChangeType(value, pair.Property.PropertyType),
                        null);
                }
            }
        }

        /// <summary>
        /// Builds the parameter string from the properties marked with the <see cref="Serialize"/> attribute that apply to the specified action.
        /// </summary>
        private static string ConnectionPropertiesHelper<T>(T component, ActionTypes action)
        {
            StringBuilder builder = new StringBuilder();
            // Only properties that pass the action filter, including its additional conditions,
            // are written.
            foreach (PropertyDescriptor property in GetTypePropertiesRespectingReadOnlyAttribute(component, new Attribute[0], action))
            {
                ActionType actionType = AttributesHelper.GetAttribute<ActionType>(property);
                // A property without an ActionType attribute is written for every action.
                if (actionType == null || actionType.ContainsActionType(action))
                {
                    Serialize serialize = AttributesHelper.GetAttribute<Serialize>(property);
                    if (serialize != null)
                    {
                        // Null and blank values are left out of the string, so on load those
                        // properties keep whatever value they already had.
                        string value = property.GetValue(component)?.ToString();
                        if (!string.IsNullOrWhiteSpace(value))
                        {
                            string name = !string.IsNullOrWhiteSpace(serialize.BrokerSpecificParameterName)
                                ? serialize.BrokerSpecificParameterName
                                : property.Name;
                            // Pairs are appended in the order given by the filter, which follows
                            // declaration order.
                            builder.Append(string.Format(ConnectionStringHelper.DefaultKeyValuePairFormat, name, value, StringLookup.Strings.StringDecoder.bme(-516175005)));
                        }
                    }
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Keeps the properties without an <see cref="ActionType"/> attribute and those whose attribute matches the action and its additional conditions.
        /// </summary>
        private static PropertyDescriptorCollection FilterPropertiesByAction<T>(T component, ActionTypes? action, PropertyDescriptorCollection properties)
        {
            ArrayList result = new ArrayList();
            // Ordering by MetadataToken gives declaration order. Reflection does not guarantee
            // that order, and without it the grid and the parameter string could shift between
            // runs.
            foreach (PropertyInfo property in component.GetType().GetProperties().OrderBy(p => p.MetadataToken))
            {
                object[] attributes = property.GetCustomAttributes(typeof(ActionType), true);
                // A property with no ActionType attribute is always kept. A property with one is
                // kept only when an action is given, the action matches, and every additional
                // condition holds. Only the first ActionType attribute is read.
                if (attributes.Length == 0
                    || action.HasValue
                       && ((ActionType)attributes[0]).ContainsActionType(action.Value)
                       && EvaluateAdditionalConditions(component, ((ActionType)attributes[0]).AdditionalConditionMethodName))
                {
                    // Properties that TypeDescriptor did not return for the given attributes are
                    // skipped. Names are compared case-sensitively.
                    PropertyDescriptor descriptor = properties.Find(property.Name, false);
                    if (descriptor != null)
                    {
                        result.Add(new BrokerPropertyDescriptor(component, descriptor));
                    }
                }
            }
            return new PropertyDescriptorCollection((PropertyDescriptor[])result.ToArray(typeof(PropertyDescriptor)));
        }

        /// <summary>
        /// Invokes each listed non-public condition method and compares its result to the expected value.
        /// </summary>
        private static bool EvaluateAdditionalConditions<T>(T component, string conditions)
        {
            bool result = true;
            // An empty condition list imposes no extra condition.
            if (conditions == string.Empty)
            {
                return true;
            }

            // Each condition is a method name, optionally followed by a second part holding the
            // expected result. Without that part the method must return true. With it, bool.Parse
            // reads the part, so it must be true or false in any letter case.
            foreach (string condition in conditions.Split(new string[] { StringLookup.Strings.StringDecoder.bme(-516176617) }, StringSplitOptions.RemoveEmptyEntries))
            {
                bool expected = true;
                string[] parts = condition.Trim().Split(new string[] { StringLookup.Strings.StringDecoder.bme(-516191683) }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length > 1)
                {
                    expected = bool.Parse(parts[1].Trim());
                }
                string methodName = parts[0];
                // The method must be a non-public, parameterless instance method returning bool. A
                // missing method or a non-bool result throws.
                bool actual = (bool)component.GetType().InvokeMember(methodName,
                    BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, component, null);
                // Every condition is evaluated with no early exit, and the result is true only if
                // all of them matched.
                result &= actual == expected;
            }
            return result;
        }
    }

    // A property with the attributes read from it (the pair the attribute scan filters on).
    class PropertyWithAttributes<TProperty, TAttributes>
    {
        public readonly TProperty p;
        public readonly TAttributes attr;

        public PropertyWithAttributes(TProperty p, TAttributes attr)
        {
            this.p = p;
            this.attr = attr;
        }
    }
}
