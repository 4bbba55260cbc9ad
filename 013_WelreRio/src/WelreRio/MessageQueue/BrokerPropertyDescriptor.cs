/*
 * Property descriptor that takes its name, type, attributes, category and description from an
 * inner descriptor, but reads and writes the property of the same name on one fixed target object
 * through reflection. It is always writable, it never asks for serialization, and resets are
 * passed to the inner descriptor with the caller's component.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace WelreRio.MessageQueue
{
    /// <summary>
    /// A very basic wrapper of any PropertyDescriptor.
    /// </summary>
    internal sealed class BrokerPropertyDescriptor : PropertyDescriptor
    {
        private readonly object target;
        private readonly PropertyInfo targetProperty;
        private readonly PropertyDescriptor inner;
        public BrokerPropertyDescriptor(object target, PropertyDescriptor inner)
            : base(inner.Name, null)
        {
            this.target = target;
            this.inner = inner;
            // The property is looked up once, by the inner descriptor's name, on the target's
            // runtime type.
            targetProperty = this.target.GetType().GetProperty(this.Name);
        }

        public override Type PropertyType => inner.PropertyType;

        /// <summary>
        /// The component argument is ignored, so every get and set goes to the target captured in
        /// the constructor.
        /// </summary>
        public override void SetValue(object component, object value)
        {
            targetProperty.SetValue(target, value, null);
        }

        public override object GetValue(object component)
        {
            return targetProperty.GetValue(target, null);
        }

        public override AttributeCollection Attributes => inner.Attributes;

        public override bool IsReadOnly
        {
            get { return false; }
        }

        public override Type ComponentType => null;

        public override bool CanResetValue(object component)
        {
            return inner.CanResetValue(component);
        }

        public override void ResetValue(object component)
        {
            inner.ResetValue(component);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }
        public override string Category => inner.Category;
        public override string Description => inner.Description;
    }
}
