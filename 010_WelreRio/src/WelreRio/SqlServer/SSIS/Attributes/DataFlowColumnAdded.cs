/*
 * Attribute holding one string, set once by its constructor and read back unchanged through
 * Method.
 */
using System;

namespace WelreRio.SqlServer.SSIS.Attributes
{
    /// <summary>
    /// Only classes may carry it.
    /// </summary>
    [AttributeUsageAttribute(AttributeTargets.Class)]
    public class DataFlowColumnAdded : Attribute
    {
        private string _method;
        public DataFlowColumnAdded(string method)
        {
            _method = method;
        }
        public string Method { get { return _method; } }
    }
}
