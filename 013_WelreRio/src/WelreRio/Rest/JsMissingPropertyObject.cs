using Jurassic;
using Jurassic.Library;

namespace WelreRio.Rest
{
    /// <summary>
    /// A script object that answers reads of properties it does not have through
    /// GetMissingPropertyValue (by default undefined).
    /// </summary>
    public abstract class JsMissingPropertyObject : ObjectInstance
    {
        protected JsMissingPropertyObject(ScriptEngine engine)
            : base(engine)
        {
        }

        public override object GetPropertyValue(object key, object thisValue)
        {
            if (!HasProperty(key))
                return GetMissingPropertyValue(key);
            return base.GetPropertyValue(key, thisValue);
        }

        public override object GetPropertyValue(PropertyReference propertyReference)
        {
            if (!HasProperty(propertyReference.Name))
                return GetMissingPropertyValue(propertyReference.Name);
            return base.GetPropertyValue(propertyReference);
        }

        protected virtual object GetMissingPropertyValue(object key)
        {
            return Undefined.Value;
        }
    }
}
